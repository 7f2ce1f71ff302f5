/*
 * Enumerations naming the kinds of physical quantity shown with units, and specific pressure,
 * length and mass units.
 */
using System.Windows;
using System.Xml.Serialization;

namespace DorraRa
{
    public enum UnitType
    {
        /// <summary>
        /// Later members number upward from 1 in order, so inserting one shifts every following
        /// value; ERROR (1) is TextBlockWithUnit's default TextUnitType.
        /// </summary>
        UNITLESS = 0,
        ERROR,
        UNIT_WEIGHT,
        PRESSURE,
        LENGTH,
        VERY_SMALL_LENGTH,
        FORCE,
        AREA,
        VERY_SMALL_AREA,
        BOND_STRENGTH_FORCE_PER_LENGTH,
        JOINT_STIFFNESS_PRESSURE_PER_LENGTH,
        MOMENT_OF_INERTIA,
        LENGTH_PER_TIME,
        VOLUME_PER_TIME,
        MASS,
        PERMEABILITY,
        STIFFNESS,
        VOLUME,
        ANGLE,
        PRESSURE_PER_LENGTH,
        VOLUME_PER_VOLUME,
        INVERSE_PRESSURE,
    }

    public enum ePressureUnits
    {
        eKiloPascal, ePascals
    }

    public enum eUnitConversionType
    {
        eFirst = 0, eSecond = 1, eThird = 2
    }

    public enum LengthUnit
    {
        MM, CM, M, IN, FT
    }

    public enum MassUnit
    {
        KG, TON, POUND, KPOUND
    }
}
