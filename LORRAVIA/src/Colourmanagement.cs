/*
 * Gathers colour helpers shared across the program: fixed selection and highlight colours,
 * conversions between System.Drawing and WPF colours, a hex string builder used by the XAML
 * converters, RGB–HSL conversion and complementary colours, averaging, alpha replacement and
 * lookups of brushes in the application's resources. The HSL work is done on
 * System.Windows.Media.Color, and the System.Drawing overloads convert to that form and back. All
 * members are static and keep no state besides the public colour fields, which any caller can
 * reassign.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;

namespace LORRAVIA
{
    public static class ColourManagement
    {
        // We need to add this one to the existing colours to check it is the selected one
        public static Color SELECTED_COLOUR = Color.FromArgb(255, 255, 62, 0);
        /// <summary>
        /// SelectEntityColourConverter reads this value, and GetHexColour halves its alpha before
        /// the binding receives it.
        /// </summary>
        public static Color SELECTED_COLOUR_ENTITY = Color.FromArgb(255, 255, 62, 0);
        /// <summary>
        /// HighlightColourConverter reads this value; its alpha of 127 becomes 63 (0x3F) in the hex
        /// string, giving "#3F808000".
        /// </summary>
        public static Color HIGHLIGHT_COLOUR = Color.FromArgb(127, 128, 128, 0);
        public static Color SUB_COLOUR = Color.FromArgb(127, 128, 128, 0);
        public static Color PREVIEW_COLOUR = Color.FromArgb(127, 40, 239, 129);

        public static int DEFAULT_TRANSPARENCY = 200;
        public static int HALF_TRANSPARENT = 127;
        public static int OPAQUE = 255;

        /// <summary>
        /// The ConvertColour overloads are picked by argument type, and each copies A, R, G and B
        /// unchanged, so a round trip keeps the colour exactly.
        /// </summary>
        public static Color ConvertColour( this System.Windows.Media.Color mediaColour)
        {
            return Color.FromArgb(mediaColour.A, mediaColour.R, mediaColour.G, mediaColour.B);
        }
        public static System.Windows.Media.Color ConvertColour(this System.Drawing.Color drawingColour)
        {
            return System.Windows.Media.Color.FromArgb(drawingColour.A, drawingColour.R, drawingColour.G, drawingColour.B);
        }

        /// <summary>
        /// Builds an #AARRGGBB string with the alpha halved by integer division:
        /// SELECTED_COLOUR_ENTITY (255,255,62,0) gives A=127, so the result is "#7FFF3E00". Each
        /// channel is written as two uppercase hex digits, so values below 16 keep their leading
        /// zero.
        /// </summary>
        public static string GetHexColour(System.Drawing.Color c)
        {
            Color new_c = Color.FromArgb(c.A/2, c.R, c.G, c.B);
            return "#" + new_c.A.ToString("X2") + new_c.R.ToString("X2") + new_c.G.ToString("X2") + new_c.B.ToString("X2");
        }

        /// <summary>
        /// With considerAlpha false only R, G and B are compared, so (127,128,128,0) matches an
        /// opaque (255,128,128,0); with it true all four channels must be equal.
        /// </summary>
        public static bool ColoursMatch(System.Drawing.Color c0, System.Windows.Media.Color c1, bool considerAlpha)
        {
            return (!considerAlpha || c0.A == c1.A) && (c0.R == c1.R && c0.G == c1.G && c0.B == c1.B);
        }
        /// <summary>
        /// Swaps the arguments so that both argument orders share one comparison.
        /// </summary>
        public static bool ColoursMatch(System.Windows.Media.Color c0, System.Drawing.Color c1, bool considerAlpha)
        {
            return ColoursMatch(c1, c0, considerAlpha);
        }

        #region "Convert from rgb to hsl"
        /// <summary>
        /// Returns the complementary colour on the colour wheel (i.e. the opposite hue, with inverted saturation and luminance)
        /// </summary>
        /// <param name="mediaColour"></param>
        /// <returns></returns>
        public static Color GetComplementaryColour(Color mediaColour)
        {
            double h, s, l;
            rgbToHSL(mediaColour, out h, out s, out l);
            // Adding half a turn gives the opposite hue, wrapped back into 0 to 1; a hue of
            // exactly 0.5 yields 1.0, which hslToRGB folds to 0.
            double newHue = h + 0.5;
            const double one = 1.0;
            if (newHue > one)
            {
                newHue = newHue - 1;
            }
            // Saturation and lightness are inverted as well, so pure red (h 0, s 1, l 0.5) becomes
            // h 0.5, s 0, l 0.5, which hslToRGB turns into grey (127,127,127).
            double newSat = 1.0 - s;
            double newLum = 1.0 - l;
            // The result always has alpha 255 because hslToRGB builds it with FromRgb, so the
            // input's alpha is dropped.
            return HSLtoRGB(newHue, newSat, newLum);
        }
        /// <summary>
        /// Does the same computation for WPF colours by going through the System.Drawing overload
        /// and copying the channels back.
        /// </summary>
        public static System.Windows.Media.Color GetComplementaryColour(System.Windows.Media.Color mediaColour)
        {
            Color newDrawingColour = GetComplementaryColour(ConvertColour(mediaColour));
            return System.Windows.Media.Color.FromArgb(newDrawingColour.A, newDrawingColour.R, newDrawingColour.G, newDrawingColour.B);
        }

        /// <summary>
        /// Produces h, s and l in the range 0 to 1 from the 0–255 channels, with lightness as the
        /// midpoint of the largest and smallest channel. Example, pure red (255,0,0): max 1, min 0,
        /// l 0.5, delta 1, s = 1/(1+0) = 1. Red is the maximum and green the minimum, so h = 5 +
        /// b_dist = 6, which divided by 6 gives 1 and is then folded to 0.
        /// </summary>
        public static void rgbToHSL(System.Windows.Media.Color rgb, out double h, out double s, out double l)
        {
            h = double.NaN;
            s = double.NaN;
            l = double.NaN;

            double _r = (rgb.R / 255.0);
            double _g = (rgb.G / 255.0);
            double _b = (rgb.B / 255.0);

            double min = System.Math.Min(_r, _g);
            min = System.Math.Min(min, _b);
            double max = System.Math.Max(_r, _g);
            max = System.Math.Max(max, _b);

            l = (min + max) / 2;

            // Black (all channels 0) gets hue and saturation 0 here, before delta is ever used as
            // a divisor.
            if (l <= 0)
            {
                h = 0;
                s = 0;
                return;
            }

            double delta;
            s = delta = max - min;

            if (s > 0)
            {
                // Saturation divides the spread by max+min for darker colours and by 2−max−min for
                // lighter ones, which keeps it within 0 to 1.
                s = s / (l <= 0.5 ? (max + min) : (2 - max - min));
            }
            else
            {
                // Greys return h=1, which hslToRGB folds back to 0, and keep their lightness.
                h = 1;
                return;
            }

            // Each distance says how far a channel sits below the maximum, as a fraction of the
            // spread; delta is nonzero here because greys have already returned.
            double r_dist = (max - _r) / delta;
            double g_dist = (max - _g) / delta;
            double b_dist = (max - _b) / delta;

            // Picks one of six hue sextants from which channel is largest and which is smallest,
            // giving a value from 0 to 6 before scaling.
            if (_r == max)
            { h = _g == min ? 5 + b_dist : 1 - g_dist; }
            else if (_g == max)
            { h = _b == min ? 1 + r_dist : 3 - b_dist; }
            else
            { h = _r == min ? 3 + g_dist : 5 - r_dist; }

            h = h / 6;
            // A hue of 1 is the same angle as 0, so it is stored as 0.
            if (h == 1)
            {
                h = 0;
            }
        }

        /// <summary>
        /// Reverses rgbToHSL: v is the largest channel and m the smallest, and the hue's sextant
        /// decides which channel takes v, which takes m and which takes an interpolated middle
        /// value. Example, h 0, s 1, l 0.5: v = 0.5 × 2 = 1 and m = 0, so sextant 0 with fract 0
        /// gives (255,0,0).
        /// </summary>
        public static System.Windows.Media.Color hslToRGB(double h, double sl, double l)
        {
            // Folding 1 to 0 keeps the sextant within 0 to 5, since a sextant of 6 matches no case
            // and would leave the colour black.
            if (h == 1)
            {
                h = 0;
            }

            double r = 0, g = 0, b = 0;
            double v;

            v = (l <= 0.5) ? (l * (1.0 + sl)) : (l + sl - l * sl);

            // With saturation in 0 to 1, v reaches 0 only at zero lightness, which gives black.
            if (v <= 0)
            {
                r = g = b = 0.0;
            }
            else
            {
                double m = l + l - v;
                double sv = (v - m) / v;
                h *= 6.0;
                int sextant = (int)h;
                double fract = h - sextant;
                double vsf = v * sv * fract;
                double mid1 = m + vsf;
                double mid2 = v - vsf;

                switch (sextant)
                {
                    case 0:
                        {
                            r = v;
                            g = mid1;
                            b = m;
                            break;
                        }
                    case 1:
                        {
                            r = mid2;
                            g = v;
                            b = m;
                            break;
                        }
                    case 2:
                        {
                            r = m;
                            g = v;
                            b = mid1;
                            break;
                        }
                    case 3:
                        {
                            r = m;
                            g = mid2;
                            b = v;
                            break;
                        }
                    case 4:
                        {
                            r = mid1;
                            g = m;
                            b = v;
                            break;
                        }
                    case 5:
                        {
                            r = v;
                            g = m;
                            b = mid2;
                            break;
                        }
                }
            }

            // The cast truncates, so 0.5 becomes 127 rather than 128; the result is always opaque
            // because FromRgb sets alpha to 255.
            byte R = (byte)(r * 255.0f);
            byte G = (byte)(g * 255.0f);
            byte B = (byte)(b * 255.0f);

            return System.Windows.Media.Color.FromRgb(R, G, B);
        }


        /// <summary>
        /// Converts a System.Drawing.Color to hue, saturation and luminance, all on a scale from 0 to 1.
        /// </summary>
        public static void rgbToHSL(System.Drawing.Color color, out double h, out double s, out double l)
        {
            rgbToHSL(ConvertColour(color), out h, out s, out l);
        }
        /// <summary>
        /// Wraps hslToRGB for System.Drawing callers, so the copied alpha is always 255.
        /// </summary>
        public static System.Drawing.Color HSLtoRGB(double h, double sl, double l)
        {
            System.Windows.Media.Color hslColor = hslToRGB(h, sl, l);
            return System.Drawing.Color.FromArgb(hslColor.A, hslColor.R, hslColor.G, hslColor.B);
        }
        #endregion

        #region "Averaging colours"
        /// <summary>
        /// Takes the plain arithmetic mean of each channel with integer sums and truncating
        /// division; for example, red values 10 and 11 average to 10. The sequence must hold at
        /// least one colour, because with an empty one the integer division by zero throws. Input
        /// alpha is ignored and the result is opaque.
        /// </summary>
        public static Color GetAverageColor(IEnumerable<Color> colors)
        {
            int R = 0, G = 0, B = 0;
            int numColors = 0;
            foreach (Color c in colors)
            {
                R += c.R;
                G += c.G;
                B += c.B;
                numColors++;
            }

            R /= numColors;
            G /= numColors;
            B /= numColors;

            return Color.FromArgb((byte)R, (byte)G, (byte)B);
        }

        /// <summary>
        /// Takes the root-mean-square of each channel, which leans toward brighter values: red
        /// values 0 and 255 give sqrt(255²/2) ≈ 180.3, truncated to 180, where GetAverageColor
        /// gives 127. Input alpha is ignored and the result is opaque.
        /// </summary>
        public static Color GetRMSAverageColor(IEnumerable<Color> colors)
        {
            double R = 0, G = 0, B = 0;
            int numColors = 0;
            foreach (Color c in colors)
            {
                R += System.Math.Pow(c.R, 2);
                G += System.Math.Pow(c.G, 2);
                B += System.Math.Pow(c.B, 2);
                numColors++;
            }

            R /= numColors;
            G /= numColors;
            B /= numColors;

            byte r = (byte)System.Math.Sqrt(R);
            byte g = (byte)System.Math.Sqrt(G);
            byte b = (byte)System.Math.Sqrt(B);

            return Color.FromArgb(r, g, b);
        }
        #endregion

        #region "Alpha Handling"
        /// <summary>
        /// Color is a struct, so this returns a new colour with the given alpha and leaves the
        /// caller's value untouched.
        /// </summary>
        public static Color UpdateAlpha(this System.Drawing.Color c, byte alpha)
        {
            return Color.FromArgb(alpha, c.R, c.G, c.B);
        }
        public static System.Windows.Media.Color UpdateAlpha(this System.Windows.Media.Color c, byte alpha)
        {
            return System.Windows.Media.Color.FromArgb(alpha, c.R, c.G, c.B);
        }
        #endregion

        /// <summary>
        /// Looks up a named application resource and falls back to black when it cannot be read as
        /// a solid brush.
        /// </summary>
        public static System.Drawing.Color GetProgramColor(string colour_name)
        {
            return GetProgramDrawingColor(colour_name, System.Drawing.Color.Black);
        }
        public static System.Drawing.Color GetProgramDrawingColor(string colour_name, System.Drawing.Color default_color)
        {
            // Converts the default to a WPF colour, reads the resource through
            // GetProgramMediaColor and converts the result back, so every colour lookup shares one
            // code path.
            return GetProgramMediaColor(colour_name, default_color.ConvertColour()).ConvertColour();
        }

        public static System.Windows.Media.Color GetProgramMediaColor(string colour_name)
        {
            return GetProgramMediaColor(colour_name, System.Windows.Media.Color.FromRgb(0, 0, 0));
        }
        public static System.Windows.Media.Color GetProgramMediaColor(string colour_name, System.Windows.Media.Color default_color)
        {
            // The null-conditional gives null when there is no current Application, and the
            // as-cast gives null when the resource is not a SolidColorBrush; either way the
            // default is returned.
            System.Windows.Media.SolidColorBrush brush = System.Windows.Application.Current?.Resources[colour_name] as System.Windows.Media.SolidColorBrush;
            if (brush == null)
            {
                return default_color;
            }
            return brush.Color;
        }

        /// <summary>
        /// Returns the application's own brush instance when it is found, and otherwise a new black
        /// brush on each call.
        /// </summary>
        public static System.Windows.Media.SolidColorBrush GetProgramColourBrush(string colour_name)
        {
            System.Windows.Media.SolidColorBrush brush = System.Windows.Application.Current?.Resources[colour_name] as System.Windows.Media.SolidColorBrush;
            if (brush == null)
            {
                return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 0, 0));
            }
            return brush;
        }
    }
}
