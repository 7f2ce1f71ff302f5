using LORRAVIAJson;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LORRAVIA
{
  /// <summary>
  /// This abstract class has been adapted from the LORRAVIA2DRect object, and provides roughly the same capabilities.
  /// The abstraction layer permits re-using the functionality in this geometry base class for multiple different methods
  /// of representing the underlying points for the geometric construct.
  /// </summary>
  [RuntimeType]
  public abstract class Polyline2D : ICopyAssignable
  {
    [field: LORRAVIAJson.SerializableAttribute]
    protected bool _isPolygon;

    /// <summary>
    /// Public delegate fields rather than events, so any holder can invoke or overwrite them.
    /// </summary>
    public RFCSenderEventHandler GeometryChanged;
    public RFCSenderEventHandler PolylineReset;


    /// <summary>
    /// Accessor method that should return a COPY of the polyline's points each time it is called.
    /// This should include the first point at the end, if the line is meant to be a polygon
    /// </summary>
    public abstract List<LORRAVIA2DPoint> Points { get; }

    /// <summary>
    /// This is a getter that returns the actual data structure being used to represent the swath, as 
    /// opposed to Points, which returns a copy. 
    /// This should be used for ease of drawing and target-only setting operations.  Although this
    /// might be a getter, it should not be used as a getter outside of Copy Assignment, and should
    /// not be modified in any way
    /// </summary>
    public abstract List<LORRAVIA2DPoint> PointsForDrawing { get; }

    #region Protected and Private Methods
    /// <summary>
    /// This provides a mechanism for copying the polyline geometry.  This can
    /// be called independent of events being issued.
    /// </summary>
    /// <param name="other"></param>
    protected abstract void copyGeometry(Polyline2D other);

    /// <summary>
    /// Stores the given point list as the base data structure used for defining the base geometry of the polyline.
    /// 
    /// This should be augmented with a closure point at the end equivalent to the head point, if this is a polygon.
    /// </summary>
    /// <param name="newLine"></param>
    public abstract void SetNewPolyline(IList<LORRAVIA2DPoint> newLine);


    public abstract int GetNumVertices();

    /// <summary>
    /// Ensures that the polyline is stored in a clockwise ordering or counterclockwise
    /// ordering depending on the user's decision.
    /// </summary>
    /// <param name="counter_clock_wise"></param>
    public abstract void OrderVertices(bool counter_clock_wise = true);

    /// <summary>
    /// Translates every point of the polyline by the given offset.
    /// </summary>
    /// <param name="offset"></param>
    public abstract void Translate(LORRAVIA2DVector offset);

    /// <summary>
    /// Attempts to translate the indexed points, and returns whether this is a valid operation or not.
    /// </summary>
    /// <param name="pointsToTranslate"></param>
    /// <param name="offset"></param>
    /// <returns></returns>
    public abstract bool TranslatePoints(HashSet<int> pointsToTranslate, LORRAVIA2DVector offset);


    /// <summary>
    /// Attempts to translate the indexed point, and returns whether this is a valid operation or not.
    /// </summary>
    /// <param name="pointIndex"></param>
    /// <param name="offset"></param>
    /// <returns></returns>
    public abstract bool TranslatePoint(int pointIndex, LORRAVIA2DVector offset);

    /// <summary>
    /// Returns the 2D point associated with the given index
    /// </summary>
    /// <param name="vertexIndex"></param>
    /// <returns></returns>
    public abstract LORRAVIA2DPoint GetVertex(int vertexIndex); 

    public abstract double GetMaxX();

    public abstract double GetMinX();

    public abstract double GetMaxY();

    public abstract double GetMinY();
    #endregion

    #region properties
    /// <summary>
    /// Accessor method that determines whether this line should be treated
    /// as a polygon or not
    /// </summary>
    public bool IsPolygon 
    { 
      get { return _isPolygon; }
      private set { _isPolygon = value; }
    }
    #endregion

    #region Constructors
    protected Polyline2D() { }

    public Polyline2D(bool isPolygon)
    {
      this._isPolygon = isPolygon;
    }
    #endregion

    #region ICopyAssignable
    public virtual void CopyAssign(object from)
    {
      Polyline2D pline = (Polyline2D)from;
      _isPolygon = pline._isPolygon;
    }
    #endregion

    #region other Utility functions

    protected List<LORRAVIA2DPoint> formatPoints(List<LORRAVIA2DPoint> pointList)
    {
      // Polygons get their head point appended as a closure point; this mutates and returns the
      // list passed in, so callers must pass a copy.
      if (_isPolygon && pointList.Any())
      {
        pointList.Add(pointList.First());
      }
      else
      {
        // must be a line
        if (!_isPolygon && pointList.Count > 0)
        {
          // check if the end points are identical, and if so lop off the last for safety
          if (pointList.First() == pointList.Last())
          {
            // NOTE:  this equality test essentially tests for reference equality of the LORRAVIA2DPoint objects.
            pointList.RemoveAt(pointList.Count - 1);
          }
        }
      }

      return pointList;
    }

    public virtual LORRAVIA2DRect GetExtents()
    {
      return GetExtents(Points);
    }

    public static LORRAVIA2DRect GetExtents(IList<LORRAVIA2DPoint> points)
    {
      var returnRect = new LORRAVIA2DRect(true);
      returnRect.ExpandToContain(points);
      return returnRect;
    }

    public virtual double GetLength()
    {
      return GetLength(Points);
    }

    /// <summary>
    /// Returns a Vector that represents the direction and length of the segment index specified
    /// </summary>
    /// <param name="segmentIndex"></param>
    /// <returns></returns>
    public LORRAVIA2DVector GetSegmentVector(int segmentIndex)
    {
      LORRAVIA2DVector returnVal = null;
      var ptList = Points;
      // Returns null when the index has no following point; a negative index is not guarded and
      // throws.
      if (segmentIndex + 1 < ptList.Count)
      {
        returnVal = LORRAVIA2DVector.Subtract(ptList[segmentIndex + 1], ptList[segmentIndex]);
      }
      return returnVal;
    }

    /// <summary>
    /// Returns a normalized vector that represents the direction of the given segment index.
    /// </summary>
    /// <param name="segmentIndex"></param>
    /// <returns></returns>
    public LORRAVIA2DVector GetSegmentUnitVector(int segmentIndex)
    {
      var returnVal = GetSegmentVector(segmentIndex);
      if (returnVal == null)
      {
        return null;
      }
      // Normalize is applied in place to the freshly created vector, so no stored geometry
      // changes.
      returnVal.Normalize();
      return returnVal;
    }

    /// <summary>
    /// Returns the scalar distance from the starting point of a segment to its ending point.
    /// </summary>
    /// <param name="segmentIndex"></param>
    /// <returns></returns>
    public double GetSegmentLength(int segmentIndex)
    {
      var res = Points;
      // Only the list size is checked, not the index, so an index at or past Count - 1 throws.
      if (res.Count > 1)
      {
        return (res[segmentIndex].DistanceTo(res[segmentIndex+1]));
      }
      else
      {
        return double.NaN;
      }
    }

    /// <summary>
    /// given a segment index, and parametric t, returns the point on the given segment where the t parameter
    /// is applied with respect to the start and end points of the segment. 
    /// Returns null if the parameter is outside the range [0,1] or the segment does not exist.
    /// </summary>
    /// <param name="segmentIndex"></param>
    /// <param name="tParam"></param>
    /// <returns></returns>
    public LORRAVIA2DPoint GetPointOnPolyline(int segmentIndex, double tParam)
    {
      LORRAVIA2DPoint returnVal = null;
      var ptList = Points;
      if (tParam >= 0 && tParam <= 1 && segmentIndex + 1 < ptList.Count)
      {
        // Start + t * length * unit direction, e.g. segment (0,0)->(4,0) with t = 0.25 gives
        // (1,0).
        returnVal = ptList[segmentIndex] + tParam * GetSegmentLength(segmentIndex) * GetSegmentUnitVector(segmentIndex);
      }
      return returnVal;
    }

    public static double GetLength(IList<LORRAVIA2DPoint> points)
    {
      double sum = 0d;
      // Empty and single-point lists both give 0, since the loop needs at least two points.
      if (points.Any())
      {
        for (int i = 0, lastIndex = points.Count - 1; i < lastIndex; i++)
        {
          sum += points[i].DistanceTo(points[i + 1]);
        }
      }
      return sum;
    }

    /// <summary>
    /// Provides a public interface to the copy geometry functionality.  Issues a PolylineReset
    /// event to update associated views with any copied geoemtry.
    /// </summary>
    /// <param name="other"></param>
    public void CopyGeometry(Polyline2D other)
    {
      // PolylineReset fires before GeometryChanged so listeners rebuild before redrawing.
      copyGeometry(other);
      PolylineReset?.Invoke(this);
      GeometryChanged?.Invoke(this);
    }

    /// <summary>
    /// Provides a public interface to the copy geometry functionality specifically targeted for an instance being copied from a
    /// clone / cloneCopy. 
    /// </summary>
    /// <param name="other"></param>
    public void CopyGeometryFromClone(Polyline2D other)
    {
      // Unlike CopyGeometry, no PolylineReset is raised here.
      copyGeometry(other);
      GeometryChanged?.Invoke(this);
    }
    #endregion

    /// <summary>
    /// Return the total number of geometry segments.  Polygon polylines should also return this too!
    /// </summary>
    /// <returns></returns>
    public virtual int GetNumSegments()
    {
      // Counts the polygon closure vertex too, so a closed triangle reports 4 vertices and 3
      // segments.
      return GetNumVertices() - 1; // Segments must determine if they should use the closure point or not.
    }

    #region min/max point searching

    protected double getMinX(IEnumerable<LORRAVIA2DPoint> pointsToSearch)
    {
      // An empty point set leaves the infinities in place: min X is +Infinity, max X is -Infinity.
      double returnVal = double.PositiveInfinity;
      foreach (var pt in pointsToSearch)
      {
        returnVal = Math.Min(returnVal, pt.X);
      }
      return returnVal;
    }

    protected double getMaxX(IEnumerable<LORRAVIA2DPoint> pointsToSearch)
    {
      double returnVal = double.NegativeInfinity;
      foreach (var pt in pointsToSearch)
      {
        returnVal = Math.Max(returnVal, pt.X);
      }
      return returnVal;
    }

    protected double getMinY(IEnumerable<LORRAVIA2DPoint> pointsToSearch)
    {
      double returnVal = double.PositiveInfinity;
      foreach (var pt in pointsToSearch)
      {
        returnVal = Math.Min(returnVal, pt.Y);
      }
      return returnVal;
    }

    protected double getMaxY(IEnumerable<LORRAVIA2DPoint> pointsToSearch)
    {
      double returnVal = double.NegativeInfinity;
      foreach (var pt in pointsToSearch)
      {
        returnVal = Math.Max(returnVal, pt.Y);
      }
      return returnVal;
    }
    #endregion

  }
}
