/*
 * Rounds or truncates a double to a given number of significant digits by scaling it with a power
 * of ten taken from its magnitude. Zero returns zero before any logarithm is taken.
 */
using System;

namespace LORRAVIA
{
    public class RoundDouble
    {
        public static double RoundToSignificantDigits(double d, int digits)
        {
            if (d == 0)
                return 0;

            // Scales d into [0.1, 1). For example, 1234.5 gives a scale of 10^4 and a rounded
            // result of 0.12 * 10^4 = 1200 at 2 digits.
            double scale = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(d))) + 1);
            return scale * Math.Round(d / scale, digits);
        }

        public static double TruncateToSignificantDigits(double d, int digits)
        {
            if (d == 0)
                return 0;

            // With 1234.5 and 2 digits the scale is 10^2, so 12.345 truncates to 12 and the result
            // is 1200.
            double scale = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(d))) + 1 - digits);
            return scale * Math.Truncate(d / scale);
        }
    }// RoundDouble

}
