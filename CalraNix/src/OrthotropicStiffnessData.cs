/*
 * Holds one orthotropic parameter set, three Young's moduli, three shear moduli, three Poisson's
 * ratios and two direction vectors, for either the loading or the unloading side of an
 * OrthotropicStiffness owner. Setters notify through OnPropertyChanged only on a real change,
 * while copying and XML reading assign the backing fields directly. Directions are stored as given
 * and are normalized only on local copies inside GetStiffnessData, which also derives the second
 * ratio of each pair and the third direction as a cross product. Everything is written to XML as
 * scalars, each direction as three components.
 */
using System;
using System.Collections.Generic;
using DorraRa;

using System.Windows.Media.Media3D;


using System.Xml.Linq;

namespace CalraNix
{
    /// <summary>
    /// Properties are declared grouped by axis (G12, E1, Direction1, v12, then the 13 and 23 sets),
    /// the same order buildTree adds them in.
    /// </summary>
    public class OrthotropicStiffnessData : StiffnessData, IRFCProperty
    {
        /// <summary>
        /// This is the orthotropic stiffness object this data class is associated with.
        /// </summary>
        OrthotropicStiffness _stifness;

        //Orthotropic Stiffness
        private double _shearmodulusG12;
        [DisplayPropertyAttribute("Shear Modulus G12", "[0,inf)", 3, nameof(ShearModulusG12))]
        public double ShearModulusG12
        {
            get { return _shearmodulusG12; }
            set
            {
                // Exact comparison; any different value, including a negative one, is stored and
                // announced, since the setter does not apply the displayed range.
                if (_shearmodulusG12 != value)
                {
                    _shearmodulusG12 = value;
                    OnPropertyChanged(nameof(ShearModulusG12), true);
                }
            }
        }

        private double _e1;
        [DisplayPropertyAttribute("E1", "[0,inf)", 3, nameof(E1))]
        public double E1
        {
            get { return _e1; }
            set
            {
                if (_e1 != value)
                {
                    _e1 = value;
                    OnPropertyChanged(nameof(E1), true);
                }
            }
        }

        private Vector3D _direction1;
        [DisplayPropertyAttribute("Direction 1", nameof(Direction1))]
        public Vector3D Direction1
        {
            get
            {
                return _direction1;
            }
            set
            {
                // Vector3D is a value type, so equality compares all three components and the
                // stored value is a copy independent of the caller's variable.
                if (_direction1 != value)
                {
                    _direction1 = value;
                    OnPropertyChanged(nameof(Direction1), true);
                }
            }
        }

        private double _v12;
        /// <summary>
        /// The Poisson's ratio fields show the range [0,inf) here, unlike the [0,0.5) of the
        /// isotropic ratio.
        /// </summary>
        [DisplayPropertyAttribute("v12", "[0,inf)", 0, nameof(V12))]
        public double V12
        {
            get { return _v12; }
            set
            {
                if (value != _v12)
                {
                    _v12 = value;
                    OnPropertyChanged(nameof(V12), true);
                }
            }
        }

        private double _shearmodulusG13;
        [DisplayPropertyAttribute("Shear Modulus G13", "[0,inf)", 3, nameof(ShearModulusG13))]
        public double ShearModulusG13
        {
            get { return _shearmodulusG13; }
            set
            {
                if (_shearmodulusG13 != value)
                {
                    _shearmodulusG13 = value;
                    OnPropertyChanged(nameof(ShearModulusG13), true);
                }
            }
        }

        private double _e2;
        [DisplayPropertyAttribute("E2", "[0,inf)", 3, nameof(E2))]
        public double E2
        {
            get { return _e2; }
            set
            {
                if (_e2 != value)
                {
                    _e2 = value;
                    OnPropertyChanged(nameof(E2), true);
                }
            }
        }

        private Vector3D _direction2;
        [DisplayPropertyAttribute("Direction 2", nameof(Direction2))]
        public Vector3D Direction2
        {
            get
            {
                return _direction2;
            }
            set
            {
                if (_direction2 != value)
                {
                    _direction2 = value;
                    OnPropertyChanged(nameof(Direction2), true);
                }
            }
        }

        private double _v13;
        [DisplayPropertyAttribute("v13", "[0,inf)", 0, nameof(V13))]
        public double V13
        {
            get { return _v13; }
            set
            {
                if (value != _v13)
                {
                    _v13 = value;
                    OnPropertyChanged(nameof(V13), true);
                }
            }
        }

        private double _shearmodulusG23;
        [DisplayPropertyAttribute("Shear Modulus G23", "[0,inf)", 3, nameof(ShearModulusG23))]
        public double ShearModulusG23
        {
            get { return _shearmodulusG23; }
            set
            {
                if (_shearmodulusG23 != value)
                {
                    _shearmodulusG23 = value;
                    OnPropertyChanged(nameof(ShearModulusG23), true);
                }
            }
        }

        private double _e3;
        [DisplayPropertyAttribute("E3", "[0,inf)", 3, nameof(E3))]
        public double E3
        {
            get { return _e3; }
            set
            {
                if (_e3 != value)
                {
                    _e3 = value;
                    OnPropertyChanged(nameof(E3), true);
                }
            }
        }


        private double _v23;
        [DisplayPropertyAttribute("v23", "[0,inf)", 0, nameof(V23))]
        public double V23
        {
            get { return _v23; }
            set
            {
                if (value != _v23)
                {
                    _v23 = value;
                    OnPropertyChanged(nameof(V23), true);
                }
            }
        }


        public DorraRa.Units PropertyUnits
        {
            // Units come from the owning OrthotropicStiffness; the owner passed to the constructor
            // must not be null.
            get { return (_stifness as IRFCProperty).PropertyUnits; }
        }



        public OrthotropicStiffnessData(OrthotropicStiffness stiff, bool isunloading) : base(isunloading)
        {
            // The owner is used only for PropertyUnits and to pass on in Clone.
            _stifness = stiff;
        }

        /// <summary>
        /// Copies the property to an existing object
        /// </summary>
        /// <param name="destination"></param>
        protected override void PropertyCopyTo(Object destination)
        {
            (destination as OrthotropicStiffnessData)._shearmodulusG12 = _shearmodulusG12;
            (destination as OrthotropicStiffnessData)._shearmodulusG13 = _shearmodulusG13;
            (destination as OrthotropicStiffnessData)._shearmodulusG23 = _shearmodulusG23;

            (destination as OrthotropicStiffnessData)._e1 = _e1;
            (destination as OrthotropicStiffnessData)._e2 = _e2;
            (destination as OrthotropicStiffnessData)._e3 = _e3;

            (destination as OrthotropicStiffnessData)._v12 = _v12;
            (destination as OrthotropicStiffnessData)._v13 = _v13;
            (destination as OrthotropicStiffnessData)._v23 = _v23;

            (destination as OrthotropicStiffnessData)._direction1 = _direction1;
            (destination as OrthotropicStiffnessData)._direction2 = _direction2;
        }

        public override Object Clone()
        {
            // Same owner and side flag, then base.CopyTo brings this object's values over.
            OrthotropicStiffnessData copiedObj = new OrthotropicStiffnessData(_stifness, _isUnloading);
            base.CopyTo(copiedObj);
            return copiedObj;
        }

        /// <summary>
        /// Each call passes the current value as the fallback for a missing element, so a file
        /// without direction components keeps the current directions.
        /// </summary>
        public override void fromXML(LORRAVIA.XObjectElement xElement, LORRAVIA.XDocumentWithMetadata xDoc)
        {
            // Assignments go to the fields, so reading a file raises no change notifications.
            _shearmodulusG12 = xElement.Item("ShearModulusG12",_shearmodulusG12);
            _shearmodulusG13 = xElement.Item("ShearModulusG13", _shearmodulusG13);
            _shearmodulusG23 = xElement.Item("ShearModulusG23", _shearmodulusG23);

            _e1 = xElement.Item("E1", _e1);
            _e2 = xElement.Item("E2", _e2);
            _e3 = xElement.Item("E3", _e3);

            // The Poisson's ratio elements use the lower-case names v12, v13 and v23, as toXML
            // writes them.
            _v12 = xElement.Item("v12", _v12);
            _v13 = xElement.Item("v13", _v13);
            _v23 = xElement.Item("v23", _v23);

            // Each component falls back on its own, so a file holding only Direction1X changes X
            // and keeps the current Y and Z.
            _direction1 = new Vector3D(xElement.Item("Direction1X", _direction1.X), xElement.Item("Direction1Y", _direction1.Y), xElement.Item("Direction1Z", _direction1.Z));
            _direction2 = new Vector3D(xElement.Item("Direction2X", _direction2.X), xElement.Item("Direction2Y", _direction2.Y), xElement.Item("Direction2Z", _direction2.Z));
        }

        /// <summary>
        /// The direction vectors are written as their X, Y and Z components.
        /// </summary>
        public override LORRAVIA.XObjectElement toXML(LORRAVIA.XObjectElement xStiffness, LORRAVIA.XDocumentWithMetadata xDoc)
        {
            // Fields are written rather than properties; the values match, since the getters
            // return the fields unchanged.
            xStiffness.Item("ShearModulusG12", _shearmodulusG12);
            xStiffness.Item("ShearModulusG13", _shearmodulusG13);
            xStiffness.Item("ShearModulusG23", _shearmodulusG23);

            xStiffness.Item("E1", _e1);
            xStiffness.Item("E2", _e2);
            xStiffness.Item("E3", _e3);

            xStiffness.Item("v12", _v12);
            xStiffness.Item("v13", _v13);
            xStiffness.Item("v23", _v23);

            // Directions are written as stored, not normalized.
            xStiffness.Item("Direction1X", _direction1.X);
            xStiffness.Item("Direction1Y", _direction1.Y);
            xStiffness.Item("Direction1Z", _direction1.Z);
            xStiffness.Item("Direction2X", _direction2.X);
            xStiffness.Item("Direction2Y", _direction2.Y);
            xStiffness.Item("Direction2Z", _direction2.Z);
            return xStiffness;
        }

        /// <summary>
        /// All eleven fields are always shown; unlike the isotropic residual, no switch hides any
        /// of them.
        /// </summary>
        public DorraRa.RFCPropertyTree buildTree()
        {
            DorraRa.RFCPropertyTree ctree = new DorraRa.RFCPropertyTree(this as DorraRa.IRFCProperty);
            
            ctree.AddNodeToRoot("ShearModulusG12");
            ctree.AddNodeToRoot("E1");
            ctree.AddNodeToRoot("Direction1");
            ctree.AddNodeToRoot("V12");
            ctree.AddNodeToRoot("ShearModulusG13");
            ctree.AddNodeToRoot("E2");
            ctree.AddNodeToRoot("Direction2");
            ctree.AddNodeToRoot("V13");
            ctree.AddNodeToRoot("ShearModulusG23");
            ctree.AddNodeToRoot("E3");
            ctree.AddNodeToRoot("V23");

            return ctree;
        }

        /// <summary>
        /// Gets the data describing the elastic properties of the orthotropic stiffness the way the stiffness functions expect them.
        /// Length is 21.
        /// </summary>
        /// <returns>E1, E2, E3, v12, v21, v23, v32, v13, v31, G12, G23, G31, dir1_X, dir1_Y, dir1_Z, dir2_X, dir2_Y, dir2_Z, dir3_X, dir3_Y, dir3_Z</returns>
        public override double[] GetStiffnessData()
        {
            // Layout: 0-2 hold E1, E2, E3; 3-8 the ratio pairs for 12, 23 and 13; 9-11 the shear
            // moduli; 12-20 the three unit direction vectors.
            double[] d = new double[21];

            //Elastic Stiffness Tensor
            d[0] = _e1; d[1] = _e2; d[2] = _e3;
            // The second entry of each pair scales the given ratio by the moduli: with the
            // defaults, v12 0.2, E2 25000 and E1 20000 give 0.2 × 25000 / 20000 = 0.25; an E1 of 0
            // yields an infinite or NaN entry.
            d[3] = _v12; d[4] = (_v12 * _e2) / _e1;
            // With the defaults, 0.3 × 18000 / 25000 = 0.216 at index 6; this one divides by E2.
            d[5] = _v23; d[6] = (_v23 * _e3) / _e2;
            // With the defaults, 0.1 × 18000 / 20000 = 0.09 at index 8.
            d[7] = _v13; d[8] = (_v13 * _e3) / _e1;
            // The shear slots run G12, G23, G13, unlike the 12, 13, 23 order in which the fields
            // are serialized.
            d[9] = _shearmodulusG12; d[10] = _shearmodulusG23; d[11] = _shearmodulusG13;

            d[12] = 0; d[13] = 0; d[14] = 0;
            d[15] = 0; d[16] = 0; d[17] = 0;
            d[18] = 0; d[19] = 0; d[20] = 0;

            // Vector3D is a struct, so Normalize acts on this local copy and the stored Direction1
            // keeps its length; for example (2, 0, 0) becomes (1, 0, 0) here only.
            Vector3D direction1 = Direction1;
            direction1.Normalize();
            d[12] = direction1.X;
            d[13] = direction1.Y;
            d[14] = direction1.Z;

            Vector3D direction2 = Direction2;
            direction2.Normalize();
            d[15] = direction2.X;
            d[16] = direction2.Y;
            d[17] = direction2.Z;

            // Built from the normalized vectors, the result is perpendicular to both, but
            // direction 2 is not adjusted, so the three form an orthonormal set only when the
            // inputs are perpendicular; (1, 0, 0) × (0, 1, 0) gives (0, 0, 1).
            Vector3D v3 = Vector3D.CrossProduct(direction1, direction2);
            v3.Normalize();
            d[18] = v3.X;
            d[19] = v3.Y;
            d[20] = v3.Z;
            
            return d;
        }

    }
}
