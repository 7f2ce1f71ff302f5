using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;

namespace DorraRa
{
    /// <summary>
    /// Returns the single string respresentation of enum values identified by the type provided in conversion
    /// </summary>
    public class BoolComboEnumStringConverter : IValueConverter
    {
        /// <summary>
        /// Fixed per instance because a WPF binding passes only the target type, never the enum
        /// type needed to map the values.
        /// </summary>
        private Type convertType;
        public BoolComboEnumStringConverter(Type enumConvertType)
        {
            convertType = enumConvertType;
        }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The binding's target type, parameter and culture are ignored; only the enum type
            // given at construction decides the mapping.
            return Convert(value, convertType);
        }

        /// <summary>
        /// The value must be an integral or enum value that Enum.ToObject accepts for convertType,
        /// or that call throws.
        /// </summary>
        public static object Convert(object value, Type convertType)
        {
            // if passed a null value as the object to convert (can happen when passing "None" pointers around), send back an empty string
            if (value == null)
                return "";

            // if a string is given back as a value, we're having binding issues
            if (value is string)
                return null;

            // convert the given integer value into an instance of the enum type to establish a type binding
            var enumValue = (Enum)Enum.ToObject(convertType, value);

            // using reflection to get a handle on the enum attributes in the current enum instance - return any set description
            var attributes = (DescriptionAttribute[])convertType.GetField(enumValue.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
            // GetCustomAttributes returns an empty array, never null, when no attribute is
            // present; a field without a Description falls back to its enum name.
            if (attributes != null && attributes.Length > 0)
                return attributes[0].Description;
            else
                return enumValue.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ConvertBack(value, convertType);
        }

        /// <summary>
        /// Returns a bool, not an enum: true only when the matched field's underlying int is 1,
        /// false for any other match, null when nothing matches.
        /// </summary>
        public static object ConvertBack(object value, Type convertType)
        {
            // if a value other than string type is provided to this method, it's not what we're designed to do
            if (!(value is string s))
                throw new NotSupportedException();

            // using reflection, loop through the fields of the enum type searching for the description attribute
            foreach (FieldInfo fi in convertType.GetFields())
            {
                // GetFields also returns the enum's instance value__ field, which has no
                // Description and is matched by name only.
                DescriptionAttribute attribute = Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute)) as DescriptionAttribute;

                // first, check if the any of the enum fields have the str value as a displayed attribute -
                // if they have and the string matches, set it
                if (attribute != null)
                {
                    // Matching ignores case under the current culture, so display text that
                    // differs only in case maps to the same field.
                    if (attribute.Description.Equals(s, StringComparison.CurrentCultureIgnoreCase))
                    {
                        // This little bit here removes the possibility of ever setting it directly to true or false
                        // Use this custom ValueConverter for the Is Double Disk option instead if you need a choice
                        return (int)fi.GetValue(null) == 1;
                    }
                }
                // if not with the description attributes, compare directly with the enum field values
                else
                {
                    // The (int) cast below requires an int-backed enum; a field of another
                    // underlying type throws InvalidCastException.
                    if (fi.Name.Equals((string)value, StringComparison.CurrentCultureIgnoreCase))
                        return (int)fi.GetValue(null) == 1;
                }
            }

            // should not get here - all validation should take place before setting the bound property
            return null;
        }
    }
}
