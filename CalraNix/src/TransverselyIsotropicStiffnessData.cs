/*
 * Holds one transversely isotropic parameter set, a shear modulus, two Young's moduli, two
 * Poisson's ratios and the normal to the plane of isotropy, for either the loading or the
 * unloading side of a TransverselyIsotropicStiffness owner. Setters raise OnPropertyChanged only
 * when the value changes, while copying and XML reading assign the fields directly.
 * GetStiffnessData packs the values into an eight-element array and normalizes the stored normal
 * in place, so the normal kept in this object is unit length after the first call.
 */
using System;
using System.Collections.Generic;
using DorraRa;

using System.Windows.Media.Media3D;


using System.Xml.Linq;

namespace CalraNix
{
    /// <summary>
    /// The owner reference is not copied by PropertyCopyTo and is passed unchanged to clones.
    /// </summary>
    public class TransverselyIsotropicStiffnessData : StiffnessData, IRFCProperty
    {
        /// <summary>
        /// This is the transversely isotropic stiffness object this data class is associated with.
        /// </summary>
        TransverselyIsotropicStiffness _stiffness;

        //Transversely Isotropic Stiffness
        /// <summary>
        /// Shear Modulus G
        /// </summary>
        private double _shearModulus;
        [DisplayPropertyAttribute("Shear Modulus", "[0,inf)",3,  nameof(ShearModulus))]
        public double ShearModulus
        {
            get { return _shearModulus;  }
            set
            {
                // Exact comparison; any different value, of any sign, is stored and announced.
                if (_shearModulus != value)
                {
                    _shearModulus = value;
                    OnPropertyChanged(nameof(ShearModulus), true);
                }
            }
        }

        private Vector3D _normalToIsotropy;
        [DisplayPropertyAttribute("Normal to the Plane of Isotropy", nameof(NormalToIsotropy))]
        public Vector3D NormalToIsotropy
        {
            get
            {
                return _normalToIsotropy;
            }
            set
            {
                // Comparison is by component and the setter stores its own copy; setting (0, 2, 0)
                // after (0, 1, 0) counts as a change even though the direction is the same.
                if (_normalToIsotropy != value)
                {
                    _normalToIsotropy = value;
                    OnPropertyChanged(nameof(NormalToIsotropy), true);
                }
            }
        }

        /// <summary>
        /// Young's Modulus E1 and Ez
        /// </summary>
        private double _youngsModulusE1;
        [DisplayPropertyAttribute("Young's Modulus (E1 and Ez)", "[0,inf)", 3, nameof(YoungsModulusE1))]
        public double YoungsModulusE1
        {
            get { return _youngsModulusE1; }
            set
            {
                if (value != _youngsModulusE1)
                {
                    _youngsModulusE1 = value;
                    OnPropertyChanged(nameof(YoungsModulusE1), true);
                }
            }
        }

        private double _youngsModulusE2;
        [DisplayPropertyAttribute("Young's Modulus (E2)", "[0,inf)", 3, nameof(YoungsModulusE2))]
        public double YoungsModulusE2
        {
            get { return _youngsModulusE2; }
            set
            {
                if (value != _youngsModulusE2)
                {
                    _youngsModulusE2 = value;
                    OnPropertyChanged(nameof(YoungsModulusE2), true);
                }
            }
        }

        /// <summary>
        /// Poisson's Ratio v12
        /// </summary>
        private double _poissonsRatiov12;
        /// <summary>
        /// Both ratios show the range [0,inf), wider than the isotropic [0,0.5); neither setter
        /// applies a range.
        /// </summary>
        [DisplayPropertyAttribute("Poisson's Ratio (v12)", "[0,inf)", 0, nameof(PoissonsRatioV12))]
        public double PoissonsRatioV12
        {
            get { return _poissonsRatiov12; }
            set
            {
                if (_poissonsRatiov12 != value)
                {
                    _poissonsRatiov12 = value;
                    OnPropertyChanged(nameof(PoissonsRatioV12), true);
                }
            }
        }

        /// <summary>
        /// Poisson's Ratio v13
        /// </summary>
        private double _poissonsRatiov13;
        [DisplayPropertyAttribute("Poisson's Ratio (v13)", "[0,inf)", 0, nameof(PoissonsRatioV13))]
        public double PoissonsRatioV13
        {
            get { return _poissonsRatiov13; }
            set
            {
                if (_poissonsRatiov13 != value)
                {
                    _poissonsRatiov13 = value;
                    OnPropertyChanged(nameof(PoissonsRatioV13), true);
                }
            }
        }


        public DorraRa.Units PropertyUnits
        {
            // Units come from the owner; a null owner passed to the constructor makes this getter
            // throw.
            get { return (_stiffness as IRFCProperty).PropertyUnits; }
        }



        /// <summary>
        /// isunloading is kept by the base and read back through _isUnloading in Clone.
        /// </summary>
        public TransverselyIsotropicStiffnessData(TransverselyIsotropicStiffness stiff, bool isunloading): base(isunloading)
        {
            _stiffness = stiff;
        }

        /// <summary>
        /// Copies the property to an existing object
        /// </summary>
        /// <param name="destination"></param>
        protected override void PropertyCopyTo(Object destination)
        {
            ((destination as TransverselyIsotropicStiffnessData))._shearModulus = _shearModulus;
            ((destination as TransverselyIsotropicStiffnessData))._normalToIsotropy = _normalToIsotropy;
            ((destination as TransverselyIsotropicStiffnessData))._poissonsRatiov12 = _poissonsRatiov12;
            ((destination as TransverselyIsotropicStiffnessData))._poissonsRatiov13 = _poissonsRatiov13;
            ((destination as TransverselyIsotropicStiffnessData))._youngsModulusE1 = _youngsModulusE1;
            ((destination as TransverselyIsotropicStiffnessData))._youngsModulusE2 = _youngsModulusE2;
        }

        public override Object Clone()
        {
            // The clone keeps the same owner and side flag; base.CopyTo brings the values over.
            TransverselyIsotropicStiffnessData copiedObj = new TransverselyIsotropicStiffnessData(_stiffness, _isUnloading);
            base.CopyTo(copiedObj);
            return copiedObj;
        }

        /// <summary>
        /// A file without the normal's components keeps the current normal.
        /// </summary>
        public override void fromXML(LORRAVIA.XObjectElement xElement, LORRAVIA.XDocumentWithMetadata xDoc)
        {
            // Fields are assigned directly, so reading raises no change notifications; each read
            // passes the current value as its default.
            _shearModulus = xElement.Item("ShearModulus",_shearModulus);
            _poissonsRatiov12 = xElement.Item("PoissonsRatioV12", _poissonsRatiov12);
            _poissonsRatiov13 = xElement.Item("PoissonsRatioV13", _poissonsRatiov13);
            _youngsModulusE1 = xElement.Item("YoungsModulusE1", _youngsModulusE1);
            _youngsModulusE2 = xElement.Item("YoungsModulusE2", _youngsModulusE2);
            // Each component falls back separately, so a file with only NormalToIsotropyY replaces
            // Y and keeps the current X and Z.
            _normalToIsotropy = new Vector3D(xElement.Item("NormalToIsotropyX", _normalToIsotropy.X), xElement.Item("NormalToIsotropyY", _normalToIsotropy.Y), xElement.Item("NormalToIsotropyZ", _normalToIsotropy.Z));
        }

        /// <summary>
        /// The five scalars, then the normal as its X, Y and Z components.
        /// </summary>
        public override LORRAVIA.XObjectElement toXML(LORRAVIA.XObjectElement xStiffness, LORRAVIA.XDocumentWithMetadata xDoc)
        {
            // The normal is written as currently stored, which is unit length once
            // GetStiffnessData has run.
            xStiffness.Item("ShearModulus", _shearModulus);
            xStiffness.Item("PoissonsRatioV12", _poissonsRatiov12);
            xStiffness.Item("PoissonsRatioV13", _poissonsRatiov13);
            xStiffness.Item("YoungsModulusE1", _youngsModulusE1);
            xStiffness.Item("YoungsModulusE2", _youngsModulusE2);
            xStiffness.Item("NormalToIsotropyX", _normalToIsotropy.X);
            xStiffness.Item("NormalToIsotropyY", _normalToIsotropy.Y);
            xStiffness.Item("NormalToIsotropyZ", _normalToIsotropy.Z);

            return xStiffness;
        }

        public DorraRa.RFCPropertyTree buildTree()
        {
            DorraRa.RFCPropertyTree ctree = new DorraRa.RFCPropertyTree(this as DorraRa.IRFCProperty);
            //shear modulus G
            ctree.AddNodeToRoot("ShearModulus");
            // All six fields are always shown; nothing here depends on a switch.
            ctree.AddNodeToRoot("NormalToIsotropy");
            //poisson's ratio v12
            ctree.AddNodeToRoot("PoissonsRatioV12");
            //poisson's ratio v13
            ctree.AddNodeToRoot("PoissonsRatioV13");
            //young's Modulus E1 and Ez
            ctree.AddNodeToRoot("YoungsModulusE1");
            //young's modulus E2
            ctree.AddNodeToRoot("YoungsModulusE2");
            
            return ctree;
        }

        /// <summary>
        /// Gets the data describing the elastic properties of the transversely isotropic stiffness the way the stiffness functions expect them.
        /// Format is {e1, e2, v12, v13, G, normal X, normal Y, normal Z}, with the normal to the plane of isotropy normalized.
        /// </summary>
        public override double[] GetStiffnessData()
        {
            // The order differs from the XML order: moduli first, then ratios, then G, then the
            // normal.
            double[] data = new double[8];
            //seach order
            data[0] = _youngsModulusE1;
            data[1] = _youngsModulusE2;
            data[2] = _poissonsRatiov12;
            data[3] = _poissonsRatiov13;
            data[4] = _shearModulus;

            data[5] = 0;
            data[6] = 0;
            data[7] = 0;

            // Normalize acts on the field itself, not a copy, so the stored normal changes without
            // OnPropertyChanged; a stored (0, 2, 0) becomes (0, 1, 0) and the array gets 0, 1, 0,
            // while the default (0, 1, 0) is unchanged.
            _normalToIsotropy.Normalize();
            data[5] = _normalToIsotropy.X;
            data[6] = _normalToIsotropy.Y;
            data[7] = _normalToIsotropy.Z;
            
            return data;
        }

    }
}
