/*
 * Describes one test on a sample value: a comparison type, one or two thresholds, and the stats
 * dimension the test belongs to. is_valid applies the test, and the range test uses both
 * thresholds inclusively. comparator2 is only read when filter_type is FILTER_RANGE, and the other
 * constructors set it to Double.MaxValue.
 */
using System;


namespace LORRAVIA
{
    public class SampleFilter
    {
        /// <summary>
        /// Each member carries two strings through DescriptionWithFileLabel, a short display text
        /// and a file label.
        /// </summary>
        public enum FilterType
        {
            [DescriptionWithFileLabel("<", "LessThan")] FILTER_LESS_THAN,
            [DescriptionWithFileLabel("<=", "LessOrEqual")] FILTER_LESS_THAN_OR_EQUAL,
            [DescriptionWithFileLabel(">", "GreaterThan")] FILTER_GREATER_THAN,
            [DescriptionWithFileLabel(">=", "GreaterOrEqual")] FILTER_GREATER_THAN_OR_EQUAL,
            [DescriptionWithFileLabel("Range", "Range")] FILTER_RANGE
        };

        /// <summary>
        /// Defaults to "less than 1.0", so only values below 1.0 pass until the filter is changed.
        /// </summary>
        public SampleFilter(DataTypeStatsDimension stats_dim)
        {
            this.filter_type = SampleFilter.FilterType.FILTER_LESS_THAN;
            this.comparator = 1.0;
            this.comparator2 = Double.MaxValue;
            this.stats_dim = stats_dim;
        }

        public SampleFilter(SampleFilter.FilterType f, double comparator, DataTypeStatsDimension stats_dim)
        {
            this.filter_type = f;
            this.comparator = comparator;
            this.comparator2 = Double.MaxValue;
            this.stats_dim = stats_dim;
        }

        /// <summary>
        /// The copy shares the same stats_dim object rather than copying it.
        /// </summary>
        public SampleFilter(SampleFilter other)
        {
            this.filter_type = other.filter_type;
            this.comparator = other.comparator;
            this.comparator2 = other.comparator2;
            this.stats_dim = other.stats_dim;
            if (other.stats_dim != null)
            {
                stats_dim = other.stats_dim; 
            }
        }

        /// <summary>
        /// Both ends are inclusive. With min 2 and max 5, both 2 and 5 pass, and 5.1 fails.
        /// </summary>
        public SampleFilter(double min_range, double max_range, DataTypeStatsDimension stats_dim)
        {
            this.filter_type = SampleFilter.FilterType.FILTER_RANGE;
            this.comparator = min_range;
            this.comparator2 = max_range;
            this.stats_dim = stats_dim;
        }

        /// <summary>
        /// A NaN value makes every comparison false, so it fails every filter type. An enum value
        /// outside the listed members passes.
        /// </summary>
        public bool is_valid(double val)
        {
            switch (this.filter_type)
            {
                case SampleFilter.FilterType.FILTER_LESS_THAN:
                    return val < this.comparator;
                case SampleFilter.FilterType.FILTER_LESS_THAN_OR_EQUAL:
                    return val <= this.comparator;
                case SampleFilter.FilterType.FILTER_GREATER_THAN:
                    return val > this.comparator;
                case SampleFilter.FilterType.FILTER_GREATER_THAN_OR_EQUAL:
                    return val >= this.comparator;
                case SampleFilter.FilterType.FILTER_RANGE:
                    return (val >= this.comparator) && (val <= comparator2);
                default:
                    return true;
            }
        }

        public SampleFilter.FilterType filter_type { get; set; }
        public double comparator { get; set; }
        public double comparator2 { get; set; }
        /// <summary>
        /// True only for FILTER_RANGE, the one type that reads comparator2.
        /// </summary>
        public bool IsComparator2Active
        {
            get
            {
                return this.filter_type == FilterType.FILTER_RANGE;
            }
        }
        public DataTypeStatsDimension stats_dim { get; set; }

    };
}
