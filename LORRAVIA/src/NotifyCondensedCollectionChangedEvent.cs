/*
 * An event signature that passes the sender and condensed collection-change arguments.
 */
namespace LORRAVIA {
    public delegate void NotifyCondensedCollectionChangedEventHandler(object sender, CondensedCollectionChangedEventArgs args);
}
