using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace LORRAVIA
{
    /// <summary>
    /// An extension of a hashset that logs changes and can inform us when it has completed a round of changes.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class FinalizableHashSet<T> : HashSet<T>, IFinalizableCollection, INotifyCollectionChanged
    {
        /// <summary>
        /// This hides nothing from HashSet, which has no such event. It fires only from the Add,
        /// Remove and Clear methods declared here.
        /// </summary>
        public event NotifyCollectionFinalized CollectionFinalized;
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Notify all listeners to this HashSet that it has stopped being edited.
        /// </summary>
        public void FinalizeCollection()
        {
            CollectionFinalized?.Invoke(this);
        }

        #region Public Extended Functions
        /// <summary>
        /// Adds the range of items to the collection
        /// </summary>
        /// <param name="items"></param>
        public void AddRange(IEnumerable<T> items)
        {
            foreach (var item in items)
                Add(item);
        }

        public void RemoveRange(IEnumerable<T> items)
        {
            foreach (var item in items)
                Remove(item);
        }

        #endregion

        #region Public Hiding Functions
        /// <summary>
        /// Because this is 'new', callers that use Clear through HashSet get the unnotified base
        /// Clear.
        /// </summary>
        public new void Clear()
        {
            if (Count == 0)
                return;

            base.Clear();
            NotifyCollectionChange(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
        #endregion

        #region Public Showing and Notification Functions

        /// <summary>
        /// 'new'-style hiding: calls made through a HashSet&lt;T&gt; or ISet&lt;T&gt; reference go
        /// to the base Add and raise no event.
        /// </summary>
        public bool Add(T item)
        {
            if (base.Add(item)) {
                // Only actual insertions notify; adding a duplicate returns false and stays
                // silent.
                NotifyCollectionChange(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
                return true;
            }

            return false;
        }

        public bool Remove(T item)
        {
            if (base.Remove(item)) {
                NotifyCollectionChange(new NotifyCollectionChangedEventArgs (NotifyCollectionChangedAction.Remove, item));
                return true;
            }

            return false;
        }
        #endregion

        #region Inform when Collection has been changed
        /// <summary>
        /// Notify collection has been changed
        /// </summary>
        /// <param name="e"></param>
        protected void NotifyCollectionChange(NotifyCollectionChangedEventArgs args)
        {
            if (args != null)
                CollectionChanged?.Invoke(this, args);
        }
        #endregion
    }


    /// <summary>
    /// An extension of an ObservableCollection that will inform you when the collection has been finalized
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class FinalizableObservableCollection<T> : ObservableCollection<T>, IFinalizableCollection, INotifyPreviewCollectionChanged
    {
        public event NotifyCollectionFinalized CollectionFinalized;

        /// <summary>
        /// Notify all listeners to this ObservableCollection that it has stopped being edited.
        /// </summary>
        public void FinalizeCollection()
        {
            CollectionFinalized?.Invoke(this);
        }

        #region Extended Support for ranges and replacement
        /// <summary>
        /// Adds the range of items to the collection
        /// </summary>
        /// <param name="items"></param>
        public void AddRange(IEnumerable<T> items)
        {
            // Every item goes through InsertItem, so every item gets its own preview and
            // CollectionChanged.
            foreach (var item in items)
                base.Add(item);
        }

        public void RemoveRange(IEnumerable<T> items)
        {
            foreach (var item in items)
                base.Remove(item);
        }

        public void RemoveRange(int start, int count)
        {
            for (int loop = start; loop < start + count; ++loop)
                this.RemoveAt(start);
        }

        protected override void ClearItems()
        {
            // This Reset is previewed while the items are still present, so listeners can read
            // what is about to go.
            NotifyPreviewChange(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

            base.ClearItems();
        }

        protected override void InsertItem(int index, T item)
        {
            NotifyPreviewChange(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));

            base.InsertItem(index, item);
        }

        protected override void MoveItem(int oldIndex, int newIndex)
        {
            NotifyCollectionChangedEventArgs args = null;

            // Preview args are built only for an index inside the list.
            if (Count > oldIndex)
                args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, this[oldIndex], newIndex, oldIndex);

            NotifyPreviewChange(args);
            base.MoveItem(oldIndex, newIndex);
        }

        protected override void RemoveItem(int index)
        {
            NotifyCollectionChangedEventArgs args = null;

            if (Count > index)
                args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, this[index], index);

            NotifyPreviewChange(args);
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, T item)
        {
            NotifyCollectionChangedEventArgs args = null;

            if (Count > index)
                args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, item, this[index], index);

            NotifyPreviewChange(args);
            base.SetItem(index, item);
        }
        #endregion

        #region Notify collection has been changed

        public event NotifyCollectionChangedEventHandler PreviewCollectionChanged;

        /// <summary>
        /// Notify collection has been changed
        /// In the case of a Reset... e.args are null
        /// </summary>
        /// <param name="e"></param>
        protected void NotifyPreviewChange(NotifyCollectionChangedEventArgs args)
        {
            if(args != null)
                PreviewCollectionChanged?.Invoke(this, args);
        }

        #endregion
    }

    /// <summary>
    /// A read-only wrapper of a FinalizableObservableCollection that forwards its preview and finalized notifications
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ReadOnlyFinalizableObservableCollection<T> : ReadOnlyObservableCollection<T>, IFinalizableCollection, INotifyPreviewCollectionChanged
    {
        public event NotifyCollectionFinalized CollectionFinalized;
        public event NotifyCollectionChangedEventHandler PreviewCollectionChanged;

        public ReadOnlyFinalizableObservableCollection(FinalizableObservableCollection<T> baseCollection) : base(baseCollection)
        {
            baseCollection.PreviewCollectionChanged += new NotifyCollectionChangedEventHandler(BasePreviewCollectionChanged);
            baseCollection.CollectionFinalized += new NotifyCollectionFinalized(BaseCollectionFinalized);
        }

        private void BasePreviewCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            PreviewCollectionChanged?.Invoke(this, args);
        }

        private void BaseCollectionFinalized(object sender)
        {
            CollectionFinalized?.Invoke(this);
        }
    }
}
