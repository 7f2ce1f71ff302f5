using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace LORRAVIA
{
    /// <summary>
    /// A class representing suppress-able notifications to the frontend so that large 
    /// lists can be build, individually and in order, before getting a single re-draw. 
    /// This increases speed and avoids slowdowns when manipulating collections with the UI. 
    /// 
    /// This class is named ".*Previewable.*" to indicate that it includes a notification
    /// raised before a collection change is applied. Most commonly this pre-event is useful for clear calls.
    /// </summary>
    public class SuppressablePreviewableObservableCollection<T> : ObservableCollection<T>, INotifyPreviewCollectionChanged
    {
        /// <summary>
        /// This is a nesting depth. Every begin call must be matched by an end call, and
        /// notifications resume only when the depth returns to 0.
        /// </summary>
        private UInt32 _suppressNotificationLevel;
        public bool SuppressNotification { get { return _suppressNotificationLevel > 0; } }
        private T[] _preSuppressedCollection;
        public T[] PreSuppressedCollection { get { return _preSuppressedCollection; } }


        /// <summary>
        /// This call indicated that some large block suppressed single change actions will be posted
        /// to the collection. This free up the user's code to build the development agnostic of the 
        /// sync between UI and backend.
        /// </summary>
        public void beginSuppressedActions()
        {

            if (_suppressNotificationLevel == 0)
            {
                // The snapshot and the Reset preview happen only on the outermost begin. Nested
                // begin calls just increase the depth.
                this._preSuppressedCollection = this.ToArray();
                PreviewCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }

            _suppressNotificationLevel++;
        }

        /// <summary>
        /// Ending suppressed pipeline actions indicates that the collection re-draw should happen at 
        /// this point. All clients will need to update themselves to reflect the new collection.
        /// </summary>
        public void endSuppressedActions()
        {
            // If end is called without a matching begin, the unsigned counter wraps to its maximum
            // and notifications stay suppressed.
            _suppressNotificationLevel--;
            if (_suppressNotificationLevel == 0)
            {
                // A single Reset replaces all the changes made while suppressed, and listeners
                // must rebuild from the current contents.
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                _preSuppressedCollection = null;
            }
        }

        public event NotifyCollectionChangedEventHandler PreviewCollectionChanged;
        protected override void ClearItems()
        {
            if (!SuppressNotification)
            {
                PreviewCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }

            base.ClearItems();
        }

        protected override void InsertItem(int index, T item)
        {
            if (!SuppressNotification)
            {
                PreviewCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
            }

            base.InsertItem(index, item);
        }

        protected override void MoveItem(int oldIndex, int newIndex)
        {
            if (!SuppressNotification)
            {
                // The preview is raised before the move, so this[oldIndex] is still the item being
                // moved.
                PreviewCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, this[oldIndex], newIndex, oldIndex));
            }
            base.MoveItem(oldIndex, newIndex);
        }

        protected override void RemoveItem(int index)
        {
            if (!SuppressNotification)
            {
                PreviewCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, this[index], index));
            }
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, T item)
        {
            if (!SuppressNotification)
            {
                // The arguments carry the new item and the item it replaces, read before the
                // replacement.
                PreviewCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, item, this[index], index));
            }
            base.SetItem(index, item);
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Every change event, including the Reset from endSuppressedActions at depth 0, passes
            // through this check.
            if (!SuppressNotification)
            {
                base.OnCollectionChanged(e);
            }
        }
    }

    /// <summary>
    /// Read-only view with its own suppression depth, separate from the depth of the wrapped
    /// collection.
    /// </summary>
    public class ReadOnlySuppressablePreviewableObservableCollection<T> : ReadOnlyObservableCollection<T>
    {
        private UInt32 _suppressNotificationLevel;
        public bool SuppressNotification { get { return _suppressNotificationLevel > 0; } }
        private T[] _preSuppressedCollection;
        public T[] PreSuppressedCollection { get { return _preSuppressedCollection; } }


        public ReadOnlySuppressablePreviewableObservableCollection(SuppressablePreviewableObservableCollection<T> collection)
                                : base(collection)
        {
            // Subscribes to the source's preview event, so the source keeps a reference to this
            // view for as long as it lives.
            collection.PreviewCollectionChanged += OnPreviewCollectionChanged;
        }

        public void beginSuppressedActions()
        {
            if (_suppressNotificationLevel == 0)
            {
                this._preSuppressedCollection = this.ToArray();
                PreviewCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
            _suppressNotificationLevel++;
        }

        public void endSuppressedActions()
        {
            _suppressNotificationLevel--;
            if (_suppressNotificationLevel == 0)
            {
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                _preSuppressedCollection = null;
            }
        }

        public event NotifyCollectionChangedEventHandler PreviewCollectionChanged;

        protected void OnPreviewCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!SuppressNotification)
            {
                // Forwards the source's previews with this view as sender, unless this view is
                // itself suppressed.
                PreviewCollectionChanged?.Invoke(this, e);
            }
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (!SuppressNotification)
            {
                base.OnCollectionChanged(e);
            }
        }
    }
}
