/*
 * Holds a list of doubles and computes summary statistics on demand, caching the results. Adding
 * or clearing data sets two dirty flags. recalculate_unsorted refreshes the min, max, mean, range,
 * standard deviation and variance in one pass, while the median needs recalculate, which also
 * sorts a copy into sorted_data. Each getter first calls the recalculation it depends on, so
 * callers never have to trigger it themselves. With no data the recalculations return early and
 * the getters give double.MaxValue as set by initialize_data or clear_data, or 0 if neither has
 * run.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LORRAVIA
{
    public class NumericalDataSet
    {
        /// <summary>
        /// The unsorted flag covers the one-pass statistics and the sorted flag covers the median
        /// and sorted_data; both are set together whenever data changes.
        /// </summary>
        bool needs_to_recalculate_unsorted;
        bool needs_to_recalculate_sorted;
        
        List<double> existing_data = new List<double>();
        List<double> sorted_data = new List<double>();
        /// <summary>
        /// Per-point flags, appended only by add_data_point(double, bool).
        /// </summary>
        List<bool> failed_data = new List<bool>();

        double existing_range;
        double existing_mean, existing_median, existing_std_dev, existing_variance, existing_min, existing_max;

        public NumericalDataSet() : this(true, true)
        {

        }

        public NumericalDataSet(bool pseudo_random) : this(pseudo_random, true)
        {

        }

        public NumericalDataSet(bool pseudo_random, bool rand_algorithm)
        {
        }

        /// <summary>
        /// Returns a copy, so callers cannot change the stored data or get around the dirty flags.
        /// </summary>
        public List<double> GetAllData()
        {
            return new List<double>(existing_data);
        }

        /// <summary>
        /// Resets every cached statistic to double.MaxValue, empties all three lists and reserves
        /// room for the expected count. The capacity is the larger of the current capacity and
        /// predictedNumData, so it never shrinks; a capacity of 100 with a prediction of 10 stays
        /// at 100.
        /// </summary>
        public void initialize_data(int predictedNumData)
        {
            existing_mean = existing_std_dev = existing_min = existing_max = existing_variance = existing_median = existing_range = double.MaxValue;
            needs_to_recalculate_sorted = needs_to_recalculate_unsorted = true;

            int data_capacity = System.Math.Max(existing_data.Capacity, predictedNumData);
            existing_data.Clear();
            sorted_data.Clear();
            failed_data.Clear();

            // The chained assignment gives all three lists the same capacity.
            sorted_data.Capacity = existing_data.Capacity = failed_data.Capacity = data_capacity;
        }

        /// <summary>
        /// Calls recalculate, which refreshes the one-pass statistics before it sorts.
        /// </summary>
        public double get_median()
        {
            recalculate();
            return existing_median;
        }

        public double get_mean()
        {
            recalculate_unsorted();
            return existing_mean;
        }

        public double get_std_dev()
        {
            recalculate_unsorted();
            return existing_std_dev;
        }

        public double get_variance()
        {
            recalculate_unsorted();
            return existing_variance;
        }

        public double get_min()
        {
            recalculate_unsorted();
            return existing_min;
        }

        public double get_max()
        {
            recalculate_unsorted();
            return existing_max;
        }

        public double get_range()
        {
            recalculate_unsorted();
            return existing_range;
        }

        /// <summary>
        /// Grows each list's capacity to exactly the new total when it is short, then appends the
        /// points in their given order.
        /// </summary>
        public void add_data(List<double> pts_to_add)
        {
            int current_capacity = existing_data.Count + pts_to_add.Count;
            if (existing_data.Capacity < current_capacity)
            {
                existing_data.Capacity = current_capacity;
            }
            if (sorted_data.Capacity < current_capacity)
            {
                sorted_data.Capacity = current_capacity;
            }
            if (failed_data.Capacity < current_capacity)
            {
                failed_data.Capacity = current_capacity;
            }

            for (int pt = 0; pt < pts_to_add.Count; pt++)
            {
                existing_data.Add(pts_to_add[pt]);
            }

            needs_to_recalculate_unsorted = true;
            needs_to_recalculate_sorted = true;
        }

        public void add_data(double[] X)
        {
            // Only existing_data's capacity is checked, and when it is short all three lists are
            // set to the new total.
            int current_capacity = existing_data.Count + X.Length;
            if (existing_data.Capacity < current_capacity)
            {
                existing_data.Capacity = current_capacity;
                sorted_data.Capacity = current_capacity;
                failed_data.Capacity = current_capacity;
            }

            for (int pt = 0; pt < X.Length; pt++)
            {
                existing_data.Add(X[pt]);
            }
            needs_to_recalculate_unsorted = true;
            needs_to_recalculate_sorted = true;
        }

        public void add_data_point(double pt_to_add)
        {
            add_data_point(pt_to_add, false);
        }

        /// <summary>
        /// Grows capacity by doubling from a start of 2 (0 → 2 → 4 → 8), so single adds take
        /// amortised constant time. The value and its failed flag are appended together.
        /// </summary>
        public void add_data_point(double pt_to_add, bool failed)
        {
            int current_capacity = existing_data.Count + 1;
            if (existing_data.Capacity < current_capacity)
            {
                int new_capacity;
                if (existing_data.Capacity == 0)
                {
                    new_capacity = 2;
                }
                else
                {
                    new_capacity = 2 * existing_data.Capacity;
                }
                existing_data.Capacity = new_capacity;
                sorted_data.Capacity = new_capacity;
                failed_data.Capacity = new_capacity;
            }

            existing_data.Add(pt_to_add);
            failed_data.Add(failed);

            needs_to_recalculate_unsorted = true;
            needs_to_recalculate_sorted = true;
        }

        public int get_num_data()
        {
            return existing_data.Count;
        }

        public void copy_data_to(out List<double> data)
        {
            data = new List<double>(existing_data);
        }

        /// <summary>
        /// An index at or past the end returns double.MaxValue as a sentinel, while a negative
        /// index reaches the list indexer, which throws ArgumentOutOfRangeException.
        /// </summary>
        public double get_data(int index)
        {
            double pt = double.MaxValue;
            if (index < existing_data.Count)
            {
                pt = existing_data[index];
            }
            return pt;
        }

        /// <summary>
        /// Refreshes the sort first if the data changed, then applies the same end-of-list sentinel
        /// as get_data.
        /// </summary>
        public double get_sorted_data(int index)
        {
            double pt = double.MaxValue;
            recalculate();
            if (index < sorted_data.Count)
            {
                pt = sorted_data[index];
            }
            return pt;
        }

        /// <summary>
        /// Resets the cached statistics to the sentinel and empties existing_data.
        /// </summary>
        public void clear_data()
        {
            existing_mean = existing_std_dev = existing_min = existing_max = existing_variance = existing_median = existing_range = double.MaxValue;
            existing_data.Clear();
            needs_to_recalculate_unsorted = true;
            needs_to_recalculate_sorted = true;
        }

        /// <summary>
        /// Rebuilds sorted_data as an ascending copy and leaves existing_data in insertion order.
        /// </summary>
        public void sort_data()
        {
            sorted_data.Clear();
            for (int index = 0; index < existing_data.Count; index++)
            {
                sorted_data.Add(existing_data[index]);
            }
            sorted_data.Sort();
        }

        public void recalculate_unsorted()
        {
            if (!needs_to_recalculate_unsorted)
            {
                return;
            }
            // With no data the flag stays set, so the first call after data arrives still
            // computes.
            if (existing_data.Count == 0)
            {
                return;
            }

            needs_to_recalculate_unsorted = false;

            double size = existing_data.Count;

            // Seeding min and max with the first value means the comparisons need no sentinels.
            existing_min = existing_max = existing_data[0];
            double avg = 0;
            double rms = 0;
            for (int index = 0; index < existing_data.Count; index++)
            {
                avg += existing_data[index];
                rms += existing_data[index] * existing_data[index];
                if (existing_data[index] < existing_min)
                {
                    existing_min = existing_data[index];
                }
                if (existing_data[index] > existing_max)
                {
                    existing_max = existing_data[index];
                }
            }

            existing_range = System.Math.Abs(existing_max - existing_min);

            existing_mean = avg / size;

            if (size <= 1)
            {
                existing_std_dev = 0.0;
            }
            else
            {
                // Sample variance from the running sums: (n·Σx² − (Σx)²) / (n(n−1)). For 1, 2, 3:
                // n is 3, Σx is 6 and Σx² is 14, so (42 − 36) / 6 = 1 and the standard deviation
                // is 1. Rounding can push the numerator slightly below zero, so it is clamped at 0
                // before the square root.
                double var = System.Math.Max(0.0, ((size * rms) - (avg * avg)) / (size * (size - 1)));
                existing_std_dev = System.Math.Sqrt(var);
            }
            // Variance is the square of the standard deviation, so it is 0 for a single point.
            existing_variance = existing_std_dev * existing_std_dev;
        }

        public void recalculate()
        {
            if (!needs_to_recalculate_sorted)
            {
                return;
            }
            recalculate_unsorted();
            if (existing_data.Count == 0)
            {
                return;
            }

            // middleIndex = (n−1)/2 with integer division, so an odd count takes the true middle
            // and an even count takes the lower of the two middle values: for sorted 1, 2, 3, 4 it
            // is index 1, the value 2.
            int size = existing_data.Count - 1;
            needs_to_recalculate_sorted = false;

            sort_data();
            int middleIndex = size / 2;
            existing_median = sorted_data[middleIndex];
        }

        public static int generatePoisson(double mu, Random random)
        {
            // Multiplies uniforms until the product falls below e^−mu; the count of steps is
            // Poisson(mu). Expected steps grow with mu; the product is kept as a sum of logs.
            double p = -mu;

            // One uniform is already drawn before the loop, and the count records how many more
            // are needed. For mu ≤ 0 the threshold −mu is at least 0 while the log of any value
            // below 1 is negative, so the loop never runs and 0 is returned.
            double rand = System.Math.Log(random.NextDouble());
            int current_poisson_number = 0;
            while (rand >= p)
            {
                rand = rand + System.Math.Log(random.NextDouble());
                current_poisson_number++;
            }
            return current_poisson_number;
        }

        /// <summary>
        /// Starts from getEmptyStats and fills it through the getters, which run any pending
        /// recalculation. The data list is a copy of existing_data in insertion order, and the
        /// sort_data call here only refreshes sorted_data.
        /// </summary>
        public SummaryStatistics GetSummaryStats()
        {
            SummaryStatistics stats = SummaryStatistics.getEmptyStats();
            stats.min = get_min();
            stats.max = get_max();
            stats.mean = get_mean();
            stats.stdv = get_std_dev();
            stats.num_data = get_num_data();
            sort_data();
            stats.data = new List<double>(this.existing_data);
            return stats;
        }
    }
}
