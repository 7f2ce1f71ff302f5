/*
 * An event signature that passes only the sender when a collection is finalized.
 */
namespace LORRAVIA {
    public delegate void NotifyCollectionFinalized(object sender);
}
