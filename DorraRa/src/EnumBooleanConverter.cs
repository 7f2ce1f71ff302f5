/*
 * Converts between an enum-valued property and a bool, so that one checkable control per enum
 * member, named by the converter parameter string, reflects and sets that property.
 */
using System;

namespace DorraRa
{

    public class EnumBooleanConverter : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string parameterString = parameter as string;
            if (parameterString == null)
                return System.Windows.DependencyProperty.UnsetValue;

            // The value must be non-null, because its type is read. A number not defined in its
            // enum yields UnsetValue, not false. With parameter "Hidden", the result is true only
            // while the value is the Hidden member.
            if (Enum.IsDefined(value.GetType(), value) == false)
                return System.Windows.DependencyProperty.UnsetValue;

            object parameterValue = Enum.Parse(value.GetType(), parameterString);
            return parameterValue.Equals(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            string parameterString = parameter as string;
            // Returning UnsetValue for false means only the control turned on writes its member
            // back; turning one off leaves the property unchanged.
            if (parameterString == null || value.Equals(false))
                return System.Windows.DependencyProperty.UnsetValue;

            return Enum.Parse(targetType, parameterString);
        }

        #endregion
    }
}
