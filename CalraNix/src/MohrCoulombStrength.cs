/*
 * Holds Mohr-Coulomb strength inputs: peak cohesion, friction angle and tensile strength, their
 * residual counterparts, a dilation angle and a flag that makes residual values follow the peak
 * ones. While the flag is set, the residual getters copy the peak fields into the residual fields
 * on every read, and GetPlasticProperties reads through those getters to build a fixed-order
 * array. buildTree adds residual inputs only for plastic materials, locking them while the flag is
 * on. toXML and fromXML share one routine keyed by property name, and copying and cloning run
 * through the public setters.
 */
using LORRAVIA;
using DorraRa;
using System;

namespace CalraNix
{
    public class MohrCoulombStrength : MaterialStrength
    {
        private double _tensileStrength;
        private double _frictionAngle;
        private double _cohesion;

        /// <summary>
        /// Protected, unlike the peak fields, so derived classes can read or set the dilation angle
        /// and residual values directly, without the mirroring done by the residual getters.
        /// </summary>
        protected double _dilationAngle, _frictionAngleResidual, _cohesionResidual, _tensileStrengthResidual;

        /// <summary>
        /// Starts true, so residual values follow the peak values until it is cleared.
        /// </summary>
        private bool _SetResToPeak = true;

        /// <summary>
        /// Defaults are plain numbers with no Units conversion, so the cohesion default of 10.5 is
        /// stored as 10.5 whatever unit system is passed; the residuals start equal to the peak
        /// values.
        /// </summary>
        public MohrCoulombStrength(Units units) : base(units)
        {
            _tensileStrength = 0;
            _cohesion = 10.5;
            _frictionAngle = 35;
            _tensileStrengthResidual = 0;
            _cohesionResidual = 10.5;
            _frictionAngleResidual = 35;
            _dilationAngle = 0;
        }
        [DisplayPropertyAttribute("Set Residual to Peak","SetResidualToPeak")]
        [ResettingPropertyAttribute]
        public bool SetResidualToPeak
        {
            get => _SetResToPeak;
            set => SetHelper(ref _SetResToPeak, value);
        }

        #region Peak Parameters
        [DisplayPropertyAttribute("Peak Tensile Strength", "[0,inf)",3,"TensileStrength"), ResettingPropertyAttribute]
        public double TensileStrength
        {
            get { return _tensileStrength; }
            set { SetHelper(ref _tensileStrength, value); }
        }

        /// <summary>
        /// Range strings are display metadata; every setter in this class hands its value straight
        /// to SetHelper with no check of its own.
        /// </summary>
        [DisplayPropertyAttribute("Peak Friction Angle", "[0,90]",18,"FrictionAngle"), ResettingPropertyAttribute]
        public double FrictionAngle
        {
            get { return _frictionAngle; }
            set { SetHelper(ref _frictionAngle, value); }
        }

        [DisplayPropertyAttribute("Peak Cohesion", "[0,inf)",3,"Cohesion"), ResettingPropertyAttribute]
        public double Cohesion
        {
            get { return _cohesion; }
            set { SetHelper(ref _cohesion, value); }
        }

        /// <summary>
        /// Its displayed upper bound refers to FrictionAngleResidual, which equals FrictionAngle
        /// while the flag is set.
        /// </summary>
        [DisplayPropertyAttribute("Dilation Angle","[0,FrictionAngleResidual]",18,"DilationAngle"), ResettingPropertyAttribute]
        public double DilationAngle
        {
            get { return _dilationAngle; }
            set { SetHelper(ref _dilationAngle, value); }
        }
        #endregion

        #region Residual Parameters
        [DisplayPropertyAttribute("Residual Friction Angle", "[0,90]",18,"FrictionAngleResidual")]
        public double FrictionAngleResidual
        {
            get
            {
                // Reading writes the peak angle into the residual field whenever the flag is true;
                // with FrictionAngle 30 and the flag on, a read stores and returns 30, and that
                // stored 30 remains if the flag is later cleared.
                if (SetResidualToPeak) { _frictionAngleResidual = _frictionAngle; }
                return _frictionAngleResidual;
            }
            set { SetHelper(ref _frictionAngleResidual, value); }
        }
        [DisplayPropertyAttribute("Residual Cohesion", "[0,inf)",3,"CohesionResidual")]
        public double CohesionResidual
        {
            get
            {
                // Same mirroring as FrictionAngleResidual, using _cohesion.
                if (SetResidualToPeak) { _cohesionResidual = _cohesion; }
                return _cohesionResidual;
            }
            set { SetHelper(ref _cohesionResidual, value); }
        }
        [DisplayPropertyAttribute("Residual Tensile Strength", "[0,inf)",3,"TensileStrengthResidual")]
        public double TensileStrengthResidual
        {
            get
            {
                // Same mirroring again, using _tensileStrength.
                if (SetResidualToPeak) { _tensileStrengthResidual = _tensileStrength; }
                return _tensileStrengthResidual;
            }
            set { SetHelper(ref _tensileStrengthResidual, value); }
        }
        #endregion

        #region Overrides
        public override double[] GetPlasticProperties()
        {
            // The order is cohesion, friction angle, dilation, tensile strength, then the three
            // residuals, and callers depend on these positions. With the defaults and the flag on
            // the result is 10.5, 35, 0, 0, 10.5, 35, 0.
            return new double[] { Cohesion, FrictionAngle, DilationAngle, TensileStrength, CohesionResidual, FrictionAngleResidual, TensileStrengthResidual };
        }

        protected override void PropertyCopyTo(object destination)
        {
            MohrCoulombStrength destObject = destination as MohrCoulombStrength;
            // The base state is copied first; the flag is set before the raw residual fields, so
            // with the flag true the destination's getters still report its peak values.
            base.PropertyCopyTo(destObject);
            destObject.Cohesion = _cohesion;
            destObject.FrictionAngle = _frictionAngle;
            destObject.DilationAngle = _dilationAngle;
            destObject.TensileStrength = _tensileStrength;
            destObject.SetResidualToPeak = _SetResToPeak;
            destObject.CohesionResidual = _cohesionResidual;
            destObject.FrictionAngleResidual = _frictionAngleResidual;
            destObject.TensileStrengthResidual = _tensileStrengthResidual;
        }

        public override object Clone()
        {
            // The clone is built with the same units, and CopyTo then overwrites its constructor
            // defaults.
            MohrCoulombStrength destObject = new MohrCoulombStrength(this.PropertyUnits);
            this.CopyTo(destObject);
            return destObject;
        }

        public override RFCPropertyTree buildTree()
        {
            RFCPropertyTree tree = new RFCPropertyTree(this);
            tree.AddNodeToRoot("IsPlastic");
            int peak = tree.AddNodeToRoot("Peak Strength");
            tree.AddNodeAsChild(peak, "Cohesion");
            tree.AddNodeAsChild(peak, "FrictionAngle");
            tree.AddNodeAsChild(peak, "TensileStrength");
            // Elastic materials get only the peak group; the flag, the residual group and the
            // dilation angle are left out and the locker is not touched.
            if(IsPlastic == MaterialTypes.Plastic)
            {
                tree.AddNodeAsChild(peak, "SetResidualToPeak");
                // Locks change only while the tree is built, so they track SetResidualToPeak as of
                // the latest buildTree call.
                if (SetResidualToPeak)
                {
                    Locker.AddLock("CohesionResidual", PropertyLocker.eLockReason.GENERIC); Locker.AddLock("FrictionAngleResidual", PropertyLocker.eLockReason.GENERIC); Locker.AddLock("TensileStrengthResidual", PropertyLocker.eLockReason.GENERIC);
                }
                else
                {
                    Locker.RemoveLock("CohesionResidual"); Locker.RemoveLock("FrictionAngleResidual"); Locker.RemoveLock("TensileStrengthResidual");
                }
                int residual = tree.AddNodeToRoot("Residual Strength");
                tree.AddNodeAsChild(residual, "CohesionResidual");
                tree.AddNodeAsChild(residual, "FrictionAngleResidual");
                tree.AddNodeAsChild(residual, "TensileStrengthResidual");
                // The dilation angle appears only in the residual group, so it is shown only for
                // plastic materials.
                tree.AddNodeAsChild(residual, "DilationAngle");
            }
            return tree;
        }

        public override void fromXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            base.fromXML(xElement, xDoc);
            // After the base, only the shared routine runs, so loading uses the same keys and
            // order as saving.
            CovertToFromXML(xElement, xDoc);
        }

        public override XObjectElement toXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            base.toXML(xElement, xDoc);
            CovertToFromXML(xElement, xDoc);
            return xElement;
        }

        /// <summary>
        /// Serves both directions: each field is passed to xElement.Item with its current value and
        /// replaced by the result. The raw residual fields are used rather than the getters, so
        /// they hold whatever was last stored, including mirrored peak values from earlier reads.
        /// </summary>
        private XObjectElement CovertToFromXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            _SetResToPeak = xElement.Item("SetResidualToPeak", _SetResToPeak);
            _tensileStrength = xElement.Item("TensileStrength", _tensileStrength);
            _cohesion = xElement.Item("Cohesion", _cohesion);
            _frictionAngle = xElement.Item("FrictionAngle", _frictionAngle);
            _tensileStrengthResidual = xElement.Item("TensileStrengthResidual", _tensileStrengthResidual);
            _cohesionResidual = xElement.Item("CohesionResidual", _cohesionResidual);
            _frictionAngleResidual = xElement.Item("FrictionAngleResidual", _frictionAngleResidual);
            _dilationAngle = xElement.Item("DilationAngle", _dilationAngle);
            return xElement;
        }
        #endregion
    }
}
