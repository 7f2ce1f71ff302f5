using System;
using System.Globalization;
using System.Windows.Controls;

namespace DorraRa
{
    /// <summary>
    /// Checks text against a range string such as "[0, 90]" through a LORRAVIAValidation; a bound
    /// may name a property of the backing class. No range string (a DisplayProperty with a unit
    /// only) means no bounds.
    /// </summary>
    public abstract class RangedValidationRule<T> : ValidationRule where T : IComparable<T>
    {
        protected const string NoBounds = "(-inf,inf)";

        private readonly LORRAVIAValidation<T> _validation;

        protected RangedValidationRule(LORRAVIAValidation<T> validation)
        {
            _validation = validation;
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string errorMsg;
            if (_validation.ParseInput(value as string ?? "", out errorMsg))
            {
                return ValidationResult.ValidResult;
            }
            return new ValidationResult(false, errorMsg);
        }
    }

    public class IntRangedValidationRule : RangedValidationRule<int>
    {
        public IntRangedValidationRule(string rangeString, object backingClass)
            : base(new LORRAVIAIntValidation(rangeString ?? NoBounds, backingClass)) { }
    }

    public class DoubleRangedValidationRule : RangedValidationRule<double>
    {
        public DoubleRangedValidationRule(string rangeString, object backingClass)
            : base(new LORRAVIADoubleValidation(rangeString ?? NoBounds, backingClass)) { }
    }
}
