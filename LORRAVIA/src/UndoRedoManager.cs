using System.Collections.Specialized;

namespace LORRAVIA {
    /// <summary>
    /// Turns a standard collection-change event into an UndoableAction; the delegate below handles
    /// the same event with no result.
    /// </summary>
    public delegate UndoableAction ListChangedEventActionGenerator(object sender, NotifyCollectionChangedEventArgs args);
    public delegate void ListIndexedItemChangedEvent(object sender, NotifyCollectionChangedEventArgs args);
}
