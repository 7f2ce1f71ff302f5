using System;
using System.ComponentModel;

using LORRAVIAJson;

namespace LORRAVIA
{
  /// <summary>
  /// Minimal implementation of LORRAVIA2DComparable, with math methods removed and constructors left public
  /// to simplify deeper inheritance.
  /// It is left to the deriving classes to decide what immutability-policy from IRFC2DComparable 
  /// (and the corresponding guarantees about object lifetime) are guaranteed
  /// when calling base methods as a side effect.
  /// Note that the derived class should implement the interface IRFC2DCompariable "directly"
  /// so that correct clone/copy assign semantics remain intact.
  /// </summary>
  /// 
  public abstract class LORRAVIA2DComparable : IRFC2DComparable, ICloneable
  {
    [LORRAVIAJson.SerializableAttribute]
    protected double _x;
    [LORRAVIAJson.SerializableAttribute]
    protected double _y;

    /// <summary>
    /// Accessor property for member _x.
    /// Fires a PropertyChanged event with a PropertyChangedEventArgs
    /// argument when the value changes.
    /// </summary>
    public virtual double X
    {
      get
      {
        return _x;
      }
      set
      {
        if (_x != value)
        {
          _x = value;
          // The event is raised only on an actual change; NaN never compares equal, so assigning
          // NaN over NaN raises it every time.
          PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("X"));
        }
      }
    }

    /// <summary>
    /// Accessor property for member _y.
    /// Fires a PropertyChanged event with a PropertyChangedEventArgs
    /// argument when the value changes.
    /// </summary>
    public virtual double Y
    {
      get
      {
        return _y;
      }
      set
      {
        if (_y != value)
        {
          _y = value;
          PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Y"));
        }
      }
    }

    public LORRAVIA2DComparable(double x, double y)
    {
      // Goes through the virtual setters, so a derived override runs here before the derived
      // constructor body has run.
      X = x;
      Y = y;
    }

    /// <summary>
    /// Sets the call object's coordinate values to those of the
    /// passed argument.
    /// </summary>
    /// <param name="from">Source object</param>
    public virtual void CopyAssign(object from)
    {
      // Throws InvalidCastException if the argument is not a LORRAVIA2DComparable; writes the
      // fields directly, so no PropertyChanged is raised.
      LORRAVIA2DComparable copyFrom = (LORRAVIA2DComparable)from;
      _x = copyFrom._x;
      _y = copyFrom._y;
    }

    /// <summary>
    /// Test for near-equality of the calling point with 
    /// the argument.  
    /// </summary>
    /// <param name="pt">point to test against calling point</param>
    /// <param name="epsilon">Tolerance for near equality ( 1 - epsilon  < ratio < 1 + epsilon)</param>
    /// <returns>true if near-equal, otherwise false</returns>
    /// <seealso cref="IRFC2DComparable"/>
    public bool IsEqualTo(LORRAVIA2DComparable pt, double epsilon = 2.220446049250313e-16)
    {
      // Reference-equality shortcut; it also makes a point equal to itself when it holds NaN.
      if (this == pt)
      {
        return true;
      }
      return LORRAVIA2DComparableMath.IsEqualTo(this, pt, epsilon);
    }

    /// <summary>
    /// Pseudo-implementation of IComparable interface to permit ordering
    /// of points in collections.  This ordering is defined strictly for
    /// internal point-ordering support and is not necessarily suitable for
    /// publicly exposed use.
    /// </summary>
    public int CompareTo(object obj)
    {
      LORRAVIA2DComparable pt2D;
      if ((pt2D = obj as LORRAVIA2DComparable) != null)
      {
        // Reference check first so the same instance orders as 0 without comparing coordinates.
        if (this == pt2D)
        {
          return 0;
        }
        // Orders by X, then by Y only when X ties.
        int res = X.CompareTo(pt2D.X);
        if (res == 0)
        {
          return Y.CompareTo(pt2D.Y);
        }
        else
        {
          return res;
        }
      }
      // Non-point arguments are compared against X alone, using double.CompareTo, which throws for
      // anything that is not a double or null.
      return this.X.CompareTo(obj);
    }

    public override string ToString()
    {
      return X.ToString() + "," + Y.ToString();
    }

    public virtual void Set(double x, double y)
    {
      X = x;
      Y = y;
    }

    public void Set(LORRAVIA2DComparable other)
    {
      Set(other.X, other.Y);
    }

    public double GetMaxCoordinateValue()
    {
      return Math.Max(Math.Abs(X), Math.Abs(Y));
    }

    public double GetMinCoordinateValue()
    {
      return Math.Min(Math.Abs(X), Math.Abs(Y));
    }

    public double GetEpsilon(double baseEpsilon = 1e-9)
    {
      // Scales the tolerance by the larger absolute coordinate, e.g. (2000, -5) with the default
      // gives 2000 * 1e-9 = 2e-6; at the origin it is 0.
      return this.GetMaxCoordinateValue() * baseEpsilon;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public abstract object Clone();
  }
}
