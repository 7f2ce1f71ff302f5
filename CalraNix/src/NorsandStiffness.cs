using System.Linq;
using DorraRa;
using LORRAVIA;

using CalraNix;

namespace CalraNix
{
    /// <summary>
    /// An NorsandStiffness class, which is a child class from the parent class-- MaterialStiffness.
    /// Important data members could be referenced from RS2 Norsand input window
    /// </summary>
    public class NorsandStiffness : MaterialStiffness
    {
        #region private data members




        //parameters 
        private double _shearModulusAtRefPressure; // shear modulus at reference pressure
        private double _refPressureForShearModulus; // reference pressure for shear modulus
        private double _modulusExponent; // modulus exponent 
        private double _poissonsRatio; // poisson's ratio
        private double _minimumShearModulus;

        #endregion

        #region Constructors

        /// <summary>
        /// This constructor builds AN norsandStiffness object with the user specified units
        /// </summary>
        /// <param name="units"></param>
        public NorsandStiffness(Units units, GeneralizedHoekBrownStrength ghb) : base(units, ghb)
        {
            // Fields are assigned directly inside restoreDefaults, so building the object raises
            // no PropertyChanged.
            restoreDefaults(units);
        }
        #endregion

        #region public functions

        /// <summary>
        /// Returns a one-element array holding zero. No Norsand value is placed in it.
        /// </summary>
        public override double[] GetElasticProperties()
        {
            double[] returnVals = new double[1];
            return returnVals;
        }

        /// <summary>
        /// Same as GetElasticProperties: a single zero entry.
        /// </summary>
        public override double[] GetElasticUnloadingProperties()
        {
            double[] returnVals = new double[1];
            return returnVals;
        }

        /// <summary>
        /// Restore the default values.
        /// </summary>
        /// <param name="units">The units the default values are converted to</param>
        public void restoreDefaults(Units units)
        {
            // The pressure defaults are converted from a base unit into the given system. The
            // exponent and Poisson's ratio are dimensionless.
            _shearModulusAtRefPressure = units.convert_pressure(40, eUnitConversionType.eSecond);
            _refPressureForShearModulus = units.convert_pressure(0.01, eUnitConversionType.eSecond);
            _modulusExponent = 0.5;
            _poissonsRatio = 0.3;
            _minimumShearModulus = units.convert_pressure(0.001, eUnitConversionType.eSecond);
        }

        #endregion


        #region protected functions
        /// <summary>
        /// This function declares dest as NorsandStiffness object and copy
        /// all variable values of current instance to dest
        /// </summary>
        /// <param name="destination">which needs to be a NorsandStiffness object</param>
        protected override void PropertyCopyTo(object destination)
        {
            // Callers must pass a NorsandStiffness. Any other type makes dest null.
            NorsandStiffness dest = (destination as NorsandStiffness);

            // The base part is copied first, then the Norsand-specific fields.
            base.PropertyCopyTo(dest);
            dest._shearModulusAtRefPressure = _shearModulusAtRefPressure;
            dest._refPressureForShearModulus = _refPressureForShearModulus;
            dest._modulusExponent = _modulusExponent;
            dest._poissonsRatio = _poissonsRatio;
            dest._minimumShearModulus = _minimumShearModulus;
        }

        /// <summary>
        /// This function creates a new norsandStiffness object and copies
        /// all values into it.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // The new object is built with the same units and the same ghbStrength reference.
            // CopyTo then replaces its defaults.
            NorsandStiffness returnVal = new NorsandStiffness(this.PropertyUnits, ghbStrength);

            CopyTo(returnVal);

            return returnVal;

        }

        /// <summary>
        /// This function converts the norsandStiffness object into XML format
        /// </summary>
        /// <param name="xElement">the xobject to capture norsandStiffness</param>
        /// <param name="xDoc">the xml document to capture norsandStiffness</param>
        /// <returns>XML format output (xobject format output)</returns>
        override public XObjectElement toXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            // Base items are written first into the same element, so key names must not collide
            // with base keys.
            base.toXML(xElement, xDoc);
            xElement.Item("ShearModulusAtRefPressure", _shearModulusAtRefPressure);
            xElement.Item("RefPressureForShearModulus", _refPressureForShearModulus);
            xElement.Item("ModulusExponent", _modulusExponent);
            xElement.Item("PoissonsRatio", _poissonsRatio);
            xElement.Item("MinimumShearModulus", _minimumShearModulus);
            return xElement;
        }

        /// <summary>
        /// Use a xobject and read all the value employed by the data object. needed when de-serializing
        /// </summary>
        /// <param name="xElement"></param>
        /// <param name="xDoc"></param>
        /// <returns></returns>
        override public void fromXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            
                // The base reads its own items first, mirroring the write order in toXML.
                base.fromXML(xElement, xDoc);

                _shearModulusAtRefPressure = xElement.Item("ShearModulusAtRefPressure", _shearModulusAtRefPressure);
                _refPressureForShearModulus = xElement.Item("RefPressureForShearModulus", _refPressureForShearModulus);
                _modulusExponent = xElement.Item("ModulusExponent", _modulusExponent);
                _poissonsRatio = xElement.Item("PoissonsRatio", _poissonsRatio);
                _minimumShearModulus = xElement.Item("MinimumShearModulus", _minimumShearModulus);
            
        }
        #endregion

        #region Properties
        [DisplayPropertyAttribute("Shear Modulus at Reference Pressure", "(0,inf)",3)]
        public double ShearModulusAtRefPressure
        {
            get
            {
                return _shearModulusAtRefPressure;
            }
            set
            {
                // All Norsand setters go through SetHelper, which handles the change notification
                // by name.
                SetHelper(ref _shearModulusAtRefPressure, value, "ShearModulusAtRefPressure");
            }
        }
        [DisplayPropertyAttribute("Reference Pressure for Shear Modulus", "(0,inf)",3)]
        public double RefPressureForShearModulus
        {
            get
            {
                return _refPressureForShearModulus;
            }
            set
            {
                SetHelper(ref _refPressureForShearModulus, value, "RefPressureForShearModulus");
            }
        }
        /// <summary>
        /// Modulus exponent is restricted to the closed range 0 to 1 in the editor.
        /// </summary>
        [DisplayPropertyAttribute("Modulus Exponent", "[0,1]",0)]
        public double ModulusExponent
        {
            get
            {
                return _modulusExponent;
            }
            set
            {
                SetHelper(ref _modulusExponent, value, "ModulusExponent");
            }
        }
        /// <summary>
        /// Poisson's ratio is offered in the open range 0 to 0.5.
        /// </summary>
        [DisplayPropertyAttribute("Poisson's Ratio", "(0,0.5)",0)]
        public double PoissonsRatio
        {
            get
            {
                return _poissonsRatio;
            }
            set
            {
                SetHelper(ref _poissonsRatio, value, "PoissonsRatio");
            }
        }
        [DisplayPropertyAttribute("Minimum Shear Modulus", "(0,inf)",3)]
        public double MinimumShearModulus
        {
            get
            {
                return _minimumShearModulus;
            }
            set
            {
                SetHelper(ref _minimumShearModulus, value, "MinimumShearModulus");
            }
        }

        #endregion

        #region Property Implementation
        /// <summary>
        /// Only the Norsand stiffness fields are listed. Base fields do not appear in this tree.
        /// </summary>
        public override RFCPropertyTree buildTree()
        {
            RFCPropertyTree theTree = new RFCPropertyTree(this);
            theTree.AddNodeToRoot("ShearModulusAtRefPressure", eRFCPropertyTreeFilters.eEditable);
            theTree.AddNodeToRoot("RefPressureForShearModulus", eRFCPropertyTreeFilters.eEditable);
            theTree.AddNodeToRoot("ModulusExponent", eRFCPropertyTreeFilters.eEditable);
            theTree.AddNodeToRoot("PoissonsRatio", eRFCPropertyTreeFilters.eEditable);
            theTree.AddNodeToRoot("MinimumShearModulus", eRFCPropertyTreeFilters.eEditable);
            return theTree;
        }


        #endregion
    }

}
