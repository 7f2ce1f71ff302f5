/*
 * Models the value bands of a contour plot. It holds all-stage and this-stage statistics, a chosen
 * source for the plot's minimum and maximum, a rule for splitting that range into intervals, and
 * an ordered list of boundary samples coloured by a ColourTable. Changes to the interval count,
 * the colour table or the stage statistics, and loading from XML, rebuild the samples by calling
 * setLocations and then generateSampleColours, in that order, since colours are assigned to
 * whichever samples exist. Lookups then map a data value to an interval, and that interval's lower
 * boundary sample supplies its colour.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;

namespace LORRAVIA
{
    /// <summary>
    /// One boundary of the contour scale. Its colour is the one returned for the interval that
    /// starts at this value. Both setters raise a change event carrying the old and new values, and
    /// only when the value really differs.
    /// </summary>
    public class ContourRangeSample : PropertyChangedRaiser
    {
        public ContourRangeSample(double value, Color colour)
        {
            _sampleValue = value;
            _sampleColour = colour;
        }

        private double _sampleValue;
        public double SampleValue
        {
            get
            {
                return _sampleValue;
            }
            set
            {
                if (_sampleValue != value)
                {
                    double oldSampleValue = _sampleValue;
                    _sampleValue = value;
                    RaisePropertyChanged("SampleValue", oldSampleValue, value);
                }
            }
        }
        private Color _sampleColour;
        public Color SampleColour
        {
            get
            {
                return _sampleColour;
            }
            set
            {
                if (_sampleColour != value)
                {
                    Color oldSampleColour = _sampleColour;
                    _sampleColour = value;
                    RaisePropertyChanged("SampleColour", oldSampleColour, value);
                }
            }
        }
    }

    /// <summary>
    /// Sample i and sample i+1 bound interval i, so N intervals need N+1 samples. Interval indices
    /// -1 and -2 are reserved for out-of-range values and missing values.
    /// </summary>
    public class ContourRange : PropertyChangedRaiser
    {
        #region constants

        public enum MinMaxSource
        {
            [DescriptionWithFileLabel("Auto (all stages)", "AutoAllStages")]
            AUTO_ALL_STAGES,
            [DescriptionWithFileLabel("Auto (this stage)", "AutoThisStage")]
            AUTO_THIS_STAGE,
            [DescriptionWithFileLabel("5 Std. Dev. (this stage)", "5StdDevThisStage")]
            AUTO_5_STD_DEV_THIS_STAGE,
            [DescriptionWithFileLabel("Custom", "Custom")]
            CUSTOM
        }
        public enum IntervalSource
        {
            [DescriptionWithFileLabel("Auto (from size)", "AutoFromSize")]
            AUTO_FROM_SIZE,
            [DescriptionWithFileLabel("Auto (from count)", "AutoFromCount")]
            AUTO_FROM_COUNT,
            [DescriptionWithFileLabel("Custom", "Custom")]
            CUSTOM
        }

        public enum Mode
        {
            [DescriptionWithFileLabel("Filled", "Filled")]
            FILLED,
            [DescriptionWithFileLabel("Lines", "Lines")]
            LINES,
            [DescriptionWithFileLabel("Filled (with lines)", "FilledWithLines")]
            FILLED_WITH_LINES,
            [DescriptionWithFileLabel("Off", "Off")]
            OFF
        }

        /// <summary>
        /// EXTRA_RANGE_COLOUR is given to freshly generated samples before the colour table
        /// recolours them, and to values outside every interval. NO_DATA_COLOUR is given to
        /// sentinel values. Both are read from the same program colour key.
        /// </summary>
        public static readonly Color EXTRA_RANGE_COLOUR = ColourManagement.GetProgramMediaColor("ProgramTextColor");

        public static readonly Color NO_DATA_COLOUR = ColourManagement.GetProgramMediaColor("ProgramTextColor");
        /// <summary>
        /// Width spread around constant data when min equals max. For example, 5..5 becomes 4..6.
        /// </summary>
        public static readonly double RANGE_FOR_CONSTANT_DATA = 2;

        #endregion;
        #region member variables

        double _allStagesMin, _allStagesMax;
        bool _showAllStagesMin = true, _showAllStagesMax = true, _showThisStageMin = true, _showThisStageMax = true, _enableSmoothContoursOption;
        bool _smoothContours, _allowGreaterThanMax, _allowLessThanMin;
        SummaryStatistics _thisStageDistr;

        MinMaxSource _rangeSource;
        double _customMin, _customMax;
        string _units;

        IntervalSource _intervalBoundarySource;
        double _intervalSize;
        int _intervalCount, _customIntervalCount;
        /// <summary>
        /// Interior boundary values used when the interval source is CUSTOM. setLocations places
        /// them between the generated first and last samples, in stored order.
        /// </summary>
        List<double> _customIntervals;

        Mode _modeSource;

        ColourTable _colourTable;

        ObservableCollection<ContourRangeSample> _samples;
        #endregion

        /// <summary>
        /// Custom min and max start from this stage's range, widened when degenerate. For example,
        /// constant data at 3 gives 2..4, and a 0..100 range gives an initial interval size of
        /// 100/50 = 2. Every field that setLocations and generateSampleColours read (_colourTable,
        /// _customIntervals, _samples) is assigned before useTableSuggestedIntervalCount runs. That
        /// method can go through the IntervalCount setter, which rebuilds the samples.
        /// </summary>
        public ContourRange(double allStagesMin, double allStagesMax, SummaryStatistics thisStageDistr, ColourTable colourTable, string units = "")
        {
            _allStagesMin = allStagesMin;
            _allStagesMax = allStagesMax;
            _thisStageDistr = new SummaryStatistics(thisStageDistr);

            _rangeSource = MinMaxSource.AUTO_THIS_STAGE;
            _customMin = _thisStageDistr.min;
            _customMax = _thisStageDistr.max;
            checkAndAdjustDegenerateCustomRange();

            _intervalBoundarySource = IntervalSource.AUTO_FROM_COUNT;
            _intervalCount = 50;
            _intervalSize = 1;
            _customIntervalCount = 25;

            if (_customMin < _customMax)
            {
                _intervalSize = (_customMax - _customMin) / _intervalCount;
            }

            _colourTable = colourTable;

            _customIntervals = new List<double>();
            _samples = new ObservableCollection<ContourRangeSample>();
            _modeSource = Mode.FILLED;

            _units = units;

            _enableSmoothContoursOption = true;
            _smoothContours = true;
            _allowGreaterThanMax = false;
            _allowLessThanMin = false;

            // The IntervalCount setter regenerates only when the table's suggestion is positive
            // and differs from 50. The explicit calls that follow make sure samples exist either
            // way.
            useTableSuggestedIntervalCount();
            generateSampleLocations();
            generateSampleColours();
        }

        public ContourRange(ContourRange other, ColourTable otherColourTable)
        {
            copyFrom(other, otherColourTable);
        }

        /// <summary>
        /// Assigns fields directly, so no property-change events are raised. The new collection
        /// holds the same ContourRangeSample instances as the other range, so changing a sample's
        /// value or colour through either range affects both until one of them regenerates.
        /// </summary>
        public void copyFrom(ContourRange other, ColourTable otherColourTable)
        {
            _allStagesMin = other._allStagesMin;
            _allStagesMax = other._allStagesMax;
            _thisStageDistr = new SummaryStatistics(other._thisStageDistr);

            _customMin = other._customMin;
            _customMax = other._customMax;
            // Runs on this instance's copied custom values, so this copy's custom range is widened
            // even if the other range held a degenerate pair.
            checkAndAdjustDegenerateCustomRange();

            _rangeSource = other._rangeSource;

            _modeSource = other._modeSource;

            _intervalBoundarySource = other._intervalBoundarySource;
            _intervalSize = other._intervalSize;
            _intervalCount = other._intervalCount;

            _colourTable = otherColourTable;
            _samples = new ObservableCollection<ContourRangeSample>(other._samples);

            _showAllStagesMax = other._showAllStagesMax;
            _showAllStagesMin = other._showAllStagesMin;
            _showThisStageMax = other._showThisStageMax;
            _showThisStageMin = other._showThisStageMin;

            _customIntervals = new List<double>(other._customIntervals);
            _customIntervalCount = other._customIntervalCount;
            _units = other.Units;

            _enableSmoothContoursOption = other._enableSmoothContoursOption;
            _smoothContours = other._smoothContours;
            _allowGreaterThanMax = other._allowGreaterThanMax;
            _allowLessThanMin = other._allowLessThanMin;
        }

        /// <summary>
        /// Replaces the statistics without raising events or regenerating samples;
        /// updateStageRanges does both.
        /// </summary>
        public void setSummaryStats(double allStagesMin, double allStagesMax, SummaryStatistics thisStageDistr)
        {
            _allStagesMin = allStagesMin;
            _allStagesMax = allStagesMax;
            _thisStageDistr = new SummaryStatistics(thisStageDistr);
        }

        /// <summary>
        /// Copies display settings but not the custom range, the range source or custom intervals.
        /// The interval count is taken only when the other range counts by number. Samples and
        /// their colours stay as they were until setLocations or generateSampleColours runs.
        /// </summary>
        public void copyGeneralSettingsFrom(ContourRange other, ColourTable otherColourTable)
        {
            _allStagesMin = other._allStagesMin;
            _allStagesMax = other._allStagesMax;

            _modeSource = other._modeSource;

            if (other._intervalBoundarySource == IntervalSource.AUTO_FROM_COUNT)
            {
                _intervalBoundarySource = other._intervalBoundarySource;
                _intervalCount = other._intervalCount;
            }

            _colourTable = otherColourTable;

            _smoothContours = other._smoothContours;
            _allowGreaterThanMax = other._allowGreaterThanMax;
            _allowLessThanMin = other._allowLessThanMin;
        }

        /// <summary>
        /// Builds an independent copy (with its own ColourTable copy) covering the samples from
        /// index_start to index_end of this range. For example, with samples 0,2,4,6,8,10, a start
        /// of 1 and an end of 3 give a custom range of 2..6 with 2 intervals, so samples 2,4,6.
        /// </summary>
        public ContourRange getSubRange(int index_start, int index_end)
        {
            ContourRange modifiedContourRange = new ContourRange(this, new ColourTable(_colourTable));
            // Clamps both ends to existing sample indices. The copy has the same sample count as
            // this range, so its count bounds this range's Samples too.
            index_start = Math.Max(0, index_start);
            index_end = Math.Min(modifiedContourRange.Samples.Count - 1, index_end);

            modifiedContourRange._intervalBoundarySource = IntervalSource.AUTO_FROM_COUNT;
            modifiedContourRange._intervalCount = index_end - index_start;

            // Forcing CUSTOM with AUTO_FROM_COUNT makes generateSampleLocations split exactly the
            // chosen boundary values into the chosen number of intervals.
            modifiedContourRange._rangeSource = MinMaxSource.CUSTOM;
            modifiedContourRange._customMin = Samples[index_start].SampleValue;
            modifiedContourRange._customMax = Samples[index_end].SampleValue;

            modifiedContourRange.generateSampleLocations();
            modifiedContourRange.generateSampleColours();

            return modifiedContourRange;
        }

        /// <summary>
        /// Enums are stored by their DescriptionWithFileLabel file labels rather than their numeric
        /// values. Custom interval values are written separately by customToXML.
        /// </summary>
        public virtual XObjectElement toXML(XObjectElement xml_element, XDocumentWithMetadata xDoc)
        {
            xml_element.Item("_customMin", _customMin);
            xml_element.Item("_customMax", _customMax);

            xml_element.Item("_rangeSource", EnumViewConverter.GetEnumFileLabel(_rangeSource));

            xml_element.Item("_intervalBoundarySource", EnumViewConverter.GetEnumFileLabel(_intervalBoundarySource));
            xml_element.Item("_intervalSize", _intervalSize);
            xml_element.Item("_intervalCount", _intervalCount);
            xml_element.Item("_customIntervalCount", _customIntervalCount);

            return xml_element;
        }

        /// <summary>
        /// Each Item call passes the current field as its default, so an item missing from the file
        /// keeps the value already held.
        /// </summary>
        public virtual void fromXML(XObjectElement xml_element, XDocumentWithMetadata xDoc)
        {
            _customMin = xml_element.Item("_customMin", _customMin);
            _customMax = xml_element.Item("_customMax", _customMax);
            checkAndAdjustDegenerateCustomRange();

            // The stored text is mapped back to an enum value through the same file labels that
            // toXML writes.
            String rangeSourceName = xml_element.Item("_rangeSource", EnumViewConverter.GetEnumFileLabel(_rangeSource));
            _rangeSource = (MinMaxSource)EnumViewConverter.GetEnumValueFromFileLabel(typeof(MinMaxSource), rangeSourceName);

            String intervalSourceName = xml_element.Item("_intervalBoundarySource", EnumViewConverter.GetEnumFileLabel(_intervalBoundarySource));
            _intervalBoundarySource = (IntervalSource)EnumViewConverter.GetEnumValueFromFileLabel(typeof(IntervalSource), intervalSourceName);

            _intervalSize = xml_element.Item("_intervalSize", _intervalSize);
            _intervalCount = xml_element.Item("_intervalCount", _intervalCount);
            _customIntervalCount = xml_element.Item("_customIntervalCount", _customIntervalCount);

            // Custom intervals are reloaded before setLocations, because setLocations reads them
            // when the interval source is CUSTOM. fromXML looks for them under a child element
            // named custom_intervals.
            _customIntervals = new List<double>();
            XObjectElement custom_intervals = xml_element.ObjectElement("custom_intervals");
            updateCustomIntervals(custom_intervals, _customIntervals);

            // A new collection instance is created here rather than cleared, so anything still
            // holding the previous Samples collection does not see the rebuilt samples.
            _samples = new ObservableCollection<ContourRangeSample>();
            setLocations();
            generateSampleColours();
        }

        /// <summary>
        /// Writes each custom interval as _startPoint0, _startPoint1 and so on. The index suffix is
        /// what updateCustomIntervals uses to read them back in order.
        /// </summary>
        public virtual XObjectElement customToXML(XObjectElement xml_element, XDocumentWithMetadata xDoc)
        {
            int counter = 0;
            //save each as a nodes so the order of saves can be ensured
            foreach (double intv in _customIntervals)
            {
                xml_element.Item("_startPoint" + counter++, intv);
            }

            return xml_element;
        }

        /// <summary>
        /// Reads as many _startPointN items as the element has child elements. A null element
        /// leaves the list empty.
        /// </summary>
        private void updateCustomIntervals(XObjectElement obj, List<double> list)
        {
            if (obj != null)
            {
                double temp_value = 0.0f;
                for (int i = 0; i < obj.Elements().Count(); i++)
                {
                    // The previous value is passed as the default, so a missing _startPointN
                    // repeats the value read before it, or 0 for the first one.
                    temp_value = obj.Item("_startPoint" + i, temp_value);
                    list.Add(temp_value);
                }
            }
        }

        /// <summary>
        /// Raises a change notification with no property value, so listeners can redraw without any
        /// setting having changed.
        /// </summary>
        public void SignalContourUpdate() {
            RaisePropertyChanged("ContourUpdate");
        }

        #region read/write

        public double AllStagesMin
        {
            get
            {
                return _allStagesMin;
            }
            private set
            {
                if (_allStagesMin != value)
                {
                    double oldAllStagesMin = _allStagesMin;
                    _allStagesMin = value;

                    RaisePropertyChanged("AllStagesMin", oldAllStagesMin, value);
                }
            }
        }

        public double AllStagesMax
        {
            get
            {
                return _allStagesMax;
            }
            private set
            {
                if (_allStagesMax != value)
                {
                    double oldAllStagesMax = _allStagesMax;
                    _allStagesMax = value;

                    RaisePropertyChanged("AllStagesMax", oldAllStagesMax, value);
                }
            }
        }
        public bool EnableSmoothContoursOptions {
            get
            {
                return _enableSmoothContoursOption;
            }
            set
            {
                if (_enableSmoothContoursOption != value)
                {
                    bool origVal = _enableSmoothContoursOption;
                    _enableSmoothContoursOption = value;
                    RaisePropertyChanged("EnableSmoothContoursOptions", origVal, value);
                }
            }
        }
        public bool SmoothContours {
            get {
                return _smoothContours;
            }
            set {
                if (_smoothContours != value) {
                    bool origVal = _smoothContours;
                    _smoothContours = value;
                    RaisePropertyChanged("SmoothContours", origVal, value);
                }
            }
        }
        public bool AllowGreaterThanMax {
            get
            {
                return _allowGreaterThanMax;
            }
            set
            {
                if (_allowGreaterThanMax != value)
                {
                    bool origVal = _allowGreaterThanMax;
                    _allowGreaterThanMax = value;
                    RaisePropertyChanged("AllowGreaterThanMax", origVal, value);
                }
            }
        }
        public bool AllowLessThanMin  {
            get
            {
                return _allowLessThanMin;
            }
            set
            {
                if (_allowLessThanMin != value)
                {
                    bool origVal = _allowLessThanMin;
                    _allowLessThanMin = value;
                    RaisePropertyChanged("AllowLessThanMin", origVal, value);
                }
            }
        }

        /// <summary>
        /// Compares by content through hasSameValues rather than by reference. The getter's
        /// _thisStageDistr must already be non-null before this setter runs.
        /// </summary>
        public SummaryStatistics ThisStageDistr
        {
            get
            {
                return _thisStageDistr;
            }
            private set
            {
                if (!_thisStageDistr.hasSameValues(value))
                {
                    SummaryStatistics oldThisStageDistr = _thisStageDistr;
                    _thisStageDistr = value;

                    RaisePropertyChanged("ThisStageDistr", oldThisStageDistr, value);
                }
            }
        }
        /// <summary>
        /// Widens a zero-width custom range by 1 on each side, so 5..5 becomes 4..6. A bound at
        /// double.MinValue or double.MaxValue is left alone, because those values mark an unset
        /// custom bound (see updateStageRanges).
        /// </summary>
        void checkAndAdjustDegenerateCustomRange()
        {
            if (_customMin == _customMax)
            {
                //still add a 1 to max to badly conditioned inputs, in case gradient comes out as zero
                if (double.MinValue < _customMin && _customMin < double.MaxValue)
                {
                    _customMin -= 1;
                }

                if (double.MinValue < _customMax && _customMax < double.MaxValue)
                {
                    _customMax += 1;
                }
            }
        }

        /// <summary>
        /// The three change flags are computed before the setters run, because the setters
        /// overwrite the fields being compared. Samples are rebuilt only when a statistic really
        /// changed. The units are assigned straight to the field, so no Units change event is
        /// raised.
        /// </summary>
        public void updateStageRanges(double allStagesMin, double allStagesMax, SummaryStatistics thisStageDistr, string data_unit)
        {
            bool allStagesMinChanged = (_allStagesMin != allStagesMin);
            AllStagesMin = allStagesMin;

            bool allStagesMaxChanged = (_allStagesMax != allStagesMax);
            AllStagesMax = allStagesMax;

            bool thisStageDistrSummaryChanged = !_thisStageDistr.hasSameValues(thisStageDistr);
            ThisStageDistr = new SummaryStatistics(thisStageDistr);

            //if there is data available, and the custom appears to be 'unset', use this stage min/max
            if (0 < ThisStageDistr.num_data)
            {
                // Any bound not strictly between double.MinValue and double.MaxValue, including
                // NaN, counts as unset and takes this stage's value.
                if (!(double.MinValue < _customMin && _customMin < double.MaxValue))
                {
                    _customMin = ThisStageDistr.min;
                }

                if (!(double.MinValue < _customMax && _customMax < double.MaxValue))
                {
                    _customMax = ThisStageDistr.max;
                }
                checkAndAdjustDegenerateCustomRange();
            }

            _units = data_unit;

            // A change of units alone does not regenerate samples.
            if (allStagesMinChanged || allStagesMaxChanged || thisStageDistrSummaryChanged)
            {
                setLocations();
                generateSampleColours();
            }
        }

        public double ThisStageMin { get { return _thisStageDistr.min;  } }
        public double ThisStageMax { get { return _thisStageDistr.max; } }
        /// <summary>
        /// These bounds span mean ± 5 standard deviations. For example, a mean of 10 with a stdv of
        /// 2 gives 0..20.
        /// </summary>
        public double StdDevThisStageMin { get { return _thisStageDistr.mean - 5.0 * _thisStageDistr.stdv; } }
        public double StdDevThisStageMax { get { return _thisStageDistr.mean + 5.0 * _thisStageDistr.stdv; } }
        public double CustomMin
        {
            get
            {
                return _customMin;
            }
            set
            {
                if (_customMin != value)
                {
                    double oldCustomMin = _customMin;

                    _customMin = value;
                    RaisePropertyChanged("CustomMin", oldCustomMin, value);
                }
            }
        }

        public double CustomMax
        {
            get
            {
                return _customMax;
            }
            set
            {
                if (_customMax != value)
                {
                    double oldCustomMax = _customMax;

                    _customMax = value;
                    RaisePropertyChanged("CustomMax", oldCustomMax, value);
                }
            }
        }

        public string Units
        {
            get
            {
                return _units;
            }
            set
            {
                if (_units != value)
                {
                    string oldUnits = _units;
                    _units = value;
                    RaisePropertyChanged("Units", oldUnits, value);
                }
            }

        }

        public bool ShowAllStagesMin
        {
            get
            {
                return _showAllStagesMin;
            }
            set
            {
                if (_showAllStagesMin != value)
                {
                    bool oldValue = _showAllStagesMin;
                    _showAllStagesMin = value;
                    RaisePropertyChanged("ShowAllStagesMin", oldValue, value);
                }
            }
        }

        public bool ShowAllStagesMax
        {
            get
            {
                return _showAllStagesMax;
            }
            set
            {
                if (_showAllStagesMax != value)
                {
                    bool oldValue = _showAllStagesMax;
                    _showAllStagesMax = value;
                    RaisePropertyChanged("ShowAllStagesMax", oldValue, value);
                }
            }
        }

        public bool ShowThisStageMin
        {
            get
            {
                return _showThisStageMin;
            }
            set
            {
                if (_showThisStageMin != value)
                {
                    bool oldValue = _showThisStageMin;
                    _showThisStageMin = value;
                    RaisePropertyChanged("ShowThisStageMin", oldValue, value);
                }
            }
        }

        public bool ShowThisStageMax
        {
            get
            {
                return _showThisStageMax;
            }
            set
            {
                if (_showThisStageMax != value)
                {
                    bool oldValue = _showThisStageMax;
                    _showThisStageMax = value;
                    RaisePropertyChanged("ShowThisStageMax", oldValue, value);
                }
            }
        }

        public MinMaxSource RangeSource
        {
            get
            {
                return _rangeSource;
            }
            set
            {
                if (_rangeSource != value)
                {
                    MinMaxSource oldRangeSource = _rangeSource;

                    _rangeSource = value;

                    RaisePropertyChanged("RangeSource", oldRangeSource, value);
                }
            }
        }

        /// <summary>
        /// An unrecognised range source leaves min and max at double.MinValue and double.MaxValue.
        /// </summary>
        public void getMinMaxFromSource(out double min, out double max)
        {
            min = double.MinValue;
            max = double.MaxValue;

            switch (_rangeSource)
            {
                case MinMaxSource.AUTO_ALL_STAGES:
                    {
                        min = _allStagesMin;
                        max = _allStagesMax;
                    }
                    break;
                case MinMaxSource.AUTO_THIS_STAGE:
                    {
                        min = _thisStageDistr.min;
                        max = _thisStageDistr.max;
                    }
                    break;
                case MinMaxSource.AUTO_5_STD_DEV_THIS_STAGE:
                    {
                        min = StdDevThisStageMin;
                        max = StdDevThisStageMax;
                    }
                    break;
                case MinMaxSource.CUSTOM:
                    {
                        min = _customMin;
                        max = _customMax;
                    }
                    break;
                default:
                    break;
            }
        }

        public IntervalSource IntervalBoundarySource
        {
            get => _intervalBoundarySource;
            set
            {
                if (_intervalBoundarySource != value)
                {
                    IntervalSource oldIntervalBoundarySource = _intervalBoundarySource;

                    _intervalBoundarySource = value;
                    RaisePropertyChanged("IntervalBoundarySource", oldIntervalBoundarySource, value);
                }
            }
        }
        public double IntervalSize
        {
            get
            {
                return _intervalSize;
            }
            set
            {
                if (_intervalSize != value)
                {
                    double oldIntervalSize = _intervalSize;
                    _intervalSize = value;
                    RaisePropertyChanged("IntervalSize", oldIntervalSize, value);
                }
            }
        }

        /// <summary>
        /// Samples are rebuilt and recoloured before the event is raised, so listeners read the new
        /// boundaries.
        /// </summary>
        public int IntervalCount
        {
            get
            {
                return _intervalCount;
            }
            set
            {
                if (_intervalCount != value)
                {
                    int oldIntervalCount = _intervalCount;

                    _intervalCount = value;

                    setLocations();
                    generateSampleColours();

                    RaisePropertyChanged("IntervalCount", oldIntervalCount, value);
                }
            }
        }

        public int CustomIntervalCount
        {
            get
            {
                return _customIntervalCount;
            }
            set
            {
                if (_customIntervalCount != value)
                {
                    int oldIntervalCount = _customIntervalCount;

                    _customIntervalCount = value;

                    RaisePropertyChanged("CustomIntervalCount", oldIntervalCount, value);
                }
            }
        }

        public List<double> CustomIntervals
        {
            get
            {
                return _customIntervals;
            }
            set
            {
                if (_customIntervals != value)
                {
                    List<double> oldCustomIntervals = _customIntervals;
                    _customIntervals = value;

                    RaisePropertyChanged("CustomIntervals", oldCustomIntervals, value);
                }
            }
        }

        public Mode ModeSource
        {
            get
            {
                return _modeSource;
            }
            set
            {
                if (_modeSource != value)
                {
                    Mode oldModeSource = _modeSource;

                    _modeSource = value;
                    RaisePropertyChanged("ModeSource", oldModeSource, value);
                }
            }
        }

        /// <summary>
        /// When the new table suggests a different positive count, the IntervalCount setter already
        /// rebuilds the samples. setLocations then runs again so the custom intervals and the new
        /// table both apply.
        /// </summary>
        public ColourTable ColourTable
        {
            get
            {
                return _colourTable;
            }
            set
            {
                if (_colourTable != value)
                {
                    ColourTable oldTable = _colourTable;
                    _colourTable = value;

                    useTableSuggestedIntervalCount();

                    setLocations(); //load new locations if custom intervals. if not regenerate
                    generateSampleColours();

                    RaisePropertyChanged("ColourTable", oldTable, value);
                }
            }
        }

        public ObservableCollection<ContourRangeSample> Samples
        {
            get
            {
                return _samples;
            }
        }

        #endregion

        #region samples and intervals

        /// <summary>
        /// Inserts the sample after every existing sample whose value is less than or equal to the
        /// new one, keeping ascending order. Equal values keep their order of insertion, so adding
        /// 5 to [0,5,5,10] inserts at index 3.
        /// </summary>
        public void addSample(double value, Color colour)
        {
            int insertionIndex = 0;

            while (insertionIndex < _samples.Count && !(value < _samples[insertionIndex].SampleValue))
            {
                insertionIndex++;
            }

            _samples.Insert(insertionIndex, new ContourRangeSample(value, colour));
        }


        public void removeSample(ContourRangeSample sample)
        {
            _samples.Remove(sample);
        }

        /// <summary>
        /// A suggestion of zero or less is ignored and the current count is kept.
        /// </summary>
        public void useTableSuggestedIntervalCount()
        {
            int suggestedCount = _colourTable.SuggestedIntervalCount;

            if (suggestedCount > 0)
            {
                IntervalCount = suggestedCount;
            }
        }

        /// <summary>
        /// Rebuilds Samples as min, min+size, ..., max, which is count+1 boundaries. For example,
        /// 0..10 with a count of 5 gives 0,2,4,6,8,10. AUTO_FROM_SIZE with size 3 gives a count of
        /// ceil(10/3) = 4, so 0,3,6,9,10, with a shorter last interval. An unrecognised source
        /// keeps a count of 1, giving just min and max.
        /// </summary>
        public void generateSampleLocations()
        {
            double min, max;
            getMinMaxFromSource(out min, out max);
            double intervalSize = 0.0;
            int count = 1;

            if (_intervalBoundarySource == IntervalSource.AUTO_FROM_COUNT)
            {
                count = _intervalCount;
                intervalSize = (max - min) / _intervalCount;
            }
            else if (_intervalBoundarySource == IntervalSource.AUTO_FROM_SIZE)
            {
                intervalSize = _intervalSize;
                count = (int)Math.Ceiling((max - min) / _intervalSize);
            }
            else if (_intervalBoundarySource == IntervalSource.CUSTOM)
            {
                count = _customIntervalCount;
                intervalSize = (max - min) / _customIntervalCount;
            }

            // Constant data from an automatic source is spread by RANGE_FOR_CONSTANT_DATA and the
            // size is recomputed. For example, 7..7 with a count of 4 becomes 6..8 with a size of
            // 0.5. A CUSTOM range or CUSTOM intervals are left as they are.
            if (max == min && _rangeSource != MinMaxSource.CUSTOM && _intervalBoundarySource != IntervalSource.CUSTOM)
            {
                min -= 0.5 * RANGE_FOR_CONSTANT_DATA;
                max += 0.5 * RANGE_FOR_CONSTANT_DATA;
                intervalSize = (max - min) / count;
            }

            // The existing collection is cleared and refilled rather than replaced, so anyone
            // bound to Samples receives the Clear and Add notifications.
            _samples.Clear();
            _samples.Add(new ContourRangeSample(min, EXTRA_RANGE_COLOUR));
            for (int i = 1; i < count; ++i)
            {
                // Interior boundaries are computed from min with a multiplier rather than by
                // repeated addition. The final boundary is set to max exactly, not min +
                // count*size.
                _samples.Add(new ContourRangeSample(min + i * intervalSize, EXTRA_RANGE_COLOUR));
            }
            _samples.Add(new ContourRangeSample(max, EXTRA_RANGE_COLOUR));
        }

        /// <summary>
        /// Colours are assigned to whatever samples currently exist, so this must follow any
        /// regeneration of the sample locations.
        /// </summary>
        public void generateSampleColours()
        {
            _colourTable.populateSampleColours(_samples);
        }

        /// <summary>
        /// First() and Last() throw on an empty collection; generateSampleLocations always leaves
        /// at least two samples.
        /// </summary>
        public void getLegendRange(out double min, out double max)
        {
            min = _samples.First().SampleValue;
            max = _samples.Last().SampleValue;
        }

        /// <summary>
        /// Returns the index of the interval containing the value. It returns -2 for the
        /// double.MinValue or double.MaxValue sentinels, and -1 when the value falls outside every
        /// interval and the extension flags do not apply. With samples 0,10,20: 10 gives 1, 20
        /// gives 1 because the last interval includes its top end, and 25 gives -1, or 1 if values
        /// above the maximum are allowed.
        /// </summary>
        public int getIntervalIndexForValue(double value)
        {
            int resultIndex = -2;

            if (value != double.MinValue && value != double.MaxValue)
            {
                resultIndex = -1;

                //find the specified interval range
                for (int i = 0; i < _samples.Count - 1; ++i)
                {
                    //last contour interval inclusive of both ends, all others inclusive of just start
                    if (_samples[i].SampleValue <= value &&
                        (value < _samples[i + 1].SampleValue || (i == _samples.Count - 2 && value == _samples[_samples.Count - 1].SampleValue)))
                    {
                        resultIndex = i;
                        break;
                    }
                }

                //try again, going beyond the samples
                if (resultIndex == -1)
                {
                    // Out-of-range values fold into the top or bottom interval only when the
                    // matching Allow flag is on. NaN fails every comparison and stays at -1.
                    if (_allowGreaterThanMax && value > _samples.Last().SampleValue)
                    {
                        resultIndex = _samples.Count - 2;
                    }
                    else if (_allowLessThanMin && value < _samples.First().SampleValue)
                    {
                        resultIndex = 0;
                    }
                }
            }

            return resultIndex;
        }

        /// <summary>
        /// Returns NO_DATA_COLOUR for -2 and EXTRA_RANGE_COLOUR for -1. A valid index returns that
        /// boundary sample's colour. Any other index returns NO_DATA_COLOUR.
        /// </summary>
        public Color getColourForIntervalIndex(int intervalIndex)
        {
            Color result = NO_DATA_COLOUR;

            if (intervalIndex != -2)
            {
                if (intervalIndex == -1)
                {
                    result = EXTRA_RANGE_COLOUR;
                }
                else if (0 <= intervalIndex && intervalIndex < _samples.Count)
                {
                    result = _samples[intervalIndex].SampleColour;
                }
            }

            return result;
        }
        public Color getColourForValue (double value)
        {
            int intervalIndex = getIntervalIndexForValue(value);
            return getColourForIntervalIndex(intervalIndex);
        }

        /// <summary>
        /// Always generates automatic locations first, so getLegendRange can take their first and
        /// last values as the outer bounds. For CUSTOM intervals with stored values, the samples
        /// become min, the custom values, then max. For example, a range of 0..100 with custom
        /// values [10,50] gives 0,10,50,100.
        /// </summary>
        public void setLocations()
        {
            generateSampleLocations();

            if (_intervalBoundarySource == IntervalSource.CUSTOM && _customIntervals.Count > 0)
            {
                double min, max;

                getLegendRange(out min, out max);
                _samples.Clear();

                for (int i = 0; i < _customIntervals.Count; i++)
                {
                    _samples.Add(new ContourRangeSample(_customIntervals[i], EXTRA_RANGE_COLOUR));
                }

                // The outer bounds come from the automatic generation above, captured before the
                // Clear.
                _samples.Insert(0, new ContourRangeSample(min, EXTRA_RANGE_COLOUR));
                _samples.Add(new ContourRangeSample(max, EXTRA_RANGE_COLOUR));
            }
        }

        #endregion
    }
}
