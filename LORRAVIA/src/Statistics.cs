using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.Distributions;
using StatsDistributionType = LORRAVIA.StatsDistribution.StatsDistributionType;

namespace LORRAVIA
{
    /// <summary>
    /// A data set that can also find the distribution type that fits its data best.
    /// </summary>
    public class Statistics : NumericalDataSet
    {
        /// <param name="seed">Seed for sampling; fitting draws no random numbers.</param>
        public Statistics(bool pseudo_random, bool rand_algorithm, int seed = 10116)
            : base(pseudo_random, rand_algorithm)
        {
        }

        public static string get_formatted_string(double value, string displayFormat)
        {
            return value.ToString(displayFormat);
        }

        public static bool has_std_dev(StatsDistributionType type)
        {
            return StatsDistribution.IsStdvEnabled(type);
        }

        /// <summary>
        /// Fits each selected distribution type (all types when selectedDistributions is null) to
        /// the data and keeps the best one in fit_dist. Each type is parameterised from the data's
        /// mean, standard deviation, minimum and maximum, and scored by the Kolmogorov-Smirnov
        /// distance between its CDF and the data (smaller is better); fit_dist.scores holds the
        /// score of every type by its enum value, NaN where the type was not tried or cannot
        /// describe the data (e.g. Lognormal with values of 0 or less). With no data fit_dist is
        /// left as it is.
        /// </summary>
        public void fit_distribution_to_data(ref StatsDistribution fit_dist, Dictionary<StatsDistributionType, bool> selectedDistributions)
        {
            List<double> data = GetAllData();
            if (data.Count == 0)
            {
                return;
            }
            data.Sort();

            double mean = get_mean(), stdv = get_std_dev(), min = get_min(), max = get_max();
            StatsDistributionType best = StatsDistributionType.STATISTICS_NONE;
            double bestScore = double.NaN;

            foreach (StatsDistributionType type in Enum.GetValues(typeof(StatsDistributionType)))
            {
                if (type == StatsDistributionType.STATISTICS_NONE || (int)type >= fit_dist.scores.Length)
                {
                    continue;
                }
                fit_dist.scores[(int)type] = double.NaN;
                if (selectedDistributions != null && !(selectedDistributions.TryGetValue(type, out bool selected) && selected))
                {
                    continue;
                }

                Func<double, double> cdf = get_cdf(type, mean, stdv, min, max);
                if (cdf == null)
                {
                    continue;
                }
                double score = kolmogorov_smirnov(data, cdf);
                fit_dist.scores[(int)type] = score;
                if (!double.IsNaN(score) && (double.IsNaN(bestScore) || score < bestScore))
                {
                    best = type;
                    bestScore = score;
                }
            }

            if (best != StatsDistributionType.STATISTICS_NONE)
            {
                fit_dist.dist = best;
            }
            fit_dist.mean = mean;
            fit_dist.stdv = stdv;
            fit_dist.set_relative_min(mean - min);
            fit_dist.set_relative_max(max - mean);
            fit_dist.score = bestScore;
            fit_dist.num_data = data.Count;
        }

        /// <summary>
        /// Largest distance between the data's empirical CDF and cdf; data must be sorted.
        /// </summary>
        private static double kolmogorov_smirnov(List<double> sorted, Func<double, double> cdf)
        {
            double n = sorted.Count, d = 0.0;
            for (int i = 0; i < sorted.Count; i++)
            {
                double f = cdf(sorted[i]);
                d = Math.Max(d, Math.Max((i + 1) / n - f, f - i / n));
            }
            return d;
        }

        /// <summary>
        /// The CDF of the type with parameters from the moments and range, or null when the type
        /// cannot describe data with these values.
        /// </summary>
        private static Func<double, double> get_cdf(StatsDistributionType type, double mean, double stdv, double min, double max)
        {
            double variance = stdv * stdv;
            double range = max - min;
            switch (type)
            {
                case StatsDistributionType.STATISTICS_NORMAL:
                    if (stdv <= 0) return null;
                    return x => Normal.CDF(mean, stdv, x);
                case StatsDistributionType.STATISTICS_UNIFORM:
                    if (range <= 0) return null;
                    return x => ContinuousUniform.CDF(min, max, x);
                case StatsDistributionType.STATISTICS_TRIANGULAR:
                    {
                        if (range <= 0) return null;
                        double mode = Math.Min(max, Math.Max(min, 3.0 * mean - min - max));
                        return x => Triangular.CDF(min, max, mode, x);
                    }
                case StatsDistributionType.STATISTICS_BETA:
                    {
                        if (range <= 0 || variance <= 0) return null;
                        double m = (mean - min) / range, v = variance / (range * range);
                        double common = m * (1.0 - m) / v - 1.0;
                        double a = m * common, b = (1.0 - m) * common;
                        if (a <= 0 || b <= 0) return null;
                        return x => Beta.CDF(a, b, Math.Min(1.0, Math.Max(0.0, (x - min) / range)));
                    }
                case StatsDistributionType.STATISTICS_EXPONENTIAL:
                    if (min < 0 || mean <= 0) return null;
                    return x => Exponential.CDF(1.0 / mean, x);
                case StatsDistributionType.STATISTICS_LOGNORMAL:
                    {
                        if (min <= 0 || variance <= 0) return null;
                        double sigma2 = Math.Log(1.0 + variance / (mean * mean));
                        double mu = Math.Log(mean) - sigma2 / 2.0;
                        return x => LogNormal.CDF(mu, Math.Sqrt(sigma2), x);
                    }
                case StatsDistributionType.STATISTICS_GAMMA:
                    if (min <= 0 || variance <= 0) return null;
                    return x => Gamma.CDF(mean * mean / variance, mean / variance, x);
                case StatsDistributionType.STATISTICS_FISHER:
                    {
                        // From mean = d2/(d2-2) and the variance formula of the F distribution.
                        if (min < 0 || mean <= 1 || variance <= 0) return null;
                        double d2 = 2.0 * mean / (mean - 1.0);
                        if (d2 <= 4) return null;
                        double denominator = variance * (d2 - 2) * (d2 - 2) * (d2 - 4) - 2.0 * d2 * d2;
                        if (denominator <= 0) return null;
                        double d1 = 2.0 * d2 * d2 * (d2 - 2) / denominator;
                        return x => FisherSnedecor.CDF(d1, d2, x);
                    }
                case StatsDistributionType.STATISTICS_POISSON:
                    if (min < 0 || mean <= 0) return null;
                    return x => Poisson.CDF(mean, x);
                default:
                    return null;
            }
        }
    }
}
