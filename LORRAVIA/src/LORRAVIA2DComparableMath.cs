using System;

namespace LORRAVIA
{
  public static class LORRAVIA2DComparableMath
  {
    #region IsXXXTests
    /// <summary>
    /// Tests for whether a templated 2D comparable object,
    /// if any, contains an invalid value.
    /// </summary>
    /// <typeparam name="T">The type of the 2D comparable to test</typeparam>
    /// <param name="cmp"> The comparable to test for invalid values</param>
    /// <returns>True if the object contains an invalid value</returns>
    public static bool IsNaN<T>(this T cmp) where T : IRFC2DComparable
    {
      return ((cmp.X.IsNaN() || cmp.Y.IsNaN()));
    }

    /// <summary>
    /// Tests to see if two 2Dcomparable types have valid values and are
    /// relatively near in value to each other (as tested against a 
    /// user-supplied epsilon argument).
    /// </summary>
    /// <typeparam name="TLeft">The type of the first argument</typeparam>
    /// <typeparam name="TRight">The type of the second argument</typeparam>
    /// <param name="left">The first object</param>
    /// <param name="right">The second object</param>
    /// <param name="epsilon">the relative distance between x and y coordinates that 
    /// can occur</param>
    /// <returns>True if the objects have valid values and are within relative
    /// distance</returns>
    public static bool IsEqualTo<TLeft, TRight>(this TLeft left, TRight right, double epsilon = 2.220446049250313e-16)
      where TLeft : IRFC2DComparable
      where TRight : IRFC2DComparable
    {
      // Each coordinate is compared separately, so both must be within tolerance for a true
      // result.
      return left.X.IsEqualTo(right.X, epsilon) && left.Y.IsEqualTo(right.Y, epsilon);
    }
    #endregion IsXXXTests

    /// <summary>
    /// Computes a hash value from the coordinates of the calling point.
    /// </summary>
    /// <returns>A hash value</returns>
    public static int Get2DComparableHashCode<T>(this T cmp) where T : IRFC2DComparable
    {
      int returnVal = 373;

      long tempDoubleTransform = BitConverter.DoubleToInt64Bits(cmp.X);
      long ypart = BitConverter.DoubleToInt64Bits(cmp.Y);
      // Folds the high 32 bits into the low 32 so that the int cast below keeps information from
      // both halves of the double bits.
      tempDoubleTransform ^= (tempDoubleTransform) >> 32;
      ypart ^= (ypart) >> 32;
      // The 373 seed and the multiply by 37 make the result depend on order, so (1,2) and (2,1)
      // usually hash differently; unchecked int overflow just wraps.
      returnVal = 37 * returnVal + (int)tempDoubleTransform;
      returnVal = 37 * returnVal + (int)ypart;
      return returnVal;
    }

    #region extensionmethods
    /// <summary>
    /// Create a new point by coordinatewise adding two 2D comparable objects
    /// </summary>
    /// <param name="left">the first object</param>
    /// <param name="right">the second object</param>
    /// <returns>a new LORRAVIA2DPoint object with the result</returns>
    public static TReturn Add<TLeft, TRight, TReturn>(TLeft left, TRight right) 
      where TLeft : IRFC2DComparable 
      where TRight : IRFC2DComparable
      where TReturn : IRFC2DComparable, new()
    {
      TReturn returnVal = new TReturn();
      returnVal.X = left.X + right.X;
      returnVal.Y = left.Y + right.Y;
      return returnVal;
    }

    /// <summary>
    /// Create a new point by coordinatewise subtracting (left.X-right.X) one 2D 
    /// comparable object from another (left.Y-right.Y)
    /// </summary>
    /// <param name="left">the object from which to subtract</param> 
    /// <param name="right">the object to subtract</param>
    /// <returns>a new LORRAVIA2DPoint object with the result</returns>
    public static TReturn Subtract<TLeft, TRight, TReturn>(TLeft left, TRight right)
      where TLeft : IRFC2DComparable
      where TRight : IRFC2DComparable
      where TReturn : IRFC2DComparable, new()
    {
      TReturn returnVal = new TReturn();
      returnVal.X = left.X - right.X;
      returnVal.Y = left.Y - right.Y;
      return returnVal;
    }

    /// <summary>
    /// Create a new point by coordinatewise multiplying a 2D comparable object
    /// by a double (left.X*right and left.Y*right)
    /// </summary>
    /// <param name="left">the 2D comparable object</param> 
    /// <param name="right">the double to multiply</param>
    /// <returns>a new LORRAVIA2DPoint object with the result</returns>
    public static TReturn Multiply<TLeft, TReturn>(TLeft left, double right) 
      where TLeft : IRFC2DComparable
      where TReturn : IRFC2DComparable, new()
    {
      TReturn returnVal = new TReturn();
      returnVal.X = left.X * right;
      returnVal.Y = left.Y * right;
      return returnVal;
    }

    /// <summary>
    /// Create a new point by coordinatewise dividing a 2D comparable object
    /// by a double (left.X/right and left.Y/right)
    /// </summary>
    /// <param name="left">the dividend (2D comparable etc)</param> 
    /// <param name="right">the double divisor</param>
    /// <returns>a new LORRAVIA2DPoint object with the result</returns>
    public static TReturn Divide<TLeft,TReturn>(TLeft left, double right)
      where TLeft : IRFC2DComparable
      where TReturn : IRFC2DComparable, new()
    {
      TReturn returnVal = new TReturn();
      // Dividing by zero gives infinities or NaN rather than throwing, since this is double
      // arithmetic.
      returnVal.X = left.X / right;
      returnVal.Y = left.Y / right;
      return returnVal;
    }
    #endregion

    #region obsoleteMethodsPendingDeletion
    /// <summary>
    /// Utility function used for implementing the "greater than" relational operator
    /// on two 2D comparable objects by calculation either the (the left
    /// greater in the X coordinate) OR (the left greater in the Y coordinate)
    /// </summary>
    /// <param name="left">left 2D comparable object</param>
    /// <param name="right">right 2D comparable object</param>
    /// <returns>true if left.X > right.X OR left.Y > right.Y</returns>
    public static bool XorYGreaterThan<T>(this T left, T right) where T : IRFC2DComparable
    {
      // This is not a strict ordering: (1,5) and (5,1) are each "greater" than the other.
      return (left.X > right.X || left.Y > right.Y);
    }

    /// <summary>
    /// Utility function used for implementing the "less than" relational operator
    /// on two 2D comparable objects by calculation either the (the left
    /// smaller in the X coordinate) OR (the left smaller in the Y coordinate)
    /// </summary>
    /// <param name="left">left 2D comparable object</param>
    /// <param name="right">right 2D comparable object</param>
    /// <returns>true if left.X less than right.X OR left.Y  less than right.Y</returns>
    public static bool XorYSmallerThan<T>(this T left, T right) where T : IRFC2DComparable
    {
      return (left.X < right.X || left.Y < right.Y);
    }

    /// <summary>
    /// Utility function used for implementing the "greater than" relational operator
    /// on two 2D comparable objects by calculation either the (the left
    /// greater in the X coordinate) AND (the left greater in the Y coordinate)
    /// </summary>
    /// <param name="left">left 2D comparable object</param>
    /// <param name="right">right 2D comparable object</param>
    /// <returns>true if left.X greater than right.X AND left.Y greater than right.Y</returns>
    public static bool XandYGreaterThan<T>(this T left, T right) where T : IRFC2DComparable
    {
      // Neither this nor its inverse holds when one coordinate ties, so both can be false for
      // distinct points.
      return (left.X > right.X && left.Y > right.Y);
    }

    /// <summary>
    /// Utility function used for implementing the "less than" relational operator
    /// on two 2D comparable objects by calculation either the (the left
    /// smaller in the X coordinate) AND (the left smaller in the Y coordinate)
    /// </summary>
    /// <param name="left">left 2D comparable object</param>
    /// <param name="right">right 2D comparable object</param>
    /// <returns>true if left.X less than right.X AND left.Y less than right.Y</returns>
    public static bool XandYSmallerThan<T>(this T left, T right) where T : IRFC2DComparable
    {
      return (left.X < right.X && left.Y < right.Y);
    }
    #endregion

    /// <summary>
    /// Returns an object whose X and Y values are the coordinatewise
    /// maximums of the two arguments.  Useful for computing corners
    /// of Extent rectangles or the like.
    /// </summary>
    /// <typeparam name="T">A 2D comparable type</typeparam>
    /// <param name="left">A 2D comparable object</param>
    /// <param name="right">A second 2D comparable object</param>
    /// <returns></returns>
    public static T PairwiseMax<T>(T left, T right) where T : IRFC2DComparable, new()
    {
      T returnVal = new T();
      // Math.Max returns NaN when either input is NaN, so one invalid point spreads through an
      // extents corner.
      returnVal.X = Math.Max(left.X, right.X);
      returnVal.Y = Math.Max(left.Y, right.Y);
      return returnVal;
    }

    /// <summary>
    /// Returns an object whose X and Y values are the coordinatewise
    /// minimums of the two arguments.  Useful for computing corners
    /// of Extent rectangles or the like.
    /// </summary>
    /// <typeparam name="T">A 2D comparable type</typeparam>
    /// <param name="left">A 2D comparable object</param>
    /// <param name="right">A second 2D comparable object</param>
    /// <returns></returns>
    public static T PairwiseMin<T>(T left, T right) where T : IRFC2DComparable, new()
    {
      T returnVal = new T();
      returnVal.X = Math.Min(left.X, right.X);
      returnVal.Y = Math.Min(left.Y, right.Y);
      return returnVal;
    }

    /// <summary>
    /// Computes the squared 2D distance from the left argument to the right
    /// argument.
    /// </summary>
    /// <typeparam name="TPointLeft">A 2D comparable type</typeparam>
    /// <typeparam name="TPointRight">Potentially different 2D comparable type</typeparam>
    /// <param name="left">First 2D comparable object</param>
    /// <param name="right">Seconds 2D comparable object</param>
    /// <returns>the squared distance between the objects</returns>
    public static double DistanceToSquared<TPointLeft, TPointRight>(this TPointLeft left, TPointRight right) 
      where TPointLeft : IRFC2DComparable
      where TPointRight : IRFC2DComparable
    {
      // Squared distance avoids a square root, e.g. (0,0) to (3,4) gives 9 + 16 = 25.
      return Math.Pow(left.X - right.X, 2) + Math.Pow(left.Y - right.Y, 2);
    }
  }
}
