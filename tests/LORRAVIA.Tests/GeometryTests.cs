/*
 * Tests BCGeometry's static helpers, imported with using static, and the LORRAVIA2DPolyline class
 * on small shapes whose answers can be worked out by hand. Some helpers want the point list closed
 * by repeating the very same first point object, which Closed builds; InsidePolygon instead takes
 * an open list and tests the wrap-around edge itself.
 */
using System.Collections.Generic;
using System.Linq;
using LORRAVIA;
using Xunit;
using static LORRAVIA.BCGeometry;

namespace LORRAVIA.Tests
{
    public class GeometryTests
    {
        static LORRAVIA2DPoint P(double x, double y) => new LORRAVIA2DPoint(x, y);

        /// <summary>
        /// Appends the first point object itself, not a copy; the area and centroid helpers accept
        /// only a list closed this way.
        /// </summary>
        static List<LORRAVIA2DPoint> Closed(params LORRAVIA2DPoint[] pts)
        {
            var list = pts.ToList();
            list.Add(list[0]);
            return list;
        }

        [Fact]
        public void PolygonAreaCentroidAndWinding()
        {
            var square = Closed(P(0, 0), P(4, 0), P(4, 2), P(0, 2));
            // A 4 by 2 rectangle listed counter-clockwise: area 4 * 2 = 8, centroid (2, 1).
            Assert.True(PolygonArea(square, out double area));
            Assert.Equal(8, area, 9);
            Assert.Equal(ePolygonCentroidResult.SUCCESS, PolygonCentroid(square, out var c));
            Assert.Equal(2, c.X, 9);
            Assert.Equal(1, c.Y, 9);
            Assert.False(IsClockwise(square));
            Assert.True(IsClockwise(Enumerable.Reverse(square).ToList()));
            // An open list, or one closed by an equal but separate point, is no polygon.
            Assert.False(PolygonArea(new List<LORRAVIA2DPoint> { P(0, 0), P(1, 0), P(0, 1) }, out _));
            var copyClosed = square.Take(4).Append(P(0, 0)).ToList();
            Assert.Equal(ePolygonCentroidResult.INVALID_POLYGON, PolygonCentroid(copyClosed, out _));
        }

        [Fact]
        public void InsidePolygonCountsEdgePointsByFlag()
        {
            var square = new List<LORRAVIA2DPoint> { P(0, 0), P(4, 0), P(4, 4), P(0, 4) };
            Assert.True(InsidePolygon(P(1, 1), square, eBCEdgeFlags.DONT_TEST_POINT_ON_EDGE, double.NaN));
            Assert.False(InsidePolygon(P(5, 1), square, eBCEdgeFlags.DONT_TEST_POINT_ON_EDGE, double.NaN));
            // A ray through a vertex counts once.
            var diamond = new List<LORRAVIA2DPoint> { P(2, 0), P(4, 2), P(2, 4), P(0, 2) };
            // (3,2) lies inside, while (5,2) lies outside at the same height as the vertices (4,2)
            // and (0,2).
            Assert.True(InsidePolygon(P(3, 2), diamond, eBCEdgeFlags.DONT_TEST_POINT_ON_EDGE, double.NaN));
            Assert.False(InsidePolygon(P(5, 2), diamond, eBCEdgeFlags.DONT_TEST_POINT_ON_EDGE, double.NaN));
            // A point on an edge, including the wrap-around edge of an open list.
            foreach (var onEdge in new[] { P(4, 2), P(0, 2), P(2, 0) })
            {
                // 1e-9 is the distance within which a point counts as on an edge; (0,2) lies on
                // the closing edge from (0,4) back to (0,0).
                Assert.True(InsidePolygon(onEdge, square, eBCEdgeFlags.POINT_INSIDE_IF_ON_EDGE, 1e-9));
                Assert.False(InsidePolygon(onEdge, square, eBCEdgeFlags.POINT_OUTSIDE_IF_ON_EDGE, 1e-9));
            }
            // Between two spikes whose tips lie at the point's X, reached from the right.
            var spikes = new[] { new System.Windows.Point(4, -3), new System.Windows.Point(1, -2), new System.Windows.Point(4, -1),
                new System.Windows.Point(4, 1), new System.Windows.Point(1, 2), new System.Windows.Point(4, 3), new System.Windows.Point(4, -3) };
            // -1 means outside and 1 inside: (1,0) sits between the spike tips (1,-2) and (1,2).
            Assert.Equal(-1, IsPointInRegion(new System.Windows.Point(1, 0), spikes));
            Assert.Equal(1, IsPointInRegion(new System.Windows.Point(3, 2), spikes));
        }

        [Fact]
        public void ConvexHullSkipsInnerPoints()
        {
            var pts = new List<LORRAVIA2DPoint> { P(1, 1), P(5, 1), P(3, 2), P(5, 5), P(1, 5), P(2, 4) };
            var hull = new List<int>();
            // The inner points (3,2) and (2,4), indices 2 and 5, are left out of the hull.
            Assert.True(CreateConvexHull(pts, hull));
            Assert.Equal(new[] { 3, 4, 0, 1 }, hull); // starts at the largest X, then counter-clockwise
            // With every X shifted negative, the same indices come back in the same order.
            var left = pts.Select(p => P(p.X - 10, p.Y)).ToList();
            Assert.True(CreateConvexHull(left, hull));
            Assert.Equal(new[] { 3, 4, 0, 1 }, hull);
        }

        [Fact]
        public void SegmentIntersectionsAndDistances()
        {
            // The diagonals of a 4 by 4 square cross at (2,2), halfway along the first segment, so
            // t = 0.5.
            Assert.Equal(1, LineIntersection(P(0, 0), P(4, 4), P(0, 4), P(4, 0), out var pt, out double t, 0, out double s));
            Assert.Equal(2, pt.X, 9);
            Assert.Equal(0.5, t, 9);
            // The lines still meet at (2,2), beyond the end of the short first segment, and the
            // result is 2 rather than 1.
            Assert.Equal(2, LineIntersection(P(0, 0), P(1, 1), P(0, 4), P(4, 0), out _, out t, 0, out s));
            Assert.Equal(0, LineIntersection(P(0, 0), P(4, 0), P(0, 1), P(4, 1), out _, out _, 0, out _));
            Assert.True(DoLinesIntersect(0, 0, 4, 4, 0, 4, 4, 0, eBCEdgeFlags.DONT_TEST_POINT_ON_EDGE));

            Assert.Equal(eSegmentIntersectionContext.InTheMiddle, DistanceToLine(P(0, 0), P(4, 0), P(1, 3), out double d, out var foot));
            Assert.Equal(3, d, 9);
            Assert.Equal(1, foot.X, 9);
            // (7,4) projects past the end (4,0), so the distance is to that end: sqrt(3² + 4²) =
            // 5.
            Assert.Equal(eSegmentIntersectionContext.ClosestToEndPoint, DistanceToLine(P(0, 0), P(4, 0), P(7, 4), out d, out _));
            Assert.Equal(5, d, 9);

            var line = new List<LORRAVIA2DPoint> { P(0, 0), P(4, 0), P(4, 4) };
            // (5,3) is closest to the second segment, (4,0)-(4,4), at (4,3), with squared distance
            // 1.
            Assert.True(ClosestProjectionToPolyline(P(5, 3), line, out var proj, out int seg, out double sq));
            Assert.Equal(1, seg);
            Assert.Equal(1, sq, 9);
            Assert.Equal(3, proj.Y, 9);

            double? sqNormal = 0, sqAlong = 0;
            // Projecting (3,1) onto the line through the origin along (1,1) gives the foot (2,2);
            // the squared normal distance is 1² + 1² = 2, and the squared distance from the origin
            // to the foot is 2² + 2² = 8.
            ProjectionToLine(new LORRAVIA2DValuePoint(3, 1), new LORRAVIA2DValuePoint(0, 0), new LORRAVIA2DValueVector(1, 1), out var foot2, ref sqNormal, ref sqAlong);
            Assert.Equal(2, foot2.X, 9);
            Assert.Equal(2, sqNormal.Value, 9);
            Assert.Equal(8, sqAlong.Value, 9);

            // A horizontal line through the centre of a circle of radius 2 hits it at x = -2 and x
            // = 2.
            Assert.True(IntersectLineCircle(P(-5, 0), P(5, 0), P(0, 0), 2, out var hits));
            Assert.Equal(new[] { -2.0, 2.0 }, hits.Select(h => System.Math.Round(h.X, 9)));
        }

        [Fact]
        public void ArcsRotateAboutTheirCentre()
        {
            var pt = P(2, 1);
            // (2,1) turned 90 degrees about (1,1) becomes (1,2); the point is changed in place.
            RotatePoint(pt, 90, P(1, 1), 0); // 0: degrees
            Assert.Equal(1, pt.X, 9);
            Assert.Equal(2, pt.Y, 9);

            var arc = new List<LORRAVIA2DPoint>();
            // Four steps over 0 to 180 degrees give five points on radius 2, ending at (-2,0).
            GenerateArcFromCenterAngles(P(0, 0), 2, 0, 180, 4, arc);
            Assert.Equal(5, arc.Count);
            Assert.All(arc, a => Assert.Equal(2, a.DistanceTo(P(0, 0)), 9));
            Assert.Equal(-2, arc.Last().X, 9);

            // Three points in a line give a straight line from the first to the last.
            arc.Clear();
            GenerateArcFrom3Points(new[] { P(0, 0), P(1, 0), P(2, 0) }, 4, arc);
            Assert.Equal(new[] { 0, 0.5, 1, 1.5, 2 }, arc.Select(a => a.X));
        }

        [Fact]
        public void PolylineClosesPolygonsAndDropsCollinearVertices()
        {
            // true closes the triangle, a 3-4-5 right triangle: area 3 * 4 / 2 = 6, perimeter 3 +
            // 4 + 5 = 12.
            var tri = new LORRAVIA2DPolyline(new[] { P(0, 0), P(4, 0), P(4, 3) }, true);
            var closed = tri.Points;
            Assert.Equal(4, closed.Count);
            Assert.Same(closed.First(), closed.Last());
            Assert.Equal(6, tri.GetArea(), 9);
            Assert.Equal(12, tri.GetLength(), 9);
            Assert.Equal(12, Perimeter(new[] { P(0, 0), P(4, 0), P(4, 3) }, true), 9);
            Assert.Equal(12, Perimeter(tri), 9);
            Assert.False(tri.IsCrossingSelf());
            // In this order the edges (0,0)-(4,4) and (4,0)-(0,4) cross.
            Assert.True(new LORRAVIA2DPolyline(new[] { P(0, 0), P(4, 4), P(4, 0), P(0, 4) }, true).IsCrossingSelf());

            var withMid = new LORRAVIA2DPolyline(new[] { P(0, 0), P(2, 0), P(4, 0), P(4, 4) }, false);
            var simple = new List<LORRAVIA2DPoint>();
            // (2,0) lies on the line from (0,0) to (4,0) and is dropped, while both open ends are
            // kept.
            Assert.True(GetSimplifiedPolyline(withMid, simple));
            Assert.Equal(new[] { 0.0, 4, 4 }, simple.Select(p => p.X));
            simple.Clear();
            var square = new LORRAVIA2DPolyline(new[] { P(0, 0), P(2, 0), P(4, 0), P(4, 4), P(0, 4) }, true);
            // Closed, the square loses its collinear (2,0) and comes down to 4 points.
            Assert.True(GetSimplifiedPolyline(square, simple));
            Assert.Equal(4, simple.Count);

            // A copy keeps its own points.
            var copy = new LORRAVIA2DPolyline(false);
            copy.CopyAssign(withMid);
            copy.Translate(new LORRAVIA2DVector(1, 0));
            // Translating the copy by (1,0) leaves the source's first X at 0.
            Assert.Equal(0.0, withMid.Points[0].X);
        }
    }
}
