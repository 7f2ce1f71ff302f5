/*
 * Holds a list of SampleFilter objects and a flag that combines them as AND, the default, or as
 * OR. get_valid_data copies into an output list the input values that pass, keeping their order.
 * The copy constructor copies each filter, and get_summary_text builds a readable text of the
 * filters joined by the current mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;


namespace LORRAVIA
{
    /// <summary>
    /// A StatsSampleFilters object determines which samples actually get used by 
    /// a Statistics object in its calculations.
    /// </summary>
    public class StatsSampleFilters
    {
        public StatsSampleFilters()
        {
            m_filters = new List<SampleFilter>();
            bDataMustPassAllFilters = true;
        }

        /// <summary>
        /// Each filter is copied with the SampleFilter copy constructor, so thresholds are
        /// independent and stats_dim is shared. A null source list leaves m_filters null here.
        /// </summary>
        public StatsSampleFilters(StatsSampleFilters other)
        {
            if (other.m_filters != null)
            {
                m_filters = new List<SampleFilter>(other.m_filters.Count);
                other.m_filters.ForEach((item) => m_filters.Add(new SampleFilter(item)));
            }

            bDataMustPassAllFilters = other.bDataMustPassAllFilters;
        }

        public void delete_all_filters()
        {
            m_filters.Clear();
        }

        public void add_filter(SampleFilter s)
        {
            m_filters.Add(s);
        }

        /// <summary>
        /// With an empty list this returns true and passes_any_filters returns false. So with no
        /// filters, AND mode keeps all data and OR mode keeps none.
        /// </summary>
        protected bool passes_all_filters(double val)
        {
            foreach (SampleFilter filter in m_filters)
            {
                if (!filter.is_valid(val))
                    return false;
            }
            return true;
        }

        protected bool passes_any_filters(double val)
        {
            foreach (SampleFilter filter in m_filters)
            {
                if (filter.is_valid(val))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The output is cleared first, so it ends up holding only this call's results, in input
        /// order.
        /// </summary>
        public void get_valid_data(List<double> data_in, ref List<double> data_out)
        {
            data_out.Clear();
            if (bDataMustPassAllFilters)
            {
                data_out.AddRange(data_in.Where(a =>  passes_all_filters(a)));
            }
            else
            {
                data_out.AddRange(data_in.Where(a => passes_any_filters(a)));
            }
        }

        /// <summary>
        /// Returns the live list, so changes made to it change later filtering.
        /// </summary>
        public List<SampleFilter> get_filters()
        {
            return m_filters;
        }

        public int get_num_filters()
        {
            if (m_filters != null)
            {
                return m_filters.Count;
            }
            return 0;
        }

        public void SetFiltersToAnd()
        {
            bDataMustPassAllFilters = true;
        }

        public void SetFiltersToOr()
        {
            bDataMustPassAllFilters = false;
        }

        public bool GetDataMustPassAllFilters()
        {
            return bDataMustPassAllFilters;
        }

        /// <summary>
        /// Non-range filters appear as "[label op value]" and range filters as "[min &lt;= label
        /// &lt;= max]", joined by " AND " or " OR ". Each filter needs a non-null stats_dim, since
        /// its Label is read.
        /// </summary>
        public string get_summary_text()
        {
            var stringBuilder = new StringBuilder();

            for (int x = 0; x < m_filters.Count; x++)
            {
                SampleFilter filter = m_filters[x];
                if (x != 0)
                {
                    stringBuilder.Append(bDataMustPassAllFilters ? " AND " : " OR ");
                }

                if (filter.filter_type != SampleFilter.FilterType.FILTER_RANGE)
                {
                    stringBuilder.Append(String.Format("[{0} {1} {2}]", filter.stats_dim.Label, EnumViewConverter.GetEnumDescription(filter.filter_type), filter.comparator));
                }
                else
                {
                    stringBuilder.Append(String.Format("[{0} <= {1} <= {2}]", filter.comparator, filter.stats_dim.Label, filter.comparator2));
                }
            }             

            return stringBuilder.ToString();
        }

        protected List<SampleFilter> m_filters;
        bool bDataMustPassAllFilters;
    };
}
