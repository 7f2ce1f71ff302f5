using System.Collections.Specialized;
using System.ComponentModel;

namespace System.Collections.ObjectModel
{
    // Provides a cache for common PropertyChangedEventArgs and NotifyCollectionChangedEventArgs instances.
    internal static class EventArgsCache
    {
        /// <summary>
        /// Arguments used with PropertyChanged for the Count property
        /// </summary>
        internal static readonly PropertyChangedEventArgs CountPropertyChanged = new PropertyChangedEventArgs("Count");

        /// <summary>
        /// Arguments used with PropertyChanged for the IndexerName property
        /// </summary>
        internal static readonly PropertyChangedEventArgs IndexerPropertyChanged = new PropertyChangedEventArgs("Item[]");

        /// <summary>
        /// Arguments used with CollectionChanged when the collection is completely reset
        /// </summary>
        internal static readonly NotifyCollectionChangedEventArgs ResetCollectionChanged = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
    }
}
