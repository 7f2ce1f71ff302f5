/*
 * Adds nine values to PlaxisBaseStrength: a failure ratio, two dilation enums, E0 and EMax, a K0
 * value, a consolidation choice and two stress values. These values are kept in step across
 * copying, XML and the editing tree. The constructor runs the base constructor and then
 * restoreDefaults, which applies the base defaults before its own. PropertyCopyTo relies on
 * plaxisBaseCloneHelper for the shared values, and toXML and fromXML call the base first, so
 * shared items precede these. buildTree shows E0/EMax and either OcrStress or InitialMeanStress
 * depending on two enum fields, but every field is still copied and saved.
 */
namespace CalraNix
{
    using DorraRa;
    using static LORRAVIA.XObjectUtilities;

    public class HardeningSoilStrength : PlaxisBaseStrength
    {
        /// <summary>
        /// The restoreDefaults called here is this class's method, which hides the base one, and it
        /// runs only after base(units) has finished.
        /// </summary>
        public HardeningSoilStrength(Units units) : base(units) => restoreDefaults(units);
        protected override void PropertyCopyTo(object destination)
        {
            // destination must be a HardeningSoilStrength: for any other type, as yields null and
            // plaxisBaseCloneHelper throws NullReferenceException on its first assignment.
            HardeningSoilStrength m = destination as HardeningSoilStrength;
            // The helper copies FrictionAngle, Cohesion, TensileStrength and DilationAngle, then
            // returns the same object, so casting back to HardeningSoilStrength keeps the
            // reference.
            m = plaxisBaseCloneHelper(m) as HardeningSoilStrength;

            m.FrictionAngle = FrictionAngle;
            m.Cohesion = Cohesion;
            m.FailureRatio = FailureRatio;
            m.DilationAngle = DilationAngle;

            m.DilationOption = DilationOption;
            m.DilatancyCutoff = DilatancyCutoff;

            m.E0 = E0;
            m.EMax = EMax;

            m.K0NormalConsolidation = K0NormalConsolidation;
            m.InitialConsolidationCondition = InitialConsolidationCondition;

            m.OcrStress = OcrStress;
            m.InitialMeanStress = InitialMeanStress;
        }

        public override object Clone()
        {
            // The new instance gets this object's PropertyUnits, and its constructor fills it with
            // defaults before CopyTo receives it.
            HardeningSoilStrength m = new HardeningSoilStrength(PropertyUnits);
            CopyTo(m);
            return m;
        }

        /// <summary>
        /// Returns a one-element array holding 0 whatever the fields contain.
        /// </summary>
        public override double[] GetPlasticProperties() => new double[1];

        /// <summary>
        /// Hides the base restoreDefaults and calls it first, then sets its own values through the
        /// setters, so SetHelper runs for each one. InitialConsolidationCondition is never
        /// assigned, so it keeps the zero member OVER_CONSOLIDATION_RATIO. With DilatancyCutoff set
        /// to DEACVTIVATED, a fresh object's tree lists OcrStress but not E0, EMax or
        /// InitialMeanStress.
        /// </summary>
        public void restoreDefaults(Units units)
        {
            base.restoreDefaults(units);
            FailureRatio = 0.9;
            DilationOption = ePlaxisDilationOption.CONDITIONAL;
            DilatancyCutoff = ePlaxisDilatancyCutoff.DEACVTIVATED;

            E0 = 0.5;
            EMax = 1;

            K0NormalConsolidation = 0.5;
            OcrStress = 1;
            InitialMeanStress = 100;
        }

        /// <summary>
        /// Writes the base items first, then each backing field under its nameof key, so renaming a
        /// property renames its key in both toXML and fromXML.
        /// </summary>
        public override LORRAVIA.XObjectElement toXML(LORRAVIA.XObjectElement xElement, LORRAVIA.XDocumentWithMetadata xDoc)
        {
            base.toXML(xElement, xDoc);
            xElement.Item(nameof(FailureRatio), _failureRatio);
            xElement.Item(nameof(DilationOption), _dilationOption);
            xElement.Item(nameof(DilatancyCutoff), _dilatancyCutoff);

            xElement.Item(nameof(E0), _e0);
            xElement.Item(nameof(EMax), _eMax);

            xElement.Item(nameof(K0NormalConsolidation), _k0NormalConsolidation);
            xElement.Item(nameof(InitialConsolidationCondition), _initialConsolidationCondition);
            xElement.Item(nameof(OcrStress), _ocrStress);
            xElement.Item(nameof(InitialMeanStress), _initialMeanStress);
            return xElement;
        }

        /// <summary>
        /// Reads the keys toXML writes, passing the current field value as the second argument. It
        /// assigns backing fields directly, so the setters and SetHelper do not run for loaded
        /// values.
        /// </summary>
        public override void fromXML(LORRAVIA.XObjectElement xElement, LORRAVIA.XDocumentWithMetadata xDoc)
        {
            base.fromXML(xElement, xDoc);
            _failureRatio = xElement.Item(nameof(FailureRatio), _failureRatio);
            _dilationOption = xElement.Item(nameof(DilationOption), _dilationOption);
            _dilatancyCutoff = xElement.Item(nameof(DilatancyCutoff), _dilatancyCutoff);

            _e0 = xElement.Item(nameof(E0), _e0);
            _eMax = xElement.Item(nameof(EMax), _eMax);

            _k0NormalConsolidation = xElement.Item(nameof(K0NormalConsolidation), _k0NormalConsolidation);
            _initialConsolidationCondition = xElement.Item(nameof(InitialConsolidationCondition), _initialConsolidationCondition);
            _ocrStress = xElement.Item(nameof(OcrStress), _ocrStress);
            _initialMeanStress = xElement.Item(nameof(InitialMeanStress), _initialMeanStress);
        }

        private double _failureRatio;
        private ePlaxisDilationOption _dilationOption;
        private ePlaxisDilatancyCutoff _dilatancyCutoff;

        private double _e0;
        private double _eMax;

        private double _k0NormalConsolidation;
        private ePlaxisInitialConsolidationCondition _initialConsolidationCondition;
        private double _ocrStress;

        private double _initialMeanStress;

        /// <summary>
        /// The [0,1] range is only attribute text; the setter hands any value to SetHelper.
        /// </summary>
        [DisplayProperty("Failure Ratio", "[0,1]", 0, "FailureRatio")]
        public double FailureRatio { get => _failureRatio; set => SetHelper(ref _failureRatio, value); }

        /// <summary>
        /// Offered as a combo of ePlaxisDilationOption. buildTree always lists it and never
        /// branches on it.
        /// </summary>
        [DisplayProperty("Dilation Option", "DilationOption")]
        [ResettingProperty]
        [ComboProperty(typeof(ePlaxisDilationOption))]
        public ePlaxisDilationOption DilationOption
        {
            get => _dilationOption;
            set
            {
                if (_dilationOption != value)
                {
                    SetHelper(ref _dilationOption, value);
                }
            }
        }

        /// <summary>
        /// Decides in buildTree whether E0 and EMax are listed; only ACTIVATED adds them.
        /// </summary>
        [DisplayProperty("Dilatancy Cut-off", "DilatancyCutoff")]
        [ResettingProperty]
        [ComboProperty(typeof(ePlaxisDilatancyCutoff))]
        public ePlaxisDilatancyCutoff DilatancyCutoff { get => _dilatancyCutoff; set => SetHelper(ref _dilatancyCutoff, value); }

        /// <summary>
        /// Still copied and saved while DilatancyCutoff hides it from the tree.
        /// </summary>
        [DisplayProperty("e_0", "[0,inf)", 0, "E0")]
        public double E0 { get => _e0; set => SetHelper(ref _e0, value); }

        [DisplayProperty("e_max", "[0,inf)", 0, "EMax")]
        public double EMax { get => _eMax; set => SetHelper(ref _eMax, value); }

        [DisplayProperty("K0 Normal Consolidation", "[0,inf)", 0, "K0NormalConsolidation")]
        public double K0NormalConsolidation { get => _k0NormalConsolidation; set => SetHelper(ref _k0NormalConsolidation, value); }

        /// <summary>
        /// OVER_CONSOLIDATION_RATIO makes buildTree show OcrStress; any other member shows
        /// InitialMeanStress instead.
        /// </summary>
        [DisplayProperty("Initial Consolidation Condition", "InitialConsolidationCondition")]
        [ResettingProperty]
        [ComboProperty(typeof(ePlaxisInitialConsolidationCondition))]
        public ePlaxisInitialConsolidationCondition InitialConsolidationCondition
        {
            get => _initialConsolidationCondition;
            set => SetHelper(ref _initialConsolidationCondition, value);
        }

        [DisplayProperty("OCR Stress", "[1,inf)", 0, "OcrStress")]
        public double OcrStress { get => _ocrStress; set => SetHelper(ref _ocrStress, value); }

        [DisplayProperty("Initial Mean Stress", "[0,inf)", 0, "InitialMeanStress")]
        public double InitialMeanStress { get => _initialMeanStress; set => SetHelper(ref _initialMeanStress, value); }

        /// <summary>
        /// Adds nine unconditional nodes, mixing base and own properties, with TensileStrength
        /// placed between FailureRatio and DilationAngle. With defaults the tree has 10 nodes (the
        /// nine plus OcrStress). With ACTIVATED and INITIAL_MEAN_STRESS it has 12: the nine, E0,
        /// EMax and InitialMeanStress.
        /// </summary>
        public override RFCPropertyTree buildTree()
        {
            RFCPropertyTree t = new RFCPropertyTree(this);
            t.AddNodeToRoot(nameof(FrictionAngle));
            t.AddNodeToRoot(nameof(Cohesion));
            t.AddNodeToRoot(nameof(FailureRatio));
            t.AddNodeToRoot(nameof(TensileStrength));
            t.AddNodeToRoot(nameof(DilationAngle));
            t.AddNodeToRoot(nameof(DilationOption));
            t.AddNodeToRoot(nameof(DilatancyCutoff));
            if (DilatancyCutoff == ePlaxisDilatancyCutoff.ACTIVATED)
            {
                t.AddNodeToRoot(nameof(E0));
                t.AddNodeToRoot(nameof(EMax));
            }
            t.AddNodeToRoot(nameof(K0NormalConsolidation));
            t.AddNodeToRoot(nameof(InitialConsolidationCondition));
            if (InitialConsolidationCondition == ePlaxisInitialConsolidationCondition.OVER_CONSOLIDATION_RATIO)
            {
                t.AddNodeToRoot(nameof(OcrStress));
            }
            else
            {
                t.AddNodeToRoot(nameof(InitialMeanStress));
            }
            return t;
        }
    }
}
