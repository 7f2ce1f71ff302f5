/*
 * Lists length units, from millimetres through feet; MM is 0.
 */
namespace LORRAVIA {
    public enum LengthUnit {
        MM,
        CM,
        M,
        IN,
        FT
    }
}
