// Stand-in for DevExpress.Xpf.Charts (not served): the 2D marker model types CalraNixMarker tells apart by type; no drawing.
namespace DevExpress.Xpf.Charts
{
    public abstract class PredefinedMarker2DModel { }

    public class SimpleMarker2DModel : PredefinedMarker2DModel { }
    public class CircleMarker2DModel : PredefinedMarker2DModel { }
    public class CrossMarker2DModel : PredefinedMarker2DModel { }
    public class PolygonMarker2DModel : PredefinedMarker2DModel { }
    public class RingMarker2DModel : PredefinedMarker2DModel { }
    public class SquareMarker2DModel : PredefinedMarker2DModel { }
    public class StarMarker2DModel : PredefinedMarker2DModel { }
    public class TriangleMarker2DModel : PredefinedMarker2DModel { }
    public class InvertedTriangleMarker2DModel : PredefinedMarker2DModel { }
    public class DiamondMarker2DModel : PredefinedMarker2DModel { }
    public class PentagonMarker2DModel : PredefinedMarker2DModel { }
}
