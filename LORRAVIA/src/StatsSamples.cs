/*
 * Adds to a distribution a list of raw sample values, so that fitting can feed that list to
 * Statistics. StatisticalProperty is an attribute with no members, valid on properties only.
 * StatsSamples starts in use, and get_valid_data appends the samples that is_valid_data accepts,
 * which in the base class is all of them. GetValidStatistics passes those samples to a Statistics
 * object and fits a distribution into the object the caller supplies. The string methods build
 * chart footer text from sampled statistics and from this object's own input values.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace LORRAVIA
{
    [AttributeUsage(AttributeTargets.Property)]
    public class StatisticalProperty : Attribute
    {
        public StatisticalProperty()
            : base()
        {
        }
    }

    public class StatsSamples : StatsDistribution
    {
        #region Sampled property

        protected List<double> m_data;
        protected string m_name;
        protected string m_name_raw;
        protected string m_prop_guid;

        /// <summary>
        /// The base constructor runs Reset first, so the stored type is Normal. Setting isInUse
        /// makes dist report Normal rather than None. m_name is not set here, so get_name returns
        /// null unless a derived class sets it.
        /// </summary>
        public StatsSamples(string name)
        {
            this.isInUse = true;
            this.m_name_raw = name;
            this.m_data = new List<double>();
        }

        public string get_name()
        {
            return m_name;
        }

        public string get_name_raw()
        {
            return m_name_raw;
        }

        public string get_prop_guid()
        {
            return m_prop_guid;
        }

        public int get_num_samples()
        {
            return m_data.Count;
        }

        /// <summary>
        /// An index outside 0 to Count-1 throws.
        /// </summary>
        public double get_data(int index)
        {
            return m_data.ElementAt<double>(index);
        }

        public void add_data(double data)
        {
            m_data.Add(data);
        }

        /// <summary>
        /// Only reserves space and adds no values. A count below the current number of samples
        /// makes List throw.
        /// </summary>
        public void set_data_count(int count)
        {
            m_data.Capacity = count;
        }

        /// <summary>
        /// Appends without clearing data_out, unlike StatsSampleFilters.get_valid_data. Capacity is
        /// grown first to fit every sample.
        /// </summary>
        public void get_valid_data(ref List<double> data_out)
        {
            data_out.Capacity = Math.Max(data_out.Capacity, data_out.Count + m_data.Count);

            for (int i = 0; i < m_data.Count; i++)
            {
                if (is_valid_data(i))
                {
                    data_out.Add(m_data[i]);
                }
            }

        }

        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        public List<double> get_all_data()
        {
            return m_data;
        }

        /// <summary>
        /// The base class accepts every index. An override can reject samples before statistics are
        /// built.
        /// </summary>
        public virtual bool is_valid_data(int index)
        {
            return true;
        }

        public static string get_sampled_string(Statistics stats, string displayFormat)
        {
            // Calculate standard dev and min max for this
            return String.Format("SAMPLED: mean={0} stdv={1} min={2} max={3}",
                Statistics.get_formatted_string(stats.get_mean(), displayFormat),
                Statistics.get_formatted_string(stats.get_std_dev(), displayFormat),
                Statistics.get_formatted_string(stats.get_min(), displayFormat),
                Statistics.get_formatted_string(stats.get_max(), displayFormat));
        }

        /// <summary>
        /// stdv is included only when Statistics.has_std_dev accepts this object's type. The values
        /// are this object's own inputs, not sampled results.
        /// </summary>
        public static string get_input_string(StatsSamples samples, string displayFormat)
        {
            if (Statistics.has_std_dev(samples.dist))
            {
                return String.Format("\nINPUT: {0} mean={1} stdv={2} min={3} max={4}",
                    EnumViewConverter.GetEnumDescription(samples.dist),
                    Statistics.get_formatted_string(samples.mean, displayFormat),
                    Statistics.get_formatted_string(samples.stdv, displayFormat),
                    Statistics.get_formatted_string(samples.min, displayFormat),
                    Statistics.get_formatted_string(samples.max, displayFormat));
            }
            else
            {
                return String.Format("\nINPUT: {0} mean={1} min={2} max={3}",
                    EnumViewConverter.GetEnumDescription(samples.dist),
                    Statistics.get_formatted_string(samples.mean, displayFormat),
                    Statistics.get_formatted_string(samples.min, displayFormat),
                    Statistics.get_formatted_string(samples.max, displayFormat));
            }
        }

        /// <summary>
        /// Sampled statistics come first, then the highlight note, then the input line, which
        /// begins with a newline.
        /// </summary>
        public virtual string get_chart_footer_text(Statistics stats, bool is_highlight_only, bool is_input, string displayFormat, Dictionary<StatsDistributionType,bool> selectedDistributions = null)
        {
            string ret = get_sampled_string(stats, displayFormat);
            if (is_highlight_only)
            {
                ret += " (Highlighted Data Only)";
            }
            if (is_input)
            {
                ret += get_input_string(this, displayFormat);
            }
            return ret;
        }

        /// <summary>
        /// A null fit_dist returns a Statistics object with no data added. Otherwise fit_dist is
        /// reset and filled by the fit. It is then marked in use, so its dist getter reports the
        /// fitted type rather than None.
        /// </summary>
        public Statistics GetValidStatistics(StatsDistribution fit_dist, Dictionary<StatsDistributionType, bool> selectedDistributions = null)
        {
            Statistics mx_stat = new Statistics(true, true, 10116);
            if (fit_dist == null)
                return mx_stat;

            List<double> data = new List<double>();
            this.get_valid_data(ref data);
            mx_stat.add_data(data);
            fit_dist.Reset();
            mx_stat.fit_distribution_to_data(ref fit_dist, selectedDistributions);
            fit_dist.isInUse = true;
            return mx_stat;
        }
        #endregion Sampled property
    }

}
