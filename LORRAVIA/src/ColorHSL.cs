/*
 * Converts a WPF Color into hue, saturation and lightness, each from 0 to 1, and ignores alpha.
 */
using System;
using System.Windows.Media;
using LORRAVIAJson;

namespace LORRAVIA
{
  public class ColorHSL
  {
    public static ColorHSL FromColor(Color color)
    {
      var r = color.R / 255.0d;
      var g = color.G / 255.0d;
      var b = color.B / 255.0d;
      double saturation;
      double hue;

      var max = Math.Max(r, Math.Max(g, b));
      var min = Math.Min(r, Math.Min(g, b));

      var lightness = (max + min) / 2.0d;

      // Greys have equal channels, so hue and saturation are both 0.
      if (max == min)
      {
        hue = saturation = 0;
      }
      else
      {
        var delta = max - min;
        saturation = lightness > 0.5 ? delta / (2 - max - min) : delta / (max + min);
        if (max == r)
        {
          // Each sector gets an offset (0 when red is largest, 2 for green, 4 for blue), and the
          // sum is divided by 6; adding 6 when g < b keeps hue non-negative. Example: pure green
          // gives (0-0)/1+2 = 2, and 2/6 ≈ 0.333.
          hue = (g - b) / delta + (g < b ? 6 : 0);
        }
        else if (max == g)
        {
          hue = (b - r) / delta + 2;
        }
        else
        {
          hue = (r - g) / delta + 4;
        }
        hue /= 6;
      }

      return new ColorHSL(hue, saturation, lightness);
    }

    public ColorHSL(double hue, double saturation, double lightness)
    {
      Hue = hue;
      Saturation = saturation;
      Lightness = lightness;
    }

    public double Hue { get; set; }
    public double Saturation { get; set; }
    public double Lightness { get; set; }
  }
}
