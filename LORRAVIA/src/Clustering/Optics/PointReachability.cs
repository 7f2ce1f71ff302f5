/*
 * An immutable pair of a point id and its reachability value, both fixed by the constructor.
 */
namespace Clustering.Optics {
    public struct PointReachability {
        public readonly uint PointId;
        public readonly double Reachability;

        public PointReachability(uint pointId, double reachability) {
            PointId = pointId;
            Reachability = reachability;
        }
    }
}
