using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
namespace DorraRa
{
    /// <summary>
    /// Raises PreviewCollectionChanged before each change is made. Between nested begin and end
    /// calls it holds back CollectionChanged and PropertyChanged, then raises a single Reset when
    /// the outermost end call runs.
    /// </summary>
    public class SuppressablePreviewableObservableCollection<T> : ObservableCollection<T>, INotifyPreviewCollectionChanged, ISuppressableObject
    {
        /// <summary>
        /// Counts open begin calls; notifications are held back while this is above zero.
        /// </summary>
        uint _suppressNotificationLevel = 0;
        T[] _preSuppressedCollection = null;

        public bool SuppressNotification { get { return 0 < _suppressNotificationLevel; } }
        /// <summary>
        /// Contents as they were at the outermost begin call; null when no suppression is open.
        /// </summary>
        public T[] PreSuppressedCollection { get { return _preSuppressedCollection; } }
        public void beginSuppressedActions()
        {
            // Only the outermost call takes the snapshot and sends the preview, so nested calls
            // keep the first snapshot.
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

        /// <summary>
        /// Must follow a matching beginSuppressedActions call.
        /// </summary>
        public void endSuppressedActions()
        {
            // Clients making suppression calls have finished their work
            _suppressNotificationLevel--;

            // Once the last client finishes, the collection has finalized changes and can be re-enabled
            if (_suppressNotificationLevel == 0)
            {
                // The counter is already back at zero here, so the OnCollectionChanged override
                // lets this Reset through.
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

                // Throw away the snapshot of the collection, it is no longer needed
                _preSuppressedCollection = null;
            }
        }

        /// <summary>
        /// Implementation of INotifyPreviewCollectionChanged interface. Occurs before collection is changed or cleared, unlike NotifyCollectionChanged
        /// </summary>
        public event NotifyCollectionChangedEventHandler PreviewCollectionChanged;


        /// <summary>
        /// Overrides the ClearItems function to raise PreviewCollectionChanged before the collection is cleared.
        /// </summary>
        protected override void ClearItems()
        {
            // While suppressed, listeners already had one Reset preview from
            // beginSuppressedActions.
            if (!SuppressNotification) PreviewCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset)); 
            base.ClearItems();
        }

        protected override void InsertItem(int index, T item)
        {
            if (!SuppressNotification) PreviewCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
            base.InsertItem(index, item);
        }

        protected override void MoveItem(int oldIndex, int newIndex)
        {
            // The arguments are built before the base call, so this[oldIndex] is still the item
            // being moved.
            if (!SuppressNotification) PreviewCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, this[oldIndex], newIndex, oldIndex));
            base.MoveItem(oldIndex, newIndex);
        }

        protected override void RemoveItem(int index)
        {
            if (!SuppressNotification) PreviewCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, this[index], index));
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, T item)
        {
            // The arguments carry the new item and the old item, which is still at index until the
            // base call.
            if (!SuppressNotification) PreviewCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, item, this[index], index));
            base.SetItem(index, item);
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Changes made while suppressed are dropped, not queued; listeners see only the Reset
            // from the last end call.
            if (!SuppressNotification) base.OnCollectionChanged(e);
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Count and indexer notices are also dropped while suppressed.
            if (!SuppressNotification) base.OnPropertyChanged(e);
        }
    }
}
