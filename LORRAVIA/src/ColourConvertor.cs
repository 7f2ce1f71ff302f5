/*
 * Two WPF value converters for XAML bindings. Each ignores the bound value and parameter and
 * returns a fixed colour as an #AARRGGBB string from ColourManagement.GetHexColour, with its alpha
 * halved. Both work one way only, because ConvertBack throws NotSupportedException.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace LORRAVIA
{
    public class HighlightColourConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The static field is read on each call, so reassigning HIGHLIGHT_COLOUR changes the
            // result of later conversions.
            return ColourManagement.GetHexColour(ColourManagement.HIGHLIGHT_COLOUR);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class SelectEntityColourConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ColourManagement.GetHexColour(ColourManagement.SELECTED_COLOUR_ENTITY);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
