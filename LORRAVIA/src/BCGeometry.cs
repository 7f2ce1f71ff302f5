/*
 * Computes 2D geometry on lists of LORRAVIA2DPoint: point-in-polygon, point-on-segment and
 * segment-intersection tests, projections and distances, areas, centroids, orientation, convex
 * hulls, angle handling and arc tessellation into point lists. Each Polyline2D overload forwards
 * its Points list (and, for Perimeter, IsPolygon) to the list overload that does the work. Many
 * tests accept an epsilon where NaN (or a negative value in PointsEqual, or zero in
 * LineIntersection) asks for a tolerance scaled from the coordinates by the BCGEOMETRY_*
 * constants. CheckPointOnLine is the shared on-segment check called by the polygon, triangle,
 * circle, polyline and line-intersection routines. The arc generators all end in
 * GenerateArcFrom3Points, which finds a center with FindArcCenter and rotates the start point in
 * equal steps; the ArcLength variants run a generator twice, first to measure length and then to
 * pick a segment count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Media3D;

namespace LORRAVIA
{
    public static class BCGeometry
    {
        /// <summary>
        /// Public static nullable double passed by ref into the squared-projection-distance slot of
        /// ProjectionToLineSegment by ClosestProjectionToPolyline. It starts as null, so that
        /// output is skipped; if any code sets it to a value, every later
        /// ClosestProjectionToPolyline call overwrites it, and all callers share the one field.
        /// </summary>
        public static double? IgnoredProjectionDistance;

        /// <summary>
        /// Multiplies by BCGEOMETRY_TORAD (π/180): 180 becomes π and 90 becomes π/2.
        /// ConvertToDegrees below is the inverse, multiplying by 180/π.
        /// </summary>
        public static double ConvertToRadians(double angle)
        {
            return (BCGEOMETRY_TORAD * angle);
        }

        public static double ConvertToDegrees(double angle)
        {
            return (BCGEOMETRY_TODEG * angle);
        }

        /// <summary>
        /// To be intuitive when using as centimeters or inches
        /// </summary>
        /// <param name="polyline"></param>
        /// <returns></returns>
        public static double Perimeter(Polyline2D polyline)
        {
            return BCGeometry.Perimeter(polyline.Points, polyline.IsPolygon);
        }

        /// <summary>
        /// Sums the straight-line length of each consecutive pair of points, then adds the edge
        /// from the last point back to the first when isPolygon is set. Only the listed points
        /// count; no arc data is considered. With zero or one point the loop does not run and the
        /// result is 0. Example: open (0,0),(3,0),(3,4) gives 3 + 4 = 7; as a polygon the closing
        /// edge adds 5, giving 12.
        /// </summary>
        public static double Perimeter(IList<LORRAVIA2DPoint> polyline, bool isPolygon)
        {
            double perimeter = 0;

            int upperBound = CollectionUtil.UpperBound(polyline);
            for (int i = 0; i < upperBound; ++i)
            {
                perimeter += polyline[i].DistanceTo(polyline[i + 1]);
            }
            // The closing edge; a first point repeated at the end adds nothing here.
            if (isPolygon && upperBound > 0)
            {
                perimeter += polyline[upperBound].DistanceTo(polyline[0]);
            }

            return (perimeter);
        }

        public static void Extents(Polyline2D polyline, out double xExtents, out double yExtents)
        {
            Extents(polyline.Points, out xExtents, out yExtents);
            return;
        }

        /// <summary>
        /// Grows a LORRAVIA2DRect around every point and reports its width and height. An empty
        /// list yields 0 for both instead of reading an unexpanded rectangle. Example:
        /// (1,2),(4,7),(3,0) gives an x extent of 3 and a y extent of 7.
        /// </summary>
        public static void Extents(IList<LORRAVIA2DPoint> polyline, out double xExtents, out double yExtents)
        {
            if (polyline.Any())
            {
                LORRAVIA2DRect rect = new LORRAVIA2DRect();
                rect.IntializeForExpansion();

                foreach (var pt in polyline)
                {
                    rect.ExpandToContain(pt);
                }

                xExtents = rect.Width();
                yExtents = rect.Height();
            }
            else
            {
                xExtents = 0;
                yExtents = 0;
            }
            return;
        }

        /// <summary>
        /// Chooses how a point on a boundary is treated. In InsidePolygon and InsideTriangle,
        /// DONT_TEST_POINT_ON_EDGE skips the on-edge check and the ordinary inside test decides,
        /// while the other two values return inside or outside as soon as the point is found on an
        /// edge. In DoLinesIntersect the flag instead controls whether a touch at a segment end
        /// counts.
        /// </summary>
        public enum eBCEdgeFlags
        {
            DONT_TEST_POINT_ON_EDGE = 0,      // Test point not on an edge so not necessary to test
            POINT_INSIDE_IF_ON_EDGE = 1,      // Test point is on an edge but if not return POINT_INSIDE
            POINT_OUTSIDE_IF_ON_EDGE = 2,     // Test point is on an edge but if not return POINT_OUTSIDE
        }

        /// <summary>
        /// Result of DistanceToLine, telling whether the point of a segment nearest to a given
        /// point is its start, an interior point or its end.
        /// </summary>
        public enum eSegmentIntersectionContext
        {
            ClosestToStartPoint = 0,
            InTheMiddle = 1,
            ClosestToEndPoint = 2,
        }

        public static bool InsidePolygon(LORRAVIA2DPoint point, Polyline2D polygon, eBCEdgeFlags edgeFlags, double myEpsilon)
        {
            return InsidePolygon(point, polygon.Points, edgeFlags, myEpsilon);
        }

        public static bool InsidePolygon(LORRAVIA2DPoint point, IList<LORRAVIA2DPoint> polygon, eBCEdgeFlags edgeFlag, double myEpsilon)
        {
            return InsidePolygon(point.X, point.Y, polygon, edgeFlag, myEpsilon);
        }

        /// <summary>
        /// Even-odd ray test: counts crossings of polygon edges with the horizontal ray from the
        /// test point toward smaller X and reports inside when the count is odd. The polygon may be
        /// open (closing edge implied) or closed (first point repeated at the end). When edgeFlag
        /// asks for it, each edge is first checked with CheckPointOnLine using myEpsilon (NaN picks
        /// the automatic tolerance), and a hit ends the scan with the flag's answer. Example:
        /// square (0,0),(4,0),(4,4),(0,4) and point (2,2): only the edge at X = 0 crosses Y = 2
        /// left of the point, so the count is 1 and the result is true.
        /// </summary>
        public static bool InsidePolygon(double point_X, double point_Y, IList<LORRAVIA2DPoint> polygon_pts, eBCEdgeFlags edgeFlag, double myEpsilon)
        {
            int intersectionsWithRay = 0;
            bool returnEarly = false;

            int upperBound = CollectionUtil.UpperBound(polygon_pts);

            // A list whose last point matches its first within a near-zero tolerance already holds
            // its closing edge, so the loop stops at the last index instead of pairing the last
            // point with the first again. With one point or none this is false.
            bool isClosedPolygon = ((upperBound > 0) && (polygon_pts[0].IsEqualTo(polygon_pts[upperBound], 2.220446049250313e-16)));

            for (int i = 0; i < polygon_pts.Count; ++i)
            {
                if (returnEarly == true)
                    break;

                LORRAVIA2DPoint pt1 = polygon_pts[i];
                LORRAVIA2DPoint pt2;
                if (isClosedPolygon)
                {
                    if (i == upperBound)
                    {
                        returnEarly = true;
                        break;
                    }
                    pt2 = polygon_pts[i + 1];
                }
                else
                {
                    pt2 = (i == upperBound) ? polygon_pts[0] : polygon_pts[i + 1];
                }

                double tVal;

                //Test if point is on current polygon segment
                if (edgeFlag != eBCEdgeFlags.DONT_TEST_POINT_ON_EDGE)
                {
                    // Testing the edge before the ray step gives a point lying exactly on an edge
                    // the flag's answer rather than a parity that could fall either way.
                    if (CheckPointOnLine(point_X, point_Y, pt1.X, pt1.Y, pt2.X, pt2.Y, out tVal, myEpsilon))
                    {
                        // The count is forced to 1 or 0 so the final parity check returns true for
                        // POINT_INSIDE_IF_ON_EDGE and false for POINT_OUTSIDE_IF_ON_EDGE;
                        // returnEarly then stops the loop on its next pass.
                        intersectionsWithRay = (edgeFlag == eBCEdgeFlags.POINT_INSIDE_IF_ON_EDGE) ? 1 : 0;
                        returnEarly = true;
                    }
                }

                // The ray step splits on whether the edge's second end (before any swap) lies
                // exactly at the ray's Y. If not, the edge counts when it strictly straddles the
                // ray; if so and that end is left of the point, neighboring vertices decide, so a
                // vertex touching the ray is counted once or not at all instead of once per
                // adjacent edge.
                if (returnEarly == false)
                {
                    //Test intersection of polygon segment with horizontal ray through point
                    if (point_Y != pt2.Y)
                    {
                        // Orders the ends so pt1 is the upper one; the straddle test and
                        // interpolation below rely on pt1.Y being the larger Y.
                        if (pt2.Y > pt1.Y)
                        {
                            LORRAVIA2DPoint ptTemp = pt1;
                            pt1 = pt2;
                            pt2 = ptTemp;
                        }

                        // Strict comparisons: an edge with an end exactly on the ray never counts
                        // here, and a horizontal edge never straddles.
                        if ((point_Y > pt2.Y) && (point_Y < pt1.Y))
                        {
                            // X where the edge meets the ray, interpolated from the upper end.
                            // Example: edge (2,6) to (0,2) at ray Y 4 gives 2 - 2·2/4 = 1.
                            double xAtDeltaY = (pt1.Y - pt2.Y == 0) ? pt1.X : (pt1.X - (pt1.X - pt2.X) * (pt1.Y - point_Y) / (pt1.Y - pt2.Y));

                            // Only crossings left of the test point count, which makes the ray run
                            // toward smaller X.
                            if (xAtDeltaY < point_X)
                            {
                                intersectionsWithRay++;
                            }
                        }
                    }
                    else if (pt2.X < point_X)
                    {
                        // Edge lying along the ray itself, both ends at the ray's Y: decided by
                        // comparing X values instead of by the lookahead below.
                        if (pt1.Y == pt2.Y)
                        {
                            //All points in segment are the same strange coincidence with the Y coordinate of the ray
                            if ((pt1.X > point_X && pt2.X > point_X) || (pt1.X < point_X && pt2.X > point_X))
                            {
                                intersectionsWithRay++;
                            }
                        }
                        else
                        {
                            // Lookahead for an edge ending on the ray: walk forward from the
                            // vertex after pt2 until one has a Y different from the ray, then
                            // count a crossing only if pt1 and that vertex lie on opposite sides.
                            // The index wraps to the start at most twice (retryCount), so the walk
                            // ends even when every remaining vertex lies on the ray.
                            int index = i;
                            int retryCount = 0;
                            while (retryCount < 2)
                            {
                                //If we meet the end of the polygon start again from the beginning
                                //This could happen when we start testing with a point in the middle and 
                                //two corners adjacent to this point are on the same horizontal ray as the test point
                                //So we test the first point above and below
                                //If they are both on above or below this function will give us the wrong answer
                                //Ex.
                                //                                 pointToTest
                                //                                    *
                                //                                  *   *
                                //  polygon vertex < - - - - - -* - *  - *
                                //                              *       *
                                //                             *         *
                                //                            * - - - - - *
                                if (index >= polygon_pts.Count - 1)
                                {
                                    index = -1;
                                    ++retryCount;
                                }

                                int nextIndex = index + 1;
                                // Y of the vertex two places after index, wrapping to the first
                                // point when index + 1 is the last index; on the first pass index
                                // is i, so this is the vertex after pt2.
                                double Ynext = (nextIndex == (polygon_pts.Count - 1)) ? polygon_pts[0].Y : polygon_pts[nextIndex + 1].Y;

                                if (Ynext != point_Y)
                                {
                                    // One side above and the other below means the boundary passes
                                    // through the ray; both on the same side means it only touches
                                    // it and adds nothing.
                                    if ((pt1.Y < point_Y && Ynext > point_Y) || (pt1.Y > point_Y && point_Y > Ynext))
                                    {
                                        ++intersectionsWithRay;
                                    }

                                    break;
                                }
                                else
                                {
                                    ++index;
                                }
                            }
                        }
                    }
                }
            }
            // An odd count means inside; on-edge hits arrive here as exactly 1 or 0.
            return ((intersectionsWithRay % 2) != 0);
        }

        /// <summary>
        /// Gets the minimum bounding box
        /// </summary>
        /// <param name="polygon_pts"></param>
        /// <param name="maxPoint"></param>
        /// <param name="minPoint"></param>
        public static void GetBoundingBox(Polyline2D polyline, out LORRAVIA2DPoint maxPoint, out LORRAVIA2DPoint minPoint)
        {
            GetBoundingBox(polyline.Points, out maxPoint, out minPoint); 
        }

        /// <summary>
        /// Grows a rectangle around all points and returns its lower-left corner (Left, Bottom) as
        /// minPoint and its upper-right corner (Right, Top) as maxPoint; the out parameters come
        /// max first. An empty list leaves the rectangle as IntializeForExpansion set it.
        /// </summary>
        public static void GetBoundingBox(IList<LORRAVIA2DPoint> polyline, out LORRAVIA2DPoint maxPoint, out LORRAVIA2DPoint minPoint)
        {
            LORRAVIA2DRect rect = new LORRAVIA2DRect();
            rect.IntializeForExpansion();

            foreach (var point in polyline)
                rect.ExpandToContain(point);

            minPoint = new LORRAVIA2DPoint(rect.Left, rect.Bottom); 
            maxPoint = new LORRAVIA2DPoint(rect.Right, rect.Top); 
        }

        public static bool CheckPointOnLine(LORRAVIA2DPoint ptToCheck, LORRAVIA2DPoint pt1, LORRAVIA2DPoint pt2, out double tVal,
            double myEpsilon = double.NaN)
        {
            return (CheckPointOnLine(ptToCheck.X, ptToCheck.Y, pt1.X, pt1.Y, pt2.X, pt2.Y, out tVal, myEpsilon));
        }

        /// <summary>
        /// Tests whether (xToCheck, yToCheck) lies on the segment from (x1,y1) to (x2,y2) within
        /// eps and, on success, sets tVal to its parameter, 0 at the first end and 1 at the second.
        /// It rejects points outside the segment's box grown by eps, computes t from one axis,
        /// rebuilds the point at t and compares both coordinates. tVal stays NaN on failure, and
        /// also when the segment is shorter than eps on both axes and the point matches it.
        /// </summary>
        public static bool CheckPointOnLine(double xToCheck, double yToCheck, double x1, double y1, double x2, double y2, out double tVal,
            double myEpsilon = double.NaN)
        {
            tVal = double.NaN;

            double minX = Math.Min(x1, x2);
            double maxX = Math.Max(x1, x2);
            double minY = Math.Min(y1, y2);
            double maxY = Math.Max(y1, y2);

            double eps = myEpsilon;
            // NaN selects BCGEOMETRY_HUGE_EPS (1e-7) times the largest absolute endpoint
            // coordinate; only the segment's coordinates count, not the tested point's. Example:
            // ends (0,0) and (10,0) give eps 1e-6.
            if (double.IsNaN(eps))
            {
                eps = BCGEOMETRY_HUGE_EPS * Math.Abs(x1);
                eps = Math.Max(eps, BCGEOMETRY_HUGE_EPS * Math.Abs(x2));
                eps = Math.Max(eps, BCGEOMETRY_HUGE_EPS * Math.Abs(y1));
                eps = Math.Max(eps, BCGEOMETRY_HUGE_EPS * Math.Abs(y2));
            }

            // Box rejection before any division; each check fails only when the point is more than
            // eps beyond the segment's extent on that axis.
            if (xToCheck < (minX - eps))
                return (false);
            if (yToCheck < (minY - eps))
                return (false);
            if (xToCheck > (maxX + eps))
                return (false);
            if (yToCheck > (maxY + eps))
                return (false);

            double tVal_Temp;
            // t comes from X when the segment spans more than eps in X, otherwise from Y, which
            // keeps the divisor away from zero for vertical segments. When neither axis spans more
            // than eps the segment is treated as a single point and compared directly.
            if ((maxX - minX) > eps)
            {
                tVal_Temp = (xToCheck - x1) / (x2 - x1);
            }
            else if ((maxY - minY) > eps)
            {
                tVal_Temp = (yToCheck - y1) / (y2 - y1);
            }
            else
            {
                //Line is a point
                if ((Math.Abs(xToCheck - minX) < eps) && (Math.Abs(yToCheck - minY) < eps))
                    return (true);
                return (false);
            }

            // Rebuilds the point at t on the segment; both axes must match within eps, which
            // rejects points inside the box but off the line. Example: segment (0,0)-(10,0), point
            // (5, 0.0000001): t = 0.5, rebuilt (5,0), Y differs by 1e-7 < 1e-6, so true with tVal
            // 0.5.
            double bulgeXToCheck = x1 * (1.0 - tVal_Temp) + (x2 * tVal_Temp);
            double bulgeYToCheck = y1 * (1.0 - tVal_Temp) + (y2 * tVal_Temp);

            if (Math.Abs(bulgeXToCheck - xToCheck) < eps && Math.Abs(bulgeYToCheck - yToCheck) < eps)
            {
                tVal = tVal_Temp;
                return (true);
            }

            return (false);

        }

        /// <summary>
        /// Tests consecutive list segments in order and reports the first one CheckPointOnLine
        /// accepts, with its index and the parameter along it. A point at a shared vertex therefore
        /// reports the earlier segment, with a parameter of 1. No closing edge from the last point
        /// to the first is tested.
        /// </summary>
        public static bool CheckPointOnPolyline(LORRAVIA2DPoint point, IList<LORRAVIA2DPoint> polyline, out int segmentIndex, out double tParam,
            double myEpsilon = double.NaN)
        {
            for (int i = 0; i < polyline.Count - 1; i++)
            {
                double tVal;
                if (CheckPointOnLine(point, polyline[i], polyline[i + 1], out tVal, double.NaN))
                {
                    segmentIndex = i;
                    tParam = tVal;
                    return (true);
                }
            }

            // Not on any segment: index -1 and a NaN parameter.
            segmentIndex = -1;
            tParam = double.NaN;
            return (false);

        }

        public static bool CheckPointOnPolyline(LORRAVIA2DPoint point, Polyline2D polyline, out int segmentIndex, out double tParam,
            double myEpsilon = double.NaN)
        {
            return (CheckPointOnPolyline(point, polyline.Points, out segmentIndex, out tParam, myEpsilon));
        }
        /// <summary>
        /// This function does not add in any seed regions or curves the polygon might have.
        /// </summary>
        /// <param name="polyline"></param>
        /// <returns></returns>
        public static bool PolygonArea(Polyline2D polygon, out double area)
        {
            return PolygonArea(polygon.Points, out area);
        }

        /// <summary>
        /// Area by summing, over consecutive points, the run in X times the average of the two Ys
        /// (trapezoids down to the X axis); the signed sum is made positive so orientation does not
        /// matter. No closing edge is added, so the list must end with its first point repeated,
        /// and fewer than four points (a triangle plus the repeat) returns false with area 0.
        /// </summary>
        public static bool PolygonArea(IList<LORRAVIA2DPoint> polygon, out double area)
        {
            area = 0;
            if (polygon.Count < 4)  // a closed manifold polygon has 4 points
                return (false);

            int upperBound = CollectionUtil.UpperBound(polygon);
            for (int i = 0; i < upperBound; ++i)
            {
                // Example: (0,0),(1,0),(1,1),(0,1),(0,0): the only nonzero term is (0 - 1)·(1 +
                // 1)/2 = -1 from the top edge, so the sum is -1 and the area 1.
                area += (polygon[i + 1].X - polygon[i].X) * ((polygon[i].Y + polygon[i + 1].Y) / 2);
            }

            area = Math.Abs(area);
            return (true);
        }

        public static double TriangleArea(LORRAVIA2DPoint pt1, LORRAVIA2DPoint pt2, LORRAVIA2DPoint pt3)
        {
            return TriangleArea(pt1.X, pt1.Y, pt2.X, pt2.Y, pt3.X, pt3.Y);
        }

        /// <summary>
        /// 1/2 * det of the matrix constructed from triangle points
        /// det = pt2.x*pt3.y - pt3.x*pt2.y + pt3.x*pt1.y - pt1.x*pt3.y + pt1.x*pt2.y - pt2.x*pt1.y
        /// </summary>
        /// <param name="pt1"></param>
        /// <param name="pt2"></param>
        /// <param name="pt3"></param>
        /// <returns></returns>
        public static double TriangleArea(double pt1_X, double pt1_Y, double pt2_X, double pt2_Y, double pt3_X, double pt3_Y)
        {
            // Example: (0,0),(4,0),(0,3): only pt2_X·pt3_Y = 12 is nonzero, giving 6. Collinear
            // points give 0, and the absolute value drops the orientation sign that IsClockwise
            // relies on.
            return (Math.Abs(0.5 * (pt2_X * pt3_Y - pt3_X * pt2_Y + pt3_X * pt1_Y - pt1_X * pt3_Y + pt1_X * pt2_Y - pt2_X * pt1_Y)));
        }

        /// <summary>
        /// Is the point below the line? Used in creating convex hull
        /// </summary>
        /// <param name="point"></param>
        /// <param name="linePoint1"></param>
        /// <param name="linePoint2"></param>
        /// <param name="localEpsilon"></param>
        /// <returns></returns>
        public static bool PointBelowLine(LORRAVIA2DPoint point, LORRAVIA2DPoint linePoint1, LORRAVIA2DPoint linePoint2,
            double localEpsilon = 0)
        {
            // Answers only for points whose X lies within the line's X range widened by
            // localEpsilon; any other point returns false. The ends are first ordered by X. A
            // point clearly below both ends is below, one clearly above both is not, and in
            // between the line's Y is interpolated and compared.
            bool pointIsBelowLine = false;

            LORRAVIA2DPoint ptLeftMost = linePoint1;
            LORRAVIA2DPoint ptRightMost = linePoint2;
            if (ptLeftMost.X > ptRightMost.X)
            {
                ptLeftMost = linePoint2;
                ptRightMost = linePoint1;
            }

            if ((point.X >= ptLeftMost.X - localEpsilon) && (point.X <= ptRightMost.X + localEpsilon))
            {
                if ((point.Y < ptLeftMost.Y - localEpsilon) && (point.Y < ptRightMost.Y - localEpsilon))
                {
                    pointIsBelowLine = true;
                }
                else if ((point.Y > ptLeftMost.Y + localEpsilon) && (point.Y > ptRightMost.Y + localEpsilon))
                {
                    pointIsBelowLine = false;
                }
                else
                {
                    // The interpolation fraction is the straight-line distance from the left end
                    // to the point over the segment length, not the fraction of the X span. A
                    // zero-length segment leaves the result false.
                    double len = ptLeftMost.DistanceTo(ptRightMost);

                    if (len > 0)
                    {
                        double t = ptLeftMost.DistanceTo(point) / len;
                        double Ypoint = ptLeftMost.Y + ((ptRightMost.Y - ptLeftMost.Y) * t);
                        if (point.Y < Ypoint)
                            pointIsBelowLine = true;
                    }
                }
            }

            return (pointIsBelowLine);
        }

        /// <summary>
        /// Is the point above the polyline?
        /// </summary>
        /// <param name="point"></param>
        /// <param name="polyline"></param>
        /// <returns></returns>
        public static bool PointAbovePolyline(LORRAVIA2DPoint point, Polyline2D polyline)
        {
            return PointAbovePolyline(point, polyline.Points); 
        }

        /// <summary>
        /// Returns true at the first segment whose X span contains the point and which the point is
        /// on or above; segments not spanning the point's X are ignored, and false means no
        /// spanning segment had the point above it. A point at or above both ends of a segment is
        /// accepted without interpolation.
        /// </summary>
        public static bool PointAbovePolyline(LORRAVIA2DPoint point, IList<LORRAVIA2DPoint> polyline)
        {
            int upperBound = CollectionUtil.UpperBound(polyline);
            for (int i = 0; i < upperBound; ++i)
            {
                if ((point.X >= polyline[i].X && point.X <= polyline[i + 1].X) ||
                    (point.X >= polyline[i + 1].X && point.X <= polyline[i].X))
                {
                    if (point.Y >= polyline[i].Y && point.Y >= polyline[i + 1].Y)
                    {
                        return true;
                    }
                    else if (point.Y >= polyline[i].Y || point.Y >= polyline[i + 1].Y)
                    {
                        // Point between the two end heights: the segment's Y is interpolated with
                        // the distance from the segment start to the point over the segment length
                        // as fraction, and a zero-length segment is skipped.
                        double len = polyline[i].DistanceTo(polyline[i + 1]);
                        if (len > 0)
                        {
                            double t = polyline[i].DistanceTo(point) / len;
                            double Yvalue = polyline[i].Y + ((polyline[i + 1].Y - polyline[i].Y) * t);
                            if (point.Y >= Yvalue)
                                return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Vertical distance from the point to the polyline
        /// </summary>
        /// <param name="point"></param>
        /// <param name="polyline"></param>
        /// <returns></returns>
        public static bool VerticalDistanceToPolyline(LORRAVIA2DPoint point, Polyline2D polyline, out double verticalDistance)
        {
            return (VerticalDistanceToPolyline(point, polyline.Points, out verticalDistance)); 
        }
 
        /// <summary>
        /// Scans every segment whose X span contains the point and sets verticalDistance from the
        /// interpolated segment Y; the loop never stops early, so when several segments span the
        /// point the last one wins. Returns false with NaN when no segment of nonzero length spans
        /// it.
        /// </summary>
        public static bool VerticalDistanceToPolyline(LORRAVIA2DPoint point, IList<LORRAVIA2DPoint> polyline, out double verticalDistance)
        {
            verticalDistance = Double.NaN; 
            bool foundLine = false;
            for (int i = 0; i < CollectionUtil.UpperBound(polyline); ++i)
            {
                if ((point.X >= polyline[i].X && point.X <= polyline[i + 1].X) ||
                    (point.X >= polyline[i + 1].X && point.X <= polyline[i].X))
                {
                    double len = polyline[i].DistanceTo(polyline[i + 1]);
                    if (len > 0)
                    {
                        double t = polyline[i].DistanceTo(point) / len;
                        double lineAtPointYVal = polyline[i].Y + ((polyline[i + 1].Y - polyline[i].Y) * t);
                        // Positive when the polyline lies above the point. Example: segment
                        // (0,2)-(4,2) and point (1,0): the segment is flat, so the interpolated Y
                        // is 2 and the result is 2.
                        verticalDistance = lineAtPointYVal - point.Y;
                        foundLine = true;
                    }
                }

            }
            return foundLine;
        }

        /// <summary>
        /// Projects point onto the infinite line through lPoint1 and lPoint2 and returns the foot
        /// as projection. Each nullable ref output is written only when the caller passes it in
        /// non-null, so null opts out of that value: sqNormalDistance is the squared distance from
        /// the point to the foot, sqProjectionDistance the squared distance from lPoint1 to the
        /// foot. A zero-length segment divides 0 by 0 and gives NaN coordinates.
        /// </summary>
        public static void ProjectionToLineSegment(LORRAVIA2DPoint point, LORRAVIA2DPoint lPoint1, LORRAVIA2DPoint lPoint2, out LORRAVIA2DPoint projection,
            ref double? sqNormalDistance, ref double? sqProjectionDistance, ref bool? projectionLiesOnSegment)
        {
            LORRAVIA2DVector vecPointToLine = LORRAVIA2DVector.Subtract(point, lPoint1);
            LORRAVIA2DVector vecLineDir = LORRAVIA2DVector.Subtract(lPoint2, lPoint1);
            double lenLineDirSquared = vecLineDir.LengthSquared();
            double DotProduct = vecPointToLine.DotProduct(vecLineDir);
            // Example: point (1,1) and segment (0,0)-(2,0): direction (2,0), squared length 4, dot
            // 2, so the projection vector is (1,0), the foot (1,0), the squared normal distance 1
            // and the squared projection distance 1.
            LORRAVIA2DVector projectionVec = (DotProduct / lenLineDirSquared) * vecLineDir;
            double distanceToProjectionSqared = projectionVec.LengthSquared();
            projection = lPoint1 + projectionVec;

            if (sqNormalDistance != null)
                sqNormalDistance = projection.DistanceToSquared(point);

            if (sqProjectionDistance != null)
                sqProjectionDistance = distanceToProjectionSqared;

            // True only for feet strictly between the ends: a positive dot puts the foot past
            // lPoint1 toward lPoint2, and a squared projection length below the squared segment
            // length keeps it short of lPoint2. A foot exactly at an end reports false. In the
            // example above, 2 > 0 and 1 < 4, so true.
            if (projectionLiesOnSegment != null)
                projectionLiesOnSegment = (DotProduct > 0.0) && (distanceToProjectionSqared < lenLineDirSquared);
        }

        /// <summary>
        /// Projection onto the infinite line through lorigin with direction ldir. Directions whose
        /// X or Y is zero by IsEqualTo take shortcuts that take one coordinate from lorigin and one
        /// from the point and report sqProjectionDistance as 0; other directions use the
        /// closed-form foot of the perpendicular. As in ProjectionToLineSegment, each nullable
        /// output is filled only when passed in non-null.
        /// </summary>
        public static void ProjectionToLine(LORRAVIA2DValuePoint point, LORRAVIA2DValuePoint lorigin, LORRAVIA2DValueVector ldir,
          out LORRAVIA2DValuePoint projection, ref double? sqNormalDistance, ref double? sqProjectionDistance)
        {
            if ((ldir.X).IsEqualTo(0)) //right vertical line   ax + by + c = 0 -> 1x + 0y - lorigin.X = 0
            {
                if (sqProjectionDistance != null)
                    sqProjectionDistance = 0.0;

                if (sqNormalDistance != null)
                    sqNormalDistance = Math.Pow(lorigin.X - point.X, 2);

                projection = new LORRAVIA2DValuePoint(lorigin.X, point.Y);               
            }
            else if ((ldir.Y).IsEqualTo(0)) //horizontal line  ax + by + c = 0 -> 0x + 1y - lorigin.Y = 0
            {                
                if (sqProjectionDistance != null)
                    sqProjectionDistance = 0.0;

                if (sqNormalDistance != null)
                    sqNormalDistance = Math.Pow(lorigin.Y - point.Y, 2);

                projection = new LORRAVIA2DValuePoint(point.X, lorigin.Y);
            }
            else
            {
                // With slope m = ldir.Y/ldir.X, the line y = m(x - x0) + y0 becomes a·x + 1·y + b
                // = 0 with a = -m and b = m·x0 - y0, so the general foot formula applies with the
                // Y coefficient fixed at 1 and div = a² + 1.
                double Ydiv_X = ldir.Y / ldir.X;  //slope of the line
                double a = -Ydiv_X;
                double b = Ydiv_X * lorigin.X - lorigin.Y;
                double div = Math.Pow(a, 2) + 1;
                double XProj = (point.X - a * point.Y - a * b) / div; //see http://mathworld.wolfram.com/Point-LineDistance2-Dimensional.html /
                double YProj = (a * (-point.X + a * point.Y) - b) / div; //x0=(b(bx0-ay0)-ac)/(a^2+b^2)                                                               //    y0=(a(-bx0+ay0)-bc)/(a^2+b^2)
                // Example: lorigin (0,0), ldir (1,1), point (2,0): a = -1, b = 0, div = 2, XProj =
                // 2/2 = 1, YProj = (-1·-2)/2 = 1, so the foot is (1,1), with squared normal
                // distance 2 and squared projection distance 2.
                projection = new LORRAVIA2DValuePoint(XProj, YProj);

                if (sqNormalDistance != null)
                    sqNormalDistance = Math.Pow(projection.X - point.X, 2) + Math.Pow(projection.Y - point.Y, 2);

                if (sqProjectionDistance != null)
                    sqProjectionDistance = Math.Pow(lorigin.X - projection.X, 2) + Math.Pow(lorigin.Y - projection.Y, 2);
            }

        }

        /// <summary>
        /// 1. Closest to pt1 returns 0
        /// 2. In the middle returns 1
        /// 3. Closest to pt2 returns 2
        /// </summary>
        /// <param name="pt1"></param>
        /// <param name="pt2"></param>
        /// <param name="pt"></param>
        /// <param name="distance"></param>
        /// <param name="intersectionPoint"></param>
        /// <returns></returns>
        public static eSegmentIntersectionContext DistanceToLine(LORRAVIA2DPoint pt1, LORRAVIA2DPoint pt2, LORRAVIA2DPoint pt,
          out double distance, out LORRAVIA2DPoint intersectionPoint)
        {
            // Finds the point of segment pt1-pt2 nearest to pt and its distance, and reports which
            // case produced it. Ends that are exactly equal (tolerance 0) make the segment a
            // single point: the distance is to that point and the result is ClosestToStartPoint.
            if (pt1.IsEqualTo(pt2, 0))
            {
                distance = pt.DistanceTo(pt2);
                intersectionPoint = pt2;
                return (eSegmentIntersectionContext.ClosestToStartPoint);
            }

            LORRAVIA2DVector segAsVec = new LORRAVIA2DVector(pt1, pt2);
            LORRAVIA2DVector pt_pt1_Vec = new LORRAVIA2DVector(pt1, pt);

            double segLength = segAsVec.Length();
            LORRAVIA2DVector unitDir = new LORRAVIA2DVector(segAsVec);
            unitDir.Normalize();
            // t is the signed length of the projection of pt - pt1 onto the unit direction: t ≤ 0
            // lies before pt1, t ≥ segLength past pt2, and anything between projects onto the
            // interior.
            double t = unitDir.DotProduct(pt_pt1_Vec);

            if (t <= 0)
            {
                distance = pt_pt1_Vec.Length();
                intersectionPoint = pt1;
                return (eSegmentIntersectionContext.ClosestToStartPoint);
            }
            else if (t >= segLength)
            {
                distance = pt.DistanceTo(pt2);
                intersectionPoint = pt2;
                return (eSegmentIntersectionContext.ClosestToEndPoint);
            }
            else
            {
                // Interior case by Pythagoras: |pt - pt1|² minus t² leaves the squared
                // perpendicular distance, and Abs guards against a tiny negative from rounding.
                // Example: pt1 (0,0), pt2 (4,0), pt (1,3): t = 1, 10 - 1 = 9, distance 3, nearest
                // point (1,0).
                distance = pt_pt1_Vec.LengthSquared() - t * t;
                distance = Math.Sqrt(Math.Abs(distance));
                intersectionPoint = new LORRAVIA2DPoint(pt1.X + segAsVec.X * t / segLength, pt1.Y + segAsVec.Y * t / segLength);
            }

            return (eSegmentIntersectionContext.InTheMiddle);
        }

        /// <summary>
        /// Delegates to LORRAVIALinePointDistance; closestWasVertex is true whenever that helper
        /// does not report the nearest point as lying in the middle of the segment.
        /// </summary>
        public static LORRAVIA2DPoint GetClosestPointOnSegment(LORRAVIA2DPoint pointToCheck, LORRAVIA2DPoint segPt1, LORRAVIA2DPoint segPt2,
            out bool closestWasVertex)
        {
            LORRAVIALinePointDistance LPD = new LORRAVIALinePointDistance(segPt1, segPt2);
            LPD.SetPoint(pointToCheck);
            closestWasVertex = !LPD.ClosestInTheMiddle();
            return LPD.GetClosestPoint(); 
        }

        /// <summary>
        /// Among the segments whose perpendicular foot falls strictly inside them, picks the one
        /// with the smallest squared perpendicular distance and returns its foot, index and that
        /// squared distance. Segments the point projects past are skipped, so a point nearest to a
        /// vertex can find no segment; then the result is false with a null projection, index -1
        /// and double.MaxValue. On a tie the earlier segment stays, since only a strictly smaller
        /// distance replaces it.
        /// </summary>
        public static bool ClosestProjectionToPolyline(LORRAVIA2DPoint point, List<LORRAVIA2DPoint> polyline, out LORRAVIA2DPoint projection, out int segmentIndex, out double sqNormalDistance,
         int segmentEndIndex = -1)
        {

            // segmentEndIndex counts back from the end of the list: the default -1 becomes Count -
            // 1, the number of segments, so all are tested, and -2 leaves out the last one.
            // Example: 5 points with the default test segments 0 to 3.
            segmentEndIndex += polyline.Count; //assume segmentEndIndex is negative 
            LORRAVIA2DPoint lastClosestProjectionPt = null;
            double currentSqNormalDistance = double.MaxValue;
            int closestIndex = -1;

            for (int i = 0; i < segmentEndIndex; ++i)
            {
                LORRAVIA2DPoint pt1 = polyline[i];
                LORRAVIA2DPoint pt2 = polyline[i + 1];
                // Starting non-null makes ProjectionToLineSegment fill this value; it goes in the
                // sqNormalDistance position, so it receives the squared perpendicular distance the
                // comparison below uses. projectionLiesOnSegment likewise starts non-null so it is
                // filled.
                double? sqDistToProjection = 0.0;
                bool? projectionLiesOnSegment = false;
                // IgnoredProjectionDistance occupies the sqProjectionDistance slot; while it is
                // null that output is skipped.
                BCGeometry.ProjectionToLineSegment(point, pt1, pt2, out LORRAVIA2DPoint projectionPt, ref sqDistToProjection, ref IgnoredProjectionDistance, ref projectionLiesOnSegment);

                if (projectionLiesOnSegment.Value)
                {
                    if (sqDistToProjection < currentSqNormalDistance)
                    {
                        currentSqNormalDistance = sqDistToProjection.Value;
                        lastClosestProjectionPt = projectionPt;
                        closestIndex = i;
                    }
                }
            }

            projection = lastClosestProjectionPt;
            sqNormalDistance = currentSqNormalDistance;
            segmentIndex = closestIndex;
            return currentSqNormalDistance != double.MaxValue;
        }

        /// <summary>
        /// Outcome of PolygonCentroid: rejected input, a valid outline with zero signed area, or a
        /// computed centroid.
        /// </summary>
        public enum ePolygonCentroidResult
        {
            INVALID_POLYGON = 0,
            ZERO_AREA = 1,
            SUCCESS = 2,
        }

        public static ePolygonCentroidResult PolygonCentroid(Polyline2D polyline, out LORRAVIA2DPoint centroid)
        {
            return PolygonCentroid(polyline.Points, out centroid);
        }
        /// <summary>
        /// Centroid of a closed polygon from the shoelace centroid sums. The list needs at least
        /// four entries and its last entry must be the very same object as its first
        /// (ReferenceEquals, not equal coordinates); otherwise INVALID_POLYGON is returned.
        /// Orientation does not matter because the coordinate sums share the area's sign.
        /// </summary>
        public static ePolygonCentroidResult PolygonCentroid(IList<LORRAVIA2DPoint> polyline, out LORRAVIA2DPoint centroid)
        {
            centroid = LORRAVIA2DPoint.NaNPoint;
            const int MINIMUM_POINTS = 4; //first and last point are the same
            if (polyline.Count < MINIMUM_POINTS || (!ObjectExtension.ReferenceEquals(polyline[0], polyline.Last())))
                return ePolygonCentroidResult.INVALID_POLYGON;

            double area = 0;
            double Cx = 0;
            double Cy = 0;

            // j trails i by one and wraps, so the first pass pairs the last point with the first;
            // in a valid input they are the same point and that pass adds 0. a is twice the signed
            // area of the triangle the edge forms with the origin.
            for (int i = 0, j = polyline.Count - 1; i < polyline.Count; j = i++)
            {
                double a = polyline[j].X * polyline[i].Y - polyline[i].X * polyline[j].Y;
                area += a;
                Cx += (polyline[i].X + polyline[j].X) * (a);
                Cy += (polyline[i].Y + polyline[j].Y) * (a);
            }

            // area holds twice the signed area, so dividing by 3·area is the usual division by six
            // times the area. Example: (0,0),(2,0),(2,2),(0,2),(0,0) gives an area sum of 8 and a
            // Cx sum of 24, so Cx = 24/24 = 1, and likewise Cy = 1.
            if (area != 0)
            {
                // This sets the shared NaNPoint instance in place. The centroid returned aliases
                // LORRAVIA2DPoint.NaNPoint, which can change that shared value.
                centroid.Set(Cx / (3 * area), Cy / (3 * area));
                return ePolygonCentroidResult.SUCCESS;
            }
            else
            {
                return ePolygonCentroidResult.ZERO_AREA;
            }
        }

        /// <summary>
        /// Intersects segment pt1-pt2 with the circle of given center and radius, filling
        /// intersectedPoints (a new list each call) with up to two points sorted by X. A quick test
        /// against the circle's box grown by a tolerance is the only path that returns false, so
        /// true can come with an empty list when the segment misses the circle or stops short of
        /// it. myEpsilon NaN takes the tolerance from GetEpsilon over the ends and box corners.
        /// </summary>
        public static bool IntersectLineCircle(LORRAVIA2DPoint pt1, LORRAVIA2DPoint pt2, LORRAVIA2DPoint ptCircle, double radius, out IList<LORRAVIA2DPoint> intersectedPoints,
           double myEpsilon = double.NaN)
        {
            intersectedPoints = new List<LORRAVIA2DPoint>();
            double xLB = ptCircle.X - radius;
            double yLB = ptCircle.Y - radius;
            double xRT = ptCircle.X + radius;
            double yRT = ptCircle.Y + radius;
            double epsilon;
            if (double.IsNaN(myEpsilon))
            {
                var tempLst = new List<LORRAVIA2DPoint>() { pt1, pt2, new LORRAVIA2DPoint(xLB, yLB), new LORRAVIA2DPoint(xRT, yRT) };
                epsilon = GetEpsilon(tempLst);
                xLB -= epsilon;
                yLB -= epsilon;
                xRT += epsilon;
                yRT += epsilon;
            }
            else
            {
                xLB -= myEpsilon;
                yLB -= myEpsilon;
                xRT += myEpsilon;
                yRT += myEpsilon;
            }
            if ((pt1.X < xLB && pt2.X < xLB) ||
                (pt1.X > xRT && pt2.X > xRT) ||
                (pt1.Y < yLB && pt2.Y < yLB) ||
                (pt1.Y > yRT && pt2.Y > yRT))
            {
                return false;
            }
            // Moving the circle center to the origin simplifies the quadratic; results are shifted
            // back by ptCircle when stored.
            pt1 = new LORRAVIA2DPoint(pt1.X - ptCircle.X, pt1.Y - ptCircle.Y);
            pt2 = new LORRAVIA2DPoint(pt2.X - ptCircle.X, pt2.Y - ptCircle.Y);
            double A, B, C, delta;
            // Substituting P(t) = pt1 + t(pt2 - pt1) into |P|² = r² gives A·t² + B·t + C = 0.
            // Example: segment (-2,0)-(2,0) and unit circle at the origin: A = 16, B = -16, C = 3,
            // delta = 64, roots 0.75 and 0.25, points (1,0) and (-1,0), stored as (-1,0),(1,0)
            // after sorting.
            A = (pt1.X - pt2.X) * (pt1.X - pt2.X) + (pt1.Y - pt2.Y) * (pt1.Y - pt2.Y);
            B = 2 * pt1.X * (pt2.X - pt1.X) + 2 * pt1.Y * (pt2.Y - pt1.Y);
            C = pt1.X * pt1.X + pt1.Y * pt1.Y - radius * radius;
            delta = B * B - 4 * A * C;
            // delta exactly 0 means the line touches the circle; a tangent slightly off through
            // rounding goes to the two-root branch.
            if (delta == 0)
            {
                double t = -(B) / (2 * A);
                double xCoord = ptCircle.X + ((1 - t) * pt1.X + t * pt2.X);
                double yCoord = ptCircle.Y + ((1 - t) * pt1.Y + t * pt2.Y);
                double tVal;
                if (CheckPointOnLine(xCoord - ptCircle.X, yCoord - ptCircle.Y, pt1.X, pt1.Y, pt2.X, pt2.Y, out tVal, myEpsilon))
                {
                    intersectedPoints.Add(new LORRAVIA2DPoint(xCoord, yCoord));
                }
            }
            else
            {
                // A negative delta makes the square root NaN, and the NaN points then fail
                // CheckPointOnLine, so nothing is added. Checking each root against the translated
                // segment keeps only intersections that lie on the segment, not elsewhere on its
                // line.
                double root = Math.Sqrt(delta);
                double t = (-(B)+root) / (2 * A);
                double xCoord = ptCircle.X + ((1 - t) * pt1.X + t * pt2.X);
                double yCoord = ptCircle.Y + ((1 - t) * pt1.Y + t * pt2.Y);
                double tVal;
                if (CheckPointOnLine(xCoord - ptCircle.X, yCoord - ptCircle.Y, pt1.X, pt1.Y, pt2.X, pt2.Y, out tVal, myEpsilon))
                {
                    intersectedPoints.Add(new LORRAVIA2DPoint(xCoord, yCoord));
                }
                t = (-(B)-root) / (2 * A);
                xCoord = ptCircle.X + ((1 - t) * pt1.X + t * pt2.X);
                yCoord = ptCircle.Y + ((1 - t) * pt1.Y + t * pt2.Y);
                if (CheckPointOnLine(xCoord - ptCircle.X, yCoord - ptCircle.Y, pt1.X, pt1.Y, pt2.X, pt2.Y, out tVal, myEpsilon))
                {
                    intersectedPoints.Add(new LORRAVIA2DPoint(xCoord, yCoord));
                }
                // Two hits are put in increasing X; equal X keeps root order.
                if (intersectedPoints.Count == 2)
                {
                    if (intersectedPoints[0].X > intersectedPoints[1].X)
                    {
                        LORRAVIA2DPoint tempPt = intersectedPoints[0];
                        intersectedPoints[0] = intersectedPoints[1];
                        intersectedPoints[1] = tempPt;
                    }
                }
            }
            return true;
        }

        public static bool InsideTriangle(LORRAVIA2DPoint tPt1, LORRAVIA2DPoint tPt2, LORRAVIA2DPoint tPt3, LORRAVIA2DPoint ptCircle, eBCEdgeFlags edgeFlag)
        {
            return (InsideTriangle(tPt1.X, tPt1.Y, tPt2.X, tPt2.Y, tPt3.X, tPt3.Y,
                ptCircle.X, ptCircle.Y, edgeFlag));
        }

        /// <summary>
        /// Strict inside test for a triangle: the corners are put in counterclockwise order,
        /// optional edge checks run, and then the point must lie strictly left of all three
        /// directed edges. With DONT_TEST_POINT_ON_EDGE a point on an edge gives a zero cross
        /// product and so false. ptCirclex and ptCircley are the tested point.
        /// </summary>
        public static bool InsideTriangle(double tPt1x, double tPt1y, double tPt2x, double tPt2y, double tPt3x, double tPt3y,
            double ptCirclex, double ptCircley, eBCEdgeFlags edgeFlag)
        {
            double area1, area2, area3;
            // Swapping the second and third corners of a clockwise triangle makes all three cross
            // products below positive for interior points. A collinear triangle is not swapped,
            // and then no point passes.
            if (IsClockwise(tPt1x, tPt1y, tPt2x, tPt2y, tPt3x, tPt3y))
            {
                double tempx = tPt2x, tempy = tPt2y;
                tPt2x = tPt3x;
                tPt2y = tPt3y;
                tPt3x = tempx;
                tPt3y = tempy;
            }
            // Each edge is tested with CheckPointOnLine using the automatic tolerance, and the
            // first hit returns the flag's answer.
            if (edgeFlag != eBCEdgeFlags.DONT_TEST_POINT_ON_EDGE)
            {
                double tVal;
                if (CheckPointOnLine(ptCirclex, ptCircley, tPt1x, tPt1y, tPt2x, tPt2y, out tVal, double.NaN))
                {
                    return edgeFlag == eBCEdgeFlags.POINT_INSIDE_IF_ON_EDGE;
                }
                if (CheckPointOnLine(ptCirclex, ptCircley, tPt2x, tPt2y, tPt3x, tPt3y, out tVal, double.NaN))
                {
                    return edgeFlag == eBCEdgeFlags.POINT_INSIDE_IF_ON_EDGE;
                }
                if (CheckPointOnLine(ptCirclex, ptCircley, tPt3x, tPt3y, tPt1x, tPt1y, out tVal, double.NaN))
                {
                    return edgeFlag == eBCEdgeFlags.POINT_INSIDE_IF_ON_EDGE;
                }
            }

            double one = tPt3x - tPt2x;
            double two = ptCirclex - tPt2x;

            double three = tPt3y - tPt2y;
            double four = ptCircley - tPt2y;

            double five = tPt1x - tPt3x;
            double six = tPt1y - tPt3y;

            double seven = ptCirclex - tPt3x;
            double eight = ptCircley - tPt3y;

            double nine = tPt2x - tPt1x;
            double ten = tPt2y - tPt1y;

            double eleven = ptCirclex - tPt1x;
            double twelve = ptCircley - tPt1y;

            // Each area is the cross product of an edge direction with the vector from that edge's
            // start to the point: area1 for edge 2→3, area2 for 1→2, area3 for 3→1. Example:
            // (0,0),(4,0),(0,4) and point (1,1): area1 = (-4)(1) - (4)(-3) = 8, area2 = 4·1 - 0·1
            // = 4, area3 = 0·(-3) - (-4)(1) = 4, all positive, so inside.
            area1 = (one) * (four) - (three) * (two);
            area2 = (nine) * (twelve) - (ten) * (eleven);
            area3 = (five) * (eight) - (six) * (seven);

            if ((area1 > 0) && (area2 > 0) && (area3 > 0))
                return (true);

            return (false);
        }

        /// <summary>
        /// Tolerance scales: most automatic tolerances multiply a coordinate magnitude by
        /// BCGEOMETRY_EPS (1e-9), CheckPointOnLine uses BCGEOMETRY_HUGE_EPS (1e-7), and IsClockwise
        /// uses BCGEOMETRY_TINY_EPS (1e-12) times a squared magnitude because its area term is
        /// quadratic in the coordinates.
        /// </summary>
        public const double BCGEOMETRY_TINY_EPS = 1.0e-12;
        public const double BCGEOMETRY_EPS = 1.0e-9;
        public const double BCGEOMETRY_BIG_EPS = 1.0e-8;
        public const double BCGEOMETRY_HUGE_EPS = 1.0e-7;
        public const double BCGEOMETRY_PI_BY_TWO = (Math.PI / 2.0);
        public const double BCGEOMETRY_TWO_PI = (Math.PI * 2.0);
        public const double BCGEOMETRY_TORAD = (Math.PI / 180.0);
        public const double BCGEOMETRY_TODEG = (180.0 / Math.PI);
        /// <summary>
        /// Private unit selectors for the type and angletype arguments of TruncateAngle,
        /// GetCCWAngle and RotatePoint; callers outside the class pass the literals 0 for degrees
        /// and 1 for radians.
        /// </summary>
        const int BCGEOMETRY_DEGREES = 0;
        const int BCGEOMETRY_RADIANS = 1;

        /// <summary>
        /// Raises epsilon, never lowers it, to at least BCGEOMETRY_EPS times each absolute
        /// coordinate of pt. Example: epsilon 1e-9 and pt (5000, -20) raise it to 5e-6. Calling it
        /// once per point builds a tolerance for a whole set.
        /// </summary>
        public static void AdjustEpsilon(LORRAVIA2DPoint pt, ref double epsilon)
        {
            double tval = Math.Abs(pt.X * BCGEOMETRY_EPS);

            if (tval > epsilon)
                epsilon = tval;

            tval = Math.Abs(pt.Y * BCGEOMETRY_EPS);

            if (tval > epsilon)
                epsilon = tval;
        }

        public static double GetEpsilon(LORRAVIA2DPoint pt1, LORRAVIA2DPoint pt2)
        {
            return GetEpsilon(new List<LORRAVIA2DPoint>() { pt1, pt2 });
        }

        public static double GetEpsilon(Polyline2D polyline)
        {
            return GetEpsilon(polyline.Points);
        }

        /// <summary>
        /// BCGEOMETRY_EPS times the largest absolute coordinate over all points. Example: points
        /// (3, -2000) and (10, 4) give 2e-6. An empty sequence, or points all at the origin, give
        /// 0.
        /// </summary>
        public static double GetEpsilon(IEnumerable<LORRAVIA2DPoint> points)
        {
            double mxVal = 0;
            foreach (var point in points)
            {
                mxVal = Math.Max(mxVal, Math.Abs(point.X));
                mxVal = Math.Max(mxVal, Math.Abs(point.Y));
            }
            return mxVal * BCGEOMETRY_EPS;
        }

        /// <summary>
        /// Crossing +Z with (x, y, 0) gives (-y, x, 0): vec turned 90 degrees counterclockwise at
        /// the same length. Example: (1,0) gives (0,1) and (3,4) gives (-4,3).
        /// </summary>
        public static LORRAVIA2DVector GetNormalVector(LORRAVIA2DVector vec)
        {
            Vector3D vector3D = new Vector3D(vec.X, vec.Y, 0);
            Vector3D Unit_Z_Vector = new Vector3D(0, 0, 1);
            Vector3D normal = Vector3D.CrossProduct(Unit_Z_Vector, vector3D);

            return new LORRAVIA2DVector(normal.X, normal.Y);
        }

        /// <summary>
        /// Unit-length normal of the vector the two points define, from the overload above.
        /// </summary>
        public static LORRAVIA2DVector GetNormalVector(LORRAVIA2DPoint firstPoint, LORRAVIA2DPoint secondPoint)
        {
            LORRAVIA2DVector normal = GetNormalVector(new LORRAVIA2DVector(firstPoint, secondPoint));
            normal.Normalize();
            return normal;
        }

        /// <summary>
        /// Direction angle of the vector from firstPoint to secondPoint, counterclockwise from +X,
        /// in [0, 360) degrees or [0, 2π) radians. Atan2 gives (-180, 180], so a negative result
        /// gets one full turn added. Example: from (0,0) to (0,-1) gives -90, returned as 270.
        /// </summary>
        public static double GetPositiveAngleBetween2Points(LORRAVIA2DPoint firstPoint, LORRAVIA2DPoint secondPoint, bool inDegrees = true)
        {
            LORRAVIA2DPoint vec = new LORRAVIA2DPoint(secondPoint);
            vec -= firstPoint;

            // Points closer than 1e-6 on both axes give no usable direction and report 0.
            if (Math.Abs(vec.X) < 1e-6 && Math.Abs(vec.Y) < 1e-6)
                return 0;

            double theta = Math.Atan2(vec.Y, vec.X);

            if (inDegrees)
            {
                theta *= BCGEOMETRY_TODEG;
            }

            if (theta < 0)
                theta += inDegrees ? 360 : BCGEOMETRY_TWO_PI;

            return theta;
        }

        /// <summary>
        /// Sign of (b - a)×(c - a): true when c is strictly left of the directed line a→b, a
        /// counterclockwise turn; false when right or exactly collinear. Example: a (0,0), b (1,0),
        /// c (0,1) gives 1, so true.
        /// </summary>
        public static bool isLeft(LORRAVIA2DPoint a, LORRAVIA2DPoint b, LORRAVIA2DPoint c)
        {
            return ((b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X)) > 0;
        }

        /// <summary>
        /// Used in elliptic spray 
        /// </summary>
        /// <param name="xx1"></param>
        /// <param name="yy1"></param>
        /// <param name="xx2"></param>
        /// <param name="yy2"></param>
        /// <param name="xp"></param>
        /// <param name="yp"></param>
        /// <returns></returns>
        public static double DistToInfiniteLine2d(double xx1, double yy1, double xx2, double yy2,
          double xp, double yp)
        {
            // Perpendicular distance from (xp, yp) to the infinite line through the two points:
            // the squared length of the vector to the point minus the squared length of its
            // projection on the unit direction. Coincident line points divide by zero and give
            // NaN. Example: line (0,0)-(2,0) and point (5,3): projection 5, 34 - 25 = 9, distance
            // 3.
            double[] Seg = new double[2];
            double[] Vp = new double[2];
            double[] Unit = new double[2];

            Seg[0] = xx2 - xx1;
            Seg[1] = yy2 - yy1;

            double LenSeg = Math.Sqrt(Seg[0] * Seg[0] + Seg[1] * Seg[1]);

            Unit[0] = Seg[0] / LenSeg;
            Unit[1] = Seg[1] / LenSeg;

            Vp[0] = xp - xx1;
            Vp[1] = yp - yy1;

            double varlp = Unit[0] * Vp[0] + Unit[1] * Vp[1];
            double d2 = Vp[0] * Vp[0] + Vp[1] * Vp[1] - varlp * varlp;
            // Rounding can leave d2 slightly negative for points on the line; taking its magnitude
            // keeps Sqrt from returning NaN.
            d2 = d2 < 0 ? -d2 : d2;

            return Math.Sqrt(d2);
        }

        /// <summary>
        /// Decides whether cross product cp of vectors u and v counts as zero, with a threshold
        /// scaled by maxProduct, the product of each vector's largest absolute component. With
        /// epsilon NaN the threshold is 1e-6, shrunk by maxProduct only when maxProduct lies
        /// strictly between 0 and 0.1; with an explicit epsilon it is epsilon times maxProduct.
        /// Example: u (2,0), v (4, 1e-7), cp 2e-7: NaN gives 1e-6, so zero, while explicit 1e-9
        /// gives 8e-9, so not zero. An explicit epsilon with a zero vector gives threshold 0, and
        /// the strict comparison then returns false.
        /// </summary>
        public static bool CrossProductIsZero(double ux, double uy, double vx, double vy, double cp, double epsilon = double.NaN)
        {
            bool crossProductIsZero = false;
            double maxu = Math.Abs(ux);
            double ayv = Math.Abs(uy);
            if (ayv > maxu)
                maxu = ayv;

            double maxv = Math.Abs(vx);
            ayv = Math.Abs(vy);
            if (ayv > maxv)
                maxv = ayv;

            double maxProduct = maxu * maxv;
            double zero_eps;

            if (double.IsNaN(epsilon))
            {
                //relative epsilon when called
                zero_eps = 1e-6;
                if (maxProduct > 0 && maxProduct < 0.1)
                {
                    zero_eps *= maxProduct;
                }
            }
            else
            {
                zero_eps = epsilon * maxProduct;
            }

            if (Math.Abs(cp) < zero_eps)
                crossProductIsZero = true;

            return (crossProductIsZero);
        }

        public static bool PointsEqual(double x1, double y1, double x2, double y2, double eps)
        {
            // A negative eps asks for an automatic tolerance: BCGEOMETRY_EPS, raised to
            // BCGEOMETRY_EPS times the largest absolute coordinate of either point. Example:
            // coordinates up to 5000 give 5e-6. Both differences must be strictly below eps, so
            // eps 0 never matches.
            if (eps < 0)
            {
                eps = BCGEOMETRY_EPS;

                //adjust eps so we don't introduce rounding errors
                double dx = x1 * BCGEOMETRY_EPS;
                if (dx < 0)
                    dx = -dx;
                if (dx > eps)
                    eps = dx;

                dx = x2 * BCGEOMETRY_EPS;
                if (dx < 0)
                    dx = -dx;
                if (dx > eps)
                    eps = dx;

                dx = y1 * BCGEOMETRY_EPS;
                if (dx < 0)
                    dx = -dx;
                if (dx > eps)
                    eps = dx;

                dx = y2 * BCGEOMETRY_EPS;
                if (dx < 0)
                    dx = -dx;
                if (dx > eps)
                    eps = dx;
            }

            if ((Math.Abs(x1 - x2) < eps) && (Math.Abs(y1 - y2) < eps))
                return (true);

            return (false);
        }

        /// <summary>
        /// Axis-aligned ellipse centered at the origin: x is scaled by ellipseB and y by ellipseA,
        /// so ellipseB is the semi-axis along X and ellipseA along Y. The boundary counts as inside
        /// (&lt;= 1), and an axis below BCGEOMETRY_EPS returns false before any division. Example:
        /// A 1, B 2, point (2,0) gives 4/4 = 1, inside.
        /// </summary>
        public static bool PointInsideEllipse(double x, double y, double ellipseA, double ellipseB)
        {
            if (ellipseA < BCGEOMETRY_EPS || ellipseB < BCGEOMETRY_EPS) // Don't want divide by zero errors
                return false;

            return ((x * x / (ellipseB * ellipseB) + y * y / (ellipseA * ellipseA)) <= 1);
        }

        /// <summary>
        /// Tests only the rectangle's four corners, shifted so the ellipse center is the origin.
        /// The result is true when any corner is inside, and onEdge is true when some but not all
        /// are, so a rectangle wholly inside gives true with onEdge false. A rectangle crossing the
        /// ellipse with no corner inside, or containing it, gives false.
        /// </summary>
        public static bool DoesRectangleEllipseIntersect(LORRAVIA2DRect rect, double ellipseA, double ellipseB, double centerX, double centerY, out bool onEdge)
        {
            bool pointTopLeftInside = PointInsideEllipse(rect.Left - centerX, rect.Top - centerY, ellipseA, ellipseB);
            bool pointTopRightInside = PointInsideEllipse(rect.Right - centerX, rect.Top - centerY, ellipseA, ellipseB);
            bool pointBottomLeftInside = PointInsideEllipse(rect.Left - centerX, rect.Bottom - centerY, ellipseA, ellipseB);
            bool pointBottomRightInside = PointInsideEllipse(rect.Right - centerX, rect.Bottom - centerY, ellipseA, ellipseB);

            bool someTrue = !(pointTopLeftInside && pointTopRightInside && pointBottomLeftInside && pointBottomRightInside);
            bool returnVal = pointTopLeftInside || pointTopRightInside || pointBottomLeftInside || pointBottomRightInside;
            onEdge = (returnVal & someTrue);
            return (returnVal);

        }

        /// <summary>
        /// Intersects segment pt1-pt2 with segment pt3-pt4 and returns 0 when they are parallel or
        /// a collapsed segment lies off the other, 1 when the crossing lies on both segments, and 2
        /// when the lines cross outside at least one segment. tt and ss are the crossing's
        /// parameters along the first and second segment, and pt is the crossing (NaN coordinates
        /// when parallel). myeps 0 selects tolerances scaled from the coordinates, and crossings
        /// near an end snap to that exact end.
        /// </summary>
        public static int LineIntersection(LORRAVIA2DPoint pt1, LORRAVIA2DPoint pt2,
            LORRAVIA2DPoint pt3, LORRAVIA2DPoint pt4, out LORRAVIA2DPoint pt, out double tt, double myeps, out double ss)
        {
            double x = double.NaN;
            double y = double.NaN;
            tt = double.NaN;
            ss = double.NaN;
            double bulgeEpsilon = myeps == 0 ? -1.0 : myeps;
            // First segment collapsed to a point: the answer is whether that point lies on the
            // second segment, with tt 0 and ss from CheckPointOnLine (NaN when off it). The next
            // block does the same with the roles swapped.
            if (pt1.IsEqualTo(pt2, bulgeEpsilon))
            {
                tt = 0;
                x = pt1.X;
                y = pt1.Y;
                pt = new LORRAVIA2DPoint(x, y);
                if (!CheckPointOnLine(pt1.X, pt1.Y, pt3.X, pt3.Y, pt4.X, pt4.Y, out ss, myeps))
                    return (0);
                return (1);
            }
            if (pt3.IsEqualTo(pt4, bulgeEpsilon))
            {
                ss = 0;
                x = pt3.X;
                y = pt3.Y;
                pt = new LORRAVIA2DPoint(x, y);
                if (!(CheckPointOnLine(pt3.X, pt3.Y, pt1.X, pt1.Y, pt2.X, pt2.Y, out tt, myeps)))
                    return (0);
                return (1);
            }

            double t;
            double s;
            double num;
            double ax;
            double ay;
            double bx;
            double by;
            double cx;
            double cy;
            double denom;
            double tol;
            double eps = 0;

            ax = pt2.X - pt1.X;    /* vector a */
            ay = pt2.Y - pt1.Y;
            bx = pt4.X - pt3.X;    /* vector b */
            by = pt4.Y - pt3.Y;
            cx = pt3.X - pt1.X;    /* vector c */
            cy = pt3.Y - pt1.Y;
            // Cramer's rule on pt1 + t·a = pt3 + s·b: denom is a×b, and t = (c×b)/denom with c =
            // pt3 - pt1.
            denom = ax * by - ay * bx;        /* cross product of axb */
            // Before the crossing is known, eps only picks the axis used to derive s below: the
            // caller's value, or BCGEOMETRY_EPS times the largest absolute component of a and b,
            // floored at BCGEOMETRY_EPS.
            if (myeps != 0)
            {
                eps = myeps;
            }
            else
            {
                eps = BCGEOMETRY_EPS * Math.Abs(bx);
                tol = BCGEOMETRY_EPS * Math.Abs(by);
                if (tol > eps)
                    eps = tol;
                tol = BCGEOMETRY_EPS * Math.Abs(ax);
                if (tol > eps)
                    eps = tol;
                tol = BCGEOMETRY_EPS * Math.Abs(ay);
                if (tol > eps)
                    eps = tol;

                if (eps == 0)
                    eps = BCGEOMETRY_EPS;
            }
            // Parallel or collinear lines, judged against BCGEOMETRY_EPS times the component
            // magnitudes, return 0 with pt at NaN and tt, ss still NaN.
            if (CrossProductIsZero(ax, ay, bx, by, denom, BCGEOMETRY_EPS))
            {
                pt = new LORRAVIA2DPoint(x, y);
                return (0);
            }
            num = (cx * by - cy * bx);
            // Example: pt1 (0,0), pt2 (2,0), pt3 (1,-1), pt4 (1,1): a (2,0), b (0,2), c (1,-1),
            // denom 4, num 2, t 0.5, crossing (1,0); bx is 0, so s comes from Y as (0 - (-1))/2 =
            // 0.5, and the result is 1.
            t = num / denom;
            x = pt1.X + ax * t;
            y = pt1.Y + ay * t;
            // s is recovered from the crossing point along whichever axis of b exceeds eps,
            // keeping the divisor away from zero; a second segment below eps on both axes gets s
            // 0.
            if (Math.Abs(bx) > eps)
            {
                s = (x - pt3.X) / bx;
            }
            else if (Math.Abs(by) > eps)
            {
                s = (y - pt3.Y) / by;
            }
            else
            {
                s = 0;
            }

            //Adjust epsilon
            double dx, dy;
            // With myeps 0 the snapping tolerance is rebuilt from GetEpsilon over each segment's
            // ends, taking the larger, in place of the direction-based value.
            if (myeps == 0)
            {
                eps = GetEpsilon(pt1, pt2);
                double tmpEps = GetEpsilon(pt3, pt4);

                if (tmpEps > eps)
                    eps = tmpEps;
            }

            // A crossing within eps of an end on both axes snaps that segment's parameter to
            // exactly 0 or 1, so a crossing at a shared vertex passes the range test below despite
            // rounding. The checks run in order, so when a segment's ends are closer together than
            // eps the later end wins.
            dx = pt1.X - x;
            dx = dx < 0 ? -dx : dx;
            dy = pt1.Y - y;
            dy = dy < 0 ? -dy : dy;
            if (dx < eps && dy < eps)
                t = 0.0;

            dx = pt2.X - x;
            dx = dx < 0 ? -dx : dx;
            dy = pt2.Y - y;
            dy = dy < 0 ? -dy : dy;
            if (dx < eps && dy < eps)
                t = 1.0;

            dx = pt3.X - x;
            dx = dx < 0 ? -dx : dx;
            dy = pt3.Y - y;
            dy = dy < 0 ? -dy : dy;
            if (dx < eps && dy < eps)
                s = 0.0;

            dx = pt4.X - x;
            dx = dx < 0 ? -dx : dx;
            dy = pt4.Y - y;
            dy = dy < 0 ? -dy : dy;
            if (dx < eps && dy < eps)
                s = 1.0;
            tt = t;
            ss = s;
            // Inside both ranges, a snapped parameter replaces the crossing with the exact input
            // end point, checking t before s, so a touch at a vertex reproduces that vertex.
            if ((t >= 0.0) && (t <= 1.0) && (s >= 0.0) && (s <= 1.0))
            {
                if (t == 0)
                {
                    x = pt1.X;
                    y = pt1.Y;
                }
                else if (t == 1)
                {
                    x = pt2.X;
                    y = pt2.Y;
                }
                else if (s == 0)
                {
                    x = pt3.X;
                    y = pt3.Y;
                }
                else if (s == 1)
                {
                    x = pt4.X;
                    y = pt4.Y;
                }
                pt = new LORRAVIA2DPoint(x, y);
                return (1);
            }
            else
            {
                pt = new LORRAVIA2DPoint(x, y);
            }
            // The lines cross, but outside at least one segment: pt holds the line crossing, and
            // tt, ss show how far outside it lies.
            return (2);
        }

        /// <summary>
        /// 2018.05.14
        /// The values must lie in the range:
        /// 0 to 1 then the lines are within the specified 
        /// points of each other.  
        /// </summary>
        /// <param name="line1Pt1"></param>
        /// <param name="line1Pt2"></param>
        /// <param name="line2Pt1"></param>
        /// <param name="line2Pt2"></param>
        /// <param name="t"></param>
        /// <param name="s"></param>
        /// <param name="epsilonDistance"></param>
        /// <returns></returns>
        public static bool CanLinesIntersect(double line1Pt1_X, double line1Pt1_Y, double line1Pt2_X, double line1Pt2_Y, double line2Pt1_X, double line2Pt1_Y, double line2Pt2_X, double line2Pt2_Y,
            out double t, out double s, double eps = double.NaN)
        {
            // Returns true with parameters t (first segment) and s (second) when the segments
            // cross within a small parameter tolerance. A box overlap test with eps rejects
            // distant segments first, and parallel or collinear segments, overlapping or not,
            // return false. With eps NaN it becomes BCGEOMETRY_EPS times the largest maximum X or
            // Y of the two segments.
            t = double.NaN;
            s = double.NaN;
            double maxLine1X = Math.Max(line1Pt1_X, line1Pt2_X);
            double minLine1X = Math.Min(line1Pt1_X, line1Pt2_X);
            double maxLine2X = Math.Max(line2Pt1_X, line2Pt2_X);
            double minLine2X = Math.Min(line2Pt1_X, line2Pt2_X);

            double maxLine1Y = Math.Max(line1Pt1_Y, line1Pt2_Y);
            double minLine1Y = Math.Min(line1Pt1_Y, line1Pt2_Y);
            double maxLine2Y = Math.Max(line2Pt1_Y, line2Pt2_Y);
            double minLine2Y = Math.Min(line2Pt1_Y, line2Pt2_Y);

            if (double.IsNaN(eps))
            {
                //relative epsilon
                var tempMaxX = Math.Max(maxLine1X, maxLine2X);
                var tempMaxY = Math.Max(maxLine1Y, maxLine2Y);
                eps = Math.Max(tempMaxX, tempMaxY) * BCGEOMETRY_EPS;
                if (eps < float.MinValue)
                    eps = BCGEOMETRY_EPS;
            }

            if (maxLine1X < minLine2X - eps)
                return (false);
            if (maxLine2X < minLine1X - eps)
                return (false);
            if (maxLine1Y < minLine2Y - eps)
                return (false);
            if (maxLine2Y < minLine1Y - eps)
                return (false);

            double ax = line1Pt2_X - line1Pt1_X;    /* vector a */
            double ay = line1Pt2_Y - line1Pt1_Y;
            double bx = line2Pt2_X - line2Pt1_X;    /* vector b */
            double by = line2Pt2_Y - line2Pt1_Y;
            double cx = line2Pt1_X - line1Pt1_X;    /* vector c */
            double cy = line2Pt1_Y - line1Pt1_Y;
            double denom = ax * by - ay * bx;        /* cross product of axb */
            // Cramer's rule with c = line2Pt1 - line1Pt1: t = (c×b)/(a×b) along the first segment
            // and s = (c×a)/(a×b) along the second. Example: (0,0)-(2,0) and (1,-1)-(1,1): denom
            // 4, t = 2/4 = 0.5, s = (0 - (-1)·2)/4 = 0.5. Parallelism uses CrossProductIsZero's
            // default threshold.
            if (!CrossProductIsZero(ax, ay, bx, by, denom))
            {
                t = (cx * by - cy * bx) / denom;

                // Parameters up to about 1e-6 outside [0, 1] are still accepted, so near-touches
                // at the ends count before snapping.
                if (t < -1e-6 || t > 1.0000001)
                    return (false);

                s = (cx * ay - cy * ax) / denom;

                if (s < -1e-6 || s > 1.0000001)
                    return (false);

            }
            else
            {
                return (false); //lines are parallel 
            }

            // Near-end parameters snap to exactly 0 or 1, so callers can compare against the ends
            // with plain equality.
            if (t < 1e-6)
                t = 0;
            else if (t > 0.99999)
                t = 1;

            if (s < 1e-6)
                s = 0;
            else if (s > 0.99999)
                s = 1;

            return (true);
        }

        public static bool CanLinesIntersect(LORRAVIA2DPoint line1Pt1, LORRAVIA2DPoint line1Pt2, LORRAVIA2DPoint line2Pt1, LORRAVIA2DPoint line2Pt2, out double t, out double s,
            double eps = double.NaN)
        {
            return (CanLinesIntersect(line1Pt1.X, line1Pt1.Y, line1Pt2.X, line1Pt2.Y, line2Pt1.X, line2Pt1.Y, line2Pt2.X, line2Pt2.Y, out t, out s, eps));
        }

        /// <summary>
        /// True when the two segments cross, with edgeFlag deciding whether an end touch counts:
        /// DONT_TEST_POINT_ON_EDGE needs both parameters strictly inside (0, 1),
        /// POINT_INSIDE_IF_ON_EDGE also accepts an end on one segment when the other is crossed
        /// strictly inside, and any other flag, POINT_OUTSIDE_IF_ON_EDGE included, returns false.
        /// An end touching an end fails both tests. eps_tol is the box tolerance of
        /// CanLinesIntersect.
        /// </summary>
        public static bool DoLinesIntersect(double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4, eBCEdgeFlags edgeFlag, double eps_tol = 1.0e-9)
        {
            double t;
            double s;
            bool doLinesIntersect = false;
            // The first segment's parameter arrives in s and the second's in t; both tests below
            // treat the two parameters symmetrically, so this order does not change the result.
            if (CanLinesIntersect(x1, y1, x2, y2, x3, y3, x4, y4, out s, out t, eps_tol))
            {
                if (edgeFlag == eBCEdgeFlags.DONT_TEST_POINT_ON_EDGE)
                {
                    if (t > 0.0 && t < 1.0 && s > 0.0 && s < 1.0)
                    {
                        doLinesIntersect = true;
                    }
                }
                else if (edgeFlag == eBCEdgeFlags.POINT_INSIDE_IF_ON_EDGE)
                {
                    if (t >= 0 && t <= 1.0 && s > 0.0 && s < 1.0)
                        doLinesIntersect = true;

                    if (!doLinesIntersect && t > 0.0 && t < 1.0 && s >= 0 && s <= 1.0)
                        doLinesIntersect = true;
                }
            }

            return (doLinesIntersect);
        }

        /// <summary>
        /// Orientation of a point list from a shoelace-style sum over each edge from the previous
        /// point to the current, including the wrap from the last point to the first. The sum is
        /// positive for counterclockwise order, so the method returns false then and true for
        /// clockwise or zero-area lists; an empty list returns false. A repeated closing point adds
        /// a zero-length edge and leaves the sum unchanged. Example: (0,0),(1,0),(1,1),(0,1) sums
        /// to 2, so not clockwise.
        /// </summary>
        public static bool IsClockwise(in IList<LORRAVIA2DPoint> points)
        {
            int upperBound = CollectionUtil.UpperBound(points);
            if (upperBound < 0)
                return false;

            double sum = 0;
            for (int i = 0; i <= upperBound; ++i)
            {
                LORRAVIA2DPoint prev = points.ElementAt(i > 0 ? i - 1 : upperBound);
                LORRAVIA2DPoint cur = points.ElementAt(i);
                sum += (prev.X - cur.X) * (prev.Y + cur.Y);
            }

            if (sum > 0.0)
                return (false);

            return (true);
        }

        public static bool IsClockwise(LORRAVIA2DPoint ptA, LORRAVIA2DPoint ptB, LORRAVIA2DPoint ptC)
        {
            return (IsClockwise(ptA.X, ptA.Y, ptB.X, ptB.Y, ptC.X, ptC.Y));
        }

        /// <summary>
        /// area is (b - a)×(c - a), twice the signed area, positive for counterclockwise. Clockwise
        /// is reported only below -tinyEps, where tinyEps is BCGEOMETRY_TINY_EPS times the squared
        /// largest coordinate, so nearly collinear triples count as not clockwise. Example:
        /// (0,0),(0,1),(1,0) gives -1, clockwise.
        /// </summary>
        public static bool IsClockwise(double ax, double ay, double bx, double by, double cx, double cy)
        {
            double maxA = Math.Max(Math.Abs(ax), Math.Abs(ay));
            double maxB = Math.Max(Math.Abs(bx), Math.Abs(by));
            double maxC = Math.Max(Math.Abs(cx), Math.Abs(cy));

            double maxValue = Math.Max(maxA, Math.Max(maxB, maxC));

            double tinyEps = maxValue * maxValue * BCGEOMETRY_TINY_EPS;
            double area = (ax * by - bx * ay - ax * cy + cx * ay + bx * cy - cx * by);

            return (area < -tinyEps);
        }

        /// <summary>
        /// Checks to see if a point is contained inside of the region defined by the boundary points.
        /// Returns -1 if the point falls outside of the boundary, 0 if it is on the boundary, and 1,
        /// if it is inside of the boundary.
        /// </summary>
        /// <param name="point"></param>
        /// <param name="boundary"></param>
        /// <returns></returns>
        public static int IsPointInRegion(Point point, Point[] boundary)
        {
            // Count line crossings...
            int crossings_min = 0, crossings_max = 0;
            double y = 0.0;
            // Follows a vertical line through the point: each segment spanning the point's X adds
            // or subtracts a weight by its X direction, into crossings_min when it passes above
            // the point and crossings_max when below. Only consecutive entries are paired, so a
            // closing edge counts only when the first point is repeated at the end. Inside needs
            // both tallies nonzero, and a segment passing within 1e-5 of the point returns 0 at
            // once.
            for (int i = 0; i < boundary.Length - 1; i++)
            {
                Point start = boundary[i];
                Point end = boundary[i + 1];

                // Segments entirely to the right of the point, or entirely to its left, are
                // skipped with a 1e-5 tolerance; only segments spanning or reaching the point's X
                // vote.
                if (start.X - point.X > 0.00001 && end.X - point.X > 0.00001)
                    continue;

                if (point.X - start.X > 0.00001 && point.X - end.X > 0.00001)
                    continue;

                // Segment exactly vertical at the point's X: the point is on the boundary if its Y
                // lies between the ends within 1e-5; otherwise the segment adds nothing.
                if (start.X == point.X && end.X == point.X)
                {

                    if ((start.Y - point.Y > -0.00001 && point.Y - end.Y > -0.00001)
                        || (point.Y - start.Y > -0.00001 && end.Y - point.Y > -0.00001))
                        return 0; // Point lies on the boundary line
                    continue;
                }

                // Y of the segment's line at the point's X, from slope m and intercept c. A
                // segment whose ends differ in X by 1e-5 or less without being exactly vertical
                // falls through both direction branches below and adds nothing.
                double m = (start.Y - end.Y) / (start.X - end.X);
                double c = start.Y - m * start.X;

                y = m * point.X + c;

                // Some slight messiness here for handling of vertical lines...
                // Minimum bounds:
                int crossExtra;
                // A segment ending exactly at the point's X weighs 1 and one passing across it
                // weighs 2, so two segments meeting at a vertex on that line add up to one full
                // crossing.
                if (start.X == point.X || end.X == point.X)
                {
                    crossExtra = 1;
                }
                else
                {
                    crossExtra = 2;
                }
                // Right-to-left segments subtract and left-to-right ones add. Example:
                // (0,0),(4,0),(4,4),(0,4),(0,0) and point (2,2): the bottom edge adds 2 to
                // crossings_max, the top edge subtracts 2 from crossings_min, the vertical sides
                // are skipped, and the result is 1.
                if (start.X - end.X > 0.00001)
                {
                    if (y - point.Y > 0.00001)
                        crossings_min -= crossExtra;
                    else if (point.Y - y > 0.00001)
                        crossings_max -= crossExtra;
                    else
                        return 0;
                }
                else if (end.X - start.X > 0.00001)
                {
                    if (y - point.Y > 0.00001)
                        crossings_min += crossExtra;
                    else if (point.Y - y > 0.00001)
                        crossings_max += crossExtra;
                    else
                        return 0;
                }
            }

            if (crossings_min != 0 && crossings_max != 0)
                return 1;
            return -1;
        }


        ///<summary>
        /// This function takes a polyline and returns a list of the points which
        /// define vertices.  The list does not contain any points which only define
        /// colinear points.  It does contain points which define arcs. 
        ///</summary>
        /// <param name="polyline"></param>
        /// <param name="pts"></param>
        /// <returns></returns>
        public static bool GetSimplifiedPolyline(in LORRAVIA2DPolyline polyline, List<LORRAVIA2DPoint> pts)
        {
            // GetNumVertices counts a polygon's closure point, which GetVertex does not hold.
            int n = polyline.GetNumVertices() - (polyline.IsPolygon ? 1 : 0);
            int i;

            // Drops interior vertices lying on the segment between their neighbors and appends the
            // rest to pts, which is not cleared first. For a polygon the closure point is left out
            // of n and neighbors wrap around, so the first vertex may be dropped too; for an open
            // polyline both ends are always kept. An open polyline with fewer than three vertices
            // is copied as is, while a polygon with fewer than three vertices besides the closure,
            // or fewer than three surviving, returns false.
            if (n < 3)
            {//Polyline only contains one segment - add them both to list.
                if (!polyline.IsPolygon)
                {
                    for (i = 0; i < polyline.GetNumVertices(); ++i)
                    {
                        pts.Add(polyline.GetVertex(i));
                    }
                    return (true);
                }
                else
                {
                    return (false);
                }
            }

            List<bool> isVertex = new List<bool>(); //array of flags to mark which points are vertices
                                                    //A point will be marked as a vertex if it is an endpoint for the polyline, 
                                                    //it is an start point for an arc in the polyline,
                                                    //or it is not on the line defined by the points
                                                    //immediately before and after the point in question.
            isVertex.Capacity = n;
            isVertex.AddRange(new bool[n]);

            int num_points = n - 1;
            int num_vertices = 0;

            // Example, open (0,0),(1,0),(2,0),(2,1): (1,0) lies on the segment from (0,0) to (2,0)
            // and is dropped, the corner (2,0) is kept, and both ends are kept, so pts receives
            // (0,0),(2,0),(2,1).
            for (i = 0; i <= num_points; i++)
            {
                if (!polyline.IsPolygon && (i == 0 || i == num_points))
                {
                    isVertex[i] = true;
                    ++num_vertices;
                    continue;
                }

                LORRAVIA2DPoint prev = i == 0 ?
                    polyline.GetVertex(num_points) : polyline.GetVertex(i - 1);

                LORRAVIA2DPoint cur = polyline.GetVertex(i);

                LORRAVIA2DPoint next = i < num_points ?
                    polyline.GetVertex(i + 1) : polyline.GetVertex(0);

                // A vertex is dropped when it lies on the segment between its neighbors, with the
                // automatic tolerance (NaN). The neighbors are compared with !=, whose meaning
                // depends on LORRAVIA2DPoint's operator.
                if ((prev != next) && CheckPointOnLine(cur, prev, next, out _, double.NaN))
                {
                    isVertex[i] = false;
                }
                else
                {
                    isVertex[i] = true;
                    ++num_vertices;
                }
            }

            // Checked only for polygons; an open polyline always keeps its two ends and succeeds.
            if (num_vertices < 3 && polyline.IsPolygon)
            {//This list contains no information - either a closed polygon
                //or a polyline using all line or arc (but not both) segments
                return (false);
            }

            pts.Capacity = num_vertices;

            int num_added = 0;
            for (i = 0; i <= num_points; i++)
            {
                if (isVertex[i])
                {
                    pts.Add(polyline.GetVertex(i));
                    ++num_added;
                }
            }
            return (true);
        }

        /// <summary>
        /// Gift-wrapping (Jarvis march) convex hull: fills convex_hull with indices into input_pts
        /// in counterclockwise order, starting from the point with the largest X, ties broken by
        /// largest Y. From the last hull point it picks the unused point with the smallest
        /// direction angle not below the previous step's angle. Returns true when the walk comes
        /// back to the start, and false for fewer than two points, when no candidate remains, or
        /// when the hull grows past the number of points.
        /// </summary>
        public static bool CreateConvexHull(IList<LORRAVIA2DPoint> input_pts, List<int> convex_hull)
        {
            int upperbound = CollectionUtil.UpperBound(input_pts);
            if (upperbound < 1)
                return false;

            // The search starts from the first point and keeps the largest X, then the largest Y.
            LORRAVIA2DPoint max_pt = input_pts[0];
            int max_index = 0;
            for (int i = 0; i <= upperbound; ++i)
            {
                bool t1 = input_pts[i].X > max_pt.X;
                bool t2 = input_pts[i].X == max_pt.X && input_pts[i].Y > max_pt.Y;
                if (t1 || t2)
                {
                    max_pt = input_pts[i];
                    max_index = i;
                }
            }

            // hull_mark flags points already on the hull so they are not chosen again.
            List<bool> hull_mark = new List<bool>(upperbound + 1);
            for (int i = 0; i <= upperbound; ++i)
            {
                hull_mark.Add(false);
            }

            convex_hull.Clear();
            convex_hull.Capacity = upperbound;
            convex_hull.Add(max_index);
            hull_mark[max_index] = true;

            int last_pt_index = max_index;
            const double ANGLE_TOLERANCE = 6.283185307179586e-9;
            double last_angle = 0.0;
            while (true)
            {
                int best_index = -1;
                double best_angle = double.MaxValue;
                double best_angle_dist = double.MaxValue;

                // find first unmarked point to serve as initial point in search
                for (int i = 0; i <= upperbound; ++i)
                {
                    if (!hull_mark[i])
                    {
                        double dy = input_pts[i].Y - input_pts[last_pt_index].Y;
                        double dx = input_pts[i].X - input_pts[last_pt_index].X;

                        double d = dx * dx + dy * dy;
                        double theta = Math.Atan2(dy, dx);
                        if (theta < 0.0)
                            theta += BCGEOMETRY_TWO_PI;

                        // Angles below the previous step's angle are pushed up a full turn, so the
                        // walk never turns clockwise: a candidate behind the current direction
                        // becomes a large angle rather than a small one.
                        if (theta < last_angle)
                            theta += BCGEOMETRY_TWO_PI;

                        // A smaller angle wins, and one within ANGLE_TOLERANCE of the best also
                        // wins when it is nearer; for equal angles the nearer point is taken,
                        // which keeps collinear points on a hull edge, nearest first.
                        if ((Math.Abs(theta - best_angle) < ANGLE_TOLERANCE && d < best_angle_dist) ||
                           (theta < best_angle))
                        {
                            best_angle = theta;
                            best_index = i;
                            best_angle_dist = d;
                        }

                    }
                }

                // The start stays marked during the first search so it is not the first step; it
                // is unmarked afterwards so it can be found again, which is how the loop detects
                // that the hull has closed.
                if (convex_hull.Count == 1)
                {
                    hull_mark[max_index] = false;
                }
                // best_index -1 means no unmarked point was left to choose. The length check stops
                // the loop once it has added more indices than there are points.
                if (-1 == best_index || CollectionUtil.UpperBound(convex_hull) > upperbound)
                {
                    return false;
                }

                // Choosing the start again closes the hull; it is not added twice, so the list
                // holds each hull vertex once.
                if (max_index == best_index)
                {
                    return true; //completed
                }

                convex_hull.Add(best_index);
                hull_mark[best_index] = true;
                last_pt_index = best_index;
                last_angle = best_angle;
            }
        }

        #region Truncate Angle
        /// <summary>
        /// Moves angle in place into [0, 360) for type BCGEOMETRY_DEGREES (0) or [0, 2π) for
        /// BCGEOMETRY_RADIANS (1) by adding or subtracting one full turn at a time; any other type
        /// leaves it unchanged. Example: -30 degrees becomes 330 and 725 becomes 5. Very large
        /// magnitudes take many iterations.
        /// </summary>
        public static void TruncateAngle(int type, ref double angle)
        {
            if (type == BCGEOMETRY_DEGREES)
            {
                while (angle >= 360.0)
                {
                    angle = angle - 360.0;
                }
                while (angle < 0.0)
                {
                    angle = angle + 360.0;
                }
            }
            else if (type == BCGEOMETRY_RADIANS)
            {
                while (angle >= BCGEOMETRY_TWO_PI)
                {
                    angle = angle - BCGEOMETRY_TWO_PI;
                }
                while (angle < 0.0)
                {
                    angle = angle + BCGEOMETRY_TWO_PI;
                }
            }
        }

        /// <summary>
        /// Counterclockwise angle of vec from +X in [0, 360) degrees by default, or in radians for
        /// any angletype other than BCGEOMETRY_DEGREES. Atan2 returns (-π, π], so negative values
        /// are lifted by a full turn. Example: (0,-1) gives -π/2, then 3π/2, then 270 degrees.
        /// </summary>
        public static double GetCCWAngle(LORRAVIA2DVector vec, int angletype = BCGEOMETRY_DEGREES)
        {
            double angle = Math.Atan2(vec.Y, vec.X);
            while (angle < 0.0)
                angle += BCGEOMETRY_TWO_PI;
            while (angle >= BCGEOMETRY_TWO_PI)
                angle -= BCGEOMETRY_TWO_PI;
            if (angletype == BCGEOMETRY_DEGREES)
            {
                angle = ConvertToDegrees(angle);
            }
            return (angle);
        }

        public static double GetCOSAngle(Point pt_1, Point pt_angle, Point pt_2)
        {
            return (GetCosAngle(pt_1.X, pt_1.Y, pt_angle.X, pt_angle.Y, pt_2.X, pt_2.Y));
        }

        public static double GetCOSAngle(LORRAVIA2DPoint pt_1, LORRAVIA2DPoint pt_angle, LORRAVIA2DPoint pt_2)
        {
            return (GetCosAngle(pt_1.X, pt_1.Y, pt_angle.X, pt_angle.Y, pt_2.X, pt_2.Y));
        }

        /// <summary>
        /// Cosine of the angle at pt_angle between the rays to pt_1 and pt_2, from the dot product
        /// over the product of lengths; rounding above 1 is clamped to 1. When the length product
        /// is not above BCGEOMETRY_EPS there is no angle and double.MaxValue is returned, which
        /// callers must check before using the value as a cosine. Example: pt_1 (1,0), pt_angle
        /// (0,0), pt_2 (0,2) gives 0, a right angle.
        /// </summary>
        public static double GetCosAngle(double pt_1X, double pt_1Y, double pt_angleX, double pt_angleY, double pt_2X, double pt_2Y)
        {
            LORRAVIA2DVector v1 = new LORRAVIA2DVector(pt_1X - pt_angleX, pt_1Y - pt_angleY);
            LORRAVIA2DVector v2 = new LORRAVIA2DVector(pt_2X - pt_angleX, pt_2Y - pt_angleY);

            double v1_dot_v2 = v1.DotProduct(v2);
            double len = v1.Length() * v2.Length();
            if (len > BCGEOMETRY_EPS)
            {
                double cos_angle = v1_dot_v2 / len;
                if (cos_angle > 1.0)
                    cos_angle = 1.0;
                return (cos_angle);
            }
            return double.MaxValue; //undefined.
        }
        #endregion Truncate Angle

        public static void RotatePoint(LORRAVIA2DPoint pt, double angle, LORRAVIA2DPoint center, int angletype)
        {
            // angletype BCGEOMETRY_DEGREES (0) converts degrees to radians; any other value is
            // taken as radians, and positive angles turn counterclockwise. Example: rotating (2,1)
            // by 90 degrees about (1,1): relative (1,0) turns to (0,1), and pt becomes (1,2).
            if (angletype == BCGEOMETRY_DEGREES)
            {
                angle = ConvertToRadians(angle);
            }
            // The caller's point is changed in place; the - operator makes a new point.
            LORRAVIA2DPoint rel = pt - center;
            double pt_x = rel.X * Math.Cos(angle) - rel.Y * Math.Sin(angle);
            double pt_y = rel.X * Math.Sin(angle) + rel.Y * Math.Cos(angle);

            pt.Set(pt_x + center.X, pt_y + center.Y);
        }

        /// <summary>
        /// Counterclockwise rotation about the origin by angle in radians, written to xout and
        /// yout. Example: (1,0) by π/2 gives (0,1) up to rounding.
        /// </summary>
        public static void RotatePointAboutOrigin(double xin, double yin,
            double angle, ref double xout, ref double yout)
        {
            xout = xin * Math.Cos(angle) - yin * Math.Sin(angle);
            yout = xin * Math.Sin(angle) + yin * Math.Cos(angle);
            return;
        }

        /// <summary>
        /// Finds the center of the circle through m_ArcPts[0..2] and writes it into ptArcCenter,
        /// which is reset to (0,0) first, so a failure leaves (0,0). Equal distance from center (h,
        /// k) to two points gives the linear equation (x0² - x1²) + (y0² - y1²) = 2(x0 - x1)h +
        /// 2(y0 - y1)k; one is built for points 0,1 and one for 1,2, k is found by eliminating h,
        /// and h comes back from the first equation. bSwap reverses the point order, changing which
        /// pair forms the first equation, which helps when points 0 and 1 share an X.
        /// </summary>
        public static bool FindArcCenter(LORRAVIA2DPoint[] m_ArcPts, LORRAVIA2DPoint ptArcCenter, bool bSwap = false)
        {
            int ii;
            double[] a1 = new double[2];
            double[] b1 = new double[2];
            double[] c1 = new double[2];
            double[] c2 = new double[2];
            double[] f1 = new double[2];
            double denom, s, temp1, temp2, temp3;
            double[] x = new double[3];
            double[] y = new double[3];

            if (bSwap)
            {
                x[0] = m_ArcPts[2].X;
                y[0] = m_ArcPts[2].Y;
                x[1] = m_ArcPts[1].X;
                y[1] = m_ArcPts[1].Y;
                x[2] = m_ArcPts[0].X;
                y[2] = m_ArcPts[0].Y;
            }
            else
            {
                x[0] = m_ArcPts[0].X;
                y[0] = m_ArcPts[0].Y;
                x[1] = m_ArcPts[1].X;
                y[1] = m_ArcPts[1].Y;
                x[2] = m_ArcPts[2].X;
                y[2] = m_ArcPts[2].Y;
            }
            ptArcCenter.Set(0.0, 0.0);
            temp1 = Math.Abs(x[0]);
            for (ii = 0; ii < 3; ++ii)
            {
                if (Math.Abs(x[ii]) > temp1)
                {
                    temp1 = Math.Abs(x[ii]);
                }
                if (Math.Abs(y[ii]) > temp1)
                {
                    temp1 = Math.Abs(y[ii]);
                }
            }
            // temp2 is BCGEOMETRY_EPS times the largest absolute coordinate; the divisions go
            // ahead only when both divisors exceed it, so collinear points (denom near 0) or a
            // first pair with equal X (c1[0] near 0) return false.
            temp2 = BCGEOMETRY_EPS * temp1;

            a1[0] = x[0] * x[0] - x[1] * x[1];
            c1[0] = 2.0 * x[0] - 2.0 * x[1];
            b1[0] = y[0] * y[0] - y[1] * y[1];
            c2[0] = 2.0 * y[0] - 2.0 * y[1];
            a1[1] = x[1] * x[1] - x[2] * x[2];
            c1[1] = 2.0 * x[1] - 2.0 * x[2];
            b1[1] = y[1] * y[1] - y[2] * y[2];
            c2[1] = 2.0 * y[1] - 2.0 * y[2];

            f1[0] = a1[0] + b1[0];
            f1[1] = a1[1] + b1[1];
            s = f1[0];
            temp3 = c2[0];
            f1[0] = f1[0] * c1[1];
            c2[0] = c2[0] * c1[1];
            f1[1] = f1[1] * c1[0];
            c2[1] = c2[1] * c1[0];

            // Example: (1,0),(0,1),(-1,0): both equations have a zero left side, c1 = (2,2) and c2
            // = (-2,2), so denom = -4 - 4 = -8, t2 = 0 and t1 = 0, giving center (0,0).
            denom = c2[0] - c2[1];
            if (Math.Abs(denom) > temp2 && Math.Abs(c1[0]) > temp2)
            {
                double t2 = (f1[0] - f1[1]) / denom;

                double t1 = (s - t2 * temp3) / c1[0];
                ptArcCenter.Set(t1, t2);

                return (true);
            }
            return (false);
        }

        /// <summary>
        /// Tessellates the arc from m_ArcPts[0] through m_ArcPts[1] to m_ArcPts[2] into
        /// arArcPoints, which is cleared first. With a center found, the start point is rotated
        /// about it in m_NumArcSegments equal steps, giving m_NumArcSegments + 1 points, the last
        /// on the end point up to rounding. Without a center, collinear distinct points are joined
        /// by straight interpolation, a repeated point gives a circle or half circle, and three
        /// identical points give one point.
        /// </summary>
        public static void GenerateArcFrom3Points(LORRAVIA2DPoint[] m_ArcPts, int m_NumArcSegments, List<LORRAVIA2DPoint> arArcPoints)
        {
            int i, j, nk = 0, nm;
            int num_common_pts = 0;
            int index = 0;
            double angle_incr = 0.0;
            double[] angles = new double[3];
            double[] angles2 = new double[3];
            double[] x = new double[3];
            double[] y = new double[3];
            double theta, dtheta, p;
            double xnew = 0.0, ynew = 0.0;
            LORRAVIA2DPoint arc_center = new LORRAVIA2DPoint();
            arArcPoints.Clear();

            // Zero or negative segment counts fall back to 48 steps.
            if (m_NumArcSegments <= 0)
                m_NumArcSegments = 48;

            x[0] = m_ArcPts[0].X;
            y[0] = m_ArcPts[0].Y;
            x[1] = m_ArcPts[1].X;
            y[1] = m_ArcPts[1].Y;
            x[2] = m_ArcPts[2].X;
            y[2] = m_ArcPts[2].Y;

            // The reversed-order retry covers inputs whose first two points share an X.
            bool found_arc_center = FindArcCenter(m_ArcPts, arc_center);
            if (!found_arc_center)
                found_arc_center = FindArcCenter(m_ArcPts, arc_center, true);

            if (found_arc_center)
            {
                i = 0;
                while (i <= 2)
                {
                    angles[i] = Math.Atan2((m_ArcPts[i].Y - arc_center.Y), (m_ArcPts[i].X - arc_center.X));
                    if (angles[i] < 0.0)
                        angles[i] += BCGEOMETRY_TWO_PI;
                    ++i;
                }

                i = 0;
                while (i <= 2)
                {
                    angles2[i] = angles[i];
                    ++i;
                }
                // First tries the counterclockwise sweep by lifting the middle and end angles so
                // each exceeds the one before. It is accepted when the angles are strictly
                // increasing and span under a full turn, meaning the middle point lies on the
                // counterclockwise path from start to end; otherwise the original angles are
                // lowered instead for a clockwise sweep and theta comes out negative.
                if (angles[1] < angles[0])
                    angles[1] += BCGEOMETRY_TWO_PI;
                if (angles[2] < angles[1])
                    angles[2] += BCGEOMETRY_TWO_PI;
                theta = angles[2] - angles[0];

                if ((angles[0] < angles[1]) && (angles[1] < angles[2]) && (theta < BCGEOMETRY_TWO_PI))
                {
                    angle_incr = (theta / (double)(m_NumArcSegments));
                }
                else
                {
                    i = 0;
                    while (i <= 2)
                    {
                        angles[i] = angles2[i];
                        ++i;
                    }
                    if (angles[1] > angles[0])
                        angles[1] -= BCGEOMETRY_TWO_PI;
                    if (angles[2] > angles[1])
                        angles[2] -= BCGEOMETRY_TWO_PI;
                    theta = angles[2] - angles[0];
                    angle_incr = (theta / (double)(m_NumArcSegments));
                }
                // Example: (1,0),(0,1),(-1,0) around (0,0) give angles 0, π/2 and π; the
                // counterclockwise sweep is accepted with theta π, and 4 segments give points at
                // 0, 45, 90, 135 and 180 degrees.
                arArcPoints.Add(new LORRAVIA2DPoint(m_ArcPts[0]));
                for (index = 1; index <= (m_NumArcSegments); ++index)
                {
                    RotatePointAboutOrigin(x[0] - arc_center.X, y[0] - arc_center.Y, index * angle_incr, ref xnew, ref ynew);
                    arArcPoints.Add(new LORRAVIA2DPoint(xnew + arc_center.X, ynew + arc_center.Y));
                }
            }
            else
            {
                // No center means the points are collinear or repeat; exact coordinate equality
                // counts the coincident pairs and keeps the last pair found in i1 and i2.
                int i1 = -1;
                int i2 = -1;
                num_common_pts = 0;
                for (i = 0; i <= 1; ++i)
                {
                    for (j = i + 1; j <= 2; ++j)
                    {
                        if (x[i] == x[j] && y[i] == y[j])
                        {
                            ++num_common_pts;
                            i1 = i;
                            i2 = j;
                        }
                    }
                }
                if (0 == num_common_pts)
                {
                    // Collinear distinct points: the output is straight-line interpolation, half
                    // the segment count per leg, each leg ending on its end point. Example: 48
                    // segments gives 24 steps of 1/24 per leg.
                    p = 1.0 / ((double)(m_NumArcSegments / 2));
                    arArcPoints.Add(new LORRAVIA2DPoint(m_ArcPts[0]));
                    for (j = 1; j < m_NumArcSegments / 2; ++j)
                        arArcPoints.Add(new LORRAVIA2DPoint(x[0] * (1.0 - j * p) + j * p * x[1],
                            y[0] * (1.0 - j * p) + j * p * y[1]));

                    // The middle point is added as the caller's own object while all others are
                    // new instances, so changing that list entry later changes m_ArcPts[1]. For an
                    // even count n this branch yields n + 1 points, like the arc branch.
                    arArcPoints.Add(m_ArcPts[1]);
                    for (j = 1; j <= m_NumArcSegments / 2; ++j)
                        arArcPoints.Add(new LORRAVIA2DPoint(x[1] * (1.0 - j * p) + j * p * x[2],
                            y[1] * (1.0 - j * p) + j * p * y[2]));
                }
                else if (1 == num_common_pts)
                {
                    // nk is the index outside the coincident pair. With nk 1, points 0 and 2
                    // coincide and a full circle is drawn with the segment from point i1 to point
                    // 1 as diameter; otherwise point 1 coincides with an end and a half circle is
                    // drawn starting from the distinct point nk. The center is the midpoint of
                    // points i1 and nk.
                    if (i1 != 0 && i2 != 0)
                        nk = 0;
                    else if (i1 != 1 && i2 != 1)
                        nk = 1;
                    else if (i1 != 2 && i2 != 2)
                        nk = 2;

                    if (nk == 1)
                    {
                        arArcPoints.Add(new LORRAVIA2DPoint(x[i1], y[i1]));
                        nm = i1;
                        dtheta = BCGEOMETRY_TWO_PI;
                    }
                    else
                    {
                        arArcPoints.Add(new LORRAVIA2DPoint(x[nk], y[nk]));
                        nm = nk;
                        dtheta = Math.PI;
                    }
                    arc_center.Set((x[i1] + x[nk]) / 2.0, (y[i1] + y[nk]) / 2.0);

                    // The loop below stops one step short, so these cases give m_NumArcSegments
                    // points, neither repeating the start nor reaching the half circle's far end.
                    angle_incr = dtheta / (double)(m_NumArcSegments);
                    for (int l = 1; l < m_NumArcSegments; ++l)
                    {
                        RotatePointAboutOrigin(x[nm] - arc_center.X, y[nm] - arc_center.Y, l * angle_incr, ref xnew, ref ynew);
                        arArcPoints.Add(new LORRAVIA2DPoint(xnew + arc_center.X, ynew + arc_center.Y));
                    }
                }
                else
                {
                    // all three points are coincident
                    arArcPoints.Add(new LORRAVIA2DPoint(m_ArcPts[0]));
                }
            }
        }
        /// <summary>
        /// Builds three circle points at start_angle, halfway along the counterclockwise sweep, and
        /// end_angle, all in degrees counterclockwise from +X, and passes them to
        /// GenerateArcFrom3Points, so the arc runs counterclockwise from start to end. Equal start
        /// and end angles put the midpoint a half turn away.
        /// </summary>
        public static void GenerateArcFromCenterAngles(LORRAVIA2DPoint centerpt, double radius, double start_angle, double end_angle, int m_NumArcSegments, List<LORRAVIA2DPoint> arArcPoints)
        {
            LORRAVIA2DPoint[] m_ArcPts = new LORRAVIA2DPoint[] { new LORRAVIA2DPoint(), new LORRAVIA2DPoint(), new LORRAVIA2DPoint() };
            // Each point starts at angle 0 on the circle, (center.X + radius, center.Y), and is
            // then rotated about the center to its own angle.
            for (int i = 0; i < 3; ++i)
            {
                m_ArcPts[i].Set(centerpt.X + radius, centerpt.Y);

            }
            RotatePoint(m_ArcPts[0], start_angle, centerpt, BCGEOMETRY_DEGREES);

            double mid_angle;
            {
                double diff = end_angle - start_angle;
                // A sweep within BCGEOMETRY_EPS of zero becomes a full turn, and a negative one is
                // lifted by full turns, so the midpoint is always taken along the counterclockwise
                // sweep.
                while (Math.Abs(diff) < BCGEOMETRY_EPS)
                {
                    diff += 360.0;
                }
                while (diff < 0.0)
                {
                    diff += 360.0;
                }
                diff = diff / 2.0;
                // Example: start 350, end 10: diff -340 becomes 20, half is 10, and the midpoint
                // 360 wraps to 0.
                mid_angle = diff + start_angle;
                while (mid_angle >= 360.0)
                {
                    mid_angle -= 360.0;
                }
            }
            RotatePoint(m_ArcPts[1], mid_angle, centerpt, BCGEOMETRY_DEGREES);
            RotatePoint(m_ArcPts[2], end_angle, centerpt, BCGEOMETRY_DEGREES);
            GenerateArcFrom3Points(m_ArcPts, m_NumArcSegments, arArcPoints);
        }

        public static void GenerateArcFromBulge(LORRAVIA2DPoint pt1, LORRAVIA2DPoint pt2, double bulge,
            int m_NumArcSegments, List<LORRAVIA2DPoint> arArcPoints)
        {
            // Bulge arc between pt1 and pt2: the third point sits off the chord midpoint,
            // perpendicular to the chord, at |bulge| times half the chord length, which is the
            // arc's midpoint when bulge is the usual tangent of a quarter of the included angle.
            // The sign of bulge flips the Z axis of the cross product and so picks the side of the
            // chord. Example: chord 2 and bulge 1 put the third point 1 from the midpoint, a half
            // circle of radius 1; bulge 0 puts it on the chord, so straight interpolation results.
            LORRAVIA2DVector pt2_pt1 = new LORRAVIA2DVector(pt2, pt1);
            double dist = bulge * pt2_pt1.Length() / 2.0;
            dist = dist < 0 ? -dist : dist;

            Vector3D pt3D = new Vector3D(pt2_pt1.X, pt2_pt1.Y, 0);
            Vector3D Unit_Z_Vector = new Vector3D(0, 0, (bulge > 0) ? 1 : -1);
            Vector3D normal = Vector3D.CrossProduct(pt3D, Unit_Z_Vector);
            LORRAVIA2DVector normal_pt = new LORRAVIA2DVector(normal.X, normal.Y);
            normal_pt.Normalize();
            normal_pt *= dist;
            LORRAVIA2DPoint third_pt = ((pt1 + pt2) * 0.5) + normal_pt;
            GenerateArcFrom3Points(new LORRAVIA2DPoint[] { pt1, third_pt, pt2 }, m_NumArcSegments, arArcPoints);
        }

        /// <summary>
        /// Arc from startpt to endpt around centerpt, counterclockwise unless is_ccw_direction is
        /// false. The radius comes from startpt alone, so endpt only supplies a direction. For a
        /// clockwise arc the angles are swapped, the counterclockwise arc from end to start is
        /// built, and the list is reversed so it still begins at startpt; arArcPoints is replaced
        /// with the result.
        /// </summary>
        public static void GenerateArcFromStartEndCenter(LORRAVIA2DPoint startpt, LORRAVIA2DPoint endpt, LORRAVIA2DPoint centerpt,
            int m_NumArcSegments, List<LORRAVIA2DPoint> arArcPoints, bool is_ccw_direction)
        {
            double radius;
            double start_angle, end_angle;
            LORRAVIA2DVector diff = new LORRAVIA2DVector(startpt.X - centerpt.X, startpt.Y - centerpt.Y);
            radius = diff.Length();
            start_angle = GetCCWAngle(diff);
            diff.Set(endpt.X - centerpt.X, endpt.Y - centerpt.Y);
            end_angle = GetCCWAngle(diff);

            if (is_ccw_direction == false)
            {
                double swap = start_angle;
                start_angle = end_angle;
                end_angle = swap;
            }

            List<LORRAVIA2DPoint> local_points = new List<LORRAVIA2DPoint>();
            GenerateArcFromCenterAngles(centerpt, radius, start_angle, end_angle, m_NumArcSegments, local_points);
            if (is_ccw_direction == false)
            {
                local_points.Reverse();
                arArcPoints.Clear();
                arArcPoints.AddRange(local_points);
            }
            else
            {
                arArcPoints.Clear();
                arArcPoints.AddRange(local_points);
            }
        }

        /// <summary>
        /// Arc from startpt around centerpt through angle degrees, counterclockwise for a positive
        /// angle, with the end angle normalized into [0, 360). A negative angle swaps the ends,
        /// builds the counterclockwise arc and reverses it. Example: start at 30 degrees with angle
        /// -60 gives end 330, the arc 330→0→30 counterclockwise, reversed to run 30→330 clockwise.
        /// </summary>
        public static void GenerateArcFromStartCenterAngle(LORRAVIA2DPoint startpt, LORRAVIA2DPoint centerpt, double angle,
            int m_NumArcSegments, List<LORRAVIA2DPoint> arArcPoints)
        {
            double radius;
            double start_angle, end_angle;
            LORRAVIA2DVector diff = new LORRAVIA2DVector(startpt.X - centerpt.X, startpt.Y - centerpt.Y);
            radius = diff.Length();
            start_angle = GetCCWAngle(diff);
            end_angle = start_angle + angle;
            TruncateAngle(BCGEOMETRY_DEGREES, ref end_angle);

            if (angle < 0)
            {
                double swap = end_angle;
                end_angle = start_angle;
                start_angle = swap;
            }

            List<LORRAVIA2DPoint> local_points = new List<LORRAVIA2DPoint>();
            GenerateArcFromCenterAngles(centerpt, radius, start_angle, end_angle, m_NumArcSegments, local_points);
            if (angle < 0)
            {
                local_points.Reverse();
                arArcPoints.Clear();
                arArcPoints.AddRange(local_points);
            }
            else
            {
                arArcPoints.Clear();
                arArcPoints.AddRange(local_points);
            }
        }

        /// <summary>
        /// Chooses a segment count from a target spacing: a first 20-segment pass measures the arc
        /// with Polyline2D.GetLength, the count is that length divided by arc_length, truncated and
        /// raised to at least 2, and the arc is built again with it. Example: length 31.4 and
        /// arc_length 5 give 6 segments. The other ArcLength variants below do the same around
        /// their own generator.
        /// </summary>
        public static void GenerateArcFrom3PointsArcLength(LORRAVIA2DPoint[] m_ArcPts, double arc_length, List<LORRAVIA2DPoint> arArcPoints)
        {
            GenerateArcFrom3Points(m_ArcPts, 20, arArcPoints);
            int number_segments = (int)(Polyline2D.GetLength(arArcPoints) / arc_length);
            if (number_segments < 2)
                number_segments = 2;

            arArcPoints.Clear();
            GenerateArcFrom3Points(m_ArcPts, number_segments, arArcPoints);
        }

        public static void GenerateArcFromCenterAnglesArcLength(LORRAVIA2DPoint centerpt, double radius, double start_angle, double end_angle,
            double arc_length, List<LORRAVIA2DPoint> arArcPoints)
        {
            GenerateArcFromCenterAngles(centerpt, radius, start_angle, end_angle, 20, arArcPoints);
            int number_segments = (int)(Polyline2D.GetLength(arArcPoints) / arc_length);
            if (number_segments < 2)
                number_segments = 2;

            arArcPoints.Clear();
            GenerateArcFromCenterAngles(centerpt, radius, start_angle, end_angle, number_segments, arArcPoints);
        }

        public static void GenerateArcFromBulgeArcLength(LORRAVIA2DPoint pt1, LORRAVIA2DPoint pt2, double bulge,
            double arc_length, List<LORRAVIA2DPoint> arArcPoints)
        {
            GenerateArcFromBulge(pt1, pt2, bulge, 20, arArcPoints);
            int number_segments = (int)(Polyline2D.GetLength(arArcPoints) / arc_length);
            if (number_segments < 2)
                number_segments = 2;
            arArcPoints.Clear();
            GenerateArcFromBulge(pt1, pt2, bulge, number_segments, arArcPoints);
        }

        public static void GenerateArcFromStartEndCenterArcLength(LORRAVIA2DPoint startpt, LORRAVIA2DPoint endpt, LORRAVIA2DPoint centerpt,
            double arc_length, List<LORRAVIA2DPoint> arArcPoints, bool is_ccw_direction)
        {
            GenerateArcFromStartEndCenter(startpt, endpt, centerpt, 20, arArcPoints, is_ccw_direction);
            int number_segments = (int)(Polyline2D.GetLength(arArcPoints) / arc_length);
            if (number_segments < 2)
                number_segments = 2;

            arArcPoints.Clear();
            GenerateArcFromStartEndCenter(startpt, endpt, centerpt, number_segments, arArcPoints, is_ccw_direction);
        }
        public static void GenerateArcFromStartCenterAngleArcLength(LORRAVIA2DPoint startpt, LORRAVIA2DPoint centerpt, double angle,
            double arc_length, List<LORRAVIA2DPoint> arArcPoints)
        {
            GenerateArcFromStartCenterAngle(startpt, centerpt, angle, 20, arArcPoints);
            int number_segments = (int)(Polyline2D.GetLength(arArcPoints) / arc_length);
            // <= 2 here and < 2 in the sibling variants both end at a minimum of 2 segments.
            if (number_segments <= 2)
                number_segments = 2;

            arArcPoints.Clear();
            GenerateArcFromStartCenterAngle(startpt, centerpt, angle, number_segments, arArcPoints);
        }
    }
}
