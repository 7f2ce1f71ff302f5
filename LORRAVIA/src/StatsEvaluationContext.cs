/*
 * Settings objects for statistics views over a Project. A base context holds the list of all
 * sample dimensions, a filterable layer decides whether a sample at an index passes the sample
 * filters, and three graph contexts (scatter plot, histogram, cumulative) each expose two
 * dimensions through IGraphableEvaluationContext. Every class has a copy constructor that chains
 * to its base's, so copying a derived context also copies the inherited settings. Filter checks
 * find each filter's dimension in all_dimensions by reference and read that dimension's sample at
 * the given index.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LORRAVIA
{
    public class StatsEvaluationContext
    {
        public Project Proj { get; private set; }
        /// <summary>
        /// Null until assigned; DoesSampleAtIndexPassAllFilters iterates it whenever there are
        /// filters and highlighting is on, so it must be set before then.
        /// </summary>
        public List<DataTypeStatsDimension> all_dimensions { get; set; }

        public StatsEvaluationContext(Project proj)
        {
            this.Proj = proj;
            this.all_dimensions = null;
        }

        public StatsEvaluationContext(StatsEvaluationContext other)
        {
            this.Proj = other.Proj;
            // The list reference is shared, so both contexts see the same list.
            this.all_dimensions = other.all_dimensions;
        }

        public virtual bool HasStatsBeenCalculatedNotInput()
        {
            return false;
        }
    }

    public class FilterableStatsEvaluationContext : StatsEvaluationContext
    {
        public bool bHighlightData { get; set; }  //whether or not the data should be highlighted
        public bool bHighlightDataOnly { get; set; }
        public StatsSampleFilters sample_filters { get; set; }

        public FilterableStatsEvaluationContext(Project proj) : base(proj)
        {
            this.bHighlightData = this.bHighlightDataOnly = false;
            this.sample_filters = new StatsSampleFilters();
        }

        public FilterableStatsEvaluationContext(FilterableStatsEvaluationContext other) : base(other)
        {
            this.bHighlightData = other.bHighlightData;
            this.bHighlightDataOnly = other.bHighlightDataOnly;
            // Built from the other's filters rather than assigned, so the two contexts do not hold
            // the same StatsSampleFilters object.
            this.sample_filters = new StatsSampleFilters(other.sample_filters);
        }

        /// <summary>
        /// Works in all-filters (AND) or any-filter (OR) mode. Example with two filters where the
        /// value passes the first and fails the second: AND mode returns false at the second, OR
        /// mode returns true at the first.
        /// </summary>
        public bool DoesSampleAtIndexPassAllFilters(int sampleIndex)
        {
            if (sample_filters == null) { return false; }

            bool must_pass_all_filters = sample_filters.GetDataMustPassAllFilters();
            List<SampleFilter> filters = sample_filters.get_filters();

            // No filters, or highlighting switched off, count as not passing in both modes.
            if (filters.Count == 0 || !bHighlightData ) { return false; }

            foreach (SampleFilter filter in filters)
            {
                foreach (DataTypeStatsDimension dim in all_dimensions)
                {
                    // Reference comparison picks the dimension the filter was set on; a filter
                    // whose dimension is absent from all_dimensions is never evaluated, so it
                    // counts as passed in AND mode and as no match in OR mode.
                    if ((object)dim == (object)filter.stats_dim)
                    {
                        double val = dim.get_samples().get_data(sampleIndex);
                        if (must_pass_all_filters)
                        {
                            if (!filter.is_valid(val))
                            { 
                                return false; 
                            }
                        }
                        else
                        {
                            if (filter.is_valid(val))
                            { 
                                return true; 
                            }
                        }
                    }
                }
            }

            //if data must pass all filters and we have gotten this far then
            //it has passed every filter
            //if data doesn't need to pass all filters and we have gotten this far then none of the filters matched
            //either way we should return must_pass_all_filters
            return must_pass_all_filters; 
        }

        public bool CanHighlightData()
        {
            // Checks the same conditions as the early exits in DoesSampleAtIndexPassAllFilters,
            // with the filter count read through get_num_filters.
            return (bHighlightData && sample_filters != null && sample_filters.get_num_filters() > 0);
        }
    }

    public class ScatterPlotEvaluationContext : FilterableStatsEvaluationContext, IGraphableEvaluationContext
    {
        public DataTypeStatsDimension DataType { get; set; }
        public DataTypeStatsDimension DataType2 { get; set; }
        public bool bRegressionLine { get; set; }

        public ScatterPlotEvaluationContext(Project proj) : base(proj)
        {
            this.DataType = null;
            this.DataType2 = null;
            // The regression line starts enabled; both axes stay null until set.
            this.bRegressionLine = true;
        }

        public ScatterPlotEvaluationContext(ScatterPlotEvaluationContext other) : base(other)
        {
            this.DataType = other.DataType;
            this.DataType2 = other.DataType2;
            this.bRegressionLine = other.bRegressionLine;
        }
        

        /// <summary>
        /// Builds a new list on each call: DataType is dimension 0 and DataType2 is dimension 1,
        /// and either entry may be null.
        /// </summary>
        public virtual IEnumerable<IGraphableEvaluationContextDimension> Dimensions
        {
            get
            {
                return new List<IGraphableEvaluationContextDimension>(NumDimensions)
                {
                    this.DataType,
                    this.DataType2
                };
            }
        }

        public virtual int NumDimensions
        {
            get
            {
                return 2;
            }
        }

        public virtual IGraphableEvaluationContextDimension getDimension(int dimensionIndex)
        {
            var dims = Dimensions;
            // An index past the end gives null; a negative index reaches ElementAt, which throws.
            return ((dimensionIndex < dims.Count()) ? dims.ElementAt(dimensionIndex) : null);
        }

        public virtual string Label
        {
            get
            {
                return "";
            }
        }
    }

    

    public class HistogramEvaluationContext : FilterableStatsEvaluationContext, IGraphableEvaluationContext
    {
        public class DataTypeFrequencyDimension : DataTypeStatsDimension
        {
            protected bool is_relative;

            public DataTypeFrequencyDimension(Project proj, bool is_relative) : base(proj, null, null)
            {
                this.is_relative = is_relative;
            }

            public DataTypeFrequencyDimension(HistogramEvaluationContext.DataTypeFrequencyDimension other) : base(other)
            {
                this.is_relative = other.is_relative;
            }

            public override string Label
            {
                get
                {
                    return is_relative ? "Relative Frequency" : "Frequency";
                }
            }
        }

        protected DataTypeFrequencyDimension _frequencyDim;
        /// <summary>
        /// Both frequency dimensions exist from construction on; bRelativeFrequency only chooses
        /// which one Frequency returns.
        /// </summary>
        protected DataTypeFrequencyDimension _relativeFrequencyDim;

        public int number_of_bins { get; set; }

        [System.ComponentModel.Category("Settings")]
        [System.ComponentModel.DisplayName("Relative Frequency")]
        public bool bRelativeFrequency { get; set; }

        public bool bInputDistribution { get; set; } //show input distribution bins
        public bool bBestFitDistribution { get; set; } //show best fit distribution (curve)
        public bool bUseBestFitDistribution { get; set; } //make bins based off best fit distribution

        public DataTypeStatsDimension Frequency
        {
            get
            {
                return bRelativeFrequency ? _relativeFrequencyDim : _frequencyDim;
            }
        }

        public DataTypeStatsDimension DataType { get; set; }

        //the first bool is whether or not inputs should be shown
        //the second is whether or not the best fit dist should be shown
        //the second can have no key and value although this should not happen (but causes problems)
        public Tuple<bool, Dictionary<StatsDistribution.StatsDistributionType, bool>> SelectedDistributionsInfo;

        public HistogramEvaluationContext(Project proj) : base(proj)
        {
            this.DataType = null;
            this._frequencyDim = new DataTypeFrequencyDimension(proj, false);
            this._relativeFrequencyDim = new DataTypeFrequencyDimension(proj, true);
            this.number_of_bins = 30;
            // Replaces the StatsSampleFilters the base constructor already created.
            this.sample_filters = new StatsSampleFilters();
            this.bInputDistribution = this.bBestFitDistribution = this.bUseBestFitDistribution = false;
            // Defaults: 30 bins, relative frequency shown, all distribution options off.
            this.bRelativeFrequency = true;
        }

        public HistogramEvaluationContext(HistogramEvaluationContext other) : base(other)
        {
            this.DataType = other.DataType;
            // The frequency dimensions are rebuilt through their copy constructor, while DataType
            // is shared by reference.
            this._frequencyDim = new DataTypeFrequencyDimension(other._frequencyDim);
            this._relativeFrequencyDim = new DataTypeFrequencyDimension(other._relativeFrequencyDim);
            this.number_of_bins = other.number_of_bins;
            this.sample_filters = new StatsSampleFilters(other.sample_filters);
            this.bInputDistribution = other.bInputDistribution;
            this.bBestFitDistribution = other.bBestFitDistribution;
            this.bUseBestFitDistribution = other.bUseBestFitDistribution;
            this.bRelativeFrequency = other.bRelativeFrequency;
        }

        public virtual bool ShouldCalcBinOffset(double minVal, double maxVal)
        {
            return false;
        }

        
        /// <summary>
        /// Frequency is dimension 0 and the data type is dimension 1, so the frequency axis follows
        /// bRelativeFrequency at the time of each call.
        /// </summary>
        public virtual IEnumerable<IGraphableEvaluationContextDimension> Dimensions
        {
            get
            {
                return new List<IGraphableEvaluationContextDimension>(NumDimensions)
                {
                    this.Frequency,
                    this.DataType
                };
            }
        }

        public virtual int NumDimensions
        {
            get
            {
                return 2;
            }
        }

        public virtual IGraphableEvaluationContextDimension getDimension(int dimensionIndex)
        {
            var dims = Dimensions;
            return ((dimensionIndex < dims.Count()) ? dims.ElementAt(dimensionIndex) : null);
        }

        public virtual string Label
        {
            get
            {
                return "";
            }
        }
    }

    /// <summary>
    /// Unlike the other two graph contexts it derives from the plain StatsEvaluationContext, so it
    /// has no sample filters or highlighting.
    /// </summary>
    public class CumulativeEvaluationContext : StatsEvaluationContext, IGraphableEvaluationContext
    {
        public class DataTypeFrequencyDimension : DataTypeStatsDimension
        {
            protected bool is_relative;

            public DataTypeFrequencyDimension(Project proj, bool is_relative) : base(proj, null, null)
            {
                this.is_relative = is_relative;
            }

            public override string Label
            {
                get
                {
                    return is_relative ? "Relative Frequency" : "Frequency";
                }
            }
        }

        protected DataTypeStatsDimension _cumulativeProbDim;

        public int number_of_bins { get; set; }

        public DataTypeStatsDimension CumulativeProbability
        {
            get
            {
                return _cumulativeProbDim;
            }
        }

        public DataTypeStatsDimension DataType { get; set; }

        public CumulativeEvaluationContext(Project proj) : base(proj)
        {
            this.DataType = null;
            // The probability axis is built with both extra arguments null, like the frequency
            // dimensions of the histogram.
            this._cumulativeProbDim = new DataTypeStatsDimension(proj, null, null);
            this.number_of_bins = 30;
        }

        public CumulativeEvaluationContext(CumulativeEvaluationContext other): base(other)
        {
            this.DataType = other.DataType;
            // A new dimension object built from the other's, so copies do not hold the same
            // probability axis object.
            this._cumulativeProbDim = new DataTypeStatsDimension(other._cumulativeProbDim);
            this.number_of_bins = other.number_of_bins;
        }

        public virtual bool ShouldCalcBinOffset(double minVal, double maxVal)
        {
            return false;
        }


        public virtual IEnumerable<IGraphableEvaluationContextDimension> Dimensions
        {
            get
            {
                // Cumulative probability is dimension 0 and DataType is dimension 1.
                return new List<IGraphableEvaluationContextDimension>(NumDimensions)
                {
                    this.CumulativeProbability,
                    this.DataType
                };
            }
        }

        public virtual int NumDimensions
        {
            get
            {
                return 2;
            }
        }

        public virtual IGraphableEvaluationContextDimension getDimension(int dimensionIndex)
        {
            var dims = Dimensions;
            return ((dimensionIndex < dims.Count()) ? dims.ElementAt(dimensionIndex) : null);
        }

        public virtual string Label
        {
            get
            {
                return "";
            }
        }
    }
}
