using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;

namespace LORRAVIA
{
    /// <summary>
    /// Lets an enum member carry both a display description and a separate label for files, read
    /// through reflection like DescriptionAttribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class DescriptionWithFileLabelAttribute : DescriptionAttribute
    {
        public DescriptionWithFileLabelAttribute(string description, string label)
            : base(description)
        {
            this.FileLabel = label;
        }
        public string FileLabel { get; private set; }
    }

    /// <summary>
    /// A colour table object 
    /// </summary>
    public class ColourTable : PropertyChangedRaiser
    {
        /// <summary>
        /// Built in colour tables
        /// </summary>
        public enum BuiltInTable
        {
            [DescriptionWithFileLabel("16 Colour Display", "16ColourDisplay")]
            COLOUR_16, ///< 16 color table

            [DescriptionWithFileLabel("DOS Style", "DOSStyle")]
            DOS_STYLE, ///< Colors based on a DOS screen

            /// <summary>
            /// The display text and the file label run opposite ways for HOT_COLD and COLD_HOT, so
            /// a file label does not match the description of the same member.
            /// </summary>
            [DescriptionWithFileLabel("Cold to Hot", "HottoCold")]
            HOT_COLD,  ///< Red to blue

            [DescriptionWithFileLabel("Hot to Cold", "ColdtoHot")]
            COLD_HOT, ///< Blue to red

            [DescriptionWithFileLabel("Hot Spots", "HotSpots")]
            HOT_SPOTS,  ///< Red to black, then white to a grayish color

            [DescriptionWithFileLabel("Black to White", "BlacktoWhite")]
            BLACK_WHITE, ///< Black to white 

            [DescriptionWithFileLabel("Examine 3D", "Examine3D")]
            EXAMINE_3D,

            [DescriptionWithFileLabel("Turbo Colour", "TurboColour")]
            TURBO_COLOUR
        }

        /// <summary>
        /// Chooses how _table becomes per-contour colours in populateSampleColours.
        /// </summary>
        public enum ColourTableSource
        {
            /// <summary>
            /// Colours in the table will be interpolated to make the set of sample colours
            /// that will be used to make the contours
            /// </summary>
            INTERPOLATE, 

            /// <summary>
            /// The table will be directly repeated to provide colours across the range of contours.
            /// If the set of contours in the contour range is too small for the number of colours
            /// then not all colours will be used (is truncated)
            /// </summary>
            REPEAT 
        }

        /// <summary>
        /// Fixed values exposed as properties; nothing in this class reads them.
        /// </summary>
        public static double BLEND_MAX_FACTOR
        {
            get { return 0.7; }
        }
        public static double BLEND_STEP_SIZE
        {
            get { return 0.2; }
        }
        
        /// <summary>
        /// Different means by which to interpolate extra table colours to produce sample colours (from which contours are made)
        /// </summary>
        public enum InterpolationType { 
            /// <summary>
            /// Simple RGB colour interpolation is performed between two table colours
            /// </summary>
            [System.ComponentModel.Description("RGB")]
            RGB, 
            /// <summary>
            /// HSL colour interpolation is performed in using two possible paths in the HSL colour space
            /// </summary>
            [System.ComponentModel.Description("HSL Obtuse")]
            HSL_OBTUSE,
            /// <summary>
            /// HSL colour interpolation is performed in using two possible paths in the HSL colour space
            /// </summary>
            [System.ComponentModel.Description("HSL Acute")]
            HSL_ACUTE,

            /// <summary>
            /// Original link:
            /// https://ai.googleblog.com/2019/08/turbo-improved-rainbow-colormap-for.html
            /// Provides very smoothly distributed colours.
            /// As a replacement for the rainbow colourmap.
            /// </summary>
            [System.ComponentModel.Description("Turbo Colour")]
            TURBO_COLOUR
        }
        private string                      _name;
        /// <summary>
        /// Only meaningful when _isCustomColourTable is true.
        /// </summary>
        private int                         _customColourTableIndex; //index refers to a custom colour table
        private bool                        _isCustomColourTable;
        //  _table holds a list of colours to apply across the set of values associated with the set of contour intervals
        //  if colour_source = TABLE_REPEAT then the number of entries need not equal the number of contours.
        //  If there are more contours than entries, the table is repeatedly used until all contours are coloured.
        //  If colour_source = INTERPOLATE the number of entries should match the number of contours. The colours should be
        //  provided in a pair that defines the contour colour at the min and max extents of the adjutsed min and max data range. The
        //  colours in between are generated through interpolation of the RGB values or by interpolating H then L, keepiing S constant
        private BuiltInTable                _builtinTable;
        private ColourTableSource           _colourSource;
        private InterpolationType           _interpolation;
        private int                         _suggestedIntervalCount; // the number of divisions to use if none given from a preferred id list
        private int                         _currentNumberOfContours; // the number of divisions currently used
        private Color                       _minColour;
        private Color                       _maxColour;
        private Color                       _currentCustomColour;
        private ObservableCollection<Color> _selectedCustomColours;
        private ObservableCollection<Color> _table;
        private ContourRange.Mode           _modeSelected;

        #region Constructors
        /// <summary>
        /// Starts from HSL_OBTUSE and empty collections before setupFromBuiltIn fills them, because
        /// the HOT_SPOTS, BLACK_WHITE, REPEAT and TURBO cases leave _interpolation alone or set it
        /// themselves.
        /// </summary>
        public ColourTable(BuiltInTable table)
        {
            _builtinTable = table;
            _interpolation = InterpolationType.HSL_OBTUSE;
            _table = new ObservableCollection<Color>();
            _selectedCustomColours = new ObservableCollection<Color>();
            setupFromBuiltIn(table);            
        }

        /// <summary>
        /// Each Item call falls back to the current field value, which is still the type default
        /// here, so a missing entry reads as false, null, zero or the first enum member.
        /// </summary>
        public ColourTable(XObjectElement xml_element)
        {
            _isCustomColourTable = xml_element.Item("_isCustomColourTable", _isCustomColourTable);
            _name                = xml_element.Item("_name", _name);
            _colourSource        = (ColourTableSource)xml_element.Item("_colourSource", (int)_colourSource);
            _interpolation       = (InterpolationType)xml_element.Item("_interpolation", (int)_interpolation);
            _suggestedIntervalCount      = xml_element.Item("_suggestedIntervalCount", _suggestedIntervalCount);
            _modeSelected        = (ContourRange.Mode)xml_element.Item("_modeSelected", (int)_modeSelected);
            _table = new ObservableCollection<Color>();
            _selectedCustomColours = new ObservableCollection<Color>();

            // The min, max and custom colours live in a child element; the scalar settings sit on
            // the parent.
            var customColourTable = xml_element.ObjectElement("color_list");
            _minColour                      = customColourTable.Item("_minColour", _minColour);
            _maxColour                      = customColourTable.Item("_maxColour", _maxColour);
            // _builtinTable is never read back, so a loaded table reports the first BuiltInTable
            // member.
            _customColourTableIndex         = xml_element.Item("_customColourTableIndex", _customColourTableIndex);

            //Only add colours upto the number of intervals.
            addToTable(customColourTable, _selectedCustomColours);
            
            // An interpolated table needs only its two end points; a repeating table takes the
            // full stored list, the same list that fills _selectedCustomColours.
            if(_colourSource.Equals(ColourTableSource.INTERPOLATE))
            {
                _table.Add(_minColour);
                _table.Add(_maxColour);
            }
            else
            {
                addToTable(customColourTable, _table);
            }          
        }

        /// <summary>
        /// Copy/Clone constructor
        /// </summary>
        /// <param name="other"></param>
        public ColourTable(ColourTable other)
        {
            copyFrom(other);
        }

        /// <summary>
        /// Copy function replicates "other" in this instance - potentially used by Clone method
        /// </summary>
        /// <param name="other"></param>
        public void copyFrom(ColourTable other)
        {
            // _table and _selectedCustomColours get fresh collections so edits to one table do not
            // show in the other's list.
            _name                       = other._name;
            _builtinTable               = other._builtinTable;
            _colourSource               = other._colourSource;
            _interpolation              = other._interpolation;
            _suggestedIntervalCount             = other._suggestedIntervalCount;
            _table                      = new ObservableCollection<Color>(other._table);
            _selectedCustomColours      = new ObservableCollection<Color>(other._selectedCustomColours);
            _currentNumberOfContours    = other._currentNumberOfContours;
            _maxColour                  = other._maxColour;
            _minColour                  = other._minColour;
            _modeSelected               = other._modeSelected;
            _isCustomColourTable        = other._isCustomColourTable;
            _customColourTableIndex     = other._customColourTableIndex;
        }

        /// <summary>
        /// Property by property check of equality
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(ColourTable other)
        {
            // Every field is compared even after one differs; the result is the AND of all of
            // them.
            bool equal = true;

            // A derived type never equals a base ColourTable, even with identical fields.
            if ((other is null) ||
                !GetType().Equals(other.GetType()))
            {
                return false;
            }

            equal &= (_name                      == other._name);
            equal &= (_builtinTable              == other._builtinTable);
            equal &= (_colourSource              == other._colourSource);
            equal &= (_interpolation             == other._interpolation);
            equal &= (_suggestedIntervalCount            == other._suggestedIntervalCount);
            equal &= (_currentNumberOfContours   == other._currentNumberOfContours);
            equal &= (_maxColour                 == other._maxColour);
            equal &= (_minColour                 == other._minColour);
            equal &= (_modeSelected              == other._modeSelected);
            // This compares collection references, not contents, so two tables with the same
            // colours in separate collections are unequal.
            equal &= (_selectedCustomColours     == other._selectedCustomColours);
            equal &= (_isCustomColourTable       == other._isCustomColourTable);
            equal &= (_customColourTableIndex    == other._customColourTableIndex);

            return equal;
        }
        #endregion //Constructors

        #region X_PROPERTIES
        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    string currValue = _name;
                    _name = value;
                    RaisePropertyChanged("Name", currValue, value);
                }
            }
        }

        public int CustomColourTableIndex
        {
            get => _customColourTableIndex;
            set
            {
                if (_customColourTableIndex != value)
                {
                    var currValue = _customColourTableIndex;
                    _customColourTableIndex = value;
                    RaisePropertyChanged("CustomColourTableIndex", currValue, value);
                }
            }
        }

        public Boolean IsCustomColourTable
        {
            get => _isCustomColourTable;
            // Unlike the other setters this raises no change notification.
            set => _isCustomColourTable = value;
        }

        public BuiltInTable BuiltinTable
        {
            get => _builtinTable;
        }

        public ColourTableSource ColourSource
        {
            get => _colourSource;
            set
            {
                if (_colourSource != value)
                {
                    var currValue = _colourSource;
                    _colourSource = value;
                    RaisePropertyChanged("ColourSource", currValue, value);
                }
            }
        }

        public InterpolationType Interpolation
        {
            get => _interpolation;
            set
            {
                if (_interpolation != value)
                {
                    var currValue = _interpolation;
                    _interpolation = value;
                    RaisePropertyChanged("Interpolation", currValue, value);
                }
            }
        }

        public int SuggestedIntervalCount
        {
            get => _suggestedIntervalCount;
            set
            {
                if (_suggestedIntervalCount != value)
                {
                    var currValue = _suggestedIntervalCount;
                    _suggestedIntervalCount = value;
                    RaisePropertyChanged("SuggestedIntervalCount", currValue, value);
                }
            }
        }

        public int CurrentNumberOfContours
        {
            get => _currentNumberOfContours;
            set
            {
                if(_currentNumberOfContours != value)
                {
                    var currValue = _currentNumberOfContours;
                    _currentNumberOfContours = value;
                    RaisePropertyChanged("CurrentNumberOfContours", currValue, value);
                }
            }
        }

        public Color MinColour
        {
            get => _minColour;
            set
            {
                if (_minColour != value)
                {
                    var currValue = _minColour;
                    _minColour = value;
                    RaisePropertyChanged("MinColour", currValue, value);
                }
            }
        }

        public Color MaxColour
        {
            get => _maxColour;
            set
            {
                if (_maxColour != value)
                {
                    var currValue = _maxColour;
                    _maxColour = value;
                    RaisePropertyChanged("MaxColour", currValue, value);
                }
            }
        }
        public Color CurrentCustomColour
        {
            get => _currentCustomColour;
            set 
            {
                if (_currentCustomColour != value) 
                {
                    var currValue = _currentCustomColour;
                    _currentCustomColour = value;
                    RaisePropertyChanged("CurrentCustomColour", currValue, value);
                }
            }
        }

        public ObservableCollection<Color> SelectedCustomColours
        {
            get => _selectedCustomColours;
            set 
            {
                if (_selectedCustomColours != value) 
                {
                    var currValue = _selectedCustomColours;
                    _selectedCustomColours = value;
                    RaisePropertyChanged("SelectedCustomColours", currValue, value);
                }
            }
        }

        /// <summary>
        /// Read-only reference, but callers can still add or remove colours through the collection
        /// itself.
        /// </summary>
        public ObservableCollection<Color> Table
        {
            get => _table;
        }

        public ContourRange.Mode ModeSelected
        {
            get => _modeSelected;
            set 
            {
                if (_modeSelected != value) 
                {
                    var currValue = _modeSelected;
                    _modeSelected = value;
                    RaisePropertyChanged("ModeSelected", currValue, value);
                }
            }
        }
        #endregion //X_PROPERTIES

        #region Colour_Functionality

        /// <summary>
        /// Routine to populate the array of sample values.
        /// Samples are populated based on the current setting of _colour_source. 
        /// If _colour_source = INTERPOLATE then the adjusted min and max  values are used to derive 
        /// a set of colour steps that are interpolated within the _table blend.
        /// If _colour_source = TABLE_REPEAT then the table colours are repeated continuously for the
        /// number of contours within the range
        /// The colour table cycles through _colour_table_length times.
        /// </summary>
        /// <param name="samples">The contour range samples to colour</param>
        public void populateSampleColours(ICollection<ContourRangeSample> samples)
        {
            // An unknown interpolation value leaves the samples untouched.
            switch (_colourSource)
            {
                case ColourTableSource.INTERPOLATE:
                    switch (_interpolation)
                    {
                        case InterpolationType.RGB:
                            interpolateRGB(samples);
                            break;
                        case InterpolationType.HSL_ACUTE:
                            interpolateHLS(true, samples);
                            break;
                        case InterpolationType.HSL_OBTUSE:
                            interpolateHLS(false, samples);
                            break;
                        case InterpolationType.TURBO_COLOUR:
                            InterpolateTurboColour(samples);
                            break;
                    }
                    break;
                case ColourTableSource.REPEAT:
                    populateRepeatingColours(samples);
                    break;
            }
        }

        /// <summary>
        /// The last sample is skipped because it holds the extra-range colour; colours wrap round,
        /// so 10 samples over a 7-colour table give indices 0..6 then 0, 1. An empty _table throws
        /// on the modulo.
        /// </summary>
        public void populateRepeatingColours(ICollection<ContourRangeSample> samples)
        {
            for(int sample = 0; sample< (samples.Count - 1); sample++)
            {
                samples.ElementAt(sample).SampleColour = _table[sample % _table.Count];
            }          
        }

        /// <summary>
        /// Helper in which a simple interpolation is made between two colours 
        /// according to the number of sample steps between min and max.
        /// This function updates all of the _sample_color array entries.
        /// </summary>
        /// <param name="samples">The contour range samples to colour</param>
        public void interpolateRGB(ICollection<ContourRangeSample> samples)
        {
            // With 11 samples, n_steps is 10; samples 0..9 are the contour colours and sample 10
            // is the extra-range colour.
            int n_steps = samples.Count - 1; // We have one extra sample set for extras

            //Min and max, pulled from the colour table, provide the start and end points of the interpolation gradient
            byte r1 = _table[0].R;
            byte g1 = _table[0].G;
            byte b1 = _table[0].B;
            byte r2 = _table[1].R;
            byte g2 = _table[1].G;
            byte b2 = _table[1].B;

            byte ri;
            byte gi;
            byte bi;

            // Step per channel; for black to 240 grey over 10 steps each channel rises by 24 per
            // sample.
            double dr = (double)(r2 - r1) / (double)n_steps;
            double dg = (double)(g2 - g1) / (double)n_steps;
            double db = (double)(b2 - b1) / (double)n_steps;

            // start point
            samples.ElementAt(0).SampleColour = _table.First();

            // The loop stops before n_steps - 1 because that slot is written with the end colour
            // below.
            for (int i = 1; i < n_steps - 1; i++)
            {
                // The cast truncates toward zero, so a value of 23.9 becomes 23.
                ri = (byte) (r1 + (i * dr));
                gi = (byte) (g1 + (i * dg));
                bi = (byte) (b1 + (i * db));

                samples.ElementAt(i).SampleColour = Color.FromRgb(ri, gi, bi);
            }

            // Finish
            samples.ElementAt(n_steps - 1).SampleColour = _table.Last();
            // The final sample is always the extra-range colour, whatever the table holds.
            samples.Last().SampleColour = ContourRange.EXTRA_RANGE_COLOUR;
        }

        /// <summary>
        /// This helper object  is used to interpolate from H1L1 to H2L2 in HLS space, 
        /// taking the obtuse or accute  path and then convert these back into RGB. 
        /// </summary>        
        /// <param name="acute">Set to true to take acute path, false to take obtuse path</param>
        /// <param name="samples">The contour range samples to colour</param> 
        public void interpolateHLS(bool acute, ICollection<ContourRangeSample> samples)
        {
            double h1, l1, s1, h2, l2, s2;

            // Hue, saturation and lightness come back in the 0..1 range, which the 0.5 and 1.0
            // wrap tests below rely on.
            ColourManagement.rgbToHSL(_table.First(), out h1, out s1, out l1);
            ColourManagement.rgbToHSL(_table.Last(),  out h2, out s2, out l2);

            double delta_h          = h2 - h1;
            double abs_delta_h      = Math.Abs(delta_h);
            double sign_delta_h     = 1;

            if(delta_h < 0)
            {
                sign_delta_h = -1;
            }

            if (h1 > h2)
            {
                delta_h = h1 - h2;
            }

            // Hue is a circle, so two paths join h1 and h2: the short way round (at most half a
            // turn) and the long way. Going from hue 0.9 to 0.1 is 0.2 the acute way and 0.8 the
            // obtuse way.
            if(acute)
            {      
                if(abs_delta_h > 0.5)
                {
                    // Take the other way round the circle and flip direction; for 0.9 to 0.1 the
                    // raw difference is -0.8, giving 0.2 in the positive direction.
                    delta_h      = 1 - abs_delta_h;
                    sign_delta_h *= -1;
                }
            }
            else
            {
                if(abs_delta_h < 0.5)
                {
                    delta_h = 1 - abs_delta_h;

                    sign_delta_h *= -1;
                }
            }

            delta_h *= sign_delta_h;

            // Hue, saturation and lightness each step linearly; saturation is interpolated too.
            int         n_steps         = samples.Count - 1; // We have one extra sample set for extras
            double     delta_H         = delta_h / n_steps;
            double     delta_S         = (s2 - s1) / n_steps;
            double     delta_L         = (l2 - l1) / n_steps;
            double     h_val;
            double     l_val;
            double     s_val;

            samples.ElementAt(0).SampleColour = _table.First(); //color will always be the min color


            //  This loop generates a sequence of color values for the number of sample steps required.
            for (int i = 1; i < n_steps - 1; i++)
            {
                h_val = h1 + (i * delta_H);

                // Keeps the hue inside one turn after stepping past 0 or 1.
                if (h_val < 1.0) { h_val += 1.0; }
                if (h_val > 1.0) { h_val -= 1.0; }

                s_val = s1 + (i * delta_S);
                l_val = l1 + (i * delta_L);

                samples.ElementAt(i).SampleColour = ColourManagement.hslToRGB(h_val, s_val, l_val); 
            }

            samples.ElementAt(n_steps - 1).SampleColour = _table.Last(); //color will always be the max stop color
            samples.Last().SampleColour = ContourRange.EXTRA_RANGE_COLOUR; // Final sample is extra range colour

        } //following the method at:http://gis.stackexchange.com/questions/48505/smoothly-spaced-rainbow-colors-in-rainbow
        #endregion //Colour_Functionality

        #region Built-in Colour Tables
        /// <summary>
        /// Helper to assist in the setting of different kinds of colour tables
        /// </summary>
        /// <param name="table"></param>
        public void setupFromBuiltIn(BuiltInTable table)
        {
            // Kept so an unrecognised table leaves the existing name unchanged.
            var name = _name;
            // The name comes from the description attribute, not the file label.
            _name = EnumViewConverter.GetEnumDescription(table);

            // Each case appends to _table without clearing it, so calling this on a populated
            // table adds colours after the existing ones.
            switch (table)
            {
                /// 16 color TABLE_REPEAT table
                case BuiltInTable.COLOUR_16:
                    _colourSource   = ColourTableSource.REPEAT;
                    _table.Add(Color.FromRgb(128,   0,   0));
                    _table.Add(Color.FromRgb(255,   0,   0));
                    _table.Add(Color.FromRgb(  0, 128,   0));
                    _table.Add(Color.FromRgb(  0, 255,   0));
                    _table.Add(Color.FromRgb(128, 128,   0));
                    _table.Add(Color.FromRgb(255, 255,   0));
                    _table.Add(Color.FromRgb(  0,   0, 128));
                    _table.Add(Color.FromRgb(  0,   0, 255));
                    _table.Add(Color.FromRgb(128,   0, 128));
                    _table.Add(Color.FromRgb(255,   0, 255));
                    _table.Add(Color.FromRgb(  0, 128, 128));
                    _table.Add(Color.FromRgb(  0, 255, 255));
                    _table.Add(Color.FromRgb(128, 128, 128));
                    _table.Add(Color.FromRgb(192, 192, 192));
                    _minColour = Color.FromRgb(  0,   0, 255);
                    _maxColour = Color.FromRgb(255,   0,   0);
                    // For repeating tables the suggested count equals the table length, so each
                    // colour is used once.
                    _suggestedIntervalCount = _table.Count;
                    _isCustomColourTable     = false;
                    break;
                /// DOS-based TABLE_REPEAT table 
                case BuiltInTable.DOS_STYLE:
                    _colourSource = ColourTableSource.REPEAT;
                    _table.Add(Color.FromRgb(192, 192, 192));
                    _table.Add(Color.FromRgb(252, 252,  84));
                    _table.Add(Color.FromRgb(  0, 168,   0));
                    _table.Add(Color.FromRgb(  0, 168, 168));
                    _table.Add(Color.FromRgb(  0,   0, 168));
                    _table.Add(Color.FromRgb(168,   0, 168));
                    _table.Add(Color.FromRgb(168,   0,   0));
                    _minColour = Color.FromRgb(  0,   0, 255);
                    _maxColour = Color.FromRgb(255,   0,   0);
                    _suggestedIntervalCount = _table.Count;
                    _isCustomColourTable     = false;
                    break;
                    /// Interpolated between Hot/Red and Cold/Blue in _interpolation = HSL mode
                case BuiltInTable.HOT_COLD:
                    _colourSource   = ColourTableSource.INTERPOLATE;
                    _interpolation  = InterpolationType.HSL_OBTUSE;
                    _table.Add(Color.FromRgb(255,   0,   0));
                    _table.Add(Color.FromRgb(  0,   0, 255));
                    _minColour = Color.FromRgb(255,   0,   0);
                    _maxColour = Color.FromRgb(  0,   0, 255);
                    _suggestedIntervalCount = 50;
                    _isCustomColourTable    = false;
                    break;
                    /// Interpolated between Cold/Blue and Hot/Red in _interpolation = HSL mode
                case BuiltInTable.COLD_HOT:
                    _colourSource   = ColourTableSource.INTERPOLATE;
                    _interpolation  = InterpolationType.HSL_OBTUSE;
                    _table.Add(Color.FromRgb(  0,   0, 255));
                    _table.Add(Color.FromRgb(255,   0,   0));
                    _minColour = Color.FromRgb(  0,   0, 255);
                    _maxColour = Color.FromRgb(255,   0,   0);
                    _suggestedIntervalCount = 50;
                    _isCustomColourTable    = false;
                    break;
                /// A white to red interpolation in RGB
                case BuiltInTable.HOT_SPOTS:
                    _colourSource  = ColourTableSource.INTERPOLATE;
                    _interpolation = InterpolationType.RGB;
                    _table.Add(Color.FromRgb(255,   0,   0));
                    _table.Add(Color.FromRgb(240,  240,  240)); // refer to cauldron color schemes.
                    _minColour = Color.FromRgb(255,   0,   0);
                    _maxColour = Color.FromRgb(240, 240, 240);                    
                    _suggestedIntervalCount = 50;
                    _isCustomColourTable    = false;
                    break;
                /// A black to white interpolation in RGB
                case BuiltInTable.BLACK_WHITE:
                    _colourSource  = ColourTableSource.INTERPOLATE;
                    _interpolation = InterpolationType.RGB;
                    _table.Add(Color.FromRgb(0, 0, 0));
                    _table.Add(Color.FromRgb(240,  240,  240)); // refer to cauldron color schemes.
                    _minColour = Color.FromRgb(0, 0, 0);
                    _maxColour = Color.FromRgb(240, 240, 240);
                    _suggestedIntervalCount = 7;
                    _isCustomColourTable     = false;
                    break;
                case BuiltInTable.EXAMINE_3D:
                    _colourSource = ColourTableSource.REPEAT;
                    _table.Add(Color.FromRgb(  0,   0, 255));
                    _table.Add(Color.FromRgb(  0, 255, 255));
                    _table.Add(Color.FromRgb(100, 255, 100));
                    _table.Add(Color.FromRgb(  0, 153,  76));
                    _table.Add(Color.FromRgb(255, 255,   0));
                    _table.Add(Color.FromRgb(255, 121,   0));
                    _table.Add(Color.FromRgb(255,   0,   0));
                    _minColour = Color.FromRgb(  0,   0, 255);
                    _maxColour = Color.FromRgb(255,   0,   0);
                    _suggestedIntervalCount = _table.Count;
                    _isCustomColourTable = false;
                    break;
                /// Turbo colour map interpolation
                case BuiltInTable.TURBO_COLOUR:
                    _colourSource  = ColourTableSource.INTERPOLATE;
                    _interpolation = InterpolationType.TURBO_COLOUR;
                    _suggestedIntervalCount = 50;
                    _isCustomColourTable    = false;
                    break;

                default:
                    _name = name;
                    break;
            }
        }
        #endregion //Built-in_Colour_Tables

        #region Serialisation
        /// <summary>
        /// Writes only the scalar settings; the colours are written separately by tableToXML into
        /// the child element that the XML constructor reads as "color_list".
        /// </summary>
        public virtual XObjectElement toXML(XObjectElement xml_element, XDocumentWithMetadata xDoc)
        {

            // table
            xml_element.Item("_customColourTableIndex", _customColourTableIndex);
            xml_element.Item("_name",                _name);
            xml_element.Item("_colourSource",        (int)_colourSource       );
            xml_element.Item("_interpolation",       (int)_interpolation      );
            xml_element.Item("_suggestedIntervalCount",      _suggestedIntervalCount        );
            xml_element.Item("_modeSelected",        (int)_modeSelected);
            xml_element.Item("_isCustomColourTable", _isCustomColourTable);

            return xml_element;
        }

        /// <summary>
        /// The constructor reads these back as the child's element count minus 2 numbered colours,
        /// so the two min/max entries must stay the only non-numbered items.
        /// </summary>
        public virtual XObjectElement tableToXML(XObjectElement xml_element, XDocumentWithMetadata xDoc)
        {
            int i = 0;
            xml_element.Item("_minColour",   _minColour);
            xml_element.Item("_maxColour",   _maxColour);

            foreach (var colour in _selectedCustomColours)
            {
                // Numbered from 0 with no gaps, matching the loop in addToTable.
                xml_element.Item("_customColour" + i, colour);
                i++;
            }
            return xml_element;
        }
        #endregion //SERIALISATION HELPERS

        /// <summary>
        /// A null element adds nothing, leaving the list empty.
        /// </summary>
        private void addToTable(XObjectElement customColourTable, ObservableCollection<Color> table)
        {
            if (customColourTable != null)
            {
                //Adding maxColour to initi in case something goes wrong
                Color colour = Color.FromRgb(255, 0, 0); ;
                //grabbing custom colours
                for (int i = 0; i < customColourTable.Elements().Count() - 2; i++)
                {
                    colour =
                        customColourTable.Item( "_customColour" + i, colour);
                    table.Add(colour);
                }
            }
        }

        /// <summary>
        /// Shared by all tables and built on first turbo use; if construction throws, it stays null
        /// and is retried on the next call.
        /// </summary>
        private static TurboColourTable s_TurboColours;
        public void InterpolateTurboColour(ICollection<ContourRangeSample> samples)
        {
            if (s_TurboColours == null)
            {
                try
                {
                    s_TurboColours = new TurboColourTable();
                }
                catch (Exception exception)
                {
                    Console.WriteLine("Turbo colour creation failed. Reason: {0}", exception.Message);
                    return;
                }
            }

            if (!s_TurboColours.PopulateSampleColours(samples))
            {
                Console.WriteLine("Turbo colour samples interpolation failed.");
            }
        }
    }

    public class ObservableIndexedColour : PropertyChangedRaiser
    {
        private Color _colour;
        private bool _editColour;
        private bool _isEndPointEditable = true;
        private double _endpoint;
        private double _startpoint;

        public ObservableIndexedColour()
        {

        }
        
        public Color Colour
        {
            get => _colour;
            set
            {
                if (_colour != value)
                {
                    var currValue = _colour;
                    _colour = value;
                    RaisePropertyChanged("Colour", currValue, value);
                }
            }
        }

        public Boolean IsEndPointEditable
        {
            get => _isEndPointEditable;
            set
            {
                if (value != _isEndPointEditable)
                {
                    _isEndPointEditable = value;
                    RaisePropertyChanged("IsEndPointEditable");
                }
            }
        }

        public Boolean EditColour 
        {
            get => _editColour;
            set
            {
                if (value != _editColour)
                {
                    _editColour = value;
                    RaisePropertyChanged("EditColour");
                }
            }
        }

        public double EndPoint
        {
            get => _endpoint;
            set
            {
                var currValue = _endpoint;
                _endpoint = value;
                RaisePropertyChanged("EndPoint", currValue, value);                
            }
        }
        public double StartPoint
        {
            get => _startpoint;
            set
            {
                var currValue = _startpoint;
                _startpoint = value;
                RaisePropertyChanged("StartPoint", currValue, value);                
            }
        }
    }
}
