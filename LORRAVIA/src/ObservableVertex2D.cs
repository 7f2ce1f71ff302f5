/*
 * A two-coordinate vertex whose X and Y notify with old and new values when they change.
 * double.MaxValue marks an unset coordinate: X and Y both start there, Z always returns it and
 * ignores writes, and AnyDoubleMax reports whether X or Y is still unset.
 */
using System;

namespace LORRAVIA
{
    public class ObservableVertex2D : ObservableIndexedItem, IVertex
    {
        private Double _x;
        private Double _y;

        public ObservableVertex2D()
        {
            _x = double.MaxValue;
            _y = double.MaxValue;
        }

        public double X
        {
            get
            {
                return _x;
            }
            set
            {
                // NaN never equals itself, so assigning NaN notifies every time.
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
                return Double.MaxValue;
            }
            set
            {
            }
        }

        public Boolean AnyDoubleMax
        {
            get
            {
                // Example: after only X is set to 1.0, Y is still double.MaxValue, so this returns
                // true.
                return _x == double.MaxValue || _y == double.MaxValue;
            }
        }
    }
}
