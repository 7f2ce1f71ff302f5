using System.Windows;

namespace LORRAVIA
{
    public static class FontHelper
    {
        public static void get_font_info_from_system_drawing_font(System.Drawing.Font f, out string fontName, out double fontSize, out System.Windows.FontStyle fontStyle, out FontWeight fontWeight)
        {
            fontName = f.Name;
            // WPF sizes are in 1/96 inch units, points are 1/72 inch.
            fontSize = f.SizeInPoints * 96.0 / 72.0;
            // Only the Italic and Bold flags carry over; Underline and Strikeout are dropped.
            fontStyle = (f.Style & System.Drawing.FontStyle.Italic) != 0 ? System.Windows.FontStyles.Italic : System.Windows.FontStyles.Normal;

            fontWeight = (f.Style & System.Drawing.FontStyle.Bold) != 0 ? System.Windows.FontWeights.Bold : System.Windows.FontWeights.Normal;
        }
    }
}
