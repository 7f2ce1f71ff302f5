/*
 * Adds Lambda, Kappa, a K0 value, a consolidation choice and two stress values to
 * PlaxisBaseStrength, and keeps them in step across copying, XML and the editing tree. The
 * constructor applies base defaults and then its own. PropertyCopyTo copies the shared values
 * through plaxisBaseCloneHelper before its own six. The consolidation members are separate from
 * those in HardeningSoilStrength but use the same XML keys, and buildTree picks OcrStress or
 * InitialMeanStress from InitialConsolidationCondition.
 */
namespace CalraNix
{
    using DorraRa;
    using static LORRAVIA.XObjectUtilities;

    public class SoftSoilStrength : PlaxisBaseStrength
    {
        /// <summary>
        /// restoreDefaults runs after the base constructor, so every instance built here starts
        /// from the default values.
        /// </summary>
        public SoftSoilStrength(Units units) : base(units) => restoreDefaults(units);

        protected override void PropertyCopyTo(object destination)
        {
            // destination must be a SoftSoilStrength; otherwise as yields null and
            // plaxisBaseCloneHelper throws on its first assignment.
            SoftSoilStrength m = destination as SoftSoilStrength;
            // The helper returns the same object it was given, so this cast keeps the reference
            // used for the six copies below.
            m = plaxisBaseCloneHelper(m) as SoftSoilStrength;

            m.Lambda = Lambda;
            m.Kappa = Kappa;
            m.K0NormalConsolidation = K0NormalConsolidation;
            m.InitialConsolidationCondition = InitialConsolidationCondition;

            m.OcrStress = OcrStress;
            m.InitialMeanStress = InitialMeanStress;
        }

        public override object Clone()
        {
            // The new instance shares this object's PropertyUnits and starts from defaults before
            // CopyTo receives it.
            SoftSoilStrength m = new SoftSoilStrength(PropertyUnits);
            CopyTo(m);
            return m;
        }

        /// <summary>
        /// Returns a one-element array holding 0 regardless of Lambda, Kappa or the other fields.
        /// </summary>
        public override double[] GetPlasticProperties() => new double[1];

        /// <summary>
        /// Hides the base restoreDefaults and calls it first, then sets its own values through the
        /// setters. InitialConsolidationCondition stays at its zero member
        /// OVER_CONSOLIDATION_RATIO, so OcrStress, with default 1, is the stress a fresh object
        /// shows.
        /// </summary>
        public void restoreDefaults(Units units)
        {
            base.restoreDefaults(units);

            Lambda = 0.1;
            Kappa = 0.01;

            K0NormalConsolidation = 0.5;

            OcrStress = 1;
            InitialMeanStress = 100;
        }

        /// <summary>
        /// Keys come from nameof, so the four consolidation keys are the same strings
        /// HardeningSoilStrength writes.
        /// </summary>
        public override LORRAVIA.XObjectElement toXML(LORRAVIA.XObjectElement xElement, LORRAVIA.XDocumentWithMetadata xDoc)
        {
            base.toXML(xElement, xDoc);
            xElement.Item(nameof(Lambda), _lambda);
            xElement.Item(nameof(Kappa), _kappa);

            xElement.Item(nameof(K0NormalConsolidation), _k0NormalConsolidation);
            xElement.Item(nameof(InitialConsolidationCondition), _initialConsolidationCondition);
            xElement.Item(nameof(OcrStress), _ocrStress);
            xElement.Item(nameof(InitialMeanStress), _initialMeanStress);
            return xElement;
        }

        /// <summary>
        /// Reads the same keys with the current field as the second argument and writes backing
        /// fields directly, without SetHelper.
        /// </summary>
        public override void fromXML(LORRAVIA.XObjectElement xElement, LORRAVIA.XDocumentWithMetadata xDoc)
        {
            base.fromXML(xElement, xDoc);
            _lambda = xElement.Item(nameof(Lambda), _lambda);
            _kappa = xElement.Item(nameof(Kappa), _kappa);

            _k0NormalConsolidation = xElement.Item(nameof(K0NormalConsolidation), _k0NormalConsolidation);
            _initialConsolidationCondition = xElement.Item(nameof(InitialConsolidationCondition), _initialConsolidationCondition);
            _ocrStress = xElement.Item(nameof(OcrStress), _ocrStress);
            _initialMeanStress = xElement.Item(nameof(InitialMeanStress), _initialMeanStress);
        }

        private double _lambda;
        
        private double _kappa;

        private double _k0NormalConsolidation;
        private ePlaxisInitialConsolidationCondition _initialConsolidationCondition;
        private double _ocrStress;

        private double _initialMeanStress;

        [DisplayProperty("Lambda", "[0,inf)", 0, "Lambda")]
        public double Lambda { get => _lambda; set => SetHelper(ref _lambda, value); }

        /// <summary>
        /// Kappa's display range is unbounded, unlike Lambda's [0,inf); neither setter tests its
        /// range.
        /// </summary>
        [DisplayProperty("Kappa", "(-inf,inf)", 0, "Kappa")]
        public double Kappa { get => _kappa; set => SetHelper(ref _kappa, value); }

        [DisplayProperty("K0 Normal Consolidation", "[0,inf)", 0, "K0NormalConsolidation")]
        public double K0NormalConsolidation { get => _k0NormalConsolidation; set => SetHelper(ref _k0NormalConsolidation, value); }

        [DisplayProperty("Initial Consolidation Condition", "InitialConsolidationCondition")]
        [ResettingProperty]
        [ComboProperty(typeof(ePlaxisInitialConsolidationCondition))]
        public ePlaxisInitialConsolidationCondition InitialConsolidationCondition
        {
            get => _initialConsolidationCondition;
            set => SetHelper(ref _initialConsolidationCondition, value);
        }

        /// <summary>
        /// The [1,inf) range matches the default of 1 set in restoreDefaults.
        /// </summary>
        [DisplayProperty("OCR Stress", "[1,inf)", 0, "OcrStress")]
        public double OcrStress { get => _ocrStress; set => SetHelper(ref _ocrStress, value); }

        [DisplayProperty("Initial Mean Stress", "[0,inf)", 0, "InitialMeanStress")]
        public double InitialMeanStress { get => _initialMeanStress; set => SetHelper(ref _initialMeanStress, value); }

        /// <summary>
        /// Lists the four shared values, then Lambda, Kappa, K0NormalConsolidation and the
        /// condition, then one stress: nine nodes in all. FailureRatio and the dilation enums do
        /// not belong to this class.
        /// </summary>
        public override RFCPropertyTree buildTree()
        {
            RFCPropertyTree t = new RFCPropertyTree(this);
            t.AddNodeToRoot(nameof(FrictionAngle));
            t.AddNodeToRoot(nameof(Cohesion));
            t.AddNodeToRoot(nameof(TensileStrength));
            t.AddNodeToRoot(nameof(DilationAngle));
            t.AddNodeToRoot(nameof(Lambda));
            t.AddNodeToRoot(nameof(Kappa));
            t.AddNodeToRoot(nameof(K0NormalConsolidation));
            t.AddNodeToRoot(nameof(InitialConsolidationCondition));
            if(InitialConsolidationCondition == ePlaxisInitialConsolidationCondition.OVER_CONSOLIDATION_RATIO)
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
