/*
 * Adds twelve values to PlaxisBaseStrength: A0, the A and K_Swell coefficients, three swelling
 * stress limits, two choice enums and SigmaCoupling. These are kept in step across copying, XML
 * and the editing tree. The constructor applies base defaults and then these. PropertyCopyTo uses
 * plaxisBaseCloneHelper for the shared values before copying all twelve through their setters.
 * toXML and fromXML handle base items first, and buildTree has no conditions, so every value is
 * always listed.
 */
namespace CalraNix
{
    using LORRAVIA;
    using DorraRa;
    using Units = DorraRa.Units;
    using static LORRAVIA.XObjectUtilities;

    public class SwellingRockStrength : PlaxisBaseStrength
    {
        /// <summary>
        /// The restoreDefaults called here is this class's hiding method, and it runs after the
        /// base constructor.
        /// </summary>
        public SwellingRockStrength(Units units) : base(units) => restoreDefaults(units);

        protected override void PropertyCopyTo(object destination)
        {
            // destination must be a SwellingRockStrength; otherwise as yields null and
            // plaxisBaseCloneHelper throws NullReferenceException.
            SwellingRockStrength m = destination as SwellingRockStrength;
            m = plaxisBaseCloneHelper(m) as SwellingRockStrength;

            // Each assignment goes through the destination's setter, so SetHelper runs on it for
            // all twelve values.
            m.A0 = A0;
            m.AElastic = AElastic;
            m.APlastic = APlastic;
            m.MaxVolumetricStrainAPlastic = MaxVolumetricStrainAPlastic;
            m.KSwellNormal = KSwellNormal;
            m.KSwellTangential = KSwellTangential;
            m.MaxSwellStressNormal = MaxSwellStressNormal;
            m.MaxSwellStressTangential = MaxSwellStressTangential;
            m.MinSwellStress = MinSwellStress;
            m.SwellingFormation = SwellingFormation;
            m.WaterCondition = WaterCondition;
            m.SigmaCoupling = SigmaCoupling;
        }

        public override object Clone()
        {
            // The new instance shares this object's PropertyUnits and starts from defaults before
            // CopyTo receives it.
            SwellingRockStrength m = new SwellingRockStrength(PropertyUnits);
            CopyTo(m);
            return m;
        }

        /// <summary>
        /// Returns a one-element array holding 0 whatever the swelling values are.
        /// </summary>
        public override double[] GetPlasticProperties() => new double[1];

        /// <summary>
        /// Hides the base restoreDefaults and calls it first. The three swelling stresses and
        /// SigmaCoupling pass through units.convert_pressure, while the coefficients are stored as
        /// given. For example, MaxSwellStressNormal gets whatever convert_pressure returns for
        /// 10000, and SigmaCoupling whatever it returns for 0.
        /// </summary>
        public void restoreDefaults(Units units)
        {
            base.restoreDefaults(units);

            A0 = 0.01;
            AElastic = 0;
            APlastic = 0;
            MaxVolumetricStrainAPlastic = 0;
            KSwellNormal = 0.001;
            KSwellTangential = 0.001;
            MaxSwellStressNormal = units.convert_pressure(10000d); 
            MaxSwellStressTangential = units.convert_pressure(10000d);
            MinSwellStress = units.convert_pressure(10d);
            // Both enums are set explicitly to their zero members, which fields of these types
            // would also hold if left unassigned.
            SwellingFormation = eSwellingFormationType.WITTKE;
            WaterCondition = eWaterConditionType.SWELLING;
            SigmaCoupling = units.convert_pressure(0d);
        }

        /// <summary>
        /// MaxVolumetricStrainAPlastic, MaxSwellStressTangential and SwellingFormation are written
        /// under literal keys that differ from their property names. fromXML reads the same three
        /// literals, so both sides must change together. The remaining keys use nameof.
        /// </summary>
        public override LORRAVIA.XObjectElement toXML(LORRAVIA.XObjectElement xElement, LORRAVIA.XDocumentWithMetadata xDoc)
        {
            base.toXML(xElement, xDoc);
            xElement.Item(nameof(A0), _a0);
            xElement.Item(nameof(AElastic), _aElastic);
            xElement.Item(nameof(APlastic), _aPlastic);
            xElement.Item("MaxVolumetricStrainPlastic", _maxVolumetricStrainAPlastic);
            xElement.Item(nameof(KSwellNormal), _kSwellNormal);
            xElement.Item(nameof(KSwellTangential), _kSwellTangential);
            xElement.Item(nameof(MaxSwellStressNormal), _maxSwellStressNormal);
            xElement.Item("MaxSwellStressTanential", _maxSwellStressTangential);
            xElement.Item(nameof(MinSwellStress), _minSwellStress);
            xElement.Item("SwellFormation", _swellingFormation);
            xElement.Item(nameof(WaterCondition), _waterCondition);
            xElement.Item(nameof(SigmaCoupling), _sigmaCoupling);
            return xElement;
        }

        /// <summary>
        /// Reads each key with the current field as the second argument and assigns backing fields
        /// directly, so loaded values skip SetHelper.
        /// </summary>
        public override void fromXML(LORRAVIA.XObjectElement xElement, LORRAVIA.XDocumentWithMetadata xDoc)
        {
            base.fromXML(xElement, xDoc);
            _a0 = xElement.Item(nameof(A0), _a0);
            _aElastic = xElement.Item(nameof(AElastic), _aElastic);
            _aPlastic = xElement.Item(nameof(APlastic), _aPlastic);
            _maxVolumetricStrainAPlastic = xElement.Item("MaxVolumetricStrainPlastic", _maxVolumetricStrainAPlastic);
            _kSwellNormal = xElement.Item(nameof(KSwellNormal), _kSwellNormal);
            _kSwellTangential = xElement.Item(nameof(KSwellTangential), _kSwellTangential);
            _maxSwellStressNormal = xElement.Item(nameof(MaxSwellStressNormal), _maxSwellStressNormal);
            _maxSwellStressTangential = xElement.Item("MaxSwellStressTanential", _maxSwellStressTangential);
            _minSwellStress = xElement.Item(nameof(MinSwellStress), _minSwellStress);
            _swellingFormation = xElement.Item("SwellFormation", _swellingFormation);
            _waterCondition = xElement.Item(nameof(WaterCondition), _waterCondition);
            _sigmaCoupling = xElement.Item(nameof(SigmaCoupling), _sigmaCoupling);
        }

        /// <summary>
        /// Each member carries two strings in DescriptionWithFileLabel, and WITTKE is the zero
        /// member.
        /// </summary>
        public enum eSwellingFormationType
        {
            [DescriptionWithFileLabel("Wittke", "Wittke")]
            WITTKE = 0,

            [DescriptionWithFileLabel("Anagnostou", "Anagnostou")]
            ANAGNOSTOU = 1
        }

        /// <summary>
        /// SWELLING is the zero member, the same value restoreDefaults assigns.
        /// </summary>
        public enum eWaterConditionType
        {
            [DescriptionWithFileLabel("Swelling", "Swelling")]
            SWELLING = 0,

            [DescriptionWithFileLabel("Swelling at the Presence of Water", "SwellingAtWater")]
            SWELLING_AT_WATER = 1
        }

        private double _a0;
        private double _aElastic;
        private double _aPlastic;
        private double _maxVolumetricStrainAPlastic;

        private double _kSwellNormal;
        private double _kSwellTangential;

        private double _maxSwellStressNormal;
        private double _maxSwellStressTangential;

        private double _minSwellStress;
        private eSwellingFormationType _swellingFormation;
        private eWaterConditionType _waterCondition;

        private double _sigmaCoupling;

        /// <summary>
        /// All twelve setters pass values straight to SetHelper with no equality check. The
        /// (-inf,inf) strings are only attribute text.
        /// </summary>
        [DisplayProperty("A0", "(-inf,inf)", 0, "A0")]
        public double A0 { get => _a0; set => SetHelper(ref _a0, value); }

        [DisplayProperty("A_Elastic", "(-inf,inf)", 0, "AElastic")]
        public double AElastic { get => _aElastic; set => SetHelper(ref _aElastic, value); }

        [DisplayProperty("A_Plastic", "(-inf,inf)", 0, "APlastic")]
        public double APlastic { get => _aPlastic; set => SetHelper(ref _aPlastic, value); }

        [DisplayProperty("Maximum Plastic Volumetric Strain for A_Plastic", "(-inf,inf)", 0, "MaxVolumetricStrainAPlastic")]
        public double MaxVolumetricStrainAPlastic { get => _maxVolumetricStrainAPlastic; set => SetHelper(ref _maxVolumetricStrainAPlastic, value); }

        [DisplayProperty("K_Swell Normal", "(-inf,inf)", 0, "KSwellNormal")]
        public double KSwellNormal { get => _kSwellNormal; set => SetHelper(ref _kSwellNormal, value); }

        [DisplayProperty("K_Swell Tangential", "(-inf,inf)", 0, "KSwellTangential")]
        public double KSwellTangential { get => _kSwellTangential; set => SetHelper(ref _kSwellTangential, value); }

        /// <summary>
        /// The stress values carry 3 as the third display argument, as do the base Cohesion and
        /// TensileStrength, which are also set through convert_pressure; the plain coefficients
        /// carry 0.
        /// </summary>
        [DisplayProperty("Maximum Swelling Stress - Normal", "(-inf,inf)", 3, "MaxSwellStressNormal")]
        public double MaxSwellStressNormal { get => _maxSwellStressNormal; set => SetHelper(ref _maxSwellStressNormal, value); }

        [DisplayProperty("Maximum Swelling Stress - Tangential", "(-inf,inf)", 3, "MaxSwellStressTangential")]
        public double MaxSwellStressTangential { get => _maxSwellStressTangential; set => SetHelper(ref _maxSwellStressTangential, value); }

        [DisplayProperty("Minimum Swelling Stress", "(-inf,inf)", 3, "MinSwellStress")]
        public double MinSwellStress { get => _minSwellStress; set => SetHelper(ref _minSwellStress, value); }

        /// <summary>
        /// Unlike the soil classes' option enums, neither enum here has ResettingProperty, and
        /// buildTree does not branch on either.
        /// </summary>
        [DisplayProperty("Swelling Formation", "SwellingFormation")]
        [ComboProperty(typeof(eSwellingFormationType))]
        public eSwellingFormationType SwellingFormation { get => _swellingFormation; set => SetHelper(ref _swellingFormation, value); }

        [DisplayProperty("Water Condition", "WaterCondition")]
        [ComboProperty(typeof(eWaterConditionType))]
        public eWaterConditionType WaterCondition { get => _waterCondition; set => SetHelper(ref _waterCondition, value); }

        /// <summary>
        /// Defaults to convert_pressure(0) and is displayed, copied and saved like the other stress
        /// values.
        /// </summary>
        [DisplayProperty("Sigma Coupling", "(-inf,inf)", 3, "SigmaCoupling")]
        public double SigmaCoupling { get => _sigmaCoupling; set => SetHelper(ref _sigmaCoupling, value); }

        /// <summary>
        /// Adds sixteen nodes in a fixed order: the four shared values, then the twelve own ones.
        /// APlastic is listed before AElastic, though copying and XML handle AElastic first.
        /// </summary>
        public override RFCPropertyTree buildTree()
        {
            RFCPropertyTree t = new RFCPropertyTree(this);
            t.AddNodeToRoot(nameof(FrictionAngle));
            t.AddNodeToRoot(nameof(Cohesion));
            t.AddNodeToRoot(nameof(TensileStrength));
            t.AddNodeToRoot(nameof(DilationAngle));
            t.AddNodeToRoot(nameof(A0));
            t.AddNodeToRoot(nameof(APlastic));
            t.AddNodeToRoot(nameof(AElastic));
            t.AddNodeToRoot(nameof(MaxVolumetricStrainAPlastic));
            t.AddNodeToRoot(nameof(KSwellNormal));
            t.AddNodeToRoot(nameof(KSwellTangential));
            t.AddNodeToRoot(nameof(MaxSwellStressNormal));
            t.AddNodeToRoot(nameof(MaxSwellStressTangential));
            t.AddNodeToRoot(nameof(MinSwellStress));
            t.AddNodeToRoot(nameof(SwellingFormation));
            t.AddNodeToRoot(nameof(WaterCondition));
            t.AddNodeToRoot(nameof(SigmaCoupling));
            return t;
        }
    }
}
