/*
 * Enumerations for material stiffness and strength models, elastic or plastic material type, range
 * of application, the measure used for unloading stiffness, solver solution type and convergence
 * tolerance type. Every member carries a DescriptionWithFileLabel attribute with a display text
 * and a label. Each member's integer value is set explicitly, so adding or reordering members does
 * not renumber the others. Some members also carry Browsable(false), a flag that component-model
 * consumers such as property grids read.
 */
using System.ComponentModel;
using LORRAVIA;

namespace CalraNix
{
    /// <summary>
    /// Values jump from 0 to 8; nothing is defined for 1 through 7.
    /// </summary>
    public enum MaterialStiffnessType
    {
        /// <summary>
        /// The member name and its label both keep the spelling "Linera", which differs from the
        /// display text.
        /// </summary>
        [DescriptionWithFileLabelAttribute("Linear Isotropic", "LineraIsotropic")] LineraIsotropic = 0,

        [DescriptionWithFileLabelAttribute("Transversely Isotropic",
            "TransverselyIsotropic")] TransverselyIsotropic = 8,

        [DescriptionWithFileLabelAttribute("Orthotropic", "Orthotropic")] Orthotropic = 9,
        [DescriptionWithFileLabelAttribute("Duncan-Chang Hyperbolic", "DuncanChangHyperbolic")] DuncanChangHyperbolic = 10,
        [DescriptionWithFileLabelAttribute("Non-linear Isotropic", "NonlinearIsotropic")] NonlinearIsotropic = 11,
        /// <summary>
        /// Here the label "CamClayIsotropic" differs from the member name; from this member down,
        /// every stiffness type is marked Browsable(false).
        /// </summary>
        [DescriptionWithFileLabelAttribute("CamClay Isotropic", "CamClayIsotropic"), Browsable(false)] CamClay = 12,
        [DescriptionWithFileLabelAttribute("Norsand", "Norsand"), Browsable(false)] Norsand = 13,
        [DescriptionWithFileLabelAttribute("Hardening Soil", "HardeningSoil"), Browsable(false)] HardeningSoil = 14,

        [DescriptionWithFileLabelAttribute("Hardening Soil With Small Strain",
            "HardeningSoilWithSmallStrain"), Browsable(false)] HardeningSoilWithSmallStrain = 15,

        [DescriptionWithFileLabelAttribute("Soft Soil", "SoftSoil"), Browsable(false)] SoftSoil = 16,
        [DescriptionWithFileLabelAttribute("Swelling Rock", "SwellingRock"), Browsable(false)] SwellingRock = 17,
        [DescriptionWithFileLabelAttribute("ChSoil", "ChSoil"), Browsable(false)] ChSoil = 18,
        [DescriptionWithFileLabelAttribute("CySoil Double Yield", "CySoilDoubleYield"), Browsable(false)] CySoilDoubleYield = 19
    }

    public enum MaterialStrengthType
    {
        /// <summary>
        /// The member is spelled MohrColoumb while its label is "MohrCoulomb".
        /// </summary>
        [DescriptionWithFileLabelAttribute("Mohr Coulomb", "MohrCoulomb")] MohrColoumb = 0,

        [DescriptionWithFileLabelAttribute("Hoek Brown", "HoekBrown")] HoekBrown = 1,
        /// <summary>
        /// The label "DruckerPragern" does not match the member name DruckerPrager.
        /// </summary>
        [DescriptionWithFileLabelAttribute("Drucker-Prager", "DruckerPragern")] DruckerPrager = 2,
        [DescriptionWithFileLabelAttribute("Generalized Hoek Brown", "GeneralizedHoekBrown")] GeneralizedHoekBrown = 3,

        /// <summary>
        /// CamClay is 4 here but 12 in MaterialStiffnessType, so casting between the two enums by
        /// integer does not keep the name.
        /// </summary>
        [DescriptionWithFileLabelAttribute("Cam-Clay", "CamClay")] CamClay = 4,
        [DescriptionWithFileLabelAttribute("Modified Cam-Clay", "ModifiedCamClay")] ModifiedCamClay = 5,
        [DescriptionWithFileLabelAttribute("Softening Hardening", "SofteningHardening")] SofteningHardening = 6,

        [DescriptionWithFileLabelAttribute("Barcelona Basic",
            "BarcelonaBasic"), Browsable(false)] BarcelonaBasic = 7,

        /// <summary>
        /// Norsand is 8 here and 13 in MaterialStiffnessType; the display text capitalises it
        /// differently from the label.
        /// </summary>
        [DescriptionWithFileLabelAttribute("NorSand", "Norsand")] Norsand = 8,
        [DescriptionWithFileLabelAttribute("Hardening Soil", "HardeningSoil"), Browsable(false)] HardeningSoil = 9,

        [DescriptionWithFileLabelAttribute("Hardening Soil Small Strain",
            "HardeningSoilSmallStrain"), Browsable(false)] HardeningSoilSmallStrain = 10,

        [DescriptionWithFileLabelAttribute("Soft Soil", "SoftSoil"), Browsable(false)] SoftSoil = 11,
        [DescriptionWithFileLabelAttribute("Soft Soil Creep", "SoftSoilCreep"), Browsable(false)] SoftSoilCreep = 12,

        [DescriptionWithFileLabelAttribute("Swelling Rock", "SwellingRock"), Browsable(false)] SwellingRock = 13,
        [DescriptionWithFileLabelAttribute("ChSoil", "ChSoil"), Browsable(false)] ChSoil = 14,
        [DescriptionWithFileLabelAttribute("CySoil", "CySoil"), Browsable(false)] CySoil = 15,
        [DescriptionWithFileLabelAttribute("Double Yield", "DoubleYield"), Browsable(false)] DoubleYield = 16,
        [DescriptionWithFileLabelAttribute("Power Curve", "PowerCurve")] PowerCurve = 17,
        [DescriptionWithFileLabelAttribute("Barton Bandis", "BartonBandis")] BartonBandis = 18,
        /// <summary>
        /// None is the highest strength value, 19, and is marked Browsable(false).
        /// </summary>
        [DescriptionWithFileLabelAttribute("None", "None"), Browsable(false)] None = 19
    }

    public enum MaterialTypes
    {
        [DescriptionWithFileLabelAttribute("Elastic", "Elastic")] Elastic = 0,
        [DescriptionWithFileLabelAttribute("Plastic", "Plastic")] Plastic = 1
    }

    public enum RangeApplication
    {
        [DescriptionWithFileLabelAttribute("General", "General")] General = 0,
        [DescriptionWithFileLabelAttribute("Tunnels", "Tunnels")] Tunnels = 1,
        [DescriptionWithFileLabelAttribute("Slopes", "Slopes")] Slopes = 2,
        [DescriptionWithFileLabelAttribute("Custom", "Custom")] Custom = 3,
        /// <summary>
        /// None is the last value, 4, and is marked Browsable(false).
        /// </summary>
        [DescriptionWithFileLabelAttribute("None", "None"), Browsable(false)] None = 4
    }

    public enum UnloadingStiffnessType
    {
        /// <summary>
        /// Labels here are the short member names, while the display text names the quantity.
        /// </summary>
        [DescriptionWithFileLabelAttribute("Mean Stress", "LU_p")] LU_p = 0,
        [DescriptionWithFileLabelAttribute("Deviatoric Stress", "LU_q")] LU_q = 1,
        [DescriptionWithFileLabelAttribute("Volumetric Strain", "LU_EpsV")] LU_EpsV = 2,
        [DescriptionWithFileLabelAttribute("Deviatoric Strain", "LU_Epqscan")] LU_Epqscan = 3
    }

    public enum eSolutionType
    {
        [DescriptionWithFileLabelAttribute("Initial Stiffness", "InitialType")] InitialType = 0,

        [DescriptionWithFileLabelAttribute("Tangential Stiffness",
            "TangentialType")] TangentialType = 1,

        /// <summary>
        /// ProjectSettingsModel uses this as its default solution type.
        /// </summary>
        [DescriptionWithFileLabelAttribute("Accelerated Initial Stiffness",
            "AcceleratedInitialStiffnessType")] AcceleratedInitialStiffnessType = 2
    }

    public enum eToleranceType
    {
        /// <summary>
        /// StressCalculation is the default that ProjectSettingsModel sets; Both uses the label
        /// "Both".
        /// </summary>
        [DescriptionWithFileLabelAttribute("Stress", "StressCalculation")] StressCalculation = 0,
        [DescriptionWithFileLabelAttribute("Strain", "StrainCalculation")] StrainCalculation = 1,
        [DescriptionWithFileLabelAttribute("Stress and Strain", "Both")] Both = 2
    }
}
