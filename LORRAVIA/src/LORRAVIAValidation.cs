/*
 * Validates text input against a numeric range described by a string such as "(0,10]", where
 * parentheses exclude a bound, brackets include it, and a bound may be a number, an infinity token
 * or the name of a property on a backing object. The base constructor sets open defaults and then
 * calls the abstract ParseRangeString, which in each subclass splits the string through
 * CommonParseRangeString and converts numeric bounds. Bounds that name a property are stored as
 * PropertyInfo and read live in ParseInput, which checks the minimum first and the maximum only if
 * that passes, returning the first error message.
 */
using System;
using System.Linq;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using System.Runtime.InteropServices.ComTypes;
using System.Reflection;
using System.ComponentModel;

namespace LORRAVIA
{
    /// <summary>
    /// T must be IComparable&lt;T&gt; because both bound checks go through CompareTo rather than
    /// operators.
    /// </summary>
    public abstract class LORRAVIAValidation<T> where T : IComparable<T>
    {
    	/// <summary>
    	/// Initialize the validation object
    	/// </summary>
    	/// <param name="rangeString">range of the form (min,max] where the bounds may be numbers, inf or backing property names</param>
    	/// <param name="defaultMinValue">minimum used when the range gives none</param>
    	/// <param name="defaultMaxValue">maximum used when the range gives none</param>
    	/// <param name="backingClass">object whose properties may be used as bounds</param>
        protected LORRAVIAValidation(string rangeString, T defaultMinValue, T defaultMaxValue, Object backingClass)
        {
            // Both bounds start exclusive at the type's extremes; ParseRangeString below may
            // overwrite any of these fields.
            _minValue = defaultMinValue;
            _minValueInclusive = false;
            _maxValue = defaultMaxValue;
            _maxValueInclusive = false;
            _minValueProperty = null;
            _maxValueProperty = null;
            _backingClass = backingClass;
            _minValuePropertyString = null;
            _maxValuePropertyString = null;
            // Runs last, after every field has its default, and before any derived constructor
            // body, so overrides must rely only on fields set here.
            ParseRangeString(rangeString);
        }

        protected T _minValue;
        protected bool _minValueInclusive;
        protected T _maxValue;
        protected bool _maxValueInclusive;
        
        /// <summary>
        /// Non-null when a bound names a backing property; that bound is then read from
        /// _backingClass at validation time instead of from _minValue or _maxValue.
        /// </summary>
        protected PropertyInfo _minValueProperty;
        protected PropertyInfo _maxValueProperty;

        /// <summary>
        /// Label shown for a property bound in error messages.
        /// </summary>
        protected string _minValuePropertyString;
        protected string _maxValuePropertyString;
        
        protected Object _backingClass;
        
        protected abstract void ParseRangeString(string rangeString);
        
        /// <summary>
        /// "~" is accepted as a short form of inf; the match is exact and case-sensitive.
        /// </summary>
        protected bool IsStringInf(string valueString)
        {
        	return (valueString == "inf" || valueString == "~");
        }
        
        protected bool IsStringNegativeInf(string valueString)
        {
        	return (valueString == "-inf" || valueString == "-~");
        }
        
        protected void TryParseBackingProperty(
        	ref string valueString, 
        	ref PropertyInfo backingProperty,
        	ref string backingPropertyString
        )
        {
        	// Without a backing object no lookup is done and the bound text stays as it was.
        	if (_backingClass != null)
        	{
        		// check if the value string matches any property in backing class
        		Type backingType = _backingClass.GetType();
        		foreach (PropertyInfo prop in backingType.GetProperties())
        		{
        			// Names of the public properties GetProperties returns are matched exactly,
        			// including case.
        			if (prop.Name == valueString)
        			{
        				// The ref parameter reaches the caller's bound string, so clearing it
        				// below makes ParseRangeString skip numeric conversion for this bound.
        				backingProperty = prop;
        				// setting the value string to null implies that
        				// the value min/max must be set from the backing property
        				// instead of parsing
        				valueString = null;
        				break;
        			}
        		}
        		
        		// The field passed in is still null from the constructor, so null here means no
        		// property matched and the bound text is left for numeric parsing.
        		if (backingProperty == null)
        		{
        			return;
        		}

        		// Extract information about the backing property from attributes

        		// Check if a display name for this property is known
        		DisplayPropertyAttribute displayPropertyAttr =
        			backingProperty.GetCustomAttribute<DisplayPropertyAttribute>();
        		// The label comes from DisplayPropertyAttribute first, then DisplayNameAttribute,
        		// then the bare property name.
        		if (displayPropertyAttr != null)
        		{
		        	backingPropertyString = displayPropertyAttr.displayString;
		        	return;
        		}
        		
        		// If not, use the display name attribute
        		DisplayNameAttribute displayNameAttr =
        			backingProperty.GetCustomAttribute<DisplayNameAttribute>();
        		if (displayNameAttr != null)
        		{
        			backingPropertyString = displayNameAttr.DisplayName;
        			return;
        		}
        		
        		// if there is no display name attribute, use the property name string
        		backingPropertyString = backingProperty.Name;
        	}
        }
        
        /// <summary>
        /// For a property bound labelled "Width" holding 5, an exclusive check of 5 fails with
        /// "Input must be greater than Width (5)"; a plain bound shows just the number.
        /// </summary>
        public bool CommonMinValueValidate(T value, T minValue, out string errorMsg)
        {
            string minValueString;
            if (_minValueProperty != null) {
            	minValueString = $"{_minValuePropertyString} ({minValue})";
            	
            }
            else {
            	minValueString = $"{minValue}";
            }
            // Inclusive only rejects values below minValue; exclusive also rejects equality.
            if (_minValueInclusive)
            {
                if (value.CompareTo(minValue) < 0)
                {
                    errorMsg = "Input must be greater than or equal to " + minValueString;
                    return false;
                }
            }
            else
            {
                if (value.CompareTo(minValue) <= 0)
                {
                    errorMsg = "Input must be greater than " + minValueString;
                    return false;
                }
            }

            errorMsg = "";
            return true;
        }

        public bool CommonMaxValueValidate(T value, T maxValue, out string errorMsg)
        {
            string maxValueString;
            if (_maxValueProperty != null) {
            	maxValueString = $"{_maxValuePropertyString} ({maxValue})";
            }
            else {
            	maxValueString = $"{maxValue}";
            }
            // Mirrors the minimum check: inclusive rejects only larger values, exclusive also
            // rejects equality.
            if (_maxValueInclusive)
            {
                if (value.CompareTo(maxValue) > 0)
                {
                    errorMsg = "Input must be less than or equal to " + maxValueString;
                    return false;
                }
            }
            else
            {
                if (value.CompareTo(maxValue) >= 0)
                {
                    errorMsg = "Input must be less than " + maxValueString;
                    return false;
                }
            }

            errorMsg = "";
            return true;
        }

        /// <summary>
        /// For "(0,10]" the last '(' is at 0 and the comma at 2, giving min "0" exclusive; the
        /// comma then moves to 3 and the ']' at 5 gives max "10" inclusive.
        /// </summary>
        public static void CommonParseRangeString(string rangeString, out bool minValueInclusive, out bool maxValueInclusive, out string minValueString, out string maxValueString)
        {
            minValueString = "";
            maxValueString = "";
            minValueInclusive = maxValueInclusive = false;

            // LastIndexOf is used for every delimiter, so only the last comma splits the bounds.
            int minBracket = rangeString.LastIndexOf('[');
            int minParen = rangeString.LastIndexOf('(');
            int maxParen = rangeString.LastIndexOf(')');
            int maxBracket = rangeString.LastIndexOf(']');
            int comma = rangeString.LastIndexOf(',');

            // With no comma both strings stay empty and both flags false, which callers treat as
            // the default bounds.
            if (comma < 0)
            {
                return;
            }

            // A '(' anywhere takes precedence over '[' when both appear.
            if (minParen >= 0)
            {
                minParen += 1;
                minValueString = rangeString.Substring(minParen, comma - minParen);
                minValueInclusive = false;
            }
            else if (minBracket >= 0)
            {
                minBracket += 1;
                minValueString = rangeString.Substring(minBracket, comma - minBracket);
                minValueInclusive = true;
            }
            else
            {
                // Without an opening delimiter the max string stays empty.
                return;
            }

            // Steps past the comma so the max substring starts at its first character.
            comma += 1;
            if (maxParen >= 0)
            {
                maxValueString = rangeString.Substring(comma, maxParen - comma);
                maxValueInclusive = false;
            }
            else if (maxBracket >= 0)
            {
                maxValueString = rangeString.Substring(comma, maxBracket - comma);
                maxValueInclusive = true;
            }
            else
            {
                return;
            }
            // Trimming runs only when both delimiters were found, so "( 1 , 2 )" yields "1" and
            // "2".
            maxValueString = maxValueString.Trim();
            minValueString = minValueString.Trim();
        }
        
        /// <summary>
        /// Passes the inclusive fields straight to the static parser, then checks whether each
        /// non-infinite bound fails double parsing and, if so, looks it up as a backing property.
        /// </summary>
        protected void CommonParseRangeString(string rangeString, out string minValueString, out string maxValueString)
        {
        	minValueString = "";
        	maxValueString = ""; 
            LORRAVIAValidation<T>.CommonParseRangeString(rangeString, out _minValueInclusive, out _maxValueInclusive, out minValueString, out maxValueString);
            
            
            // Double parsing is only a test here even for int validation; the converted value is
            // discarded and the subclass converts the string itself.
            if (!IsStringNegativeInf(minValueString)) 
            {
            	// try to convert min value string to a double value
            	double minValueDouble;
            	bool minValueIsDouble = Double.TryParse(minValueString, out minValueDouble);
            	if (!minValueIsDouble)
            	{
            		// if failed, conversion, assume that this must be a pointer to backing class property
            		TryParseBackingProperty(ref minValueString, ref _minValueProperty, ref _minValuePropertyString);
            	}
            }
            
            if (!IsStringInf(maxValueString))
            {
            	double maxValueDouble;
            	bool maxValueIsDouble = Double.TryParse(maxValueString, out maxValueDouble);
            	if (!maxValueIsDouble)
            	{
            		TryParseBackingProperty(ref maxValueString, ref _maxValueProperty, ref _maxValuePropertyString);
            	}
            }

        }

        /// <summary>
        /// Returns the parsed or default bound; a bound read from a backing property is not
        /// reflected here.
        /// </summary>
        public T getMinValue()
        {
            return _minValue;
        }

        public T getMaxValue()
        {
            return _maxValue;
        }

        public abstract bool ParseInput(string newText, out string errorMsg);
    }

    public class LORRAVIAIntValidation : LORRAVIAValidation<int>
    {
        public LORRAVIAIntValidation(string rangeString, Object backingClass) :
            base(rangeString, int.MinValue, int.MaxValue, backingClass)
        {
        }

        /// <summary>
        /// The minimum is resolved and checked first; the maximum is resolved only when that
        /// passes, so errorMsg always describes the first failing bound.
        /// </summary>
        public override bool ParseInput(string newText, out string errorMsg)
        {
            bool isValid = false;
            errorMsg = "";

            int val;
            if (int.TryParse(newText, out val))
            {
            	int minValue = _minValue;
            	int maxValue = _maxValue;
            	
            	// The backing value is read on every call, so changes to that property take effect
            	// at once; an InvalidCastException keeps the parsed or default bound.
            	if (_minValueProperty != null)
            	{
            		// Try to convert the retrieved value to an int
            		try
            		{
            			minValue = Convert.ToInt32(_minValueProperty.GetValue(_backingClass));
            		}
            		catch (InvalidCastException)
            		{
            		}
            	}
            	
                isValid = CommonMinValueValidate(val, minValue, out errorMsg);
                if (isValid)
                {
                	if (_maxValueProperty != null)
                	{
                		try
                		{
                			maxValue = Convert.ToInt32(_maxValueProperty.GetValue(_backingClass));
                		}
                		catch (InvalidCastException)
                		{
                		}
                	}
                    // isValid is true at this point, so &= acts as a plain assignment.
                    isValid &= CommonMaxValueValidate(val, maxValue, out errorMsg);
                }
            }
            else
            {
                isValid = false;
                errorMsg = "Input must be a valid integer";
            }
            return isValid;
        }

        protected override void ParseRangeString(string rangeString)
        {
        	String minValueString, maxValueString;
            CommonParseRangeString(rangeString, out minValueString, out maxValueString);
            

            // A bound matched to a backing property was set to null, and infinity tokens are
            // skipped, so both keep the type's extreme defaults.
            if (!string.IsNullOrEmpty(minValueString) && !IsStringNegativeInf(minValueString))
            {
                _minValue = Convert.ToInt32(minValueString);
            }
            if (!string.IsNullOrEmpty(maxValueString) && !IsStringInf(maxValueString))
            {
                _maxValue = Convert.ToInt32(maxValueString);
            }

            //failsafe
            if (_minValue >= _maxValue)
            {
                _minValue = System.Int32.MinValue;
                _maxValue = System.Int32.MaxValue;
            }
        }
    }

    public class LORRAVIADoubleValidation : LORRAVIAValidation<double>
    {
        public LORRAVIADoubleValidation(string rangeString, Object backingClass)
            : base(rangeString, double.MinValue, double.MaxValue, backingClass)
        {
        }

        public override bool ParseInput(string newText, out string errorMsg)
        {
            bool isValid = false;
            errorMsg = "";

            // Prefixes a zero so input like ".5" is parsed as "0.5".
            if (newText.StartsWith("."))
            {
                newText = "0" + newText;
            }

            double val;
            if (Double.TryParse(newText, out val))
            {
            	
            	double minValue = _minValue;
            	double maxValue = _maxValue;
            	
            	if (_minValueProperty != null)
            	{
            		// Try to convert the retrieved value to an double
            		try
            		{
            			minValue = Convert.ToDouble(_minValueProperty.GetValue(_backingClass));
            		}
            		catch (InvalidCastException)
            		{
            		}
            	}
            	
                isValid = CommonMinValueValidate(val, minValue, out errorMsg);
                if (isValid)
                {
                	if (_maxValueProperty != null)
                	{
                		try
                		{
                			maxValue = Convert.ToDouble(_maxValueProperty.GetValue(_backingClass));
                		}
                		catch (InvalidCastException)
                		{
                		}
                	}
                    isValid &= CommonMaxValueValidate(val, maxValue, out errorMsg);
                }
            }
            else
            {
                isValid = false;
                errorMsg = "Input must be a valid integer";
            }
            return isValid;
        }

        protected override void ParseRangeString(string rangeString)
        {
        	String minValueString, maxValueString;
            CommonParseRangeString(rangeString, out minValueString, out maxValueString);

            if (!string.IsNullOrEmpty(minValueString) && !IsStringNegativeInf(minValueString))
            {
                _minValue = Convert.ToDouble(minValueString);
            }
            if (!string.IsNullOrEmpty(maxValueString) && !IsStringInf(maxValueString))
            {
                _maxValue = Convert.ToDouble(maxValueString);
            }

            //failsafe
            if (_minValue >= _maxValue)
            {
                _minValue = System.Double.MinValue;
                _maxValue = System.Double.MaxValue;
            }
        }
    }
}
