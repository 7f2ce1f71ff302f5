namespace LORRAVIA
{
  public class LORRAVIALinePointDistance
  {
    BCGeometry.eSegmentIntersectionContext _intersectionContext;
    /// <summary>
    /// Starts true so the first query computes a result; SetPoint sets it again.
    /// </summary>
    bool _needsRecalculation = true;
    LORRAVIA2DPoint _closePoint;
    double _distance;
    LORRAVIA2DPoint _point;
    LORRAVIA2DPoint _point1;
    LORRAVIA2DPoint _point2;

    public LORRAVIALinePointDistance(LORRAVIA2DPoint start, LORRAVIA2DPoint end)
    {
      _point1 = start;
      _point2 = end;
    }

    /// <summary>
    /// Set the point to test against the line segment.  Should not call GetDistance or GetClosestPoint
    /// from a control structure that modifies the point value
    /// </summary>
    /// <param name="pt"></param>
    public void SetPoint(LORRAVIA2DPoint pt)
    {
      _needsRecalculation = true;
      _point = pt;
    }

    /// <summary>
    /// Recalculates if necessary the distance between the given point and the contained line segment.
    /// </summary>
    /// <returns></returns>
    public double GetDistance()
    {
      recalculate();
      return _distance;
    }


    public LORRAVIA2DPoint GetClosestPoint()
    {
      recalculate();
      return _closePoint;
    }

    public bool ClosestToStart()
    {
      recalculate();
      return _intersectionContext == BCGeometry.eSegmentIntersectionContext.ClosestToStartPoint;
    }

    public bool ClosestToEnd()
    {
      recalculate();
      return _intersectionContext == BCGeometry.eSegmentIntersectionContext.ClosestToEndPoint;
    }

    public bool ClosestInTheMiddle()
    {
      recalculate();
      return _intersectionContext == BCGeometry.eSegmentIntersectionContext.InTheMiddle;
    }

    private void recalculate()
    {
      if (_needsRecalculation)
      {
        // Distance, closest point and the context flag are all cached together from one call.
        _intersectionContext = BCGeometry.DistanceToLine(_point1, _point2, _point, out _distance, out _closePoint);
        _needsRecalculation = false;
      }
    }

  }

}
