/*
 * Returns the signed angle in degrees between direction y2 and the plane spanned by z1 and z2, as
 * 90 minus y2's angle to that plane's unit normal.
 */
using System;
using System.Windows.Media.Media3D;

namespace LORRAVIA
{
    public class ApparentDip
    {  // RFV002 -- for normal magnetics

        public static double GetApparentDip(Vector3D z1, Vector3D z2, Vector3D y2)

        {
            Vector3D z1z2 = Vector3D.CrossProduct(z1, z2);
            z1z2.Normalize();
            Vector3D vec = new Vector3D(y2.X, y2.Y, y2.Z);
            vec.Normalize();
            double theta = Vector3D.DotProduct(z1z2, vec);

            theta = Math.Acos(theta);

            theta = theta * 180.0 / Math.PI;  // Convert to degrees
            // Example: y2 along z1×z2 gives theta 0 and returns 90; y2 lying in the plane gives
            // theta 90 and returns 0; y2 opposite the normal returns -90.
            return 90.0 - theta;
        }
    }
}
