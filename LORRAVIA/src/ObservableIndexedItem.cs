/*
 * Base for items that know the collection holding them and can report their zero-based and
 * one-based positions in it. The first setContainer call fixes the container, and IndexOfItem
 * searches it on every read. After ConfigListener subscribes the item to its container's
 * CollectionChanged, an addition or removal at or before the item raises a change on IndexOneBased
 * with old and new values, so a bound row number can refresh.
 */
using System;

namespace LORRAVIA
{
    public abstract class ObservableIndexedItem : PropertyChangedRaiser, ICloneable
    {
        internal IObservableIndexedItemCollection _container = null;

        internal void setContainer(IObservableIndexedItemCollection cont) {
            // The first container wins; later calls, such as when the item is placed in another
            // collection, are ignored.
            if(_container == null) {
                _container = cont;
            }
        }

        public void ConfigListener()
        {
            // Needs a container to be set already, and subscribes once more on every call.
            _container.CollectionChanged += OnContainerCollectionChanged;
        }

        public void OnContainerCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            switch (args.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    // Item added
                    {
                        Int32 oldone = IndexOfItem;
                        // Runs after the change, so IndexOfItem already gives the new position.
                        // Example: an item at index 2 (row 3) with an insert at 0 is now at index
                        // 3, so it raises row 3 to row 4.
                        if (args.NewStartingIndex <= oldone)
                        {
                            this.RaisePropertyChanged("IndexOneBased", oldone, oldone + 1);
                        }
                    }
                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    // Item removed
                    {
                        Int32 newone = IndexOfItem;
                        // Example: an item at index 4 (row 5) with index 1 removed is now at index
                        // 3, so it raises row 5 to row 4. The removed item itself reports -1 and
                        // raises nothing.
                        if (args.OldStartingIndex <= newone)
                        {
                            this.RaisePropertyChanged("IndexOneBased", newone + 2, newone + 1);
                        }
                    }
                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    // Item replaced
                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                    // Item moved
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    // List cleared
                default:
                    break;
            }
        }

        public int IndexOneBased
        {
            get { return IndexOfItem + 1; }
        }

        public int IndexOfItem {
            get
            {
                int index = -1;
                // Returns -1 when there is no container or the container no longer holds this
                // item.
                if (_container != null && _container.Contains(this))
                {
                    index = _container.IndexOf(this);
                }
                return index;
            }
        }

        public object Clone()
        {
            // A shallow copy, so the clone keeps the same _container reference.
            return MemberwiseClone();
        }
    }
}
