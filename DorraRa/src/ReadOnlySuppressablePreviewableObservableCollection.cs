using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
namespace DorraRa
{
    /// <summary>
    /// Read-only view that re-raises the source's preview events with itself as sender. It keeps
    /// its own suppression counter and snapshot, separate from the source's.
    /// </summary>
    public class ReadOnlySuppressablePreviewableObservableCollection<T> : ReadOnlyObservableCollection<T>
    {
        uint _suppressNotificationLevel = 0;
        T[] _preSuppressedCollection = null;

        public ReadOnlySuppressablePreviewableObservableCollection(SuppressablePreviewableObservableCollection<T> collection) : base(collection)
        {
            // The source holds a reference to this view through this handler for as long as the
            // source lives.
            collection.PreviewCollectionChanged += OnPreviewCollectionChanged;
        }

        public bool SuppressNotification { get { return 0 < _suppressNotificationLevel; } }
        public T[] PreSuppressedCollection { get { return _preSuppressedCollection; } }
        /// <summary>
        /// Suppressing here only holds back what this view raises; the source keeps raising its own
        /// events.
        /// </summary>
        public void beginSuppressedActions()
        {
            if (_suppressNotificationLevel == 0)
            {
                // Grab a snapshot of the contents of the collection before the suppressed actions start
                _preSuppressedCollection = this.ToArray();

                // Let listeners know the collection is about to be reset
                PreviewCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }

            // Keep track of each client making a suppression call
            _suppressNotificationLevel++;
        }

        public void endSuppressedActions()
        {
            // Clients making suppression calls have finished their work
            _suppressNotificationLevel--;

            // Once the last client finishes, the collection has finalized changes and can be re-enabled
            if (_suppressNotificationLevel == 0)
            {
                // The counter is already zero here, so the override passes this Reset on.
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

                // Throw away the snapshot of the collection, it is no longer needed
                _preSuppressedCollection = null;
            }
        }

        public event NotifyCollectionChangedEventHandler PreviewCollectionChanged;

        protected void OnPreviewCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Re-raised with this view as sender, not the source.
            if (!SuppressNotification) PreviewCollectionChanged?.Invoke(this, e);
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (!SuppressNotification) base.OnCollectionChanged(e);
        }
    }
}
