/*
 * Holds the peak and residual parameters of a Drucker Prager strength model (q, k and tensile
 * strength) plus a dilation parameter, shows them as display properties and packs them into a
 * plastic-properties array. A SetResidualToPeak flag ties the residual values to the peak ones:
 * while it is on, each residual getter overwrites its field with the peak value before returning
 * it, and buildTree locks the residual entries. Reading and writing XML both let the base class
 * handle its part first, then call one private helper that deals with every field. Clone builds a
 * fresh instance with the same units and fills it through CopyTo.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RFC = LORRAVIA;

namespace CalraNix
{
    /// <summary>
    /// A material strength characterized by the Drucker Prager model
    /// </summary>
    public class DruckerPragerStrength : MaterialStrength
    {
        /// <summary>
        /// Peak values are private, while the residual and dilation fields below are protected, so
        /// subclasses can reach them directly and bypass the residual getters.
        /// </summary>
        private double _tensileStrength;
        private double _qParameter;
        private double _kParameter;
        protected double _dilationParameter;
        protected double _qParameterResidual;
        protected double _kParameterResidual;
        protected double _tensileStrengthResidual;

        /// <summary>
        /// Starts true, so a new instance reports its residual parameters equal to the peak ones
        /// until the flag is turned off.
        /// </summary>
        private bool _SetResToPeak = true;


        /// <summary>
        /// Constructor
        /// </summary>
        public DruckerPragerStrength(DorraRa.Units units) : base(units)
        {
            // The defaults give matching peak and residual sets: q 0.5, k 3.0, tensile strength 0
            // and dilation 0.
            _tensileStrength = 0;
            _qParameter = 0.5;
            _kParameter = 3.0;
            _tensileStrengthResidual = 0.0;
            _qParameterResidual = 0.5;
            _kParameterResidual = 3.0;
            _dilationParameter = 0;
        }

        [LORRAVIA.DisplayProperty("Set Residual to Peak", "SetResidualToPeak")]
        [LORRAVIA.ResettingProperty]
        public bool SetResidualToPeak { get { return _SetResToPeak; } set { base.SetHelper<bool>(ref _SetResToPeak, value, "SetResidualToPeak"); } }

        [LORRAVIA.DisplayProperty("Peak Tensile Strength", "[0,inf)", 3, "TensileStrength")]
        [LORRAVIA.ResettingProperty]
        public double TensileStrength { get { return _tensileStrength; } set { base.SetHelper<double>(ref _tensileStrength, value, "TensileStrength"); } }

        [LORRAVIA.DisplayProperty("Peak q Parameter", "[0,inf)", 0, "QParameter")]
        [LORRAVIA.ResettingProperty]
        public double QParameter { get { return _qParameter; } set { base.SetHelper<double>(ref _qParameter, value, "QParameter"); } }

        [LORRAVIA.DisplayProperty("Peak k Parameter", "[0,inf)", 3, "KParamter")]
        [LORRAVIA.ResettingProperty]
        public double KParamter { get { return _kParameter; } set { base.SetHelper<double>(ref _kParameter, value, "KParamter"); } }

        /// <summary>
        /// The displayed range for dilation is bounded by the residual q value, which is the peak q
        /// while SetResidualToPeak is on.
        /// </summary>
        [LORRAVIA.DisplayProperty("Dilation Parameter", "[0,QParameterResidual]", 0, "DilationParameter")]
        public double DilationParameter { get { return _dilationParameter; } set { base.SetHelper<double>(ref _dilationParameter, value, "DilationParameter"); } }

        /// <summary>
        /// Reading this property has a side effect: with SetResidualToPeak on, the stored residual
        /// is replaced by the current peak q, so turning the flag off later starts from the last
        /// peak value read, not from the one set earlier.
        /// </summary>
        [LORRAVIA.DisplayProperty("Residual q Parameter", "[0,inf)", 0, "QParameterResidual")]
        public double QParameterResidual { get { if (SetResidualToPeak) { _qParameterResidual = _qParameter; } return _qParameterResidual; } set { base.SetHelper<double>(ref _qParameterResidual, value, "QParameterResidual"); } }

        /// <summary>
        /// Same sync-on-read rule as the residual q parameter, using the peak k.
        /// </summary>
        [LORRAVIA.DisplayProperty("Residual k Parameter", "[0,inf)", 3, "KParameterResidual")]
        public double KParameterResidual { get { if (SetResidualToPeak) { _kParameterResidual = _kParameter; } return _kParameterResidual; } set { base.SetHelper<double>(ref _kParameterResidual, value, "KParameterResidual"); } }

        /// <summary>
        /// Same sync-on-read rule, using the peak tensile strength.
        /// </summary>
        [LORRAVIA.DisplayProperty("Residual Tensile Strength", "[0,inf)", 3, "TensileStrengthResidual")]
        public double TensileStrengthResidual { get { if (SetResidualToPeak) { _tensileStrengthResidual = _tensileStrength; } return _tensileStrengthResidual; } set { base.SetHelper<double>(ref _tensileStrengthResidual, value, "TensileStrengthResidual"); } }

        /// <summary>
        /// Return the plastic properties
        /// </summary>
        /// <returns></returns>
        public override double[] GetPlasticProperties()
        {
            // The consumer of this array depends on its order: k, q, dilation, tensile strength,
            // then residual k, q and tensile strength. Residuals are read through their getters,
            // so with defaults and the flag on the result is {3.0, 0.5, 0, 0, 3.0, 0.5, 0}.
            return new double[] { KParamter, QParameter, DilationParameter, TensileStrength,
                KParameterResidual, QParameterResidual, TensileStrengthResidual };
        }

        /// <summary>
        /// Copy on to destination
        /// </summary>
        /// <param name="destination"></param>
        protected override void PropertyCopyTo(object destination)
        {
            // The as-cast yields null for any other type, and the first property assignment would
            // then throw, so the destination must be a DruckerPragerStrength.
            DruckerPragerStrength o = destination as DruckerPragerStrength;
            base.PropertyCopyTo(o);
            // The flag is copied before the residuals. The residual fields are copied raw rather
            // than through their getters, but because the flag is copied too, the destination's
            // getters return its peak values while the flag stays on.
            o.SetResidualToPeak = _SetResToPeak;
            o.QParameter = _qParameter;
            o.KParamter = _kParameter;
            o.DilationParameter = _dilationParameter;
            o.TensileStrength = _tensileStrength;
            o.QParameterResidual = _qParameterResidual;
            o.KParameterResidual = _kParameterResidual;
            o.TensileStrengthResidual = _tensileStrengthResidual;
        }

        /// <summary>
        /// Clone this
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // The new instance starts with constructor defaults under the same units, then CopyTo
            // overwrites them from this one.
            DruckerPragerStrength M = new DruckerPragerStrength(this.PropertyUnits);
            this.CopyTo(M);
            return M;
        }

        /// <summary>
        /// Build the tree
        /// </summary>
        /// <returns></returns>
        public override DorraRa.RFCPropertyTree buildTree()
        {
            DorraRa.RFCPropertyTree tree = new DorraRa.RFCPropertyTree(this);
            tree.AddNodeToRoot("IsPlastic");

            int i = tree.AddNodeToRoot("Peak Strength");
            tree.AddNodeAsChild(i, "QParameter");
            tree.AddNodeAsChild(i, "KParamter");
            tree.AddNodeAsChild(i, "TensileStrength");

            // Residual parameters and the peak/residual link are shown only for plastic materials;
            // otherwise the tree stops at the peak group.
            if (this.IsPlastic == MaterialTypes.Plastic)
            {
                tree.AddNodeAsChild(i, "SetResidualToPeak");

                // Lock state is refreshed each time the tree is built, so residual entries become
                // unavailable when tied to the peak and have their locks removed again once the
                // flag is cleared.
                if (this.SetResidualToPeak)
                {
                    Locker.AddLock("QParameterResidual", DorraRa.PropertyLocker.eLockReason.Unavailable);
                    Locker.AddLock("KParameterResidual", DorraRa.PropertyLocker.eLockReason.Unavailable);
                    Locker.AddLock("TensileStrengthResidual", DorraRa.PropertyLocker.eLockReason.Unavailable);
                }
                else
                {
                    Locker.RemoveLock("QParameterResidual");
                    Locker.RemoveLock("KParameterResidual");
                    Locker.RemoveLock("TensileStrengthResidual");
                }

                int j = tree.AddNodeToRoot("Residual Strength");
                tree.AddNodeAsChild(j, "QParameterResidual");
                tree.AddNodeAsChild(j, "KParameterResidual");
                tree.AddNodeAsChild(j, "TensileStrengthResidual");
                tree.AddNodeAsChild(j, "DilationParameter");
            }

            return tree;
        }

        /// <summary>
        /// Read from XML
        /// </summary>
        /// <param name="xElement"></param>
        /// <param name="xDoc"></param>
        public override void fromXML(RFC.XObjectElement xElement, RFC.XDocumentWithMetadata xDoc)
        {
            // The base class reads its own data first, then the helper reassigns this class's
            // fields.
            base.fromXML(xElement, xDoc);
            this.CovertToFromXML(xElement, xDoc);
        }

        /// <summary>
        /// Write to XML
        /// </summary>
        /// <param name="xElement"></param>
        /// <param name="xDoc"></param>
        /// <returns></returns>
        public override RFC.XObjectElement toXML(RFC.XObjectElement xElement, RFC.XDocumentWithMetadata xDoc)
        {
            base.toXML(xElement, xDoc);
            // Writing goes through the same helper that reading uses.
            this.CovertToFromXML(xElement, xDoc);
            return xElement;
        }

        /// <summary>
        /// Helper for XML
        /// </summary>
        /// <param name="xElement"></param>
        /// <param name="xDoc"></param>
        /// <returns></returns>
        private RFC.XObjectElement CovertToFromXML(RFC.XObjectElement xElement, RFC.XDocumentWithMetadata xDoc)
        {
            // Each field is reassigned from the element entry under its key, with the field's
            // current value passed as the second argument.
            _SetResToPeak = xElement.Item("SetResidualToPeak", _SetResToPeak);
            _tensileStrength = xElement.Item("TensileStrength", _tensileStrength);
            _qParameter = xElement.Item("QParameter", _qParameter);
            _kParameter = xElement.Item("KParameter", _kParameter);
            _tensileStrengthResidual = xElement.Item("TensileStrengthResidual", _tensileStrengthResidual);
            _qParameterResidual = xElement.Item("QParameternResidual", _qParameterResidual);
            _kParameterResidual = xElement.Item("KParameterResidual", _kParameterResidual);
            _dilationParameter = xElement.Item("DilationParameter", _dilationParameter);
            return xElement;
        }

    }

}
