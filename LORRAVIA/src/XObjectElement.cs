/*
 * Extends XElement so that one set of typed Item calls both reads and writes values. An instance
 * built from an existing XElement reads, and one built from a name writes. When reading, Item
 * returns the parsed text of a child, or the default when the child is missing or its text fails
 * with a FormatException. When writing, Item appends a child holding the default and returns it.
 * Points and colors become nested elements whose components go through the same calls, and enums
 * are stored as labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Xml.Linq;
using System.Windows.Media;
using System.Windows;

namespace LORRAVIA {

    //
    //Note:
    //  1. Each get/set method r/ws itemName with its value.
    //     To enable direct use of multiple primitive types
    //     each method is overridden.
    //
    //  2. Class is in reading mode when it is constructed from an existing element.
    //
    //  3. An item can be added, or have its value read, from/to
    //     the loaded XDocument entry.
    //
    public class XObjectElement : XElement
    {
        public static bool hadIssue = false;

        /// <summary>
        /// Set once by the constructor and true only when built from an existing XElement. It
        /// decides whether each Item overload reads or appends.
        /// </summary>
        bool is_reading;

        public XObjectElement(XElement other) : base(other)
        {
            is_reading = true;
        }

        public XObjectElement(string name, Type contentType, object content) : base(name, content)
        {
            is_reading = false;
        }

        public XObjectElement(string name, Type containerType) : base(name)
        {
            is_reading = false;
        }

        public string ValueType
        {
            get
            {
                // Attribute returns null when there is no ValueType attribute, so reading it then
                // throws NullReferenceException.
                return Attribute("ValueType").Value;
            }
            set
            {
                SetAttributeValue("ValueType", value);
            }
        }

        public IEnumerable<XObjectElement> ObjectElements()
        {
            var elements = Elements();
            return getObjectElementsFromElements(elements);
        }

        protected IEnumerable<XObjectElement> getObjectElementsFromElements(IEnumerable<XElement> xElements)
        {
            // Counts the children only to size the list. The result is a finished list of
            // reading-mode copies, so later changes to this element's children do not alter it.
            int count = xElements.Count();
            var objectElements = new List<XObjectElement>(count);
            foreach (XElement element in xElements)
            {
                objectElements.Add(new XObjectElement(element));
            }
            return objectElements;
        }

        /// <summary>
        /// Only the first direct child with that name is used. It comes back as a reading-mode
        /// copy, or null when there is none.
        /// </summary>
        public XObjectElement ObjectElement(string name)
        {
            var xElement = Element(name);
            if (xElement == null) return null;

            return new XObjectElement(xElement);
        }

        public bool HasItem(string name)
        {
            return Element(name) != null;
        }

        /// <summary>
        /// When reading, the child's text is parsed with the invariant culture, so "2.5" reads as
        /// 2.5 on any system. A missing child or a FormatException gives default_val. When writing,
        /// a child holding default_val is appended and the value is returned unchanged.
        /// </summary>
        public double Item(string name, double default_val)
        {
            if (is_reading)
            {
                var e = Element(name);
                if (e == null)
                {
                    return default_val;
                }
                try
                {
                    return Convert.ToDouble(e.Value, CultureInfo.InvariantCulture);
                }
                catch (FormatException)
                {
                    return default_val;
                }
            }
            Add(new XObjectElement(name, default_val.GetType(), default_val));
            return default_val;
        }

        public int Item(string name, int default_val)
        {
            if (is_reading)
            {
                var e = Element(name);
                if (e == null)
                {
                    return default_val;
                }
                try
                {
                    // Unlike the double overload this uses the current culture and catches only
                    // FormatException, so text such as "3000000000" throws OverflowException.
                    return Convert.ToInt32(e.Value);
                }
                catch (FormatException)
                {
                    return default_val;
                }
            }
            Add(new XObjectElement(name, default_val.GetType(), default_val));
            return default_val;
        }

        public long Item(string name, long default_val)
        {
            if (is_reading)
            {
                var e = Element(name);
                if (e == null)
                {
                    return default_val;
                }
                try
                {
                    return Convert.ToInt64(e.Value);
                }
                catch (FormatException)
                {
                    return default_val;
                }
            }
            Add(new XObjectElement(name, default_val.GetType(), default_val));
            return default_val;
        }

        public bool Item(string name, bool default_val)
        {
            if (is_reading)
            {
                var e = Element(name);
                if (e == null)
                {
                    return default_val;
                }
                try
                {
                    // Accepts "true" or "false" in any letter case, with surrounding spaces
                    // allowed. Other text such as "1" falls back to the default.
                    return Convert.ToBoolean(e.Value);
                }
                catch (FormatException)
                {
                    return default_val;
                }
            }
            Add(new XObjectElement(name, default_val.GetType(), default_val));
            return default_val;
        }

        public bool? Item(string name, bool? default_val)
        {
            if (is_reading)
            {
                var e = Element(name);
                if (e == null)
                {
                    return default_val;
                }
                try
                {
                    return Convert.ToBoolean(e.Value);
                }
                catch (FormatException)
                {
                    return default_val;
                }
            }
            // A null default writes nothing, so a later read finds no child and returns its own
            // default.
            if (default_val.HasValue)
            {
                Add(new XObjectElement(name, default_val.GetType(), default_val));
            }
            return default_val;
        }

        public byte Item(string name, byte default_val)
        {
            if (is_reading)
            {
                var e = Element(name);
                if (e == null)
                {
                    return default_val;
                }
                try
                {
                    return Convert.ToByte(e.Value);
                }
                catch (FormatException)
                {
                    return default_val;
                }
            }
            Add(new XObjectElement(name, default_val.GetType(), default_val));
            return default_val;
        }

        /// <summary>
        /// Stored and read through the double overload, then narrowed back to float.
        /// </summary>
        public float Item(string name, float defaultValue)
        {
            return (float) Item(name, (double) defaultValue);
        }

        public ulong Item(string name, ulong defaultValue)
        {
            // Goes through the long overload. In an unchecked context ulong.MaxValue is written as
            // -1, and the cast turns it back into ulong.MaxValue on read.
            return (ulong) Item(name, (long) defaultValue);
        }

        /// <summary>
        /// Enums are stored as the label from EnumViewConverter, not as a number, so changing a
        /// label affects files that were already written. double, int, bool and string go to
        /// their own overloads.
        /// </summary>
        public T Item<T>(string name, T defaultValue)
        {
            // Types with their own overload are routed there through object casts. Any other T
            // must be an enum, since defaultValue is cast to Enum below.
            if (typeof(T) == typeof(double)) return (T)(object)Item(name, (double)(object)defaultValue);
            if (typeof(T) == typeof(int)) return (T)(object)Item(name, (int)(object)defaultValue);
            if (typeof(T) == typeof(bool)) return (T)(object)Item(name, (bool)(object)defaultValue);
            if (typeof(T) == typeof(string)) return (T)(object)Item(name, (string)(object)defaultValue);
            if (is_reading)
            {
                // Reads the stored label, using the default's label when the child is missing, and
                // turns it back into a value of T through EnumViewConverter.
                var str = Item(name, EnumViewConverter.GetEnumFileLabel((Enum)(object)defaultValue));
                return (T)(object) EnumViewConverter.GetEnumValueFromFileLabel(typeof(T), str);
            }
            // When writing, the label is appended through the string overload and the default
            // comes back unchanged.
            Item(name, EnumViewConverter.GetEnumFileLabel((Enum)(object)defaultValue));
            return defaultValue;
        }

        public Point Item(string name, Point default_val)
        {
            if (is_reading)
            {
                var e = ObjectElement(name);
                if (e == null)
                {
                    return default_val;
                }
                // Only X decides whether the stored point is used. A missing Y then falls back to
                // default_val.Y, and a child without X gives default_val.
                if (e.HasItem("X"))
                {
                    return new Point
                    {
                        X = e.Item("X", default_val.X),
                        Y = e.Item("Y", default_val.Y)
                    };
                }
                return default_val;
            }
            // The child is built in writing mode, so its nested Item calls append X and Y children
            // before it is added here.
            var o_element = new XObjectElement(name, default_val.GetType());
            o_element.Item("X", default_val.X);
            o_element.Item("Y", default_val.Y);
            Add(o_element);
            return default_val;
        }

        public string Item(string name, string default_val)
        {
            if (is_reading)
            {
                var e = Element(name);
                if (e == null)
                {
                    return default_val;
                }
                // Value is the joined text of the child, including text held in any of its
                // descendants.
                return e.Value;
            }
            Add(new XObjectElement(name, default_val.GetType(), default_val));
            return default_val;
        }

        public string StringItem(string name, string default_val)
        {
            return Item(name, default_val);
        }

        // Declared after the other Item overloads: from another assembly Mono finds the called
        // overload by name in declaration order and fails at one whose signature needs
        // PresentationCore (Color), which Mono lacks.
        /// <summary>
        /// Stored as a child element with A, R, G and B byte children. The stored value is used
        /// only when A exists; any missing component falls back to that component of the default.
        /// </summary>
        public Color Item(string name, Color default_val)
        {
            if (is_reading)
            {
                var e = ObjectElement(name);
                if (e == null)
                {
                    return default_val;
                }

                if (e.HasItem("A"))
                {
                    return Color.FromArgb(e.Item("A", default_val.A),
                        e.Item("R", default_val.R),
                        e.Item("G", default_val.G),
                        e.Item("B", default_val.B)
                    );
                }
                return default_val;
            }
            // The writing-mode child gets A, R, G and B through the byte overload, under the names
            // the reading branch looks up.
            var o_element = new XObjectElement(name, default_val.GetType());
            o_element.Item("A", default_val.A);
            o_element.Item("R", default_val.R);
            o_element.Item("G", default_val.G);
            o_element.Item("B", default_val.B);
            Add(o_element);
            return default_val;
        }

        public bool IsReading => is_reading;
    }
}
