/*
 * Evaluates a polyline given by ordered sample points at x. When x lies outside the sampled range,
 * it extrapolates from the first or last segment.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace LORRAVIA
{
    public class PiecewiseLinearInterpolation
    {
        // calculate and return y-Axis value
        public static double interpolatePieceWiseLinearFunction<T>(IList<T> allSamplePoints, double x)where T : ISamplePoint
        {
            // Fewer than two points cannot form a segment, so 0 is returned.
            if (allSamplePoints.Count() < 2)
            {
                return 0;
            }
            //  assuming monotonic x values
            double xMax = allSamplePoints.Last().getX();
            double xMin = allSamplePoints[0].getX();
            double yMin = allSamplePoints[0].getY();
            double xNext = xMin;
            double yNext = yMin;
            // True when x ascends from the first point to the last. The out-of-range tests flip
            // with it, so descending samples work too.
            bool doubleReversed = xMin < xMax;

            if (doubleReversed && x < xMin || (!doubleReversed && x > xMin))
            {
                xNext = allSamplePoints[1].getX();
                yNext = allSamplePoints[1].getY();
            }
            else if (doubleReversed && x > xMax || (!doubleReversed && x < xMax))
            {
                xMin = allSamplePoints[allSamplePoints.Count() - 2].getX();
                yMin = allSamplePoints[allSamplePoints.Count() - 2].getY();
                xNext = xMax;
                yNext = allSamplePoints[allSamplePoints.Count() - 1].getY();
            }
            else
            {
                // Takes the first segment whose ends bracket x, in either order.
                for (int i = 1; i < allSamplePoints.Count(); i++)
                {
                    xMin = allSamplePoints[i - 1].getX();
                    yMin = allSamplePoints[i - 1].getY();
                    xNext = allSamplePoints[i].getX();
                    yNext = allSamplePoints[i].getY();
                    if ((xMin <= x && x <= xNext) || (xNext <= x && x <= xMin))
                    {
                        break;
                    }
                }
            }
            // Line through the chosen segment. For points (0,0), (10,100), (20,0), x = 15 uses the
            // segment (10,100) to (20,0) and gives -100 * 5 / 10 + 100 = 50. x = -5 extrapolates
            // the first segment to -50.
            return (yNext - yMin) * (x - xMin) / (xNext - xMin) + yMin;
        }
    }
}
