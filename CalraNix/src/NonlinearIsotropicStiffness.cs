/*
 * Stores nonlinear isotropic stiffness input for a material: a Poisson's ratio, an optional
 * residual Young's modulus and three alternative stiffness formula objects. It exposes this to a
 * property editor, to cloning and to XML, and flattens it into a double array through
 * GetStiffnessData. NonlinearIsotropicStiffness owns two NonlinearIsotropicStiffnessData objects,
 * one for loading and one for unloading, plus a single FormulaSource. Each data object's Formula
 * property indexes its own three-element Formulas array with that shared FormulaSource. Changing
 * FormulaSource therefore switches loading and unloading to the same formula type, while each
 * keeps its own parameters for all three formulas.
 */
using LORRAVIA;
using DorraRa;
using System;

namespace CalraNix
{
    public class NonlinearIsotropicStiffnessData : StiffnessData, IRFCProperty
    {
        // Fields
        NonlinearIsotropicStiffness _stiffness;

        private double _poissonsRatio;
        /// <summary>
        /// Starts false, so the residual modulus field is hidden in the editor tree until enabled.
        /// </summary>
        private bool _usesYoungsModulusResidual = false;
        private double _youngsModulusResidual;
        /// <summary>
        /// Holds three formula objects: index 0, 1 and 2 are StiffnessFormula1, 2 and 3, matching
        /// the integer values of FormulaType.
        /// </summary>
        private StiffnessFormula[] _formulas;

        // Properties

        [DisplayProperty("Poisson's Ratio", "[0,0.5)")]
        public double PoissonsRatio
        {
            get { return _poissonsRatio; }
            set
            {
                if (_poissonsRatio != value)
                {
                    _poissonsRatio = value;
                    OnPropertyChanged("PoissonsRatio");
                }
            }
        }

        [DisplayProperty("Use Residual Young's Modulus", "UsesYoungsModulusResidual")]
        [ResettingProperty]
        public bool UsesYoungsModulusResidual
        {
            get { return _usesYoungsModulusResidual; }
            set
            {
                if (_usesYoungsModulusResidual != value)
                {
                    _usesYoungsModulusResidual = value;
                    // YoungsModulusResidual is notified too because buildTree shows that field
                    // only while this flag is true.
                    OnPropertyChanged("UsesYoungsModulusResidual");
                    OnPropertyChanged("YoungsModulusResidual");
                }
            }
        }

        [DisplayProperty("Residual Young's Modulus", "[0,inf)",3)]
        public double YoungsModulusResidual
        {
            get { return _youngsModulusResidual; }
            set
            {
                if (value != _youngsModulusResidual)
                {
                    _youngsModulusResidual = value;
                    OnPropertyChanged("YoungsModulusResidual");
                }
            }
        }

        // Private Methods

        protected override void PropertyCopyTo(object destination)
        {
            // Copies the scalar fields directly without notifications. It then copies each formula
            // into the destination's own formula object, so the two instances never share formula
            // references. The bound of 3 matches the array size set in the constructor.
            NonlinearIsotropicStiffnessData sdDest = destination as NonlinearIsotropicStiffnessData;

            sdDest._poissonsRatio = _poissonsRatio;
            sdDest._usesYoungsModulusResidual = _usesYoungsModulusResidual;
            sdDest._youngsModulusResidual = _youngsModulusResidual;
            for (int i = 0; i < 3; ++i)
            {
                Formulas[i].CopyTo(sdDest.Formulas[i]);
            }
        }

        public override object Clone()
        {
            NonlinearIsotropicStiffnessData sdClone =
                new NonlinearIsotropicStiffnessData(_stiffness,_isUnloading);
            base.CopyTo(sdClone);

            return sdClone;
        }
        public override void fromXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            // Each read passes the current property value as the second argument. The key strings
            // must match those written in toXML.
            _poissonsRatio = xElement.Item("PoissonsRatio", PoissonsRatio);
            _usesYoungsModulusResidual = xElement.Item("UsesYoungsModulusResidual", UsesYoungsModulusResidual);
            _youngsModulusResidual = xElement.Item("YoungsModulusResidual", YoungsModulusResidual);
            XObjectElement xFormulas = xElement.ObjectElement("Formulae");
            if (xFormulas != null)
            {
                // Formula elements are matched to Formulas by position: the first goes to index 0,
                // the second to index 1, and so on, matching the order toXML writes them. If there
                // is no Formulae element, the formulas keep their current values.
                int i = 0;
                foreach (XObjectElement xFormula in xFormulas.ObjectElements())
                {
                    Formulas[i].fromXML(xFormula, xDoc);
                    i++;
                }
            }
        }
        public override XObjectElement toXML(XObjectElement xStiffness, XDocumentWithMetadata xDoc)
        {
            xStiffness.Item("PoissonsRatio", PoissonsRatio);
            xStiffness.Item("UsesYoungsModulusResidual", UsesYoungsModulusResidual);
            xStiffness.Item("YoungsModulusResidual", YoungsModulusResidual);
            // All three formulas are written, not only the selected one, so parameters of the
            // unselected formulas survive a save and reload.
            XObjectElement xForumlae = new XObjectElement("Formulae", typeof(StiffnessFormula[]));
            foreach (StiffnessFormula formula in Formulas)
            {
                xForumlae.Add(formula.toXML(new XObjectElement("One_Formula", formula.GetType()),xDoc));
            }
            xStiffness.Add(xForumlae);
            return xStiffness;
        }

        // Properties
        public StiffnessFormula[] Formulas
        {
            get
            {
                // On first access this creates a three-slot array whose entries are null. The
                // constructor then fills the slots.
                if (_formulas == null)
                {
                    _formulas = new StiffnessFormula[3];
                }
                return _formulas;
            }
            set
            {
                // This is a reference comparison: assigning the same array instance raises no
                // notification even if its contents changed.
                if (value != _formulas)
                {
                    _formulas = value;
                    OnPropertyChanged("Formulas");
                }
            }
        }

        /// <summary>
        /// Casts the parent's FormulaSource to an index: FORMULA_1 → 0, FORMULA_2 → 1 and FORMULA_3
        /// → 2 (the last two implicitly numbered). It reads _formulas directly, so it relies on the
        /// constructor having filled the array.
        /// </summary>
        public StiffnessFormula Formula
        {
            get { return _formulas[(int)_stiffness.FormulaSource]; }
        }

        /// <summary>
        /// Reads the parent's units, so the parent field must be set before anything uses this.
        /// </summary>
        public Units PropertyUnits
        {
            get { return _stiffness.PropertyUnits; }
        }

        // Constructors

        public NonlinearIsotropicStiffnessData(NonlinearIsotropicStiffness parentStiffness, bool isUnloading) : base(isUnloading)
        {
            // Must be assigned before the formulas are built, because each formula constructor
            // receives PropertyUnits, which reads this field.
            _stiffness = parentStiffness;

            Formulas = new StiffnessFormula[3];

            Formulas[0] = new StiffnessFormula1(PropertyUnits);
            Formulas[1] = new StiffnessFormula2(PropertyUnits);
            Formulas[2] = new StiffnessFormula3(PropertyUnits);

            // All three formulas are registered, including those not currently selected.
            RegisterChild(Formulas[0]);
            RegisterChild(Formulas[1]);
            RegisterChild(Formulas[2]);
        }

        public RFCPropertyTree buildTree()
        {
            RFCPropertyTree tree = new RFCPropertyTree(this);

            tree.AddNodeToRoot("PoissonsRatio");
            tree.AddNodeToRoot("UsesYoungsModulusResidual");
            if (UsesYoungsModulusResidual)
            {
                tree.AddNodeToRoot("YoungsModulusResidual");
            }

            // Only the currently selected formula contributes its parameters to the editor tree.
            tree.AddSubTreeToRoot(Formula.buildTree()); 
            return tree;
        }

        /// <summary>
        /// The array layout depends on the selected formula. Formula 1 gives 5 values: ν, InitialE,
        /// Pref, Alpha, residual E. Formula 2 gives 7: ν, InitialE, Pref, A, B, M, residual E.
        /// Formula 3 gives 7: ν, A, GMax, TaoY, R, 0.0, residual E. The residual modulus is
        /// appended whatever UsesYoungsModulusResidual says. Any other formula object, including
        /// null, produces an empty array.
        /// </summary>
        public override double[] GetStiffnessData()
        {
            if(Formula is StiffnessFormula1)
            {
                StiffnessFormula1 full = Formula as StiffnessFormula1;
                return new double[] { PoissonsRatio, full.InitialE , full.Pref, full.Alpha, YoungsModulusResidual };
            }
            if (Formula is StiffnessFormula2)
            {
                StiffnessFormula2 full = Formula as StiffnessFormula2;
                return new double[] { PoissonsRatio, full.InitialE, full.Pref, full.A, full.B,full.M, YoungsModulusResidual };
            }
            if (Formula is StiffnessFormula3)
            {
                StiffnessFormula3 full = Formula as StiffnessFormula3;
                return new double[] { PoissonsRatio, full.A, full.GMax, full.TaoY, full.R,0.0, YoungsModulusResidual};
            }
            else
                return new double[0];

        }
    }
    /// <summary>
    /// Nonlinear isotropic material stiffness with separate loading and unloading parameter sets
    /// that share one formula choice.
    /// </summary>
    public class NonlinearIsotropicStiffness : MaterialStiffness
    {
        // NonlinearIsotropicStiffness Fields
        public enum FormulaType
        {
            [DescriptionWithFileLabel("Formula 1", "FORMULA_1")]
            FORMULA_1 = 0,

            [DescriptionWithFileLabel("Formula 2", "FORMULA_2")]
            FORMULA_2,

            [DescriptionWithFileLabel("Formula 3", "FORMULA_3")]
            FORMULA_3
        }

        public NonlinearIsotropicStiffnessData LoadingData { get; set; }

        public NonlinearIsotropicStiffnessData UnloadingData { get; set; }

        /// <summary>
        /// A single formula choice read by both data objects through their Formula property.
        /// </summary>
        private FormulaType _formulaSource = FormulaType.FORMULA_1;

        // NonlinearIsotropicStiffness Constructor/Clone

        public NonlinearIsotropicStiffness(Units units, GeneralizedHoekBrownStrength ghb) : base(units, ghb)
        {
            LoadingData = new NonlinearIsotropicStiffnessData(this,false);
            // The unloading data object is marked with isUnloading true; otherwise it is built
            // exactly like the loading one.
            UnloadingData = new NonlinearIsotropicStiffnessData(this,true);

            RegisterChild(LoadingData);
            RegisterChild(UnloadingData);

            // Defaults run after both children are registered. Clone goes through here too, before
            // the copy overwrites the values.
            restoreDefaults(units);
        }
        public override double[] GetElasticProperties()
        {
            return LoadingData.GetStiffnessData();

        }
        public override double[] GetElasticUnloadingProperties()
        {
            // Reads the unloading parameter set, but it still uses the same FormulaSource as
            // loading.
            return UnloadingData.GetStiffnessData();

        }
        protected override void PropertyCopyTo(object destination)
        {
            NonlinearIsotropicStiffness niDest = destination as NonlinearIsotropicStiffness;
            base.PropertyCopyTo(niDest);

            // The formula choice is copied as a raw field, without a notification, before the two
            // data objects are copied.
            niDest._formulaSource = _formulaSource;
            UnloadingData.CopyTo(niDest.UnloadingData);
            LoadingData.CopyTo(niDest.LoadingData);
        }

        public override object Clone()
        {
            NonlinearIsotropicStiffness niDest = new NonlinearIsotropicStiffness(PropertyUnits, ghbStrength);
            base.CopyTo(niDest);
            return niDest;
        }

        public override void fromXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            base.fromXML(xElement, xDoc);
            // The formula type is read as a raw field. Both data objects then load all three
            // formulas, so the result does not depend on which formula is selected.
            _formulaSource = xElement.Item("FormulaType", _formulaSource);
            XObjectElement xUnloadingData = xElement.ObjectElement("UnloadingData");
            UnloadingData.fromXML(xUnloadingData, xDoc);
            XObjectElement xLoadingData = xElement.ObjectElement("LoadingData");
            LoadingData.fromXML(xLoadingData, xDoc);
        }

        public override XObjectElement toXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            base.toXML(xElement, xDoc);
            // The "FormulaType" key must match the one read in fromXML.
            xElement.Item("FormulaType", _formulaSource);
            XObjectElement xUnloadingData = new XObjectElement("UnloadingData", UnloadingData.GetType());
            xElement.Add(UnloadingData.toXML(xUnloadingData, xDoc));
            XObjectElement xLoadingData = new XObjectElement("LoadingData", LoadingData.GetType());
            xElement.Add(LoadingData.toXML(xLoadingData, xDoc));
            return xElement;
        }

        public void restoreDefaults(Units units)
        {
            // Set through the property, so a change notification fires. Both data objects get ν =
            // 0.30 and all three of their formulas are restored with the given units. The residual
            // flag and value are not changed here, so a new instance keeps false and 0.
            FormulaSource = FormulaType.FORMULA_1;
            LoadingData.PoissonsRatio = 0.30;
            for (int i = 0; i < 3; i++)
            {
                LoadingData.Formulas[i].restoreDefaults(units);
            }

            UnloadingData.PoissonsRatio = 0.30;
            for (int i = 0; i < 3; i++)
            {
                UnloadingData.Formulas[i].restoreDefaults(units);
            }
        }
        [DisplayProperty("Non-Linear Isotropic Formula", "FormulaSource")]
        [ComboProperty(typeof(FormulaType))]
        [ResettingProperty]
        public FormulaType FormulaSource
        {
            get { return _formulaSource; }
            set 
            {
                if (_formulaSource != value)
                {
                    _formulaSource = value;
                    OnPropertyChanged("FormulaSource");
                }
            }
        }


        public override RFCPropertyTree buildTree()
        {
            RFCPropertyTree tree = new RFCPropertyTree(this);

            // The root holds the formula selector. A "Loading" node holds the loading data tree
            // and the Hoek–Brown modulus options. An "Unloading" root node is added only when
            // unloading is enabled.
            tree.AddNodeToRoot("FormulaSource");

            var loadNode = tree.AddNodeToRoot("Loading");
            tree.AddSubTreeAsChild(loadNode, LoadingData.buildTree());
            // Hoek–Brown modulus options appear only when the strength type is
            // GeneralizedHoekBrown, a strength object exists, and it uses the GSI/mi/D
            // calculation. MR/EI inputs are nested under the GENERALIZED_HOEK_DIEDERICHS method.
            if (StrengthType == MaterialStrengthType.GeneralizedHoekBrown &&
                ghbStrength != null && ghbStrength.UsingGSI_MI_D_Calc)
            {
                tree.AddNodeAsChild(loadNode, "ComputeModulus");
                if (ComputeModulus)
                {
                    tree.AddNodeAsChild(loadNode, "ElasticMethod"); // define the method
                    if (ElasticMethod == GeneralizedHoekBrownStrength.GSIParameters.RockMassElasticModulusMethod.GENERALIZED_HOEK_DIEDERICHS)
                    {
                        tree.AddNodeAsChild(loadNode, "UsingMR");
                        if (UsingMR)
                        {
                            tree.AddNodePairAsChild(loadNode, "MRVAL", "MRPickerCommand");
                        }
                        else
                        {
                            tree.AddNodeAsChild(loadNode, "EIVAL"); // enter E if not using rocklab
                        }
                    }
                }
            }

            tree.AddNodeAsChild(loadNode, "UseUnloading");
            // The UnloadingStiffness entry stays under the loading node, while the unloading
            // parameters get their own root node.
            if (UseUnloading)
            {
                tree.AddNodeAsChild(loadNode, "UnloadingStiffness");

                var unloadNode = tree.AddNodeToRoot("Unloading");
                tree.AddSubTreeAsChild(unloadNode, UnloadingData.buildTree());
            }

            return tree;
        }
    }
}
