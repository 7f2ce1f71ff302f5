/*
 * Holds one chart value as a number, an optional string and an optional display object. ToString
 * prefers the string and otherwise formats the number with the chart format from its
 * INumberFormatSource.
 */
namespace LORRAVIA
{
    public class GraphableDataValue
    {
        public GraphableDataValue(INumberFormatSource numberFormatSource, double numValue, string strValue, object custom_display_obj = null)
        {
            this.NumberFormatSource = numberFormatSource;
            this.NumericValue = numValue;
            this.StringValue = strValue;
            this.CustomDisplayObject = custom_display_obj;
        }

        public INumberFormatSource NumberFormatSource { get; private set; }

        /// <summary>
        /// NaN never equals itself, so test for NON_NUMERIC with double.IsNaN rather than ==.
        /// EMPTY_NUMERIC is double.MaxValue.
        /// </summary>
        public const double NON_NUMERIC = double.NaN;
        public const double EMPTY_NUMERIC = double.MaxValue;
        public double NumericValue { get; private set; }
        public object CustomDisplayObject { get; private set; }
        public const string NON_STRING = null;
        public const string EMPTY_STRING = "";

        public string StringValue { get; private set; }
        public override string ToString()
        {
            string formattedStr;

            // EMPTY_STRING is not null, so it prints as empty text. Only a null string falls
            // through to numeric formatting.
            if (StringValue != null)
            {
                formattedStr = StringValue;
            }
            else
            {
                formattedStr = NumericValue.ToString(NumberFormatSource.getChartNumberFormat());
            }

            return formattedStr;
        }
    }

}
