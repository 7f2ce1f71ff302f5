/*
 * Shows an enum value as its DescriptionAttribute text, or as the member name when it has none,
 * and maps such text back to the member. Both methods are virtual, so a subclass can replace
 * either direction.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace DorraRa
{
    public class EnumStringConverter : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Members

        public virtual object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)  return "";

            // The field is looked up by value.ToString(), so the value must name a single member.
            // For example, eLockReason.Calibration shows "Completed Calibration" and
            // eLockReason.Hidden shows "Hidden".
            var attributes = (DescriptionAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
            return attributes.Length > 0 ? attributes[0].Description : value.ToString();
        }                

        public virtual object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)  return null;
            // A field with a description matches only by that text, and a field without one
            // matches only by its name; the first match returns. Two members sharing a
            // description, such as Unknown and GENERIC with "Locked", convert back to whichever is
            // listed first.
            foreach (var field in targetType.GetFields())
            {
                var attribute = Attribute.GetCustomAttribute(field,
                    typeof(DescriptionAttribute)) as DescriptionAttribute;
                if (attribute != null)
                {
                    if (attribute.Description.Equals(value))
                        return field.GetValue(null);
                }
                else
                {
                    if (field.Name.Equals(value))
                        return field.GetValue(null);
                }
            }


            // When no field matches, an ArgumentException is thrown instead of returning
            // UnsetValue.
            throw new ArgumentException("Not found.", "description");
        }

        #endregion
    }
}
