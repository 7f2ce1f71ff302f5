/*
 * Holds Hoek-Brown strength inputs: intact compressive strength, peak and residual mb and s
 * parameters, a dilation parameter and a flag that ties residual values to peak ones. The flag
 * works lazily: while it is set, each read of a residual getter copies the peak field into the
 * residual field, so GetPlasticProperties and any other reader of those getters sees mirrored
 * values. buildTree shows residual inputs only for plastic materials and locks them while the flag
 * is on. toXML and fromXML share one private routine that passes every field through xElement.Item
 * under the same keys.
 */
using LORRAVIA;
using DorraRa;
using System;

namespace CalraNix
{
    public class HoekBrownStrength : MaterialStrength, IRFCProperty
    {
        /// <summary>
        /// The residual fields keep a value of their own only while SetResidualToPeak is false;
        /// otherwise the getters overwrite them with the peak values on each read.
        /// </summary>
        private double _intactCompressiveStrength, _mbParameter, _sParameter, _dilationParameter, _mbParameterResidual, _sParameterResidual;
        /// <summary>
        /// Starts true, so a new object reports residual mb and s equal to the peak values.
        /// </summary>
        private bool _SetResToPeak = true;

        // Constructor ------------ //
        public HoekBrownStrength(Units units) : base(units)
        {
            // The default compressive strength is 100 MPa converted into the supplied unit system;
            // the mb, s and dilation defaults are unit-free numbers.
            _intactCompressiveStrength = units.convert_from_MPA(units.Unit_System, 100);
            _mbParameter = 1;
            _sParameter = 0.001;
            _mbParameterResidual = 1;
            _sParameterResidual = 0.001;
            _dilationParameter = 0;
        }

        #region Peak Parameters
        [DisplayPropertyAttribute("Compressive Strength", "(0,inf)", 3, "IntactCompressiveStrength")]
        public double IntactCompressiveStrength
        {
            get { return _intactCompressiveStrength; }
            set
            {
                // Raises OnPropertyChanged only when the value really changes, so assigning the
                // same number again is silent; the mb, s, dilation and both residual setters
                // follow the same pattern.
                if (_intactCompressiveStrength != value)
                {
                    _intactCompressiveStrength = value;
                    OnPropertyChanged("IntactCompressiveStrength");
                }
            }
        }
        [DisplayPropertyAttribute("Set Residual to Peak","SetResidualToPeak")]
        [ResettingPropertyAttribute]
        public bool SetResidualToPeak
        {
            get => _SetResToPeak;
            set => SetHelper(ref _SetResToPeak, value);
        }
        [DisplayPropertyAttribute("mb Parameter", "[0,inf)", 0, "MbParameter"), ResettingPropertyAttribute]
        public double MbParameter
        {
            get { return _mbParameter; }
            set
            {
                if (_mbParameter != value)
                {
                    _mbParameter = value;
                    OnPropertyChanged("MbParameter");
                }
            }
        }
        [DisplayPropertyAttribute("s Parameter", "[0,inf)", 0, "SParameter"), ResettingPropertyAttribute]
        public double SParameter
        {
            get { return _sParameter; }
            set
            {
                if (_sParameter != value)
                {
                    _sParameter = value;
                    OnPropertyChanged("SParameter");
                }
            }
        }
        /// <summary>
        /// The upper bound in the range string names MbParameterResidual; the setter does not
        /// compare against it.
        /// </summary>
        [DisplayPropertyAttribute("Dilation Parameter", "[0,MbParameterResidual]", 0, "DilationParameter")]
        public double DilationParameter
        {
            get
            {
                return _dilationParameter;
            }
            set
            {
                if(value != _dilationParameter)
                {
                    _dilationParameter = value;
                    OnPropertyChanged("DilationParameter");
                }
            }
        }
        #endregion

        #region Residual Parameters
        [DisplayPropertyAttribute("Residual mb Parameter", "[0,inf)", 0, "MbParameterResidual")]
        public double MbParameterResidual
        {
            get
            {
                // The getter has a side effect: with the flag set, reading copies the peak into
                // the stored residual. Example: with MbParameter 2 and the flag true, a read sets
                // _mbParameterResidual to 2 and returns 2; if the flag is then cleared, the
                // residual stays 2 instead of its earlier value.
                if (SetResidualToPeak) { _mbParameterResidual = _mbParameter; }
                return _mbParameterResidual;
            }
            set
            {
                if(value != _mbParameterResidual)
                {
                    _mbParameterResidual = value;
                    OnPropertyChanged("MbParameterResidual");
                }
            }
        }
        [DisplayPropertyAttribute("Residual s Parameter", "[0,inf)", 0, "SParameterResidual")]
        public double SParameterResidual
        {
            get
            {
                // Same mirroring as MbParameterResidual, using _sParameter; with s at 0.004 and
                // the flag on, a read stores and returns 0.004.
                if (SetResidualToPeak) { _sParameterResidual = _sParameter; }
                return _sParameterResidual;
            }
            set
            {
                if(value != _sParameterResidual)
                {
                    _sParameterResidual = value;
                    OnPropertyChanged("SParameterResidual");
                }
            }
        }
        #endregion

        public override double[] GetPlasticProperties()
        {
            // Positions are fixed and read through the getters, so entries 4 and 5 equal the peak
            // mb and s while SetResidualToPeak is true. Entries 3 and 6 are always 0.5 and the
            // last three are always 0. With the defaults this gives the converted strength
            // followed by 1, 0.001, 0.5, 1, 0.001, 0.5, 0, 0, 0, 0.
            return new double[] { IntactCompressiveStrength, MbParameter, SParameter, 0.5, MbParameterResidual, SParameterResidual, 0.5, DilationParameter, 0, 0, 0 };
        }

        protected override void PropertyCopyTo(object destination)
        {
            HoekBrownStrength destObject = destination as HoekBrownStrength;
            // The base class copies its own state first; the assignments below go through the
            // public setters, so the destination raises change notifications only for values that
            // differ.
            base.PropertyCopyTo(destObject);
            destObject.IntactCompressiveStrength = _intactCompressiveStrength;
            destObject.MbParameter = _mbParameter;
            destObject.SParameter = _sParameter;
            // The flag is copied before the raw residual fields; if it is true, the destination's
            // residual getters report its peak values whatever residuals were copied.
            destObject.SetResidualToPeak = _SetResToPeak;
            destObject.MbParameterResidual = _mbParameterResidual;
            destObject.SParameterResidual = _sParameterResidual;
            destObject.DilationParameter = _dilationParameter;
        }

        public override object Clone()
        {
            // The clone is built with the same units, so its defaults match before CopyTo
            // overwrites them.
            HoekBrownStrength destObject = new HoekBrownStrength(this.PropertyUnits);
            this.CopyTo(destObject);
            return destObject;
        }

        public override RFCPropertyTree buildTree()
        {
            RFCPropertyTree tree = new RFCPropertyTree(this);
            // IsPlastic comes first because its value decides whether the residual group exists at
            // all.
            tree.AddNodeToRoot("IsPlastic");
            int peak = tree.AddNodeToRoot("Peak Strength");
            tree.AddNodeAsChild(peak, "IntactCompressiveStrength");
            tree.AddNodeAsChild(peak, "MbParameter");
            tree.AddNodeAsChild(peak, "SParameter");
            // Elastic materials stop here: the flag, the residual group and the dilation parameter
            // stay out of the tree and the locker is left unchanged.
            if (IsPlastic == MaterialTypes.Plastic)
            {
                tree.AddNodeAsChild(peak, "SetResidualToPeak");
                int residual = tree.AddNodeToRoot("Residual Strength");
                // Locks change only as a side effect of building the tree, so they reflect
                // SetResidualToPeak as of the latest buildTree call.
                if (SetResidualToPeak)
                {
                    Locker.AddLock("MbParameterResidual", PropertyLocker.eLockReason.GENERIC); Locker.AddLock("SParameterResidual", PropertyLocker.eLockReason.GENERIC);
                }
                else
                {
                    Locker.RemoveLock("MbParameterResidual");
                    Locker.RemoveLock("SParameterResidual");
                }
                tree.AddNodeAsChild(residual, "MbParameterResidual");
                tree.AddNodeAsChild(residual, "SParameterResidual");
                // The dilation parameter sits in the residual group, next to MbParameterResidual,
                // which its range string refers to.
                tree.AddNodeAsChild(residual, "DilationParameter");
            }
            return tree;
        }

        public override void fromXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            base.fromXML(xElement, xDoc);
            // Only the shared routine runs after the base, so reading and writing use the same
            // keys in the same order.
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
        /// replaced by what Item returns. The flag comes first and the raw residual fields are used
        /// rather than the getters, so the residuals stored are whatever the fields hold, which may
        /// be mirrored peak values if the getters were read earlier.
        /// </summary>
        private XObjectElement CovertToFromXML(XObjectElement xElement, XDocumentWithMetadata xDoc)
        {
            _SetResToPeak = xElement.Item("SetResidualToPeak", _SetResToPeak);
            _intactCompressiveStrength = xElement.Item("IntactCompressiveStrength", _intactCompressiveStrength);
            _mbParameter = xElement.Item("MbParameter", _mbParameter);
            _sParameter = xElement.Item("SParameter", _sParameter);
            _mbParameterResidual = xElement.Item("MbParameterResidual", _mbParameterResidual);
            _sParameterResidual = xElement.Item("SParameterResidual", _sParameterResidual);
            _dilationParameter = xElement.Item("DilationParameter", _dilationParameter);
            return xElement;
        }
    }
}
