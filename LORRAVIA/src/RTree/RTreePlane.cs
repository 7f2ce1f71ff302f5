/*
 * Tests whether a 3D axis-aligned box touches or crosses the plane x·X + y·Y + z·Z + w = 0, by
 * evaluating that expression only at the two box corners where it is smallest and largest.
 */
using System;

namespace LORRAVIA.RTree
{
    public class RTreePlane
    {
        private readonly double x;
        private readonly double y;
        private readonly double z;
        private readonly double w;

        public RTreePlane(double x, double y, double z, double w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        internal bool intersects(Rectangle r)
        {
            double x0;
            double y0;
            double z0;
            double x1;
            double y1;
            double z1;

            // Per axis, the (x0, y0, z0) corner takes the bound that minimises the expression and
            // (x1, y1, z1) the one that maximises it; a zero coefficient picks max but contributes
            // nothing.
            if (Math.Sign(this.x) > 0)
            {
                x0 = r.min[0];
                x1 = r.max[0];
            }

            else
            {
                x0 = r.max[0];
                x1 = r.min[0];
            }

            if (Math.Sign(this.y) > 0)
            {
                y0 = r.min[1];
                y1 = r.max[1];
            }

            else
            {
                y0 = r.max[1];
                y1 = r.min[1];
            }

            if (Math.Sign(this.z) > 0)
            {
                z0 = r.min[2];
                z1 = r.max[2];
            }

            else
            {
                z0 = r.max[2];
                z1 = r.min[2];
            }

            // The box intersects only if the smallest value is not positive and the largest is not
            // negative; for plane (1,0,0,-5) and box X in [4,6], this gives -1 and 1, so true.
            return (this.x * x0 + this.y * y0 + this.z * z0 + this.w > 0) ? false : (this.x * x1 + this.y * y1 + this.z * z1 + this.w >= 0);
        }
    }
}
