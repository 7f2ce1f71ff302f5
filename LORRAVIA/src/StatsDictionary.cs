/*
 * Keeps named statistical distributions in a string-keyed dictionary and moves them to and from
 * project XML elements. toXML writes a count, then one KeyValuePair element per entry with its
 * type, stdv, absolute and relative bounds, and in-use flag. fromXML clears the map and rebuilds
 * each entry, turning older entries that hold only min and max into a midpoint mean with relative
 * spreads. StatsDistribution stores a mean plus spreads below and above it, derives min and max
 * from them, and raises property-change events from its public setters. Its dist getter reports
 * STATISTICS_NONE whenever isInUse is false, and both saving and copying go through that getter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace LORRAVIA
{
    public class StatsDictionary : Dictionary<string,StatsDistribution>
    {
        public StatsDictionary()
            : base() 
        {        
        }

        /// <summary>
        /// Copies entries shallowly, so both maps hold the same StatsDistribution objects. A null
        /// argument gives an empty map.
        /// </summary>
        public StatsDictionary(StatsDictionary other)
        {
            if (other != null)
            {
                foreach (var entry in other)
                {
                    this.Add(entry.Key, entry.Value);
                }
            }
        }

    #region XML Serialization
        /// <summary>
        /// This method loaders information about property statastics from and XML Element.
        /// </summary>
        /// <param name="xData">The element.</param>
        public XObjectElement fromXML(XObjectElement xData, XDocumentWithMetadata xDoc, string prefix)
        {
            // Clearing first makes loading replace the content instead of merging with it.
            this.Clear();
            int num = xData.Item(prefix + "statsMapCount", 0);

            XObjectElement xStatsMap = xData.ObjectElement(prefix + "PropStatsMap");
            if (xStatsMap != null)
            {
                foreach (XObjectElement kvp in xStatsMap.ObjectElements())
                {
                    string key = kvp.Item("key", "");
                    // A fresh distribution is not in use, so its dist getter returns
                    // STATISTICS_NONE. A missing "dist" item therefore falls back to the None
                    // label.
                    StatsDistribution stats = new StatsDistribution();
                    string statsDistStr = kvp.Item("dist", EnumViewConverter.GetEnumFileLabel(stats.dist));
                    stats.dist = (StatsDistribution.StatsDistributionType)EnumViewConverter.GetEnumValueFromFileLabel(typeof(StatsDistribution.StatsDistributionType), statsDistStr);
                    stats.stdv = kvp.Item("stdv", stats.stdv);
                    // Entries written without rel_max hold only absolute min and max. These are
                    // turned into spreads around their midpoint. For example, min 2 and max 8 give
                    // a midpoint of 5, so rel_min is 3 and rel_max is 3. The midpoint becomes the
                    // mean.
                    if (!kvp.HasItem("rel_max"))
                    {
                        double max = kvp.Item("max", 0);
                        double min = kvp.Item("min", 0);
                        double mean = (max + min) / 2.0;
                        stats.set_relative_min(mean - min);
                        stats.set_relative_max(max- mean);
                        stats.mean = mean;
                    }
                    else
                    {
                        // rel_max is set before the mean is worked out because the mean line reads
                        // it back. With max 8 and rel_max 3, the mean is 5. A missing max defaults
                        // to rel_max, which gives a mean of 0.
                        stats.set_relative_max(kvp.Item("rel_max", stats.get_relative_max()));
                        stats.set_relative_min(kvp.Item("rel_min", stats.get_relative_min()));
                        stats.mean = kvp.Item("max", stats.get_relative_max()) - stats.get_relative_max();
                    }
                    stats.isInUse = kvp.Item("isInUse", stats.isInUse);
                    // A key that repeats, including two missing keys that both read as "", makes
                    // Add throw.
                    this.Add(key, stats);
                }
            }

            return xData;
        }

        /// <summary>
        /// This method writes informtion about property statistics to an XML element.
        /// </summary>
        /// <param name="xData">The element.</param>
        public XObjectElement toXML(XObjectElement xData, XDocumentWithMetadata xDoc, string prefix)
        {
            // The count goes on the parent element, and the entries go under a PropStatsMap child.
            xData.Item(prefix + "statsMapCount", this.Count);
            XObjectElement xStatsMap = new XObjectElement(prefix + "PropStatsMap", typeof(Dictionary<string, StatsDistribution>));

            foreach (var entry in this)
            {
                XObjectElement xKeyValuePair = new XObjectElement("KeyValuePair", typeof(string));
                xKeyValuePair.Item("key", entry.Key);
                // Goes through the dist getter, so an entry that is not in use is saved as None
                // and reloads with None as its stored type.
                xKeyValuePair.Item("dist", EnumViewConverter.GetEnumFileLabel(entry.Value.dist));
                xKeyValuePair.Item("stdv", entry.Value.stdv);
                // Absolute bounds are saved beside the relative ones. On load, max is only used to
                // recover the mean, since mean = max - rel_max. With mean 5 and spreads of 3, it
                // writes min 2, max 8, rel_min 3 and rel_max 3.
                xKeyValuePair.Item("max", entry.Value.max);
                xKeyValuePair.Item("min", entry.Value.min);
                xKeyValuePair.Item("rel_max", entry.Value.get_relative_max());
                xKeyValuePair.Item("rel_min", entry.Value.get_relative_min());
                xKeyValuePair.Item("isInUse", entry.Value.isInUse);
                xStatsMap.Add(xKeyValuePair);
            }
            xData.Add(xStatsMap);

            return xData;
        }

    #endregion XML Serialization

    }
    /******************************************************************************
     * StatsDistribution 
     * Used for holding statistics for property that can have a Stat Distribution 
     * applied.  This can be used to determine RFC properties for Monte Carlo 
     * analysis.
    ******************************************************************************/
    public class StatsDistribution:PropertyChangedRaiser
    {
        /// <summary>
        /// STATISTICS_NONE is 0, and the other types follow in order.
        /// </summary>
        public enum StatsDistributionType
        {
            [DescriptionWithFileLabel("None", "None")] STATISTICS_NONE = 0,
            [DescriptionWithFileLabel("Normal", "Normal")] STATISTICS_NORMAL,
            [DescriptionWithFileLabel("Uniform", "Uniform")] STATISTICS_UNIFORM,
            [DescriptionWithFileLabel("Triangular", "Triangular")] STATISTICS_TRIANGULAR,
            [DescriptionWithFileLabel("Beta", "Beta")] STATISTICS_BETA,
            [DescriptionWithFileLabel("Exponential", "Exponential")] STATISTICS_EXPONENTIAL,
            [DescriptionWithFileLabel("Lognormal", "Lognormal")] STATISTICS_LOGNORMAL,
            [DescriptionWithFileLabel("Gamma", "Gamma")] STATISTICS_GAMMA,
            [DescriptionWithFileLabel("Fisher", "Fisher")] STATISTICS_FISHER,
            [DescriptionWithFileLabel("Poisson", "Poisson")] STATISTICS_POISSON,
        };

        /// <summary>
        /// Spreads below and above _mean. min and max are derived from them rather than stored.
        /// </summary>
        private double _rel_min;
        private double _rel_max;
        private double _mean;
        private double _stdv;
        private double _score;
        private StatsDistributionType _dist;
        private int _num_data;

        // Distribution testing results
        public double[] scores;
        private bool _isInUse;


        /// <summary>
        /// Sets the default unit type, then Reset puts every other field in its default state.
        /// </summary>
        public StatsDistribution()
        {
            scores = new double[10];
            this.unitType = UnitType.PRESSURE;
            this.Reset();
        }

        /// <summary>
        /// Does not call Reset or copy rangeMin, rangeMax or num_data. These keep 0 rather than the
        /// NaN and 0 that Reset sets.
        /// </summary>
        public StatsDistribution(StatsDistribution src)
        {
            scores = new double[10];
            CopyFrom(src);
        }

        /// <summary>
        /// Copies dist through the source's getter, so a source not in use gives None. The public
        /// setters used here raise property-change events.
        /// </summary>
        public void CopyFrom(StatsDistribution src)  // like a copy constructor for when you don't want to create a new object
        {
            dist = src.dist;
            mean = src.mean;
            stdv = src.stdv;
            _rel_min = src._rel_min;
            _rel_max = src._rel_max;
            score = src.score;
            isInUse = src.isInUse;
            prop_name = src.prop_name;
            backing_class = src.backing_class;
            unitType = src.unitType;
            for (int i = 0; i < scores.Length; i++)
            {
                scores[i] = src.scores[i];
            }
        }


        /// <summary>
        /// Writes backing fields directly, so no change events are raised. Afterwards mean, stdv
        /// and both spreads are 0, score and scores are NaN, and the ranges are NaN. The stored
        /// type is Normal, but it reads as None because isInUse is false.
        /// </summary>
        public void Reset()
        {
            this.backing_class = null;
            rangeMin = double.NaN;
            rangeMax = double.NaN;
            this._dist = StatsDistribution.StatsDistributionType.STATISTICS_NORMAL;
            this._mean = this._score = double.NaN;
            this._rel_min = this._rel_max = this._mean = this._stdv = 0.0;
            this._isInUse = false;
            for (int i = 0; i < this.scores.Length; i++)
            {
                this.scores[i] = double.NaN;
            }
            _num_data = 0;
        }

        /// <summary>
        /// True for every type except exponential, uniform and triangular, and that includes None.
        /// </summary>
        public static bool IsStdvEnabled(LORRAVIA.StatsDistribution.StatsDistributionType distType)
        {
            return (distType != LORRAVIA.StatsDistribution.StatsDistributionType.STATISTICS_EXPONENTIAL) &&
                                    (distType != LORRAVIA.StatsDistribution.StatsDistributionType.STATISTICS_UNIFORM) &&
                                    (distType != LORRAVIA.StatsDistribution.StatsDistributionType.STATISTICS_TRIANGULAR);
        }

        public bool IsStdvEnabled()
        {
            return IsStdvEnabled(this._dist);
        }

        public double get_relative_min()
        {
            return this._rel_min;
        }

        public double get_relative_max()
        {
            return this._rel_max;
        }

        public void set_relative_min(double val)
        {
            this._rel_min = val;
        }

        public void set_relative_max(double val)
        {
            this._rel_max = val;
        }

        /// <summary>
        /// With mean 5 and rel_min 3, min is 2. Changing mean moves both bounds.
        /// </summary>
        public double min
        {
            get
            {
                return this._mean - _rel_min;
            }
        }

        public double max
        {
            get
            {
                return this._mean + _rel_max;
            }
        }

        public double mean
        {
            get { return _mean; }
            set
            {
                _mean = value;
                RaisePropertyChanged("mean");
            }
        }

        public double stdv
        {
            get { return _stdv; }
            set 
            {
                _stdv = value; 
                RaisePropertyChanged("stdv");
            }
        }

        public double score
        {
            get { return _score; }
            set 
            {
                _score = value;
                RaisePropertyChanged("score");
            }
        }

        /// <summary>
        /// Reports None whenever isInUse is false, while the setter always stores the given type.
        /// </summary>
        public StatsDistributionType dist
        {
            get 
            {
                if (!this.isInUse)
                {
                    return StatsDistributionType.STATISTICS_NONE;
                }

                return this._dist; 
            }
            set 
            {
                this._dist = value;
                RaisePropertyChanged("dist");
            }
        }

        public int num_data
        {
            get { return _num_data; }
            set 
            { 
                _num_data = value;
                RaisePropertyChanged("num_data");
            }
        }

        public bool isInUse
        {
            get { return _isInUse; }
            set 
            {
                _isInUse = value;
                RaisePropertyChanged("isInUse");
            }
        }

        /// <summary>
        /// Looks up prop_name on the runtime type of backing_class. It returns the
        /// DisplayPropertyAttribute text if that attribute is present, and prop_name otherwise,
        /// including when backing_class is null. A null prop_name with a non-null backing_class
        /// makes GetProperty throw.
        /// </summary>
        public string get_full_prop_name()
        {
            System.Reflection.PropertyInfo prop = backing_class?.GetType().GetProperty(prop_name);
            DisplayPropertyAttribute attrib = prop?.GetCustomAttribute<DisplayPropertyAttribute>();
            if (attrib != null)
                return attrib.displayString;
            return prop_name;
        }


        public IRFCStatsProperty backing_class { get; set; }

        public string prop_name { get; set; }

        public UnitType unitType { get; set; } // for when you just want the unit in which the stats is calculated to be different then what the unit in which the property is calculated

        /// <summary>
        /// Reset sets both to NaN.
        /// </summary>
        public double rangeMin { get; set; } // hard minimum value for data: never generate a sample outside the range of rangeMin and rangeMax
        public double rangeMax { get; set; }
    };

}
