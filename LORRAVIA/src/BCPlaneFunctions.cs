using System;
using System.Linq;

namespace LORRAVIA
{
    public static class BCPlaneFunctions
    {
        private const double BCPLANEFUNCTIONS_HUGE_EPS = (0.0000001);
        private const double BCPLANEFUNCTIONS_PI = (3.14159265358979323846);
        private const double BCPLANEFUNCTIONS_TODEG = (57.29577951308232);

        /// <summary>
        /// The array needs at least three elements and is written in place. Positive plunge gives
        /// negative z: trend 90, plunge 0 gives (1, 0, 0); trend 0, plunge 90 gives (0, 0, -1).
        /// </summary>
        public static void TrendPlungeToVector(double trend, double plunge,
            double[] vector)
// computes the components of a point on the unit circle from a trend/plunge
{
            plunge *= (Math.PI / 180.0);
            trend *= (Math.PI / 180.0);

            vector[0] = Math.Cos(plunge) * Math.Sin(trend);
            vector[1] = Math.Cos(plunge) * Math.Cos(trend);
            vector[2] = -Math.Sin(plunge);
        }

        public static void VectorToTrendPlunge(double[] vector, ref double trend,
            ref double plunge)
// converts a vector on the unit circle to trend and plunge
// RFV001: if x and y are both zero, the plunge is -90/90 with trend zero
{
            double s;

            double x = vector[0];
            double y = vector[1];
            double z = vector[2];

            // The angles do not depend on vector length, but this vertical test compares the raw
            // horizontal length with 1e-7. Trend ends in [0, 360).
            s = Math.Sqrt(x * x + y * y);
            if (Math.Abs(s) < BCPLANEFUNCTIONS_HUGE_EPS)
            {  // RFV001 if x and y were zero, then z is either -1 or 1, orthogonal to the plane
                if (z < 0)
                {
                    plunge = 90.0;
                }
                else
                {
                    plunge = -90.0; // RFV001
                }
                trend = 0.0;
                return;
            }
            plunge = Math.Atan(-z / s) * BCPLANEFUNCTIONS_TODEG;
            trend = Math.Atan2(x, y) * BCPLANEFUNCTIONS_TODEG;

            while (trend < 0.0)
                trend += 360.0;
            while (trend > 360.0)
                trend -= 360.0;
            if (trend == 360.0)
                trend = 0.0;
        }

        /// <summary>
        /// Brings dip into [0, 90] and dip direction into [0, 360), turning the dip direction by
        /// 180 whenever the dip is reflected. Example: dip -30, direction 350 gives 30, 170; dip
        /// 120, direction 10 gives 60, 190.
        /// </summary>
        public static void CheckOrientationConvention(ref double dip, ref double dip_dir)
        {
            while (dip >= 360)
                dip -= 360;
            while (dip <= -360)
                dip += 360;
            while (dip_dir >= 360)
                dip_dir -= 360;
            while (dip_dir < 0)
                dip_dir += 360;
            // first deal with the quadrant

            // if quadrant findicates dip of 360 to 180, then use dip = 360 - dip and dd + 180
            // if dip of 180 to 90, then use 180 - dip, dd + 180
            // if negative dip, dd + 180, dip reverse sign

            if (dip < 0)
            {
                dip *= -1;
                dip_dir = dip_dir + 180;
                if (dip_dir >= 360)
                    dip_dir -= 360;
            }
            if (dip > 360)
                dip -= 360;
            if (dip > 270)
            {
                dip = 360 - dip;
                dip_dir = dip_dir + 180;
                if (dip_dir >= 360)
                    dip_dir -= 360;
            }
            if (dip > 180)
                dip -= 180;
            if (dip > 90)
            {
                dip = 180 - dip;
                dip_dir = dip_dir + 180;
                if (dip_dir >= 360)
                    dip_dir -= 360;
            }
            while (dip_dir >= 360)
            {
                dip_dir -= 360;
            }
            while (dip_dir < 0)
                dip_dir += 360;
        }

        /// <summary>
        /// Upward normal for dips in [0, 90], leaning toward the dip direction: dip 90, direction 0
        /// gives (0, 1, 0); dip 0 gives (0, 0, 1).
        /// </summary>
        public static void ComputePlaneNormal(double dip, double dipdir, double[] vec)
        {
            dip *= (Math.PI / 180.0);
            dipdir *= (Math.PI / 180.0);
            vec[0] = Math.Sin(dip) * Math.Sin(dipdir);
            vec[1] = Math.Sin(dip) * Math.Cos(dipdir);
            vec[2] = Math.Cos(dip);
        }

        public static void ComputeDipDipDirectionFromPlaneNormal(double[] vec,
            ref double dip, ref double dipdir)
// takes the plane normal and computes the orientation of the plane
{
            // An upward normal is flipped so the pole points down with a non-negative plunge.
            double x = (vec[2] > 0.0 ? -vec[0] : vec[0]);  // RFV008
            double y = (vec[2] > 0.0 ? -vec[1] : vec[1]);
            double z = (vec[2] > 0.0 ? -vec[2] : vec[2]);
            double s, plunge, trend;

            s = plunge = trend = dip = dipdir = 0.0;
            s = Math.Sqrt(x * x + y * y);
            if (Math.Abs(s) < BCPLANEFUNCTIONS_HUGE_EPS)
            {
                if (z < 0.0)
                {
                    plunge = 90.0;
                }
                else
                {
                    plunge = -90.0;
                }
                trend = 0.0;
            }
            else
            {
                plunge = Math.Atan(-z / s) * BCPLANEFUNCTIONS_TODEG;
                trend = Math.Atan2(x, y) * BCPLANEFUNCTIONS_TODEG;
                for (; trend < 0.0; trend += 360.0)
                    ;
                for (; trend > 360.0; trend -= 360.0)
                    ;
                if (trend == 360.0)
                    trend = 0.0;
            }
            // Example: dip 30, direction 45 gives pole trend 225, plunge 60, so dip 30 and 405,
            // which is brought back to 45 below.
            dipdir = trend + 180.0;
            dip = 90.0 - plunge;
            CheckOrientationConvention(ref dip, ref dipdir);

        }

        /// <summary>
        /// Returns false and leaves trend and plunge untouched when the planes are parallel or
        /// nearly so (squared cross length at most 1e-7).
        /// </summary>
        public static bool ComputeLineIntersectionVector(double dip1,
            double dipdir1, double dip2, double dipdir2, ref double trend,
            ref double plunge)
// RFV009: bug fix... needed to normalize the return value in the trend and plunge
// for those occasions when plunge = -90 and trend != 0
// computes the line resulting from the intersection of two planes whose dip and dipdirection are given
{
            bool retval = false;
            double[] n1 = new double[3];
            double[] n2 = new double[3];
            double[] cp = new double[3];

            ComputePlaneNormal(dip1, dipdir1, n1);
            ComputePlaneNormal(dip2, dipdir2, n2);
            CrossProduct(n1, n2, ref cp);
            if ((cp[0] * cp[0] + cp[1] * cp[1] + cp[2] * cp[2]) > BCPLANEFUNCTIONS_HUGE_EPS)
            {
                // Turned downward so the plunge is non-negative.
                if (cp[2] > 0)
                {
                    cp[0] = -cp[0];
                    cp[1] = -cp[1];
                    cp[2] = -cp[2];
                }
                VectorToTrendPlunge(cp, ref trend, ref plunge);
                retval = true;
            }
            return retval;
        }

        /// <summary>
        /// cp must already hold three elements; they are overwritten.
        /// </summary>
        public static void CrossProduct(double[] n1, double[] n2, ref double[] cp)
// computes the cross product of two three-dim vectors. 
{
            cp[0] = (n1[1] * n2[2] - n1[2] * n2[1]);
            cp[1] = (n1[2] * n2[0] - n1[0] * n2[2]);
            cp[2] = (n1[0] * n2[1] - n1[1] * n2[0]);
        }
    }
}
