/*
 * Two plain holders that pair a 2D or 3D coordinate with one double value, CommonVal; each
 * constructor copies its arguments in order into public fields, which stay mutable afterwards.
 */
namespace EvviVik
{
    public class InterpolationPoint2DData
    {
        public double X;
        public double Y;

        public double CommonVal;

        public InterpolationPoint2DData(double x, double y, double value)
        {
            this.X = x;
            this.Y = y;
            this.CommonVal = value;
        }
    }

    public class InterpolationPoint3DData
    {
        public double X;
        public double Y;
        public double Z;
        public double CommonVal;

        public InterpolationPoint3DData(double x, double y, double z, double value)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
            this.CommonVal = value;
        }
    }
}
