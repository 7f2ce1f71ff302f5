/*
 * Holds a user-defined material: a name, an index and an ordered, observable list of named numeric
 * parameters, each a nested UserDefinedMaterialParameter. Copying takes two forms. copyFrom
 * replaces the parameter list with a new collection, while PropertyCopyTo clears and refills the
 * destination's existing one. Both clone every parameter, so source and copy do not share
 * parameter objects. toXML writes the index, name, a count and one Parameter child per entry;
 * fromXML rebuilds the list from those children. buildTree adds one subtree per parameter, each
 * showing only its Value. The list is null until copyFrom, fromXML or the setter supplies one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using LORRAVIA;
using DorraRa;
using System.Runtime.Serialization.Formatters.Binary;


/******************************************************************************
 ******************************************************************************
 ****      The UserDefinedMaterialData class holds information used in RSMaterial             
 ****      data files.
 ******************************************************************************
 *****************************************************************************/

namespace CalraNix
{
    public class UserDefinedMaterialData : PropertyBase, IXMLConvertible, IRFCProperty
    {
        /// <summary>
        /// UserDefinedMaterialParameter subclass
        /// </summary>
        public class UserDefinedMaterialParameter : PropertyBase, IXMLConvertible, IRFCProperty
        {

            string _name;
            double _value;

            #region Constructors , CopyTo and Clone

            /// <summary>
            /// Constructor
            /// </summary>
            public UserDefinedMaterialParameter()
            {
                // A freshly built parameter has a null name and double.MaxValue. This differs from
                // the "parameter" and 0 passed to the reads in fromXML.
                _name = null;
                _value = double.MaxValue;
            }

            /// <summary>
            /// Clone constructor
            /// </summary>
            /// <param name="other"></param>
            public UserDefinedMaterialParameter(UserDefinedMaterialParameter other)
            {
                // Copies fields without change events; a null other throws here.
                copyFrom(other);
            }

            /// <summary>
            /// copy from
            /// </summary>
            /// <param name="other"></param>
            public void copyFrom(UserDefinedMaterialParameter other)
            {
                // Writes fields directly. PropertyCopyTo below instead goes through the properties
                // and so raises Name and Value change events on the destination when values
                // differ.
                _name = other._name;
                _value = other._value;
            }

            /// <summary>
            /// CopyTo implementation
            /// </summary>
            /// <param name="destination"></param>
            protected override void PropertyCopyTo(object destination)
            {
                // destination must be a UserDefinedMaterialParameter; otherwise dest is null and
                // the next line throws.
                UserDefinedMaterialData.UserDefinedMaterialParameter dest = destination as UserDefinedMaterialData.UserDefinedMaterialParameter;
                dest.Name = Name;
                dest.Value = Value;
            }

            /// <summary>
            /// Clone
            /// </summary>
            /// <returns></returns>
            public override object Clone()
            {
                // Starts from the default constructor's null name and MaxValue, then fills the
                // result through the inherited CopyTo on this object.
                UserDefinedMaterialData.UserDefinedMaterialParameter ret = new UserDefinedMaterialParameter();
                this.CopyTo(ret);
                return ret;
            }

            #endregion

            #region Properties
            /// <summary>
            /// Parameter name
            /// </summary>
            public string Name
            {
                get { return _name; }
                set
                {
                    // String != compares contents, so assigning an equal string raises no event.
                    if (_name != value)
                    {
                        string oldVal = _name;
                        _name = value;
                        OnPropertyChanged("Name");

                    }
                }
            }

            /// <summary>
            /// Parameter Value
            /// </summary>
            [DisplayProperty("Name", "Value")]
            public double Value
            {
                get { return _value; }
                set
                {
                    // The comparison is an exact double comparison. NaN never equals itself, so
                    // assigning NaN raises the event every time, even when the value is already
                    // NaN.
                    if (_value != value)
                    {
                        double oldVal = _value;
                        _value = value;
                        OnPropertyChanged("Value");
                    }

                }
            }

            public Units PropertyUnits
            {
                get { throw new NotImplementedException(); }
            }
            #endregion

            #region IXmlSupport Members

            /// <summary>
            /// Deserialize from XML stream
            /// </summary>
            /// <param name="xMaterialProperty"></param>
            /// <param name="xDoc"></param>
            /// <param name="units"></param>
            public void fromXML(XObjectElement xMaterialProperty, XDocumentWithMetadata xDoc)
            {
                // Both reads go through the setters, so loading raises a change event for each
                // value that differs from the current one.
                Name = xMaterialProperty.Item("Name", "parameter");
                Value = xMaterialProperty.Item("Value", (double)0);
            }


            /// <summary>
            /// Serialize to XML Stream
            /// </summary>
            /// <param name="xMaterialProperty"></param>
            /// <param name="xDoc"></param>
            /// <param name="units"></param>
            /// <returns></returns>
            public XObjectElement toXML(XObjectElement xMaterialProperty, XDocumentWithMetadata xDoc)
            {
                // Name is written even though it is not a node in buildTree, so it survives a save
                // and reload.
                xMaterialProperty.Item<string>("Name", Name);
                xMaterialProperty.Item<double>("Value", Value);
                return xMaterialProperty;
            }

            /// <summary>
            /// Implement buildTree
            /// </summary>
            /// <returns></returns>
            public RFCPropertyTree buildTree()
            {
                RFCPropertyTree ret = new RFCPropertyTree(this);
                // Only Value becomes a tree node; the name is carried in the data but not exposed
                // here.
                ret.AddNodeToRoot("Value");

                return ret;
            }
            #endregion
        }

        string _name = null;

        /// <summary>
        /// Null until assigned. On a default-constructed instance, toXML, buildTree,
        /// PropertyCopyTo, and copyFrom using it as the source all throw until a list is set.
        /// </summary>
        ObservableCollection<UserDefinedMaterialParameter> _parameters = null;
        /// <summary>
        /// -1 is also the value passed with the IndexInDLL read in fromXML.
        /// </summary>
        int _indexInDLL = -1;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public UserDefinedMaterialData()
        {
        }

        /// <summary>
        /// Clone Constructor
        /// </summary>
        /// <param name="other"></param>
        public UserDefinedMaterialData(UserDefinedMaterialData other)
        {
            copyFrom(other);
        }
        /// <summary>
        /// copy from constructor
        /// </summary>
        /// <param name="other"></param>
        public void copyFrom(UserDefinedMaterialData other)
        {
            // Goes through the setters, so IndexInDLL and Name raise events when they change.
            IndexInDLL = other.IndexInDLL;
            Name = other.Name;

            // Replaces the list object rather than clearing it. Listeners attached to the old
            // collection stop seeing changes, and the Parameters setter raises its own event.
            Parameters = new ObservableCollection<UserDefinedMaterialParameter>();
            foreach (UserDefinedMaterialParameter p in other.Parameters)
            {
                // Each parameter is cloned. For example, a source with two parameters yields two
                // new objects, so editing one in the copy leaves the source untouched.
                Parameters.Add(p.Clone() as UserDefinedMaterialParameter);
            }
        }

        //----------------------------------------------------------------------------
        /// <summary>
        /// CopyTo implementation
        /// </summary> 
        /// <param name="destination"></param>
        protected override void PropertyCopyTo(object destination)
        {
            var dest = destination as UserDefinedMaterialData;

            dest.IndexInDLL = IndexInDLL;
            dest.Name = Name;

            // Reuses the destination's existing collection when there is one. Clear raises a Reset
            // CollectionChanged on it, and each Add below raises its own event.
            if (dest.Parameters == null)
                dest.Parameters = new ObservableCollection<UserDefinedMaterialParameter>();
            dest.Parameters.Clear();

            foreach (UserDefinedMaterialParameter p in Parameters)
            {
                dest.Parameters.Add(p.Clone() as UserDefinedMaterialParameter);
            }
        }

        //----------------------------------------------------------------------------
        /// <summary>
        /// Clone implementation
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            UserDefinedMaterialData ret = new UserDefinedMaterialData();
            // The new object has a null list, so the null branch in PropertyCopyTo creates one for
            // it.
            base.CopyTo(ret);
            return ret;
        }

        #region Property Accessors

        /// <summary>
        /// Index in DLL
        /// </summary>
        public int IndexInDLL
        {
            get { return _indexInDLL; }
            set
            {
                if (_indexInDLL != value)
                {
                    int oldValue = _indexInDLL;
                    _indexInDLL = value;
                    OnPropertyChanged("IndexInDLL", oldValue != value);
                }
            }
        }

        /// <summary>
        /// User defined material name
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    OnPropertyChanged("Name", oldValue != value);
                }
            }
        }

        /// <summary>
        /// Collection of parameters
        /// </summary>
        public ObservableCollection<UserDefinedMaterialParameter> Parameters
        {
            get { return _parameters; }
            set
            {
                // This is a reference comparison. Assigning a different collection with identical
                // items still raises the event.
                if (_parameters != value)
                {
                    _parameters = value;
                    OnPropertyChanged("Parameters");
                }
            }
        }

        //----------------------------------------------------------------------------
        public DorraRa.Units PropertyUnits
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        #endregion


        #region IXmlConfigurable members

        public void fromXML(XObjectElement xUserDefinedMaterial, XDocumentWithMetadata xDoc)
        {
            IndexInDLL = xUserDefinedMaterial.Item("IndexInDLL", (int)-1);
            Name = xUserDefinedMaterial.Item("Name", "User Defined");
            int parameterCount = xUserDefinedMaterial.Item("ParameterCount", 0);
            // A new collection is created on every load, so loading twice does not accumulate
            // entries. The list holds one parameter per child element found under Parameters.
            Parameters = new ObservableCollection<UserDefinedMaterialParameter>();
            foreach (XObjectElement xParameter in xUserDefinedMaterial.ObjectElement("Parameters").ObjectElements())
            {
                UserDefinedMaterialParameter parameter = new UserDefinedMaterialParameter();
                parameter.fromXML(xParameter, xDoc);
                Parameters.Add(parameter);
            }
        }

        public XObjectElement toXML(XObjectElement xUserDefinedMaterial, XDocumentWithMetadata xDoc)
        {
            xUserDefinedMaterial.Item("IndexInDLL", IndexInDLL);
            xUserDefinedMaterial.Item("Name", Name);
            // The count is written alongside the children. For example, two parameters give
            // ParameterCount 2 and two Parameter children.
            xUserDefinedMaterial.Item("ParameterCount", Parameters.Count);
            XObjectElement xParameters = new XObjectElement("Parameters", typeof(List<UserDefinedMaterialParameter>));
            foreach (UserDefinedMaterialParameter parameter in Parameters)
            {
                XObjectElement xParameter = new XObjectElement("Parameter", typeof(UserDefinedMaterialParameter));
                parameter.toXML(xParameter, xDoc);
                xParameters.Add(xParameter);
            }
            // The container is attached only after all of its Parameter children have been filled.
            xUserDefinedMaterial.Add(xParameters);

            return xUserDefinedMaterial;
        }

        public RFCPropertyTree buildTree()
        {
            RFCPropertyTree ret = new RFCPropertyTree(this);

            // Adds one subtree per parameter, in list order. An empty list gives a tree with only
            // the root.
            foreach (UserDefinedMaterialParameter param in Parameters)
            {
                ret.AddSubTreeToRoot(param.buildTree());
            }
            return ret;
        }

        #endregion

    }

}
