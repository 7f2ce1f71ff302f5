/*
 * Abstract base holding four values shared by the strength subclasses: friction angle, cohesion,
 * tensile strength and dilation angle. It also declares the three option enums those subclasses
 * use. Subclasses call restoreDefaults, toXML and fromXML on this class before doing their own
 * work, and call plaxisBaseCloneHelper inside PropertyCopyTo. Clone and buildTree are redeclared
 * abstract, so each concrete subclass must supply both.
 */
namespace CalraNix
{
    using LORRAVIA;
    using DorraRa;
    using Units = DorraRa.Units;
    using static LORRAVIA.XObjectUtilities;

    public abstract class PlaxisBaseStrength : MaterialStrength
    {
        public PlaxisBaseStrength(Units units) : base(units) { }

        abstract public override object Clone();

        abstract public override RFCPropertyTree buildTree();

        /// <summary>
        /// Copies the four shared values onto m through their setters and returns m itself, so
        /// callers can cast back to their own type. m must not be null.
        /// </summary>
        protected PlaxisBaseStrength plaxisBaseCloneHelper(PlaxisBaseStrength m)
        {
            m.FrictionAngle = FrictionAngle;
            m.Cohesion = Cohesion;
            m.TensileStrength = TensileStrength;

            m.DilationAngle = DilationAngle;

            return m;
        }

        /// <summary>
        /// Each member carries two strings in DescriptionWithFileLabel. A field of one of these
        /// enums that is never assigned holds its zero member, for example DEACVTIVATED or
        /// OVER_CONSOLIDATION_RATIO.
        /// </summary>
        public enum ePlaxisDilatancyCutoff
        {
            [DescriptionWithFileLabel("Deactivated", "Deactivated")]
            DEACVTIVATED = 0,

            [DescriptionWithFileLabel("Activated", "Activated")]
            ACTIVATED = 1

        }

        public enum ePlaxisDilationOption
        {
            [DescriptionWithFileLabel("Conditional", "Conditional")]
            CONDITIONAL = 0,

            [DescriptionWithFileLabel("Rowe's", "Rowes")]
            ROWES = 1
        }

        public enum ePlaxisInitialConsolidationCondition
        {
            [DescriptionWithFileLabel("Over Consolidation Ratio (OCR)", "OverConsolidationRatio")]
            OVER_CONSOLIDATION_RATIO = 0,

            [DescriptionWithFileLabel("Initial Mean Stress", "InitialMeanStress")]
            INITIAL_MEAN_STRESS = 1
        }

        /// <summary>
        /// Sets backing fields directly, bypassing the setters. Only cohesion and tensile strength
        /// pass through units.convert_pressure; the angles 30 and 5 are stored as given, and 5 lies
        /// within DilationAngle's [0,FrictionAngle] display range.
        /// </summary>
        public void restoreDefaults(Units units)
        {
            _frictionAngle = 30;
            _cohesion = units.convert_pressure(10d);
            _tensileStrength = units.convert_pressure(10d);

            _dilationAngle = 5;
        }


        /// <summary>
        /// Friction and dilation angles use literal keys instead of nameof, so they do not follow
        /// property renames. fromXML reads the same literals, and both sides must stay identical.
        /// </summary>
        public override LORRAVIA.XObjectElement toXML(LORRAVIA.XObjectElement xStrength, LORRAVIA.XDocumentWithMetadata xDoc)
        {
            base.toXML(xStrength, xDoc);

            xStrength.Item("FrictionAngleFailure", _frictionAngle);
            xStrength.Item(nameof(Cohesion), _cohesion);
            xStrength.Item(nameof(TensileStrength), _tensileStrength);

            xStrength.Item("DilationAnlge", _dilationAngle);
            return xStrength;
        }

        /// <summary>
        /// Assigns backing fields directly, so loaded values skip the setters' comparison and
        /// SetHelper.
        /// </summary>
        public override void fromXML(LORRAVIA.XObjectElement xStrength, LORRAVIA.XDocumentWithMetadata xDoc)
        {
            base.fromXML(xStrength, xDoc);
            _frictionAngle = xStrength.Item("FrictionAngleFailure", _frictionAngle);
            _cohesion = xStrength.Item(nameof(Cohesion), _cohesion);
            _tensileStrength = xStrength.Item(nameof(TensileStrength), _tensileStrength);

            _dilationAngle = xStrength.Item("DilationAnlge", _dilationAngle);
        }

        /// <summary>
        /// Each shared setter skips SetHelper when the value equals the stored one. NaN never
        /// compares equal, so assigning NaN always reaches SetHelper.
        /// </summary>
        [DisplayProperty("Friction Angle", "[0,inf)", 18, "FrictionAngle")]
        public double FrictionAngle { get => _frictionAngle;
            set { if (_frictionAngle != value) { SetHelper(ref _frictionAngle, value); } } }

        [DisplayProperty("Cohesion", "[0,inf)", 3, "Cohesion")]
        public double Cohesion { get => _cohesion;
            set { if (_cohesion != value) { SetHelper(ref _cohesion, value); } } }

        [DisplayProperty("Tensile Strength", "[0,inf)", 3, "TensileStrength")]
        public double TensileStrength { get => _tensileStrength;
            set { if (_tensileStrength != value) { SetHelper(ref _tensileStrength, value); } } }

        [DisplayProperty("Dilation Angle", "[0,FrictionAngle]", 18, "DilationAngle")]
        public double DilationAngle { get => _dilationAngle;
            set { if (_dilationAngle != value) { SetHelper(ref _dilationAngle, value); } } }

        private double _frictionAngle;
        private double _cohesion;
        private double _tensileStrength;
        private double _dilationAngle;
    }
}
