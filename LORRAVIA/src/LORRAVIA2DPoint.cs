using System;
using System.Linq;
using System.Windows;

namespace LORRAVIA
{
    /// <summary>
    /// A point that stores its x and y values as doubles.  
    /// Note that this point class is IComparable but not IEquatable on purpose, since it's a simple value type.
    /// For more complex operations, use one of the Geometry handler templates.
    /// </summary>
    public class LORRAVIA2DPoint : LORRAVIA2DComparable
    {
        /// <summary>
        /// An event that fires whenever one of the point's values is changed
        /// </summary>
        public RFCSenderEventHandler PointGeometryChanged;

        /// <summary>
        /// The point's x value
        /// </summary>
        public override double X
        {
            set
            {
                // The event fires only on a real change; setting NaN always fires, because NaN
                // never equals itself.
                if (_x != value)
                {
                    // set the value
                    base.X = value;
                    // call the point value changed event
                    PointGeometryChanged?.Invoke(this);
                }
            }
            get { return base.X; }
        }

        /// <summary>
        /// The point's y value
        /// </summary>
        public override double Y
        {
            set
            {
                if (_y != value)
                {
                    // set the value
                    base.Y = value;
                    // call the point value changed event
                    PointGeometryChanged?.Invoke(this);
                }
            }
            get { return base.Y; }
        }

        /// <summary>
        /// Returns point located at (0,0)
        /// </summary>
        public static LORRAVIA2DPoint Origin { get { return new LORRAVIA2DPoint(); } }
        /// <summary>
        /// Shortcut to get a point with the minimum values possible for the coordinate system
        /// </summary>
        public static LORRAVIA2DPoint MinValue { get { return new LORRAVIA2DPoint(double.NegativeInfinity, double.NegativeInfinity); } }
        /// <summary>
        /// Shortcut to get a point with the maximum values possible for the coordinate system
        /// </summary>
        public static LORRAVIA2DPoint MaxValue { get { return new LORRAVIA2DPoint(double.PositiveInfinity, double.PositiveInfinity); } }
        /// <summary>
        /// Shortcut to get NaN Point
        /// </summary>
        public static LORRAVIA2DPoint NaNPoint { get { return new LORRAVIA2DPoint(double.NaN, double.NaN); } }

        /// <summary>
        /// Constructor that builds an LORRAVIA2DPoint using a system point
        /// </summary>
        /// <param name="point"></param>
        public LORRAVIA2DPoint(Point point) : this(point.X, point.Y) { }

        /// <summary>
        /// Base constructor for an LORRAVIA2DPoint class; stores x and y values as doubles.
        /// </summary>
        /// <param name="x">x value of the point</param>
        /// <param name="y">y value of the point</param>
        public LORRAVIA2DPoint(double x, double y) : base(x, y) { }

        /// <summary>
        /// Copy constructor to return a new instance of a 2D Point class
        /// </summary>
        /// <param name="copyPoint">LORRAVIA2DPoint to copy</param>
        public LORRAVIA2DPoint(LORRAVIA2DPoint copyPoint) : this(copyPoint.X, copyPoint.Y) { }

        /// <summary>
        /// Construct an LORRAVIA2DPoint at (0,0)
        /// </summary>
        public LORRAVIA2DPoint() : this(0.0, 0.0) { }

        /// <summary>
        /// Adds up the values x and y from both points
        /// </summary>
        /// <param name="left">left-hand LORRAVIA2DPoint operator</param>
        /// <param name="right">right-hand LORRAVIA2DPoint operator</param>
        /// <returns>LORRAVIA2DPoint with new x and y values which represents the combination of the two points</returns>
        public static LORRAVIA2DPoint operator +(LORRAVIA2DPoint left, LORRAVIA2DPoint right)
        {
            return LORRAVIA2DComparableMath.Add<LORRAVIA2DPoint, LORRAVIA2DPoint, LORRAVIA2DPoint>(left, right);
        }
        /// <summary>
        /// Adds up the x and y components of an LORRAVIA2DPoint and LORRAVIA2DVector and returns the resulting LORRAVIA2DPoint
        /// </summary>
        /// <param name="left">left-hand LORRAVIA2DPoint operator</param>
        /// <param name="right">right-hand LORRAVIA2DVector operator</param>
        /// <returns>LORRAVIA2DPoint with modified x and y values as a result of adding those found in the operators</returns>
        public static LORRAVIA2DPoint operator +(LORRAVIA2DPoint left, LORRAVIA2DVector right)
        {
            return LORRAVIA2DComparableMath.Add<LORRAVIA2DPoint, LORRAVIA2DVector, LORRAVIA2DPoint>(left, right);
        }

        /// <summary>
        /// Subtracts up the x and y values of a second LORRAVIA2DPoint from another
        /// </summary>
        /// <param name="left">left-hand LORRAVIA2DPoint operator</param>
        /// <param name="right">right-hand LORRAVIA2DPoint operator</param>
        /// <returns></returns>
        public static LORRAVIA2DPoint operator -(LORRAVIA2DPoint left, LORRAVIA2DPoint right)
        {
            return LORRAVIA2DComparableMath.Subtract<LORRAVIA2DPoint, LORRAVIA2DPoint, LORRAVIA2DPoint>(left, right);
        }
        /// <summary>
        /// Subtracts the x and y values of an LORRAVIA2DVector from an LORRAVIA2DPoint
        /// </summary>
        /// <param name="left">left-hand LORRAVIA2DPoint operator</param>
        /// <param name="right">right-hand LORRAVIA2DVector operator</param>
        /// <returns></returns>
        public static LORRAVIA2DPoint operator -(LORRAVIA2DPoint left, LORRAVIA2DVector right)
        {
            return LORRAVIA2DComparableMath.Subtract<LORRAVIA2DPoint, LORRAVIA2DVector, LORRAVIA2DPoint>(left, right);
        }

        /// <summary>
        /// Multiplies the x and y components of an LORRAVIA2DPoint by a scalar value
        /// </summary>
        /// <param name="left">LORRAVIA2DPoint operator</param>
        /// <param name="right">scalar value for multiplication</param>
        /// <returns>LORRAVIA2DPoint with new x and y values resulting from the multiplication</returns>
        public static LORRAVIA2DPoint operator *(LORRAVIA2DPoint left, double right)
        {
            return LORRAVIA2DComparableMath.Multiply<LORRAVIA2DPoint, LORRAVIA2DPoint>(left, right);
        }
        /// <summary>
        /// Multiplies the x and y components of an LORRAVIA2DPoint by a scalar value
        /// </summary>
        /// <param name="left">scalar value for multiplication</param>
        /// <param name="right">LORRAVIA2DPoint operator</param>
        /// <returns>LORRAVIA2DPoint with new x and y values resulting from the multiplication</returns>
        public static LORRAVIA2DPoint operator *(double left, LORRAVIA2DPoint right)
        {
            return LORRAVIA2DComparableMath.Multiply<LORRAVIA2DPoint, LORRAVIA2DPoint>(right, left);
        }

        /// <summary>
        /// Divides the x and y components of an LORRAVIA2DPoint by a scalar value
        /// </summary>
        /// <param name="left">LORRAVIA2DPoint operator</param>
        /// <param name="right">scalar value for division</param>
        /// <returns>LORRAVIA2DPoint with new x and y values resulting from the division</returns>
        public static LORRAVIA2DPoint operator /(LORRAVIA2DPoint left, double right)
        {
            return LORRAVIA2DComparableMath.Divide<LORRAVIA2DPoint, LORRAVIA2DPoint>(left, right);
        }

        /// <summary>
        /// '<' operator to determine if a point lies "before" another; First, the operator checks the x values.  Then, if they're equal, it checks the y values.
        /// </summary>
        /// <param name="left">left-hand LORRAVIA2DPoint operator</param>
        /// <param name="right">right-hand LORRAVIA2DPoint operator</param>
        /// <returns>Returns true if the left value lies before the right according to the above criteria</returns>
        public static bool operator <(LORRAVIA2DPoint left, LORRAVIA2DPoint right)
        {
            // Lexicographic order: x first, y only to break a tie. Any comparison with NaN gives
            // false, so NaN points are neither less nor greater.
            if (left.X < right.X)
            {
                return true;
            }
            else if (left.X == right.X)
            {
                if (left.Y < right.Y)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// '>' operator to determine if a point lies "after" another
        /// First, the operator checks the x values. Then, if they're equal, it checks the y values
        /// </summary>
        /// <param name="left">left-hand LORRAVIA2DPoint operator</param>
        /// <param name="right">right-hand LORRAVIA2DPoint operator</param>
        /// <returns>returns true if the left value lies after the right based on the criteria above.</returns>
        public static bool operator >(LORRAVIA2DPoint left, LORRAVIA2DPoint right)
        {
            if (left.X > right.X)
            {
                return true;
            }
            else if (left.X == right.X)
            {
                if (left.Y > right.Y)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sets the X and Y values of the class instance and signals the PointGeomtryChanged event
        /// </summary>
        /// <param name="x">x value of the point</param>
        /// <param name="y">y value of the point</param>
        public override void Set(double x, double y)
        {
            // Fires even when the values are unchanged.
            base.Set(x, y);
            // nothing is fired if there is no event handler
            PointGeometryChanged?.Invoke(this);
        }

        /// <summary>
        /// Method to translate the LORRAVIA2DPoint instance along an LORRAVIA2DVector
        /// </summary>
        /// <param name="translation">LORRAVIA2DVector which defines the translation</param>
        public void Translate(LORRAVIA2DVector translation)
        {
            // translate the x value
            X = X + translation.X;
            // translate the y value
            Y = Y + translation.Y;
            // fire the modified event
            PointGeometryChanged?.Invoke(this);
        }

        /// <summary>
        /// Return the distance from one point to another as a double
        /// </summary>
        /// <param name="point">the other point to measure the distance to</param>
        /// <returns>the distance between the points</returns>
        public double DistanceTo(LORRAVIA2DPoint point)
        {
            // Use DistanceToSquared when only comparing distances, to skip the square root.
            return Math.Sqrt(DistanceToSquared(point));
        }

        /// <summary>
        /// Return the square of the distance from one point to another as a double
        /// </summary>
        /// <param name="point">the other point to measure the distance to</param>
        /// <returns>the squared distance between the points</returns>
        public double DistanceToSquared(LORRAVIA2DPoint point)
        {
            double dx = X - point.X;
            double dy = Y - point.Y;

            return (dx * dx) + (dy * dy);
        }

        /// <summary>
        /// Return the point located between those of the two arguments (the mean of the points -> (x1 + x2)/2, (y1 + y2)/2)
        /// </summary>
        /// <param name="firstPoint">first point to find average by</param>
        /// <param name="secondPoint">second point to find average by</param>
        /// <returns>average point of the inputs</returns>
        public static LORRAVIA2DPoint AverageOf(LORRAVIA2DPoint firstPoint, LORRAVIA2DPoint secondPoint)
        {
            // Adds the coordinates before halving, so huge values can overflow to infinity.
            double x = (firstPoint.X + secondPoint.X) * 0.5;
            double y = (firstPoint.Y + secondPoint.Y) * 0.5;

            return new LORRAVIA2DPoint(x, y);
        }

        /// <summary>
        /// Return a clone of the LORRAVIA2DPoint instance
        /// </summary>
        /// <returns>an independent clone (different reference) with the same values.</returns>
        public override object Clone()
        {
            // The copy does not carry over PointGeometryChanged subscribers.
            return new LORRAVIA2DPoint(this);
        }

        /// <summary>
        /// copy all relevant point data into a value point
        /// </summary>
        /// <returns>value point</returns>
        public LORRAVIA2DValuePoint GetValuePoint()
        {
            return new LORRAVIA2DValuePoint(this);
        }

        /// <summary>
        /// Get a system.point
        /// </summary>
        /// <returns></returns>
        public Point GetSystemPoint()
        {
            return new Point(X, Y);
        }
    }
}
