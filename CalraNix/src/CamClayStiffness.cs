/*
 * Holds the elastic settings of one stiffness entry: a choice between a constant shear modulus and
 * a constant Poisson's ratio, plus a stored value for each. The constructor hands units and the
 * strength object to MaterialStiffness, and then restoreDefaults fills the three fields. toXML and
 * fromXML let the base handle the shared unloading fields before the three local keys. buildTree
 * exposes only the value that matches the current choice. Clone rebuilds the object through the
 * constructor and then copies state, so a clone shares the source's units and strength objects.
 */
using System;
using System.Collections.Generic;
using DorraRa;
using LORRAVIA;
using System.Runtime.Serialization.Formatters.Binary;
using GSIOperations;

namespace CalraNix
{
    public class CamClayStiffness : MaterialStiffness
    {
        #region Data
        /// <summary>
        /// Selects which single elastic value the property tree exposes. The value is serialized as
        /// its integer, so reordering the members would change what existing files load as.
        /// </summary>
        public enum ElasticParameterType
        {
            [DescriptionWithFileLabel("Constant Shear Modulus", "ConstantShearModulus")]
            CONSTANT_SHEAR_MODULUS,
            [DescriptionWithFileLabel("Constant Poisson Ratio", "ConstantPoissonRatio")]
            CONSTANT_POISSON_RATIO,
        }

        ElasticParameterType _elasticParameters = ElasticParameterType.CONSTANT_SHEAR_MODULUS;
        double _shearModulus;
        double _poissonsRatio;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="units"></param>
        public CamClayStiffness(Units u, GeneralizedHoekBrownStrength ghb)
            : base(u,ghb)
        {
            // This runs after the base constructor, so PropertyUnits and the strength link already
            // exist when the defaults are set.
            restoreDefaults(u);
        }

        /// <summary>
        /// RestoreDefaults
        /// </summary>
        /// <param name="units"></param>
        public void restoreDefaults(Units units)
        {
            // Only this field goes through its property setter and therefore through SetHelper.
            // The shear modulus and Poisson's ratio below are written straight to their fields.
            ElasticParameters = ElasticParameterType.CONSTANT_SHEAR_MODULUS;
            // The large-defaults flag picks between two base values that differ by a factor of
            // 1000 (8333.33 versus 8.33333). Either one then passes through convert_pressure with
            // the same second argument before it is stored.
            if (units.UseLargeDefaults)
                _shearModulus = units.convert_pressure(8333.33, 2);
            else
                _shearModulus = units.convert_pressure(8.33333, 2);
            // Poisson's ratio is not passed through convert_pressure, so it is 0.3 whichever
            // defaults are in use.
            _poissonsRatio = 0.3;
        }
        #endregion

        #region Serialization/Deserialization
        /// <summary>
        /// Serialize using XML  
        /// </summary>
        /// <param name="xElement"></param>
        /// <param name="xDoc"></param>
        /// <returns></returns>
        public override XObjectElement toXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            // The base handles its unloading keys first, and the three local keys follow in the
            // same element.
            base.toXML(xElement, xDoc);
            // The enum is written as its integer value, and fromXML casts it back.
            xElement.Item("ElasticParameters", (int)_elasticParameters);
            xElement.Item("ShearModulus", _shearModulus);
            xElement.Item("PoissonsRatio", _poissonsRatio);
            return xElement;
        }

        /// <summary>
        /// Deserialize using XML doc
        /// </summary>
        /// <param name="xElement"></param>
        /// <param name="xDoc"></param>
        /// <param name="units"></param>
        public override void fromXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            base.fromXML(xElement, xDoc);

            // The int is cast straight back to the enum. C# does not check the value, so an
            // integer with no matching member is kept as is. buildTree then sends it down the else
            // branch and shows PoissonsRatio, because it is not CONSTANT_SHEAR_MODULUS.
            _elasticParameters = (ElasticParameterType)xElement.Item("ElasticParameters", (int)_elasticParameters);
            // This is the same Item(key, value) call that toXML uses. Here the field's current
            // value is the second argument, and the result is stored back into the field.
            _shearModulus = xElement.Item("ShearModulus", _shearModulus);
            _poissonsRatio = xElement.Item("PoissonsRatio", _poissonsRatio);
        }
        #endregion


        /// <summary>
        /// Implementing Abstract Property Elastic Parameters
        /// </summary>
        [DisplayProperty("Elastic Parameter", "ElasticParameters")]
        [ComboProperty(typeof(ElasticParameterType))]
        [ResettingProperty()]
        public ElasticParameterType ElasticParameters
        {
            get { return _elasticParameters; }
            set { SetHelper(ref _elasticParameters, value, "ElasticParameters"); }
        }

        /// <summary>
        /// The "[0,inf)" range string is attribute metadata; this setter only forwards the value to
        /// SetHelper.
        /// </summary>
        [DisplayProperty("Shear Modulus", "[0,inf)", eProperty_DisplayDigits.TripleFixedPoint, "ShearModulus")]
        public double ShearModulus
        {
            set { SetHelper(ref _shearModulus, value, "ShearModulus"); }
            get { return _shearModulus; }
        }

        [DisplayProperty("Poisson's Ratio", "[0,0.5)", eProperty_DisplayDigits.TripleFixedPoint, "PoissonsRatio")]
        public double PoissonsRatio
        {
            set { SetHelper(ref _poissonsRatio, value, "PoissonsRatio"); }
            get { return _poissonsRatio; }

        }

        /// <summary>
        /// Implement buildTree
        /// </summary>
        /// <param name="ret"></param>
        public override RFCPropertyTree buildTree()
        {
            RFCPropertyTree ret = new RFCPropertyTree(this);
            ret.AddNodeToRoot("ElasticParameters");
            // Only one value node is shown: ShearModulus for CONSTANT_SHEAR_MODULUS, and
            // PoissonsRatio for every other enum value. The hidden value is still stored, copied
            // and serialized.
            if (ElasticParameters == ElasticParameterType.CONSTANT_SHEAR_MODULUS)
            {
                ret.AddNodeToRoot("ShearModulus");
            }
            else
            {
                ret.AddNodeToRoot("PoissonsRatio");
            }
            return ret;
        }

        /// <summary>
        /// Returns a new one-element array whose only entry is 0.0; none of the three stored values
        /// is placed in it.
        /// </summary>
        public override double[] GetElasticProperties()
        {
            return new double[1];
        }

        /// <summary>
        /// Returns the same kind of single-zero array as GetElasticProperties.
        /// </summary>
        public override double[] GetElasticUnloadingProperties()
        {
            return new double[1];
        }

        #region ICloneableSupport Support

        //----------------------------------------------------------------------------

        protected override void PropertyCopyTo(object destination)
        {
            // destination must be a CamClayStiffness. Otherwise dest is null, and a
            // NullReferenceException is thrown either in the base copy or on the first dest access
            // below.
            var dest = destination as CamClayStiffness;

            base.PropertyCopyTo(dest);

            // The enum is set through the property, so the destination's SetHelper sees it. The
            // two doubles are copied field to field.
            dest.ElasticParameters = ElasticParameters;
            dest._shearModulus = _shearModulus;
            dest._poissonsRatio = _poissonsRatio;
        }

        //----------------------------------------------------------------------------

        /// <summary>
        /// Implement ICloneable
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // The constructor runs restoreDefaults and the base constructor, which calls
            // OnGSICommandNoView when a strength object is set and adds one more handler to the
            // shared Units. The inherited CopyTo is then used to bring over this object's values.
            CamClayStiffness ret = new CamClayStiffness(this.PropertyUnits, this.ghbStrength);
            base.CopyTo(ret);
            return ret;
        }
        #endregion
    }

}
