/*
 * Holds the strength inputs of a soil material: failure and normally consolidated friction angles,
 * cohesion, failure ratio, tensile strength and dilation settings. Values start from
 * restoreDefaults, can be copied to another instance with PropertyCopyTo and Clone, and are
 * written and read back by toXML and fromXML under fixed key strings. They are shown through a
 * flat property tree whose contents depend on the chosen dilation option. Every public setter
 * passes through SetHelper from the base class. The two pressure values are converted through the
 * supplied Units when defaults are set, while the angles and the ratio are stored as plain
 * numbers.
 */
using LORRAVIA;
using DorraRa;
using System;

namespace CalraNix
{
    public class ChSoilStrength : MaterialStrength
    {
        private double _frictionAngleFailure;
        private double _cohesion;
        private double _failureRatio;
        private double _frictionAngleNormallyConsolidated;
        private double _tensileStrength;
        private double _dilationAngle;
        private eDilationOption _dilationOption;
        /// <summary>
        /// Stored, copied and serialized whatever the dilation option is, but buildTree lists it
        /// only when _dilationOption is ROWES.
        /// </summary>
        private double _constantVolumeFrictionAngle;

        public ChSoilStrength(Units units) : base(units)
        {
            // Defaults are applied with the same units passed to the base, so a new object has
            // every field filled before any caller touches it.
            restoreDefaults(units);
        }
        #region Overrides
        /// <summary>
        /// Copies through the public setters, so each value passes through SetHelper on the
        /// destination instead of being written to its fields; the destination is cast on every
        /// line and is expected to be a ChSoilStrength.
        /// </summary>
        protected override void PropertyCopyTo(object destination)
        {
            (destination as ChSoilStrength).FrictionAngleFailure = this.FrictionAngleFailure;
            (destination as ChSoilStrength).Cohesion = this.Cohesion;
            (destination as ChSoilStrength).FailureRatio = this.FailureRatio;
            (destination as ChSoilStrength).FrictionAngleNormallyConsolidated = this.FrictionAngleNormallyConsolidated;
            (destination as ChSoilStrength).TensileStrength = this.TensileStrength;
            (destination as ChSoilStrength).DilationAngle = this.DilationAngle;
            (destination as ChSoilStrength).DilationOption = this.DilationOption;
            (destination as ChSoilStrength).ConstantVolumeFrictionAngle = this.ConstantVolumeFrictionAngle;
        }

        public override object Clone()
        {
            // The new object is built with this instance's units, so its defaults are in matching
            // units before CopyTo fills it.
            ChSoilStrength destObject = new ChSoilStrength(this.PropertyUnits);
            this.CopyTo(destObject);
            return destObject;
        }

        public override double[] GetPlasticProperties()
        {
            return new double[1];
        }

        /// <summary>
        /// Public, so it can reset an existing object as well; it writes the backing fields
        /// directly and so bypasses SetHelper.
        /// </summary>
        public void restoreDefaults(Units units)
        {
            _frictionAngleFailure = 30;
            // Cohesion and tensile strength both take the value 10 through units.convert_pressure,
            // so they are held in the supplied unit system; the angle and ratio defaults are not
            // converted.
            _cohesion = units.convert_pressure(10, 1);
            _failureRatio = 0.9;
            _frictionAngleNormallyConsolidated = 2;
            _tensileStrength = units.convert_pressure(10, 1);
            _dilationAngle = 5;
            // With DILATION_ONLY as the default, a new object's tree leaves out
            // ConstantVolumeFrictionAngle until the option is switched to ROWES.
            _dilationOption = eDilationOption.DILATION_ONLY;
            _constantVolumeFrictionAngle = 25;
        }

        public override XObjectElement toXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            // Base fields go first; fromXML reads in the same order, base and then these keys.
            base.toXML(xElement, xDoc);
            xElement.Item("FrictionAngleFailure", _frictionAngleFailure);
            xElement.Item("Cohesion", _cohesion);
            xElement.Item("FailureRatio", _failureRatio);
            xElement.Item("FrictionAngleNormallyConsolidated", _frictionAngleNormallyConsolidated);
            xElement.Item("TensileStrength", _tensileStrength);
            // This key string is the one fromXML reads, letter for letter, so any change has to be
            // made in both methods.
            xElement.Item("DilationAnlge", _dilationAngle);
            xElement.Item("DilationOption", _dilationOption);
            xElement.Item("ConstantVolumeFrictionAngle", _constantVolumeFrictionAngle);
            return xElement;
        }

        public override void fromXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            base.fromXML(xElement, xDoc);
            // Each read passes the field's current value as the second argument, so an object that
            // has just run restoreDefaults supplies its defaults there.
            this._frictionAngleFailure = xElement.Item("FrictionAngleFailure", _frictionAngleFailure);
            this._cohesion = xElement.Item("Cohesion", _cohesion);
            this._failureRatio = xElement.Item("FailureRatio", _failureRatio);
            this._frictionAngleNormallyConsolidated = xElement.Item("FrictionAngleNormallyConsolidated",
                                                                                            _frictionAngleNormallyConsolidated);
            this._tensileStrength = xElement.Item("TensileStrength", _tensileStrength);
            this._dilationAngle = xElement.Item("DilationAnlge", _dilationAngle);
            this._dilationOption = xElement.Item("DilationOption", _dilationOption);
            this._constantVolumeFrictionAngle = xElement.Item("ConstantVolumeFrictionAngle", _constantVolumeFrictionAngle);
        }
        /// <summary>
        /// Each member carries a display label and a file label; the selected member decides
        /// whether buildTree lists ConstantVolumeFrictionAngle.
        /// </summary>
        public enum eDilationOption
        {
            [DescriptionWithFileLabelAttribute("Dilation Only","DilationOnly")]
            DILATION_ONLY,
            [DescriptionWithFileLabelAttribute("Rowe's", "Rowes")]
            ROWES
        }
        #endregion
        #region Properties

        /// <summary>
        /// The range string in DisplayPropertyAttribute is metadata; this setter and the others
        /// here do no range check of their own before calling SetHelper.
        /// </summary>
        [DisplayPropertyAttribute("Friction Angle - Failure", "[0,inf)",18,"FrictionAngleFailure")]
        public double FrictionAngleFailure
        {
            get => _frictionAngleFailure;
            set => SetHelper(ref _frictionAngleFailure, value);
        }

        [DisplayPropertyAttribute("Cohesion", "[0,inf)",3,"Cohesion")]
        public double Cohesion
        {
            get => _cohesion;
            set => SetHelper(ref _cohesion, value);
        }

        [DisplayPropertyAttribute("Failure Ratio", "[0,1]",0,"FailureRatio")]
        public double FailureRatio
        {
            get => _failureRatio;
            set => SetHelper(ref _failureRatio, value);
        }

        [DisplayPropertyAttribute("Friction Angle - Normally Consolidated", "[0,inf)",18,"FrictionAngleNormallyConsolidated")]
        public double FrictionAngleNormallyConsolidated
        {
            get => _frictionAngleNormallyConsolidated;
            set => SetHelper(ref _frictionAngleNormallyConsolidated, value);
        }

        [DisplayPropertyAttribute("Tensile Strength","[0,inf)",3,"TensileStrength")]
        public double TensileStrength
        {
            get => _tensileStrength;
            set => SetHelper(ref _tensileStrength, value);
        }

        /// <summary>
        /// The upper bound in this range string names another property, FrictionAngleFailure,
        /// instead of a number.
        /// </summary>
        [DisplayPropertyAttribute("Dilation Angle", "[0,FrictionAngleFailure]",18,"DilationAngle")]
        public double DilationAngle
        {
            get => _dilationAngle;
            set => SetHelper(ref _dilationAngle, value);
        }

        /// <summary>
        /// Choosing ROWES adds ConstantVolumeFrictionAngle to the tree the next time buildTree
        /// runs.
        /// </summary>
        [DisplayPropertyAttribute("Dilation Option","DilationOption"),ComboPropertyAttribute(typeof(eDilationOption)),ResettingPropertyAttribute]
        public eDilationOption DilationOption
        {
            get => _dilationOption;
            set => SetHelper(ref _dilationOption, value);
        }

        [DisplayPropertyAttribute("Constant Volume Friction Angle", "[0,FrictionAngleFailure]",18,"ConstantVolumeFrictionAngle")]
        public double ConstantVolumeFrictionAngle
        {
            get => _constantVolumeFrictionAngle;
            set => SetHelper(ref _constantVolumeFrictionAngle, value);
        }
        #endregion

        /// <summary>
        /// All nodes sit at the root, so the display order is simply the order of the AddNodeToRoot
        /// calls.
        /// </summary>
        public override RFCPropertyTree buildTree()
        {
            RFCPropertyTree tree = new RFCPropertyTree(this);
            tree.AddNodeToRoot("FrictionAngleFailure");
            tree.AddNodeToRoot("Cohesion");
            tree.AddNodeToRoot("FailureRatio");
            tree.AddNodeToRoot("FrictionAngleNormallyConsolidated");
            tree.AddNodeToRoot("TensileStrength");
            tree.AddNodeToRoot("DilationAngle");
            tree.AddNodeToRoot("DilationOption");
            // The constant volume friction angle is listed only when DilationOption is
            // ROWES.
            if(DilationOption == eDilationOption.ROWES)
            {
                tree.AddNodeToRoot("ConstantVolumeFrictionAngle");
            }
            return tree;
        }
    }
}
