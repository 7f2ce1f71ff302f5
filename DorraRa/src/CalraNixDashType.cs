/*
 * Wraps a WPF DashStyle so it can be chosen by the eDashType enum and shown as a small preview.
 * The enum constructor maps each value to a DashStyles member, and DashTypeNumber maps a style
 * back to the enum. Shape builds a fresh black line on each read, dashed to match DashType, for a
 * list or picker to draw. A null DashType stands for None throughout.
 */
using LORRAVIA;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DorraRa
{
    public class CalraNixDashType
    {
        /// <summary>
        /// None is the one value that maps to a null DashType rather than to a DashStyles member.
        /// </summary>
        public enum eDashType
        {
            [DescriptionWithFileLabel("Solid", "Solid")]
            Solid,
            [DescriptionWithFileLabel("Dash", "Dash")]
            Dash,
            [DescriptionWithFileLabel("DashDot", "DashDot")]
            DashDot,
            [DescriptionWithFileLabel("DashDotDot", "DashDotDot")]
            DashDotDot,
            [DescriptionWithFileLabel("Dot", "Dot")]
            Dot,
            [DescriptionWithFileLabel("None", "None")]
            None
        }
        /// <summary>
        /// Stores the style as given; DashTypeNumber and Shape recognise it only if it Equals one
        /// of the DashStyles members they test.
        /// </summary>
        public CalraNixDashType(DashStyle dashType)
        {
            DashType = dashType;
        }
        public CalraNixDashType(eDashType dashTypeNumber)
        {
            switch (dashTypeNumber)
            {
                case eDashType.Solid:
                    DashType = DashStyles.Solid;
                    break;
                case eDashType.Dash:
                    DashType = DashStyles.Dash;
                    break;
                case eDashType.DashDot:
                    DashType = DashStyles.DashDot;
                    break;
                case eDashType.DashDotDot:
                    DashType = DashStyles.DashDotDot;
                    break;
                case eDashType.Dot:
                    DashType = DashStyles.Dot;
                    break;
                case eDashType.None:
                    DashType = null;
                    break;
                // A value outside the enum, such as a cast integer, falls back to Solid.
                default:
                    DashType = DashStyles.Solid;
                    break;
            }
        }

        /// <summary>
        /// Tests DashType against DashStyles members in turn. Any non-null style that matches none
        /// of Solid, Dash, DashDot or Dot is reported as DashDotDot.
        /// </summary>
        public eDashType DashTypeNumber
        {
            get
            {
                if (DashType == null)
                    return eDashType.None;
                if (DashType.Equals(DashStyles.Solid))
                    return eDashType.Solid;
                if (DashType.Equals(DashStyles.Dash))
                    return eDashType.Dash;
                if (DashType.Equals(DashStyles.DashDot))
                    return eDashType.DashDot;
                if (DashType.Equals(DashStyles.Dot))
                    return eDashType.Dot;
                return eDashType.DashDotDot;
            }
        }
        public DashStyle DashType { get; set; }

        /// <summary>
        /// Each read returns a new one-line collection, so changing DashType only shows in a
        /// preview read after the change.
        /// </summary>
        public ObservableCollection<Shape> Shape
        {
            get
            {
                Line l = new Line();
                l.Stroke = Brushes.Black;
                l.X1 = 0;
                l.X2 = 35;
                l.Y1 = 9;
                l.Y2 = 9;
                l.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                l.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                l.StrokeThickness = 2;
                if (DashType == null)
                {
                    // A transparent stroke keeps the line's 35-unit width in layout while drawing
                    // nothing.
                    l.Stroke = Brushes.Transparent;
                    return new ObservableCollection<Shape>() { l };
                }
                if (DashType.Equals(DashStyles.Solid))
                {
                    return new ObservableCollection<Shape>() { l };
                }
                if (DashType.Equals(DashStyles.Dash))
                {
                    // WPF measures dash array entries in multiples of StrokeThickness, so at
                    // thickness 2 this draws 12-unit dashes with 2-unit gaps.
                    l.StrokeDashArray = new DoubleCollection() { 6, 1 };
                    return new ObservableCollection<Shape>() { l };
                }
                if (DashType.Equals(DashStyles.DashDot))
                {
                    l.StrokeDashArray = new DoubleCollection() { 4, 4, 1, 4 };
                    return new ObservableCollection<Shape>() { l };
                }
                if (DashType.Equals(DashStyles.Dot))
                {
                    l.StrokeDashArray = new DoubleCollection() { 1, 1 };
                    return new ObservableCollection<Shape>() { l };
                }
                // Reached for DashDotDot and for any style not matched above: a dash of 4, then
                // two dots of 1, each followed by a gap of 1.
                l.StrokeDashArray = new DoubleCollection() { 4, 1, 1, 1, 1, 1 };
                return new ObservableCollection<Shape>() { l };
            }
        }
    }
}
