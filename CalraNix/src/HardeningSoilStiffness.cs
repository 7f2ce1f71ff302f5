using System.Linq;
using DorraRa;
using LORRAVIA;

using CalraNix;

namespace CalraNix
{
    /// <summary>
    /// An HardeningSoilStiffness class, which is a child class from the parent class-- MaterialStiffness.
    /// </summary>
    public class HardeningSoilStiffness : MaterialStiffness
    {
        #region private data members




        //parameters 
        private double _eRef50; // E_ref_50
        private double _eRefOed; // E_ref_oed
        private double _eRefUr; // E_ref_ur
        private double _m; // m
        private double _referencePressure; // Reference pressure
        private double _poissonsRatio; // poisson's ratio
        private double _pLimit; // P Limit


        #endregion

        #region Constructors

        /// <summary>
        /// This constructor builds AN HardeningSoilStiffness object with the user specified units
        /// </summary>
        /// <param name="units"></param>
        public HardeningSoilStiffness(Units units, GeneralizedHoekBrownStrength ghb) : base(units, ghb)
        {
            // This calls the restoreDefaults declared here, even when constructing a derived
            // class, because the derived version hides it rather than overriding it.
            restoreDefaults(units);
        }
        #endregion

        #region public functions

        /// <summary>
        /// Returns a single zero entry. No hardening-soil value is filled in.
        /// </summary>
        public override double[] GetElasticProperties()
        {
            double[] returnVals = new double[1];
            return returnVals;
        }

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
            // Defaults are assigned through the properties, so each one raises a change
            // notification.
            ERef50 = units.convert_pressure(40000, eUnitConversionType.eSecond);
            ERefOed = units.convert_pressure(40000, eUnitConversionType.eSecond);
            ERefUr = units.convert_pressure(120000, eUnitConversionType.eSecond);
            // M and PoissonsRatio are dimensionless and are set without conversion.
            M = 0.5;
            ReferencePressure = units.convert_pressure(100, eUnitConversionType.eSecond);
            PoissonsRatio = 0.3;
            PLimit = units.convert_pressure(10, eUnitConversionType.eSecond);
        }

        #endregion


        #region protected functions
        /// <summary>
        /// This function declares dest as HardeningSoilStiffness object and copy
        /// all variable values of current instance to dest
        /// </summary>
        /// <param name="destination">which needs to be a HardeningSoilStiffness object</param>
        protected override void PropertyCopyTo(object destination)
        {
            // The destination must be a HardeningSoilStiffness or a subclass, otherwise dest is
            // null.
            HardeningSoilStiffness dest = (destination as HardeningSoilStiffness);

            // The base part is copied before the hardening-soil fields.
            base.PropertyCopyTo(dest);
            dest._eRef50 = _eRef50;
            dest._eRefOed = _eRefOed;
            dest._eRefUr = _eRefUr;
            dest._m = _m;
            dest._referencePressure = _referencePressure;
            dest._poissonsRatio = _poissonsRatio;
            dest._pLimit = _pLimit;
        }

        /// <summary>
        /// This function creates a new HardeningSoilStiffness object and copies
        /// all values into it.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // This passes the current units and ghbStrength. CopyTo overwrites the defaults the
            // constructor set.
            HardeningSoilStiffness returnVal = new HardeningSoilStiffness(this.PropertyUnits, ghbStrength);

            CopyTo(returnVal);

            return returnVal;

        }

        /// <summary>
        /// This function converts the HardeningSoilStiffness object into XML format
        /// </summary>
        /// <param name="xElement">the xobject to capture HardeningSoilStiffness</param>
        /// <param name="xDoc">the xml document to capture HardeningSoilStiffness</param>
        /// <returns>XML format output (xobject format output)</returns>
        override public XObjectElement toXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            // Base items go first into the same element. Key names must stay distinct from base
            // keys.
            base.toXML(xElement, xDoc);
            xElement.Item("ERef50", _eRef50);
            xElement.Item("ERefOed", _eRefOed);
            xElement.Item("ERefUr", _eRefUr);
            xElement.Item("M", _m);
            xElement.Item("ReferencePressure", _referencePressure);
            xElement.Item("PoissonsRatio", _poissonsRatio);
            xElement.Item("PLimit", _pLimit);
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
           
                // Reads mirror the write order: base values first, then the seven hardening-soil
                // values.
                base.fromXML(xElement, xDoc);

                _eRef50 = xElement.Item("ERef50", _eRef50);
                _eRefOed = xElement.Item("ERefOed", _eRefOed);
                _eRefUr = xElement.Item("ERefUr", _eRefUr);
                _m = xElement.Item("M", _m);
                _referencePressure = xElement.Item("ReferencePressure", _referencePressure);
                _poissonsRatio = xElement.Item("PoissonsRatio", _poissonsRatio);
                _pLimit = xElement.Item("PLimit", _pLimit);
            
        }
        #endregion

        #region Properties


        [DisplayPropertyAttribute("E_Ref_50", "(0,inf)",3)]
        public double ERef50
        {
            get
            {
                return _eRef50;
            }
            set
            {
                SetHelper(ref _eRef50, value, "ERef50");
            }
        }


        [DisplayPropertyAttribute("E_Ref_oed", "[0,inf)",3)]
        public double ERefOed
        {
            get
            {
                return _eRefOed;
            }
            set
            {
                SetHelper(ref _eRefOed, value, "ERefOed");
            }
        }


        [DisplayPropertyAttribute("E_Ref_ur", "(-inf,inf)",3)]
        public double ERefUr
        {
            get
            {
                return _eRefUr;
            }
            set
            {
                SetHelper(ref _eRefUr, value, "ERefUr");
            }
        }


        [DisplayPropertyAttribute("m", "(-inf,inf)",0)]
        public double M
        {
            get
            {
                return _m;
            }
            set
            {
                SetHelper(ref _m, value, "M");
            }
        }



        [DisplayPropertyAttribute("Reference Pressure", "(0,inf)",3)]
        public double ReferencePressure
        {
            get
            {
                return _referencePressure;
            }
            set
            {
                SetHelper(ref _referencePressure, value, "ReferencePressure");
            }
        }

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

        [DisplayPropertyAttribute("P Limit", "[0,inf)",3)]
        public double PLimit
        {
            get
            {
                return _pLimit;
            }
            set
            {
                SetHelper(ref _pLimit, value, "PLimit");
            }
        }

        #endregion

        #region Property Implementation
        /// <summary>
        /// The same node list is repeated in HardeningSoilWithSmallStrainStiffness.buildTree. A new
        /// field here must be added there too.
        /// </summary>
        public override RFCPropertyTree buildTree()
        {
            RFCPropertyTree theTree = new RFCPropertyTree(this);
            theTree.AddNodeToRoot("ERef50", eRFCPropertyTreeFilters.eEditable);
            theTree.AddNodeToRoot("ERefOed", eRFCPropertyTreeFilters.eEditable);
            theTree.AddNodeToRoot("ERefUr", eRFCPropertyTreeFilters.eEditable);
            theTree.AddNodeToRoot("M", eRFCPropertyTreeFilters.eEditable);
            theTree.AddNodeToRoot("ReferencePressure", eRFCPropertyTreeFilters.eEditable);
            theTree.AddNodeToRoot("PoissonsRatio", eRFCPropertyTreeFilters.eEditable);
            theTree.AddNodeToRoot("PLimit", eRFCPropertyTreeFilters.eEditable);

            return theTree;
        }


        #endregion
    }
    /// <summary>
    /// An HardeningSoilWithSmallStrainStiffness class, which is a child class from the parent class-- HardeningSoilStiffness.
    /// </summary>
    public class HardeningSoilWithSmallStrainStiffness : HardeningSoilStiffness
    {
        #region private data members




        //parameters 
        private double _g0Ref; // G0_ref
        private double _gamma07; // Gamma_07


        #endregion

        #region Constructors

        /// <summary>
        /// This constructor builds an HardeningSoilWithSmallStrainStiffness object with the user specified units
        /// </summary>
        /// <param name="units"></param>
        public HardeningSoilWithSmallStrainStiffness(Units units, GeneralizedHoekBrownStrength ghb) : base(units, ghb)
        {
            // By this point the base constructor has already run the base restoreDefaults. This
            // call runs it again and then sets the small-strain defaults.
            restoreDefaults(units);
        }
        #endregion

        #region public functions

        /// <summary>
        /// Returns a single zero entry, as the base does.
        /// </summary>
        override public double[] GetElasticProperties()
        {
            double[] returnVals = new double[1];
            return returnVals;
        }
        override public double[] GetElasticUnloadingProperties()
        {
            double[] returnVals = new double[1];
            return returnVals;
        }

        /// <summary>
        /// Restore the default values.
        /// </summary>
        /// <param name="units">The units the default values are converted to</param>
        new public void restoreDefaults(Units units)
        {

            // The base defaults are restored first so that the whole set is reset, not just the
            // two small-strain values.
            base.restoreDefaults(units);
            G0Ref = units.convert_pressure(200000, eUnitConversionType.eSecond);
            // Gamma07 is a strain and unit-free, so it has no conversion.
            Gamma07 = 0.0002;

        }

        #endregion


        #region protected functions
        /// <summary>
        /// This function declares dest as HardeningSoilWithSmallStrainStiffness object and copy
        /// all variable values of current instance to dest
        /// </summary>
        /// <param name="destination">which needs to be a HardeningSoilWithSmallStrainStiffness object</param>
        override protected void PropertyCopyTo(object destination)
        {
            HardeningSoilWithSmallStrainStiffness dest = (destination as HardeningSoilWithSmallStrainStiffness);

            // The hardening-soil fields are copied before the two small-strain values.
            base.PropertyCopyTo(dest);
            // Copying through the properties raises change notifications on the destination,
            // unlike the base copy, which writes fields directly.
            dest.G0Ref = G0Ref;
            dest.Gamma07 = Gamma07;
        }

        /// <summary>
        /// This function creates a new HardeningSoilWithSmallStrainStiffness object and copies
        /// all values into it.
        /// </summary>
        /// <returns></returns>
        override public object Clone()
        {
            // Built with the same units and ghbStrength. CopyTo then replaces all defaults,
            // including the small-strain ones.
            HardeningSoilWithSmallStrainStiffness returnVal = new HardeningSoilWithSmallStrainStiffness(this.PropertyUnits, ghbStrength);

            CopyTo(returnVal);

            return returnVal;

        }

        /// <summary>
        /// This function converts the HardeningSoilWithSmallStrainStiffness object into XML format
        /// </summary>
        /// <param name="xElement">the xobject to capture HardeningSoilWithSmallStrainStiffness</param>
        /// <param name="xDoc">the xml document to capture HardeningSoilWithSmallStrainStiffness</param>
        /// <returns>XML format output (xobject format output)</returns>
        override public XObjectElement toXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            // The seven base items are written first. G0Ref and Gamma07 follow in the same
            // element.
            base.toXML(xElement, xDoc);
            xElement.Item("G0Ref", G0Ref);
            xElement.Item("Gamma07", Gamma07);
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
            
                base.fromXML(xElement, xDoc);

                // Base values are read first, then the two small-strain fields, assigned directly
                // without notification.
                _g0Ref = xElement.Item("G0Ref", _g0Ref);
                _gamma07 = xElement.Item("Gamma07", _gamma07);
            
        }
        #endregion

        #region Properties


        [DisplayPropertyAttribute("G0_ref", "(-inf,inf)",3)]
        public double G0Ref
        {
            get
            {
                return _g0Ref;
            }
            set
            {
                SetHelper(ref _g0Ref, value, "G0Ref");
            }
        }


        [DisplayPropertyAttribute("Gamma_07", "(-inf,inf)",0)]
        public double Gamma07
        {
            get
            {
                return _gamma07;
            }
            set
            {
                SetHelper(ref _gamma07, value, "Gamma07");
            }
        }


        #endregion

        #region Property Implementation
        /// <summary>
        /// This repeats the base node list instead of calling base.buildTree, then adds the two
        /// small-strain nodes at the end.
        /// </summary>
        public override RFCPropertyTree buildTree()
        {
            RFCPropertyTree theTree = new RFCPropertyTree(this);
            theTree.AddNodeToRoot("ERef50", eRFCPropertyTreeFilters.eEditable);
            theTree.AddNodeToRoot("ERefOed", eRFCPropertyTreeFilters.eEditable);
            theTree.AddNodeToRoot("ERefUr", eRFCPropertyTreeFilters.eEditable);
            theTree.AddNodeToRoot("M", eRFCPropertyTreeFilters.eEditable);
            theTree.AddNodeToRoot("ReferencePressure", eRFCPropertyTreeFilters.eEditable);
            theTree.AddNodeToRoot("PoissonsRatio", eRFCPropertyTreeFilters.eEditable);
            theTree.AddNodeToRoot("PLimit", eRFCPropertyTreeFilters.eEditable);

            theTree.AddNodeToRoot("G0Ref", eRFCPropertyTreeFilters.eEditable);
            theTree.AddNodeToRoot("Gamma07", eRFCPropertyTreeFilters.eEditable);

            return theTree;
        }


        #endregion
    }


}
