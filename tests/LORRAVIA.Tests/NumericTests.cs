/*
 * Checks numeric helpers against hand-worked values. These cover plane orientation (dip, dip
 * direction, trend, plunge and plane intersections) and piecewise-linear interpolation with
 * extrapolation at the ends. Rounding of interval boundaries and significant digits is also
 * checked, along with small string and bit extensions and the open bounds of range validators.
 */
using System.Collections.Generic;
using LORRAVIA;
using Xunit;

namespace LORRAVIA.Tests
{
    public class NumericTests
    {
        /// <summary>
        /// Fixed coordinates for feeding points to the interpolation.
        /// </summary>
        class Sample : ISamplePoint
        {
            readonly double x, y;
            public Sample(double x, double y) { this.x = x; this.y = y; }
            public double getX() => x;
            public double getY() => y;
        }

        [Fact]
        public void PlaneNormalsAndIntersections()
        {
            var n = new double[3];
            // Dip 30 and dip direction 45 go to a normal and back, and must return unchanged to
            // nine decimals.
            BCPlaneFunctions.ComputePlaneNormal(30, 45, n);
            double dip = 0, dipDir = 0;
            BCPlaneFunctions.ComputeDipDipDirectionFromPlaneNormal(n, ref dip, ref dipDir);
            Assert.Equal(30, dip, 9);
            Assert.Equal(45, dipDir, 9);

            double trend = 0, plunge = 0;
            // The vector has equal parts along negative y and negative z, so it is expected to
            // trend 180 and plunge 45.
            BCPlaneFunctions.VectorToTrendPlunge(new[] { 0.0, -1, -1 }, ref trend, ref plunge);
            Assert.Equal(180, trend, 9);
            Assert.Equal(45, plunge, 9);

            // Two planes dipping 30 in opposite directions (90 and 270) meet in a horizontal line,
            // reported as trend 180 rather than 0.
            Assert.True(BCPlaneFunctions.ComputeLineIntersectionVector(30, 90, 30, 270, ref trend, ref plunge));
            Assert.Equal(180, trend, 9);
            Assert.Equal(0, plunge, 9);
            // Parallel planes have no line of intersection and leave the outputs alone.
            trend = plunge = -1;
            Assert.False(BCPlaneFunctions.ComputeLineIntersectionVector(40, 10, 40, 10, ref trend, ref plunge));
            Assert.Equal(-1, trend);

            // A negative dip is expected to come back positive with the dip direction turned by
            // 180 degrees: 350 becomes 170.
            double d = -30, dd = 350;
            BCPlaneFunctions.CheckOrientationConvention(ref d, ref dd);
            Assert.Equal((30.0, 170.0), (d, dd));
        }

        [Fact]
        public void PiecewiseLinearInterpolatesAndExtendsEndSegments()
        {
            // At x = 2, between (1,2) and (3,4) with slope 1, the value is 3. At -1 the first
            // segment's slope 2 gives -2, and at 4 the last segment gives 4 + 1 = 5.
            var up = new List<Sample> { new Sample(0, 0), new Sample(1, 2), new Sample(3, 4) };
            Assert.Equal(3, PiecewiseLinearInterpolation.interpolatePieceWiseLinearFunction(up, 2), 9);
            Assert.Equal(-2, PiecewiseLinearInterpolation.interpolatePieceWiseLinearFunction(up, -1), 9);
            Assert.Equal(5, PiecewiseLinearInterpolation.interpolatePieceWiseLinearFunction(up, 4), 9);
            // Points listed with x falling still work: 0.5 lies on the segment from (1,2) to
            // (0,0), slope 2, giving 1.
            var down = new List<Sample> { new Sample(3, 4), new Sample(1, 2), new Sample(0, 0) };
            Assert.Equal(1, PiecewiseLinearInterpolation.interpolatePieceWiseLinearFunction(down, 0.5), 9);
            // A single point is expected to give 0, even at its own x of 1.
            Assert.Equal(0, PiecewiseLinearInterpolation.interpolatePieceWiseLinearFunction(new List<Sample> { new Sample(1, 1) }, 1));
        }

        [Fact]
        public void NiceIntervalsAndSignificantDigits()
        {
            // 0.3 to 9.7 in five bins widens to 0 to 10 with bins of 2.
            double min = 0.3, max = 9.7;
            RoundIntervalBoundaries.roundIntervalBoundaries(ref min, ref max, out double size, 5);
            Assert.Equal((0.0, 10.0, 2.0), (min, max, size));
            min = -3.2; max = 7.1;
            // -3.2 to 7.1 with 4 is expected to widen to -5 to 15 in steps of 5.
            RoundIntervalBoundaries.roundIntervalBoundaries2(ref min, ref max, out size, 4);
            Assert.Equal((-5.0, 15.0, 5.0), (min, max, size));
            // Equal values still give bins of nonzero width.
            min = max = 2;
            RoundIntervalBoundaries.roundIntervalBoundaries2(ref min, ref max, out size, 4);
            Assert.True(size > 0 && min < 2 && max > 2);

            // 1234 to two digits gives 1200, and -0.0012839 rounds up in size to -0.0013.
            // Truncating 1289 to three digits drops the 9 without rounding, giving 1280.
            Assert.Equal(1200, RoundDouble.RoundToSignificantDigits(1234, 2), 9);
            Assert.Equal(-0.0013, RoundDouble.RoundToSignificantDigits(-0.0012839, 2), 12);
            Assert.Equal(1280, RoundDouble.TruncateToSignificantDigits(1289, 3), 9);
        }

        [Fact]
        public void StringAndBitExtensions()
        {
            // Only leading space is removed; a lone space becomes the empty string.
            Assert.Equal("a", "a".RemovePrecedingSpace());
            Assert.Equal("ab ", " ab ".RemovePrecedingSpace());
            Assert.Equal("", " ".RemovePrecedingSpace());
            Assert.Equal("ab_", "ab ".ReplaceTrailingSpaceWithUnderscore());
            // MaskBits clears the bits set in its argument: 1111 with 0101 leaves 1010.
            Assert.Equal(0b1010u, 0b1111u.MaskBits(0b0101u));
        }

        [Fact]
        public void RangesWithEmptyBoundsLeaveThemOpen()
        {
            // An empty range string leaves the minimum at int.MinValue, and "[0,]" with an empty
            // upper bound leaves the maximum at double.MaxValue.
            Assert.Equal(int.MinValue, new LORRAVIAIntValidation("", new object()).getMinValue());
            Assert.Equal(double.MaxValue, new LORRAVIADoubleValidation("[0,]", null).getMaxValue());
        }
    }
}
