using System;
using System.Windows.Media;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace LORRAVIA
{
    // Based on sample shader code provided by Google.
    // However responsibilities of interpolate method are shifted such that
    // interpolate will return a colour rather than float4, 
    // this is to fit the structure of RFC code better.

    // The Turbo colour table values are read from the application resources.

    class TurboColourTable
    {
        private readonly List<Color> _colours = new List<Color>(); // Original form as a 1.0 maxed Vector4, works for us as Color.

        public TurboColourTable()
        {
            BuildColorsListFromDataString();
        }

        private void BuildColorsListFromDataString()
        {
            string colours = Properties.Resources.TurboColourValues;

            // Each ']' pairs with the latest unmatched '[', so only innermost bracket groups are
            // parsed. Index 0 is pushed without being checked, which assumes the text opens with
            // the outer '['; the last character is also skipped as the outer ']'.
            var stack = new Stack<int>();
            stack.Push(0);

            for (int i = 1; i < colours.Length - 1; ++i)
            {
                if (colours[i] == '[')
                {
                    stack.Push(i);
                }
                else if (colours[i] == ']')
                {
                    int start = stack.Peek();
                    string color_data = colours.Substring(start + 1, i - start - 1);
                    Color color = ColorDataStringToColour(color_data);
                    _colours.Add(color);
                    stack.Pop();
                }
            }
        }
        
        // e.g. "0.0,11.3,2.2" to Colour(0, 11, 2)
        private Color ColorDataStringToColour(string color_data)
        {
            // 0.0,11.3,2.2
            string[] color_values = color_data.Split(',');
            // Any group without exactly three comma-separated values throws, ending the turbo
            // table build.
            if (color_values == null || color_values.Length != 3)
            {
                throw new ArgumentException("Turbo colour data format is incorrect.");
            }

            return Color.FromRgb(ColorValueStringToByte(color_values[0]), ColorValueStringToByte(color_values[1]), ColorValueStringToByte(color_values[2]));
        }

        private static byte ColorValueStringToByte(string value)
        {
            // Using floats internal to colours, so
            return FloatToByte(float.Parse(value, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Expects a 0..1 channel value; truncation maps 0.5 to 127, and values above 1 overflow
        /// the byte cast.
        /// </summary>
        private static byte FloatToByte(float value)
        {
            return (byte)(value * 255.0F);
        }

        public bool PopulateSampleColours(ICollection<ContourRangeSample> samples)
        {
            // The last sample is reserved for the extra-range colour, as in the RGB and HSL paths.
            int numberOfSamples = samples.Count - 1; // We have one extra sample set for extras

            // start point Is the min colour we can use
            samples.ElementAt(0).SampleColour = _colours.First();

            // The loop stops before numberOfSamples - 1, which gets the last table colour below.
            for (int intervalIndex = 1; intervalIndex < numberOfSamples - 1; intervalIndex++)
            {
                samples.ElementAt(intervalIndex).SampleColour = GetColourByIntervalIndex(intervalIndex, numberOfSamples, out bool result);
                if (!result)
                {
                    return false; // failed. We just bail.
                }
            }

            // Final point is the max colour we can use
            samples.ElementAt(numberOfSamples - 1).SampleColour = _colours.Last(); //color will always be the max stop color
            samples.Last().SampleColour = ContourRange.EXTRA_RANGE_COLOUR; // Final sample is extra range colour
            return true;
        }

        public Color GetColourByIntervalIndex(int index, int all_intervals, out bool result)
        {
            result = false;

            // An out-of-range index or zero intervals reports failure and returns opaque red.
            if (index < 0 || index > all_intervals || all_intervals == 0)
            {
                return Color.FromScRgb(1.0F, 0.0F, 0.0F, 0.0F); // Red
            }

            result = true;
            // With 10 intervals, index 3 maps to 0.3 along the map.
            return Interpolate((float)index / (float)all_intervals);
        }

        // Original form from Google adapted to return a colour.
        // Interpolate between prepared colour table values.
        private Color Interpolate(float value)
        {
            // Indexing assumes 256 parsed colours; a shorter resource list would run past the end.
            value = Math.Max(0, Math.Min(1, value));
            int index = (int)(value * 255d);
            int index2 = Math.Min(255, index + 1);
            // Fraction between neighbouring entries; for value 0.5, index is 127, index2 128 and k
            // is 0.5.
            float k = value * 255.0F - index;
            // Color subtraction and Multiply act on every channel, alpha included, so the result
            // is index colour plus k times the gap to the next.
            Color color = Color.Multiply(_colours[index2] - _colours[index], k);
            return _colours[index] + color; // Strange overload in original means + is interpolation.
        }
    }
}
