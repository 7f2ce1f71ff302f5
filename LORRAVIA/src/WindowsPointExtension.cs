using System;
using System.Windows;

namespace LORRAVIA
{
    public static class WindowsPointExtension
    {
        /// <summary>
        /// Point is a struct, so Offset changes only the local copy and the caller's point stays
        /// unchanged.
        /// </summary>
        public static Point GetOffsetPoint(this Point pt, double offsetX, double offsetY)
        {
            pt.Offset(offsetX, offsetY);
            return pt;
        }

        /// <summary>
        /// This is the extension that returns a shorthand version of calculating the distance between 
        /// the coordinates of two points, it looks like: 
        /// sqrt( (x2-x1)^2 + (y2-y1)^2 ).
        /// See https://www.calculatorsoup.com/calculators/geometry-plane/distance-two-points.php
        /// for a more in depth explanation. 
        /// </summary>
        /// <param name="pt">caller that defines point 1</param>
        /// <param name="pt2">of which the calling point should compute the distance to</param>
        /// <returns></returns>
        public static double DistanceTo(this Point pt, Point pt2)
        {
            // Euclidean distance. For example, from (0,0) to (3,4) the result is 5.
            return Math.Sqrt(Math.Pow((pt2.X - pt.X), 2) + Math.Pow((pt2.Y - pt.Y), 2));
        }
    }
}
