namespace LORRAVIA {
    /// <summary>
    /// Values take implicit ordinals from 0, so inserting a member in the middle renumbers every
    /// member after it and breaks any stored integers.
    /// </summary>
    public enum UnitType {
        /***\brief used for angles, ratios, proportions etc*/
        UNITLESS,

        /***\brief the unit wasn't found*/
        ERROR,

        /***\brief the unit is a unit of unit weight*/
        UNIT_WEIGHT,

        /***\brief the unit is a unit of pressure*/
        PRESSURE,

        /***\brief the unit is a unit of large length*/
        LENGTH,

        /***\brief the unit is a unit of small length*/
        VERY_SMALL_LENGTH,

        /***\brief the unit is a unit of weight*/
        FORCE,

        /***\brief the unit is a unit of large area*/
        AREA,

        /***\brief the unit is a unit of small area*/
        VERY_SMALL_AREA,

        /***\brief the unit is a unit of specific bond strength*/
        BOND_STRENGTH_FORCE_PER_LENGTH,

        /***\brief the unit is a unit of joint stiffness */
        JOINT_STIFFNESS_PRESSURE_PER_LENGTH,

        /***\brief the unit is a unit of moment of inertia (I) for beams*/
        MOMENT_OF_INERTIA,

        /***\brief the unit is a unit of speed/velocity*/
        LENGTH_PER_TIME,

        /***\brief the unit is a unit of flow rate*/
        VOLUME_PER_TIME,

        /***\brief the unit is a unit of mass*/
        MASS,


        /***\brief the unit is a unit of permeability*/
        PERMEABILITY,

        /***\brief the unit is a unit of stiffness*/
        STIFFNESS,

        /***\brief the unit is a unit of volume*/
        VOLUME,

        /***\brief the unit is a unit of angle*/
        ANGLE,

        /***\brief the unit is a unit of pressure per length*/
        PRESSURE_PER_LENGTH,

        /***\brief the unit is a unit of volume per volume*/
        VOLUME_PER_VOLUME,

        /***\brief the unit is a unit of inverse pressure*/
        INVERSE_PRESSURE,

        /***\brief the unit is a unit of weight (i.e. gravitational pull)*/
        WEIGHT
    };
}
