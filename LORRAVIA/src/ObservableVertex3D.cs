/*
 * A three-coordinate vertex whose X, Y and Z notify with old and new values when they change.
 * Unlike the two-dimensional vertex, the parameterless constructor leaves every coordinate at 0,
 * and nothing marks a coordinate as unset.
 */
using System;

namespace LORRAVIA
{
    public class ObservableVertex3D : ObservableIndexedItem, IVertex
    {
        private Double _x;
        private Double _y;
        private Double _z;

        public ObservableVertex3D() : base()
        {
        }

        /// <summary>
        /// Writes the fields directly, so no notification fires and no container is set.
        /// </summary>
        public ObservableVertex3D(Double x, Double y, Double z) : this()
        {
            _x = x;
            _y = y;
            _z = z;
        }

        public double X
        {
            get
            {
                return _x;
            }
            set
            {
                if (_x != value)
                {
                    Double old = _x;
                    _x = value;
                    this.RaisePropertyChanged("X", old, _x);
                }
            }
        }

        public double Y
        {
            get
            {
                return _y;
            }
            set
            {
                if (_y != value)
                {
                    Double old = _y;
                    _y = value;
                    this.RaisePropertyChanged("Y", old, _y);
                }
            }
        }

        public double Z
        {
            get
            {
                return _z;
            }
            set
            {
                if (_z != value)
                {
                    Double old = _z;
                    _z = value;
                    this.RaisePropertyChanged("Z", old, _z);
                }
            }
        }
    }
}
