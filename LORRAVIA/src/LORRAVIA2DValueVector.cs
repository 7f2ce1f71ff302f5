using System.Linq;

namespace LORRAVIA
{
    /// <summary>
    /// A value type similar to LORRAVIA2DVector, holding its X and Y components as doubles
    /// </summary>
    public struct LORRAVIA2DValueVector : IRFC2DComparable
    {
        /// <summary>
        /// No default-value guard: default(LORRAVIA2DValueVector) is (0, 0).
        /// </summary>
        public double X { get; set; }
        public double Y { get; set; }
        /// <summary>
        /// Order matters: Subtract((5, 2), (1, 1)) gives (4, 1), pointing from pt2 to pt1.
        /// </summary>
        public static LORRAVIA2DValueVector Subtract(LORRAVIA2DValuePoint pt1, LORRAVIA2DValuePoint pt2)
        {
            // Return a difference between pt1 and pt2 such that positive vector is pointing from pt2 to pt1
            return new LORRAVIA2DValueVector(pt1.X - pt2.X, pt1.Y - pt2.Y);
        }

        public LORRAVIA2DValueVector(LORRAVIA2DVector vector) : this(vector.X, vector.Y) { }

        public LORRAVIA2DValueVector(double x, double y)
        {
            X = x;
            Y = y;
        }
    }
}
