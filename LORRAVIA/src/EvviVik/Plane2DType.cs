/*
 * Two plane choices, with XZ_PLANE as 0 and YZ_PLANE as 1.
 */
using LORRAVIA;

namespace EvviVik {
    public enum Plane2DType {
        [DescriptionWithFileLabel("XZ Plane", "XZ_PLANE")]
        XZ_PLANE,
        [DescriptionWithFileLabel("YZ Plane", "YZ_PLANE")]
        YZ_PLANE
    }
}
