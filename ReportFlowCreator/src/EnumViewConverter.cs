/*
 * Maps enum members to and from the strings attached to them by DescriptionAttribute and
 * DescriptionWithFileLabelAttribute, using reflection on each member's field. The GetDisplayValues
 * overloads build display lists that drop members marked Browsable(false) and fall back to the
 * member itself when it has no description. GetEnumValue reverses a description, and
 * GetEnumDescription and GetEnumFileLabel go from a value to its strings. GetEnumFileLabel and
 * GetEnumValueFromFileLabel form the write and read halves of storing an enum as a label. Because
 * DescriptionWithFileLabelAttribute derives from DescriptionAttribute, a lookup for
 * DescriptionAttribute also finds it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;

namespace ReportFlowCreator
{
    public class EnumViewConverter
    {
        public static Array GetDisplayValues(Type enumeration)
        {
            return GetDisplayValues(enumeration, 0);
        }

        public static Array GetDisplayValues(Type enumeration, int skipBottom)
        {
            return GetDisplayValues(enumeration, skipBottom, 0);
        }

        /// <summary>
        /// Walks Enum.GetValues, which is sorted by underlying value, from index skipTop up to but
        /// not including Length minus skipBottom: with five members, skipTop 2 and skipBottom 1
        /// give indices 2 and 3. The result mixes types, holding a string for each member with a
        /// description and the boxed enum value for each member without one, so callers must handle
        /// both.
        /// </summary>
        public static Array GetDisplayValues(Type enumeration, int skipBottom, int skipTop)
        {
            Array enumValues = Enum.GetValues(enumeration);

            ArrayList displayValues = new ArrayList();
            for (int i = skipTop; i < (enumValues.Length - skipBottom); ++i)
            {
                Enum currentEnum = (Enum)enumValues.GetValue(i);
                System.Reflection.FieldInfo fieldInfo = enumeration.GetField(currentEnum.ToString());
                if (null != fieldInfo)
                {
                    BrowsableAttribute[] attributes = fieldInfo
                         .GetCustomAttributes(typeof(BrowsableAttribute), true) as BrowsableAttribute[];
                    // Only the first Browsable attribute counts, and Browsable(false) removes the
                    // member from the list entirely.
                    if (attributes.Length > 0 && false == attributes[0].Browsable)
                        continue;

                    DescriptionAttribute[] attrs = fieldInfo
                         .GetCustomAttributes(typeof(DescriptionAttribute), true) as DescriptionAttribute[];
                    if (attrs.Length > 0)
                    {
                        displayValues.Add(attrs[0].Description);
                    }
                    else
                    {
                        displayValues.Add(currentEnum);
                    }
                }
            }

            return displayValues.ToArray();
        }

        /// <summary>
        /// Applies the same filtering as the index-based overload, but over the caller's sequence
        /// in the caller's order, so a value that appears twice in that sequence also appears twice
        /// in the result.
        /// </summary>
        public static Array GetDisplayValues(Type enumeration, IEnumerable enumValues)
        {
            ArrayList displayValues = new ArrayList();

            foreach (Enum currentEnum in enumValues)
            {
                // Did you send an iterator that will work on the correct enum?
                Debug.Assert(currentEnum.GetType() == enumeration);

                // A value with no named member, such as an undefined number, has no field and is
                // skipped.
                System.Reflection.FieldInfo fieldInfo = enumeration.GetField(currentEnum.ToString());
                if (null != fieldInfo)
                {
                    BrowsableAttribute[] attributes = fieldInfo
                         .GetCustomAttributes(typeof(BrowsableAttribute), true) as BrowsableAttribute[];
                    if (attributes.Length > 0 && false == attributes[0].Browsable)
                        continue;

                    DescriptionAttribute[] attrs = fieldInfo
                         .GetCustomAttributes(typeof(DescriptionAttribute), true) as DescriptionAttribute[];
                    if (attrs.Length > 0)
                    {
                        displayValues.Add(attrs[0].Description);
                    }
                    else
                    {
                        displayValues.Add(currentEnum);
                    }
                }
            }

            return displayValues.ToArray();
        }

        /// <summary>
        /// Returns the first member in Enum.GetValues order whose description equals descriptor,
        /// ignoring case under the current culture, or null when none matches. A member without any
        /// description can never be found this way, not even by its name.
        /// </summary>
        public static Enum GetEnumValue(Type enumeration, String descriptor)
        {
            Array enumValues = Enum.GetValues(enumeration);

            // Bad..
            if (!(enumValues.Length > 0))
            {
                Debug.Assert(false);
                return null;
            }

            Enum returnValue = null;
            foreach (Enum currentEnum in enumValues)
            {
                System.Reflection.FieldInfo fieldInfo = enumeration.GetField(currentEnum.ToString());
                if (null != fieldInfo)
                {
                    DescriptionAttribute[] attrs = fieldInfo
                         .GetCustomAttributes(typeof(DescriptionAttribute), true) as DescriptionAttribute[];
                    if (attrs.Length > 0)
                    {
                        if (attrs[0].Description.Equals(descriptor, StringComparison.CurrentCultureIgnoreCase))
                        {
                            returnValue = currentEnum;
                            break;
                        }
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Resolves a saved label in two passes. A label that parses as an integer is first matched
        /// against the members' numeric values, so "0" gives the zero member. If no value matches,
        /// the label pass runs next and compares FileLabel exactly, with case. When both passes
        /// fail, the first member from Enum.GetValues is returned, so the result is null only for
        /// an enum with no members. With eRowType, "DataTitleRow" gives DATA_TITLE, but
        /// "datatitlerow" gives DATA_ROW.
        /// </summary>
        public static Enum GetEnumValueFromFileLabel(Type enumeration, String file_label)
        {
            Array enumValues = Enum.GetValues(enumeration);

            // Internal Error..
            if (!(enumValues.Length > 0))
            {
                Debug.Assert(false);
                return null;
            }

            // If the enumeration file label is a number, then it follows old versioning, where only numbers were used..
            // This way we retain backwards compatability, at least with the zero case..
            int value;
            if (Int32.TryParse(file_label, out value))
            {
                foreach (Enum currentEnum in enumValues)
                {
                    if (value == Convert.ToInt32(currentEnum))
                    {
                        return currentEnum;
                    }
                }
            }

            Enum returnValue = null;
            foreach (Enum currentEnum in enumValues)
            {
                System.Reflection.FieldInfo fieldInfo = enumeration.GetField(currentEnum.ToString());
                if (null != fieldInfo)
                {
                    DescriptionWithFileLabelAttribute[] attrs = fieldInfo
                         .GetCustomAttributes(typeof(DescriptionWithFileLabelAttribute), true) as DescriptionWithFileLabelAttribute[];
                    if (attrs.Length > 0)
                    {
                        if (attrs[0].FileLabel == file_label)
                        {
                            returnValue = currentEnum;
                            break;
                        }
                    }
                }
            }

            // Very Bad..
            if (returnValue == null)
            {
                Debug.Assert(false, "Enum value " + file_label + "is not one of the " + enumeration.ToString() + " types. Did you change file format? Please make sure compatibility");
            }

            // Scrub and return the first one.
            if (returnValue == null)
            {
                returnValue = (Enum)enumValues.GetValue(0);
            }

            return returnValue;
        }

        /// <summary>
        /// Looks up the field by the value's name, so the value must be a named member of its enum.
        /// Returns the first description, or else that name.
        /// </summary>
        public static String GetEnumDescription(Enum value)
        {
            FieldInfo fi = value.GetType().GetField(value.ToString());

            DescriptionAttribute[] attributes =
              (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes != null && attributes.Length > 0)
                return attributes[0].Description;
            else
                return value.ToString();
        }

        /// <summary>
        /// Gives the string that the toXML methods store for an enum: the FileLabel when the member
        /// has DescriptionWithFileLabelAttribute, and otherwise the member's name. A plain
        /// DescriptionAttribute is not matched here, so a member with only that attribute is stored
        /// by name.
        /// </summary>
        public static String GetEnumFileLabel(Enum value)
        {
            FieldInfo fi = value.GetType().GetField(value.ToString());

            DescriptionWithFileLabelAttribute[] attributes =
              (DescriptionWithFileLabelAttribute[])fi.GetCustomAttributes(typeof(DescriptionWithFileLabelAttribute), false);
            if (attributes != null && attributes.Length > 0)
                return attributes[0].FileLabel;
            else
                return value.ToString();
        }
    }
}
