/*
 * Lists the checks DefaultRule can apply to a ValidatedTextBox; each Description is the error text
 * reported when that check fails.
 */
using System.ComponentModel;


namespace DorraRa
{
    /// <summary>
    /// Non-integer modes parse as double and _Integer modes as int, so "2.5" passes Positive but
    /// fails Positive_Integer.
    /// </summary>
    public enum TextBoxValidationMode
    {
        [Description(" Input must be numeric")]
        Numeric,
        [Description(" Input must be alpha-numeric")]
        AlphaNumeric,
        /// <summary>
        /// Zero fails here but passes NonNegative.
        /// </summary>
        [Description(" Input must be a positive non-zero number")]
        Positive,
        [Description(" Input cannot be a negative number")]
        NonNegative,
        [Description(" Input must be a negative number")]
        Negative,
        [Description(" Input cannot be a positive number")]
        NonPositive,
        [Description(" Input must be a positive integer")]
        Positive_Integer,
        [Description(" Input must be a non-negative integer")]
        NonNegative_Integer,
        [Description(" Input must be a negative integer")]
        Negative_Integer,
        [Description(" Input must be a non-positive integer")]
        NonPositive_Integer,
        [Description(" Input must be an integer")]
        Integer,
        [Description(" Input cannot be empty")]
        Non_Empty,
        /// <summary>
        /// Accepts anything, including null and empty text.
        /// </summary>
        [Description(" Input always okay")]
        No_Validation,
    }
}
