using System.Collections.Generic;

namespace LORRAVIA
{
    /// <summary>
    /// Summary of all the stats linked to a data set. Including the data set itself!
    /// </summary>
    public class SummaryStatistics
    {
        /// <summary>
        /// min, max, mean and stdv start at double.MaxValue after Reset, so an unfilled stats
        /// object compares equal to any other unfilled one in hasSameValues.
        /// </summary>
        public double min, max, mean, stdv;
        public int num_data;

        public List<double> data = new List<double>();

        public SummaryStatistics()
        {
            Reset();
        }

        public SummaryStatistics(SummaryStatistics other)
        {
            Copy(other);
        }
        public static SummaryStatistics getEmptyStats()
        {
            SummaryStatistics new_stats = new SummaryStatistics();
            // max drops to double.MinValue so any later Math.Max against it takes the other value,
            // while min stays at double.MaxValue for Math.Min.
            new_stats.max = double.MinValue;
            return new_stats;
        }

        public void Reset()
        {
            min = max = mean = stdv = double.MaxValue;
            num_data = 0;
            data = new List<double>();
        }

        /// <summary>
        /// Copy a previous set of stats, useful for applying filters and keeping a raw underlying data set.
        /// </summary>
        /// <param name="src"></param>
        public void Copy(SummaryStatistics src)
        {
            mean = src.mean;
            stdv = src.stdv;
            min = src.min;
            max = src.max;
            num_data = src.num_data;
            // The list is copied, so filtering the copy's data leaves the source's data untouched.
            data = new List<double>(src.data);
        }
        public bool hasSameValues(SummaryStatistics other)
        {
            // Exact double equality, and data is not compared, so two stats over different lists
            // can still match.
            return min == other.min && max == other.max && mean == other.mean && stdv == other.stdv && num_data == other.num_data;
        }

    }
}
