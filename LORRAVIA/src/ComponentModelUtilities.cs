/*
 * Returns the DisplayName attribute text for a PropertyDescriptor or PropertyInfo passed in as a
 * plain object. It returns null when the argument is neither type, or when it carries no
 * DisplayName other than the default one.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace LORRAVIA
{
    public class ComponentModelUtilities
    {
            public static string GetPropertyDisplayName(object descriptor)
            {
                PropertyDescriptor pd = descriptor as PropertyDescriptor;

                if (pd != null)
                {
                    // Check for DisplayName attribute and set the column header accordingly
                    DisplayNameAttribute displayName = pd.Attributes[typeof(DisplayNameAttribute)] as DisplayNameAttribute;

                    // When the attribute is absent, AttributeCollection's indexer returns the
                    // type's static Default instance. != is not overloaded here, so it compares
                    // references and skips exactly that placeholder.
                    if (displayName != null && displayName != DisplayNameAttribute.Default)
                    {
                        return displayName.DisplayName;
                    }
                }
                else
                {
                    PropertyInfo pi = descriptor as PropertyInfo;

                    if (pi != null)
                    {
                        // Check for DisplayName attribute and set the column header accordingly
                        Object[] attributes = pi.GetCustomAttributes(typeof(DisplayNameAttribute), true);
                        for (int i = 0; i < attributes.Length; ++i)
                        {
                            DisplayNameAttribute displayName = attributes[i] as DisplayNameAttribute;
                            // The first attribute that is not the shared Default instance wins, so
                            // the loop exits at the first real name.
                            if (displayName != null && displayName != DisplayNameAttribute.Default)
                            {
                                return displayName.DisplayName;
                            }
                        }
                    }
                }

                return null;
            }
    }
}
