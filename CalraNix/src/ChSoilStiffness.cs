/*
 * Holds five stiffness parameters (GRef, NG, KRef, MK and a reference pressure) and exposes each
 * one as an editable, serialized property. The constructor passes units and strength to
 * MaterialStiffness, and then restoreDefaults sets all five through their properties. toXML and
 * fromXML let the base handle the unloading fields before the local keys, and buildTree always
 * lists the same five nodes. Clone rebuilds the object through the constructor before copying, so
 * clones share units and the strength object with the source.
 */
using System;
using System.Collections.Generic;
using DorraRa;
using LORRAVIA;
namespace CalraNix
{
    public class ChSoilStiffness : MaterialStiffness
    {
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="units"></param>
        public ChSoilStiffness(Units units, GeneralizedHoekBrownStrength ghb)
            : base(units,ghb)
        {
            // Runs after the base constructor has stored units and strength, so the defaults can
            // use the same units object.
            restoreDefaults(units);
        }

        /// <summary>
        /// Implementing Abstract Property Elastic Parameters
        /// </summary>
        public override double[] GetElasticProperties()
        {
            // Returns a new one-element array holding 0.0; none of the five fields is placed in
            // it.
            return new double[1];
        }

        /// <summary>
        /// Implementing Abstract Property Elastic Parameters
        /// </summary>
        public override double[] GetElasticUnloadingProperties()
        {
            // Same single-zero result as GetElasticProperties.
            return new double[1];
        }

        /// <summary>
        /// RestoreDefaults
        /// </summary>
        /// <param name="units"></param>
        public void restoreDefaults(Units units)
        {         
            // Every default is assigned through its property and so passes through SetHelper.
            // GRef, NG, KRef and MK are stored as given, with no unit conversion and no
            // UseLargeDefaults branch.
            GRef = 1000;
            NG = 0.5;
            KRef = 3000;
            MK = 0.5;
            // Only this value is unit-converted. The 100 goes through convert_pressure with second
            // argument 1, whereas CamClayStiffness uses 2 for its shear modulus.
            ReferencePressure = units.convert_pressure(100, 1);
        }
        #endregion

        #region ICloneableSupport Support
        
        //----------------------------------------------------------------------------
        protected override  void PropertyCopyTo( object destination )
        {
            // destination must be a ChSoilStiffness. Otherwise dest is null, and a
            // NullReferenceException is thrown in the base copy or on the first field write below.
            ChSoilStiffness dest = destination as ChSoilStiffness;

            base.PropertyCopyTo(dest);

            // Fields are copied directly, so no SetHelper call runs on the destination for these
            // five values.
            dest._gRef = _gRef;
            dest._nG = _nG;
            dest._kRef = _kRef;
            dest._mK = _mK;
            dest._referencePressure = _referencePressure;
        }

        //----------------------------------------------------------------------------

        /// <summary>
        /// Implement ICloneable
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // The new instance gets this object's units and the same strength object. Its defaults
            // from restoreDefaults are then overwritten through the inherited CopyTo.
            var ret = new ChSoilStiffness(this.PropertyUnits, this.ghbStrength);
            base.CopyTo(ret);
            return ret;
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
            base.toXML(xElement, xDoc);
            // Each key equals its property name, and fromXML reads back the same five keys.
            xElement.Item("GRef", _gRef);
            xElement.Item("NG", _nG);
            xElement.Item("KRef", _kRef);
            xElement.Item("MK", _mK);
            xElement.Item("ReferencePressure", _referencePressure);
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
            // Read order mirrors toXML. Each call passes the field's current value, which is the
            // restoreDefaults value on a freshly built object, and stores the result back.
            _gRef = xElement.Item("GRef", _gRef);
            _nG = xElement.Item("NG", _nG);
            _kRef = xElement.Item("KRef", _kRef);
            _mK = xElement.Item("MK", _mK);
            _referencePressure = xElement.Item("ReferencePressure", _referencePressure);
        }
        #endregion

        [DisplayProperty("G Ref", "[0,inf)", eProperty_DisplayDigits.NoDecimals, "GRef")]
        public double GRef
        {
            set { SetHelper(ref _gRef, value, "GRef"); }
            get { return _gRef; }
        }

        [DisplayProperty("n G", "[0,inf)", eProperty_DisplayDigits.NoDecimals, "NG")]
        public double NG
        {
            set { SetHelper(ref _nG, value, "NG"); }
            get { return _nG; }
        }

        [DisplayProperty("K Ref", "[0,inf)", eProperty_DisplayDigits.NoDecimals, "KRef")]
        public double KRef
        {
            set { SetHelper(ref _kRef, value, "KRef"); }
            get { return _kRef; }
        }

        [DisplayProperty("m K", "[0,inf)", eProperty_DisplayDigits.NoDecimals, "MK")]
        public double MK
        {
            set { SetHelper(ref _mK, value, "MK"); }
            get { return _mK; }
        }

        [DisplayProperty("Reference Pressure", "[0,inf)", eProperty_DisplayDigits.TripleFixedPoint, "ReferencePressure")]
        public double ReferencePressure
        {
            set { SetHelper(ref _referencePressure, value, "ReferencePressure"); }
            get { return _referencePressure; }
        }

        /// <summary>
        /// Implement buildTree
        /// </summary>
        /// <param name="ret"></param>
        public override RFCPropertyTree buildTree()
        {
            // The five nodes appear in this fixed order whatever the values are. Each string is a
            // property name of this class.
            RFCPropertyTree ret = new RFCPropertyTree(this);
            ret.AddNodeToRoot("GRef");
            ret.AddNodeToRoot("NG");
            ret.AddNodeToRoot("KRef");
            ret.AddNodeToRoot("MK");
            ret.AddNodeToRoot("ReferencePressure");
            return ret;
        }

        #region members


        /// <summary>
        /// These fields have no initializers; the constructor's restoreDefaults gives them their
        /// starting values.
        /// </summary>
        double _gRef;
        double _nG;
        double _kRef;
        double _mK;
        double _referencePressure;
        #endregion
    }

}
