using System;
using System.Collections.Generic;
using System.Linq;
using LORRAVIAJson;

namespace LORRAVIA
{
  /// <summary>
  /// This class defines the minimum data needed for representing a polyline in 2D space, and serves as the "base" geometry type for
  /// all derived polyline classes.  Derived classes will re-use all the methods and methodologies exposed on this class in their interfaces
  /// if the underlying polyline representation is closed using the points on the polyline as the base data structure.
  /// </summary>
  public class LORRAVIA2DPolyline : Polyline2D
  {
    [field: LORRAVIAJson.SerializableAttribute]
    private List<LORRAVIA2DPoint> _points;

    /// <summary>
    /// Accessor method that should return a COPY of the polyline's points each time it is called.
    /// This should include the first point at the end, if the line is meant to be a polygon
    /// </summary>
    public override List<LORRAVIA2DPoint> Points
    {
      get
      {
        // return a copy
        List<LORRAVIA2DPoint> temp = CollectionUtil.DeepClone(_points);
        // The points are deep-cloned so that formatPoints can append a closure point without
        // touching _points.
        return formatPoints(temp);
      }
    }

    public override List<LORRAVIA2DPoint> PointsForDrawing
    {
      get
      {
        // return the data structure itself
        return _points;
      }
    }

    #region constructors
    protected LORRAVIA2DPolyline() { }

    public LORRAVIA2DPolyline(bool isPolygon) : base(isPolygon)
    {
      _points = new List<LORRAVIA2DPoint>();
    }
    /// <summary>
    /// Deep-clones the source points rather than sharing them with the other polyline.
    /// </summary>
    public LORRAVIA2DPolyline(LORRAVIA2DPolyline other) : this(other._points, other.IsPolygon)
    {
    }

    public LORRAVIA2DPolyline(IList<LORRAVIA2DPoint> line, bool isPolygon) : base(isPolygon)
    {
      _points = CollectionUtil.DeepClone(line);
    }
    #endregion
    #region ICopyAssignable
    public override void CopyAssign(object from)
    {
      base.CopyAssign(from);
      LORRAVIA2DPolyline pline = (LORRAVIA2DPolyline)from;
      // Deep-clones the source's points, so later edits through either object leave the other alone.
      copyGeometry(pline);
    }

    #endregion

    public override void OrderVertices(bool counter_clock_wise = true)
    {
      // Reversal works on the stored list, which holds no closure point.
      var is_clock_wise = BCGeometry.IsClockwise(_points);
      if (is_clock_wise && !counter_clock_wise)
      {
        return;
      }
      if (!is_clock_wise && counter_clock_wise)
      {
        return;
      }

      // order was not correct; flip it
      _points.Reverse();
    }

    protected override void copyGeometry(Polyline2D other)
    {
      LORRAVIA2DPolyline poly;
      if ((poly = other as LORRAVIA2DPolyline) != null)
      {
        _points = CollectionUtil.DeepClone(poly._points);
      }
      else
      {
        // copy geometry from whatever derived encoding was used.
        _points = CollectionUtil.DeepClone(other.PointsForDrawing);
      }
    }

    public override void SetNewPolyline(IList<LORRAVIA2DPoint> newLine)
    {
      _points = CollectionUtil.DeepClone(newLine);
      PolylineReset?.Invoke(this);
      GeometryChanged?.Invoke(this);
    }

    public override int GetNumVertices()
    {
      // Adds one for the implicit closure point of a polygon; _points itself never stores it.
      return _points.Count + (_isPolygon ? 1 : 0);
    }

    public int GetPolylineUpperBound()
    {
      return GetNumVertices() - 1;
    }

    public double GetArea()
    {
      // PolygonArea needs the closure point, which Points appends to a polygon.
      BCGeometry.PolygonArea(Points, out double area);
      return area;
    }

    public bool IsCrossingSelf()
    {
      // Three or fewer vertices cannot self-cross.
      if (GetNumVertices() <= 3)
      {
        return false;
      }
      // Points holds a polygon's closure point, so every index below GetNumVertices exists.
      var points = Points;
      for (int i = 0; i < GetPolylineUpperBound(); i++)
      {
        // Starts at i + 2 so the segment next to segment i, which shares a vertex with it, is
        // skipped.
        for (int j = i + 2; j < GetNumVertices(); j++)
        {
          // For the last segment of a polygon the end wraps to index 0; an open line stops there
          // instead.
          var jIndex = j < GetPolylineUpperBound() ? j + 1 : 0;
          if (jIndex == 0 && !IsPolygon) break;

          if (BCGeometry.CanLinesIntersect(
            points[i], points[i + 1],
            points[j], points[jIndex],
            out double tSegI, out double tSegJ))
          {
            // Only parameters strictly between 0 and 1 count, so segments meeting at their end
            // points are not reported as crossings.
            if (
            tSegI > 0d && tSegI < 1d ||
            tSegJ > 0d && tSegJ < 1d)
            {
              return true;
            }
          }
        }
      }
      return false;
    }

    #region min/max point searching
    public override double GetMinX()
    {
      return getMinX(_points);
    }

    public override double GetMaxX()
    {
      return getMaxX(_points);
    }

    public override double GetMinY()
    {
      return getMinY(_points);
    }

    public override double GetMaxY()
    {
      return getMaxY(_points);
    }

    #endregion
    #region Editor Support Operations

    public override void Translate(LORRAVIA2DVector offset)
    {
      foreach (var pt in _points)
      {
        // Points are moved in place, so anyone holding PointsForDrawing sees the new positions.
        pt.Translate(offset);
      }
      GeometryChanged?.Invoke(this);
    }

    public override bool TranslatePoints(HashSet<int> pointsToTranslate, LORRAVIA2DVector offset)
    {
      // All indices are checked first so the move is all-or-nothing; negative indices are not
      // checked and throw.
      foreach (var ndx in pointsToTranslate)
      {
        if (ndx >= _points.Count)
        {
          return false;
        }
      }

      foreach (var ndx in pointsToTranslate)
      {
        _points[ndx].Translate(offset);
      }

      GeometryChanged?.Invoke(this);
      return true;
    }

    public override bool TranslatePoint(int pointIndex, LORRAVIA2DVector offset)
    {
      if (pointIndex < _points.Count)
      {
        _points[pointIndex].Translate(offset);
        GeometryChanged?.Invoke(this);
        return true;
      }

      return false;
    }

    public override LORRAVIA2DPoint GetVertex(int vertexIndex)
    {
      if (vertexIndex >= _points.Count || vertexIndex < 0)
      {
        return null;
      }

      return _points[vertexIndex];
    }
    #endregion


  }
}
