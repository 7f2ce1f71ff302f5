/*
 * An event signature that passes the sender and non-indexed collection-change arguments.
 */
namespace LORRAVIA {
    public delegate void NotifyNonIndexedCollectionChangedEventHandler(object sender, NotifyNonIndexedCollectionChangedEventArgs e);
}
