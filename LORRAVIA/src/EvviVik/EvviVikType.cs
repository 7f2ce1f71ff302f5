/*
 * Lists the EvviVik method choices, each tagged with a display string and a short label. Auto is 0
 * and HybridAuto is 1, and the rest count on implicitly, so ThinPlateSpline is 2 and LocalMQ is
 * 12.
 */
using LORRAVIA;

namespace EvviVik {
    public enum EvviVikType {
        [DescriptionWithFileLabel("Auto-selection", "Auto")]
        Auto = 0,
        /// <summary>
        /// The label "Hybrid" differs from the member name, as "HardyMultiQuadratic" does below.
        /// Code that maps labels back to members must use the attribute, not the enum name.
        /// </summary>
        [DescriptionWithFileLabel("Hybrid", "Hybrid")]
        HybridAuto = 1,
        [DescriptionWithFileLabel("Thin-Plate Spline", "ThinPlateSpline")]
        ThinPlateSpline,
        /// <summary>
        /// Inserting a member above the last one renumbers every later member, which breaks any
        /// stored integer values.
        /// </summary>
        [DescriptionWithFileLabel("Hardy's Multi-Quadratic", "HardyMultiQuadratic")]
        HardysMultiQuadratic,
        [DescriptionWithFileLabel("Kriging", "Kriging")]
        Kriging,
        [DescriptionWithFileLabel("Inverse Distance", "InverseDistance")]
        InverseDistance,
        [DescriptionWithFileLabel("Modified Chugh", "ModifiedChugh")]
        ModifiedChugh,
        [DescriptionWithFileLabel("RBF Gaussian", "Gaussian")]
        RBFGaussian,
        [DescriptionWithFileLabel("Hybrid Gaussian", "HybridGaussian")]
        HybridGaussian,
        [DescriptionWithFileLabel("Hybrid Thin-Plate Spline", "HybridTPS")]
        HybridTPS,
        [DescriptionWithFileLabel("Hybrid Kriging", "HybridKriging")]
        HybridKriging,
        [DescriptionWithFileLabel("Local Thin-Plate Spline", "LocalThinPlateSpline")]
        LocalTPS,
        [DescriptionWithFileLabel("Local Multi-Quadratic", "LocalMQ")]
        LocalMQ
    }
}
