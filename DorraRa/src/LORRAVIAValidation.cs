/*
 * Validates numeric text input against a range written as a string such as "[0,10)" or
 * "(-inf,Limit]". The static CommonParseRangeString splits the range into bound texts and
 * inclusivity flags. The protected overload stores the flags and tries to resolve any non-numeric
 * bound as a public property name on a backing object. Each subclass then converts the remaining
 * bound texts into fixed limits. ParseInput parses the user's text, reads any property-backed
 * bound live at that moment, checks the minimum and then the maximum, and returns the first
 * failure message.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using LORRAVIA;

namespace DorraRa
{
    // Class to package range validation for numeric IRFCProperty values.
    public abstract class LORRAVIAValidation<T> where T : IComparable<T>
    {
        /// <summary>
        /// Fixed lower bound, used whenever no backing property supplies one; it stays at the
        /// type's minimum when the bound is property-backed.
        /// </summary>
        protected T _minValue;
        protected bool _minValueInclusive;
        protected T _maxValue;
        protected bool _maxValueInclusive;

        /// <summary>
        /// Set when a bound in the range string names a property of _backingClass; ParseInput then
        /// reads that property's current value on every call instead of using the fixed bound.
        /// </summary>
        protected PropertyInfo _minValueProperty;
        protected PropertyInfo _maxValueProperty;

        /// <summary>
        /// Display names shown in error messages for property-backed bounds.
        /// </summary>
        protected string _minValuePropertyString;
        protected string _maxValuePropertyString;

        /// <summary>
        /// Object whose public properties may be named as bounds; when null, no property lookup
        /// happens.
        /// </summary>
        protected object _backingClass;

        /// <summary>
        /// Implemented by each subclass to fill the bounds; it runs from the base constructor.
        /// </summary>
        protected abstract void ParseRangeString(string rangeString);
        public abstract bool ParseInput(string newText, out string errorMsg);

        /// <summary>
        /// ParseRangeString is called last, after _backingClass is assigned, because the property
        /// lookup it triggers reads _backingClass.
        /// </summary>
        protected LORRAVIAValidation(string rangeString, T defaultMinValue, T defaultMaxValue, object backingClass)
        {
            _minValue = defaultMinValue;                // Will be overwritten by subclass implementation.
            _minValueInclusive = false;                 // Default to exclusive bounds.
            _maxValue = defaultMaxValue;                // Will be overwritten by subclass implementation.
            _maxValueInclusive = false;                 // Default to exclusive bounds.
            _minValueProperty = null;
            _maxValueProperty = null;
            _backingClass = backingClass;
            _minValuePropertyString = null;
            _maxValuePropertyString = null;
            ParseRangeString(rangeString);              // Populate bounds and any properties.
        }

        /// <summary>
        /// Exact, case-sensitive match; only the upper bound is tested against these markers.
        /// </summary>
        protected bool IsStringInf(string valueString)
        {
            return (valueString.Equals("inf") || valueString.Equals("~"));
        }

        /// <summary>
        /// Only the lower bound is tested against these markers, so "-inf" in the upper slot is not
        /// treated as infinity.
        /// </summary>
        protected bool IsStringNegativeInf(string valueString)
        {
            return (valueString.Equals("-inf") || valueString.Equals("-~"));
        }

        /// <summary>
        /// On an exact public property-name match, valueString is set to null so the subclass's
        /// IsNullOrEmpty check skips converting it; with no match, valueString is returned
        /// unchanged.
        /// </summary>
        protected void TryParseBackingProperty(ref string valueString, ref PropertyInfo backingProperty, ref string backingPropertyString)
        {
            if (_backingClass != null)
            {
                foreach (PropertyInfo property in _backingClass.GetType().GetProperties())
                {
                    if (property.Name == valueString)
                    {
                        backingProperty = property;
                        valueString = null;
                        break;
                    }
                }
                // The label comes from DisplayPropertyAttribute first, then DisplayNameAttribute,
                // then the bare property name.
                if (backingProperty != null)
                {
                    // Use the object's property display string if it has one flagged, failing that use DisplayName attribute instead.
                    DisplayPropertyAttribute desc = backingProperty.GetCustomAttribute<DisplayPropertyAttribute>();
                    if (desc != null)
                    {
                        backingPropertyString = desc.displayString;
                    }
                    else {
                        DisplayNameAttribute desc2 = backingProperty.GetCustomAttribute<DisplayNameAttribute>();
                        if (desc2 != null)
                        {
                            backingPropertyString = desc2.DisplayName;
                        }
                        else {
                            backingPropertyString = backingProperty.Name;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Exclusive is the default, so a value equal to the bound fails. Example: for "(0,10]",
        /// input 0 gives CompareTo 0, which is &lt;= 0, so the message is "Input must be greater
        /// than 0". A property-backed bound is shown as "Label (current value)".
        /// </summary>
        public bool CommonMinValueValidate(T value, T minValue, out string errorMsg)
        {
            string minValueName;
            if (_minValueProperty != null)
            {
                minValueName = string.Format("{0} ({1})", _minValuePropertyString, minValue);
            }
            else {
                minValueName = string.Format("{0}", minValue);
            }

            if (_minValueInclusive)
            {
                if (value.CompareTo(minValue) < 0)
                {
                    errorMsg = "Input must be greater than or equal to " + minValueName;
                    return false;
                }
            }
            else if (value.CompareTo(minValue) <= 0)
            {
                errorMsg = "Input must be greater than " + minValueName;
                return false;
            }
            errorMsg = "";
            return true;
        }

        /// <summary>
        /// Mirror of the minimum check. Example: for "[0,10)", input 10 fails with "Input must be
        /// less than 10", while 9 passes.
        /// </summary>
        public bool CommonMaxValueValidate(T value, T maxValue, out string errorMsg)
        {
            string maxValueName;
            if (_maxValueProperty != null)
            {
                maxValueName = string.Format("{0} ({1})", _maxValuePropertyString, maxValue);
            }
            else {
                maxValueName = string.Format("{0}", maxValue);
            }

            if (_maxValueInclusive)
            {
                if (value.CompareTo(maxValue) > 0)
                {
                    errorMsg = "Input must be less than or equal to " + maxValueName;
                    return false;
                }
            }
            else if (value.CompareTo(maxValue) >= 0)
            {
                errorMsg = "Input must be less than " + maxValueName;
                return false;
            }

            errorMsg = "";
            return true;
        }

        // We have a second entry point for the static version, so immutable menu choices can generate their LORRAVIAValidation range strings and the same parsing logic
        // can be used here as well as internally. By implication this means we have to remove the _minValueProperty and _maxValueProperty handling in the static version.
        public static void CommonParseRangeString(string rangeString, out bool minValueInclusive, out bool maxValueInclusive, out string minValueString, out string maxValueString)
        {
            // These defaults are what every early return below leaves behind.
            minValueString = "";
            maxValueString = "";
            minValueInclusive = maxValueInclusive = false;

            // Last occurrences are used, so extra commas end up in the minimum. Example: "[1,2,3]"
            // gives a minimum of "1,2" and a maximum of "3".
            int minValueInclusiveSearchResult = rangeString.LastIndexOf('[');
            int minValueExclusiveSearchResult = rangeString.LastIndexOf('(');
            int maxValueExclusiveSearchResult = rangeString.LastIndexOf(')');
            int maxValueInclusiveSearchResult = rangeString.LastIndexOf(']');
            int maxValueFullSearchResult = rangeString.LastIndexOf(',');

            // With no comma, both strings stay empty and both bounds stay exclusive. Empty strings
            // later leave the bounds at their defaults.
            if (maxValueFullSearchResult < 0)
            {
                return;
            }

            // A '(' takes precedence over a '[' when both appear. The opening bracket must come
            // before the last comma, or the Substring length is negative and it throws. Example:
            // "[-5,10)" puts '[' at 0 and ',' at 3, so the minimum is Substring(1, 2), which is
            // "-5", and it is inclusive.
            if (minValueExclusiveSearchResult >= 0)
            {
                minValueExclusiveSearchResult++;
                minValueString = rangeString.Substring(minValueExclusiveSearchResult, (maxValueFullSearchResult - minValueExclusiveSearchResult));
                minValueInclusive = false;
            }
            else if (minValueInclusiveSearchResult >= 0)
            {
                minValueInclusiveSearchResult++;
                minValueString = rangeString.Substring(minValueInclusiveSearchResult, (maxValueFullSearchResult - minValueInclusiveSearchResult));
                minValueInclusive = true;
            }
            else
            {
                // With no opening bracket, both strings stay empty and both bounds stay exclusive.
                return;     // Malformed string.
            }

            // Step past the comma so the maximum starts right after it. Continuing "[-5,10)", this
            // gives Substring(4, 2), which is "10", and it is exclusive because ')' is found.
            maxValueFullSearchResult++;
            if (maxValueExclusiveSearchResult >= 0)
            {
                maxValueString = rangeString.Substring(maxValueFullSearchResult, (maxValueExclusiveSearchResult - maxValueFullSearchResult));
                maxValueInclusive = false;
            }
            else if (maxValueInclusiveSearchResult >= 0)
            {
                maxValueString = rangeString.Substring(maxValueFullSearchResult, (maxValueInclusiveSearchResult - maxValueFullSearchResult));
                maxValueInclusive = true;
            }
            else
            {
                // With no closing bracket, the minimum string keeps its value untrimmed and the
                // maximum stays empty.
                return;
            }

            // In case the user adds spaces.
            maxValueString = maxValueString.Trim();
            minValueString = minValueString.Trim();
        }

        // Sets up the bounds parameters of the LORRAVIAValidation.
        protected void CommonParseRangeString(String rangeString, out string minValueString, out string maxValueString)
        {
            minValueString = "";
            maxValueString = "";
            bool minValueInclusive, maxValueInclusive;

            // Fills the inclusivity flags in the fields; the property lookup below changes only
            // the bound strings and property fields.
            CommonParseRangeString(rangeString, out minValueInclusive, out maxValueInclusive, out minValueString, out maxValueString);

            _minValueInclusive = minValueInclusive;
            _maxValueInclusive = maxValueInclusive;

            double doubleTest;
            // Only text that is neither an infinity marker nor parseable as a double goes to the
            // property lookup. Example: "[0,Limit]" with a Limit property leaves maxValueString
            // null and _maxValueProperty set.
            if (!IsStringNegativeInf(minValueString) && !double.TryParse(minValueString, out doubleTest))
            {
                TryParseBackingProperty(ref minValueString, ref _minValueProperty, ref _minValuePropertyString);
            }
            if (!IsStringInf(maxValueString) && !double.TryParse(maxValueString, out doubleTest))
            {
                TryParseBackingProperty(ref maxValueString, ref _maxValueProperty, ref _maxValuePropertyString);
            }
        }

        /// <summary>
        /// These return the fixed bounds only; a property-backed bound reads as the type's extreme
        /// here.
        /// </summary>
        public T getMinValue()
        {
            return _minValue;
        }

        public T getMaxValue()
        {
            return _maxValue;
        }
    }

    // Concrete class used for validating integer-type properties.
    public class LORRAVIAIntValidation : LORRAVIAValidation<int>
    {
        // Constructor, which takes a range string of the form "[a,b]", "(a,b)", "[a,b)", etc. Sets the lower bound to -inf to set no lower bound.
        // A decimal number is expected, or the name of a property of the backing class instead.
        public LORRAVIAIntValidation(string rangeString, object backingClass) : base(rangeString, int.MinValue, int.MaxValue, backingClass)
        {
        }

        public override bool ParseInput(string newText, out string errorMsg)
        {        
            bool isValid = false;
            errorMsg = "";

            int IntegerValue;
            // int.TryParse uses the current culture and rejects decimals and out-of-range numbers.
            if (int.TryParse(newText, out IntegerValue))
            {
                        int minValueIfFromBacker = _minValue;
                        if (_minValueProperty != null)
                        {
                            try
                            {
                                // Only InvalidCastException is swallowed, which leaves the fixed
                                // bound in place; any other exception from GetValue or Convert
                                // propagates to the caller.
                                minValueIfFromBacker = Convert.ToInt32(_minValueProperty.GetValue(_backingClass));
                            }
                            catch (InvalidCastException)
                            {
                            }
                        }
                        // The maximum is checked only when the minimum passes, so errorMsg always
                        // describes the first failure.
                        isValid = CommonMinValueValidate(IntegerValue, minValueIfFromBacker, out errorMsg);
                        if (isValid)
                        {
                            int maxValueIfFromBacker = _maxValue;
                            if (_maxValueProperty != null)
                            {
                                try
                                {
                                    // Same fallback as for the minimum. Example: with Limit = 7 in
                                    // "[0,Limit]", input 8 fails with "Input must be less than or
                                    // equal to Label (7)".
                                    maxValueIfFromBacker = Convert.ToInt32(_maxValueProperty.GetValue(_backingClass));
                                }
                                catch (InvalidCastException)
                                {
                                }
                            }

                            // True only if true && true which is what we want.
                            isValid &= CommonMaxValueValidate(IntegerValue, maxValueIfFromBacker, out errorMsg);
                        }
            }
            else
            {
                isValid = false;
                errorMsg = "Input must be a valid integer";
            }
            return isValid;
        }

        // Sets up the bounds parameters of the LORRAVIAValidation.
        protected override void ParseRangeString(string rangeString)
        {
            string minValueString, maxValueString;

            CommonParseRangeString(rangeString, out minValueString, out maxValueString);
            // Only "-inf" and an empty bound skip conversion here. A non-numeric string left after
            // a failed property lookup reaches Convert.ToInt32 and throws.
            if (!string.IsNullOrEmpty(minValueString) && !IsStringNegativeInf(minValueString))
            {
                // Convert.ToInt32 uses the current culture. The defaults are int.MinValue and
                // int.MaxValue with exclusive brackets, so "(-inf,inf)" rejects exactly those two
                // extreme values.
                _minValue = Convert.ToInt32(minValueString);
            }
            if (!string.IsNullOrEmpty(maxValueString) && !IsStringInf(maxValueString))
            {
                _maxValue = Convert.ToInt32(maxValueString);
            }

            // Reset bounds that are inverted.
            if (_minValue >= _maxValue)
            {
                _minValue = int.MinValue;
                _maxValue = int.MaxValue;
            }
        }
    }

    // Ditto except for double-type properties.
    public class LORRAVIADoubleValidation : LORRAVIAValidation<double>
    {

        public LORRAVIADoubleValidation(string rangeString, object backingClass) : base(rangeString, double.MinValue, double.MaxValue, backingClass)
        {
        }

        public override bool ParseInput(string newText, out string errorMsg)
        {
            bool isValid = false;
            errorMsg = "";

            // Magic fix to accomodate users typing decimals as .XYZ instead of 0.XYZ.
            if (newText.StartsWith("."))
            {
                // Example: ".25" becomes "0.25" before parsing; other text passes through
                // unchanged.
                newText = "0" + newText;
            }

            double DoubleValue;
            // double.TryParse uses the current culture, so the decimal separator follows the
            // user's locale.
            if (double.TryParse(newText, out DoubleValue))
            {
                        double minValueIfFromBacker = _minValue;
                        if (_minValueProperty != null)
                        {
                            try
                            {
                                minValueIfFromBacker = Convert.ToDouble(_minValueProperty.GetValue(_backingClass));
                            }
                            catch (InvalidCastException)
                            {
                            }
                        }
                        isValid = CommonMinValueValidate(DoubleValue, minValueIfFromBacker, out errorMsg);
                        if (isValid)
                        {
                            double maxValueIfFromBacker = _maxValue;
                            if (_maxValueProperty != null)
                            {
                                try
                                {
                                    maxValueIfFromBacker = Convert.ToDouble(_maxValueProperty.GetValue(_backingClass));
                                }
                                catch (InvalidCastException)
                                {
                                }
                            }

                            // True only if true && true which is what we want.
                            isValid &= CommonMaxValueValidate(DoubleValue, maxValueIfFromBacker, out errorMsg);
                        }
            }
            else
            {
                isValid = false;
                errorMsg = "Input must be a valid number";
            }
            return isValid;
        }

        // Sets up the bounds parameters of the LORRAVIAValidation.
        protected override void ParseRangeString(string rangeString)
        {
            string minValueString, maxValueString;

            CommonParseRangeString(rangeString, out minValueString, out maxValueString);
            if (!string.IsNullOrEmpty(minValueString) && !IsStringNegativeInf(minValueString))
            {
                // Bounds are stored as doubles, so a bound such as "0.1" may compare unequal to
                // input that the user sees as equal.
                _minValue = Convert.ToDouble(minValueString);
            }
            if (!string.IsNullOrEmpty(maxValueString) && !IsStringInf(maxValueString))
            {
                _maxValue = Convert.ToDouble(maxValueString);
            }

            // Reset bounds that are inverted.
            if (_minValue >= _maxValue)
            {
                // double.MinValue and double.MaxValue are the largest finite magnitudes, not
                // infinities, so an inverted range still has finite limits.
                _minValue = double.MinValue;
                _maxValue = double.MaxValue;
            }
        }
    }

}
