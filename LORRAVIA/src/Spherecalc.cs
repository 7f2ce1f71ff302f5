using System;
using System.Windows;
using System.Collections.Generic;


namespace LORRAVIA
{
    /// <summary>
    /// Generates a triangulated unit sphere by recursively subdividing
    /// a tetrahedron, octahedron or icosahedron.
    /// </summary>
    public class Spherecalc
    {

        /* useful constants */
        const double sqrt_3 = 0.5773502692; /* 0.5773502692 (1/sqrt(3)) */
        /// <summary>
        /// 0.8506508084² + 0.5257311121² ≈ 0.7236 + 0.2764 = 1, so every icosahedron vertex built
        /// from these two lies on the unit sphere.
        /// </summary>
        const double tau = 0.8506508084; /* tau = cos(36) = 0.8506508084 */
        const double one = 0.5257311121; /* one = sin(36) = 0.5257311121 */

        /* Declare the three initial sphere shapes: tetrahedron, octahedron and icosahedron */
        sphere oct,tet,ico;
        bool clockwise;
        int recursion; /* determines the triangulation level of the sphere */
        /* index of shape to be created: 0-tetrahedron 1-octahedron 2-icosahedron */
        int shape;
        /// <summary>
        /// Computed coordinates of the sphere.
        /// </summary>
        public Tuple<double, double, double>[] outputVertices;
        /// <summary>
        /// Computed coordinates of the sphere in a triangle format with indices reference.
        /// </summary>
        public Tuple<int, int, int>[] outputIndexedTriangles;

        /// <summary>
        /// Normalizes a point.
        /// </summary>
        /// <param name="p">The point to be normalized.</param>
        private point Normalize(point p) {
	            point np = new point() {   x = p.x, 
                        y = p.y,
                        z = p.z };
	            double len;
	
	            // A zero-length input comes back as an unchanged copy rather than being divided by
	            // zero. The input point is never modified.
	            len = p.x * p.x + p.y * p.y + p.z * p.z;
	            if (len != 0) {
                    len = 1.0 / Math.Sqrt(len);
                    np.x *= len;
                    np.y *= len;
                    np.z *= len;
	            }
	            return np;
        }

        /// <summary>
        /// Computes the midpoint between two points.
        /// </summary>
        /// <param name="a">First point.</param>
        /// <param name="b">Second point.</param>
        private point Midpoint(point a,point b) {
	            // The chord midpoint lies inside the sphere, with length below 1. Callers
	            // normalize it to move it onto the surface.
	            point m = new point() {  x = (a.x + b.x) / 2.0,
                        y = (a.y + b.y) / 2.0,
                        z = (a.z + b.z) / 2.0 };
	            return m;
        }

        /// <summary>
        /// Flips a sphere.
        /// </summary>
        /// <param name="obj">The sphere to be flipped.</param>
        private void FlipObject(sphere obj) {
            int k;
            point t;

            // Swapping the first and third vertices reverses the winding. The triangles of the
            // stored base solid are edited in place, not copied, so the change stays in oct, tet
            // or ico after the call.
            for (k = 0; k < obj.npoly; k ++) {
                t = obj.poly[k].pt[0];
                obj.poly[k].pt[0] = obj.poly[k].pt[2];
                obj.poly[k].pt[2] = t;
            }
        }

        /// <summary>
        /// Merges vertices that match within 0.000001 on every axis and numbers them in first-seen
        /// order. Each triangle becomes three indices into outputVertices. The search is linear per
        /// vertex, so cost grows with the square of the vertex count.
        /// </summary>
        private void CollectVertices(sphere obj)
        {
            List<Tuple<double, double, double>> lstGeneratedPoints = new List<Tuple<double, double, double>>();
            List<Tuple<int, int, int>> lstIndexedPoints = new List<Tuple<int, int, int>>();

            foreach(var triangle in obj.poly)
            {
                List<int> index = new List<int>();

                foreach (var point in triangle.pt)
                {
                    bool isFound = false;
                    int i = 0;
                    int foundIndex = 0;

                    foreach (var vertice in lstGeneratedPoints)
                    {
                        // Midpoints on an edge shared by two triangles are created once per
                        // triangle as separate objects. Comparing by value folds them into one
                        // index.
                        if (PointsEqualEps(point.x, point.y, point.z, vertice.Item1, vertice.Item2, vertice.Item3, 0.000001d))
                        {
                            isFound = true;
                            foundIndex = i;
                            break;
                        }
                        else
                        {
                            i++;
                        }
                    }

                    if (!isFound)
                    {
                        lstGeneratedPoints.Add(Tuple.Create(point.x, point.y, point.z));
                        // When nothing matched, i has counted every stored point, so it equals the
                        // index the point was just given.
                        foundIndex = i;
                    }

                    index.Add(foundIndex);
                }

                lstIndexedPoints.Add(Tuple.Create(index[0], index[1], index[2]));
            }

            outputVertices = lstGeneratedPoints.ToArray();
            outputIndexedTriangles = lstIndexedPoints.ToArray();
        }

        /// <summary>
        /// Checks if two points are equal within a tolerance.
        /// </summary>
        /// <param name="eps">Permitted error.</param>
        private bool PointsEqualEps(
            double x1, double y1, double z1,  
            double x2, double y2, double z2,
            double eps )
        {
            double dx = x1 - x2;
	        double dy = y1 - y2;
	        double dz = z1 - z2;
	        dx = dx < 0 ? -dx : dx;
	        dy = dy < 0 ? -dy : dy ;
	        dz = dz < 0 ? -dz : dz;

            // This is a box test: each axis is checked separately and must be strictly below eps.
            // A point off by exactly eps on one axis counts as distinct.
            if (dx < eps && dy < eps && dz < eps)
                return true;

            return false;
        }

        /* Structure containing coordinates of a 3dimensional point */
        class point
        {
            public double x = 0;
            public double y = 0;
            public double z = 0;

            public point()
            {

            }

            public point(double x, double y, double z)
            {
                this.x = x;
                this.y = y;
                this.z = z;
            }
        }
        
        /* Data structure which defines a triangle */
        class triangle
        {
            public point[] pt = new point[3];             /* coordinates of polygon */
            public double area;              /* area of polygon */

            public triangle(point ver1,point ver2,point ver3,double area)
            {
                pt[0] = ver1;
                pt[1] = ver2;
                pt[2] = ver3;
                this.area = area;
            }
        }

        /* Data structure which defines a sphere */
        class sphere
        {
            public int npoly;                /* number of polygons defining the sphere */
            public triangle[] poly;              /* polygon structure */
        }

        /* <-----------------------octahedron------------------------> */

        /* This is a regular octahedron. The 8 triangular facets have 6 
        vertices and 12 edges. Each edge has length Math.Sqrt(2) and a radius of 1 with the
        origin at (0,0,0) */

        /* vertices of the octahedron */
        point XPLUS = new point() { x = 1, y = 0, z = 0 };
        point XMIN = new point() { x = -1, y = 0, z = 0 };
        point YPLUS = new point() { x = 0, y = 1, z = 0 };
        point YMIN = new point() { x = 0, y = -1, z = 0 };
        point ZPLUS = new point() { x = 0, y = 0, z = 1 };
        point ZMIN = new point() { x = 0, y = 0, z = -1 };

        /*<-------------------------icosahedron------------------------>*/
        /* This is a regular icosahedron. The 20 triangular facets 
        have 12 vertices and 30 edges. The icosahedron 
        can be inscribed in a sphere of radius 1.*/

        /* vertices used to generate tetrahedron */
        point PPP = new point() { x = sqrt_3, y = sqrt_3, z = sqrt_3 };
        /// <summary>
        /// Each coordinate is 1/√3, so the length is √(3 · 1/3) = 1.
        /// </summary>
        point MMP = new point() { x = -sqrt_3, y = -sqrt_3, z = sqrt_3 };
        point MPM = new point() { x = -sqrt_3, y = sqrt_3, z = -sqrt_3 };
        point PMM = new point() { x = sqrt_3, y = -sqrt_3, z = -sqrt_3 };

        /* vertices used to complete the icosahedron */
        point ZA = new point() { x = tau, y = one, z = 0.0 };
        point ZB = new point() { x = -tau, y = one, z = 0.0 };
        point ZC = new point() { x = -tau, y = -one, z = 0.0 };
        point ZD = new point() { x = tau, y = -one, z = 0.0 };


        point YA = new point() { x = one, y = 0.0, z = tau };
        point YB = new point() { x = one, y = 0.0, z = -tau };
        point YC = new point() { x = -one, y = 0.0, z = -tau };
        point YD = new point() { x = -one, y = 0.0, z = tau };


        point XA = new point() { x = 0.0, y = tau, z = one };
        point XB = new point() { x = 0.0, y = -tau, z = one };
        point XC = new point() { x = 0.0, y = -tau, z = -one };
        point XD = new point() { x = 0.0, y = tau, z = -one };

        /* the octahedron itself */
        triangle[] octahedron;
        /* the tetrahedron */
        triangle[] tetrahedron;
        /* the icosahedron */
        triangle[] icosahedron;

        /// <summary>
        /// Constructor.
        /// </summary>
        public Spherecalc()
        {
            octahedron = new triangle[8];

            /* XZY */
            octahedron[0] = new triangle(XPLUS, ZPLUS, YPLUS, 0);
            octahedron[1] = new triangle(YPLUS, ZPLUS, XMIN, 0);
            octahedron[2] = new triangle(XMIN, ZPLUS, YMIN, 0);
            octahedron[3] = new triangle(YMIN, ZPLUS, XPLUS, 0);
            octahedron[4] = new triangle(XPLUS, YPLUS, ZMIN, 0);
            octahedron[5] = new triangle(YPLUS, XMIN, ZMIN, 0);
            octahedron[6] = new triangle(XMIN, YMIN, ZMIN, 0);
            octahedron[7] = new triangle(YMIN, XPLUS, ZMIN, 0);

            oct = new sphere()
            {
                npoly = octahedron.Length,
                poly = octahedron
            };

            tetrahedron = new triangle[4];
            tetrahedron[0] = new triangle(PPP, MMP, MPM, 0);
            tetrahedron[1] = new triangle(PPP, PMM, MMP, 0);
            tetrahedron[2] = new triangle(MPM, MMP, PMM, 0);
            tetrahedron[3] = new triangle(PMM, PPP, MPM, 0);

            tet = new sphere()
            {
                npoly = tetrahedron.Length,
                poly = tetrahedron
            };

            icosahedron = new triangle[20];
            icosahedron[0] = new triangle(YA, XA, YD, 0);
            icosahedron[1] = new triangle(YA, YD, XB, 0);
            icosahedron[2] = new triangle(YB, YC, XD, 0);
            icosahedron[3] = new triangle(YB, XC, YC, 0);
            icosahedron[4] = new triangle(ZA, YA, ZD, 0);
            icosahedron[5] = new triangle(ZA, ZD, YB, 0);
            icosahedron[6] = new triangle(ZC, YD, ZB, 0);
            icosahedron[7] = new triangle(ZC, ZB, YC, 0);
            icosahedron[8] = new triangle(XA, ZA, XD, 0);
            icosahedron[9] = new triangle(XA, XD, ZB, 0);
            icosahedron[10] = new triangle(XB, XC, ZD, 0);
            icosahedron[11] = new triangle(XB, ZC, XC, 0);
            icosahedron[12] = new triangle(XA, YA, ZA, 0);
            icosahedron[13] = new triangle(XD, ZA, YB, 0);
            icosahedron[14] = new triangle(YA, XB, ZD, 0);
            icosahedron[15] = new triangle(YB, ZD, XC, 0);
            icosahedron[16] = new triangle(YD, XA, ZB, 0);
            icosahedron[17] = new triangle(YC, ZB, XD, 0);
            icosahedron[18] = new triangle(YD, ZC, XB, 0);
            icosahedron[19] = new triangle(YC, XC, ZC, 0);

            ico = new sphere()
            {
                npoly = icosahedron.Length,
                poly = icosahedron
            };

            /* default parameters */
            clockwise = false;
            // The defaults give the flip, three subdivision passes and the octahedron.
            recursion = 4;
            shape = 1; /* octahedron */
        }

        /// <summary>
        /// Sets parameter values.
        /// </summary>
        public void SetFunction(bool clockwise, int l, int s)
        {
            this.clockwise = clockwise;
            // A recursion below 2 means no subdivision.
            recursion = l;
            shape = s;
        }

        /// <summary>
        /// Generates a sphere.
        /// </summary>
        public void GenerateSphere()
        {
            sphere obj = oct;
            int l = 4;
            bool k;
            int i;
            sphere world;

            // The base solid is flipped when clockwise is false, which is the default.
            k = !clockwise;
            l = recursion;

            // Any shape other than 0, 1 or 2 keeps the octahedron.
            if (shape == 0)
                obj = tet;
            else if (shape == 1)
                obj = oct;
            else if (shape == 2)
                obj = ico;

            sphere baseObj = obj;
            if (k)
                FlipObject(obj); /* flips the direction of the normals for opengl */

            // Runs recursion − 1 times. Each pass multiplies the triangle count by 4. Example: the
            // octahedron at recursion 4 gives 8 · 4³ = 512 triangles and 512/2 + 2 = 258 distinct
            // vertices.
            for (i = 1; i < l; i++)
            {
                world = new sphere();

                world.npoly = obj.npoly * 4; /*new structure of sphere return first as world*/
                world.poly = new triangle[world.npoly]; /* allocate new sphere*/

                int j;
                triangle t;
                point m0, m1, m2;

                for (j = 0; j < obj.npoly; j++)
                {
                    t = obj.poly[j];
                    // m0 is on edge 0–2, m1 on edge 0–1 and m2 on edge 1–2. Every child below
                    // lists its corners in the parent's rotational order, so the winding set by
                    // the flip carries into all levels.
                    m0 = Normalize(Midpoint(t.pt[0], t.pt[2]));
                    m1 = Normalize(Midpoint(t.pt[0], t.pt[1]));
                    m2 = Normalize(Midpoint(t.pt[1], t.pt[2]));

                    world.poly[j * 4] = new triangle(t.pt[0], m1, m0, 0);

                    world.poly[j * 4 + 1] = new triangle(m1, t.pt[1], m2, 0);

                    world.poly[j * 4 + 2] = new triangle(m0, m1, m2, 0); ;

                    world.poly[j * 4 + 3] = new triangle(m0, m2, t.pt[2], 0);
                }
                // The base solid's array is not replaced; its corner points are reused by
                // reference in the new triangles.
                obj = world;
            }

            CollectVertices(obj);
            if (k)
                FlipObject(baseObj); /* restores the stored base solid's original winding */
        }
    }
}
