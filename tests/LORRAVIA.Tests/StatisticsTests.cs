/*
 * Checks NumericalDataSet's mean, sample standard deviation, median, range and summary copy on
 * four values. It also checks that StatsSamples fits whichever enabled distribution type best
 * matches evenly spread uniform or normal data. Types that are left out or do not apply get a NaN
 * score.
 */
using System.Collections.Generic;
using System.Linq;
using LORRAVIA;
using MathNet.Numerics.Distributions;
using Xunit;
using Type = LORRAVIA.StatsDistribution.StatsDistributionType;

namespace LORRAVIA.Tests
{
    public class StatisticsTests
    {
        [Fact]
        public void DataSetMomentsMedianAndSummary()
        {
            var set = new NumericalDataSet();
            set.initialize_data(4);
            // With no data, the mean reads as double.MaxValue.
            Assert.Equal(double.MaxValue, set.get_mean());
            set.add_data(new List<double> { 4, 1, 3 });
            set.add_data_point(2);
            // For 4, 1, 3, 2 the mean is 2.5. The squared deviations 2.25 + 0.25 + 0.25 + 2.25 = 5
            // are divided by n - 1 = 3, giving the standard deviation sqrt(5/3). The range is 4 -
            // 1 = 3.
            Assert.Equal(2.5, set.get_mean(), 12);
            Assert.Equal(System.Math.Sqrt(5.0 / 3), set.get_std_dev(), 12);
            Assert.Equal(2, set.get_median()); // the lower of the two middle values
            Assert.Equal(3, set.get_range());
            Assert.Equal(1, set.get_sorted_data(0));

            var summary = set.GetSummaryStats();
            Assert.Equal((1.0, 4.0, 4), (summary.min, summary.max, summary.num_data));
            // A summary built from another must report the same values.
            Assert.True(summary.hasSameValues(new SummaryStatistics(summary)));
        }

        static StatsSamples Samples(IEnumerable<double> values)
        {
            var samples = new StatsSamples("UCS");
            foreach (var v in values) samples.add_data(v);
            return samples;
        }

        [Fact]
        public void SamplesFitTheSelectedDistributionThatMatchesBest()
        {
            var choice = new Dictionary<Type, bool> { [Type.STATISTICS_NORMAL] = true, [Type.STATISTICS_UNIFORM] = true, [Type.STATISTICS_LOGNORMAL] = true };
            // 200 midpoints of equal cells across -5 to 5 run from -4.975 to 4.975, which sets the
            // expected min and max.
            var uniform = Samples(Enumerable.Range(0, 200).Select(i => -5 + (i + 0.5) / 20));
            var fit = new StatsDistribution();
            var stats = uniform.GetValidStatistics(fit, choice);
            Assert.Equal(Type.STATISTICS_UNIFORM, fit.dist);
            Assert.Equal(200, fit.num_data);
            Assert.Equal(-5 + 0.025, fit.min, 9);
            Assert.Equal(5 - 0.025, fit.max, 9);
            // Types left out, and lognormal for data below zero, get no score.
            Assert.True(double.IsNaN(fit.scores[(int)Type.STATISTICS_LOGNORMAL]));
            Assert.True(double.IsNaN(fit.scores[(int)Type.STATISTICS_GAMMA]));
            // The symmetric data has mean 0, printed with F2 after the "SAMPLED:" label.
            Assert.StartsWith("SAMPLED: mean=0.00 ", uniform.get_chart_footer_text(stats, false, false, "F2"));

            // Normal quantiles at the midpoint probabilities, mean 10 and standard deviation 2,
            // give a sample shaped exactly like that normal.
            var normal = Samples(Enumerable.Range(0, 200).Select(i => Normal.InvCDF(10, 2, (i + 0.5) / 200)));
            normal.GetValidStatistics(fit, choice);
            Assert.Equal(Type.STATISTICS_NORMAL, fit.dist);
            // The chosen normal's score is below lognormal's.
            Assert.True(fit.scores[(int)Type.STATISTICS_LOGNORMAL] > fit.score);

            // Without a distribution to fill there is no data either.
            Assert.Equal(0, normal.GetValidStatistics(null).get_num_data());
        }
    }
}
