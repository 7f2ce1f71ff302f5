/*
 * Helpers for showing colours and enums in WPF. ColorExtension turns a WPF colour into an RGB
 * float array and adjusts brightness. It changes saturation by converting to ColorHSL and back
 * through FromHSL and HueToRGB. The IValueConverter classes map bound enum values to booleans,
 * visibility or display strings and back. They read DescriptionAttribute, BrowsableAttribute and
 * DescriptionWithFileLabelAttribute from the enum's fields by reflection. EnumViewConverter offers
 * the same lookups as static methods for building lists and resolving descriptions or file labels.
 * MediaToDrawingColorConverter moves colours between the System.Drawing and WPF colour types.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Colors = System.Windows.Media.Colors;

namespace LORRAVIA
{
    public static class ColorExtension
    {
        public static float[] ToOpenGLColor(this Color _color)
        {
            // ScA is the alpha as a float, 1 when opaque. The colour channels therefore come out
            // premultiplied by alpha, while the fourth entry is fixed at 1. Dividing by 256 maps
            // 255 to about 0.996 at full opacity.
            float scale = _color.ScA;

            float red = scale * _color.R / 256.0f;
            float green = scale * _color.G / 256.0f;
            float blue = scale * _color.B / 256.0f;

            return new float[] { red, green, blue, 1f };
        }

        // https://stackoverflow.com/questions/359612/how-to-change-rgb-color-to-hsv?answertab=votes#tab-top

        public static ColorHSL ToHSL(this Color color) => ColorHSL.FromColor(color);

        /// <summary>
        /// A negative factor scales each channel toward 0, so -0.25 keeps 75%. A positive factor
        /// moves each channel that share of the way toward 255, so 0.5 turns 100 into 177.5,
        /// truncated to 177. Alpha is kept.
        /// </summary>
        public static System.Windows.Media.Color ChangeColorBrightness(System.Windows.Media.Color color, float correctionFactor)
        {
            float red = (float)color.R;
            float green = (float)color.G;
            float blue = (float)color.B;

            if (correctionFactor < 0)
            {
                correctionFactor = 1 + correctionFactor;
                red *= correctionFactor;
                green *= correctionFactor;
                blue *= correctionFactor;
            }
            else
            {
                red = (255 - red) * correctionFactor + red;
                green = (255 - green) * correctionFactor + green;
                blue = (255 - blue) * correctionFactor + blue;
            }

            return System.Windows.Media.Color.FromArgb(color.A, (byte)red, (byte)green, (byte)blue);
        }

        /// <summary>
        /// Sets the HSL saturation rather than lowering it, clamped to 0–1; 0 yields a grey of the
        /// same lightness. The result is rebuilt by FromHSL, so its alpha is 255 whatever the input
        /// alpha was.
        /// </summary>
        public static Color Desaturate(this System.Windows.Media.Color color, double saturation)
        {
            ColorHSL hslColor = ToHSL(color);
            hslColor.Saturation = Math.Min(1, Math.Max(0, saturation));
            Color result = new Color();
            FromHSL(ref result, hslColor);
            return result;
        }

        /// <summary>
        /// Expects hue, saturation and lightness as 0–1 fractions, and offsets hue by a third of a
        /// turn per channel. With saturation 0, every channel equals the lightness. Example: H 0, S
        /// 1, L 0.5 gives q = 1 and p = 0, hence red 255, green 0, blue 0. The existing alpha is
        /// replaced with 255.
        /// </summary>
        public static void FromHSL(this ref System.Windows.Media.Color color, ColorHSL hsl)
        {
            double red, green, blue;
            if (hsl.Saturation == 0.0)
            {
                red = hsl.Lightness;
                green = hsl.Lightness;
                blue = hsl.Lightness;
            }
            else
            {
                var q = hsl.Lightness < 0.5 ? hsl.Lightness * (1 + hsl.Saturation) : hsl.Lightness + hsl.Saturation - hsl.Lightness * hsl.Saturation;
                var p = 2.0 * hsl.Lightness - q;
                red = HueToRGB(p, q, hsl.Hue + 1.0 / 3);
                green = HueToRGB(p, q, hsl.Hue);
                blue = HueToRGB(p, q, hsl.Hue - 1.0 / 3);
            }
            // Channels are scaled by 256 and capped at 255, so a full 1.0 gives 255.
            color.R = (byte)Math.Min(255, 256 * red);
            color.G = (byte)Math.Min(255, 256 * green);
            color.B = (byte)Math.Min(255, 256 * blue);
            color.A = 255;
        }

        /// <summary>
        /// Wraps t into 0–1, then traces one channel around the hue circle. The value rises from p
        /// to q over the first sixth and stays at q up to one half. It falls back to p by two
        /// thirds and stays at p after that.
        /// </summary>
        private static double HueToRGB(double p, double q, double t)
        {
            if (t < 0)
            {
                t += 1;
            }

            if (t > 1)
            {
                t -= 1;
            }

            if (t < 1.0 / 6)
            {
                return p + (q - p) * 6 * t;
            }

            if (t < 1.0 / 2)
            {
                return q;
            }

            if (t < 2.0 / 3)
            {
                return p + (q - p) * (2.0 / 3 - t) * 6;
            }

            return p;
        }
    }



    /// <summary>
    /// For binding radio buttons to an enum: parameter names the member that a button stands for.
    /// </summary>
    public class EnumBooleanConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Returns true when the bound value equals the member named by parameter. A missing or
        /// non-string parameter gives UnsetValue, as does a value with no defined member, such as a
        /// combined flag. Enum.Parse throws for a name the enum lacks.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string parameterString = parameter as string;
            if (parameterString == null)
            {
                return DependencyProperty.UnsetValue;
            }

            if (!Enum.IsDefined(value.GetType(), value))
            {
                return DependencyProperty.UnsetValue;
            }

            object paramvalue = Enum.Parse(value.GetType(), parameterString);
            return paramvalue.Equals(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string parameterString = parameter as string;
            // An unchecked button returns UnsetValue, so clearing one button does not write its
            // member back; only the checked button sets the source.
            if (parameterString == null || value.Equals(false))
                return DependencyProperty.UnsetValue;
            return Enum.Parse(targetType, parameterString);
        }

        #endregion
    }
    public class EnumToggleButtonConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string parameterString = parameter as string;
            if (parameterString == null)
                return DependencyProperty.UnsetValue;

            if (!Enum.IsDefined(value.GetType(), value))
                return DependencyProperty.UnsetValue;

            object paramvalue = Enum.Parse(value.GetType(), parameterString);
            return paramvalue.Equals(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unlike EnumBooleanConverter, unchecking is not filtered: the parameter's member is
            // returned whether the toggle was turned on or off.
            string parameterString = parameter as string;
            if (parameterString == null)
                return DependencyProperty.UnsetValue;
            return Enum.Parse(targetType, parameterString);
        }

        #endregion
    }

    public class EnumStringConverter : IValueConverter
    {
        /// <summary>
        /// Shows the member's DescriptionAttribute text if it has one, otherwise its name; null
        /// shows as an empty string. Both methods are virtual, so a subclass can change the
        /// mapping.
        /// </summary>
        public virtual object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return "";
            }

            var attributes = (DescriptionAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes != null && attributes.Length > 0)
            {
                return attributes[0].Description;
            }
            else
            {
                return value.ToString();
            }
        }

        /// <summary>
        /// Walks the public fields of targetType, matching value against a member's description
        /// when it has one and otherwise against its name. A member that has a description cannot
        /// be matched by its name. No match throws ArgumentException.
        /// </summary>
        public virtual object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            foreach (var field in targetType.GetFields())
            {
                var attribute = Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) as DescriptionAttribute;

                if (attribute != null)
                {
                    if (attribute.Description.Equals(value))
                    {
                        return field.GetValue(null);
                    }
                }
                else
                {
                    if (field.Name.Equals(value))
                    {
                        return field.GetValue(null);
                    }
                }
            }

            throw new ArgumentException("Not found.", "description");
        }
    }

    public class EnumViewConverter
    {
        public static Array GetDisplayValues(Type enumeration)
        {
            return GetDisplayValues(enumeration, 0);
        }

        public static Array GetDisplayValues(Type enumeration, int skipBottom)
        {
            return GetDisplayValues(enumeration, skipBottom, 0);
        }

        /// <summary>
        /// Takes values in the order Enum.GetValues returns them, leaving out skipTop from the
        /// start and skipBottom from the end; with five values and both set to 1, indices 1 to 3
        /// remain. Members marked Browsable(false) are dropped. Each remaining member is added as
        /// its description if it has one, else as the enum value itself, so the array can mix
        /// strings and enum values.
        /// </summary>
        public static Array GetDisplayValues(Type enumeration, int skipBottom, int skipTop)
        {
            Array allValues = Enum.GetValues(enumeration);
            System.Collections.ArrayList visibleValues = new System.Collections.ArrayList();

            for (int i = skipTop; i < allValues.Length - skipBottom; i++)
            {
                Enum ev = (Enum)allValues.GetValue(i);
                var fieldInfo = enumeration.GetField(ev.ToString());

                if (null != fieldInfo)
                {
                    var attribute = fieldInfo.GetCustomAttributes(typeof(BrowsableAttribute), true) as BrowsableAttribute[];

                    if (attribute.Length == 0 || attribute[0].Browsable)
                    {
                        var descAttribute = fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), true) as DescriptionAttribute[];

                        if (descAttribute.Length != 0)
                        {
                            visibleValues.Add(descAttribute[0].Description);
                        }
                        else
                        {
                            visibleValues.Add(ev);
                        }
                    }
                }
            }

            return visibleValues.ToArray();
        }
        /// <summary>
        /// Same filtering and mapping as above, applied to the given values in their given order;
        /// each item must be an enum value.
        /// </summary>
        public static Array GetDisplayValues(Type enumeration, System.Collections.IEnumerable enumValues)
        {
            System.Collections.ArrayList visibleValues = new System.Collections.ArrayList();

            foreach (var item in enumValues)
            {
                var ev = (Enum)item;
                var fieldInfo = enumeration.GetField(ev.ToString());


                if (null != fieldInfo)
                {
                    var attribute = fieldInfo.GetCustomAttributes(typeof(BrowsableAttribute), true) as BrowsableAttribute[];

                    if (attribute.Length == 0 || attribute[0].Browsable)
                    {
                        var descAttribute = fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), true) as DescriptionAttribute[];

                        if (descAttribute.Length != 0)
                        {
                            visibleValues.Add(descAttribute[0].Description);
                        }
                        else
                        {
                            visibleValues.Add(ev);
                        }
                    }
                }
            }

            return visibleValues.ToArray();
        }

        /// <summary>
        /// Matches descriptor against DescriptionAttribute texts, ignoring case under the current
        /// culture. Members without a description never match. No match, or an empty enum, gives
        /// null.
        /// </summary>
        public static Enum GetEnumValue(Type enumeration, string descriptor)
        {
            Array allValues = Enum.GetValues(enumeration);
            if (allValues.Length == 0)
            {
                return null;
            }

            Enum foundEnum = null;

            foreach (Enum ev in allValues)
            {
                var fieldInfo = enumeration.GetField(ev.ToString());

                if (null != fieldInfo)
                {
                    var descAttribute = fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), true) as DescriptionAttribute[];
                    if (descAttribute.Length != 0 && descAttribute[0].Description.Equals(descriptor,StringComparison.CurrentCultureIgnoreCase))
                    {
                        foundEnum = ev;
                        break;
                    }
                }
            }

            return foundEnum;
        }
        /// <summary>
        /// Works in three steps. A numeric label returns the member with that value. Otherwise the
        /// label is compared exactly with each DescriptionWithFileLabelAttribute FileLabel. If
        /// neither finds a member, the first value from Enum.GetValues is returned. A numeric label
        /// with no member of that value falls through to the label search. Only an empty enum gives
        /// null.
        /// </summary>
        public static Enum GetEnumValueFromFileLabel(Type enumeration, string file_label)
        {
            Array allValues = Enum.GetValues(enumeration);
            if (allValues.Length == 0)
            {
                return null;
            }

            int value;

            if (int.TryParse(file_label, out value))
            {
                foreach (Enum ev in allValues)
                {
                    if (value == Convert.ToInt32(ev))
                    {
                        return ev;
                    }
                }
            }

            Enum foundEnum = null;

            foreach (Enum ev in allValues)
            {
                var fieldInfo = enumeration.GetField(ev.ToString());

                if (null != fieldInfo)
                {
                    var descAttribute = fieldInfo.GetCustomAttributes(typeof(DescriptionWithFileLabelAttribute), true) as DescriptionWithFileLabelAttribute[];
                    if (descAttribute.Length != 0 && descAttribute[0].FileLabel == file_label)
                    {
                        foundEnum = ev;
                        break;
                    }
                }
            }

            if (foundEnum == null)
            {
                foundEnum = (Enum)allValues.GetValue(0);
            }

            return foundEnum;
        }


        /// <summary>
        /// A value with no single named member, such as an undefined number or combined flags, has
        /// no matching field and gives the fixed text "Unknown error.". Otherwise the result is the
        /// description, or the name when there is none.
        /// </summary>
        public static string GetEnumDescription(Enum value)
        {
            System.Reflection.FieldInfo fi = value.GetType().GetField(value.ToString());

            if (fi == null)
            {
                return "Unknown error.";
            }

            var attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (attributes != null && attributes.Length > 0)
            {
                return attributes[0].Description;
            }

            return value.ToString();
        }
        /// <summary>
        /// Gives the file label of the member, or its name when it has no
        /// DescriptionWithFileLabelAttribute.
        /// </summary>
        public static string GetEnumFileLabel(Enum value)
        {
            var attributes = (DescriptionWithFileLabelAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionWithFileLabelAttribute), false);

            if (attributes != null && attributes.Length > 0)
            {
                return attributes[0].FileLabel;
            }

            return value.ToString();
        }


    }

    public class EnumVisibilityConverter: IValueConverter
    {


        /// <summary>
        /// Equals is called on the bound value, and for an enum it also compares type. A string
        /// parameter therefore never equals an enum value, so the parameter must have the bound
        /// value's own type.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value.Equals(parameter) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The binding is one-way: the source is never updated.
            return Binding.DoNothing;
        }
    }

    public class MediaToDrawingColorConverter : IValueConverter
    {

        /// <summary>
        /// Turns a WPF colour into a System.Drawing colour, keeping all four channels; null passes
        /// through.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            var c=(Color)value;

            return System.Drawing.Color.FromArgb(c.A, c.R, c.G, c.B);
        }

        /// <summary>
        /// Turns a System.Drawing colour into a WPF colour; null passes through.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            var c = (System.Drawing.Color)value;

            return Color.FromArgb(c.A, c.R, c.G, c.B);

        }
    }

}
