using System;
using System.Diagnostics;

namespace LORRAVIA
{
    public class Units : DefaultsContainer
	{
        #region Private Members

        private UnitSystem unit_system;
        private TimeUnits time_unit;
        private PermeabilityUnitsMetric _permeabilityMetric;
        private PermeabilityUnitsImperial _permeabilityImperial;
        private UnitOrientation unit_orientation;

        #endregion

        #region Public Enums

        // It is important that these values correspond with the dropdown ordering on the wpf window
        public enum UnitSystem
		{
			[DescriptionWithFileLabel("Metric, stress as MPa", "MetricMPA")]
			RFC_METRIC_MPA = 0,

			[DescriptionWithFileLabel("Metric, stress as kPa", "MetricKPA")]
			RFC_METRIC_KPA = 1,

			[DescriptionWithFileLabel("Metric, stress as tonnes/m2", "MetricTONNESM2")]
			RFC_METRIC_TONNES = 2,

			[DescriptionWithFileLabel("Imperial, stress as tons/ft2", "ImperialTONSFT2")]
			RFC_IMPERIAL_TONS = 3,

			[DescriptionWithFileLabel("Imperial, stress as ksf", "ImperialKSF")]
			RFC_IMPERIAL_KSF = 4,

			[DescriptionWithFileLabel("Imperial, stress as psf", "ImperialPSF")]
			RFC_IMPERIAL_PSF = 5
		}

		public enum TimeUnits
		{
			[DescriptionWithFileLabel("Seconds", "Seconds")]
			SECONDS,

			[DescriptionWithFileLabel("Minutes", "Minutes")]
			MINUTES,

			[DescriptionWithFileLabel("Hours", "Hours")]
			HOURS,

			[DescriptionWithFileLabel("Days", "Days")]
			DAYS,

			[DescriptionWithFileLabel("Months", "Months")]
			MONTHS,

			[DescriptionWithFileLabel("Years", "Years")]
			YEARS
		}

		public enum PermeabilityUnitsMetric
		{
			[DescriptionWithFileLabel("Meters/second", "MetersSecond")]
			METER_SECONDS,

			[DescriptionWithFileLabel("Meters/minute", "MetersMinute")]
			METER_MINUTES,

			[DescriptionWithFileLabel("Meters/hour", "MetersHour")]
			METER_HOURS,

			[DescriptionWithFileLabel("Meters/day", "MetersDay")]
			METER_DAYS,

			[DescriptionWithFileLabel("Meters/month", "MetersMonth")]
			METER_MONTHS,

			[DescriptionWithFileLabel("Meters/year", "MetersYear")]
			METER_YEARS,

			[DescriptionWithFileLabel("Centimeters/second", "CentimetersSecond")]
			CENTIMETER_SECONDS,

			[DescriptionWithFileLabel("Centimeters/minute", "CentimetersMinute")]
			CENTIMETER_MINUTES,

			[DescriptionWithFileLabel("Centimeters/hour", "CentimetersHour")]
			CENTIMETER_HOURS,

			[DescriptionWithFileLabel("Centimeters/day", "CentimetersDay")]
			CENTIMETER_DAYS,

			[DescriptionWithFileLabel("Centimeters/month", "CentimetersMonth")]
			CENTIMETER_MONTHS,

			[DescriptionWithFileLabel("Centimeters/year", "CentimetersYear")]
			CENTIMETER_YEARS,

			[DescriptionWithFileLabel("Millimeters/second", "MillimetersSecond")]
			MILLIMETER_SECONDS,

			[DescriptionWithFileLabel("Millimeters/minute", "MillimetersMinute")]
			MILLIMETER_MINUTES,

			[DescriptionWithFileLabel("Millimeters/hour", "MillimetersHour")]
			MILLIMETER_HOURS,

			[DescriptionWithFileLabel("Millimeters/day", "MillimetersDay")]
			MILLIMETER_DAYS,

			[DescriptionWithFileLabel("Millimeters/month", "MillimetersMonth")]
			MILLIMETER_MONTHS,

			[DescriptionWithFileLabel("Millimeters/year", "MillimetersYear")]
			MILLIMETER_YEARS
		}

		public enum PermeabilityUnitsImperial
		{
			[DescriptionWithFileLabel("Feet/second", "FeetSecond")]
			FEET_SECONDS,

			[DescriptionWithFileLabel("Feet/minute", "FeetMinute")]
			FEET_MINUTES,

			[DescriptionWithFileLabel("Feet/hour", "FeetHour")]
			FEET_HOURS,

			[DescriptionWithFileLabel("Feet/day", "FeetDay")]
			FEET_DAYS,

			[DescriptionWithFileLabel("Feet/month", "FeetMonth")]
			FEET_MONTHS,

			[DescriptionWithFileLabel("Feet/year", "FeetYear")]
			FEET_YEARS,

			[DescriptionWithFileLabel("Inches/second", "InchesSecond")]
			INCHES_SECOND,

			[DescriptionWithFileLabel("Inches/minute", "InchesMinute")]
			INCHES_MINUTES,

			[DescriptionWithFileLabel("Inches/hour", "InchesHour")]
			INCHES_HOURS,

			[DescriptionWithFileLabel("Inches/day", "InchesDay")]
			INCHES_DAYS,

			[DescriptionWithFileLabel("Inches/month", "InchesMonth")]
			INCHES_MONTHS,

			[DescriptionWithFileLabel("Inches/year", "InchesYear")]
			INCHES_YEARS
		}

		public enum LabelLength
		{
			SHORT, LONG, EXPANDED, NAME
		}

		public enum UnitOrientation
		{
			[DescriptionWithFileLabel("Cartesian x,y,z", "Cartesian")]
			RFC_UNIT_ORIENTATION_CARTESIAN,

			[DescriptionWithFileLabel("Compass North, East, Up", "Compass")]
			RFC_UNIT_ORIENTATION_COMPASS
		}

		#endregion

		#region Public Constructor(s) and Destructor

		public Units()
			: this(UnitSystem.RFC_METRIC_KPA)
		{
		}

		public Units(UnitSystem defaultUnitSystem)
		{
			_permeabilityMetric = PermeabilityUnitsMetric.METER_SECONDS;
			_permeabilityImperial = PermeabilityUnitsImperial.FEET_SECONDS;

			Unit_System = defaultUnitSystem;
			TimeUnit = TimeUnits.DAYS;

			// This should be maintained for backwards compatibility with C4,
			// Since we used this convention in the CXX classes, it is just easier for me to initialize
			// the orientation in the same way (for version <1.7.2 Defaults.xml files)
			Unit_Orientation = UnitOrientation.RFC_UNIT_ORIENTATION_CARTESIAN;
			ForHTML = false;

			RestoreFromDefaults();
        }

        public virtual void copyFrom(Units other)
        {
            // undoable settings
            _permeabilityMetric = other._permeabilityMetric;
            _permeabilityImperial = other._permeabilityImperial;
            Unit_System = other.Unit_System;
            TimeUnit = other.TimeUnit;
            Unit_Orientation = other.Unit_Orientation;
        }

        public Units(Units other)
        {
            copyFrom(other);
        }

        #endregion

        #region XML Stuffs

        public override string DescriptionString
        {
            get { return "units"; }
        }

        protected override string defaultFileName
        {
            get { return "UnitDefaults.xml"; }
        }

        protected override string appDataPath
        {
            get { return AppStringGeneratorContainer.Instance.AppStringGenerator?.GetAppString(eRFCIOStrings.RFC_STR_LOCAL_APPDATA_PATH); }
        }

        public override void fromXML(XObjectElement xUnits, XDocumentWithMetadata xDoc)
		{
			if (xUnits != null)
			{
				string temp;

				temp = xUnits.Item("UnitSystem", EnumViewConverter.GetEnumFileLabel(Unit_System));
				Unit_System = (UnitSystem)EnumViewConverter.GetEnumValueFromFileLabel(typeof(UnitSystem), temp);

				temp = xUnits.Item("TimeUnit", EnumViewConverter.GetEnumFileLabel(TimeUnit));
				TimeUnit = (TimeUnits)EnumViewConverter.GetEnumValueFromFileLabel(typeof(TimeUnits), temp);

				temp = xUnits.Item("PermeabilityUnitsMetric", EnumViewConverter.GetEnumFileLabel(_permeabilityMetric));
				_permeabilityMetric = (PermeabilityUnitsMetric)EnumViewConverter.GetEnumValueFromFileLabel(typeof(PermeabilityUnitsMetric), temp);

				temp = xUnits.Item("PermeabilityUnitsImperial", EnumViewConverter.GetEnumFileLabel(_permeabilityImperial));
				_permeabilityImperial = (PermeabilityUnitsImperial)EnumViewConverter.GetEnumValueFromFileLabel(typeof(PermeabilityUnitsImperial), temp);


                temp = xUnits.Item("UnitOrientation", EnumViewConverter.GetEnumFileLabel(unit_orientation));
                unit_orientation = (UnitOrientation)EnumViewConverter.GetEnumValueFromFileLabel(typeof(UnitOrientation), temp);
            }
        }

		public override XObjectElement toXML(XObjectElement xUnits, XDocumentWithMetadata xDoc)
		{
			xUnits.Item("UnitSystem", EnumViewConverter.GetEnumFileLabel(Unit_System));
			xUnits.Item("TimeUnit", EnumViewConverter.GetEnumFileLabel(TimeUnit));

			xUnits.Item("PermeabilityUnitsMetric", EnumViewConverter.GetEnumFileLabel(_permeabilityMetric));
			xUnits.Item("PermeabilityUnitsImperial", EnumViewConverter.GetEnumFileLabel(_permeabilityImperial));

			xUnits.Item("UnitOrientation", EnumViewConverter.GetEnumFileLabel(unit_orientation));

			return xUnits;
		}

		#endregion

		#region Public Properties

		public bool ForHTML { get; set; }

		public UnitSystem Unit_System
		{
			get { return unit_system; }
			set
			{
				if (value != unit_system)
				{
					unit_system = value;
					RaisePropertyChanged("Unit_System");
					// Raise PropertyChanged for name, since I've decided to display the name on some labels.
					RaisePropertyChanged("Name");
				}
			}
		}

		public string Name
		{
			get { return GetName(Unit_System); }
		}

		public bool IsMetric
		{
			get { return IsMetricSystem(Unit_System); }
		}

		/// <summary>
		/// True if using MPa, tonnes, tons or ksf units
		/// </summary>
		public bool UseLargeDefaults
		{
			get
			{
				bool use = false;
				switch (Unit_System)
				{
					case UnitSystem.RFC_METRIC_MPA:
					case UnitSystem.RFC_METRIC_TONNES:
					case UnitSystem.RFC_IMPERIAL_TONS:
					case UnitSystem.RFC_IMPERIAL_KSF:
						use = true;
						break;

					case UnitSystem.RFC_METRIC_KPA:
					case UnitSystem.RFC_IMPERIAL_PSF:
						use = false;
						break;

					default:
						break;
				}

				return use;
			}
		}

		public TimeUnits TimeUnit
		{
			get { return time_unit; }
			set
			{
				if (value != time_unit)
				{
					time_unit = value;
					RaisePropertyChanged("TimeUnit");
				}
			}
		}

		public PermeabilityUnitsMetric Permeability_Metric
		{
			get { return _permeabilityMetric; }
			set
			{
				bool isMetric = IsMetricSystem(Unit_System);
				Debug.Assert(isMetric);

				if (value != _permeabilityMetric)
				{
					_permeabilityMetric = value;
				}
			}
		}

		public PermeabilityUnitsImperial Permeability_Imperial
		{
			get { return _permeabilityImperial; }
			set
			{
				bool isMetric = IsMetricSystem(Unit_System);
				Debug.Assert(isMetric == false);

				if (value != _permeabilityImperial)
				{
					_permeabilityImperial = value;
				}
			}
		}

		public UnitOrientation Unit_Orientation
		{
			get { return unit_orientation; }
			set
			{
				if (value != unit_orientation)
				{
					unit_orientation = value;
					RaisePropertyChanged("Unit_Orientation"); }
			}
		}

		#endregion

		#region Public Unit String getters
		// alias for very_small_length
		public string very_small_length(LabelLength text_style = LabelLength.LONG)
		{
			if (text_style == LabelLength.NAME)
				return "Very Small Length";
			else if (IsMetric)
				return "mm";
			else
				return "in";
		}

		// alias for small_length
		public string small_length(LabelLength text_style = LabelLength.LONG)
		{
			if (text_style == LabelLength.NAME)
				return "Small Length";
			else if (IsMetric)
				return "cm";
			else
				return "in";
		}

		// alias for length
		public string length(LabelLength text_style = LabelLength.LONG)
		{
			if (text_style == LabelLength.NAME)
				return "Length";
			else if (IsMetric)
				return "m";
			else
				return "ft";
		}

		public string one_over_length(LabelLength text_style = LabelLength.LONG)
		{
			if (text_style == LabelLength.NAME)
				return "One Over Length";

			return "1/" + length(text_style);
		}

		public string weight(LabelLength text_style = LabelLength.LONG)
		{
			if (text_style == LabelLength.NAME)
				return "Weight";

			return force(text_style);
		}

		public string volume(LabelLength text_style = LabelLength.LONG)
		{
			if (text_style == LabelLength.NAME)
				return "Volume";

			return length(text_style) + "3";
		}

		public string length_per_time(LabelLength text_style = LabelLength.LONG)
		{
			return length(text_style) + "/" + time(text_style);
		}

		public string mass(LabelLength text_style = LabelLength.LONG)
		{
			string temp = "Error";
			if (text_style == LabelLength.NAME)
			{
				temp = "Mass";
				return temp;
			}

			switch (Unit_System)
			{
				case UnitSystem.RFC_METRIC_MPA:
				case UnitSystem.RFC_METRIC_KPA:
				case UnitSystem.RFC_METRIC_TONNES:
					temp = "kg";
					break;

				case UnitSystem.RFC_IMPERIAL_TONS:
				case UnitSystem.RFC_IMPERIAL_KSF:
				case UnitSystem.RFC_IMPERIAL_PSF:
					temp = "lb";
					break;

				default: break;
			}

			return temp;
		}

		public string volume_per_time(LabelLength text_style = LabelLength.LONG)
		{
			return volume(text_style) + "/" + time(text_style);
		}

		public string area(LabelLength text_style = LabelLength.LONG)
		{
			if (text_style == LabelLength.NAME)
				return "Area";

			return length(text_style) + "2";
		}

		public string moment_of_inertia(LabelLength text_style = LabelLength.LONG)
		{
			if (text_style == LabelLength.NAME)
				return "Moment of Inertia";

			return length(text_style) + "4";
		}

		public string very_small_area(LabelLength text_style = LabelLength.LONG)
		{
			if (text_style == LabelLength.NAME)
				return "Very Small Area";

			return very_small_length(text_style) + "2";
		}

		// alias for small_force, there is only one now
		public string force(LabelLength text_style = LabelLength.LONG)
		{
			string tmpstr = "Error";

			if (text_style == LabelLength.NAME)
			{
				tmpstr = "Force";
				return tmpstr;
			}

			switch (Unit_System)
			{
				case UnitSystem.RFC_METRIC_MPA:
					tmpstr = "MN";
					break;
				case UnitSystem.RFC_METRIC_KPA:
					tmpstr = "kN";
					break;
				case UnitSystem.RFC_METRIC_TONNES:
					switch (text_style)
					{
						case LabelLength.SHORT: tmpstr = "t"; break;
						case LabelLength.LONG: tmpstr = "tonnes"; break;
						case LabelLength.EXPANDED: tmpstr = "tonnes"; break;
						default: break;
					}
					break;
				case UnitSystem.RFC_IMPERIAL_TONS:
					switch (text_style)
					{
						case LabelLength.SHORT: tmpstr = "t"; break;
						case LabelLength.LONG: tmpstr = "tons"; break;
						case LabelLength.EXPANDED: tmpstr = "short tons (2000 lbs)"; break;
						default: break;
					}
					break;
				case UnitSystem.RFC_IMPERIAL_KSF:
					tmpstr = "kips";
					break;
				case UnitSystem.RFC_IMPERIAL_PSF:
					tmpstr = "lbs";
					break;

				default: break;
			}

			return tmpstr;
		}

		public string axial_force(LabelLength text_style = LabelLength.LONG)
		{
			if (text_style == LabelLength.NAME)
				return "Axial Force";

			return force(text_style) + "/" + length(text_style);
		}

		public string shear_force(LabelLength text_style = LabelLength.LONG)
		{
			if (text_style == LabelLength.NAME)
				return "Shear Force";

			return force(text_style) + "/" + length(text_style);
		}

		public string pressure(LabelLength text_style = LabelLength.LONG)
		{
			string tmpstr = "Error";

			if (text_style == LabelLength.NAME)
			{
				tmpstr = "Pressure";
				return tmpstr;
			}
			else if (text_style == LabelLength.EXPANDED)
			{
				return force(text_style) + "/" + length(text_style) + "/" + length(text_style);
			}


			switch (Unit_System)
			{
				case UnitSystem.RFC_METRIC_MPA:
					tmpstr = "MPa";
					break;
				case UnitSystem.RFC_METRIC_KPA:
					tmpstr = "kPa";
					break;
				case UnitSystem.RFC_METRIC_TONNES:
				case UnitSystem.RFC_IMPERIAL_TONS:
					return force(text_style) + "/" + area(text_style);
				case UnitSystem.RFC_IMPERIAL_KSF:
					tmpstr = "ksf";
					break;
				case UnitSystem.RFC_IMPERIAL_PSF:
					tmpstr = "psf";
					break;

				default: break;
			}

			return tmpstr;
		}

		public string unit_weight(LabelLength text_style = LabelLength.LONG)
		{
			if (text_style == LabelLength.NAME)
				return "Unit Weight";

			return force(text_style) + "/" + volume(text_style);
		}

		public string bond_strength(LabelLength text_style = LabelLength.LONG)
		{
			if (text_style == LabelLength.NAME)
				return "Bond Strength";

			return force(text_style) + "/" + length(text_style);
		}

		public string shear_strength(LabelLength text_style = LabelLength.LONG)
		{
			if (text_style == LabelLength.NAME)
				return "Shear Strength";

			return pressure(text_style);
		}

		public string joint_stiffness(LabelLength text_style = LabelLength.LONG)
		{
			if (text_style == LabelLength.NAME)
				return "Joint Stiffness";

			return pressure(text_style) + "/" + length(text_style);
		}

		public string stiffness(LabelLength text_style = LabelLength.LONG)
		{
			if (text_style == LabelLength.NAME)
				return "Stiffness";

			return force(text_style) + "/" + length(text_style);
		}

		public string flux(LabelLength text_style = LabelLength.LONG)
		{
			if (text_style == LabelLength.NAME)
				return "Flux";

			return length(text_style) + "/" + time(text_style);
		}

		public string flow_rate(LabelLength text_style = LabelLength.LONG)
		{
			if (text_style == LabelLength.NAME)
				return "Flow Rate";

			return volume(text_style) + "/" + time(text_style);
		}

		public string moment(LabelLength text_style = LabelLength.LONG)
		{
			if (text_style == LabelLength.NAME)
				return "Moment";

			return force(text_style) + length(text_style);
		}

		public string hoop_moment(LabelLength text_style = LabelLength.LONG)
		{
			if (text_style == LabelLength.NAME)
				return "Hoop Moment";

			return force(text_style) + length(text_style) + "/" + length(text_style);
		}

		public string time(LabelLength text_style = LabelLength.LONG)
		{
			string tmpstr = "Error";
			if (text_style == LabelLength.NAME)
			{
				tmpstr = "Time";
				return tmpstr;
			}

			if (text_style == LabelLength.SHORT)
			{
				switch (TimeUnit)
				{
					case TimeUnits.SECONDS: tmpstr = "s"; break;
					case TimeUnits.MINUTES: tmpstr = "min"; break;
					case TimeUnits.HOURS: tmpstr = "h"; break;
					case TimeUnits.DAYS: tmpstr = "d"; break;
					case TimeUnits.MONTHS: tmpstr = "mon"; break;
					case TimeUnits.YEARS: tmpstr = "y"; break;

					default: break;
				}

				return tmpstr;
			}
			else
			{
				switch (TimeUnit)
				{
					case TimeUnits.SECONDS: tmpstr = "seconds"; break;
					case TimeUnits.MINUTES: tmpstr = "minutes"; break;
					case TimeUnits.HOURS: tmpstr = "hours"; break;
					case TimeUnits.DAYS: tmpstr = "days"; break;
					case TimeUnits.MONTHS: tmpstr = "months"; break;
					case TimeUnits.YEARS: tmpstr = "years"; break;

					default: break;
				}

				return tmpstr;
			}
		}

		public string angle(LabelLength text_style = LabelLength.LONG)
		{
			if (ForHTML)
				return "deg";

			return "°";
		}

		public string velocity(LabelLength text_style = LabelLength.LONG)
		{
			if (text_style == LabelLength.NAME)
				return "Velocity";

			return length(text_style) + "/" + time(text_style);
		}

		public string acceleration(LabelLength text_style = LabelLength.LONG)
		{
			if (text_style == LabelLength.NAME)
				return "Acceleration";

			return length(text_style) + "/" + time(text_style) + "2";
		}

		public string sigma(LabelLength text_style = LabelLength.LONG)
		{
			if (text_style == LabelLength.NAME)
				return "Sigma";

			return pressure(text_style);
		}

		public string stress(LabelLength text_style = LabelLength.LONG)
		{
			if (text_style == LabelLength.NAME)
				return "Stress";

			return pressure(text_style);
		}

		public string permeability(LabelLength text_style = LabelLength.SHORT)
		{
			string tmpstr = "Error";
			if (text_style == LabelLength.NAME)
			{
				tmpstr = "Permeability";
			}
			else if (IsMetric)
			{
				tmpstr = PermeabilityMetricToString(Permeability_Metric, text_style);
			}
			else
			{
				tmpstr = PermeabilityImperialToString(Permeability_Imperial, text_style);
			}

			return tmpstr;
		}

		public static string PermeabilityMetricToString(PermeabilityUnitsMetric unitsMetric, LabelLength text_style = LabelLength.SHORT)
		{
			string tmpstr = "Error";
			if (text_style == LabelLength.NAME)
			{
				tmpstr = "Permeability";
			}
			else if (text_style == LabelLength.SHORT)
			{
				switch (unitsMetric)
				{
					case PermeabilityUnitsMetric.CENTIMETER_DAYS: tmpstr = "cm/d"; break;
					case PermeabilityUnitsMetric.CENTIMETER_HOURS: tmpstr = "cm/h"; break;
					case PermeabilityUnitsMetric.CENTIMETER_MINUTES: tmpstr = "cm/min"; break;
					case PermeabilityUnitsMetric.CENTIMETER_MONTHS: tmpstr = "cm/mon"; break;
					case PermeabilityUnitsMetric.CENTIMETER_SECONDS: tmpstr = "cm/s"; break;
					case PermeabilityUnitsMetric.CENTIMETER_YEARS: tmpstr = "cm/y"; break;

					case PermeabilityUnitsMetric.METER_DAYS: tmpstr = "m/d"; break;
					case PermeabilityUnitsMetric.METER_HOURS: tmpstr = "m/h"; break;
					case PermeabilityUnitsMetric.METER_MINUTES: tmpstr = "m/min"; break;
					case PermeabilityUnitsMetric.METER_MONTHS: tmpstr = "m/mon"; break;
					case PermeabilityUnitsMetric.METER_SECONDS: tmpstr = "m/s"; break;
					case PermeabilityUnitsMetric.METER_YEARS: tmpstr = "m/y"; break;

					case PermeabilityUnitsMetric.MILLIMETER_DAYS: tmpstr = "mm/d"; break;
					case PermeabilityUnitsMetric.MILLIMETER_HOURS: tmpstr = "mm/h"; break;
					case PermeabilityUnitsMetric.MILLIMETER_MINUTES: tmpstr = "mm/min"; break;
					case PermeabilityUnitsMetric.MILLIMETER_MONTHS: tmpstr = "mm/mon"; break;
					case PermeabilityUnitsMetric.MILLIMETER_SECONDS: tmpstr = "mm/s"; break;
					case PermeabilityUnitsMetric.MILLIMETER_YEARS: tmpstr = "mm/y"; break;

					default: break;
				}
			}
			else if (text_style == LabelLength.LONG)
			{
				switch (unitsMetric)
				{
					case PermeabilityUnitsMetric.CENTIMETER_DAYS: tmpstr = "centimeters/day"; break;
					case PermeabilityUnitsMetric.CENTIMETER_HOURS: tmpstr = "centimeters/hour"; break;
					case PermeabilityUnitsMetric.CENTIMETER_MINUTES: tmpstr = "centimeters/minute"; break;
					case PermeabilityUnitsMetric.CENTIMETER_MONTHS: tmpstr = "centimeters/month"; break;
					case PermeabilityUnitsMetric.CENTIMETER_SECONDS: tmpstr = "centimeters/second"; break;
					case PermeabilityUnitsMetric.CENTIMETER_YEARS: tmpstr = "centimeters/year"; break;

					case PermeabilityUnitsMetric.METER_DAYS: tmpstr = "meters/day"; break;
					case PermeabilityUnitsMetric.METER_HOURS: tmpstr = "meters/hour"; break;
					case PermeabilityUnitsMetric.METER_MINUTES: tmpstr = "meters/minute"; break;
					case PermeabilityUnitsMetric.METER_MONTHS: tmpstr = "meters/month"; break;
					case PermeabilityUnitsMetric.METER_SECONDS: tmpstr = "meters/second"; break;
					case PermeabilityUnitsMetric.METER_YEARS: tmpstr = "meters/year"; break;

					case PermeabilityUnitsMetric.MILLIMETER_DAYS: tmpstr = "millimeters/day"; break;
					case PermeabilityUnitsMetric.MILLIMETER_HOURS: tmpstr = "millimeters/hour"; break;
					case PermeabilityUnitsMetric.MILLIMETER_MINUTES: tmpstr = "millimeters/minute"; break;
					case PermeabilityUnitsMetric.MILLIMETER_MONTHS: tmpstr = "millimeters/month"; break;
					case PermeabilityUnitsMetric.MILLIMETER_SECONDS: tmpstr = "millimeters/second"; break;
					case PermeabilityUnitsMetric.MILLIMETER_YEARS: tmpstr = "millimeters/year"; break;

					default: break;
				}
			}

			return tmpstr;
		}

		public static string PermeabilityImperialToString(PermeabilityUnitsImperial unitsImperial, LabelLength text_style = LabelLength.SHORT)
		{
			string tmpstr = "Error";

			if (text_style == LabelLength.NAME)
			{
				tmpstr = "Permeability";
			}
			else if (text_style == LabelLength.SHORT)
			{
				switch (unitsImperial)
				{
					case PermeabilityUnitsImperial.FEET_DAYS: tmpstr = "ft/d"; break;
					case PermeabilityUnitsImperial.FEET_HOURS: tmpstr = "ft/h"; break;
					case PermeabilityUnitsImperial.FEET_MINUTES: tmpstr = "ft/min"; break;
					case PermeabilityUnitsImperial.FEET_MONTHS: tmpstr = "ft/mon"; break;
					case PermeabilityUnitsImperial.FEET_SECONDS: tmpstr = "ft/s"; break;
					case PermeabilityUnitsImperial.FEET_YEARS: tmpstr = "ft/y"; break;

					case PermeabilityUnitsImperial.INCHES_DAYS: tmpstr = "in/d"; break;
					case PermeabilityUnitsImperial.INCHES_HOURS: tmpstr = "in/h"; break;
					case PermeabilityUnitsImperial.INCHES_MINUTES: tmpstr = "in/min"; break;
					case PermeabilityUnitsImperial.INCHES_MONTHS: tmpstr = "in/mon"; break;
					case PermeabilityUnitsImperial.INCHES_SECOND: tmpstr = "in/s"; break;
					case PermeabilityUnitsImperial.INCHES_YEARS: tmpstr = "in/y"; break;

					default: break;
				}
			}
			else if (text_style == LabelLength.LONG)
			{
				switch (unitsImperial)
				{
					case PermeabilityUnitsImperial.FEET_DAYS: tmpstr = "feet/day"; break;
					case PermeabilityUnitsImperial.FEET_HOURS: tmpstr = "feet/hour"; break;
					case PermeabilityUnitsImperial.FEET_MINUTES: tmpstr = "feet/minute"; break;
					case PermeabilityUnitsImperial.FEET_MONTHS: tmpstr = "feet/month"; break;
					case PermeabilityUnitsImperial.FEET_SECONDS: tmpstr = "feet/second"; break;
					case PermeabilityUnitsImperial.FEET_YEARS: tmpstr = "feet/year"; break;

					case PermeabilityUnitsImperial.INCHES_DAYS: tmpstr = "inches/day"; break;
					case PermeabilityUnitsImperial.INCHES_HOURS: tmpstr = "inches/hour"; break;
					case PermeabilityUnitsImperial.INCHES_MINUTES: tmpstr = "inches/minute"; break;
					case PermeabilityUnitsImperial.INCHES_MONTHS: tmpstr = "inches/month"; break;
					case PermeabilityUnitsImperial.INCHES_SECOND: tmpstr = "inches/second"; break;
					case PermeabilityUnitsImperial.INCHES_YEARS: tmpstr = "inches/year"; break;

					default: break;
				}
			}

			return tmpstr;
		}

		#endregion

		#region Special Conversion Functions

		/// <summary>
		/// Converts a very small area value to the area value in the selected units of measure.
		/// </summary>
		/// <param name="very_small_area_value"> The very small area value in currently selected units of measure.</param>
		/// <returns>A double that represents the area value in the selected units of measure.</returns>
		public double very_small_area_to_area(double very_small_area_value)
		{
			double return_value = double.MaxValue;

			switch (Unit_System)
			{
				case UnitSystem.RFC_METRIC_MPA:
					return_value = very_small_area_value / (1000.0 * 1000.0);
					break;

				case UnitSystem.RFC_METRIC_TONNES:
					return_value = very_small_area_value / (1000.0 * 1000.0);
					break;

				case UnitSystem.RFC_METRIC_KPA:
					return_value = very_small_area_value / (1000.0 * 1000.0);
					break;

				case UnitSystem.RFC_IMPERIAL_KSF:
					return_value = very_small_area_value / (12.0 * 12.0);
					break;

				case UnitSystem.RFC_IMPERIAL_TONS:
					return_value = very_small_area_value / (12.0 * 12.0);
					break;

				case UnitSystem.RFC_IMPERIAL_PSF:
					return_value = very_small_area_value / (12.0 * 12.0);
					break;

				default:
					// No default as I don't like defaults
					break;
			}

			return return_value;
		}

		/// <summary>
		/// Converts a very small length value to the length value in the selected units of measure.
		/// </summary>
		/// <param name="very_small_length_value"> The very small length value in currently selected units of measure.</param>
		/// <returns>A double that represents the length value in the selected units of measure.</returns>
		public double very_small_length_to_length(double very_small_length_value)
		{
			double return_value = double.MaxValue;

			switch (Unit_System)
			{
				case UnitSystem.RFC_METRIC_MPA:
					return_value = very_small_length_value / 1000.0;
					break;

				case UnitSystem.RFC_METRIC_TONNES:
					return_value = very_small_length_value / 1000.0;
					break;

				case UnitSystem.RFC_METRIC_KPA:
					return_value = very_small_length_value / 1000.0;
					break;

				case UnitSystem.RFC_IMPERIAL_KSF:
					return_value = very_small_length_value / 12.0;
					break;

				case UnitSystem.RFC_IMPERIAL_TONS:
					return_value = very_small_length_value / 12.0;
					break;

				case UnitSystem.RFC_IMPERIAL_PSF:
					return_value = very_small_length_value / 12.0;
					break;

				default:
					// No default as I don't like defaults
					break;
			}

			return return_value;
		}

		/// <summary>
		/// Converts a small length value to the length value in the selected units of measure.
		/// </summary>
		/// <param name="small_length_value"> The small length value in currently selected units of measure.</param>
		/// <returns>A double that represents the length value in the selected units of measure.</returns>
		public double small_length_to_length(double small_length_value)
		{
			double return_value = double.MaxValue;

			switch (Unit_System)
			{
				case UnitSystem.RFC_METRIC_MPA:
					return_value = small_length_value / 100.0;
					break;

				case UnitSystem.RFC_METRIC_TONNES:
					return_value = small_length_value / 100.0;
					break;

				case UnitSystem.RFC_METRIC_KPA:
					return_value = small_length_value / 100.0;
					break;

				case UnitSystem.RFC_IMPERIAL_KSF:
					return_value = small_length_value / 12.0;
					break;

				case UnitSystem.RFC_IMPERIAL_TONS:
					return_value = small_length_value / 12.0;
					break;

				case UnitSystem.RFC_IMPERIAL_PSF:
					return_value = small_length_value / 12.0;
					break;

				default:
					// No default as I don't like defaults
					break;
			}

			return return_value;
		}

		public double diameter_to_area(double diameter)
		{
			// Pi * R^2
			return System.Math.PI * diameter * diameter * 0.25;
		}

		public double convert_small_length(double metric_MPA_value, int num_dec) { return mi_1_convert(metric_MPA_value, num_dec, 0.39370078740157477); }
        public double convert_very_small_length(double metric_MPA_value, int num_dec) { return mi_1_convert(metric_MPA_value, num_dec, 0.03937007874015748); }
        public double convert_very_small_area(double metric_MPA_value, int num_dec) { return mi_1_convert(metric_MPA_value, num_dec, 0.0015500031000062); }
        public double convert_length(double metric_MPA_value, int num_dec) { return mi_1_convert(metric_MPA_value, num_dec, 3.2808398950131233595800524934383); }
        public double convert_flux(double metric_MPA_value, int num_dec) { return mi_1_convert(metric_MPA_value, num_dec, 3.2808398950131233595800524934383); }
        public double convert_one_over_length(double metric_MPA_value, int num_dec) { return mi_1_convert(metric_MPA_value, num_dec, 0.304800000000000009144); }
        public double convert_volume(double metric_MPA_value, int num_dec) { return mi_1_convert(metric_MPA_value, num_dec, 35.31466672148858); }
        public double convert_area(double metric_MPA_value, int num_dec) { return mi_1_convert(metric_MPA_value, num_dec, 10.763910416709722224888950452519); }
        public double convert_moment_of_inertia(double metric_MPA_value, int num_dec) { return mi_1_convert(metric_MPA_value, num_dec, 115.861767458952012907313575698); }

        public double convert_weight(double metric_MPA_value, int num_dec) { return convert_force(metric_MPA_value, num_dec); }
        public double convert_force(double metric_MPA_value, int num_dec)
        {
            return mm2_mi5_convert(metric_MPA_value, num_dec, 1000.0, 101.97162129779283818554874959, 112.404469408528, 224.808938817056, 224808.938817056);
        }

        public double convert_shear_strength(double metric_MPA_value, int num_dec) { return convert_pressure(metric_MPA_value, num_dec); }
        public double convert_pressure(double metric_MPA_value, int num_dec)
        {
            return mm2_mi5_convert(metric_MPA_value, num_dec, 1000.0, 101.97162129779283818554874959012, 10.44271691763925598015061593445248, 20.88543383527851196030123186890496, 20885.433835278511960301231868904960204737);
        }

        public double convert_unit_weight(double metric_MPA_value, int num_dec)
        {
            return mm2_mi5_convert(metric_MPA_value, num_dec, 1000.0, 101.97162129779283818554874959012, 3.18294011649644572179765076438, 6.36588023299289144359530152876, 6365.88023299289144359530152876);
        }

        public double convert_steelset_weight(double metric_kg_per_m_value, int num_dec)
        {
            double return_value = metric_kg_per_m_value;
            if (IsMetric == false)
            {
                return_value = metric_kg_per_m_value * 2.204622621849 * 0.3048;
                // Only apply rounding to conversion if it is deemed necessary
                if (num_dec >= 0)
                    return_value = System.Math.Round(return_value, num_dec);
            }
            return return_value;
        }

        public double convert_joint_stiffness(double metric_MPA_value, int num_dec)
        {
            // First convert pressure
            double return_value = mm2_mi5_convert(metric_MPA_value, num_dec, 1000.0, 101.9716212977928381855487495901, 3.1829401164964457217976507643777536, 6.3658802329928914435953015287555072, 6365.8802329928914435953015287555);

            // Now need to divide by 1000 if metric_kPA_to_ & English ksf
            if (Unit_System == UnitSystem.RFC_METRIC_KPA || Unit_System == UnitSystem.RFC_IMPERIAL_PSF)
                return_value /= 1000.0;

            return return_value;
        }

        public double convert_bond_strength(double metric_MPA_value, int num_dec)
        {
            return mm2_mi5_convert(metric_MPA_value, num_dec, 1000.0, 101.97162129779283818554874959012, 34.26088227571934366061849902655936, 68.52176455143868732123699805311872, 68521.764551438687321236998053119);
        }

        public double convert_force_per_length(double metric_MPA_value, int num_dec) { return convert_bond_strength(metric_MPA_value, num_dec); }

        public double convert_stiffness(double metric_MPA_value, int num_dec) { return convert_bond_strength(metric_MPA_value, num_dec); }

        public double convert_permeability(double metric_m_per_s_value, int num_dec = 10)
        {
            double conversion_factor = 1.0;
            if (IsMetric)
            {
                switch (Permeability_Metric)
                {
                    case PermeabilityUnitsMetric.CENTIMETER_DAYS:
                        conversion_factor = 8640000.0;
                        break;
                    case PermeabilityUnitsMetric.CENTIMETER_HOURS:
                        conversion_factor = 360000.0;
                        break;
                    case PermeabilityUnitsMetric.CENTIMETER_MINUTES:
                        conversion_factor = 6000.00;
                        break;
                    case PermeabilityUnitsMetric.CENTIMETER_MONTHS:
                        conversion_factor = 262800000;
                        break;
                    case PermeabilityUnitsMetric.CENTIMETER_SECONDS:
                        conversion_factor = 100.0;
                        break;
                    case PermeabilityUnitsMetric.CENTIMETER_YEARS:
                        conversion_factor = 3153600000.0;
                        break;

                    case PermeabilityUnitsMetric.METER_DAYS:
                        conversion_factor = 86400.0;
                        break;
                    case PermeabilityUnitsMetric.METER_HOURS:
                        conversion_factor = 3600.0;
                        break;
                    case PermeabilityUnitsMetric.METER_MINUTES:
                        conversion_factor = 60.0;
                        break;
                    case PermeabilityUnitsMetric.METER_MONTHS:
                        conversion_factor = 2628000.0;
                        break;
                    case PermeabilityUnitsMetric.METER_SECONDS:
                        conversion_factor = 1.0;
                        break;
                    case PermeabilityUnitsMetric.METER_YEARS:
                        conversion_factor = 31536000.0;
                        break;

                    case PermeabilityUnitsMetric.MILLIMETER_DAYS:
                        conversion_factor = 86400000.0;
                        break;
                    case PermeabilityUnitsMetric.MILLIMETER_HOURS:
                        conversion_factor = 3600000.0;
                        break;
                    case PermeabilityUnitsMetric.MILLIMETER_MINUTES:
                        conversion_factor = 60000.0;
                        break;
                    case PermeabilityUnitsMetric.MILLIMETER_MONTHS:
                        conversion_factor = 2628000000.0;
                        break;
                    case PermeabilityUnitsMetric.MILLIMETER_SECONDS:
                        conversion_factor = 1000.0;
                        break;
                    case PermeabilityUnitsMetric.MILLIMETER_YEARS:
                        conversion_factor = 31536000000.0;
                        break;


                }
            }
            else
            {
                switch (Permeability_Imperial)
                {
                    case PermeabilityUnitsImperial.FEET_DAYS:
                        conversion_factor = 283464.56692913385826771653543307;
                        break;
                    case PermeabilityUnitsImperial.FEET_HOURS:
                        conversion_factor = 11811.023622047244094488188976378;
                        break;
                    case PermeabilityUnitsImperial.FEET_MINUTES:
                        conversion_factor = 196.85039370078740157480314960629;
                        break;
                    case PermeabilityUnitsImperial.FEET_MONTHS:
                        conversion_factor = 8622047.2440944881889763779527559;
                        break;
                    case PermeabilityUnitsImperial.FEET_SECONDS:
                        conversion_factor = 3.2808398950131233595800524934383;
                        break;
                    case PermeabilityUnitsImperial.FEET_YEARS:
                        conversion_factor = 103464566.92913385826771653543307;
                        break;

                    case PermeabilityUnitsImperial.INCHES_DAYS:
                        conversion_factor = 3401574.8031496062992125984251969;
                        break;
                    case PermeabilityUnitsImperial.INCHES_HOURS:
                        conversion_factor = 141732.28346456692913385826771654;
                        break;
                    case PermeabilityUnitsImperial.INCHES_MINUTES:
                        conversion_factor = 2362.2047244094488188976377952756;
                        break;
                    case PermeabilityUnitsImperial.INCHES_MONTHS:
                        conversion_factor = 103464566.92913385826771653543307;
                        break;
                    case PermeabilityUnitsImperial.INCHES_SECOND:
                        conversion_factor = 39.370078740157480314960629921260;
                        break;
                    case PermeabilityUnitsImperial.INCHES_YEARS:
                        conversion_factor = 1241574803.1496062992125984251969;
                        break;
                }
            }
            return Math.Round(metric_m_per_s_value * conversion_factor, num_dec);
        }

        // Accepts metric 1/MPa as input.
        public double convert_one_over_pressure(double metric_1_per_MPa_value, int num_dec = 5)
        {
            return mm2_mi5_convert(metric_1_per_MPa_value, num_dec, 0.001, 0.009806649999999998, 0.0957605197849283605752962928561, 0.0478802598924641802876481464281, 0.0000478802598924641802876481464281);
        }

        // Conversion functions used for full kN to full MPa conversion in input dialogs
        public double convert_to_MPA(UnitSystem unit_system, double value)
        {
            double return_value = double.MaxValue;

            switch (unit_system)
            {
                case UnitSystem.RFC_METRIC_MPA:
                    return_value = value;
                    break;

                case UnitSystem.RFC_METRIC_KPA:
                    return_value = value / 1000.0;
                    break;

                case UnitSystem.RFC_METRIC_TONNES:
                    return_value = value / 101.97162129779284;
                    break;

                case UnitSystem.RFC_IMPERIAL_KSF:
                    return_value = value / 20.885433835278512;
                    break;

                case UnitSystem.RFC_IMPERIAL_PSF:
                    return_value = value / 20885.433835278513;
                    break;

                case UnitSystem.RFC_IMPERIAL_TONS:
                    return_value = value / 10.442716917639256;
                    break;
            }

            return return_value;
        }

        public double convert_to_meter(UnitSystem unit_system, double value)
        {
            double return_value = double.MaxValue;

            switch (unit_system)
            {
                case UnitSystem.RFC_METRIC_MPA:
                case UnitSystem.RFC_METRIC_KPA:
                case UnitSystem.RFC_METRIC_TONNES:
                    return_value = value;
                    break;

                case UnitSystem.RFC_IMPERIAL_TONS:
                case UnitSystem.RFC_IMPERIAL_KSF:
                case UnitSystem.RFC_IMPERIAL_PSF:
                    return_value = value / 3.2808398950131233595800524934383;
                    break;
            }

            return return_value;
        }

        public double convert_to_MNm3(UnitSystem unit_system, double value)
        {
            double return_value = double.MaxValue;

            switch (unit_system)
            {
                case UnitSystem.RFC_METRIC_MPA:
                    return_value = value;
                    break;

                case UnitSystem.RFC_METRIC_KPA:
                    return_value = value / 1000.0;
                    break;

                case UnitSystem.RFC_METRIC_TONNES:
                    return_value = value / 101.9716212977928381855487495901;
                    break;

                case UnitSystem.RFC_IMPERIAL_KSF:
                    return_value = value / 6.3658802329928914435953015287555;
                    break;

                case UnitSystem.RFC_IMPERIAL_PSF:
                    return_value = value / 6365.8802329928914435953015287555;
                    break;

                case UnitSystem.RFC_IMPERIAL_TONS:
                    return_value = value / 3.18294011649644572179765076438;
                    break;
            }

            return return_value;
        }

        // Default MPa to Default conversion
        #region mi 1
        // mi = metric_MPA_value to imperial/default 1
        public double mi_1_convert(double metric_MPA_value, int num_dec, double conversion_factor_mi)
        {
            double return_value = double.MaxValue;

            switch (Unit_System)
            {
                case UnitSystem.RFC_METRIC_MPA:
                case UnitSystem.RFC_METRIC_KPA:
                case UnitSystem.RFC_METRIC_TONNES:
                    return_value = metric_MPA_value;
                    break;

                case UnitSystem.RFC_IMPERIAL_TONS:
                case UnitSystem.RFC_IMPERIAL_KSF:
                case UnitSystem.RFC_IMPERIAL_PSF:
                    {
                        double temp = metric_MPA_value * conversion_factor_mi;
                        return_value = num_dec < 0 ? temp : System.Math.Round(temp, num_dec);
                    }
                    break;

                default:
                    break;
            }

            return return_value;
        }
        #endregion

        #region mm2_mi5
        // mm2_mi5 = metric_MPA_value to imperial/default 5
        public double mm2_mi5_convert(double metric_MPA_value, int num_dec, double factor_m_kPA, double factor_m_tonnes,
            double factor_m_tons, double factor_m_ksf, double factor_m_psf)
        {
            double return_value = double.MaxValue;
            var current_unit = Unit_System;
            switch (current_unit)
            {
                case UnitSystem.RFC_METRIC_MPA:
                    return_value = metric_MPA_value;
                    break;

                case UnitSystem.RFC_METRIC_KPA:
                    double temp = metric_MPA_value * factor_m_kPA;
                    return_value = num_dec < 0 ? temp : System.Math.Round(temp, num_dec);
                    break;

                case UnitSystem.RFC_METRIC_TONNES:
                    double temp2 = metric_MPA_value * factor_m_tonnes;
                    return_value = num_dec < 0 ? temp2 : System.Math.Round(temp2, num_dec);
                    break;

                case UnitSystem.RFC_IMPERIAL_TONS:
                    {
                        double temp_3 = metric_MPA_value * factor_m_tons;
                        return_value = num_dec < 0 ? temp_3 : System.Math.Round(temp_3, num_dec);
                    }
                    break;

                case UnitSystem.RFC_IMPERIAL_KSF:
                    {
                        double temp_4 = metric_MPA_value * factor_m_ksf;
                        return_value = num_dec < 0 ? temp_4 : System.Math.Round(temp_4, num_dec);
                    }
                    break;

                case UnitSystem.RFC_IMPERIAL_PSF:
                    {
                        double temp_5 = metric_MPA_value * factor_m_psf;
                        return_value = num_dec < 0 ? temp_5 : System.Math.Round(temp_5, num_dec);
                    }
                    break;

                default:
                    break;
            }

            return return_value;
        }
        #endregion

        #endregion
        #region Public Static Functions

        public static string GetName(UnitSystem unit_system)
		{
			string name = "undefined";

			switch (unit_system)
			{
				case UnitSystem.RFC_METRIC_TONNES:
					name = "Metric Tonnes";
					break;

				case UnitSystem.RFC_METRIC_MPA:
					name = "Metric MPa";
					break;

				case UnitSystem.RFC_METRIC_KPA:
					name = "Metric kPa";
					break;

				case UnitSystem.RFC_IMPERIAL_TONS:
					name = "Imperial tons";
					break;

				case UnitSystem.RFC_IMPERIAL_KSF:
					name = "Imperial ksf";
					break;

				case UnitSystem.RFC_IMPERIAL_PSF:
					name = "Imperial psf";
					break;

				default: break;
			}

			return name;
		}

		public static bool IsMetricSystem(UnitSystem u)
		{
			return u == UnitSystem.RFC_METRIC_MPA || u == UnitSystem.RFC_METRIC_KPA ||
				   u == UnitSystem.RFC_METRIC_TONNES;
		}

		public static double SpecialConversions(double input, Units oldUnit, Units newUnit, UnitType c, int sig = 3)
		{
			double output = input;

			double new_conv = 1;
			double old_conv = 1;

			if (c == UnitType.UNIT_WEIGHT)
			{
				new_conv = newUnit.convert_unit_weight(1, sig * 2);
				old_conv = oldUnit.convert_unit_weight(1, sig * 2);
			}
			else if (c == UnitType.PRESSURE)
			{
				new_conv = newUnit.convert_pressure(1, sig * 2);
				old_conv = oldUnit.convert_pressure(1, sig * 2);
			}
			else if (c == UnitType.LENGTH)
			{
				new_conv = newUnit.convert_length(1, sig * 2);
				old_conv = oldUnit.convert_length(1, sig * 2);
			}
			else if (c == UnitType.FORCE)
			{
				new_conv = newUnit.convert_force(1, sig * 2);
				old_conv = oldUnit.convert_force(1, sig * 2);
			}
			else if (c == UnitType.AREA)
			{
				new_conv = newUnit.convert_area(1, sig * 2);
				old_conv = oldUnit.convert_area(1, sig * 2);
			}
			else if (c == UnitType.MOMENT_OF_INERTIA)
			{
				new_conv = newUnit.convert_moment_of_inertia(1, sig * 2);
				old_conv = oldUnit.convert_moment_of_inertia(1, sig * 2);
			}
			else if (c == UnitType.JOINT_STIFFNESS_PRESSURE_PER_LENGTH)
			{
				new_conv = newUnit.convert_joint_stiffness(1, sig * 2);
				old_conv = oldUnit.convert_joint_stiffness(1, sig * 2);
			}
			else if (c == UnitType.PERMEABILITY)
			{
				new_conv = newUnit.convert_permeability(1, sig * 2);
				old_conv = oldUnit.convert_permeability(1, sig * 2);
			}
			else if (c == UnitType.STIFFNESS)
			{
				new_conv = newUnit.convert_stiffness(1, sig * 2);
				old_conv = oldUnit.convert_stiffness(1, sig * 2);
			}
			else if (c == UnitType.VERY_SMALL_LENGTH)
			{
				new_conv = newUnit.convert_very_small_length(1, sig * 2);
				old_conv = oldUnit.convert_very_small_length(1, sig * 2);
			}
			else if (c == UnitType.BOND_STRENGTH_FORCE_PER_LENGTH)
			{
				new_conv = newUnit.convert_bond_strength(1, sig * 2);
				old_conv = oldUnit.convert_bond_strength(1, sig * 2);
			}
			else if (c == UnitType.WEIGHT)
			{
				new_conv = newUnit.convert_weight(1, sig * 2);
				old_conv = oldUnit.convert_weight(1, sig * 2);
			}

			if ((old_conv * new_conv) != 0)
				output = System.Math.Round((input / old_conv) * new_conv, sig);

			return output;
		}

		public static double PermeabilitySpecialConversions(double input, Units oldUnit, Units newUnit, int sig = 7)
		{
			double new_conv = 1;
			double old_conv = 1;

			new_conv = newUnit.convert_permeability(1, sig);
			old_conv = oldUnit.convert_permeability(1, sig);

			// Special conversion for rounding errors.
			return RoundDouble.RoundToSignificantDigits((input / old_conv) * new_conv, sig);
		}

		public static TimeUnits metric_permeability_units_to_time(PermeabilityUnitsMetric perm_units)
		{
			switch (perm_units)
			{
				case PermeabilityUnitsMetric.METER_YEARS:
				case PermeabilityUnitsMetric.CENTIMETER_YEARS:
				case PermeabilityUnitsMetric.MILLIMETER_YEARS:
					return TimeUnits.YEARS;

				case PermeabilityUnitsMetric.METER_MONTHS:
				case PermeabilityUnitsMetric.CENTIMETER_MONTHS:
				case PermeabilityUnitsMetric.MILLIMETER_MONTHS:
					return TimeUnits.MONTHS;

				case PermeabilityUnitsMetric.METER_DAYS:
				case PermeabilityUnitsMetric.CENTIMETER_DAYS:
				case PermeabilityUnitsMetric.MILLIMETER_DAYS:
					return TimeUnits.DAYS;

				case PermeabilityUnitsMetric.METER_HOURS:
				case PermeabilityUnitsMetric.CENTIMETER_HOURS:
				case PermeabilityUnitsMetric.MILLIMETER_HOURS:
					return TimeUnits.HOURS;

				case PermeabilityUnitsMetric.METER_MINUTES:
				case PermeabilityUnitsMetric.CENTIMETER_MINUTES:
				case PermeabilityUnitsMetric.MILLIMETER_MINUTES:
					return TimeUnits.MINUTES;

				case PermeabilityUnitsMetric.METER_SECONDS:
				case PermeabilityUnitsMetric.CENTIMETER_SECONDS:
				case PermeabilityUnitsMetric.MILLIMETER_SECONDS:
					return TimeUnits.SECONDS;
			}

			// Default return
			return TimeUnits.SECONDS;
		}

		public static TimeUnits imperial_permeability_units_to_time(PermeabilityUnitsImperial perm_units)
		{
			switch (perm_units)
			{
				case PermeabilityUnitsImperial.FEET_YEARS:
				case PermeabilityUnitsImperial.INCHES_YEARS:
					return TimeUnits.YEARS;

				case PermeabilityUnitsImperial.FEET_MONTHS:
				case PermeabilityUnitsImperial.INCHES_MONTHS:
					return TimeUnits.MONTHS;

				case PermeabilityUnitsImperial.FEET_DAYS:
				case PermeabilityUnitsImperial.INCHES_DAYS:
					return TimeUnits.DAYS;

				case PermeabilityUnitsImperial.FEET_HOURS:
				case PermeabilityUnitsImperial.INCHES_HOURS:
					return TimeUnits.HOURS;

				case PermeabilityUnitsImperial.FEET_MINUTES:
				case PermeabilityUnitsImperial.INCHES_MINUTES:
					return TimeUnits.MINUTES;

				case PermeabilityUnitsImperial.FEET_SECONDS:
				case PermeabilityUnitsImperial.INCHES_SECOND:
					return TimeUnits.SECONDS;
			}

			// Default return
			return TimeUnits.SECONDS;
		}

		public static LengthUnit metric_permeability_units_to_length(PermeabilityUnitsMetric perm_units)
		{
			switch (perm_units)
			{
				case PermeabilityUnitsMetric.METER_SECONDS:
				case PermeabilityUnitsMetric.METER_MINUTES:
				case PermeabilityUnitsMetric.METER_HOURS:
				case PermeabilityUnitsMetric.METER_DAYS:
				case PermeabilityUnitsMetric.METER_MONTHS:
				case PermeabilityUnitsMetric.METER_YEARS:
					return LengthUnit.M;

				case PermeabilityUnitsMetric.CENTIMETER_SECONDS:
				case PermeabilityUnitsMetric.CENTIMETER_MINUTES:
				case PermeabilityUnitsMetric.CENTIMETER_HOURS:
				case PermeabilityUnitsMetric.CENTIMETER_DAYS:
				case PermeabilityUnitsMetric.CENTIMETER_MONTHS:
				case PermeabilityUnitsMetric.CENTIMETER_YEARS:
					return LengthUnit.CM;

				case PermeabilityUnitsMetric.MILLIMETER_SECONDS:
				case PermeabilityUnitsMetric.MILLIMETER_MINUTES:
				case PermeabilityUnitsMetric.MILLIMETER_HOURS:
				case PermeabilityUnitsMetric.MILLIMETER_DAYS:
				case PermeabilityUnitsMetric.MILLIMETER_MONTHS:
				case PermeabilityUnitsMetric.MILLIMETER_YEARS:
					return LengthUnit.MM;
			}

			// Default return
			return LengthUnit.M;
		}

		public static LengthUnit imperial_permeability_units_to_length(PermeabilityUnitsImperial perm_units)
		{
			switch (perm_units)
			{
				case PermeabilityUnitsImperial.FEET_SECONDS:
				case PermeabilityUnitsImperial.FEET_MINUTES:
				case PermeabilityUnitsImperial.FEET_HOURS:
				case PermeabilityUnitsImperial.FEET_DAYS:
				case PermeabilityUnitsImperial.FEET_MONTHS:
				case PermeabilityUnitsImperial.FEET_YEARS:
					return LengthUnit.FT;

				case PermeabilityUnitsImperial.INCHES_SECOND:
				case PermeabilityUnitsImperial.INCHES_MINUTES:
				case PermeabilityUnitsImperial.INCHES_HOURS:
				case PermeabilityUnitsImperial.INCHES_DAYS:
				case PermeabilityUnitsImperial.INCHES_MONTHS:
				case PermeabilityUnitsImperial.INCHES_YEARS:
					return LengthUnit.IN;
			}

			// Default return
			return LengthUnit.FT;
		}

		public static double getConvFactor_permeabilityTimeToSIBaseUnit(Units CurrentProjUnits)
		{
			TimeUnits p = TimeUnits.SECONDS;

			if (CurrentProjUnits.IsMetric)
				p = metric_permeability_units_to_time(CurrentProjUnits.Permeability_Metric);
			else
				p = imperial_permeability_units_to_time(CurrentProjUnits.Permeability_Imperial);

			return getTimeFactor(p, false);
		}

		public static double getConvFactor_GlobalToPermeabilityTimeUnits(Units CurrentProjUnits)
		{
			TimeUnits p = TimeUnits.SECONDS;

			if (CurrentProjUnits.IsMetric)
				p = metric_permeability_units_to_time(CurrentProjUnits.Permeability_Metric);
			else
				p = imperial_permeability_units_to_time(CurrentProjUnits.Permeability_Imperial);

			double permTimeFactorInvFlipped = getTimeFactor(p, true);
			double globalTimeFactor = getTimeFactor(CurrentProjUnits.time_unit, false);

			return permTimeFactorInvFlipped * globalTimeFactor;
		}

		public static double PermeabilitySpecialConversions_GlobalUnits(Units CurrentProjUnits, double perm_in_curr_units, bool skip_time_conv)
		{
			double return_value = perm_in_curr_units;
			if (skip_time_conv == false)
			{	// Adjust time exponent from perm time basis to RFC output global time unit
				if (CurrentProjUnits.IsMetric)
				{
					TimeUnits a = metric_permeability_units_to_time(CurrentProjUnits.Permeability_Metric);
					LengthUnit b = metric_permeability_units_to_length(CurrentProjUnits.Permeability_Metric);

					double a1 = getTimeFactor(a, false);
					double a2 = getTimeFactor(CurrentProjUnits.time_unit, true);

					double b1 = getLengthFactor(b, false);
					double b2 = getLengthFactor(LengthUnit.M, true);

					return_value = (perm_in_curr_units * (b1 * b2)) / (a1 * a2);
				}
				else
				{
					TimeUnits a = imperial_permeability_units_to_time(CurrentProjUnits.Permeability_Imperial);
					LengthUnit b = imperial_permeability_units_to_length(CurrentProjUnits.Permeability_Imperial);

					double a1 = getTimeFactor(a, false);
					double a2 = getTimeFactor(CurrentProjUnits.time_unit, true);

					double b1 = getLengthFactor(b, false);
					double b2 = getLengthFactor(LengthUnit.FT, true);

					return_value = (perm_in_curr_units * (b1 * b2)) / (a1 * a2);
				}
			}

			return return_value;
		}

		public static double TimeConversion(double timestamp, Units oldUnit, Units newUnit, int sig = 7)
		{
			DateTime day_zero = new DateTime(1970, 1, 1, 0, 0, 0, 0);

			DateTime oldTime = day_zero;

			switch (oldUnit.TimeUnit)
			{
				case TimeUnits.SECONDS:
					oldTime = oldTime.AddSeconds(timestamp);
					break;

				case TimeUnits.MINUTES:
					oldTime = oldTime.AddMinutes(timestamp);
					break;

				case TimeUnits.HOURS:
					oldTime = oldTime.AddHours(timestamp);
					break;

				case TimeUnits.DAYS:
					oldTime = oldTime.AddDays(timestamp);
					break;

				case TimeUnits.MONTHS:
					// 30-day months and 365-day years, the lengths the conversion back uses.
					oldTime = oldTime.AddDays(timestamp * 30);
					break;

				case TimeUnits.YEARS:
					oldTime = oldTime.AddDays(timestamp * 365);
					break;
			}

			double returnTime = 0.0;

			TimeSpan offset = oldTime.Subtract(day_zero);

			switch (newUnit.TimeUnit)
			{
				case TimeUnits.SECONDS:
					returnTime = offset.TotalSeconds;
					break;

				case TimeUnits.MINUTES:
					returnTime = offset.TotalMinutes;
					break;

				case TimeUnits.HOURS:
					returnTime = offset.TotalHours;
					break;

				case TimeUnits.DAYS:
					returnTime = offset.TotalDays;
					break;

				case TimeUnits.MONTHS:
					returnTime = offset.TotalDays / 30;
					break;

				case TimeUnits.YEARS:
					returnTime = offset.TotalDays / 365;
					break;
			}

			return returnTime;
		}

		public static string GetUnitString(UnitType TextUnitType, Units Unit, LabelLength style = LabelLength.LONG)
		{
			string append = "<ERROR>";
            switch (TextUnitType)
            {
                case UnitType.AREA:
                    append = Unit.area(LabelLength.LONG);
                    break;
                case UnitType.VERY_SMALL_AREA:
                    append = Unit.very_small_area(LabelLength.LONG);
                    break;
                case UnitType.UNIT_WEIGHT:
                    append = Unit.unit_weight(LabelLength.LONG);
                    break;
                case UnitType.PRESSURE:
                    append = Unit.pressure(LabelLength.LONG);
                    break;
                case UnitType.LENGTH:
                    append = Unit.length(LabelLength.LONG);
                    break;
                case UnitType.VERY_SMALL_LENGTH:
                    append = Unit.very_small_length(LabelLength.LONG);
                    break;
                case UnitType.FORCE:
                    append = Unit.force(LabelLength.LONG);
                    break;
                case UnitType.BOND_STRENGTH_FORCE_PER_LENGTH:
                    append = Unit.bond_strength(LabelLength.LONG);
                    break;
                case UnitType.JOINT_STIFFNESS_PRESSURE_PER_LENGTH:
                    append = Unit.joint_stiffness(LabelLength.LONG);
                    break;
                case UnitType.MOMENT_OF_INERTIA:
                    append = Unit.moment_of_inertia(LabelLength.LONG);
                    break;
                case UnitType.LENGTH_PER_TIME:
                    append = Unit.length_per_time(style);
                    break;
                case UnitType.VOLUME_PER_TIME:
                    append = Unit.volume_per_time(style);
                    break;
                case UnitType.MASS:
                    append = Unit.mass(style);
                    break;
                case UnitType.UNITLESS:
                    append = "";
                    break;
                case UnitType.PERMEABILITY:
                    append = Unit.permeability(style);
                    break;
                case UnitType.STIFFNESS:
                    append = Unit.stiffness(style);
                    break;
                case UnitType.VOLUME:
                    append = Unit.volume(style);
                    break;
                case UnitType.ANGLE:
                    append = Unit.angle(style);
                    break;
                case UnitType.PRESSURE_PER_LENGTH:
                    append = Unit.pressure(LabelLength.LONG) + "/" + Unit.length(LabelLength.LONG);
                    break;
                case UnitType.VOLUME_PER_VOLUME:
                    append = Unit.volume(LabelLength.LONG) + "/" + Unit.volume(LabelLength.LONG);
                    break;
                case UnitType.INVERSE_PRESSURE:
                    append = "1/" + Unit.pressure(LabelLength.LONG);
                    break;
                case UnitType.WEIGHT:
                    append = Unit.mass(style) + "/" + Unit.length(LabelLength.LONG);
                    break;
                default:
                    break;
            }
            return append;
		}

		public static string GetStringWithUnit(string candidate, UnitType TextUnitType, Units Unit, string target_str = "%u", LabelLength style = LabelLength.LONG)
		{
			string append = GetUnitString(TextUnitType, Unit, style);
			return candidate.Replace(target_str, append);
		}

		// Performs GENERAL conversions between all units
		// Inputs:
		//     input:            The input value at its original units (as (M^(exp1)*T^(exp2)*L^(exp3)) base units )
		//     originalFactors:  Conversion factors for the original value, for use to convert (M^(exp1)*T^(exp2)*L^(exp3)) original units into base SI units
		//     targetFactors:    Conversion factors for the target value, for use to convert (M^(exp1)*T^(exp2)*L^(exp3)) base SI units into the target units
		// Outputs:
		//     return_value:     The input converted into the target units

		public static double GeneralConvert(double input, Tuple<LengthUnit, MassUnit, TimeUnits> original, Tuple<double, double, double> originalFactors, Tuple<LengthUnit, MassUnit, TimeUnits> target, Tuple<double, double, double> targetFactors, Tuple<int, int, int> exp)
		{
			double L_orig = getLengthFactor(original.Item1, false) * originalFactors.Item1;
			double L_tgt = getLengthFactor(target.Item1, true) * targetFactors.Item1;

			double M_orig = getMassFactor(original.Item2, false) * originalFactors.Item2;
			double M_tgt = getMassFactor(target.Item2, true) * targetFactors.Item2;

			double T_orig = getTimeFactor(original.Item3, false) * originalFactors.Item3;
			double T_tgt = getTimeFactor(target.Item3, true) * targetFactors.Item3;

			double L_unit_factor = System.Math.Pow(L_tgt * L_orig, exp.Item1);
			double M_unit_factor = System.Math.Pow(M_tgt * M_orig, exp.Item2);
			double T_unit_factor = System.Math.Pow(T_tgt * T_orig, exp.Item3);

			return L_unit_factor * M_unit_factor * T_unit_factor * input;
		}

		public static double getLengthFactor(LengthUnit u, bool flip)
		{
			double output = 1.0;
			if (u == LengthUnit.MM)
			{
				output = 1000.0;
			}
			else if (u == LengthUnit.CM)
			{
				output = 100.0;
			}
			else if (u == LengthUnit.M)
			{
				output = 1.0;
			}
			else if (u == LengthUnit.IN)
			{
				output = 39.370078740157474;
			}
			else if (u == LengthUnit.FT)
			{
				output = 3.2808398950131233595800524934383;
			}

			if (flip == false)
				output = 1.0 / output;

			return output;
		}

		public static double getMassFactor(MassUnit u, bool flip)
		{
			double output = 1.0;
			if (u == MassUnit.KG)
			{
				output = 1.0;
			}
			else if (u == MassUnit.TON)
			{
				output = .001;
			}
			else if (u == MassUnit.POUND)
			{
				output = 2.204620;
			}
			else if (u == MassUnit.KPOUND)
			{
				output = .002204620;
			}

			if (flip == false)
				output = 1.0 / output;

			return output;
		}

		public static double getTimeFactor(TimeUnits u, bool flip)
		{
			double output = 1.0;
			if (u == TimeUnits.SECONDS)
			{
				output = 1.0;
			}
			else if (u == TimeUnits.MINUTES)
			{
				output = 0.016666666666666666666666666666667;
			}
			else if (u == TimeUnits.HOURS)
			{
				output = 0.0002777777777777777777777777777778;
			}
			else if (u == TimeUnits.DAYS)
			{
				output = 0.000011574074074074074074074074074074;
			}
			else if (u == TimeUnits.MONTHS)
			{
				output = 0.00000038051750380517503805175038051750;
			}
			else if (u == TimeUnits.YEARS)
			{
				output = 0.000000031709791983764586504312531709792;
			}

			if (flip == false)
				output = 1.0 / output;

			return output;
		}
		#endregion
	}
}
