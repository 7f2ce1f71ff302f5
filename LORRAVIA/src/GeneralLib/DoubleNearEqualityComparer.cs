using System;

namespace GeneralLib
{
    public class DoubleNearEqualityComparer : INearEqualityComparer<double>
    {
        const double _epsilon = 0.001;

        // This is our default implementation and we only need one of them.
        private static DoubleNearEqualityComparer _instance;

        /// <summary>
        /// Created on first use and then shared.
        /// </summary>
        public static DoubleNearEqualityComparer Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new DoubleNearEqualityComparer();

                return _instance;
            }
        }
        /// <summary>
        /// Equal infinities match. NaN never matches, since every comparison with it is false.
        /// </summary>
        public bool NearlyEquals(double x, double y)
        {
            var absX = Math.Abs(x);
            var absY = Math.Abs(y);
            var diff = Math.Abs(x - y);

            if (x == y)
            { // shortcut, handles infinities
                return true;
            }

            else if (x == 0 || y == 0 || diff < Double.Epsilon)
            {
                // a or b is zero or both are extremely close to it
                // relative error is less meaningful here
                return diff < _epsilon;
            }
            else
            {
                // use relative error
                return diff / (absX + absY) < _epsilon;
            }
        }
    }
}
