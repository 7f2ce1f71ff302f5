/*
 * Holds one isotropic parameter set, Poisson's ratio, Young's modulus and an optional residual
 * modulus, for either the loading or the unloading side of an IsotropicStiffness owner. Each
 * setter raises OnPropertyChanged only when the new value differs, so assigning an equal value is
 * silent. XML reading and the field copies write the backing fields directly and so raise no
 * notifications from this class. GetStiffnessData packs the values into a two- or three-element
 * array according to the residual switch, and buildTree shows the residual field only while that
 * switch is on.
 */
using System;
using System.Collections.Generic;
using DorraRa;

using System.Windows.Media.Media3D;

namespace CalraNix
{
    public class IsotropicStiffnessData : StiffnessData, IRFCProperty
    {
        /// <summary>
        /// This is the isotropic stiffness object this data class is associated with.
        /// </summary>
        IsotropicStiffness _stifness;

        //Isotropic Stiffness
        /// <summary>
        /// Poisson's Ratio
        /// </summary>
        private double _poissonsRatio;
        /// <summary>
        /// The range text differs here, [0,0.5) against [0,inf) for the moduli; the setter itself
        /// accepts any value.
        /// </summary>
        [DisplayPropertyAttribute("Poisson's Ratio", "[0,0.5)", 0, nameof(PoissonsRatio))]
        public double PoissonsRatio
        {
            get { return _poissonsRatio; }
            set
            {
                // Exact double comparison: NaN never equals itself, so assigning NaN again raises
                // a notification each time.
                if (_poissonsRatio != value)
                {
                    _poissonsRatio = value;
                    OnPropertyChanged(nameof(PoissonsRatio), true);
                }
            }
        }

        /// <summary>
        /// Young's Modulus
        /// </summary>
        private double _youngsModulus;
        [DisplayPropertyAttribute("Young's Modulus", "[0,inf)", 3, nameof(YoungsModulus))]
        public double YoungsModulus
        {
            get { return _youngsModulus; }
            set
            {
                if (_youngsModulus != value)
                {
                    _youngsModulus = value;
                    OnPropertyChanged(nameof(YoungsModulus), true);
                }
            }
        }

        /// <summary>
        /// Use Young's Modulus residual.
        /// </summary>
        private bool _usesYoungsModulusResidual;
        /// <summary>
        /// Use Young's Modulus residual
        /// </summary>
        [DisplayPropertyAttribute("Use Residual Young's Modulus", nameof(UsesYoungsModulusResidual))]
        [ResettingPropertyAttribute]
        public bool UsesYoungsModulusResidual
        {
            get { return _usesYoungsModulusResidual; }
            set
            {
                if (_usesYoungsModulusResidual != value)
                { 
                    _usesYoungsModulusResidual = value;

                    OnPropertyChanged(nameof(UsesYoungsModulusResidual), true);
                }
            }
        }

        /// <summary>
        /// Residual Young's Modulus
        /// </summary>
        private double _youngsModulusResidual;
        [DisplayPropertyAttribute("Residual Young's Modulus", "[0,inf)", 3, nameof(YoungsModulusResidual))]
        public double YoungsModulusResidual
        {
            get
            {
                return _youngsModulusResidual;
            }
            set
            {
                // As with the other setters, equal values are ignored; the residual is stored even
                // while UsesYoungsModulusResidual is off and is then just not packed or shown.
                if (value != _youngsModulusResidual)
                {
                    _youngsModulusResidual = value;
                    //method the base class calls which triggers the recalc query
                    OnPropertyChanged(nameof(YoungsModulusResidual), true);
                }
            }
        }

        public DorraRa.Units PropertyUnits
        {
            // Units come from the owning IsotropicStiffness, so the owner passed to the
            // constructor must not be null.
            get { return (_stifness as IRFCProperty).PropertyUnits; }
        }

        /// <summary>
        /// isunloading is kept by the base and read back as _isUnloading when cloning.
        /// </summary>
        public IsotropicStiffnessData(IsotropicStiffness stiff, bool isunloading) : base(isunloading)
        {
            _stifness = stiff;
        }


        protected override void PropertyCopyTo(Object destination)
        {
            // The owner reference is not among the copied fields, so the destination keeps its own
            // owner.
            base.PropertyCopyTo(destination);
            (destination as IsotropicStiffnessData)._poissonsRatio = _poissonsRatio;
            (destination as IsotropicStiffnessData)._youngsModulus = _youngsModulus;
            (destination as IsotropicStiffnessData)._usesYoungsModulusResidual = _usesYoungsModulusResidual;
            (destination as IsotropicStiffnessData)._youngsModulusResidual = _youngsModulusResidual;
        }

        public override Object Clone()
        {
            // The clone keeps the same owner and side flag, then base.CopyTo brings the values
            // over.
            IsotropicStiffnessData copiedObj = new IsotropicStiffnessData(_stifness, _isUnloading);
            base.CopyTo(copiedObj);
            return copiedObj;
        }


        public override void fromXML(LORRAVIA.XObjectElement xElement, LORRAVIA.XDocumentWithMetadata xDoc)
        {
            // Each read passes the current value as its default, and the fields are set directly,
            // so loading a file raises no OnPropertyChanged.
            _poissonsRatio = xElement.Item("PoissonsRatio", PoissonsRatio);
            _youngsModulus = xElement.Item("YoungsModulus", YoungsModulus);
            _usesYoungsModulusResidual = xElement.Item("UsesYoungsModulusResidual", UsesYoungsModulusResidual);
            _youngsModulusResidual = xElement.Item("YoungsModulusResidual", YoungsModulusResidual);
        }

        public override LORRAVIA.XObjectElement toXML(LORRAVIA.XObjectElement xStiffness, LORRAVIA.XDocumentWithMetadata xDoc)
        {
            // These element names must match the ones fromXML reads; the residual is written even
            // when its switch is off.
            xStiffness.Item("PoissonsRatio",PoissonsRatio);
            xStiffness.Item("YoungsModulus",YoungsModulus);
            xStiffness.Item("UsesYoungsModulusResidual", UsesYoungsModulusResidual);
            xStiffness.Item("YoungsModulusResidual", YoungsModulusResidual);
            return xStiffness;
        }

        public RFCPropertyTree buildTree()
        {
            DorraRa.RFCPropertyTree ctree = new DorraRa.RFCPropertyTree(this as IRFCProperty);
           
            //poisson's ratio (no dependencies)
            ctree.AddNodeToRoot("PoissonsRatio");
            //young's Modulus (no dependencies)
            ctree.AddNodeToRoot("YoungsModulus");
          
            ctree.AddNodeToRoot("UsesYoungsModulusResidual");
           
            // The residual field is shown only while its switch is on; its stored value is kept
            // while hidden.
            if (UsesYoungsModulusResidual == true)
            {
                ctree.AddNodeToRoot("YoungsModulusResidual");
            }
            return ctree;
        }

        /// <summary>
        /// Gets the data describing the elastic properties of the isotropic stiffness the way the stiffness functions expect them.
        /// Format is {poisson's ratio, young's modulus} or, with a residual modulus, {poisson's ratio, young's modulus, residual young's modulus}
        /// </summary>
        public override double[] GetStiffnessData()
        {
            // Example: ν 0.3 and E 20000 give {0.3, 20000}; turning the residual on with a
            // residual of 5000 gives {0.3, 20000, 5000}.
            if (UsesYoungsModulusResidual == false)
            { //regular plot
                double[] data = new double[2];
                data[0] = PoissonsRatio;
                data[1] = YoungsModulus;
                
                return data;
            }
            else
            { //residual plot
                double[] data = new double[3];
                data[0] = PoissonsRatio;
                data[1] = YoungsModulus;
                data[2] = YoungsModulusResidual;
                
                return data;
            }
        }

    }
}
