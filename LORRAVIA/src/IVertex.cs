/*
 * A point with three coordinates, each readable and writable.
 */
namespace LORRAVIA {
    public interface IVertex {
        double X { get; set; }
        double Y { get; set; }
        double Z { get; set; }
    }
}
