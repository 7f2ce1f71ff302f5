/*
 * Binds an enum property to toggle buttons whose parameter is a member name. Convert yields true
 * only while the value equals that member.
 */
using System;

namespace DorraRa
{
    public class EnumToggleButtonConverter : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string parameterString = parameter as string;
            if (parameterString == null)
                return System.Windows.DependencyProperty.UnsetValue;

            if (Enum.IsDefined(value.GetType(), value) == false)
                return System.Windows.DependencyProperty.UnsetValue;

            object parameterValue = Enum.Parse(value.GetType(), parameterString);

            return (parameterValue.Equals(value));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            // The incoming bool is never read, so any write-back, including turning the button
            // off, sets the property to the parameter's member.
            if (parameter is string == false)
                return System.Windows.DependencyProperty.UnsetValue;

            return Enum.Parse(targetType, (string)parameter);
        }

        #endregion
    }
}
