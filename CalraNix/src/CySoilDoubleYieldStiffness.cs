/*
 * Holds five stiffness parameters (KRefIso, MK, RK, a reference pressure and Poisson's ratio) and
 * exposes each as an editable, serialized property. The constructor passes units and strength to
 * MaterialStiffness, and then restoreDefaults sets all five through their properties.
 * Serialization writes and reads the base's unloading keys before the five local keys under names
 * equal to the property names. buildTree always lists all five in a fixed order. Clone rebuilds
 * through the constructor before copying, so the clone shares units and the strength object with
 * its source.
 */
using System;
using System.Collections.Generic;
using DorraRa;
using LORRAVIA;
namespace CalraNix
{
    public class CySoilDoubleYieldStiffness : MaterialStiffness
    {
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="units"></param>
        public CySoilDoubleYieldStiffness(Units units, GeneralizedHoekBrownStrength ghb)
            : base(units , ghb)
        {
            // The base constructor has already stored the units, so the defaults can convert with
            // the same object.
            restoreDefaults(units);
        }
        
        /// <summary>
        /// Implementing Abstract Property Elastic Parameters
        /// </summary>
        public override double[] GetElasticProperties()
        {
            // Returns a new one-element array holding 0.0; none of the stored parameters is placed
            // in it.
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
            // Only the reference pressure is converted for the unit system. KRefIso 10000, MK 0.5,
            // RK 1 and Poisson's ratio 0.3 are stored as given, and there is no UseLargeDefaults
            // branch.
            KRefIso = 10000;
            MK = 0.5;
            RK = 1;
            // 100 is converted with second argument 1, the same call ChSoilStiffness uses for its
            // reference pressure.
            ReferencePressure = units.convert_pressure(100, 1);
            PoissonsRatio = 0.3;
        }
        #endregion

        #region ICloneableSupport Support
        
        //----------------------------------------------------------------------------
        protected override  void PropertyCopyTo( object destination )
        {
            // base receives destination rather than dest, but both are the same reference. If the
            // destination is not a CySoilDoubleYieldStiffness, dest is null and the field copies
            // below throw.
            var dest = destination as CySoilDoubleYieldStiffness;
            base.PropertyCopyTo(destination);

            // Direct field copies, so the destination's SetHelper is not called for these five
            // values.
            dest._kRefIso = _kRefIso;            
            dest._mK = _mK;
            dest._rK = _rK;
            dest._referencePressure = _referencePressure;
            dest._poissonsRatio = _poissonsRatio;
        }

        //----------------------------------------------------------------------------

        /// <summary>
        /// Implement ICloneable
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // The new instance starts from restoreDefaults with this object's units and the same
            // strength object. The inherited CopyTo then brings over the current values.
            var ret = new CySoilDoubleYieldStiffness(this.PropertyUnits, this.ghbStrength);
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
            // Keys equal the property names, and fromXML reads the same five keys in the same
            // order.
            xElement.Item("KRefIso", _kRefIso);
            xElement.Item("MK", _mK);
            xElement.Item("RK", _rK);
            xElement.Item("ReferencePressure", _referencePressure);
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
            // Each read passes the field's current value and stores the result back into the
            // field.
            _kRefIso = xElement.Item("KRefIso", _kRefIso);
            _mK = xElement.Item("MK", _mK);
            _rK = xElement.Item("RK", _rK);
            _referencePressure = xElement.Item("ReferencePressure", _referencePressure);
            _poissonsRatio = xElement.Item("PoissonsRatio", _poissonsRatio);
        }
        #endregion

        [DisplayProperty("K Ref iso", "[0,inf)", eProperty_DisplayDigits.NoDecimals, "KRefIso")]
        public double KRefIso
        {
            set { SetHelper(ref _kRefIso, value, "KRefIso"); }
            get { return _kRefIso; }
        }

        /// <summary>
        /// MK is shown with three decimals here, whereas ChSoilStiffness shows its MK with none.
        /// </summary>
        [DisplayProperty("m K", "[0,inf)", eProperty_DisplayDigits.TripleFixedPoint, "MK")]
        public double MK
        {
            set { SetHelper(ref _mK, value, "MK"); }
            get { return _mK; }
        }

        /// <summary>
        /// Displayed with no decimals; the default written by restoreDefaults is 1.
        /// </summary>
        [DisplayProperty("R K", "[0,inf)", eProperty_DisplayDigits.NoDecimals, "RK")]
        public double RK
        {
            set { SetHelper(ref _rK, value, "RK"); }
            get { return _rK; }
        }

        [DisplayProperty("Reference Pressure", "[0,inf)", eProperty_DisplayDigits.TripleFixedPoint, "ReferencePressure")]
        public double ReferencePressure
        {
            set { SetHelper(ref _referencePressure, value, "ReferencePressure"); }
            get { return _referencePressure; }
        }

        /// <summary>
        /// As in CamClayStiffness, Poisson's ratio is shown with three decimals.
        /// </summary>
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
            // All five nodes are always present, in this order, whatever the values are.
            RFCPropertyTree ret = new RFCPropertyTree(this);
            ret.AddNodeToRoot("KRefIso");
            ret.AddNodeToRoot("MK");
            ret.AddNodeToRoot("RK");
            ret.AddNodeToRoot("ReferencePressure");
            ret.AddNodeToRoot("PoissonsRatio");
            return ret;
        }

        #region members


        /// <summary>
        /// These fields have no initializers; restoreDefaults in the constructor supplies every
        /// starting value.
        /// </summary>
        double _kRefIso;
        double _mK;
        double _rK;
        double _referencePressure;
        double _poissonsRatio;    
        #endregion
    }

}
