using System.Collections;
using System.Collections.Specialized;

namespace LORRAVIA
{
    /// <summary>
    /// A position in a collection that has no indexes (e.g. a node of an ObservableLinkedList).
    /// </summary>
    public interface INonIndexedCollectionIteratorProvider
    {
    }

    /// <summary>
    /// A collection of ObservableIndexedItem that its items watch to know their own index.
    /// </summary>
    public interface IObservableIndexedItemCollection : IList, INotifyCollectionChanged
    {
    }
}
