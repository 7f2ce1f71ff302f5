/*
 * Holds editable parameter sets for stiffness formulas: an abstract base that keeps the units the
 * values are expressed in, and three concrete formula classes with their own fields. Each concrete
 * constructor stores the units and then calls restoreDefaults, which converts fixed defaults
 * through that units object and assigns them through property setters that raise a change
 * notification only when the value actually differs. Each class writes its fields in toXML and
 * reads them in fromXML under the same item keys, converts only its pressure-valued fields in
 * ConvertToUnit, and lists its properties by name in buildTree. Clone builds a fresh instance with
 * the same units, which starts out holding defaults, and then calls the base CopyTo to bring the
 * source's field values across.
 */
using System;
using System.Collections.Generic;
using DorraRa;
using LORRAVIA;


namespace CalraNix
{
    #region FormulaBaseClass


    /// <summary>
    /// Abstract base class. This class is suppose to support all basic stiffness degradation that Plaxis application has.
    /// </summary>
    public abstract class StiffnessFormula : DorraRa.PropertyBase,IRFCProperty, IXMLConvertible
    {
        /// <summary>
        /// Backing store for PropertyUnits: the units that the pressure-valued defaults were
        /// converted into when restoreDefaults ran.
        /// </summary>
        private Units _propertyUnits;



        /// <summary>
        /// Each concrete constructor calls this after the units are stored, so a fresh instance
        /// always holds these defaults until a copy or an XML read replaces them.
        /// </summary>
        public abstract void restoreDefaults(DorraRa.Units units);

        /// <summary>
        /// The overrides below convert only the two pressure-valued fields of each class and leave
        /// the dimensionless parameters as they are; none of them changes PropertyUnits.
        /// </summary>
        public abstract void ConvertToUnit(DorraRa.Units oldUnit, DorraRa.Units newUnit);


        /// <summary>
        /// This constructor stores the units of the property set
        /// </summary>
        /// <param name="units"></param>
        protected StiffnessFormula(DorraRa.Units units)
        {
            // Going through the property rather than the field raises a "PropertyUnits" change
            // notification during construction.
            this.PropertyUnits = units;
        }

        #region Properties
        /// <summary>
        /// Units, that were used inside the specific sets of properties
        /// </summary>
        public Units PropertyUnits
        {
            get
            {
                return _propertyUnits;
            }
            set
            {
                _propertyUnits = value;

                // Unlike the numeric setters in the subclasses, this setter has no equality check,
                // so every assignment raises a notification even when the same units object is set
                // again.
                OnPropertyChanged("PropertyUnits");
            }
        }

        #endregion

        #region PropertyImplementation
        /// <summary>
        /// Each override adds nodes named by strings that match that class's own public property
        /// names, all marked editable.
        /// </summary>
        public abstract RFCPropertyTree buildTree();
        #endregion
        #region XML Support
        /// <summary>
        /// custom implementation data object needs to be serialized to XML 
        /// </summary>
        /// <param name="xElement">caller's XML element</param>
        /// <param name="xDoc">see <see cref="XDocumentWithMetadata"/></param>
        public abstract void fromXML(XObjectElement xElement, XDocumentWithMetadata xDoc);

        /// <summary>
        /// The overrides return the same element they were given, after adding their items to it.
        /// </summary>
        public abstract XObjectElement toXML(XObjectElement xElement, XDocumentWithMetadata xDoc);

        #endregion


    }




    /// <summary>
    /// this class is used to introduce the stiffness degradation profile in PLAXIS.
    /// The stiffness degradation profile is defined using the following formulation
    /// E = Initial E * (sigma' / Pref) ^ alpha
    /// This class provides the properties for E_ref and Alpha, and etc. 
    /// </summary>
    /// 
    public class StiffnessFormula1 : StiffnessFormula
    {
        #region privateData

        /// <summary>
        /// Scale value; set through a pressure conversion in restoreDefaults and converted as a
        /// pressure in ConvertToUnit.
        /// </summary>
        private double _initialE;
        /// <summary>
        /// Also treated as a pressure, but its default uses a different conversion type (eThird)
        /// from InitialE (eFirst).
        /// </summary>
        private double _pref;
        /// <summary>
        /// Dimensionless, so ConvertToUnit leaves it unchanged.
        /// </summary>
        private double _alpha;

        #endregion
        #region Constructors
        /// <summary>
        /// The base constructor has already set PropertyUnits; this sets it again, and because that
        /// setter has no equality check a second notification is raised.
        /// </summary>
        public StiffnessFormula1(Units units):base(units)
        {
            PropertyUnits = units;
            // restoreDefaults must come after the units are set, since it reads the units object
            // it is given to convert the defaults.
            restoreDefaults(units);
        }

        #endregion
        #region Public methods
        public override void restoreDefaults(DorraRa.Units units)
        {
            // The fields start at 0, so these assignments through the setters each raise a
            // notification unless a converted default comes out as exactly 0.
            InitialE = units.convert_pressure(9, eUnitConversionType.eFirst);
            Pref = units.convert_pressure(0.1, eUnitConversionType.eThird);
            Alpha = 1.1;
        }


        /// <summary>
        /// There is no base call here because the base member is abstract; only the three fields
        /// below are written.
        /// </summary>
        override public XObjectElement toXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            
            
                xElement.Item("InitialE", _initialE);
                xElement.Item("Pref", _pref);
                xElement.Item("Alpha", _alpha);

       
            return xElement;
        }

        /// <summary>
        /// Remember to update this function when the member field is changed.
        /// </summary>
        /// <param name="xElement"></param>
        /// <param name="xDoc"></param>
        override public void fromXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
           
                // The keys must stay identical to those written in toXML, or a round trip loses
                // values.
                _initialE = xElement.Item("InitialE", _initialE);
                _pref = xElement.Item("Pref", _pref);
                _alpha = xElement.Item("Alpha", _alpha);

        }

        /// <summary>
        /// Only InitialE and Pref are passed through SpecialConversions as PRESSURE; Alpha is an
        /// exponent and stays as it is.
        /// </summary>
        override public void ConvertToUnit(Units oldUnit, Units newUnit)
        {
            // Assigning through the property means a notification fires only when the converted
            // value differs from the stored one.
            InitialE = DorraRa.Units.SpecialConversions(_initialE, oldUnit, newUnit, DorraRa.UnitType.PRESSURE, 3);
            Pref = DorraRa.Units.SpecialConversions(_pref, oldUnit, newUnit, DorraRa.UnitType.PRESSURE, 3);
        }
        #endregion

        #region Properties



        /// <summary>
        /// The range text is only handed to the attribute; the setter below does no range check, so
        /// 0 or a negative value is stored as given.
        /// </summary>
        [DisplayPropertyAttribute("Initial E", "(0,inf)", 0)]
        public double InitialE
        {
            get
            {
                return _initialE;
            }
            set
            {
                // The equality guard suppresses repeat notifications; because NaN never equals
                // itself, assigning NaN always notifies.
                if (value != _initialE)
                {
                    _initialE = value;

                    OnPropertyChanged("InitialE");

                }
            }
        }


        [DisplayPropertyAttribute("Pref", "(-inf,inf)", 3)]
        public double Pref
        {
            get
            {
                return _pref;
            }
            set
            {
                if (value != _pref)
                {
                    _pref = value;

                    OnPropertyChanged("Pref");
                }
            }
        }

        [DisplayPropertyAttribute("Alpha", "(-inf,inf)", 0)]
        public double Alpha
        {
            get
            {
                return _alpha;
            }
            set
            {
                if (value != _alpha)
                {
                    _alpha = value;

                    OnPropertyChanged("Alpha");
                }
            }
        }



        #endregion

        #region Property Implementation
        public override RFCPropertyTree buildTree()
        {
            RFCPropertyTree theTree = new RFCPropertyTree(this);

            // Nodes are added in the order InitialE, Alpha, Pref, which is not the order the
            // properties are declared in.
            theTree.AddNodeToRoot("InitialE", eRFCPropertyTreeFilters.eEditable);
            theTree.AddNodeToRoot("Alpha", eRFCPropertyTreeFilters.eEditable);
            theTree.AddNodeToRoot("Pref", eRFCPropertyTreeFilters.eEditable);
            
            return theTree;
        }


        /// <summary>
        /// Copying method, is used by the inherited classes.
        /// It will already copy all of the data members.
        /// </summary>
        /// <param name="destination"></param>
        protected override void PropertyCopyTo(object destination)
        {

            (destination as StiffnessFormula1)._initialE = _initialE;
            (destination as StiffnessFormula1)._alpha = _alpha;
            (destination as StiffnessFormula1)._pref = _pref;
        }

        /// <summary>
        /// The new instance already holds defaults from its constructor; base CopyTo then replaces
        /// them with this instance's values.
        /// </summary>
        public override object Clone()
        {
            // The same PropertyUnits object is passed, so the clone's defaults are converted with
            // the source's units.
            StiffnessFormula1 cloned = new StiffnessFormula1(this.PropertyUnits);

            base.CopyTo(cloned);

            return cloned;
        }
        #endregion


    }


    /// <summary>
    /// Formula #2 E = Initial E * (1 + a * sigma' / pref)min / (1+b*sigma'/pref)m[1]. See Plaxis Material model
    /// </summary>
    public class StiffnessFormula2: StiffnessFormula
    {
        #region privateData

        /// <summary>
        /// Treated as a pressure both when defaults are set and in ConvertToUnit.
        /// </summary>
        private double _initialE;
        private double _pref;
        /// <summary>
        /// Dimensionless coefficient; its default is 0 and ConvertToUnit does not touch it.
        /// </summary>
        private double _a;
        private double _b;
        /// <summary>
        /// Dimensionless exponent with default 1.2; not converted between units.
        /// </summary>
        private double _m;

        #endregion
        #region Constructors
        public StiffnessFormula2(Units units) : base(units)
        {
            PropertyUnits = units;
            // Called after the units are stored so the converted defaults use them.
            restoreDefaults(units);
        }


        #endregion
        #region Public methods
        /// <summary>
        /// With A = 0 and B = 1.0 the defaults start from a fixed shape; only InitialE and Pref
        /// depend on the units.
        /// </summary>
        public override void restoreDefaults(DorraRa.Units units)
        {
            InitialE = units.convert_pressure(9, eUnitConversionType.eFirst);
            Pref = units.convert_pressure(0.1, eUnitConversionType.eThird);
            A = 0;
            B = 1.0;
            M = 1.2;
        }


        /// <summary>
        /// Five keys are written; "A", "B" and "M" are the same key strings used by other classes
        /// in this file, but each class writes to its own element.
        /// </summary>
        override public XObjectElement toXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            
                xElement.Item("InitialE", _initialE);
                xElement.Item("Pref", _pref);
                xElement.Item("A", _a);
                xElement.Item("B", _b);
                xElement.Item("M", _m);

            return xElement;
        }

        /// <summary>
        /// Remember to update this function when the member field is changed.
        /// </summary>
        /// <param name="xElement"></param>
        /// <param name="xDoc"></param>
        override public void fromXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            
                // Reads back under the exact keys written in toXML.
                _initialE = xElement.Item("InitialE", _initialE);
                _pref = xElement.Item("Pref", _pref);
                _a = xElement.Item("A", _a);
                _b = xElement.Item("B", _b);
                _m = xElement.Item("M", _m);

        }

        /// <summary>
        /// Only InitialE and Pref are converted; A, B and M keep their values.
        /// </summary>
        override public void ConvertToUnit(Units oldUnit, Units newUnit)
        {
            InitialE = DorraRa.Units.SpecialConversions(_initialE, oldUnit, newUnit, DorraRa.UnitType.PRESSURE, 3);
            Pref = DorraRa.Units.SpecialConversions(_pref, oldUnit, newUnit, DorraRa.UnitType.PRESSURE, 3);
        }
        #endregion

        #region Properties



        [DisplayPropertyAttribute("Initial E", "(0,inf)", 0)]
        public double InitialE
        {
            get
            {
                return _initialE;
            }
            set
            {
                // The guard skips the notification when the new value equals the stored one.
                if (value != _initialE)
                {
                    _initialE = value;

                    OnPropertyChanged("InitialE");

                }
            }
        }


        [DisplayPropertyAttribute("Pref", "(-inf,inf)", 3)]
        public double Pref
        {
            get
            {
                return _pref;
            }
            set
            {
                if (value != _pref)
                {
                    _pref = value;

                    OnPropertyChanged("Pref");
                }
            }
        }

        /// <summary>
        /// The range text allows any value, and the setter does not check it either.
        /// </summary>
        [DisplayPropertyAttribute("a Parameter", "(-inf,inf)", 0)]
        public double A
        {
            get
            {
                return _a;
            }
            set
            {
                if (value != _a)
                {
                    _a = value;

                    OnPropertyChanged("A");
                }
            }
        }

        [DisplayPropertyAttribute("b Parameter", "(-inf,inf)", 0)]
        public double B
        {
            get
            {
                return _b;
            }
            set
            {
                if (value != _b)
                {
                    _b = value;

                    OnPropertyChanged("B");
                }
            }
        }


        [DisplayPropertyAttribute("m Parameter", "(-inf,inf)", 0)]
        public double M
        {
            get
            {
                return _m;
            }
            set
            {
                if (value != _m)
                {
                    _m = value;

                    OnPropertyChanged("M");
                }
            }
        }


        #endregion


        #region Property Implementation
        public override RFCPropertyTree buildTree()
        {
            RFCPropertyTree theTree = new RFCPropertyTree(this);

            // The tree order here is A, B, InitialE, Pref, M, which differs from the declaration
            // order.
            theTree.AddNodeToRoot("A", eRFCPropertyTreeFilters.eEditable);
            theTree.AddNodeToRoot("B", eRFCPropertyTreeFilters.eEditable);
            theTree.AddNodeToRoot("InitialE", eRFCPropertyTreeFilters.eEditable);
            theTree.AddNodeToRoot("Pref", eRFCPropertyTreeFilters.eEditable);
            theTree.AddNodeToRoot("M", eRFCPropertyTreeFilters.eEditable);

            return theTree;
        }

        /// <summary>
        /// Writes the backing fields directly, bypassing the setters, so the destination raises no
        /// change notifications for these values; all five fields, including _pref, are copied.
        /// </summary>
        protected override void PropertyCopyTo(object destination)
        {

            (destination as StiffnessFormula2)._initialE = _initialE;
            (destination as StiffnessFormula2)._a = _a;
            (destination as StiffnessFormula2)._b = _b;
            (destination as StiffnessFormula2)._m = _m;
            (destination as StiffnessFormula2)._pref = _pref;
        }

        /// <summary>
        /// The clone is built with the source's units, so its defaults are converted the same way
        /// before the copy overwrites them.
        /// </summary>
        public override object Clone()
        {
            StiffnessFormula2 cloned = new StiffnessFormula2(this.PropertyUnits);

            base.CopyTo(cloned);

            return cloned;
        }
        #endregion

    }


    /// <summary>
    /// Formula #3
    /// </summary>
    public class StiffnessFormula3 : StiffnessFormula
    {
        #region privateData

        /// <summary>
        /// Pressure-valued; converted in both restoreDefaults and ConvertToUnit.
        /// </summary>
        private double _gMax;
        /// <summary>
        /// Pressure-valued, but its default uses conversion type eThird while GMax uses eFirst.
        /// </summary>
        private double _taoY;
        private double _a;
        /// <summary>
        /// Dimensionless, with default 0.8; ConvertToUnit leaves it unchanged.
        /// </summary>
        private double _r;

        #endregion
        #region Constructors
        public StiffnessFormula3(Units units) : base(units)
        {
            PropertyUnits = units;
            restoreDefaults(units);
        }

 

        #endregion
        #region Public methods
        /// <summary>
        /// Sets A to 1.0 and R to 0.8 as plain numbers; only GMax and TaoY depend on the units
        /// passed in.
        /// </summary>
        public override void restoreDefaults(DorraRa.Units units)
        {
            GMax = units.convert_pressure(5, eUnitConversionType.eFirst);
            TaoY = units.convert_pressure(0.1, eUnitConversionType.eThird);
            A = 1.0;
            R = 0.8;
        }


        /// <summary>
        /// Writes four keys; fromXML must read exactly these strings back.
        /// </summary>
        override public XObjectElement toXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {

            xElement.Item("GMax", _gMax);
            xElement.Item("TaoY", _taoY);
            xElement.Item("A", _a);
            xElement.Item("R", _r);

            return xElement;
        }

        /// <summary>
        /// Remember to update this function when the member field is changed.
        /// </summary>
        /// <param name="xElement"></param>
        /// <param name="xDoc"></param>
        override public void fromXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {

            // Each field is read under the same key toXML wrote.
            _gMax = xElement.Item("GMax", _gMax);
            _taoY = xElement.Item("TaoY", _taoY);
            _a = xElement.Item("A", _a);
            _r = xElement.Item("R", _r);

        }
        /// <summary>
        /// GMax and TaoY are converted as PRESSURE through SpecialConversions; A and R are left as
        /// they are.
        /// </summary>
        override public void ConvertToUnit(Units oldUnit, Units newUnit)
        {
            GMax = DorraRa.Units.SpecialConversions(_gMax, oldUnit, newUnit, DorraRa.UnitType.PRESSURE, 3);
            TaoY = DorraRa.Units.SpecialConversions(_taoY, oldUnit, newUnit, DorraRa.UnitType.PRESSURE, 3);
        }
        #endregion

        #region Properties



        /// <summary>
        /// The display label "Gamma Max" is shown for the GMax property; the setter does not
        /// enforce the range text.
        /// </summary>
        [DisplayPropertyAttribute("Gamma Max", "(0,inf)", 3)]
        public double GMax
        {
            get
            {
                return _gMax;
            }
            set
            {
                // Assigning an equal value changes nothing and raises no notification.
                if (value != _gMax)
                {
                    _gMax = value;

                    OnPropertyChanged("GMax");

                }
            }
        }


        /// <summary>
        /// The label "Gamma Y" belongs to TaoY, and its range text is again not checked by the
        /// setter.
        /// </summary>
        [DisplayPropertyAttribute("Gamma Y", "(0,inf)", 0)]
        public double TaoY
        {
            get
            {
                return _taoY;
            }
            set
            {
                if (value != _taoY)
                {
                    _taoY = value;

                    OnPropertyChanged("TaoY");
                }
            }
        }

        [DisplayPropertyAttribute("a Parameter", "(-inf,inf)", 0)]
        public double A
        {
            get
            {
                return _a;
            }
            set
            {
                if (value != _a)
                {
                    _a = value;

                    OnPropertyChanged("A");
                }
            }
        }

        [DisplayPropertyAttribute("r Parameter", "(-inf,inf)", 0)]
        public double R
        {
            get
            {
                return _r;
            }
            set
            {
                if (value != _r)
                {
                    _r = value;

                    OnPropertyChanged("R");
                }
            }
        }




        #endregion

        #region Property Implementation
        /// <summary>
        /// Lists all four properties as editable, in declaration order.
        /// </summary>
        public override RFCPropertyTree buildTree()
        {
            RFCPropertyTree theTree = new RFCPropertyTree(this);

            theTree.AddNodeToRoot("GMax", eRFCPropertyTreeFilters.eEditable);
            theTree.AddNodeToRoot("TaoY", eRFCPropertyTreeFilters.eEditable);
            theTree.AddNodeToRoot("A", eRFCPropertyTreeFilters.eEditable);
            theTree.AddNodeToRoot("R", eRFCPropertyTreeFilters.eEditable);

            return theTree;
        }

        /// <summary>
        /// Copying method, is used by the inherited classes.
        /// It will already copy all of the data members.
        /// </summary>
        /// <param name="destination"></param>
        protected override void PropertyCopyTo(object destination)
        {

            (destination as StiffnessFormula3)._gMax = _gMax;
            (destination as StiffnessFormula3)._a = _a;
            (destination as StiffnessFormula3)._r = _r;
            (destination as StiffnessFormula3)._taoY = _taoY;
        }

        /// <summary>
        /// Construction with the same units and then base CopyTo gives an independent instance
        /// holding this instance's field values.
        /// </summary>
        public override object Clone()
        {
            StiffnessFormula3 cloned = new StiffnessFormula3(this.PropertyUnits);

            base.CopyTo(cloned);

            return cloned;
        }
        #endregion

    }

    #endregion


}
