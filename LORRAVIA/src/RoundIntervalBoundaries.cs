using System;
using System.Windows;
using System.Collections.Concurrent;
using System.Security;

namespace LORRAVIA
{
    /// <summary>
    /// Rounds histogram bounds to readable bin widths.
    /// </summary>
    public class RoundIntervalBoundaries
    {
        /************************************************************************
           roundIntervalBoundaries()   Adds more significant digits to bin 
                                       boundaries if bins are too small, and
                                       rounds to the nearest power of 10.

           Input:   minv = minimum value for data set
                    maxv = maximum value for data set
                    intervalcount = number of bins to use

           Output:  intervalSize
                    maxv = maximum value for revised bounds
                    minv = minimum value for revised bounds
************************************************************************/
        static public void roundIntervalBoundaries(ref double minv, ref double maxv, out double intervalSize, int intervalCount)
        {
            double tempminv = minv;
            double tempmaxv = maxv;

            double dval, val;
            double delta, deltaMax;
            double dtemp;
            // The tolerance scales with the size of the data and never goes below 1e-9.
            double eps = 1.0e-9 * (Math.Abs(maxv) + Math.Abs(minv));

            if (eps < 1.0e-9)
                eps = 1.0e-9;

            // Round the smallest interval up
            val = (maxv - minv) / intervalCount;
            // When all values are equal (zero width), the bounds are widened by eps on each side
            // so the bins get a nonzero size.
            if (Math.Abs(val) < eps)
            {
                // if everything's the same value
                maxv = maxv + eps;
                minv = minv - eps;
                val = (maxv - minv) / intervalCount;
                intervalSize = val;
                return;
            }

            // Increment the last significant digit by incrementing either 1/2 or one
            if (val < 1)
                dtemp = Math.Pow(10, (int)(Math.Log10(val) - 0.99999));
            else
                dtemp = Math.Pow(10, (int)Math.Log10(val));
            double val2;
            val = val2 = val / dtemp;
            // Rounds the mantissa up to the next half step. For example, 3.7 becomes 4.0, and dval
            // (4.5) is the step after that. This gives a bin width of 0.04 and a growth step of
            // 0.005.
            val = (int)(2.0 * val + 1) * 0.5;
            dval = (int)(2.0 * val2 + 2) * 0.5;
            val = val * dtemp;
            deltaMax = dval * dtemp - val;

            // adjust minv to be evenly divided by val
            if (minv >= 0.0)
                minv = (int)(minv / val) * val;
            else
                minv = (int)(minv / val - 0.9999) * val;

            // Increase max, since we lowered minv and rounded up bin size
            dtemp = minv + intervalCount * val;
            dval = dtemp;
            // Grows the bin width until the bins reach maxv. If rounding stops progress, the
            // unrounded bounds are restored.
            while (dtemp < maxv)
            {
                val += deltaMax;
                dtemp = minv + intervalCount * val;

                if (dtemp <= dval)
                {
                    minv = tempminv;
                    maxv = tempmaxv;
                    intervalSize = (maxv - minv) / intervalCount;
                    return;
                }
                dval = dtemp;
            }
            maxv = dtemp;
            intervalSize = val;
        }

        /************************************************************************
           roundIntervalBoundaries()   Adds more significant digits to bin
                                       boundaries if bins are too small, and
                                       rounds to the nearest power of 10.

           Input:   minv = minimum value for data set
                    maxv = maximum value for data set
                    intervalcount = number of bins to use

           Output:  intervalSize
                    maxv = maximum value for revised bounds
                    minv = minimum value for revised bounds
        ************************************************************************/
        static public void roundIntervalBoundaries2(ref double minv, ref double maxv, out double intervalSize, int intervalCount)
        {
            bool found;
            int  i, j, k;
            double maxrange, testval;
            double dtemp, delta, eps;
            // Candidate widths are 1, 2, 2.5 and 5 times a power of ten. real_interval holds the
            // first one that fits and the three after it, with wrap-around into the next decade.
            double[] interval_list = new double[4] { 1.0, 2.0, 2.5, 5.0 };
            double[] real_interval = new double[4];

            //The largest eps value allowed depends on the number of samples we expect
            double absEps = 1.0e-9;

            // The same scaled tolerance as roundIntervalBoundaries.
            eps = absEps * (Math.Abs(maxv) + Math.Abs(minv));

            if (eps < absEps)
                eps = absEps;

            // Round the smallest interval up
            maxrange = (maxv - minv) / intervalCount;
            if (Math.Abs(maxrange) < eps)
            {
                // if everything's the same value
                maxv = maxv + eps;
                minv = minv - eps;
                maxrange = (maxv - minv) / intervalCount;
                intervalSize = maxrange;
                return;
            }

            intervalSize = maxrange;
            // round interval size to the next higher
            if (maxrange < 1)
                testval = Math.Pow(10, (int)(Math.Log10(maxrange) - 0.99999));
            else
                testval = Math.Pow(10, (int)Math.Log10(maxrange));

            found = false;
            for (i = 0; !found && (i <= 1); i++)
            {
                for (j = 0; !found && (j < 4); j++)
                {
                    if (interval_list[j] * testval * Math.Pow(10, i) >= maxrange)
                        for (k = 0; k < 4; k++)
                        {
                            if (j + k >= 4)
                                real_interval[k] = interval_list[(j + k) % 4] * testval * Math.Pow(10, i + 1);
                            else
                                real_interval[k] = interval_list[(j + k) % 4] * testval * Math.Pow(10, i);

                            found = true;
                        }
                }
            }


            // Tries each candidate width until the floored minimum plus intervalCount bins passes
            // maxv. If none passes, minv and maxv stay as they were and intervalSize stays at the
            // unrounded width.
            for (i = 0; i < 4; i++)
            {
                // adjust minv to be evenly divided by val
                if (minv > 0)
                    delta = real_interval[i] * (int)(minv / real_interval[i]);
                else
                    delta = real_interval[i] * ((int)(minv / real_interval[i] - 0.9999999));

                // Increase max, since we lowered minv and rounded up bin size
                testval = delta + intervalCount * real_interval[i];
                if (testval > maxv)
                {
                    minv = delta;
                    maxv = testval;
                    intervalSize = real_interval[i];
                    return;
                }
            }
        }

    };// RoundIntervalBoundaries
}
