/*
 * Wraps one statistical distribution and its property as a graph dimension that belongs to a
 * project and carries a GUID string as its ID. The main constructor makes a fresh ID, while the
 * copy constructor copies the distribution into a new object and keeps the same ID.
 * ConvertStatsListToStringMap turns a list of dimensions into an ID-to-label map, using
 * GetPropLabel for each label. Equality compares only StatsData and PropData. The base Label,
 * getUnits and get_samples return empty or null results for derived classes to override.
 */
using System;
using System.Collections.Generic;


namespace LORRAVIA
{
    public class DataTypeStatsDimension : IGraphableEvaluationContextDimension
    {
        #region ID

        /// <summary>
        /// Backing field for ID. The main constructor sets it to a new GUID string, and the copy
        /// constructor copies it.
        /// </summary>
        string _ID;

        #endregion // ID

        #region ConvertStatsListToStringMap
        /// <summary>
        /// Maps the ID of each stats dimension to a label for
        /// display in the set in the analysis condition frame.
        /// </summary>
        public static Dictionary<string, string> ConvertStatsListToStringMap(List<DataTypeStatsDimension> dimensions)
        {
            Dictionary<string, string> map = new Dictionary<string, string>();
            foreach (DataTypeStatsDimension dim in dimensions)
            {
                // Dictionary.Add throws on a duplicate key. A dimension and its copy share an ID,
                // so passing both in one list throws.
                map.Add(dim.ID, GetPropLabel(dim));
            }
            return map;
        }

        #endregion 


        #region Constructors
        /// <summary>
        /// StatsData gets a new StatsDistribution, so changes to the copy's distribution leave the
        /// source alone. PropData is the same object, and ID is copied, not regenerated.
        /// </summary>
        public DataTypeStatsDimension(DataTypeStatsDimension other)
        {
            Proj = other.Proj;
            if (other.StatsData != null)
            {
                StatsData = new StatsDistribution(other.StatsData);
            }
            if (other.PropData != null)
            {
                PropData = other.PropData;
            }
            ID = other.ID;
        }

        public DataTypeStatsDimension(Project proj, StatsDistribution dataType, PropertyData prop)
        {
            Proj = proj;
            StatsData = dataType;
            PropData = prop;
            // Each new dimension made here gets its own GUID string as its ID.
            _ID = System.Guid.NewGuid().ToString();
        }

        #endregion // Constructors

        #region ID

        public string ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        #endregion // ID

        public virtual Project Proj { get; private set; }

        /// <summary>
        /// The base class has no samples and returns null.
        /// </summary>
        public virtual StatsSamples get_samples()
        {
            return null;
        }

        #region StatsData

        public StatsDistribution StatsData { get; set; }

        #endregion StatsData

        #region PropData

        public PropertyData PropData { get; set; }

        #endregion PropData

        #region Display Methods


        /// <summary>
        /// Falls back to Label when either part is missing, and the base Label is empty. Otherwise
        /// a name "X" and a prop_name "Y" give "X : Y".
        /// </summary>
        public static string GetPropLabel(DataTypeStatsDimension d)
        {
            if (d.PropData == null || d.StatsData == null)
            {
                return string.Format("{0}", d.Label);
            }
            
            return string.Format("{0} : {1}", d.PropData.Name, d.StatsData.prop_name);
        }

        /// <summary>
        /// This virtual property is implemented by each derived class to return a label used to
        /// display the interaction within the Project application.
        /// </summary>
        public virtual string Label
        {
            get
            {
                return "";
            }
        }

        public virtual string getUnits(bool includeBrackets = false, Units.LabelLength labelLength = Units.LabelLength.LONG)
        {
            return "";
        }


        #endregion Display Methods


        #region IEquatable<IGraphableEvaluationContextDimension> Members

        /// <summary>
        /// Compares StatsData and PropData with ==, and ignores ID. A null argument, or one of
        /// another type, gives false.
        /// </summary>
        public bool Equals(IGraphableEvaluationContextDimension other)
        {
            bool equals = false;
            DataTypeStatsDimension statsDimOther = other as DataTypeStatsDimension;
            if (statsDimOther != null)
            {
                equals = (StatsData == statsDimOther.StatsData && PropData == statsDimOther.PropData);
            }
            return equals;
        }

        #endregion // IEquatable<IGraphableEvaluationContextDimension> Members

    };
}
