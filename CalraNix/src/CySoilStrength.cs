/*
 * Holds a set of strength inputs (friction angles, cohesion, failure ratio, tensile strength,
 * dilation, optional elliptical cap) and moves them between the object, a copy, an XML element and
 * a display tree. The constructor lets MaterialStrength set units, locker and material type, then
 * fills every field here through restoreDefaults. Clone builds a fresh instance in the same units
 * before CopyTo is applied, and PropertyCopyTo assigns this class's fields onto another instance
 * through its setters. toXML and fromXML handle the base item first, then one keyed item per
 * field. buildTree lists the properties to show, hiding some depending on Cap and DilationOption.
 */
using LORRAVIA;
using DorraRa;

namespace CalraNix
{
    /// <summary>
    /// Every value has a backing field and a property; the property setters go through SetHelper,
    /// while restoreDefaults and fromXML write the backing fields directly.
    /// </summary>
    public class CySoilStrength : MaterialStrength
    {
        /// <summary>
        /// units goes to the base, which stores it as PropertyUnits, and is then used by
        /// restoreDefaults to convert the pressure defaults.
        /// </summary>
        public CySoilStrength(Units units)
            : base(units)
        {
            // Runs after the base constructor, so PropertyUnits, Locker and IsPlastic are already
            // set when this class's defaults are written.
            restoreDefaults(units);
        }

        /// <summary>
        /// Copies all twelve fields of this class, including AlfaCap,
        /// CapPressureNormallyConsolidated and ConstantVolumeFrictionAngle even when buildTree
        /// would hide them. The cast throws InvalidCastException if destination is not a
        /// CySoilStrength, and every assignment goes through the destination's setters.
        /// </summary>
        protected override void PropertyCopyTo(object destination)
        {
            ((CySoilStrength)destination).Cap = Cap;
            ((CySoilStrength)destination).AlfaCap = AlfaCap;
            ((CySoilStrength)destination).CapPressureNormallyConsolidated = CapPressureNormallyConsolidated;
            ((CySoilStrength)destination).FrictionAngleFailure = FrictionAngleFailure;
            ((CySoilStrength)destination).Cohesion = Cohesion;
            ((CySoilStrength)destination).FailureRatio = FailureRatio;
            ((CySoilStrength)destination).FrictionAngleNormallyConsolidated = FrictionAngleNormallyConsolidated;
            ((CySoilStrength)destination).Beta = Beta;
            ((CySoilStrength)destination).TensileStrength = TensileStrength;
            ((CySoilStrength)destination).DilationAngle = DilationAngle;
            ((CySoilStrength)destination).DilationOption = DilationOption;
            ((CySoilStrength)destination).ConstantVolumeFrictionAngle = ConstantVolumeFrictionAngle;
        }

        public override object Clone()
        {
            // The new object is built in the same units, so its constructor defaults are converted
            // the same way before CopyTo is applied to it.
            CySoilStrength obj = new CySoilStrength(PropertyUnits);
            CopyTo(obj);

            return obj as object;
        }

        public override double[] GetPlasticProperties()
        {
            double[] values = new double[1];
            return values;
        }

        /// <summary>
        /// Resets every field of this class but leaves IsPlastic and Locker alone. Only cohesion
        /// and tensile strength pass through units; the rest are stored as written. The defaults
        /// sit inside the ranges the display attributes state: DilationAngle 5 and
        /// ConstantVolumeFrictionAngle 25 both lie within [0, FrictionAngleFailure = 30], and
        /// FailureRatio 0.9 lies within [0,1].
        /// </summary>
        public void restoreDefaults(Units units)
        {
            // With NONE, buildTree hides AlfaCap and CapPressureNormallyConsolidated, but their
            // defaults below are still set, copied and saved.
            _cap = CapTypeCYSoil.NONE;
            _alfaCap = 1.0;
            _capPressureNormallyConsolidated = 1.0;
            _frictionAngleFailure = 30.0;
            // The 10.0 passes through units.convert_pressure, so the stored value is in the units
            // this object was built with; the tensile strength default uses the same call.
            _cohesion = units.convert_pressure(10.0, 1);
            _failureRatio = 0.9;
            _frictionAngleNormallyConsolidated = 2.0;
            _beta = 1.0;
            _tensileStrength = units.convert_pressure(10.0, 1);
            _dilationAngle = 5.0;
            // DILATION_ONLY keeps ConstantVolumeFrictionAngle out of the display tree until the
            // option is switched to ROWES.
            _dilationOption = eDilationOption.DILATION_ONLY;
            _constantVolumeFrictionAngle = 25.0;
        }

        /// <summary>
        /// Each key is a literal string, not the property name. CapPressureNC, for instance,
        /// differs from CapPressureNormallyConsolidated, so renaming a property leaves the file
        /// format unchanged, while changing a key here also needs the same change in fromXML.
        /// </summary>
        public override XObjectElement toXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            // Handles the base-class IsPlastic item before any key of this class.
            base.toXML(xElement, xDoc);
            xElement.Item("Cap", _cap);
            xElement.Item("AlfaCap", _alfaCap);
            xElement.Item("CapPressureNC", _capPressureNormallyConsolidated);
            xElement.Item("FrictionAngleFailure", _frictionAngleFailure);
            xElement.Item("Cohesion", _cohesion);
            xElement.Item("FailureRatio", _failureRatio);
            xElement.Item("FrictionAngleNormallyConsolidated", _frictionAngleNormallyConsolidated);
            xElement.Item("Beta", _beta);
            xElement.Item("TensileStrength", _tensileStrength);
            // This key has to be spelled exactly as fromXML spells it, since a saved value is only
            // found again under the identical string.
            xElement.Item("DilationAnlge", _dilationAngle);
            xElement.Item("DilationOption", _dilationOption);
            xElement.Item("ConstantVolumeFrictionAngle", _constantVolumeFrictionAngle);

            return xElement;
        }

        /// <summary>
        /// Reads the base item first, then each field under the same key toXML writes. Values go
        /// straight into the backing fields, so SetHelper is not called for them. The current field
        /// value is passed with each key, and for a freshly constructed object those are the
        /// restoreDefaults values.
        /// </summary>
        public override void fromXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            base.fromXML(xElement, xDoc);
            _cap = xElement.Item("Cap", _cap);
            _alfaCap = xElement.Item("AlfaCap", _alfaCap);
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

        public enum CapTypeCYSoil
        {
            [DescriptionWithFileLabelAttribute("None", "None")]
            NONE = 0,
            [DescriptionWithFileLabelAttribute("Elliptical", "Elliptical")]
            ELLIPTICAL = 1
        };

        /// <summary>
        /// Nested in CySoilStrength, so it is a separate type from the like-named enum in
        /// DoubleYieldStrength; a value of one cannot be assigned to the other without a cast.
        /// </summary>
        public enum eDilationOption
        {
            [DescriptionWithFileLabelAttribute("Dilation Only", "DilationOnly")]
            DILATION_ONLY = 0,
            [DescriptionWithFileLabelAttribute("Rowe's", "Rowes")]
            ROWES = 1
        };

        /// <summary>
        /// Adding a field needs matching lines in restoreDefaults, PropertyCopyTo, toXML, fromXML
        /// and, if it is to be shown, buildTree.
        /// </summary>
        CapTypeCYSoil _cap;
        double _alfaCap;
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
        /// Cap decides in buildTree whether AlfaCap and CapPressureNormallyConsolidated are listed,
        /// and like DilationOption it carries ResettingPropertyAttribute.
        /// </summary>
        [DisplayPropertyAttribute("Cap", "Cap")]
        [ResettingPropertyAttribute]
        [ComboPropertyAttribute(typeof(CapTypeCYSoil))]
        public CapTypeCYSoil Cap
        {
            get => _cap;
            set => SetHelper(ref _cap, value, nameof(Cap));
        }

        /// <summary>
        /// Listed only when Cap is ELLIPTICAL; the attribute states a range of [0,inf), which no
        /// code in this class compares against.
        /// </summary>
        [DisplayPropertyAttribute("Alfa Cap", "[0,inf)", 0, "AlfaCap")]
        public double AlfaCap
        {
            get => _alfaCap;
            set => SetHelper(ref _alfaCap, value, nameof(AlfaCap));
        }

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
        /// The range text ties the upper bound to FrictionAngleFailure. With the default 30, values
        /// from 0 to 30 fit, but this class itself never compares the two properties.
        /// </summary>
        [DisplayPropertyAttribute("Dilation Angle", "[0,FrictionAngleFailure]", 18, "DilationAngle")]
        public double DilationAngle
        {
            get => _dilationAngle;
            set => SetHelper(ref _dilationAngle, value, nameof(DilationAngle));
        }

        /// <summary>
        /// Marked as resetting because buildTree lists ConstantVolumeFrictionAngle only for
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
        /// Listed only under ROWES; it shares the [0, FrictionAngleFailure] range text with
        /// DilationAngle, and its default of 25 fits under the default 30.
        /// </summary>
        [DisplayPropertyAttribute("Constant Volume Friction Angle", "[0,FrictionAngleFailure]", 18, "ConstantVolumeFrictionAngle")]
        public double ConstantVolumeFrictionAngle
        {
            get => _constantVolumeFrictionAngle;
            set => SetHelper(ref _constantVolumeFrictionAngle, value, nameof(ConstantVolumeFrictionAngle));
        }

        /// <summary>
        /// Adds rows in a fixed order, each by its property name as a string, so renaming a
        /// property means changing its string here too. Two branches decide the optional rows: with
        /// Cap NONE and DILATION_ONLY, the defaults, the tree has nine rows, and with ELLIPTICAL
        /// and ROWES it has all twelve.
        /// </summary>
        public override RFCPropertyTree buildTree()
        {
            RFCPropertyTree tree = new RFCPropertyTree(this);
            tree.AddNodeToRoot("Cap");
            // Only ELLIPTICAL adds the two cap rows; NONE skips both.
            if (Cap == CapTypeCYSoil.ELLIPTICAL)
            {
                tree.AddNodeToRoot("AlfaCap");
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
            // Under DILATION_ONLY the constant-volume friction angle is hidden but still stored, copied
            // and saved.
            if (DilationOption == eDilationOption.ROWES)
            {
                tree.AddNodeToRoot("ConstantVolumeFrictionAngle");
            }

            return tree;
        }
    }
}
