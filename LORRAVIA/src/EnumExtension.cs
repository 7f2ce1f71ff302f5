/*
 * Provides reflection helpers for enum members: an attribute that tags a field with a Type, and
 * extension methods that read an attribute from the field named by an enum value's ToString. When
 * nothing is found, the methods fall back to null or to the member name.
 */
using System;
using System.ComponentModel;

namespace LORRAVIA
{

        /// <summary>
        /// It can be applied only to fields such as enum members, at most once per field, and is
        /// not inherited.
        /// </summary>
        [AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
        public class TypeAttribute : Attribute
        {
            public Type Type;

            public TypeAttribute(Type type)
            {
                this.Type = type;
            }
        }

        public static class EnumExtension
        {
            /// <summary>
            /// The member is found by its name on enumType, so a value whose text matches no field,
            /// such as an undefined number, returns null. A null enumType also returns null.
            /// </summary>
            public static TAttribute GetAttribute<TAttribute>(this Enum value, Type enumType)
            where TAttribute : Attribute
            {
                TAttribute result = default(TAttribute);

                var briefCaseType = enumType;
                if (briefCaseType != null)
                {
                    var valueInfo = briefCaseType.GetField(value.ToString());
                    if (valueInfo != null && Attribute.IsDefined(valueInfo, typeof(TAttribute)))
                    {
                        result = Attribute.GetCustomAttribute(valueInfo, typeof(TAttribute), false) as TAttribute;
                    }
                }
                return result;
            }

            /// <summary>
            /// Uses the value's own runtime enum type for the lookup, and returns null for a null
            /// value.
            /// </summary>
            public static TAttribute GetAttribute<TAttribute>(this Enum value) where TAttribute : Attribute
            {
                if (value != null)
                {
                    return value.GetAttribute<TAttribute>(value.GetType());
                }

                return default(TAttribute);
            }

            /// <summary>
            /// Returns the first DescriptionAttribute text, or the member name when the member has
            /// no description.
            /// </summary>
            public static string GetDescription(this Enum value)
            {
                var attribute = value.GetType()
                    .GetField(value.ToString())
                    .GetCustomAttributes(typeof(DescriptionAttribute), false) as DescriptionAttribute[];

                // Return the first if there was a match.
                return attribute != null && attribute.Length > 0
                    ? attribute[0].Description
                    : value.ToString();
            }

        }
       
}
