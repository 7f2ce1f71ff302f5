/*
 * Stores a stiffness description for rock with bedding planes: elastic moduli tangential and
 * normal to the bedding, Poisson's ratios out of and within the bedding, and a shear modulus. The
 * constructor calls restoreDefaults with the model's units to set the defaults. The five values
 * move between instances through PropertyCopyTo and Clone, go to and from XML under keys that
 * match their property names, and appear in a flat property tree.
 */
using System;
using System.Collections.Generic;

using RFC = LORRAVIA;

namespace CalraNix
{
    public class SwellingRockStiffness : MaterialStiffness
    {
        /// <summary>
        /// The moduli and the shear modulus are stored in the model's pressure units; the two
        /// ratios have no units.
        /// </summary>
        private double _elasticModTangential;
        private double _elasticModNormal;
        private double _poissonsRatioOutBedding;
        private double _poissonsRatioInBedding;
        private double _shearModulus;

        /// <summary>
        /// The strength object goes to the base constructor, then defaults are applied in the given
        /// units.
        /// </summary>
        public SwellingRockStiffness(DorraRa.Units units, GeneralizedHoekBrownStrength ghb) : base(units, ghb)
        {
            restoreDefaults( units);
        }
        /// <summary>
        /// Each assignment casts the destination again; if it is not a SwellingRockStiffness, the
        /// cast gives null and the first assignment throws. Values go through the public setters,
        /// so each one passes through SetHelper.
        /// </summary>
        protected override void PropertyCopyTo(object destination)
        {
            (destination as SwellingRockStiffness).ElasticModTangential = this.ElasticModTangential;
            (destination as SwellingRockStiffness).ElasticModNormal = this.ElasticModNormal;
            (destination as SwellingRockStiffness).PoissonsRatioOutBedding = this.PoissonsRatioOutBedding;
            (destination as SwellingRockStiffness).PoissonsRatioInBedding = this.PoissonsRatioInBedding;
            (destination as SwellingRockStiffness).ShearModulus = this.ShearModulus;
        }

        public override object Clone()
        {
            // The clone uses the same units and strength reference as this instance, and CopyTo
            // then overwrites the defaults set by its constructor.
            SwellingRockStiffness E = new SwellingRockStiffness(this.PropertyUnits, this.ghbStrength);
            this.CopyTo(E); return E;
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
        /// Restore swelling rock-appropriate defaults
        /// </summary>
        /// <param name="units"></param>
        public void restoreDefaults(DorraRa.Units units)
        {
            // Both moduli default to 120000 and the shear modulus to 50000, each converted from
            // MPa per the inline notes. With equal moduli and ratios, 120000 / (2 × (1 + 0.2)) =
            // 50000 is also the isotropic shear modulus, so the defaults describe rock with no
            // contrast across the bedding.
            _elasticModTangential = units.convert_pressure(120000,1);    // MPa
            _elasticModNormal = units.convert_pressure(120000, 1);       // MPa
            _poissonsRatioOutBedding = 0.2;
            _poissonsRatioInBedding = 0.2;
            _shearModulus = units.convert_pressure(50000, 1);               // MPa
        }

        public override RFC.XObjectElement toXML(RFC.XObjectElement xElement, RFC.XDocumentWithMetadata xDoc)
        {
            base.toXML(xElement, xDoc);

            // These keys match the property names and are the ones fromXML reads back.
            xElement.Item("ElasticModTangential", _elasticModTangential);
            xElement.Item("ElasticModNormal", _elasticModNormal);
            xElement.Item("PoissonsRatioOutBedding", _poissonsRatioOutBedding);
            xElement.Item("PoissonsRatioInBedding", _poissonsRatioInBedding);
            xElement.Item("ShearModulus", _shearModulus);

            return xElement;
        }

        public override void fromXML(RFC.XObjectElement xElement, RFC.XDocumentWithMetadata xDoc)
        {
            base.fromXML(xElement, xDoc);

            // Base data is read first, then each field is reassigned from its key with its current
            // value passed alongside.
            _elasticModTangential = xElement.Item("ElasticModTangential", _elasticModTangential);
            _elasticModNormal = xElement.Item("ElasticModNormal", _elasticModNormal);
            _poissonsRatioOutBedding = xElement.Item("PoissonsRatioOutBedding", _poissonsRatioOutBedding);
            _poissonsRatioInBedding = xElement.Item("PoissonsRatioInBedding", _poissonsRatioInBedding);
            _shearModulus = xElement.Item("ShearModulus", _shearModulus);
        }

        [LORRAVIA.DisplayProperty("Elastic Modulus Tangential to Bedding Plane", "[0,inf)", 3, "ElasticModTangential")]
        public double ElasticModTangential { get { return _elasticModTangential; } set { base.SetHelper<double>(ref _elasticModTangential, value, "ElasticModTangential"); } }
        [LORRAVIA.DisplayProperty("Elastic Modulus Normal to Bedding Plane", "[0,inf)", 3, "ElasticModNormal")]
        public double ElasticModNormal { get { return _elasticModNormal; } set { base.SetHelper<double>(ref _elasticModNormal, value, "ElasticModNormal"); } }
        /// <summary>
        /// Both Poisson's ratio ranges are open, so 0 and 0.5 themselves are excluded.
        /// </summary>
        [LORRAVIA.DisplayProperty("Poisson's Ratio out of Bedding Planes", "(0,0.5)", 0, "PoissonsRatioOutBedding")]
        public double PoissonsRatioOutBedding { get { return _poissonsRatioOutBedding; } set { base.SetHelper<double>(ref _poissonsRatioOutBedding, value, "PoissonsRatioOutBedding"); } }
        [LORRAVIA.DisplayProperty("Poisson's Ratio within Bedding Planes", "(0,0.5)", 0, "PoissonsRatioInBedding")]
        public double PoissonsRatioInBedding { get { return _poissonsRatioInBedding; } set { base.SetHelper<double>(ref _poissonsRatioInBedding, value, "PoissonsRatioInBedding"); } }
        [LORRAVIA.DisplayProperty("Shear Modulus", "[0,inf)", 3, "ShearModulus")]
        public double ShearModulus { get { return _shearModulus; } set { base.SetHelper<double>(ref _shearModulus, value, "ShearModulus"); } }

        /// <summary>
        /// Build the properties tree
        /// </summary>
        /// <returns></returns>
        public override DorraRa.RFCPropertyTree buildTree()
        {
            DorraRa.RFCPropertyTree tree = new DorraRa.RFCPropertyTree(this);

            // All five values sit directly at the root, in the same order as their XML keys.
            tree.AddNodeToRoot("ElasticModTangential");
            tree.AddNodeToRoot("ElasticModNormal");
            tree.AddNodeToRoot("PoissonsRatioOutBedding");
            tree.AddNodeToRoot("PoissonsRatioInBedding");
            tree.AddNodeToRoot("ShearModulus");


            return tree;
        }
    }

}
