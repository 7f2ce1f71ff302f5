using System.Globalization;
using System.Windows.Controls;

namespace DorraRa
{
    /// <summary>
    /// Checks text against a range string such as "[0, 90]" through LORRAVIAIntValidation; a bound
    /// may name a property of the backing class. No range string (a DisplayProperty with a unit
    /// only) means no bounds.
    /// </summary>
    public class IntRangedValidationRule : ValidationRule
    {
        private readonly LORRAVIAIntValidation _validation;

        public IntRangedValidationRule(string rangeString, object backingClass)
        {
            _validation = new LORRAVIAIntValidation(rangeString ?? "(-inf,inf)", backingClass);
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

    /// <summary>
    /// Ditto for doubles, through LORRAVIADoubleValidation.
    /// </summary>
    public class DoubleRangedValidationRule : ValidationRule
    {
        private readonly LORRAVIADoubleValidation _validation;

        public DoubleRangedValidationRule(string rangeString, object backingClass)
        {
            _validation = new LORRAVIADoubleValidation(rangeString ?? "(-inf,inf)", backingClass);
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
}
