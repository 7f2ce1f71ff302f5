/*
 * A two-coordinate vertex held as text, with IsNumerical checking whether both parts parse as
 * numbers. X and Y notify with old and new values when they change, while the constructors and
 * SetEmpty write the fields directly and raise nothing.
 */
using System;

namespace LORRAVIA
{
    public class ObservableVertex2DText : ObservableIndexedItem
    {
        private String _x;
        private String _y;

        public ObservableVertex2DText()
        {
            SetEmpty();
        }

        public ObservableVertex2DText(String x, String y) : this()
        {
            _x = x;
            _y = y;
        }

        /// <summary>
        /// Attaches the given container at once, so IndexOfItem works before the item is placed in
        /// any list.
        /// </summary>
        public ObservableVertex2DText(String x, String y, IObservableIndexedItemCollection container) : this(x, y)
        {
            this.setContainer(container);
        }

        public ObservableVertex2DText clone()
        {
            // Copies only the text; unlike Clone, the copy has no container.
            return new ObservableVertex2DText(_x, _y);
        }

        public string X
        {
            get
            {
                return _x;
            }
            set
            {
                if(_x != value)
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


        public Boolean IsNumerical(out Double[] values)
        {
            Double d1 = 0.0, d2 = 0.0;
            // Parses with the current culture, and && stops at the first failure: for X "2" and Y
            // "abc" the result is false and values is {2, 0}.
            Boolean result = Double.TryParse(_x, out d1) && Double.TryParse(_y, out d2);
            values = new[] { d1, d2 };
            return result;
        }

        public void SetEmpty()
        {
            // Empty text, so a new item is not numerical.
            _x = "";
            _y = "";
        }
    }
}
