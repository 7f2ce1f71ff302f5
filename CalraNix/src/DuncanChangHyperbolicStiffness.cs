/*
 * Holds the Duncan–Chang hyperbolic stiffness parameters of a material and connects them to a
 * property editor, to cloning and to XML. DuncanChangHyperbolicStiffness owns a single
 * DuncanChangHyperbolicStiffnessData object, registers it as a child and fills it with defaults
 * during construction. There is no separate unloading data object; the unloading modulus number is
 * one of the data fields instead. The Poisson's ratio type acts as a switch. Under Constant, the
 * editor tree and getters expose PoissonsRatio; under Stressdependent, they expose the bulk
 * modulus number and exponent. All nine fields are still stored, copied and written to XML in both
 * cases.
 */
using DorraRa;
using System;
using LORRAVIA;
namespace CalraNix
{

    public class DuncanChangHyperbolicStiffnessData : StiffnessData, IRFCProperty
    {
        /// <summary>
        /// Parent stiffness object, read only for PropertyUnits. Clone passes it on, so a copy
        /// reports the same parent's units.
        /// </summary>
        DuncanChangHyperbolicStiffness _stifness;
        private double _modulusNumber;
        private PoissonsRatioType _poissonsratioType;
        private double _modulusExp;
        private double _poissonsRatio;
        private double _atmosphericPressure;
        private double _failureRatio;
        private double _unloadingmodulusNumber;
        private double _bulkmodulusNumber;
        private double _bulkmodulusExp;

        [DisplayProperty("Modulus Number", "(0,inf)")]
        public double ModulusNumber
        {
            get { return _modulusNumber; }
            set
            {
                // The equality guard, repeated in every setter here, means that assigning the
                // current value raises no change notification.
                if (_modulusNumber != value)
                {
                    _modulusNumber = value;
                    OnPropertyChanged("ModulusNumber");
                }
            }
        }
        /// <summary>
        /// Selects which Poisson's-ratio inputs are active. Constant uses PoissonsRatio;
        /// Stressdependent uses BulkmodulusNumber and BulkmodulusExp. The getters of those three
        /// properties and buildTree all branch on it.
        /// </summary>
        public enum PoissonsRatioType
        {
            [DescriptionWithFileLabel("Constant", "Constant")]
            Constant = 0,
            [DescriptionWithFileLabel("Stress Dependent", "Stressdependent")]
            Stressdependent = 1,

        }
        [DisplayProperty("Poisson's Ratio Type", "PoissonsratioType")]
        [ComboProperty(typeof(PoissonsRatioType))]
        [ResettingProperty]
        public PoissonsRatioType PoissonsratioType
        {
            get { return _poissonsratioType; }
            set
            {
                if (_poissonsratioType != value)
                {
                    _poissonsratioType = value;
                    // The three dependent properties are notified as well because their getters
                    // read PoissonsratioType. For example, after switching from Constant to
                    // Stressdependent, PoissonsRatio starts reading 0 while BulkmodulusNumber
                    // starts returning its stored value.
                    OnPropertyChanged("PoissonsratioType");
                    OnPropertyChanged("PoissonsRatio");
                    OnPropertyChanged("BulkmodulusNumber");
                    OnPropertyChanged("BulkmodulusExp");
                }
            }
        }
        [DisplayProperty("Modulus exp.(n)", "(0,inf)")]
        public double ModulusExp
        {
            get { return _modulusExp; }
            set
            {
                if (_modulusExp != value)
                {
                    _modulusExp = value;
                    OnPropertyChanged("ModulusExp");
                }
            }
        }
        [DisplayProperty("Poisson's Ratio", "[0,0.5)")]
        public double PoissonsRatio
        {
            get
            {
                // Yields 0 instead of the stored field when the type is Stressdependent. The field
                // itself is kept, so switching back to Constant shows it again (0.25 after
                // restoreDefaults).
                double value = 0;
                if (PoissonsratioType == PoissonsRatioType.Constant)
                {
                    value = _poissonsRatio;
                }
                return value;
            }
            set
            {
                // Compares against the raw field rather than the getter, so a value assigned while
                // Stressdependent is still stored even though the getter keeps reading 0.
                if (value != _poissonsRatio)
                {
                    _poissonsRatio = value;
                    OnPropertyChanged("PoissonsRatio");
                }
            }
        }
        [DisplayProperty("Atmospheric Pressure", "(0,inf)", 3)]
        public double AtmosphericPressure
        {
            get { return _atmosphericPressure; }
            set
            {
                if (_atmosphericPressure != value)
                {
                    _atmosphericPressure = value;
                    OnPropertyChanged("AtmosphericPressure");
                }
            }
        }
        [DisplayProperty("Failure Ratio (RF)", "(0,1]")]
        public double FailureRatio
        {
            get { return _failureRatio; }
            set
            {
                if (_failureRatio != value)
                {
                    _failureRatio = value;
                    OnPropertyChanged("FailureRatio");
                }
            }
        }
        [DisplayProperty("Unloading Modulus Number", "(0,inf)")]
        public double UnloadingModulusNumber
        {
            get { return _unloadingmodulusNumber; }
            set
            {
                if (_unloadingmodulusNumber != value)
                {
                    _unloadingmodulusNumber = value;
                    OnPropertyChanged("UnloadingModulusNumber");
                }
            }
        }
        [DisplayProperty("Bulk Modulus Number", "(0,inf)")]
        public double BulkmodulusNumber
        {
            get
            {
                double value = 0;
                // Mirror image of PoissonsRatio: the stored bulk modulus number is visible only
                // under Stressdependent and reads 0 otherwise, while the field is preserved.
                if (PoissonsratioType == PoissonsRatioType.Stressdependent)
                {
                    value = _bulkmodulusNumber;
                }
                return value;
            }
            set
            {
                if (value != _bulkmodulusNumber)
                {
                    _bulkmodulusNumber = value;
                    OnPropertyChanged("BulkmodulusNumber");
                }
            }
        }
        [DisplayProperty("Bulk Modulus exp.(m)", "[0,1]")]
        public double BulkmodulusExp
        {
            get
            {
                double value = 0;
                // Same visibility rule as BulkmodulusNumber: the exponent reads 0 unless the type
                // is Stressdependent.
                if (PoissonsratioType == PoissonsRatioType.Stressdependent)
                {
                    value = _bulkmodulusExp;
                }
                return value;
            }
            set
            {
                if (value != _bulkmodulusExp)
                {
                    _bulkmodulusExp = value;
                    OnPropertyChanged("BulkmodulusExp");
                }
            }
        }

        /// <summary>
        /// Units come from the parent stiffness, so this requires the parent passed to the
        /// constructor to be non-null.
        /// </summary>
        public Units PropertyUnits
        {
            get
            {
                return _stifness.PropertyUnits;
            }
        }

        /// <summary>
        /// The flag is handed to the base class as the unloading marker. The only construction
        /// shown here passes false.
        /// </summary>
        public DuncanChangHyperbolicStiffnessData(DuncanChangHyperbolicStiffness stiff, bool isunloading) : base(isunloading)
        {
            _stifness = stiff;
        }

        /// <summary>
        /// Writes raw fields straight into the destination, bypassing the setters, so no change
        /// notifications fire. Values hidden by the current type, such as the bulk values under
        /// Constant, are carried over as well. The destination must be a
        /// DuncanChangHyperbolicStiffnessData for the casts to succeed.
        /// </summary>
        protected override void PropertyCopyTo(object destination)
        {
            (destination as DuncanChangHyperbolicStiffnessData)._modulusNumber = _modulusNumber;
            (destination as DuncanChangHyperbolicStiffnessData)._poissonsratioType = _poissonsratioType;
            (destination as DuncanChangHyperbolicStiffnessData)._poissonsRatio = _poissonsRatio;
            (destination as DuncanChangHyperbolicStiffnessData)._modulusExp = _modulusExp;
            (destination as DuncanChangHyperbolicStiffnessData)._atmosphericPressure = _atmosphericPressure;
            (destination as DuncanChangHyperbolicStiffnessData)._failureRatio = _failureRatio;
            (destination as DuncanChangHyperbolicStiffnessData)._unloadingmodulusNumber = _unloadingmodulusNumber;
            (destination as DuncanChangHyperbolicStiffnessData)._bulkmodulusNumber = _bulkmodulusNumber;
            (destination as DuncanChangHyperbolicStiffnessData)._bulkmodulusExp = _bulkmodulusExp;
        }
        public override object Clone()
        {
            // The clone keeps the same parent and unloading flag. base.CopyTo is then given the
            // fresh object to receive this instance's values.
            DuncanChangHyperbolicStiffnessData duncanClone = new DuncanChangHyperbolicStiffnessData(_stifness, _isUnloading);
            base.CopyTo(duncanClone);
            return duncanClone;
        }
        public override void fromXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            // Assigns raw fields, so loading raises no property notifications. Key strings must
            // stay identical to those in toXML; note that BulkModulusNumber and BulkModulusExp are
            // capitalised differently from the property names.
            _modulusNumber = xElement.Item("ModulusNumber", _modulusNumber);
            _poissonsratioType = xElement.Item("PoissonsRatioType",_poissonsratioType);
            _poissonsRatio = xElement.Item("PoissonsRatio", _poissonsRatio);
            _modulusExp = xElement.Item("ModulusExp", _modulusExp);
            _atmosphericPressure = xElement.Item("AtmosphericPressure", _atmosphericPressure);
            _failureRatio = xElement.Item("FailureRatio", _failureRatio);
            _unloadingmodulusNumber = xElement.Item("UnloadingModulusNumber",_unloadingmodulusNumber);
            _bulkmodulusNumber = xElement.Item("BulkModulusNumber", _bulkmodulusNumber);
            _bulkmodulusExp = xElement.Item("BulkModulusExp", _bulkmodulusExp);
        }

        public override XObjectElement toXML(XObjectElement xStiffness, XDocumentWithMetadata xDoc)
        {
            // All nine raw fields are written whatever PoissonsratioType is, so inactive values
            // survive a save and reload.
            xStiffness.Item("ModulusNumber", _modulusNumber);
            xStiffness.Item("PoissonsRatioType", _poissonsratioType);
            xStiffness.Item("PoissonsRatio", _poissonsRatio);
            xStiffness.Item("ModulusExp", _modulusExp);
            xStiffness.Item("AtmosphericPressure", _atmosphericPressure);
            xStiffness.Item("FailureRatio", _failureRatio);
            xStiffness.Item("UnloadingModulusNumber", _unloadingmodulusNumber);
            xStiffness.Item("BulkModulusNumber", _bulkmodulusNumber);
            xStiffness.Item("BulkModulusExp", _bulkmodulusExp);
            return xStiffness;
        }

        public RFCPropertyTree buildTree()
        {
            // Editor order is ModulusNumber, then the type selector, then only the inputs valid
            // for that type, then the remaining four parameters. PoissonsratioType notifies its
            // dependents so the editor can show the change.
            RFCPropertyTree tree = new RFCPropertyTree(this);
            tree.AddNodeToRoot("ModulusNumber");
            tree.AddNodeToRoot("PoissonsratioType");
            if(PoissonsratioType == PoissonsRatioType.Stressdependent)
            {
                tree.AddNodeToRoot("BulkmodulusNumber");
                tree.AddNodeToRoot("BulkmodulusExp");
            }
            else
            {
                tree.AddNodeToRoot("PoissonsRatio");
            }
            tree.AddNodeToRoot("ModulusExp");
            tree.AddNodeToRoot("AtmosphericPressure");
            tree.AddNodeToRoot("FailureRatio");
            tree.AddNodeToRoot("UnloadingModulusNumber");

            return tree;
        }
        public override double[] GetStiffnessData()
        {
            throw new NotSupportedException();
        }
    }
    /// <summary>
    /// Material stiffness using the Duncan–Chang model, backed by one data object that serves both
    /// the loading and the unloading requests.
    /// </summary>
    public class DuncanChangHyperbolicStiffness : MaterialStiffness
    {
        // DuncanChangHyperbolicStiffness Fields

        public DuncanChangHyperbolicStiffnessData LoadingData { get; set; }

        // DuncanChangHyperbolicStiffness Constructor/Clone

        public DuncanChangHyperbolicStiffness(Units units, GeneralizedHoekBrownStrength ghb) : base(units, ghb)
        {
            // Only a loading data object is created (isunloading false).
            // GetElasticUnloadingProperties reads from it too.
            LoadingData = new DuncanChangHyperbolicStiffnessData(this,false);

            RegisterChild(LoadingData);
            // Defaults run after the child is created and registered. Clone also goes through this
            // constructor, so a clone starts from defaults before the copy overwrites them.
            restoreDefaults(units);
        }
        public override double[] GetElasticProperties()
        {
            return LoadingData.GetStiffnessData();

        }
        /// <summary>
        /// With no separate unloading object, unloading requests go to the same data object as
        /// loading; its fields include UnloadingModulusNumber.
        /// </summary>
        public override double[] GetElasticUnloadingProperties()
        {
            return LoadingData.GetStiffnessData();
        }
        protected override void PropertyCopyTo(object destination)
        {
            DuncanChangHyperbolicStiffness dcDest = destination as DuncanChangHyperbolicStiffness;
            // Base properties are copied first, then the data object is copied into the
            // destination's own data object rather than sharing the reference.
            base.PropertyCopyTo(dcDest);

            LoadingData.CopyTo(dcDest.LoadingData);
        }
        public override object Clone()
        {
            // Builds a fresh stiffness with the same units and Hoek–Brown strength object, then
            // copies this instance's state onto it.
            DuncanChangHyperbolicStiffness dcDest = new DuncanChangHyperbolicStiffness(PropertyUnits, ghbStrength);
            base.CopyTo(dcDest);
            return dcDest;
        }
        public override void fromXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            base.fromXML(xElement, xDoc);
            // The child element name "LoadingData" must match the one toXML creates.
            XObjectElement xLoadingData = xElement.ObjectElement("LoadingData");
            LoadingData.fromXML(xLoadingData, xDoc);
        }

        public override XObjectElement toXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            base.toXML(xElement, xDoc);
            XObjectElement xLoadingData = new XObjectElement("LoadingData", LoadingData.GetType());
            xElement.Add(LoadingData.toXML(xLoadingData, xDoc));
            return xElement;
        }
        /// <summary>
        /// Values are assigned through the setters, so change notifications fire; the units
        /// argument is not read. The type is set to Constant before PoissonsRatio. The bulk values
        /// 500 and 0.5 are stored even though their getters show 0 until the type becomes
        /// Stressdependent.
        /// </summary>
        public void restoreDefaults(Units units)
        {
            LoadingData.ModulusNumber = 600;
            LoadingData.PoissonsratioType = DuncanChangHyperbolicStiffnessData.PoissonsRatioType.Constant;
            LoadingData.PoissonsRatio = 0.25;
            LoadingData.ModulusExp = 0.7;
            LoadingData.AtmosphericPressure = 101.3;
            LoadingData.FailureRatio = 0.9;
            LoadingData.UnloadingModulusNumber = 600;
            LoadingData.BulkmodulusNumber = 500;
            LoadingData.BulkmodulusExp = 0.5;
        }

        public override RFCPropertyTree buildTree()
        {
            RFCPropertyTree tree = new RFCPropertyTree(this);

            tree.AddSubTreeToRoot(LoadingData.buildTree());
            // The Hoek–Brown modulus estimation group appears only when three conditions hold: the
            // strength type is GeneralizedHoekBrown, a strength object exists, and it uses the
            // GSI/mi/D calculation.
            if (StrengthType == MaterialStrengthType.GeneralizedHoekBrown &&
                ghbStrength != null && ghbStrength.UsingGSI_MI_D_Calc)
            {
                var ghbModulus = tree.AddNodeToRoot("Generalized Hoek Brown Modulus Estimation");
                tree.AddNodeAsChild(ghbModulus, "ComputeModulus");
                // Each nested level depends on the previous choice. The method is shown only when
                // ComputeModulus is on; the MR/EI inputs appear only for
                // GENERALIZED_HOEK_DIEDERICHS; and UsingMR then selects between the MR value with
                // its picker and a direct EI value.
                if (ComputeModulus)
                {
                    tree.AddNodeAsChild(ghbModulus, "ElasticMethod"); // define the method
                    if (ElasticMethod == GeneralizedHoekBrownStrength.GSIParameters.RockMassElasticModulusMethod.GENERALIZED_HOEK_DIEDERICHS)
                    {
                        tree.AddNodeAsChild(ghbModulus, "UsingMR");
                        if (UsingMR)
                        {
                            tree.AddNodePairAsChild(ghbModulus, "MRVAL", "MRPickerCommand");
                        }
                        else
                        {
                            tree.AddNodeAsChild(ghbModulus, "EIVAL"); // enter E if not using rocklab
                        }
                    }
                }
            }

            return tree;
        }
    }
}
