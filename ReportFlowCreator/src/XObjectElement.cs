/*
 * Wraps an XML element so that one sequence of Item calls can either read named values out of it
 * or write them into it, depending on how the wrapper was built. A wrapper made from an existing
 * element is in reading mode. In that mode each Item call looks up a child element by name,
 * converts its text to the requested type and falls back to the supplied default when the child is
 * missing or the text does not parse. A wrapper made from a name is in writing mode, where each
 * Item call appends a child holding the supplied default and returns that default unchanged. Child
 * elements can be wrapped again for reading through ObjectElements and ObjectElement.
 * IXMLConvertible gives types a pair of entry points that take such a wrapper together with an
 * XDocumentWithMetadata.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Diagnostics;
using System.Globalization;

namespace ReportFlowCreator
{
    /// <summary>
    /// Wrapper for an XML element that contains a serialzied .NET type.
    /// </summary>
    public class XObjectElement : XElement
    {
        /// <summary>
        /// Set once by the constructor and never changed: true only for wrappers built from an
        /// existing element. Every Item overload branches on it, and HasItem asserts it.
        /// </summary>
        private bool is_reading;
        /// <summary>
        /// Builds a reading-mode wrapper from an existing element, so Item calls parse its
        /// children.
        /// </summary>
        public XObjectElement( XElement other )
            : base( other )
        {
            is_reading = true;
        }

        /// <summary>
        /// Builds a writing-mode leaf whose text is the given content. The Item overloads call it
        /// with the default value and that value's runtime type, which the assertion limits to
        /// primitives and strings.
        /// </summary>
        public XObjectElement( string name, System.Type contentType, object content )
            : base( name, content )
        {
            Debug.Assert( contentType.IsPrimitive || contentType == typeof(string) );
            is_reading = false;
        }

        /// <summary>
        /// Builds an empty writing-mode element; Item calls on it append one child per named value.
        /// </summary>
        public XObjectElement( string name, System.Type containerType )
            : base( name )
        {
            is_reading = false;
        }

        public string ValueType
        {
            get
            {
                // The attribute must already be present: Attribute returns null when it is absent,
                // so reading Value then throws.
                return Attribute( "ValueType" ).Value;
            }

            set
            {
                // SetAttributeValue adds or replaces the attribute, and passing null removes it.
                SetAttributeValue( "ValueType", value );
            }
        }

        /// <summary>
        /// Does this element have a sub element with the provided name?
        /// </summary>
        public bool HasItem( string name )
        {
            // Only meaningful in reading mode; a writing-mode element holds only the children that
            // Item calls have added so far.
            Debug.Assert( is_reading );
            return Element( name ) != null;
        }

        public double Item( string name, double default_val )
        {
            // Reading parses the child's text with the invariant culture, so the text 2.5 is read
            // as 2.5 whatever the machine's locale.
            if ( is_reading )
            {
                XElement e = Element( name );
                if ( e == null )
                {
                    return default_val;
                }
                else
                {
                    double rtn;
                    // Only FormatException is caught; an empty element or non-numeric text lands
                    // here and yields default_val, while overflow escapes to the caller.
                    try
                    {
                        rtn = Convert.ToDouble( e.Value, CultureInfo.InvariantCulture );
                    }
                    catch ( FormatException )
                    {
                        Debug.Fail( "Could not convert value" );
                        rtn = default_val;
                    }
                    return rtn;
                }
            }
            else
            {
                // In writing mode the default itself is stored and returned, so a caller that
                // assigns the result keeps its value. For example, Item("Width", 2.5) appends a
                // Width child with text 2.5 and returns 2.5.
                Add( new XObjectElement( name, default_val.GetType(), default_val ) );
                return (default_val);
            }
        }


        public int Item( string name, int default_val )
        {
            if ( is_reading )
            {
                XElement e = Element( name );
                if ( e == null )
                {
                    return default_val;
                }
                else
                {
                    int rtn;
                    try
                    {
                        // No format provider is given, so the current culture's number format
                        // applies. Text outside the Int32 range raises OverflowException, which is
                        // not caught.
                        rtn = Convert.ToInt32( e.Value );
                    }
                    catch ( FormatException )
                    {
                        Debug.Fail( "Could not convert value" );
                        rtn = default_val;
                    }
                    return rtn;
                }
            }
            else
            {
                Add( new XObjectElement( name, default_val.GetType(), default_val ) );
                return (default_val);
            }
        }


        public long Item( string name, long default_val )
        {
            if ( is_reading )
            {
                XElement e = Element( name );
                if ( e == null )
                {
                    return default_val;
                }
                else
                {
                    long rtn;
                    try
                    {
                        // Works like the int overload but with the Int64 range: the current
                        // culture applies and overflow propagates.
                        rtn = Convert.ToInt64( e.Value );
                    }
                    catch ( FormatException )
                    {
                        Debug.Fail( "Could not convert value" );
                        rtn = default_val;
                    }
                    return rtn;
                }
            }
            else
            {
                Add( new XObjectElement( name, default_val.GetType(), default_val ) );
                return default_val;
            }
        }

        public bool Item( string name, bool default_val )
        {
            if ( is_reading )
            {
                XElement e = Element( name );
                if ( e == null )
                {
                    return default_val;
                }
                else
                {
                    bool rtn;
                    try
                    {
                        // Convert.ToBoolean accepts only the words true and false, in any letter
                        // case. Text such as 1 or yes falls back to the default.
                        rtn = Convert.ToBoolean( e.Value );
                    }
                    catch ( FormatException )
                    {
                        Debug.Fail( "Could not convert value" );
                        rtn = default_val;
                    }
                    return rtn;
                }
            }
            else
            {
                Add( new XObjectElement( name, default_val.GetType(), default_val ) );
                return default_val;
            }
        }

        public bool? Item( string name, bool? default_val )
        {
            if ( is_reading )
            {
                XElement e = Element( name );
                if ( e == null )
                {
                    return default_val;
                }
                else
                {
                    bool? rtn;
                    try
                    {
                        // Once the child exists, the result is never null, because a successful
                        // parse yields a plain bool.
                        rtn = Convert.ToBoolean( e.Value );
                    }
                    catch ( FormatException )
                    {
                        Debug.Fail( "Could not convert value" );
                        rtn = default_val;
                    }
                    return rtn;
                }
            }
            else
            {
                // A null default is not written, since GetType on a null nullable throws. With no
                // child added, a later read finds no element and returns the caller's null
                // default, so null round-trips.
                if ( default_val != null )
                {
                    Add( new XObjectElement( name, default_val.GetType(), default_val ) );
                }
                return default_val;
            }
        }


        public byte Item( string name, byte default_val )
        {
            if ( is_reading )
            {
                XElement e = Element( name );
                if ( e == null )
                {
                    return default_val;
                }
                else
                {
                    byte rtn;
                    try
                    {
                        // Text for values below 0 or above 255 throws OverflowException, which
                        // escapes this method.
                        rtn = Convert.ToByte( e.Value );
                    }
                    catch ( FormatException )
                    {
                        Debug.Fail( "Could not convert value" );
                        rtn = default_val;
                    }
                    return rtn;
                }
            }
            else
            {
                Add( new XObjectElement( name, default_val.GetType(), default_val ) );
                return default_val;
            }
        }


        public float Item( string name, float defaultValue )
        {
            // Routed through the double overload, so the child holds the widened double. For
            // example, 0.1f widens to 0.10000000149011612, which narrows back to 0.1f on reading.
            return (float)Item( name, (double)defaultValue );
        }
        public ulong Item( string name, ulong defaultValue )
        {
            // Routed through the long overload. In an unchecked context the casts reinterpret the
            // bits, so ulong.MaxValue is stored as -1 and read back as ulong.MaxValue.
            return (ulong)Item( name, (long)defaultValue );
        }

        public Enum Item<T>( string name, T defaultValue )
            where T : struct, IConvertible
        {
            // The generic constraint cannot require an enum, so the check happens at run time, and
            // any non-enum struct throws.
            if ( !typeof( T ).IsEnum )
            {
                throw new ArgumentException( "T must be enum type" );
            }
            Enum enum_default_val = defaultValue as Enum;
            if ( is_reading )
            {
                // Enums travel as text labels through the string overload. Reading fetches the
                // label, defaulting to the default value's label, and maps it back to a value of
                // the enum's type. The caller must cast the boxed Enum result.
                string file_value = Item( name, EnumViewConverter.GetEnumFileLabel( enum_default_val ) );
                return EnumViewConverter.GetEnumValueFromFileLabel( enum_default_val.GetType(), file_value );
            }
            else
            {
                // Writing appends the default's label as a child and returns the default
                // unchanged.
                Item( name, EnumViewConverter.GetEnumFileLabel( enum_default_val ) );
                return enum_default_val;
            }
        }

        public string Item( string name, string default_val )
        {
            if ( is_reading )
            {
                XElement e = Element( name );
                if ( e == null )
                {
                    return default_val;
                }
                else
                {
                    //
                    // This returns the empty string if there is no value, by design
                    //
                    return e.Value;
                }
            }
            else
            {
                // The default must be non-null here, or its GetType call throws.
                Add( new XObjectElement( name, default_val.GetType(), default_val ) );
                return default_val;
            }
        }

        public IEnumerable<XObjectElement> ObjectElements()
        {
            // Every direct child is wrapped in reading mode, whatever mode this element is in.
            IEnumerable<XElement> xElements = Elements();

            IEnumerable<XObjectElement> objectElements = getObjectElementsFromElements( xElements );
            return objectElements;
        }

        protected IEnumerable<XObjectElement> getObjectElementsFromElements( IEnumerable<XElement> xElements )
        {

            // Count() walks the sequence once to size the list, and the loop then walks it again.
            // The result is a filled list, not a lazy query.
            var objectElements = new List<XObjectElement>( xElements.Count() );

            foreach ( XElement xElement in xElements )
            {
                objectElements.Add( new XObjectElement( xElement ) );
            }
            return objectElements;
        }

        public XObjectElement ObjectElement(string name )
        {
            // Returns null rather than an empty wrapper when no child has this name, so callers
            // must check before reading.
            XElement element = Element( name );
            if ( element == null )
                return null;
            return new XObjectElement(element);
        }

        public static bool hadIssue = false;
    }

    /// <summary>
    /// Implemented by types that save and restore their state through XObjectElement. The same Item
    /// calls serve both directions, because a reading-mode wrapper parses children and a
    /// writing-mode wrapper appends them.
    /// </summary>
    public interface IXMLConvertible
    {
        //
        // Note that both of these functions need default implementations for
        // types that do not include serializable data
        //
        void fromXML( XObjectElement xElement, XDocumentWithMetadata xDoc );
        /// <summary>
        /// fromXML gets the element to read from. toXML gets one to write into and returns an
        /// XObjectElement.
        /// </summary>
        XObjectElement toXML( XObjectElement xElement, XDocumentWithMetadata xDoc );
    }

}
