using System;


namespace DorraRa
{
    public class Units : PropertyBase, LORRAVIA.IXMLConvertible
    {
        private UnitSystem unit_system;
        private TimeUnits time_unit;
        private PermeabilityUnitsMetric _permeabilityMetric;
        private PermeabilityUnitsImperial _permeabilityImperial;
        private UnitOrientation unit_orientation;

        public bool ForHTML { get; set; }

        public Units()
        {
            _permeabilityMetric = PermeabilityUnitsMetric.METER_SECONDS;
            _permeabilityImperial = PermeabilityUnitsImperial.FEET_SECONDS;
            Unit_System = UnitSystem.RFC_METRIC_KPA;
            TimeUnit = TimeUnits.DAYS;
            Unit_Orientation = UnitOrientation.RFC_UNIT_ORIENTATION_CARTESIAN;
            ForHTML = false;
        }

        public virtual void copyFrom(Units other)
        {
            this._permeabilityMetric = other._permeabilityMetric;
            this._permeabilityImperial = other._permeabilityImperial;
            this.Unit_System = other.Unit_System;
            this.TimeUnit = other.TimeUnit;
            this.Unit_Orientation = other.Unit_Orientation;
        }

        public Units(Units other)
        {
            copyFrom(other);
        }

        public override object Clone()
        {
            Units c = new Units();
            CopyTo(c);
            return c;
        }

        protected override void PropertyCopyTo(object destination)
        {
            (destination as Units).Permeability_Metric = this.Permeability_Metric;
            (destination as Units).Permeability_Imperial = this.Permeability_Imperial;
            (destination as Units).Unit_System = this.unit_system;
            (destination as Units).TimeUnit = this.TimeUnit;
            (destination as Units).Unit_Orientation = this.Unit_Orientation;
        }

        public void fromXML(LORRAVIA.XObjectElement xElement, LORRAVIA.XDocumentWithMetadata xDoc)
        {
            _permeabilityMetric = xElement.Item("_permeabilityMetric", _permeabilityMetric);
            _permeabilityImperial = xElement.Item("_permeabilityImperial", _permeabilityImperial);
            Unit_System = xElement.Item("Unit_System", Unit_System);
            TimeUnit = xElement.Item("TimeUnit", TimeUnit);
            Unit_Orientation = xElement.Item("Unit_Orientation", Unit_Orientation);

        }

        public LORRAVIA.XObjectElement toXML(LORRAVIA.XObjectElement xElement, LORRAVIA.XDocumentWithMetadata xDoc)
        {
            xElement.Item("_permeabilityMetric", _permeabilityMetric);
            xElement.Item("_permeabilityImperial", _permeabilityImperial);
            xElement.Item("Unit_System", Unit_System);
            xElement.Item("TimeUnit", TimeUnit);
            xElement.Item("Unit_Orientation", Unit_Orientation);
            return xElement;
        }

        public enum UnitSystem
        {
            [LORRAVIA.DescriptionWithFileLabel("Metric, stress as MPa", "MetricMPA")]
            RFC_METRIC_MPA, 
            [LORRAVIA.DescriptionWithFileLabel("Metric, stress as kPa", "MetricKPA")]
            RFC_METRIC_KPA,
            [LORRAVIA.DescriptionWithFileLabel("Metric, stress as tonnes/m2", "MetricTONNESM2")]
            RFC_METRIC_TONNES,
            [LORRAVIA.DescriptionWithFileLabel("Imperial, stress as tons/ft2", "ImperialTONSFT2")]
            RFC_IMPERIAL_TONS,  
            [LORRAVIA.DescriptionWithFileLabel("Imperial, stress as ksf", "ImperialKSF")]
            RFC_IMPERIAL_KSF, 
            [LORRAVIA.DescriptionWithFileLabel("Imperial, stress as psf", "ImperialPSF")]
            RFC_IMPERIAL_PSF, 
            kTimeUnitsSize
        }


        public UnitSystem Unit_System
        {
            get { return unit_system; }
            set
            {
                if (value != unit_system)
                {
                    unit_system = value;

                    OnPropertyChanged("Unit_System", true);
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

        public bool UseLargeDefaults
        {
            get
            {
                bool rVal = false;
                switch(this.Unit_System)
                {
                    case UnitSystem.RFC_METRIC_MPA:
                    case UnitSystem.RFC_METRIC_TONNES:
                    case UnitSystem.RFC_IMPERIAL_TONS:
                    case UnitSystem.RFC_IMPERIAL_KSF:
                        rVal = true;
                        break;
                    case UnitSystem.RFC_METRIC_KPA:
                    case UnitSystem.RFC_IMPERIAL_PSF:
                        rVal = false;
                        break;
                }
                return rVal;
            }
        }

        public enum TimeUnits
        {
            [LORRAVIA.DescriptionWithFileLabel("Seconds", "Seconds")]
            SECONDS,  
            [LORRAVIA.DescriptionWithFileLabel("Minutes", "Minutes")]
            MINUTES,  
            [LORRAVIA.DescriptionWithFileLabel("Hours", "Hours")]
            HOURS,    
            [LORRAVIA.DescriptionWithFileLabel("Days", "Days")]
            DAYS,     
            [LORRAVIA.DescriptionWithFileLabel("Months", "Months")]
            MONTHS,   
            [LORRAVIA.DescriptionWithFileLabel("Years", "Years")]
            YEARS,        
            kTimeUnitsSize
        }


        public TimeUnits TimeUnit
        {
            get { return time_unit; }
            set
            {
                if (value != time_unit)
                {
                    time_unit = value;
                    OnPropertyChanged("TimeUnit", true);
                }
            }
        }

        public enum PermeabilityUnitsMetric
        {
            [LORRAVIA.DescriptionWithFileLabel("Meters/second", "MetersSecond")]
            METER_SECONDS,      //0
            [LORRAVIA.DescriptionWithFileLabel("Meters/minute", "MetersMinute")]
            METER_MINUTES,      //1
            [LORRAVIA.DescriptionWithFileLabel("Meters/hour", "MetersHour")]
            METER_HOURS,        //2
            [LORRAVIA.DescriptionWithFileLabel("Meters/day", "MetersDay")]
            METER_DAYS,         //3
            [LORRAVIA.DescriptionWithFileLabel("Meters/month", "MetersMonth")]
            METER_MONTHS,       //4
            [LORRAVIA.DescriptionWithFileLabel("Meters/year", "MetersYear")]
            METER_YEARS,        //5
            [LORRAVIA.DescriptionWithFileLabel("Centimeters/second", "CentimetersSecond")]
            CENTIMETER_SECONDS, //6
            [LORRAVIA.DescriptionWithFileLabel("Centimeters/minute", "CentimetersMinute")]
            CENTIMETER_MINUTES, //7
            [LORRAVIA.DescriptionWithFileLabel("Centimeters/hour", "CentimetersHour")]
            CENTIMETER_HOURS,   //8
            [LORRAVIA.DescriptionWithFileLabel("Centimeters/day", "CentimetersDay")]
            CENTIMETER_DAYS,    //9
            [LORRAVIA.DescriptionWithFileLabel("Centimeters/month", "CentimetersMonth")]
            CENTIMETER_MONTHS,  //10
            [LORRAVIA.DescriptionWithFileLabel("Centimeters/year", "CentimetersYear")]
            CENTIMETER_YEARS,   //11
            [LORRAVIA.DescriptionWithFileLabel("Millimeters/second", "MillimetersSecond")]
            MILLIMETER_SECONDS, //12
            [LORRAVIA.DescriptionWithFileLabel("Millimeters/minute", "MillimetersMinute")]
            MILLIMETER_MINUTES, //13
            [LORRAVIA.DescriptionWithFileLabel("Millimeters/hour", "MillimetersHour")]
            MILLIMETER_HOURS,   //14
            [LORRAVIA.DescriptionWithFileLabel("Millimeters/day", "MillimetersDay")]
            MILLIMETER_DAYS,    //15
            [LORRAVIA.DescriptionWithFileLabel("Millimeters/month", "MillimetersMonth")]
            MILLIMETER_MONTHS,  //16
            [LORRAVIA.DescriptionWithFileLabel("Millimeters/year", "MillimetersYear")]
            MILLIMETER_YEARS,   //17
            kPermeabilityUnitsMetric
        }

        public enum PermeabilityUnitsImperial
        {
            [LORRAVIA.DescriptionWithFileLabel("Feet/second", "FeetSecond")]
            FEET_SECONDS,       //0
            [LORRAVIA.DescriptionWithFileLabel("Feet/minute", "FeetMinute")]
            FEET_MINUTES,       //1
            [LORRAVIA.DescriptionWithFileLabel("Feet/hour", "FeetHour")]
            FEET_HOURS,         //2
            [LORRAVIA.DescriptionWithFileLabel("Feet/day", "FeetDay")]
            FEET_DAYS,          //3
            [LORRAVIA.DescriptionWithFileLabel("Feet/month", "FeetMonth")]
            FEET_MONTHS,        //4
            [LORRAVIA.DescriptionWithFileLabel("Feet/year", "FeetYear")]
            FEET_YEARS,         //5
            [LORRAVIA.DescriptionWithFileLabel("Inches/second", "InchesSecond")]
            INCHES_SECOND,      //6
            [LORRAVIA.DescriptionWithFileLabel("Inches/minute", "InchesMinute")]
            INCHES_MINUTES,     //7
            [LORRAVIA.DescriptionWithFileLabel("Inches/hour", "InchesHour")]
            INCHES_HOURS,       //8
            [LORRAVIA.DescriptionWithFileLabel("Inches/day", "InchesDay")]
            INCHES_DAYS,        //9
            [LORRAVIA.DescriptionWithFileLabel("Inches/month", "InchesMonth")]
            INCHES_MONTHS,      //10
            [LORRAVIA.DescriptionWithFileLabel("Inches/year", "InchesYear")]
            INCHES_YEARS,       //11
            kPermeabilityUnitsImperial
        }

        public enum UnitOrientation
        {
            [LORRAVIA.DescriptionWithFileLabel("Cartesian x,y,z", "Cartesian")]
            RFC_UNIT_ORIENTATION_CARTESIAN,    // X+ = RIGHT, Y+ = UP, Z+ = OUT-Of-PAGE 
            [LORRAVIA.DescriptionWithFileLabel("Compass North, East, Up", "Compass")]
            RFC_UNIT_ORIENTATION_COMPASS,    // X+ = EAST,  Y+ = NORTH, Z+ = UP 
            kUnitOrientationSize
        }

        public PermeabilityUnitsMetric Permeability_Metric
        {
            get
            {
                return _permeabilityMetric;
            }
            set
            {                
                if (value != _permeabilityMetric)
                {
                    _permeabilityMetric = value;
                }                
            }
        }

        public PermeabilityUnitsImperial Permeability_Imperial
        {
            get
            {
                return _permeabilityImperial;
            }
            set
            {                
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
                    OnPropertyChanged("Unit_Orientation", true);
                }
            }
        }
        
        public enum LabelLength
        {
            SHORT, LONG, EXPANDED, NAME
        }
        public string very_small_length(LabelLength text_style = LabelLength.LONG)
        {
            string rVal;
            if (text_style == LabelLength.NAME)
            {
                rVal = "Very Small Length";
            }
            else if (IsMetric)
            {
                rVal = "mm";
            }
            else
            {                
                rVal = "in";
            }
            return rVal;
        }

        public string small_length(LabelLength text_style = LabelLength.LONG)
        {
            string rVal;
            if (text_style == LabelLength.NAME)
            {
                rVal = "Small Length";
            }
            else if (IsMetric)
            {
                rVal = "cm";
            }
            else
            {
                rVal = "in";
            }
            return rVal;
        }

        public string length(LabelLength text_style = LabelLength.LONG)
        {
            string rVal;
            if (text_style == LabelLength.NAME)
            {
                rVal = "Length";
            }
            else if (IsMetric)
            {
                rVal = "m";
            }                
            else
                rVal = "ft";
            return rVal;
        }

        public string one_over_length(LabelLength text_style = LabelLength.LONG)
        {
            string rVal;
            if (text_style == LabelLength.NAME)
            {
                rVal = "One Over Length";
            }
            else
            {
                rVal = "1/" + this.length(text_style);
            }
            return rVal;
        }

        public string weight(LabelLength text_style = LabelLength.LONG)
        {
            string rVal;
            if (text_style == LabelLength.NAME)
            {
                rVal = "Weight";
            }
            else
            {
                rVal = this.force(text_style);
            }
            return rVal;
        }

        public string volume(LabelLength text_style = LabelLength.LONG)
        {
            string rVal;
            if (text_style == LabelLength.NAME)
            {
                rVal = "Volume";
            }
            else
            {
                rVal = this.length(text_style) + "3";
            }
            return rVal;
        }

        public string length_per_time(LabelLength text_style = LabelLength.LONG)
        {
            return this.length(text_style) + "/" + this.time(text_style);
        }

        public string mass(LabelLength text_style = LabelLength.LONG)
        {
            string rVal = "Error";
            if (text_style == LabelLength.NAME)
            {
                rVal = "Mass";
            }
            else
            {
                switch (Unit_System)
                {
                    case UnitSystem.RFC_METRIC_KPA:
                    case UnitSystem.RFC_METRIC_MPA:
                    case UnitSystem.RFC_METRIC_TONNES:
                        rVal = "kg";
                        break;
                    case UnitSystem.RFC_IMPERIAL_TONS:
                    case UnitSystem.RFC_IMPERIAL_KSF:
                    case UnitSystem.RFC_IMPERIAL_PSF:
                        rVal = "lb";
                        break;
                }
            }
            return rVal;
        }

        public string volume_per_time(LabelLength text_style = LabelLength.LONG)
        {
            return this.volume(text_style) + "/" + this.time(text_style);
        }

        public string area(LabelLength text_style = LabelLength.LONG)
        {
            string rVal;
            if (text_style == LabelLength.NAME)
            {
                rVal = "Area";
            }
            else
            {
                rVal = this.length(text_style) + "2";
            }
            return rVal;
        }

        public string moment_of_inertia(LabelLength text_style = LabelLength.LONG)
        {
            string rVal;
            if (text_style == LabelLength.NAME)
            {
                rVal = "Moment of Inertia";
            }
            else
            {
                rVal = this.length(text_style) + "4";
            }
            return rVal;
        }

        public string very_small_area(LabelLength text_style = LabelLength.LONG)
        {
            string rVal;
            if (text_style == LabelLength.NAME)
            {
                rVal = "Very Small Area";
            }
            else
            {
                rVal = this.very_small_length(text_style) + "2";
            }
            return rVal;
        }

        public string force(LabelLength text_style = LabelLength.LONG)
        {
            string rVal = "Error";
            if (text_style == LabelLength.NAME)
            {
                rVal = "Force";
            }
            else
            {
                switch (Unit_System)
                {
                    case UnitSystem.RFC_METRIC_MPA:
                        rVal = "MN";
                        break;
                    case UnitSystem.RFC_METRIC_KPA:
                        rVal = "kN";
                        break;
                    case UnitSystem.RFC_METRIC_TONNES:
                        switch (text_style)
                        {
                            case LabelLength.SHORT:
                                rVal = "t";
                                break;
                            case LabelLength.LONG:
                                rVal = "tonnes";
                                break;
                            case LabelLength.EXPANDED:
                                rVal = "tonnes";
                                break;
                        }
                        break;
                    case UnitSystem.RFC_IMPERIAL_TONS:
                        switch (text_style)
                        {
                            case LabelLength.SHORT:
                                rVal = "t";
                                break;
                            case LabelLength.LONG:
                                rVal = "tons";
                                break;
                            case LabelLength.EXPANDED:
                                rVal = "short tons (2000 lbs)";
                                break;
                        }
                        break;
                    case UnitSystem.RFC_IMPERIAL_KSF:
                        rVal = "kips";
                        break;
                    case UnitSystem.RFC_IMPERIAL_PSF:
                        rVal = "lbs";
                        break;
                }                    
            }
            return rVal;
        }

        public string axial_force(LabelLength text_style = LabelLength.LONG)
        {
            string rVal;
            if (text_style == LabelLength.NAME)
            {
                rVal = "Axial Force";
            }
            else
            {
                rVal = this.force(text_style) + "/" + this.length(text_style);
            }
            return rVal;
        }

        public string shear_force(LabelLength text_style = LabelLength.LONG)
        {
            string rVal;
            if (text_style == LabelLength.NAME)
            {
                rVal = "Shear Force";
            }
            else
            {
                rVal = this.force(text_style) + "/" + this.length(text_style);
            }
            return rVal;
        }

        public string pressure(LabelLength text_style = LabelLength.LONG)
        {
            string rVal = "Error";
            if (text_style == LabelLength.NAME)
            {
                rVal = "Pressure";
            }
            else if (LabelLength.EXPANDED == text_style)
            {
                rVal = (this.force(text_style)
                    + "/" + this.length(text_style) + "/" + this.length(text_style));
            }
            else
            {
                switch (Unit_System)
                {
                    case UnitSystem.RFC_METRIC_MPA:
                        rVal = "MPa";
                        break;
                    case UnitSystem.RFC_METRIC_KPA:
                        rVal = "kPa";
                        break;
                    case UnitSystem.RFC_METRIC_TONNES:
                    case UnitSystem.RFC_IMPERIAL_TONS:
                        rVal = this.force(text_style) + "/" + this.area(text_style);
                        break;
                    case UnitSystem.RFC_IMPERIAL_KSF:
                        rVal = "ksf";
                        break;
                    case UnitSystem.RFC_IMPERIAL_PSF:
                        rVal = "psf";
                        break;
                }
            }
            return rVal;
        }

        public string unit_weight(LabelLength text_style = LabelLength.LONG)
        {
            string rVal;
            if (text_style == LabelLength.NAME)
            {
                rVal = "Unit Weight";
            }
            else
            {
                rVal = this.force(text_style) + "/" + this.volume(text_style);
            }
            return rVal;
        }

        public string bond_strength(LabelLength text_style = LabelLength.LONG)
        {
            string rVal;
            if (text_style == LabelLength.NAME)
            {
                rVal = "Bond Strength";
            }
            else
            {
                rVal = this.force(text_style) + "/" + this.length(text_style);
            }
            return rVal;
        }

        public string shear_strength(LabelLength text_style = LabelLength.LONG)
        {
            string rVal;
            if (text_style == LabelLength.NAME)
            {
                rVal = "Shear Strength";
            }
            else
            {
                rVal = this.pressure(text_style);
            }
            return rVal;
        }

        public string joint_stiffness(LabelLength text_style = LabelLength.LONG)
        {
            string rVal;
            if (text_style == LabelLength.NAME)
            {
                rVal = "Joint Stiffness";
            }
            else
            {
                rVal = this.pressure(text_style) + "/" + this.length(text_style);
            }
            return rVal;
        }

        public string stiffness(LabelLength text_style = LabelLength.LONG)
        {
            string rVal;
            if (text_style == LabelLength.NAME)
            {
                rVal = "Stiffness";
            }
            else
            {
                rVal = this.force(text_style) + "/" + this.length(text_style);
            }
            return rVal;
        }

        public string flux(LabelLength text_style = LabelLength.LONG)
        {
            string rVal;
            if (text_style == LabelLength.NAME)
            {
                rVal = "Flux";
            }
            else
            {
                rVal = length(text_style) + "/" + time(text_style);
            }
            return rVal;
        }

        public string flow_rate(LabelLength text_style = LabelLength.LONG)
        {
            string rVal;
            if (text_style == LabelLength.NAME)
            {
                rVal = "Flow Rate";
            }
            else
            {
                rVal = this.volume(text_style) + "/" + this.time(text_style);
            }
            return rVal;
        }

        public string moment(LabelLength text_style = LabelLength.LONG)
        {
            string rVal;
            if (text_style == LabelLength.NAME)
            {
                rVal = "Moment";
            }
            else
            {
                rVal = force(text_style) + this.length(text_style);
            }
            return rVal;
        }

        public string hoop_moment(LabelLength text_style = LabelLength.LONG)
        {
            string rVal;
            if (text_style == LabelLength.NAME)
            {
                rVal = "Hoop Moment";
            }
            else
            {
                rVal = force(text_style) + this.length(text_style) + "/" + this.length(text_style);
            }
            return rVal;
        }

        public string time(LabelLength text_style = LabelLength.LONG)
        {
            string rVal = "Error";
            if (text_style == LabelLength.NAME)
            {
                rVal = "Time";
            }
            else if (LabelLength.SHORT == text_style)
            {
                switch (TimeUnit)
                {
                    case TimeUnits.SECONDS:
                        rVal = "s";
                        break;
                    case TimeUnits.MINUTES:
                        rVal = "min";
                        break;
                    case TimeUnits.HOURS:
                        rVal = "h";
                        break;
                    case TimeUnits.DAYS:
                        rVal = "d";
                        break;
                    case TimeUnits.MONTHS:
                        rVal = "mon";
                        break;
                    case TimeUnits.YEARS:
                        rVal = "y";
                        break;
                }
            }
            else
            {
                switch (TimeUnit)
                {
                    case TimeUnits.SECONDS:
                        rVal = "seconds";
                        break;
                    case TimeUnits.MINUTES:
                        rVal = "minutes";
                        break;
                    case TimeUnits.HOURS:
                        rVal = "hours";
                        break;
                    case TimeUnits.DAYS:
                        rVal = "days";
                        break;
                    case TimeUnits.MONTHS:
                        rVal = "months";
                        break;
                    case TimeUnits.YEARS:
                        rVal = "years";
                        break;
                }
            }
            return rVal;
        }

        public string angle(LabelLength text_style = LabelLength.LONG)
        {
            if(ForHTML)
                return "deg";
            return "°";
        }

        public string velocity(LabelLength text_style = LabelLength.LONG)
        {
            string rVal;
            if (text_style == LabelLength.NAME)
            {
                rVal = "Velocity";
            }
            else
            {
                rVal = length(text_style) + "/" + time(text_style);
            }
            return rVal;
        }

        public string acceleration(LabelLength text_style = LabelLength.LONG)
        {
            string rVal;
            if (text_style == LabelLength.NAME)
            {
                rVal = "Acceleration";
            }
            else
            {
                rVal = length(text_style) + "/" + time(text_style) + "2";
            }
            return rVal;
        }

        public string sigma(LabelLength text_style = LabelLength.LONG)
        {//I think sigma is more representative of a strain %, I just picked pressure
            string rVal;
            if (text_style == LabelLength.NAME)
            {
                rVal = "Sigma";
            }
            else
            {
                rVal = pressure(text_style);
            }
            return rVal;
        }

        public string stress(LabelLength text_style = LabelLength.LONG)
        {
            string rVal;
            if (text_style == LabelLength.NAME)
            {
                rVal = "Stress";
            }
            else
            {
                rVal = pressure(text_style);
            }
            return rVal;
        }

        public string permeability(LabelLength text_style = LabelLength.SHORT)
        {
            string rVal = "Error";
            if (text_style == LabelLength.NAME)
            {
                rVal = "Permeability";
            }
            else
            {
                if (IsMetric)
                {
                    rVal = Units.PermeabilityMetricToString(Permeability_Metric, text_style);
                }
                else
                {  
                    rVal = Units.PermeabilityImperialToString(Permeability_Imperial, text_style);
                }
            }
            return rVal;
        }

        public static string PermeabilityMetricToString(PermeabilityUnitsMetric unitsMetric, LabelLength text_style = LabelLength.SHORT)
        {
            string rVal = "Error";
            if (text_style == LabelLength.NAME)
            {
                rVal = "Permeability";
            }
            else
            {
                if (LabelLength.SHORT == text_style)
                {
                    switch (unitsMetric)
                    {
                        case PermeabilityUnitsMetric.METER_SECONDS:
                            rVal = "m/s";
                            break;
                        case PermeabilityUnitsMetric.METER_MINUTES:
                            rVal = "m/min";
                            break;
                        case PermeabilityUnitsMetric.METER_HOURS:
                            rVal = "m/h";
                            break;
                        case PermeabilityUnitsMetric.METER_DAYS:
                            rVal = "m/d";
                            break;
                        case PermeabilityUnitsMetric.METER_MONTHS:
                            rVal = "m/mon";
                            break;
                        case PermeabilityUnitsMetric.METER_YEARS:
                            rVal = "m/y";
                            break;
                        case PermeabilityUnitsMetric.CENTIMETER_SECONDS:
                            rVal = "cm/s";
                            break;
                        case PermeabilityUnitsMetric.CENTIMETER_MINUTES:
                            rVal = "cm/min";
                            break;
                        case PermeabilityUnitsMetric.CENTIMETER_HOURS:
                            rVal = "cm/h";
                            break;
                        case PermeabilityUnitsMetric.CENTIMETER_DAYS:
                            rVal = "cm/d";
                            break;
                        case PermeabilityUnitsMetric.CENTIMETER_MONTHS:
                            rVal = "cm/mon";
                            break;
                        case PermeabilityUnitsMetric.CENTIMETER_YEARS:
                            rVal = "cm/y";
                            break;
                        case PermeabilityUnitsMetric.MILLIMETER_SECONDS:
                            rVal = "mm/s";
                            break;
                        case PermeabilityUnitsMetric.MILLIMETER_MINUTES:
                            rVal = "mm/min";
                            break;
                        case PermeabilityUnitsMetric.MILLIMETER_HOURS:
                            rVal = "mm/h";
                            break;
                        case PermeabilityUnitsMetric.MILLIMETER_DAYS:
                            rVal = "mm/d";
                            break;
                        case PermeabilityUnitsMetric.MILLIMETER_MONTHS:
                            rVal = "mm/mon";
                            break;
                        case PermeabilityUnitsMetric.MILLIMETER_YEARS:
                            rVal = "mm/y";
                            break;
                    }
                }
                else if (LabelLength.LONG == text_style)
                {
                    switch (unitsMetric)
                    {
                        case PermeabilityUnitsMetric.METER_SECONDS:
                            rVal = "meters/second";
                            break;
                        case PermeabilityUnitsMetric.METER_MINUTES:
                            rVal = "meters/minute";
                            break;
                        case PermeabilityUnitsMetric.METER_HOURS:
                            rVal = "meters/hour";
                            break;
                        case PermeabilityUnitsMetric.METER_DAYS:
                            rVal = "meters/day";
                            break;
                        case PermeabilityUnitsMetric.METER_MONTHS:
                            rVal = "meters/month";
                            break;
                        case PermeabilityUnitsMetric.METER_YEARS:
                            rVal = "meters/year";
                            break;
                        case PermeabilityUnitsMetric.CENTIMETER_SECONDS:
                            rVal = "centimeters/second";
                            break;
                        case PermeabilityUnitsMetric.CENTIMETER_MINUTES:
                            rVal = "centimeters/minute";
                            break;
                        case PermeabilityUnitsMetric.CENTIMETER_HOURS:
                            rVal = "centimeters/hour";
                            break;
                        case PermeabilityUnitsMetric.CENTIMETER_DAYS:
                            rVal = "centimeters/day";
                            break;
                        case PermeabilityUnitsMetric.CENTIMETER_MONTHS:
                            rVal = "centimeters/month";
                            break;
                        case PermeabilityUnitsMetric.CENTIMETER_YEARS:
                            rVal = "centimeters/year";
                            break;
                        case PermeabilityUnitsMetric.MILLIMETER_SECONDS:
                            rVal = "millimeters/second";
                            break;
                        case PermeabilityUnitsMetric.MILLIMETER_MINUTES:
                            rVal = "millimeters/minute";
                            break;
                        case PermeabilityUnitsMetric.MILLIMETER_HOURS:
                            rVal = "millimeters/hour";
                            break;
                        case PermeabilityUnitsMetric.MILLIMETER_DAYS:
                            rVal = "millimeters/day";
                            break;
                        case PermeabilityUnitsMetric.MILLIMETER_MONTHS:
                            rVal = "millimeters/month";
                            break;
                        case PermeabilityUnitsMetric.MILLIMETER_YEARS:
                            rVal = "millimeters/year";
                            break;
                    }
                }
            }
            return rVal;
        }

        public static string PermeabilityImperialToString(PermeabilityUnitsImperial unitsImperial, LabelLength text_style = LabelLength.SHORT)
        {
            string rVal = "Error";
            if (text_style == LabelLength.NAME)
            {
                rVal = "Permeability";
            }
            else
            {
                if (LabelLength.SHORT == text_style)
                {
                    switch (unitsImperial)
                    {
                        case PermeabilityUnitsImperial.FEET_SECONDS:
                            rVal = "ft/s";
                            break;
                        case PermeabilityUnitsImperial.FEET_MINUTES:
                            rVal = "ft/min";
                            break;
                        case PermeabilityUnitsImperial.FEET_HOURS:
                            rVal = "ft/h";
                            break;
                        case PermeabilityUnitsImperial.FEET_DAYS:
                            rVal = "ft/d";
                            break;
                        case PermeabilityUnitsImperial.FEET_MONTHS:
                            rVal = "ft/mon";
                            break;
                        case PermeabilityUnitsImperial.FEET_YEARS:
                            rVal = "ft/y";
                            break;
                        case PermeabilityUnitsImperial.INCHES_SECOND:
                            rVal = "in/s";
                            break;
                        case PermeabilityUnitsImperial.INCHES_MINUTES:
                            rVal = "in/min";
                            break;
                        case PermeabilityUnitsImperial.INCHES_HOURS:
                            rVal = "in/h";
                            break;
                        case PermeabilityUnitsImperial.INCHES_DAYS:
                            rVal = "in/d";
                            break;
                        case PermeabilityUnitsImperial.INCHES_MONTHS:
                            rVal = "in/mon";
                            break;
                        case PermeabilityUnitsImperial.INCHES_YEARS:
                            rVal = "in/y";
                            break;
                    }
                }
                else if (LabelLength.LONG == text_style)
                {
                    switch (unitsImperial)
                    {
                        case PermeabilityUnitsImperial.FEET_SECONDS:
                            rVal = "feet/second";
                            break;
                        case PermeabilityUnitsImperial.FEET_MINUTES:
                            rVal = "feet/minute";
                            break;
                        case PermeabilityUnitsImperial.FEET_HOURS:
                            rVal = "feet/hour";
                            break;
                        case PermeabilityUnitsImperial.FEET_DAYS:
                            rVal = "feet/day";
                            break;
                        case PermeabilityUnitsImperial.FEET_MONTHS:
                            rVal = "feet/month";
                            break;
                        case PermeabilityUnitsImperial.FEET_YEARS:
                            rVal = "feet/year";
                            break;
                        case PermeabilityUnitsImperial.INCHES_SECOND:
                            rVal = "inches/second";
                            break;
                        case PermeabilityUnitsImperial.INCHES_MINUTES:
                            rVal = "inches/minute";
                            break;
                        case PermeabilityUnitsImperial.INCHES_HOURS:
                            rVal = "inches/hour";
                            break;
                        case PermeabilityUnitsImperial.INCHES_DAYS:
                            rVal = "inches/day";
                            break;
                        case PermeabilityUnitsImperial.INCHES_MONTHS:
                            rVal = "inches/month";
                            break;
                        case PermeabilityUnitsImperial.INCHES_YEARS:
                            rVal = "inches/year";
                            break;
                    }
                }
            }
            return rVal;
        }


        public double very_small_area_to_area(double very_small_area_value)
        {
            double rVal = double.MaxValue;
            switch (this.Unit_System)
            {
                case UnitSystem.RFC_METRIC_MPA:
                    rVal = very_small_area_value/(1000.0*1000.0);
                    break;
                case UnitSystem.RFC_METRIC_TONNES:
                    rVal =  very_small_area_value / (1000.0*1000.0);
                    break;
                case UnitSystem.RFC_METRIC_KPA:
                    rVal =  very_small_area_value / (1000.0*1000.0);
                    break;
                case UnitSystem.RFC_IMPERIAL_KSF:
                    rVal = very_small_area_value / (12 * 12.0);
                    break;
                case UnitSystem.RFC_IMPERIAL_TONS:
                    rVal = very_small_area_value / (12 * 12.0);
                    break;
                case UnitSystem.RFC_IMPERIAL_PSF:
                    rVal = very_small_area_value / (12 * 12.0);
                    break;
            }
            return rVal;
        }

        public double very_small_length_to_length(double very_small_length_value)
        {
            double rVal = double.MaxValue;
            switch (this.Unit_System)
            {
                case UnitSystem.RFC_METRIC_MPA:
                    rVal = very_small_length_value / 1000.0;
                    break;
                case UnitSystem.RFC_METRIC_TONNES:
                    rVal =  very_small_length_value / 1000.0;
                    break;
                case UnitSystem.RFC_METRIC_KPA:
                    rVal =  very_small_length_value / 1000.0;
                    break;
                case UnitSystem.RFC_IMPERIAL_KSF:
                    rVal = very_small_length_value / 12.0;
                    break;
                case UnitSystem.RFC_IMPERIAL_TONS:
                    rVal = very_small_length_value / 12.0;
                    break;
                case UnitSystem.RFC_IMPERIAL_PSF:
                    rVal = very_small_length_value / 12.0;
                    break;
            }
            return rVal;
        }

        public double small_length_to_length(double small_length_value)
        {
            double rVal = double.MaxValue;
            switch (this.Unit_System)
            {
                case UnitSystem.RFC_METRIC_MPA:
                    rVal = small_length_value / 100.0;
                    break;
                case UnitSystem.RFC_METRIC_TONNES:
                    rVal =  small_length_value / 100.0;
                    break;
                case UnitSystem.RFC_METRIC_KPA:
                    rVal =  small_length_value / 100.0;
                    break;
                case UnitSystem.RFC_IMPERIAL_KSF:
                    rVal = small_length_value / 12.0;
                    break;
                case UnitSystem.RFC_IMPERIAL_TONS:
                    rVal = small_length_value / 12.0;
                    break;
                case UnitSystem.RFC_IMPERIAL_PSF:
                    rVal = small_length_value / 12.0;
                    break;
            }
            return rVal;
        }

        public double diameter_to_area(double diameter)
        {
            return Math.PI * diameter * diameter / 4;
        }

        //////////////////////////////////////////////////
        // Unit value conversion functions
        //////////////////////////////////////////////////
        public double convert_small_length(double metric_MPA_value, int num_dec)
        {
            return mi_1_convert(metric_MPA_value, num_dec, (1.0 / 2.54));
        }

        public double convert_very_small_length(double metric_MPA_value, int num_dec)
        {
            return mi_1_convert(metric_MPA_value, num_dec, (1.0 / 25.4));
        }

        public double convert_very_small_area(double metric_MPA_value, int num_dec)
        {
            return mi_1_convert(metric_MPA_value, num_dec, (1.0/(645.16)));
        }

        public double convert_length(double metric_MPA_value, int num_dec)
        {                
            return mi_1_convert(metric_MPA_value, num_dec, 3.280839895013123);
        }

        public double convert_flux(double metric_MPA_value, int num_dec)
        {                
            return mi_1_convert(metric_MPA_value, num_dec, 3.280839895013123);
        }

        public double convert_one_over_length(double metric_MPA_value, int num_dec)
        {                
            return mi_1_convert(metric_MPA_value, num_dec, 0.3048);
        }

        public double convert_volume(double metric_MPA_value, int num_dec)
        {                
            return mi_1_convert(metric_MPA_value, num_dec, 35.31466672148858);
        }

        public double convert_area(double metric_MPA_value, int num_dec)
        {                
            return mi_1_convert(metric_MPA_value, num_dec, 10.76391041670972);
        }

        public double convert_moment_of_inertia(double metric_MPA_value, int num_dec)
        {                
            return mi_1_convert(metric_MPA_value, num_dec, 115.86176745895202);
        }

        public double convert_weight(double metric_MPA_value, int num_dec)
        {                
            return convert_force(metric_MPA_value, num_dec);
        }

        public double convert_force(double metric_MPA_value, int num_dec)
        {                
            return mm2_mi5_convert(metric_MPA_value, num_dec, 1e3, 101.97162129779284, 112.404469408528, 224.808938817056, 224808.938817056);
        }
        
        public double convert_shear_strength(double metric_MPA_value, int num_dec)
        {
            return convert_pressure(metric_MPA_value, num_dec);
            
        }

        public double convert_pressure(double metric_MPA_value, int num_dec)
        {                
            return mm2_mi5_convert(metric_MPA_value, num_dec, 1e3, 101.97162129779284, 10.442716917639256, 20.885433835278512, 20885.433835278513);

        }

        public double convert_pressure(double metric_MPA_value)
        {
            return convert_pressure(metric_MPA_value, -1);
        }

        /// <summary>
        /// The value is given in the named unit (kPa or Pa) rather than MPa.
        /// </summary>
        public double convert_pressure(double value, ePressureUnits sourceUnit)
        {
            return convert_pressure(value / (sourceUnit == ePressureUnits.ePascals ? 1e6 : 1e3), -1);
        }

        /// <summary>
        /// The conversion type is the number of decimals kept (eFirst 0, eSecond 1, eThird 2).
        /// </summary>
        public double convert_pressure(double metric_MPA_value, eUnitConversionType conversionType)
        {
            return convert_pressure(metric_MPA_value, (int)conversionType);
        }
        
        public double convert_unit_weight(double metric_MPA_value, int num_dec)
        {                
            return mm2_mi5_convert(metric_MPA_value, num_dec, 1e3, 101.97162129779284, 3.1829401164964457, 6.365880232992891, 6365.880232992891);
        }

        public double convert_steelset_weight(double metric_kg_per_m_value, int num_dec)
        {
            double rVal = metric_kg_per_m_value;
            if(!IsMetric)
            {
                double conv_factor_kg_to_lb = 2.204622621849;
                double conv_factor_m_to_ft = 0.3048;
                rVal = metric_kg_per_m_value * conv_factor_kg_to_lb * conv_factor_m_to_ft;
                if(num_dec >= 0)
                    rVal = Math.Round(rVal,num_dec);
            }
            return rVal;
        }

        public double convert_joint_stiffness(double metric_MPA_value, int num_dec)
        {
            double rVal = mm2_mi5_convert(metric_MPA_value, num_dec, 1e3, 101.97162129779284, 3.1829401164964457, 6.365880232992891, 6365.880232992891);

            if (this.Unit_System == UnitSystem.RFC_METRIC_KPA || this.Unit_System == UnitSystem.RFC_IMPERIAL_PSF)
                rVal /= 1e3;

            return rVal;
        }

        public double convert_bond_strength(double metric_MPA_value, int num_dec)
        {                
            return mm2_mi5_convert(metric_MPA_value, num_dec, 1e3, 101.97162129779284, 34.26088227571934, 68.52176455143868, 68521.76455143868);
        }

        public double convert_force_per_length(double metric_MPA_value, int num_dec)
        {                
            return mm2_mi5_convert(metric_MPA_value, num_dec, 1e3, 101.97162129779284, 34.26088227571934, 68.52176455143868, 68521.76455143868);

        }


        public double convert_stiffness(double metric_MPA_value, int num_dec)
        {                
            return mm2_mi5_convert(metric_MPA_value, num_dec, 1e3, 101.97162129779284, 34.26088227571934, 68.52176455143868, 68521.76455143868);
        }


        public double convert_permeability(double metric_m_per_s_value, int num_dec=10)
        {
            double convalue = 1;
            if (IsMetric)
            {
                switch (Permeability_Metric)
                {
                    case PermeabilityUnitsMetric.CENTIMETER_DAYS:
                        convalue = (100.0 * 86400.0);
                        break;
                    case PermeabilityUnitsMetric.CENTIMETER_HOURS:
                        convalue = (100.0 * 3600.0);
                        break;
                    case PermeabilityUnitsMetric.CENTIMETER_MINUTES:
                        convalue = (100.0 * 60.0);
                        break;
                    case PermeabilityUnitsMetric.CENTIMETER_MONTHS:
                        convalue = (100.0 * 86400.0 * 365.0 / 12.0);
                        break;
                    case PermeabilityUnitsMetric.CENTIMETER_SECONDS:
                        convalue = (100.0 * 1);
                        break;
                    case PermeabilityUnitsMetric.CENTIMETER_YEARS:
                        convalue = (100.0 * 86400.0 * 365.0);
                        break;
                    case PermeabilityUnitsMetric.METER_DAYS:
                        convalue = (1.0 * 86400.0);
                        break;
                    case PermeabilityUnitsMetric.METER_HOURS:
                        convalue = (1.0 * 3600.0);
                        break;
                    case PermeabilityUnitsMetric.METER_MINUTES:
                        convalue = (1.0 * 60.0);
                        break;
                    case PermeabilityUnitsMetric.METER_MONTHS:
                        convalue = (1.0 * 86400.0 * 365.0 / 12.0);
                        break;
                    case PermeabilityUnitsMetric.METER_SECONDS:
                        convalue = (1.0 * 1);
                        break;
                    case PermeabilityUnitsMetric.METER_YEARS:
                        convalue = (1.0 * 86400.0 * 365.0);
                        break;
                    case PermeabilityUnitsMetric.MILLIMETER_DAYS:
                        convalue = (1000.0 * 86400.0);
                        break;
                    case PermeabilityUnitsMetric.MILLIMETER_HOURS:
                        convalue = (1000.0 * 3600.0);
                        break;
                    case PermeabilityUnitsMetric.MILLIMETER_MINUTES:
                        convalue = (1000.0 * 60.0);
                        break;
                    case PermeabilityUnitsMetric.MILLIMETER_MONTHS:
                        convalue = (1000.0 * 86400.0 * 365.0 / 12.0);
                        break;
                    case PermeabilityUnitsMetric.MILLIMETER_SECONDS:
                        convalue = (1000.0 * 1);
                        break;
                    case PermeabilityUnitsMetric.MILLIMETER_YEARS:
                        convalue = (1000.0 * 86400.0 * 365.0);
                        break;
                }
            }
            else
            {
                switch (Permeability_Imperial)
                {
                    case PermeabilityUnitsImperial.FEET_DAYS:
                        convalue = 283464.56692913384;
                        break;
                    case PermeabilityUnitsImperial.FEET_HOURS:
                        convalue = 11811.023622047243;
                        break;
                    case PermeabilityUnitsImperial.FEET_MINUTES:
                        convalue = 196.85039370078738;
                        break;
                    case PermeabilityUnitsImperial.FEET_MONTHS:
                        convalue = 8.622047244094487e+06;
                        break;
                    case PermeabilityUnitsImperial.FEET_SECONDS:
                        convalue = 3.280839895013123;
                        break;
                    case PermeabilityUnitsImperial.FEET_YEARS:
                        convalue = 1.0346456692913385e+08;
                        break;
                    case PermeabilityUnitsImperial.INCHES_DAYS:
                        convalue = 3.401574803149606e+06;
                        break;
                    case PermeabilityUnitsImperial.INCHES_HOURS:
                        convalue = 141732.28346456692;
                        break;
                    case PermeabilityUnitsImperial.INCHES_MINUTES:
                        convalue = 2362.2047244094488;
                        break;
                    case PermeabilityUnitsImperial.INCHES_MONTHS:
                        convalue = 1.0346456692913385e+08;
                        break;
                    case PermeabilityUnitsImperial.INCHES_SECOND:
                        convalue = 39.37007874015748;
                        break;
                    case PermeabilityUnitsImperial.INCHES_YEARS:
                        convalue = 1.2415748031496062e+09;
                        break;
                }
            }

            return Math.Round(metric_m_per_s_value * convalue, num_dec);
        }

        public double convert_one_over_pressure(double metric_1_per_MPa_value, int num_dec = 5)
        {
            return mm2_mi5_convert(metric_1_per_MPa_value, num_dec, 1e-3, 0.009806649999999998, 0.09576051978492836, 0.04788025989246418, 4.788025989246418e-05);
        }

        ///////////////////////////////////////////
        // Type of unit conversion Methods
        //////////////////////////////////////////

        public double convert_to_MPA(UnitSystem unit_system, double value)
        {
            double rVal = double.MaxValue;
            switch (unit_system)
            {
                case UnitSystem.RFC_METRIC_MPA:
                    rVal = value;
                    break;
                case UnitSystem.RFC_METRIC_KPA:
                    rVal = value / 1000.0;
                    break;
                case UnitSystem.RFC_METRIC_TONNES:
                    rVal = value / 101.97162129779284;
                    break;
                case UnitSystem.RFC_IMPERIAL_KSF:
                    rVal = value / 20.885433835278512;
                    break;
                case UnitSystem.RFC_IMPERIAL_PSF:
                    rVal = value / 20885.433835278513;
                    break;
                case UnitSystem.RFC_IMPERIAL_TONS:
                    rVal = value / 10.442716917639256;
                    break;
            }
            return rVal;
        }

        public double convert_from_MPA(UnitSystem unit_system, double value)
        {
            double rVal = double.MaxValue;
            switch (unit_system)
            {
                case UnitSystem.RFC_METRIC_MPA:
                    rVal = value;
                    break;
                case UnitSystem.RFC_METRIC_KPA:
                    rVal = value * 1000.0;
                    break;
                case UnitSystem.RFC_METRIC_TONNES:
                    rVal = value * 101.97162129779284;
                    break;
                case UnitSystem.RFC_IMPERIAL_KSF:                    
                    rVal = value * 20.885433835278512;
                    break;
                case UnitSystem.RFC_IMPERIAL_PSF:                    
                    rVal = value * 20885.433835278513;
                    break;
                case UnitSystem.RFC_IMPERIAL_TONS:
                    rVal = value * 10.442716917639256;
                    break;
            }
            return rVal;
        }

        public double convert_to_meter(UnitSystem unit_system, double value)
        {
            double rVal = double.MaxValue;
            switch (unit_system)
            {
                case UnitSystem.RFC_METRIC_MPA:
                case UnitSystem.RFC_METRIC_KPA:
                case UnitSystem.RFC_METRIC_TONNES:
                    rVal = value;
                    break;
                case UnitSystem.RFC_IMPERIAL_KSF:
                case UnitSystem.RFC_IMPERIAL_PSF:
                case UnitSystem.RFC_IMPERIAL_TONS:
                    rVal = value / 3.280839895013123;
                    break;
            }
            return rVal;
        }

        public double convert_from_meter(UnitSystem unit_system, double value)
        {
            double rVal = double.MaxValue;
            switch (unit_system)
            {
                case UnitSystem.RFC_METRIC_MPA:
                case UnitSystem.RFC_METRIC_KPA:
                case UnitSystem.RFC_METRIC_TONNES:
                    rVal = value;
                    break;
                case UnitSystem.RFC_IMPERIAL_KSF:
                case UnitSystem.RFC_IMPERIAL_PSF:
                case UnitSystem.RFC_IMPERIAL_TONS:
                    rVal = value / 0.3048;
                    break;
            }
            return rVal;
        }

        public double convert_to_MNm3(UnitSystem unit_system, double value)
        {
            double rVal = double.MaxValue;
            switch (unit_system)
            {
                case UnitSystem.RFC_METRIC_MPA:
                    rVal = value;
                    break;
                case UnitSystem.RFC_METRIC_KPA:
                    rVal = value / 1000.0;
                    break;
                case UnitSystem.RFC_METRIC_TONNES:
                    rVal = value / 101.97162129779284;
                    break;
                case UnitSystem.RFC_IMPERIAL_KSF:
                    rVal = value / 6.365880232992891;
                    break;
                case UnitSystem.RFC_IMPERIAL_PSF:
                    rVal = value / 6365.880232992891;
                    break;
                case UnitSystem.RFC_IMPERIAL_TONS:
                    rVal = value / 3.1829401164964457;
                    break;
            }
            return rVal;
        }
        
        public double mi_1_convert(double metric_MPA_value, int num_dec, double conversion_factor_mi)
        {
            double rVal = double.MaxValue;
            switch (this.Unit_System)
            {
                case UnitSystem.RFC_METRIC_MPA:
                case UnitSystem.RFC_METRIC_KPA:
                case UnitSystem.RFC_METRIC_TONNES:
                        rVal = metric_MPA_value;
                    break;
                case UnitSystem.RFC_IMPERIAL_KSF:
                case UnitSystem.RFC_IMPERIAL_PSF:
                case UnitSystem.RFC_IMPERIAL_TONS:
                        double tval = (metric_MPA_value * conversion_factor_mi );
                        if (num_dec < 0)
                            rVal = tval;
                        else
                            rVal = Math.Round(tval, num_dec);
                    break;
            }
            return rVal;
        }

        public double mm2_mi5_convert(double metric_MPA_value, int num_dec,
            double factor_m_kPA, double factor_m_tonnes, double factor_m_tons, double factor_m_ksf, double factor_m_psf)
        {
            double rVal = double.MaxValue;
            switch (this.Unit_System)
            {
                case UnitSystem.RFC_METRIC_MPA:
                    rVal = metric_MPA_value;
                    break;
                case UnitSystem.RFC_METRIC_KPA:
                        double tval = metric_MPA_value * factor_m_kPA;
                        if (num_dec < 0)
                            rVal = tval;
                        else
                            rVal = Math.Round(tval, num_dec);
                    break;
                case UnitSystem.RFC_METRIC_TONNES:
                        tval = (metric_MPA_value * factor_m_tonnes );
                        if (num_dec < 0)
                            rVal = tval;
                        else
                            rVal = Math.Round(tval, num_dec);
                    break;
                case UnitSystem.RFC_IMPERIAL_TONS:
                        tval = (metric_MPA_value * factor_m_tons );
                        if(num_dec < 0 )
                            rVal = tval;
                        else
                            rVal = Math.Round(tval, num_dec);
                    break;
                case UnitSystem.RFC_IMPERIAL_KSF:
                        tval = (metric_MPA_value * factor_m_ksf );
                        if (num_dec < 0)
                        {
                            rVal = tval;
                        }
                        else
                            rVal = Math.Round(tval, num_dec);
                    break;
                case UnitSystem.RFC_IMPERIAL_PSF:
                    tval = (metric_MPA_value * factor_m_psf );
                    if (num_dec < 0)
                    {
                        rVal = tval;
                    }
                    else
                        rVal = Math.Round(tval, num_dec);
                    break;
            }
            return rVal;
        }

        public static string GetName(UnitSystem unit_system)
        {
            string rVal = "undefined";
            switch (unit_system)
            {
                case UnitSystem.RFC_METRIC_TONNES:
                    rVal = "Metric Tonnes";
                    break;
                case UnitSystem.RFC_METRIC_MPA:
                    rVal = "Metric MPa";
                    break;
                case UnitSystem.RFC_METRIC_KPA:
                    rVal = "Metric kPa";
                    break;
                case UnitSystem.RFC_IMPERIAL_TONS:
                    rVal = "Imperial tons";
                    break;
                case UnitSystem.RFC_IMPERIAL_KSF:
                    rVal = "Imperial ksf";
                    break;
                case UnitSystem.RFC_IMPERIAL_PSF:
                    rVal = "Imperial psf";
                    break;
            }
            return rVal;
        }

        public static bool IsMetricSystem(UnitSystem u)
        { 
            bool rVal = false;
            switch(u) //These cant be switched to default=true because of the ORDER of UnitSystem enum
            {
                case UnitSystem.RFC_METRIC_MPA:
                case UnitSystem.RFC_METRIC_KPA:
                case UnitSystem.RFC_METRIC_TONNES:

                    rVal = true;
                    break;

                case UnitSystem.RFC_IMPERIAL_TONS:
                case UnitSystem.RFC_IMPERIAL_KSF:
                case UnitSystem.RFC_IMPERIAL_PSF:
                    rVal = false;
                    break;

            }
            return rVal;
        }


        public static double SpecialConversions(double input, Units oldUnit, Units newUnit, UnitType c /* type of conversion */, int sig=3)
        {
            double rVal = input;
            double conv_val = 1, orig_val = 1;

            
            if (UnitType.UNIT_WEIGHT == c)
            {
                conv_val = newUnit.convert_unit_weight(1, sig * 2);
                orig_val = oldUnit.convert_unit_weight(1, sig * 2);
            }
            else if (UnitType.PRESSURE== c)
            {
                conv_val = newUnit.convert_pressure(1, sig * 2);
                orig_val = oldUnit.convert_pressure(1, sig * 2);
            }
            else if (UnitType.LENGTH == c)
            {
                conv_val = newUnit.convert_length(1, sig * 2);
                orig_val = oldUnit.convert_length(1, sig * 2);
            }
            else if (UnitType.FORCE == c)
            {
                conv_val = newUnit.convert_force(1, sig * 2);
                orig_val = oldUnit.convert_force(1, sig * 2);
            }
            else if (UnitType.AREA == c)
            {
                conv_val = newUnit.convert_area(1, sig * 2);
                orig_val = oldUnit.convert_area(1, sig * 2);
            }
            else if (UnitType.MOMENT_OF_INERTIA == c)
            {
                conv_val = newUnit.convert_moment_of_inertia(1, sig * 2);
                orig_val = oldUnit.convert_moment_of_inertia(1, sig * 2);
            }
            else if (UnitType.JOINT_STIFFNESS_PRESSURE_PER_LENGTH == c)
            {
                conv_val = newUnit.convert_joint_stiffness(1, sig * 2);
                orig_val = oldUnit.convert_joint_stiffness(1, sig * 2);
            }
            else if (UnitType.PERMEABILITY== c)
            {
                conv_val = newUnit.convert_permeability(1, sig * 2);
                orig_val = oldUnit.convert_permeability(1, sig * 2);
            }
            else if (UnitType.STIFFNESS == c)
            {
                conv_val = newUnit.convert_stiffness(1, sig * 2);
                orig_val = oldUnit.convert_stiffness(1, sig * 2);
            }
            else if (UnitType.VERY_SMALL_LENGTH == c)
            {
                conv_val = newUnit.convert_very_small_length(1, sig * 2);
                orig_val = oldUnit.convert_very_small_length(1, sig * 2);
            }
            else if (UnitType.BOND_STRENGTH_FORCE_PER_LENGTH == c)
            {
                conv_val = newUnit.convert_bond_strength(1, sig * 2);
                orig_val = oldUnit.convert_bond_strength(1, sig * 2);
            }

            if (orig_val * conv_val != 0)
            {
                rVal = Math.Round(input / orig_val * conv_val, sig);
            }

            return rVal;
        }

        public static double PermeabilitySpecialConversions(double input, Units oldUnit, Units newUnit,
            int sig=7)
        {
            double conv_val = 1, orig_val = 1;


            conv_val = newUnit.convert_permeability(1, sig);
            orig_val = oldUnit.convert_permeability(1, sig);
            
            return LORRAVIA.RoundDouble.RoundToSignificantDigits(input / orig_val * conv_val, sig);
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
                default:    //METER_SECONDS, CENTIMETER_SECONDS, MILLIMETER_SECONDS:
                    return TimeUnits.SECONDS;
            }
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
                default://feet/sec and inch/sec
                    return TimeUnits.SECONDS;
            }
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
                default:
                    return LengthUnit.M;
            }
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
                default:
                    return LengthUnit.FT;
            }
        }


        public static double getConvFactor_permeabilityTimeToSIBaseUnit(Units CurrentProjUnits)
        {
            TimeUnits perm_time_u = TimeUnits.SECONDS;

            if (CurrentProjUnits.IsMetric)
                perm_time_u = metric_permeability_units_to_time(CurrentProjUnits.Permeability_Metric);
            else
                perm_time_u = imperial_permeability_units_to_time(CurrentProjUnits.Permeability_Imperial);

            return getTimeFactor(perm_time_u, false);
        }

        public static double getConvFactor_GlobalToPermeabilityTimeUnits(Units CurrentProjUnits)
        {
            TimeUnits perm_time_u = TimeUnits.SECONDS;

            if (CurrentProjUnits.IsMetric)
                perm_time_u = metric_permeability_units_to_time(CurrentProjUnits.Permeability_Metric);
            else
                perm_time_u = imperial_permeability_units_to_time(CurrentProjUnits.Permeability_Imperial);

            double perm_u_conv = getTimeFactor(perm_time_u, true);
            double g2si = getTimeFactor(CurrentProjUnits.time_unit, false);

            return perm_u_conv * g2si;
        }

        public static double PermeabilitySpecialConversions_GlobalUnits(Units CurrentProjUnits, double perm_in_curr_units, bool skip_time_conv)
        {
            double rVal = perm_in_curr_units;
            if (!skip_time_conv)
            {
                if (CurrentProjUnits.IsMetric)
                {
                    TimeUnits time_u = metric_permeability_units_to_time(CurrentProjUnits.Permeability_Metric);
                    LengthUnit length_u = metric_permeability_units_to_length(CurrentProjUnits.Permeability_Metric);

                    double perm_t_conv = getTimeFactor(time_u, false);
                    double target_time = getTimeFactor(CurrentProjUnits.time_unit, true);

                    double perm_l_conv = getLengthFactor(length_u, false);
                    double target_length = getLengthFactor(LengthUnit.M, true);
                    //base length and time to the local model value for SI base units
                    rVal = (perm_in_curr_units * (perm_l_conv * target_length)) / (perm_t_conv * target_time);
                }
                else
                {
                    TimeUnits time_u = imperial_permeability_units_to_time(CurrentProjUnits.Permeability_Imperial);
                    LengthUnit length_u = imperial_permeability_units_to_length(CurrentProjUnits.Permeability_Imperial);

                    double perm_t_conv = getTimeFactor(time_u, false);
                    double target_time = getTimeFactor(CurrentProjUnits.time_unit, true);

                    double perm_l_conv = getLengthFactor(length_u, false);
                    double target_length = getLengthFactor(LengthUnit.FT, true);
                    //base length and time to the local model value for SI base units
                    rVal = (perm_in_curr_units * (perm_l_conv * target_length)) / (perm_t_conv * target_time);
                }
            }

            return rVal;
        }

        public static double TimeConversion(double timestamp, Units oldUnit, Units newUnit, int sig = 7)
        {
            DateTime from_1900 = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            DateTime mod_date = from_1900;

            switch (oldUnit.TimeUnit)
            {
                case TimeUnits.SECONDS:
                    mod_date = mod_date.AddSeconds(timestamp);
                    break;
                case TimeUnits.MINUTES:
                    mod_date = mod_date.AddMinutes(timestamp);
                    break;
                case TimeUnits.HOURS:
                    mod_date = mod_date.AddHours(timestamp);
                    break;
                case TimeUnits.DAYS:
                    mod_date = mod_date.AddDays(timestamp);
                    break;
                case TimeUnits.MONTHS:
                    // 30-day months and 365-day years, the lengths the conversion back uses.
                    mod_date = mod_date.AddDays(timestamp * 30);
                    break;
                case TimeUnits.YEARS:
                    mod_date = mod_date.AddDays(timestamp * 365);
                    break;
            }

            double rVal = 0;
            TimeSpan ts = mod_date.Subtract(from_1900);

            switch (newUnit.TimeUnit)
            {
                case TimeUnits.SECONDS:
                    rVal = ts.TotalSeconds;
                    break;
                case TimeUnits.MINUTES:
                    rVal = ts.TotalMinutes;
                    break;
                case TimeUnits.HOURS:
                    rVal = ts.TotalHours;
                    break;
                case TimeUnits.DAYS:
                    rVal = ts.TotalDays;
                    break;
                case TimeUnits.MONTHS:  // NOTE: potentially not accurate
                    rVal = ts.TotalDays / 30;
                    break;
                case TimeUnits.YEARS:
                    rVal = ts.TotalDays / 365;
                    break;
            }
            return rVal;
        }

        public static string GetUnitString(UnitType TextUnitType, Units Unit, Units.LabelLength style = Units.LabelLength.LONG)
        {
            string rVal = "<ERROR>";
            switch (TextUnitType)
            {
                case UnitType.AREA:
                    rVal = Unit.area(Units.LabelLength.LONG);
                    break;
                case UnitType.VERY_SMALL_AREA:
                    rVal = Unit.very_small_area(Units.LabelLength.LONG);
                    break;
                case UnitType.UNIT_WEIGHT:
                    rVal = Unit.unit_weight(Units.LabelLength.LONG);
                    break;
                case UnitType.PRESSURE:
                    rVal = Unit.pressure(Units.LabelLength.LONG);
                    break;
                case UnitType.LENGTH:
                    rVal = Unit.length(Units.LabelLength.LONG);
                    break;
                case UnitType.VERY_SMALL_LENGTH:
                    rVal = Unit.very_small_length(Units.LabelLength.LONG);
                    break;
                case UnitType.FORCE:
                    rVal = Unit.force(Units.LabelLength.LONG);
                    break;
                case UnitType.BOND_STRENGTH_FORCE_PER_LENGTH:
                    rVal = Unit.bond_strength(Units.LabelLength.LONG);
                    break;
                case UnitType.JOINT_STIFFNESS_PRESSURE_PER_LENGTH:
                    rVal = Unit.joint_stiffness(Units.LabelLength.LONG);
                    break;
                case UnitType.MOMENT_OF_INERTIA:
                    rVal = Unit.moment_of_inertia(Units.LabelLength.LONG);
                    break;

                case UnitType.LENGTH_PER_TIME:
                    rVal = Unit.length_per_time(style);
                    break;
                case UnitType.VOLUME_PER_TIME:                    
                    rVal = Unit.volume_per_time(style);
                    break;
                case UnitType.MASS:
                    rVal = Unit.mass(style);
                    break;
                case UnitType.UNITLESS:
                    rVal = "";
                    break;
                case UnitType.PERMEABILITY:
                    rVal = Unit.permeability(style);
                    break;
                case UnitType.STIFFNESS:
                    rVal = Unit.stiffness(style);
                    break;
                case UnitType.VOLUME:
                    rVal = Unit.volume(style);
                    break;
                case UnitType.ANGLE:
                    rVal = Unit.angle(style);
                    break;
                case UnitType.PRESSURE_PER_LENGTH:
                    rVal = Unit.pressure(Units.LabelLength.LONG) + "/" + Unit.length(Units.LabelLength.LONG);
                    break;
                case UnitType.VOLUME_PER_VOLUME:
                    rVal = Unit.volume(Units.LabelLength.LONG) + "/" + Unit.volume(Units.LabelLength.LONG);
                    break;
                case UnitType.INVERSE_PRESSURE:
                    rVal = "1/" + Unit.pressure(Units.LabelLength.LONG);
                    break;
            }
            return rVal;
        }


        public static string GetStringWithUnit(string candidate, UnitType TextUnitType, Units Unit, string target_str = "%u", Units.LabelLength style = Units.LabelLength.LONG)
        {
            string unit = GetUnitString(TextUnitType, Unit, style);
            return candidate.Replace(target_str, unit);
        }


        public static double GeneralConvert(double input, Tuple<LengthUnit, MassUnit, TimeUnits> original, Tuple<double, double, double> originalFactors,
                                 Tuple<LengthUnit, MassUnit, TimeUnits> target, Tuple<double, double, double> targetFactors,
                                 Tuple<int, int, int> exp)
        {
            double orig_l = getLengthFactor(original.Item1, false) * originalFactors.Item1;
            double targ_l = getLengthFactor(target.Item1, true) * targetFactors.Item1;
            double orig_m = getMassFactor(original.Item2, false) * originalFactors.Item2;
            double targ_m = getMassFactor(target.Item2, true) * targetFactors.Item2;
            double orig_t = getTimeFactor(original.Item3, false) * originalFactors.Item3;
            double targ_t = getTimeFactor(target.Item3, true) * targetFactors.Item3;

            return Math.Pow(targ_l * orig_l, exp.Item1) * Math.Pow(targ_m * orig_m, exp.Item2) * Math.Pow(targ_t * orig_t, exp.Item3) * input;
        }

        public static double getLengthFactor(LengthUnit u, bool flip)
        {
            double rVal = 1;
            if (u == LengthUnit.MM)
                rVal = 1000;
            else if (u == LengthUnit.CM)
                rVal = 100;
            else if (u == LengthUnit.M)
                rVal = 1;
            else if (u == LengthUnit.IN)
                rVal = 39.370078740157474;
            else if (u == LengthUnit.FT)
                rVal = 3.280839895013123;

            if (!flip)
                rVal = 1 / rVal;

            return rVal;
        }

        public static double getMassFactor(MassUnit u, bool flip)
        {
            double rVal = 1;
            if (u == MassUnit.KG)
                rVal = 1;
            else if (u == MassUnit.TON)
                rVal = 0.001;
            else if (u == MassUnit.POUND)
                rVal = 2.20462;
            else if (u == MassUnit.KPOUND)
                rVal = 0.00220462;

            if (!flip)
                rVal = 1 / rVal;

            return rVal;
        }

        public static double getTimeFactor(TimeUnits u, bool flip)
        {
            double rVal = 1;
            if (u == TimeUnits.SECONDS)
                rVal = 1;
            else if (u == TimeUnits.MINUTES)
                rVal = 1.0/(60);
            else if (u == TimeUnits.HOURS)
                rVal = 1.0/(60*60);
            else if (u == TimeUnits.DAYS)
                rVal = 1.0/(60*60*24);
            else if (u == TimeUnits.MONTHS)
                rVal = 1.0/(60*60*24*365/12.0);
            else if (u == TimeUnits.YEARS)
                rVal = 1.0/(60 * 60 * 24 * 365.0);

            if (!flip)
                rVal = 1 / rVal;

            return rVal;
        }
    }
}
