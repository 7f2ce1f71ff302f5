using System.Linq;

namespace LORRAVIA
{
    /// <summary>
    /// Same conversions as ColourManagement.ConvertColour under names that say the direction, so
    /// call sites need not rely on overload resolution.
    /// </summary>
    public static class ColourExtension
    {
        /// <summary>
        /// Abstracts conversion from System.Windows.Media.Color to System.Drawing.Color
        /// </summary>
        /// <param name="mediaColour"></param>
        /// <returns></returns>
        public static System.Drawing.Color ToDrawingColor(this System.Windows.Media.Color mediaColour)
        {
            // All four channels, alpha included, are copied across unchanged.
            return System.Drawing.Color.FromArgb(mediaColour.A, mediaColour.R, mediaColour.G, mediaColour.B);
        }
        /// <summary>
        /// Abstracts conversion from System.Drawing.Color to System.Windows.Media.Color
        /// </summary>
        /// <param name="drawingColour"></param>
        /// <returns></returns>
        public static System.Windows.Media.Color ToMediaColor(this System.Drawing.Color drawingColour)
        {
            return System.Windows.Media.Color.FromArgb(drawingColour.A, drawingColour.R, drawingColour.G, drawingColour.B);
        }
    }
}
