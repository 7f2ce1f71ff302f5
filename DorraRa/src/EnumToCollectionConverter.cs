/*
 * Two WPF value converters turn enum values into lists of value and description tuples for
 * binding. ProvideValue returns the instance, so each can be used directly as a markup extension.
 * Conversion is one-way only.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace DorraRa
{

    [ValueConversion(typeof(System.Type), typeof(IEnumerable<Tuple<Object, object>>))]
    public class EnumToCollectionConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Uses the type of the bound value, so the result lists every described, browsable
            // member of that value's enum, not only the value itself.
            return EnumHelper.GetAllValuesAndDescriptions(value.GetType(), false);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }

    [ValueConversion(typeof(System.Type), typeof(IEnumerable<Tuple<Object, object>>))]
    public class EnumListToCollectionConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            List<Tuple<Object, object>> _tuples = new List<Tuple<Object, object>>();
            // A value that isn't enumerable, and items that aren't enums, are skipped, giving an
            // empty or shorter list. Unlike the converter above, this one does no Browsable
            // filtering, and a member without a description gets a generated title-case name.
            if (value is System.Collections.IEnumerable enumerable)
            {
                foreach (Object o in enumerable)
                {
                    System.Enum e = o as System.Enum;
                    if (e != null) _tuples.Add(new Tuple<Object, object>(e, e.Description()));
                }
            }
            return _tuples;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
