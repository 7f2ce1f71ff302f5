/*
 * Holds a set of strength inputs like CySoilStrength's, but with a vertical cap option and no
 * AlfaCap value, and moves them between the object, a copy, an XML element and a display tree. The
 * constructor lets MaterialStrength set units, locker and material type, then fills every field
 * here through restoreDefaults. Clone builds a fresh instance in the same units before CopyTo is
 * applied, and PropertyCopyTo assigns this class's fields onto another instance through its
 * setters. toXML and fromXML handle the base item first, then one keyed item per field. buildTree
 * shows the cap pressure only for VERTICAL and the constant-volume angle only for ROWES.
 */
using LORRAVIA;
using DorraRa;

namespace CalraNix
{
    /// <summary>
    /// Backing fields are written directly by restoreDefaults and fromXML, while the property
    /// setters route through SetHelper.
    /// </summary>
    public class DoubleYieldStrength : MaterialStrength
    {
        public DoubleYieldStrength(Units units)
            : base(units)
        {
            // Runs after the base constructor, so units is already stored as PropertyUnits when
            // the pressure defaults are converted with it.
            restoreDefaults(units);
        }

        /// <summary>
        /// Copies all eleven fields of this class, including the cap pressure and constant-volume
        /// angle even when buildTree hides them. The cast throws InvalidCastException for any other
        /// type, and each value passes through the destination's setter.
        /// </summary>
        protected override void PropertyCopyTo(object destination)
        {
            ((DoubleYieldStrength)destination).Cap = Cap;
            ((DoubleYieldStrength)destination).CapPressureNormallyConsolidated = CapPressureNormallyConsolidated;
            ((DoubleYieldStrength)destination).FrictionAngleFailure = FrictionAngleFailure;
            ((DoubleYieldStrength)destination).Cohesion = Cohesion;
            ((DoubleYieldStrength)destination).FailureRatio = FailureRatio;
            ((DoubleYieldStrength)destination).FrictionAngleNormallyConsolidated = FrictionAngleNormallyConsolidated;
            ((DoubleYieldStrength)destination).Beta = Beta;
            ((DoubleYieldStrength)destination).TensileStrength = TensileStrength;
            ((DoubleYieldStrength)destination).DilationAngle = DilationAngle;
            ((DoubleYieldStrength)destination).DilationOption = DilationOption;
            ((DoubleYieldStrength)destination).ConstantVolumeFrictionAngle = ConstantVolumeFrictionAngle;
        }

        public override object Clone()
        {
            // Built in the same units, so constructor defaults are converted consistently before
            // CopyTo is applied.
            DoubleYieldStrength obj = new DoubleYieldStrength(PropertyUnits);
            CopyTo(obj);

            return obj as object;
        }

        public override double[] GetPlasticProperties()
        {
            double[] values = new double[1];
            return values;
        }

        /// <summary>
        /// Resets this class's fields only, leaving IsPlastic and Locker as they are. Cohesion and
        /// tensile strength are converted through units; angles, ratios and Beta are stored as
        /// written. DilationAngle 5 and ConstantVolumeFrictionAngle 25 stay within the stated [0,
        /// FrictionAngleFailure] range for the default FrictionAngleFailure of 30.
        /// </summary>
        public void restoreDefaults(Units units)
        {
            // NONE hides CapPressureNormallyConsolidated in buildTree, but the default set below
            // is still copied and saved.
            _cap = CapTypeDoubleYield.NONE;
            _capPressureNormallyConsolidated = 1.0;
            _frictionAngleFailure = 30.0;
            // The 10.0 is run through units.convert_pressure so it is stored in this object's
            // units; tensile strength below is set the same way.
            _cohesion = units.convert_pressure(10.0, 1);
            _failureRatio = 0.9;
            _frictionAngleNormallyConsolidated = 2.0;
            _beta = 1.0;
            _tensileStrength = units.convert_pressure(10.0, 1);
            _dilationAngle = 5.0;
            _dilationOption = eDilationOption.DILATION_ONLY;
            _constantVolumeFrictionAngle = 25.0;
        }

        /// <summary>
        /// Keys are literal strings, not property names (CapPressureNC is stored for
        /// CapPressureNormallyConsolidated). No AlfaCap key is written, because this class has no
        /// such field.
        /// </summary>
        public override XObjectElement toXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            base.toXML(xElement, xDoc);
            xElement.Item("Cap", _cap);
            xElement.Item("CapPressureNC", _capPressureNormallyConsolidated);
            xElement.Item("FrictionAngleFailure", _frictionAngleFailure);
            xElement.Item("Cohesion", _cohesion);
            xElement.Item("FailureRatio", _failureRatio);
            xElement.Item("FrictionAngleNormallyConsolidated", _frictionAngleNormallyConsolidated);
            xElement.Item("Beta", _beta);
            xElement.Item("TensileStrength", _tensileStrength);
            // This key has to match the one fromXML uses character for character, or a saved
            // dilation angle is not found again.
            xElement.Item("DilationAnlge", _dilationAngle);
            xElement.Item("DilationOption", _dilationOption);
            xElement.Item("ConstantVolumeFrictionAngle", _constantVolumeFrictionAngle);

            return xElement;
        }

        /// <summary>
        /// Reads the base item, then each field by the same key toXML writes, straight into the
        /// backing fields without going through SetHelper. Each call passes the current field
        /// value, which for a new object is the restoreDefaults value.
        /// </summary>
        public override void fromXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            base.fromXML(xElement, xDoc);
            _cap = xElement.Item("Cap", _cap);
            _capPressureNormallyConsolidated = xElement.Item("CapPressureNC", _capPressureNormallyConsolidated);
            _frictionAngleFailure = xElement.Item("FrictionAngleFailure", _frictionAngleFailure);
            _cohesion = xElement.Item("Cohesion", _cohesion);
            _failureRatio = xElement.Item("FailureRatio", _failureRatio);
            _frictionAngleNormallyConsolidated = xElement.Item("FrictionAngleNormallyConsolidated", _frictionAngleNormallyConsolidated);
            _beta = xElement.Item("Beta", _beta);
            _tensileStrength = xElement.Item("TensileStrength", _tensileStrength);
            _dilationAngle = xElement.Item("DilationAnlge", _dilationAngle);
            _dilationOption = xElement.Item("DilationOption", _dilationOption);
            _constantVolumeFrictionAngle = xElement.Item("ConstantVolumeFrictionAngle", _constantVolumeFrictionAngle);
        }

        /// <summary>
        /// Its members are NONE and VERTICAL, unlike the ELLIPTICAL option of CySoilStrength's cap
        /// enum.
        /// </summary>
        public enum CapTypeDoubleYield
        {
            [DescriptionWithFileLabelAttribute("None", "None")]
            NONE = 0,
            [DescriptionWithFileLabelAttribute("Vertical", "Vertical")]
            VERTICAL = 1
        };

        /// <summary>
        /// This nested enum is a different type from CySoilStrength.eDilationOption despite the
        /// same name and members, so converting between them needs a cast.
        /// </summary>
        public enum eDilationOption
        {
            [DescriptionWithFileLabelAttribute("Dilation Only", "DilationOnly")]
            DILATION_ONLY = 0,
            [DescriptionWithFileLabelAttribute("Rowe's", "Rowes")]
            ROWES = 1
        };

        /// <summary>
        /// A new field needs matching lines in restoreDefaults, PropertyCopyTo, toXML, fromXML and,
        /// if shown, buildTree.
        /// </summary>
        CapTypeDoubleYield _cap;
        double _capPressureNormallyConsolidated;
        double _frictionAngleFailure;
        double _cohesion;
        double _failureRatio;
        double _frictionAngleNormallyConsolidated;
        double _beta;
        double _tensileStrength;
        double _dilationAngle;
        eDilationOption _dilationOption;
        double _constantVolumeFrictionAngle;

        /// <summary>
        /// Cap decides in buildTree whether CapPressureNormallyConsolidated is listed, and it
        /// carries ResettingPropertyAttribute as DilationOption does.
        /// </summary>
        [DisplayPropertyAttribute("Cap", "Cap")]
        [ResettingPropertyAttribute]
        [ComboPropertyAttribute(typeof(CapTypeDoubleYield))]
        public CapTypeDoubleYield Cap
        {
            get => _cap;
            set => SetHelper(ref _cap, value, nameof(Cap));
        }

        /// <summary>
        /// Listed only when Cap is VERTICAL, though its value is kept and saved under NONE as well.
        /// </summary>
        [DisplayPropertyAttribute("Normally Consolidated Cap Pressure", "[0,inf)", 3, "CapPressureNormallyConsolidated")]
        public double CapPressureNormallyConsolidated
        {
            get => _capPressureNormallyConsolidated;
            set => SetHelper(ref _capPressureNormallyConsolidated, value, nameof(CapPressureNormallyConsolidated));
        }

        [DisplayPropertyAttribute("Friction Angle - Failure", "[0,inf)", 18, "FrictionAngleFailure")]
        public double FrictionAngleFailure
        {
            get => _frictionAngleFailure;
            set => SetHelper(ref _frictionAngleFailure, value, nameof(FrictionAngleFailure));
        }

        [DisplayPropertyAttribute("Cohesion", "[0,inf)", 3, "Cohesion")]
        public double Cohesion
        {
            get => _cohesion;
            set => SetHelper(ref _cohesion, value, nameof(Cohesion));
        }

        [DisplayPropertyAttribute("Failure Ratio", "[0,1]", 0, "FailureRatio")]
        public double FailureRatio
        {
            get => _failureRatio;
            set => SetHelper(ref _failureRatio, value, nameof(FailureRatio));
        }

        [DisplayPropertyAttribute("Friction Angle - Normally Consolidated", "[0,inf)", 18, "FrictionAngleNormallyConsolidated")]
        public double FrictionAngleNormallyConsolidated
        {
            get => _frictionAngleNormallyConsolidated;
            set => SetHelper(ref _frictionAngleNormallyConsolidated, value, nameof(FrictionAngleNormallyConsolidated));
        }

        [DisplayPropertyAttribute("Beta (Shear Calibration Factor)", "[0,inf)", 0, "Beta")]
        public double Beta
        {
            get => _beta;
            set => SetHelper(ref _beta, value, nameof(Beta));
        }

        [DisplayPropertyAttribute("Tensile Strength", "[0,inf)", 3, "TensileStrength")]
        public double TensileStrength
        {
            get => _tensileStrength;
            set => SetHelper(ref _tensileStrength, value, nameof(TensileStrength));
        }

        /// <summary>
        /// The range text bounds this angle by FrictionAngleFailure; with the default 30, anything
        /// from 0 to 30 fits, but nothing in this class enforces it.
        /// </summary>
        [DisplayPropertyAttribute("Dilation Angle", "[0,FrictionAngleFailure]", 18, "DilationAngle")]
        public double DilationAngle
        {
            get => _dilationAngle;
            set => SetHelper(ref _dilationAngle, value, nameof(DilationAngle));
        }

        /// <summary>
        /// Marked as resetting because the constant-volume friction angle is listed only for
        /// ROWES.
        /// </summary>
        [DisplayPropertyAttribute("Dilation Option", "DilationOption")]
        [ResettingPropertyAttribute]
        [ComboPropertyAttribute(typeof(eDilationOption))]
        public eDilationOption DilationOption
        {
            get => _dilationOption;
            set => SetHelper(ref _dilationOption, value, nameof(DilationOption));
        }

        /// <summary>
        /// Shown only under ROWES; its default of 25 lies under the default FrictionAngleFailure of
        /// 30.
        /// </summary>
        [DisplayPropertyAttribute("Constant Volume Friction Angle", "[0,FrictionAngleFailure]", 18, "ConstantVolumeFrictionAngle")]
        public double ConstantVolumeFrictionAngle
        {
            get => _constantVolumeFrictionAngle;
            set => SetHelper(ref _constantVolumeFrictionAngle, value, nameof(ConstantVolumeFrictionAngle));
        }

        /// <summary>
        /// Adds rows in a fixed order by property-name strings, so renaming a property means
        /// editing its string here. With the defaults (NONE, DILATION_ONLY) the tree has nine rows;
        /// with VERTICAL and ROWES it has eleven.
        /// </summary>
        public override RFCPropertyTree buildTree()
        {
            RFCPropertyTree tree = new RFCPropertyTree(this);
            tree.AddNodeToRoot("Cap");
            // Only VERTICAL adds the cap pressure row; NONE leaves it out.
            if (Cap == CapTypeDoubleYield.VERTICAL)
            {
                tree.AddNodeToRoot("CapPressureNormallyConsolidated");
            }
            tree.AddNodeToRoot("FrictionAngleFailure");
            tree.AddNodeToRoot("Cohesion");
            tree.AddNodeToRoot("FailureRatio");
            tree.AddNodeToRoot("FrictionAngleNormallyConsolidated");
            tree.AddNodeToRoot("Beta");
            tree.AddNodeToRoot("TensileStrength");
            tree.AddNodeToRoot("DilationAngle");
            tree.AddNodeToRoot("DilationOption");
            if (DilationOption == eDilationOption.ROWES)
            {
                tree.AddNodeToRoot("ConstantVolumeFrictionAngle");
            }

            return tree;
        }
    }
}
