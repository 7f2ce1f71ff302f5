/*
 * A three-coordinate vertex held as text, used as a row of VertexTable. X, Y and Z notify with old
 * and new values when they change, while the constructors and SetEmpty write the fields directly
 * without notifying. IsNumerical is what VertexTable uses to decide whether a row holds data.
 */
using System;

namespace LORRAVIA
{
    public class ObservableVertex3DText : ObservableIndexedItem
    {
        private String _x;
        private String _y;
        private String _z;

        public ObservableVertex3DText() : base()
        {
            SetEmpty();
        }

        public ObservableVertex3DText(String x, String y, String z) : this()
        {
            _x = x;
            _y = y;
            _z = z;
        }

        /// <summary>
        /// Copies the three strings only; unlike Clone, the copy has no container.
        /// </summary>
        public ObservableVertex3DText clone()
        {
            return new ObservableVertex3DText(_x, _y, _z);
        }

        public string X
        {
            get
            {
                return _x;
            }
            set
            {
                if (_x != value)
                {
                    String old = _x;
                    _x = value;
                    this.RaisePropertyChanged("X", old, _x);
                }
            }
        }

        public string Y
        {
            get
            {
                return _y;
            }
            set
            {
                if (_y != value)
                {
                    String old = _y;
                    _y = value;
                    this.RaisePropertyChanged("Y", old, _y);
                }
            }
        }

        public string Z
        {
            get
            {
                return _z;
            }
            set
            {
                if (_z != value)
                {
                    String old = _z;
                    _z = value;
                    this.RaisePropertyChanged("Z", old, _z);
                }
            }
        }

        public Boolean IsNumerical(out Double[] values)
        {
            Double d1 = 0.0, d2 = 0.0, d3 = 0.0;
            // All three must parse in the current culture, and evaluation stops at the first
            // failure, leaving the later values at 0. Example: "1", "", "3" gives false and {1, 0,
            // 0}.
            Boolean result = Double.TryParse(_x, out d1) && Double.TryParse(_y, out d2) && Double.TryParse(_z, out d3);
            values = new[] { d1, d2, d3 };
            return result;
        }
        /// <summary>
        /// Raises no notification, so listeners get no change event for the reset.
        /// </summary>
        public void SetEmpty()
        {
            _x = "";
            _y = "";
            _z = "";
        }
    }
}
