/*
 * Stores the stiffness inputs for a soft soil material, a Poisson's ratio and a pressure limit,
 * and carries them through display properties, copying, cloning and XML. The constructor applies
 * defaults through restoreDefaults, and the property tree lists both values at the root with no
 * grouping.
 */
using System;
using System.Collections.Generic;

using RFC = LORRAVIA;

namespace CalraNix
{
    public class SoftSoilStiffness : MaterialStiffness
    {

        public SoftSoilStiffness(DorraRa.Units units, GeneralizedHoekBrownStrength ghb) : base(units, ghb)
        {
            restoreDefaults(units);
        }

        public override double[] GetElasticProperties()
        {
            return new double[1];
        }

        public override double[] GetElasticUnloadingProperties()
        {
            return new double[1];
        }

        /// <summary>
        /// Restore soft soil-appropriate defaults.
        /// </summary>
        /// <param name="units"></param>
        public void restoreDefaults(DorraRa.Units units)
        {
            // Only these two fields are reset, and data held by the base class is left as it is.
            // The limit of 10 goes through the unit converter, so it is stored in the model's
            // pressure units.
            _poissonsRatio = 0.3;
            _pLimit = units.convert_pressure(10, 1);        // MPa
        }

        private double _poissonsRatio;  //!< Poisson's ratio
        private double _pLimit;  //!< for soft soil

        protected override void PropertyCopyTo(object destination)
        {
            // The destination must be a SoftSoilStiffness; any other type casts to null and the
            // assignments below throw.
            SoftSoilStiffness E = destination as SoftSoilStiffness;
            base.PropertyCopyTo(E);
            E.PoissonsRatio = this.PoissonsRatio;
            E.PLimit = this.PLimit;
        }

        public override object Clone()
        {
            // The clone is built with the same units and the same strength reference as this
            // instance, then filled by CopyTo.
            SoftSoilStiffness E = new SoftSoilStiffness(this.PropertyUnits, this.ghbStrength);
            this.CopyTo(E);
            return E;
        }

        public override RFC.XObjectElement toXML(RFC.XObjectElement xElement, RFC.XDocumentWithMetadata xDoc)
        {
            base.toXML(xElement, xDoc);
            // The keys written here are the ones fromXML reads back.
            xElement.Item("PoissonsRatio", _poissonsRatio);
            xElement.Item("PLimit", _pLimit);
            return xElement;
        }

        public override void fromXML(RFC.XObjectElement xElement, RFC.XDocumentWithMetadata xDoc)
        {
            base.fromXML(xElement, xDoc);
            // Base data is read first, then each field is reassigned from its key with its current
            // value passed alongside.
            _poissonsRatio = xElement.Item("PoissonsRatio", _poissonsRatio);
            _pLimit = xElement.Item("PLimit", _pLimit);
        }

        [LORRAVIA.DisplayProperty("Poisson's Ratio", "(0,0.5)", 0, "PoissonsRatio")]
        public double PoissonsRatio { get { return _poissonsRatio; } set { base.SetHelper<double>(ref _poissonsRatio, value, "PoissonsRatio"); } }

        [LORRAVIA.DisplayProperty("P Limit", "[0,inf)", 3, "PLimit")]
        public double PLimit { get { return _pLimit; } set { base.SetHelper<double>(ref _pLimit, value, "PLimit"); } }

        /// <summary>
        /// Build the properties tree
        /// </summary>
        /// <returns></returns>
        public override DorraRa.RFCPropertyTree buildTree()
        {
            DorraRa.RFCPropertyTree tree = new DorraRa.RFCPropertyTree(this);

            // Both values sit directly at the root, in the same order as their XML keys.
            tree.AddNodeToRoot("PoissonsRatio");
            tree.AddNodeToRoot("PLimit");

            return tree;
        }
    }
}
