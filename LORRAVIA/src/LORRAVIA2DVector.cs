using System;
using System.Linq;
using System.Windows;

namespace LORRAVIA
{
    /// <summary>
    /// A vector which has length and direction
    /// As with the LORRAVIA2DPoint, this class is meant to be a simple value holder and not have more complex methods attached.
    /// More complex methods should be added to an LORRAVIA2DGeometryHandler
    /// </summary>
    public class LORRAVIA2DVector : LORRAVIA2DComparable
    {
        /// <summary>
        /// Event fired when vector geometry/values are modified
        /// </summary>
        public RFCSenderEventHandler VectorGeometryChanged;

        /// <summary>
        /// Constructor that initializes a vector to (0,0)
        /// </summary>
        public LORRAVIA2DVector() : this(0.0, 0.0) { }

        /// <summary>
        /// Constructor that sets the x and y values
        /// </summary>
        /// <param name="x">x value of the vector</param>
        /// <param name="y">y value of the vector</param>
        public LORRAVIA2DVector(double x, double y) : base(x, y) { }

        /// <summary>
        /// Constructor that sets the direction and length of the vector from two points that lie along its path.
        /// </summary>
        /// <param name="fromPoint">the point that lies at the tail of the vector</param>
        /// <param name="toPoint">the point that lies at the head of the vector</param>
        public LORRAVIA2DVector(LORRAVIA2DPoint fromPoint, LORRAVIA2DPoint toPoint) : this(toPoint.X - fromPoint.X, toPoint.Y - fromPoint.Y) { }

        /// <summary>
        /// Constructor that sets the direction and length of the vector from two points that lie along its path.
        /// </summary>
        /// <param name="fromPoint">the point that lies at the tail of the vector</param>
        /// <param name="toPoint">the point that lies at the head of the vector</param>
        public LORRAVIA2DVector(Point fromPoint, Point toPoint) : this(toPoint.X - fromPoint.X, toPoint.Y - fromPoint.Y) { }

        /// <summary>
        /// Constructor that sets the direction and length of the vector from two points that lie along its path.
        /// </summary>
        /// <param name="fromPoint">the point that lies at the tail of the vector</param>
        /// <param name="toPoint">the point that lies at the head of the vector</param>
        public LORRAVIA2DVector(Point fromPoint, LORRAVIA2DPoint toPoint) : this(toPoint.X - fromPoint.X, toPoint.Y - fromPoint.Y) { }

        /// <summary>
        /// Constructor that sets the direction and length of the vector from two points that lie along its path.
        /// </summary>
        /// <param name="fromPoint">the point that lies at the tail of the vector</param>
        /// <param name="toPoint">the point that lies at the head of the vector</param>
        public LORRAVIA2DVector(LORRAVIA2DPoint fromPoint, Point toPoint) : this(toPoint.X - fromPoint.X, toPoint.Y - fromPoint.Y) { }

        /// <summary>
        /// Copy constructor to return a new instance with a unique reference; copies values from another LORRAVIA2DVector
        /// </summary>
        /// <param name="copyVector">Vector to be copied</param>
        public LORRAVIA2DVector(LORRAVIA2DVector copyVector) : this(copyVector.X, copyVector.Y) { }

        /// <summary>
        /// Method to subtract two points and return the resulting vector
        /// </summary>
        /// <param name="left">left-hand LORRAVIA2DPoint operator</param>
        /// <param name="right">right-hand LORRAVIA2DPoint operator</param>
        /// <returns>LORRAVIA2DVector with x and y components resulting in the subtraction</returns>
        public static new LORRAVIA2DVector Subtract(LORRAVIA2DPoint left, LORRAVIA2DPoint right)
        {
            // Gives left - right, a vector pointing from right to left.
            return LORRAVIA2DComparableMath.Subtract<LORRAVIA2DPoint, LORRAVIA2DPoint, LORRAVIA2DVector>(left, right);
        }

        /// <summary>
        /// Addition operator for LORRAVIA2DVectors
        /// </summary>
        /// <param name="left">left hand LORRAVIA2DVector operator</param>
        /// <param name="right">right hand LORRAVIA2DVector operator</param>
        /// <returns>LORRAVIA2Dvector with x and y components resulting from the addition of the two</returns>
        public static LORRAVIA2DVector operator +(LORRAVIA2DVector left, LORRAVIA2DVector right)
        {
            return LORRAVIA2DComparableMath.Add<LORRAVIA2DVector, LORRAVIA2DVector, LORRAVIA2DVector>(left, right);
        }

        /// <summary>
        /// Subtraction operator for LORRAVIA2DVectors
        /// </summary>
        /// <param name="left">left hand LORRAVIA2DVector operator</param>
        /// <param name="right">right hand LORRAVIA2DVector operator</param>
        /// <returns>LORRAVIA2Dvector with x and y components resulting from the subtraction of the two</returns>
        public static LORRAVIA2DVector operator -(LORRAVIA2DVector left, LORRAVIA2DVector right)
        {
            return LORRAVIA2DComparableMath.Subtract<LORRAVIA2DVector, LORRAVIA2DVector, LORRAVIA2DVector>(left, right);
        }

        /// <summary>
        /// Multiplies an LORRAVIA2DVector by a scalar value
        /// </summary>
        /// <param name="left">The vector operator</param>
        /// <param name="right">The scalar value to multiply by</param>
        /// <returns></returns>
        public static LORRAVIA2DVector operator *(LORRAVIA2DVector left, double right)
        {
            return LORRAVIA2DComparableMath.Multiply<LORRAVIA2DVector, LORRAVIA2DVector>(left, right);
        }
        /// <summary>
        /// Multiplies an LORRAVIA2DVector by a scalar value
        /// </summary>
        /// <param name="left">The vector operator</param>
        /// <param name="right">The scalar value to multiply by</param>
        /// <returns></returns>
        public static LORRAVIA2DVector operator *(double left, LORRAVIA2DVector right)
        {
            return LORRAVIA2DComparableMath.Multiply<LORRAVIA2DVector, LORRAVIA2DVector>(right, left);
        }

        /// <summary>
        /// Divides an LORRAVIA2DVector by a scalar value
        /// </summary>
        /// <param name="left">The vector operator</param>
        /// <param name="right">The scalar value to divide by</param>
        /// <returns></returns>
        public static LORRAVIA2DVector operator /(LORRAVIA2DVector left, double right)
        {
            return LORRAVIA2DComparableMath.Divide<LORRAVIA2DVector, LORRAVIA2DVector>(left, right);
        }

        /// <summary>
        /// Normalizes and event fires if value has changed.
        /// </summary>
        public void Normalize()
        {
            double length = Length();
            // Lengths at or below 1e-9 are left unchanged, so a zero vector stays zero, yet the
            // event still fires.
            if ((length != 0.0) && (Math.Abs(length) > 1.0E-9))
            {
                X = X / length;
                Y = Y / length;
            }
            VectorGeometryChanged?.Invoke(this);
        }

        /// <summary>
        /// Set the length of an LORRAVIA2DVector to a value >= 0; vector is normalized in this method and then its length is changed
        /// </summary>
        /// <param name="newLength">new length of the vector</param>
        public void SetLength(double newLength)
        {
            // start with a unit vector...
            Normalize();
            X = X * newLength;
            Y = Y * newLength;
            VectorGeometryChanged?.Invoke(this);
        }

        /// <summary>
        /// Create a flipped vector
        /// </summary>
        public void FlipVector()
        {
            X = X * -1.0;
            Y = Y * -1.0;
            VectorGeometryChanged?.Invoke(this);
        }
        /// <summary>
        /// Get the length of an LORRAVIA2DVector
        /// </summary>
        /// <returns>the length of the vector</returns>
        public double Length()
        {
            return Math.Sqrt(LengthSquared());
        }

        /// <summary>
        /// Return the square of an LORRAVIA2DVector's length
        /// </summary>
        /// <returns>The square of the vector's length</returns>
        public double LengthSquared()
        {
            return X * X + Y * Y;
        }

        /// <summary>
        /// Find the dot product of the vector
        /// </summary>
        /// <param name="vector">The other LORRAVIA2DVector to find the dot product of</param>
        /// <returns>Dot product of the two vectors</returns>
        public double DotProduct(LORRAVIA2DVector vector)
        {
            return X * vector.X + Y * vector.Y;
        }

        /// <summary>
        /// Find the cross product of the vector
        /// </summary>
        /// <param name="vector">The other LORRAVIA2DVector to find cross product from</param>
        /// <returns>cross product of the two vectors</returns>
        public double CrossProduct(LORRAVIA2DVector vector)
        {
            // Signed z-component of the 3D cross product: positive when the argument lies
            // counter-clockwise from this vector. For example (1,0)x(0,1) gives 1.
            return X * vector.Y - Y * vector.X;
        }

        /// <summary>
        /// Copies data of vector into a value type
        /// </summary>
        /// <returns></returns>
        public LORRAVIA2DValueVector GetValueVector()
        {
            return new LORRAVIA2DValueVector(this);
        }

        /// <summary>
        /// Return a clone of the vector with a different reference but the same values
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return new LORRAVIA2DVector(this);
        }

    }
}
