/*
 * Pairs a DevExpress chart marker model with a numbered marker kind and a black WPF shape that
 * previews it. A marker is built either from an existing PredefinedMarker2DModel or from an
 * eMarkerModel value, which the second constructor turns into a new model of the matching class.
 * MarkerModelNumber maps the stored model back to an eMarkerModel by type tests. Shape reads the
 * same model on every get and builds a new one-shape collection laid out on a small pixel grid.
 * Both properties follow any later assignment to MarkerModel.
 */
using DevExpress.Xpf.Charts;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DorraRa
{
    /// <summary>
    /// Class that holds marker information (mainly for exports/plots)
    /// </summary>
    public class CalraNixMarker
    {
        /// <summary>
        /// Make this enum number of the current given defined MarkerModel
        /// </summary>
        public enum eMarkerModel
        {
            /// <summary>
            /// Member order sets the integer values 0 to 9. The constructor switch and
            /// MarkerModelNumber each list every member. A member added here without a switch case
            /// falls to the default branch and yields a SimpleMarker2DModel.
            /// </summary>
            [LORRAVIA.DescriptionWithFileLabel("SimpleMarker2DModel", "SimpleMarker2DModel")]
            SimpleMarker2DModel,
            [LORRAVIA.DescriptionWithFileLabel("CrossMarker2DModel", "CrossMarker2DModel")]
            CrossMarker2DModel,
            [LORRAVIA.DescriptionWithFileLabel("PolygonMarker2DModel", "PolygonMarker2DModel")]
            PolygonMarker2DModel,
            [LORRAVIA.DescriptionWithFileLabel("RingMarker2DModel", "RingMarker2DModel")]
            RingMarker2DModel,
            [LORRAVIA.DescriptionWithFileLabel("SquareMarker2DModel", "SquareMarker2DModel")]
            SquareMarker2DModel,
            [LORRAVIA.DescriptionWithFileLabel("StarMarker2DModel", "StarMarker2DModel")]
            StarMarker2DModel,
            [LORRAVIA.DescriptionWithFileLabel("TriangleMarker2DModel", "TriangleMarker2DModel")]
            TriangleMarker2DModel,
            [LORRAVIA.DescriptionWithFileLabel("InvertedTriangleMarker2DModel", "InvertedTriangleMarker2DModel")]
            InvertedTriangleMarker2DModel,
            [LORRAVIA.DescriptionWithFileLabel("DiamondMarker2DModel", "DiamondMarker2DModel")]
            DiamondMarker2DModel,
            [LORRAVIA.DescriptionWithFileLabel("PentagonMarker2DModel", "PentagonMarker2DModel")]
            PentagonMarker2DModel,
        }
        /// <summary>
        /// Set this variables with the compatible MarkerModel given the PredefinedMarker that's passed as constructor parameter  
        /// </summary>
        public CalraNixMarker.eMarkerModel MarkerModelNumber 
        { get {
                // Circle and Simple both map to SimpleMarker2DModel because the enum has no circle
                // member. A marker built from a CircleMarker2DModel therefore reports Simple, and
                // rebuilt from that number it becomes a SimpleMarker2DModel. A null MarkerModel
                // fails every type test and also reports Simple, as does any model class not
                // listed. For each enum member, constructing from it and reading this back returns
                // the same member.
                if ((MarkerModel is SimpleMarker2DModel) || (MarkerModel is CircleMarker2DModel))
                    return CalraNixMarker.eMarkerModel.SimpleMarker2DModel;
                else if (MarkerModel is CrossMarker2DModel)
                    return CalraNixMarker.eMarkerModel.CrossMarker2DModel;
                else if (MarkerModel is PolygonMarker2DModel)
                    return CalraNixMarker.eMarkerModel.PolygonMarker2DModel;
                else if (MarkerModel is RingMarker2DModel)
                    return CalraNixMarker.eMarkerModel.RingMarker2DModel;
                else if (MarkerModel is SquareMarker2DModel)
                    return CalraNixMarker.eMarkerModel.SquareMarker2DModel;
                else if (MarkerModel is StarMarker2DModel)
                    return CalraNixMarker.eMarkerModel.StarMarker2DModel;
                else if (MarkerModel is TriangleMarker2DModel)
                    return CalraNixMarker.eMarkerModel.TriangleMarker2DModel;
                else if (MarkerModel is InvertedTriangleMarker2DModel)
                    return CalraNixMarker.eMarkerModel.InvertedTriangleMarker2DModel;
                else if (MarkerModel is DiamondMarker2DModel)
                    return CalraNixMarker.eMarkerModel.DiamondMarker2DModel;
                else if (MarkerModel is PentagonMarker2DModel)
                    return CalraNixMarker.eMarkerModel.PentagonMarker2DModel;
                else
                    return CalraNixMarker.eMarkerModel.SimpleMarker2DModel;
            }
        }
        /// <summary>
        /// Passed marker model
        /// </summary>
        public PredefinedMarker2DModel MarkerModel { get; set; }
        /// <summary>
        /// Holds the compatible markerModel Shape holding varibles to display the given in plot
        /// </summary>
        public ObservableCollection<Shape> Shape 
        { get {
                // Interval is the grid step in device-independent pixels that the ellipse, cross,
                // hexagon, ring, diamond and pentagon scale from; with 3, 5 * Interval gives a
                // 15-pixel marker. The square, star, triangles and fallback use literal
                // coordinates, so changing Interval leaves them unchanged. Every get creates new
                // Shape objects and a new collection, so two reads never share an element.
                int Interval = 3;
                // A null model yields a null collection, not an empty one.
                if (MarkerModel == null)
                    return null;
                else if ((MarkerModel is SimpleMarker2DModel)|| (MarkerModel is CircleMarker2DModel))
                {
                    // A solid black 15 by 15 circle. It is left-aligned, while every other branch
                    // centers its shape.
                    Ellipse TestEllipse = new Ellipse();
                    TestEllipse.Stroke = Brushes.Black;
                    TestEllipse.Fill = Brushes.Black;
                    TestEllipse.HorizontalAlignment = HorizontalAlignment.Left;
                    TestEllipse.VerticalAlignment = VerticalAlignment.Center;
                    TestEllipse.Width = 5 * Interval;
                    TestEllipse.Height = 5 * Interval;
                    return new ObservableCollection<Shape>() { TestEllipse };
                }
                else if (MarkerModel is CrossMarker2DModel)
                {
                    Polygon TestCross = new Polygon();
                    TestCross.Stroke = System.Windows.Media.Brushes.Black;
                    TestCross.Fill = System.Windows.Media.Brushes.Black;
                    // WPF centers the stroke on the outline, so a 2-pixel stroke draws about 1
                    // pixel beyond the listed vertices.
                    TestCross.StrokeThickness = 2;
                    TestCross.HorizontalAlignment = HorizontalAlignment.Center;
                    TestCross.VerticalAlignment = VerticalAlignment.Center;
                    int Xadjust = 2;
                    // With Interval 3 and Xadjust 2, the twelve vertices are (2,3), (5,6), (2,9),
                    // (5,12), (8,9), (11,12), (14,9), (11,6), (14,3), (11,0), (8,3), (5,0). They
                    // trace an X outline spanning x 2 to 14 and y 0 to 12. A WPF Polygon joins the
                    // last vertex back to the first.
                    PointCollection myPointCollection = new PointCollection();
                    myPointCollection.Add(new Point(Xadjust,Interval));
                    myPointCollection.Add(new Point(Interval +Xadjust,2*Interval));
                    myPointCollection.Add(new Point(Xadjust,3*Interval));
                    myPointCollection.Add(new Point(Interval + Xadjust,4*Interval));
                    myPointCollection.Add(new Point(2*Interval + Xadjust,3*Interval));
                    myPointCollection.Add(new Point(3*Interval + Xadjust,4*Interval));
                    myPointCollection.Add(new Point(4 * Interval + Xadjust, 3*Interval));
                    myPointCollection.Add(new Point(3 * Interval + Xadjust, 2 * Interval));
                    myPointCollection.Add(new Point(4 * Interval + Xadjust, Interval));
                    myPointCollection.Add(new Point(3 * Interval + Xadjust, 0));
                    myPointCollection.Add(new Point(2 * Interval + Xadjust, Interval));
                    myPointCollection.Add(new Point(Interval+Xadjust, 0));
                    TestCross.Points = myPointCollection;
                    return new ObservableCollection<Shape>() { TestCross };
                }
                else if (MarkerModel is PolygonMarker2DModel)
                {
                    Polygon TestPolygon = new Polygon();
                    TestPolygon.Stroke = System.Windows.Media.Brushes.Black;
                    TestPolygon.Fill = System.Windows.Media.Brushes.Black;
                    TestPolygon.StrokeThickness = 2;
                    TestPolygon.HorizontalAlignment = HorizontalAlignment.Center;
                    TestPolygon.VerticalAlignment = VerticalAlignment.Center;
                    // Xadjust -1 puts the hexagon's leftmost vertex at x 2, as with the cross and
                    // square. The vertices are (5,12), (11,12), (14,6), (11,0), (5,0), (2,6),
                    // spanning x 2 to 14 and y 0 to 12.
                    int Xadjust = -1;
                    PointCollection myPointCollection = new PointCollection();
                    myPointCollection.Add(new Point(2*Interval + Xadjust,4*Interval));
                    myPointCollection.Add(new Point(4*Interval + Xadjust,4*Interval));
                    myPointCollection.Add(new Point(5 * Interval + Xadjust,2 * Interval));
                    myPointCollection.Add(new Point(4 * Interval + Xadjust, 0));
                    myPointCollection.Add(new Point(2 * Interval + Xadjust, 0));
                    myPointCollection.Add(new Point(Interval + Xadjust, 2 * Interval));
                    TestPolygon.Points = myPointCollection;
                    return new ObservableCollection<Shape>() { TestPolygon as Shape };
                }
                else if (MarkerModel is RingMarker2DModel)
                {
                    Ellipse TestRing = new Ellipse();
                    TestRing.Stroke = Brushes.Black;
                    // A white fill inside a 4-pixel black stroke makes this a hollow ring rather
                    // than a solid disc.
                    TestRing.Fill = Brushes.White;
                    TestRing.StrokeThickness = 4;
                    TestRing.HorizontalAlignment = HorizontalAlignment.Center;
                    TestRing.VerticalAlignment = VerticalAlignment.Center;
                    // This is 15 by 15, the same size as the simple circle.
                    TestRing.Width = 5 * Interval;
                    TestRing.Height = 5 * Interval;
                    return new ObservableCollection<Shape>() { TestRing };
                }
                else if (MarkerModel is SquareMarker2DModel)
                {
                    Polygon TestSquare = new Polygon();
                    TestSquare.Stroke = System.Windows.Media.Brushes.Black;
                    TestSquare.Fill = System.Windows.Media.Brushes.Black;
                    TestSquare.StrokeThickness = 2;
                    TestSquare.HorizontalAlignment = HorizontalAlignment.Center;
                    TestSquare.VerticalAlignment = VerticalAlignment.Center;
                    int Xadjust = 2;
                    PointCollection myPointCollection = new PointCollection();
                    // The coordinates use the literal 12, not multiples of Interval. The corners
                    // are (2,12), (14,12), (14,0), (2,0), a 12-pixel square that equals 4 *
                    // Interval only while Interval is 3.
                    myPointCollection.Add(new Point(Xadjust,12));
                    myPointCollection.Add(new Point(12 + Xadjust, 12));
                    myPointCollection.Add(new Point(12 + Xadjust, 0));
                    myPointCollection.Add(new Point(Xadjust, 0));
                    TestSquare.Points = myPointCollection;
                    return new ObservableCollection<Shape>() { TestSquare as Shape };
                }
                else if (MarkerModel is StarMarker2DModel)
                {
                    Polygon TestStar = new Polygon();
                    TestStar.Stroke = System.Windows.Media.Brushes.Black;
                    TestStar.Fill = System.Windows.Media.Brushes.Black;
                    TestStar.StrokeThickness = 2;
                    TestStar.HorizontalAlignment = HorizontalAlignment.Center;
                    TestStar.VerticalAlignment = VerticalAlignment.Center;
                    int Xadjust = 2;
                    PointCollection myPointCollection = new PointCollection();
                    // The vertices evaluate to (2,5.5), (7,5), (8.5,0), (11,5), (16,5.5),
                    // (12.5,9), (14,14), (8.5,11.5), (4,14), (5.5,9). They alternate between outer
                    // tips and inner corners, making a five-pointed star with its top tip at x
                    // 8.5, spanning x 2 to 16 and y 0 to 14.
                    myPointCollection.Add(new Point(Xadjust, 5.5));
                    myPointCollection.Add(new Point(5 + Xadjust, 5));
                    myPointCollection.Add(new Point(1.5 * 5 - 1 + Xadjust, 0));
                    myPointCollection.Add(new Point(3 * 5 - 6 + Xadjust, 5));
                    myPointCollection.Add(new Point(4 * 5 - 6 + Xadjust, 5.5));
                    myPointCollection.Add(new Point(3 * 5 - 4.5 + Xadjust, 9));
                    myPointCollection.Add(new Point(12 + Xadjust, 14));
                    myPointCollection.Add(new Point(1.5 * 12 - 11.5 + Xadjust, 11.5));
                    myPointCollection.Add(new Point(2 + Xadjust, 14));
                    myPointCollection.Add(new Point(3.5 + Xadjust, 9));
                    TestStar.Points = myPointCollection;
                    return new ObservableCollection<Shape>() { TestStar as Shape };
                }
                else if (MarkerModel is TriangleMarker2DModel)
                {
                    Polygon TestTriangle = new Polygon();
                    TestTriangle.Stroke = System.Windows.Media.Brushes.Black;
                    TestTriangle.Fill = System.Windows.Media.Brushes.Black;
                    TestTriangle.StrokeThickness = 2;
                    TestTriangle.HorizontalAlignment = HorizontalAlignment.Center;
                    TestTriangle.VerticalAlignment = VerticalAlignment.Center;
                    int Xadjust = 2;
                    PointCollection myPointCollection = new PointCollection();
                    // A 13-wide base at y 13 with the apex at y 0; WPF y grows downward, so this
                    // one points up on screen.
                    myPointCollection.Add(new Point(Xadjust, 13));
                    myPointCollection.Add(new Point(13 + Xadjust, 13));
                    // The apex lands at x 8 while the base runs from 2 to 15, half a pixel left of
                    // the base's middle. The inverted triangle below uses the same offsets.
                    myPointCollection.Add(new Point(6 + Xadjust, 0));
                    TestTriangle.Points = myPointCollection;
                    return new ObservableCollection<Shape>() { TestTriangle as Shape };
                }
                else if (MarkerModel is InvertedTriangleMarker2DModel)
                {
                    Polygon TestInvertedTriangle = new Polygon();
                    TestInvertedTriangle.Stroke = System.Windows.Media.Brushes.Black;
                    TestInvertedTriangle.Fill = System.Windows.Media.Brushes.Black;
                    TestInvertedTriangle.StrokeThickness = 2;
                    TestInvertedTriangle.HorizontalAlignment = HorizontalAlignment.Center;
                    TestInvertedTriangle.VerticalAlignment = VerticalAlignment.Center;
                    int Xadjust = 2;
                    PointCollection myPointCollection = new PointCollection();
                    // The apex at y 13 sits below the base at y 0, so this one points down on
                    // screen.
                    myPointCollection.Add(new Point(6 + Xadjust, 13));
                    myPointCollection.Add(new Point(13 + Xadjust, 0));
                    myPointCollection.Add(new Point(Xadjust, 0));
                    TestInvertedTriangle.Points = myPointCollection;
                    return new ObservableCollection<Shape>() { TestInvertedTriangle as Shape };
                }
                else if (MarkerModel is DiamondMarker2DModel)
                {
                    Polygon TestDiamond = new Polygon();
                    TestDiamond.Stroke = System.Windows.Media.Brushes.Black;
                    TestDiamond.Fill = System.Windows.Media.Brushes.Black;
                    TestDiamond.StrokeThickness = 2;
                    TestDiamond.HorizontalAlignment = HorizontalAlignment.Center;
                    TestDiamond.VerticalAlignment = VerticalAlignment.Center;
                    int Xadjust = 2;
                    //5 and 2
                    PointCollection myPointCollection = new PointCollection();
                    // Interval * 5.0 / 2.0 is evaluated in double arithmetic as 15.0 / 2.0 = 7.5.
                    // The vertices are therefore (9.5,15), (17,7.5), (9.5,0), (2,7.5), a 15-pixel
                    // diamond centered at (9.5,7.5).
                    myPointCollection.Add(new Point(Interval * 5.0 / 2.0 + Xadjust, 2 * Interval * 5.0 / 2.0));
                    myPointCollection.Add(new Point(2 * Interval * 5.0 / 2.0 + Xadjust, Interval * 5.0 / 2.0));
                    myPointCollection.Add(new Point(Interval * 5.0 / 2.0 + Xadjust, 0));
                    myPointCollection.Add(new Point(0 + Xadjust, Interval * 5.0 / 2.0));
                    TestDiamond.Points = myPointCollection;
                    return new ObservableCollection<Shape>() { TestDiamond as Shape };
                }
                else if (MarkerModel is PentagonMarker2DModel)
                {
                    Polygon TestPentagon = new Polygon();
                    TestPentagon.Stroke = System.Windows.Media.Brushes.Black;
                    TestPentagon.Fill = System.Windows.Media.Brushes.Black;
                    TestPentagon.StrokeThickness = 2;
                    TestPentagon.HorizontalAlignment = HorizontalAlignment.Center;
                    TestPentagon.VerticalAlignment = VerticalAlignment.Center;
                    // Xadjust is a double here. With Interval * 2 = 6, the vertices are (8.5,0),
                    // (14.5,6), (14.5,12), (2.5,12), (2.5,6). This gives a house-shaped pentagon
                    // 12 wide and 12 tall, with its point at the top and its center at x 8.5.
                    double Xadjust = 2.5;
                    PointCollection myPointCollection = new PointCollection();
                    myPointCollection.Add(new Point(Interval * 2 + Xadjust, 0 ));
                    myPointCollection.Add(new Point(2 * Interval * 2 + Xadjust, Interval * 2));
                    myPointCollection.Add(new Point(2 * Interval * 2 + Xadjust, 2 * Interval * 2));
                    myPointCollection.Add(new Point(0 + Xadjust, 2 * Interval * 2));
                    myPointCollection.Add(new Point(0 + Xadjust, Interval * 2));
                    TestPentagon.Points = myPointCollection;
                    return new ObservableCollection<Shape>() { TestPentagon as Shape };
                }
                else
                {
                    // This branch covers model classes not tested above. Unlike every other
                    // branch, it fills blue and uses a literal 15 by 15 size. MarkerModelNumber
                    // reports these same models as Simple.
                    Ellipse TestOther = new Ellipse();
                    TestOther.Stroke = Brushes.Black;
                    TestOther.Fill = Brushes.Blue;
                    TestOther.HorizontalAlignment = HorizontalAlignment.Center;
                    TestOther.VerticalAlignment = VerticalAlignment.Center;
                    TestOther.Width = 15;
                    TestOther.Height = 15;
                    return new ObservableCollection<Shape>() { TestOther };
                }
            }
        }

        /// <summary>
        /// Set this variable with the compatible marker model number that is given corresponding to the RFCDataSourceMain Markermodel
        /// </summary>
        /// <param name="markerModel"></param>
        public CalraNixMarker(PredefinedMarker2DModel markerModel) {
            // Keeps the same model instance, null included, so later changes made to that model
            // object are seen through this marker.
            MarkerModel = markerModel; 
        }
        /// <summary>
        /// Set this variables with the compatible MarkerModel given the number that's passed as constructor parameter 
        /// </summary>
        /// <param name="markerModelNumber"></param>
        public CalraNixMarker(eMarkerModel markerModelNumber)
        { 
            // Each case creates a fresh DevExpress model of the matching class. The default branch
            // catches values outside the enum, such as an integer cast from a stored number, and
            // falls back to SimpleMarker2DModel.
            switch(markerModelNumber)
            {
                case eMarkerModel.CrossMarker2DModel:
                    MarkerModel = new CrossMarker2DModel();
                    break;
                case eMarkerModel.SimpleMarker2DModel:
                    MarkerModel = new SimpleMarker2DModel();
                    break;
                case eMarkerModel.PolygonMarker2DModel:
                    MarkerModel = new PolygonMarker2DModel();
                    break;
                case eMarkerModel.RingMarker2DModel:
                    MarkerModel = new RingMarker2DModel();
                    break;
                case eMarkerModel.SquareMarker2DModel:
                    MarkerModel = new SquareMarker2DModel();
                    break;
                case eMarkerModel.StarMarker2DModel:
                    MarkerModel = new StarMarker2DModel();
                    break;
                case eMarkerModel.TriangleMarker2DModel:
                    MarkerModel = new TriangleMarker2DModel();
                    break;
                case eMarkerModel.InvertedTriangleMarker2DModel:
                    MarkerModel = new InvertedTriangleMarker2DModel();
                    break;
                case eMarkerModel.DiamondMarker2DModel:
                    MarkerModel = new DiamondMarker2DModel();
                    break;
                case eMarkerModel.PentagonMarker2DModel:
                    MarkerModel = new PentagonMarker2DModel();
                    break;
                default:
                    MarkerModel = new SimpleMarker2DModel();
                    break;
            }
        } 
    }
}
