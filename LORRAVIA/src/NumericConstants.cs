/*
 * Holds shared numeric constants: two small tolerances, standard gravity, and unit conversion
 * factors. The factors are named "A_per_B", so multiplying a value in B by the factor gives it in
 * A. For example, 3 ft times RFC_IN_per_ft (12) gives 36 in.
 */
namespace LORRAVIA
{
    public class NumericConstants
    {
        public const double UTILITYEPSILONCLONE = 2.220446049250313e-16;
        public const double DISTANCE_TOLERANCE = 1.0e-05;

        public const double RFC_little_g = 9.80665;

        public const double RFC_M_per_FT = 0.304800;

        /// <summary>
        /// Some factors are written as reciprocals of exact values. For example, 1 / 2.54 inches
        /// per centimetre.
        /// </summary>
        public const double RFC_IN_per_CM = 1 / 2.54;
        public const double RFC_IN_per_ft = 12.0;
        public const double RFC_tonnes_per_MN = 101.97162129779284;
        public const double RFC_kN_per_MN = 1000.0;
        public const double RFC_mm_per_M = 1000.0;
        public const double RFC_lbs_per_MN = 224808.938817056;
        public const double RFC_lbf_per_kg = 2.204622621849;
        public const double RFC_kg_per_lbf = 0.45359237;
        /// <summary>
        /// This is the reciprocal of RFC_M_per_FT.
        /// </summary>
        public const double RFC_FT_per_M = 1 / 0.3048; // 3.28083989501312
        public const double RFC_kips_per_MN = 224.808938817056;
        public const double RFC_tons_per_MN = 112.404469408528;

        public const double RFC_IN_per_MM = 1 / 25.4;
        public const double RFC_cm_per_M = 100.0;
        public const double RFC_IN_per_M = 39.370078740157474;
        public const double RFC_mm2_per_M2 = 1000.0 * 1000.0;
        public const double RFC_IN2_per_MM2 = 0.0015500031000062;
        public const double RFC_IN2_per_M2 = 1550.0031000061995;
        /// <summary>
        /// Squares of inches per foot: 12 * 12 = 144.
        /// </summary>
        public const double RFC_IN2_per_ft2 = 12 * 12;
        public const double RFC_FT2_per_M2 = 10.76391041670972;
        public const double RFC_FT3_per_M3 = 35.31466672148858;
        public const double RFC_FT4_per_M4 = 115.86176745895202;

        public const double RFC_lb_per_kg = 2.20462;
        public const double RFC_ton_per_kg = 0.001;
        public const double RFC_klb_per_kg = 0.0020462; // not really used 

        // time constants
        public const double RFC_min_per_sec = 1.0 / 60.0;
        public const double RFC_hour_per_sec = 1.0 / (60.0 * 60.0);
        public const double RFC_day_per_sec = 1.0 / (60.0 * 60.0 * 24.0);
        public const double RFC_week_per_sec = 1.0 / (60.0 * 60.0 * 24.0 * 7.0);
        public const double RFC_month_per_sec = 3.8051750380517503e-07;
        /// <summary>
        /// A year here is counted as 365 days.
        /// </summary>
        public const double RFC_year_per_sec = 1.0 / (60.0 * 60.0 * 24.0 * 365.0);


    }
}
