/*
 * An ObservableCollection that hooks each item's PropertyChangedExtended and republishes both list
 * edits and item property edits through the single ListItemChanged delegate. Its own
 * CollectionChanged handler detaches removed items, makes this collection the container of added
 * items and subscribes to them, then forwards the original args. An item property change becomes a
 * Replace event for that item at its current index. ClearItems detaches the items itself before
 * the Reset.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace LORRAVIA
{

    public class ObservableIndexedItemCollection<T> : ObservableCollection<T>, IObservableIndexedItemCollection where T : ObservableIndexedItem, new()
    {
        /// <summary>
        /// A public delegate field rather than an event, so any code can invoke it or overwrite it.
        /// </summary>
        public ListIndexedItemChangedEvent ListItemChanged;
        protected bool _protected;

        public ObservableIndexedItemCollection() : base()
        {
            // Setup the default handler to manage this list's event system
            this.CollectionChanged += AfterCollectionChanged;
        }

        private void AfterCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            List<ObservableIndexedItem> old_items = null;
            // A Reset supplies no old items to detach; ClearItems has already done that.
            if (args.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Reset && args.OldItems != null)
            {
                old_items = args.OldItems.Cast<ObservableIndexedItem>().ToList();
            }

            List<ObservableIndexedItem> new_items = null;
            if (args.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
            {
                // After a Reset the sender holds whatever remains, which after Clear is nothing.
                new_items = (sender as System.Collections.IEnumerable).Cast<ObservableIndexedItem>().ToList();
            }
            else if (args.NewItems != null)
            {
                new_items = args.NewItems.Cast<ObservableIndexedItem>().ToList();
            }

            // Remove all event connections for the items being removed
            if (old_items != null)
            {
                foreach (ObservableIndexedItem item in old_items)
                {
                    item.PropertyChangedExtended -= OnItemChanged;
                }
            }

            // Add connection to all of the new items
            if (new_items != null)
            {
                foreach (ObservableIndexedItem item in new_items)
                {
                    // setContainer keeps an earlier container if the item already has one, but the
                    // handler is attached here regardless.
                    item.setContainer(this);
                    item.PropertyChangedExtended += this.OnItemChanged;
                }
            }

            // Broadcast the changes to any additional connections
            if (ListItemChanged != null)
            {
                ListItemChanged(this, args);
            }
        }

        protected override void ClearItems()
        {
            // A Reset carries no old items, so the current contents are released here first.
            foreach (T item in this)
            {
                item.PropertyChangedExtended -= OnItemChanged;
            }
            base.ClearItems();
        }

        private void OnItemChanged(object sender, PropertyChangedExtendedEventArgs args)
        {
            if (ListItemChanged != null)
            {
                // The same object serves as both the new and the old item, at its current index
                // (-1 if it is no longer in its container).
                NotifyCollectionChangedEventArgs newargs = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, sender, sender, (sender as ObservableIndexedItem).IndexOfItem);
                ListItemChanged(this, newargs);
            }
        }

        public bool IsProtected
        {
            get
            {
                return this._protected;
            }
            set
            {
                this._protected = value;
            }
        }
    }
}
