/*
 * Extension methods that use reflection to read DescriptionAttribute and BrowsableAttribute from
 * enum fields, and build value and description pairs for listing an enum's members.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace DorraRa
{
    public static class EnumHelper
    {
        public static string Description(this Enum value)
        {
            // Finds the enum member's field by its ToString name, then reads that field's
            // attributes.
            object[] attributes = value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes.Any())
                return (attributes.First() as DescriptionAttribute).Description;

            // With no attribute, a name is made instead: MY_VALUE becomes "MY VALUE", then "my
            // value", then "My Value" under the current culture.
            TextInfo textInfo = CultureInfo.CurrentCulture.TextInfo;
            return textInfo.ToTitleCase(textInfo.ToLower(value.ToString().Replace("_", " ")));
        }

        public static bool HasDescription(this Enum value)
        {
            return value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false).Any();
        }

        public static bool IsBrowsable(this Enum value)
        {
            object[] attributes = value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(BrowsableAttribute), false);
            // A member with no BrowsableAttribute counts as browsable.
            return !attributes.Any() || (attributes.First() as BrowsableAttribute).Browsable;
        }

        public static IEnumerable<Tuple<Object, object>> GetAllValuesAndDescriptions(Type t, bool includeValuesWithoutDescription = false)
        {
            if (!t.IsEnum)
                throw new ArgumentException("t must be an enum type");

            // Keeps only browsable members, and only those with a description unless
            // includeValuesWithoutDescription is true. ToList builds the list now rather than on
            // each enumeration.
            return Enum.GetValues(t).Cast<Enum>()
                .Where(e => (includeValuesWithoutDescription || e.HasDescription()) && e.IsBrowsable())
                .Select(e => new Tuple<Object, object>(e, e.Description()))
                .ToList();
        }
    }
}
