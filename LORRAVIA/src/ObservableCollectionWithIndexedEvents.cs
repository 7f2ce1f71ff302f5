/*
 * An ObservableCollection that relays its changes to registered IOnVertexChangedEvent listeners,
 * so several collections of indexed items can be kept in step. A caller changes it through
 * AddItemBySender, RemoveItemBySender, ReplaceItemBySender or ClearListBySender, naming the object
 * that caused the change. Each of these builds the event args, calls on_collection_changed (which
 * makes this collection the container of the new items and broadcasts), and only then edits the
 * list itself. broadcast skips the listener that is the sender, and the shared _protected flag
 * stops a broadcast from starting while one is running or while OnVerticesChanged applies a change
 * received from another collection.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections;

namespace LORRAVIA
{

    public class ObservableCollectionWithIndexedEvents<T> : ObservableCollection<T>, IObservableIndexedItemCollection, IOnVertexChangedEvent where T : ObservableIndexedItem, new()
    {
        /// <summary>
        /// Holds one delegate per registration, each bound to a listener's OnVerticesChanged; the
        /// delegate's Target identifies that listener.
        /// </summary>
        internal List<ListIndexedItemChangedEvent> indexed_item_changed_events = new List<ListIndexedItemChangedEvent>();
        /// <summary>
        /// The object reported as the origin of the change being broadcast; the BySender methods
        /// set it, and it is cleared after each broadcast.
        /// </summary>
        private Object _sender;
        /// <summary>
        /// While true, broadcast returns without notifying anyone; OnVerticesChanged shares it, and
        /// IsProtected exposes it.
        /// </summary>
        protected bool _protected;

        public ObservableCollectionWithIndexedEvents() : base()
        {
        }

        internal void on_collection_changed(object sender, NotifyCollectionChangedEventArgs args)
        {
            List<ObservableIndexedItem> new_items = null;
            if (args.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
            {
                // A Reset carries no items, so every element of the sender is treated as new.
                new_items = (sender as System.Collections.IEnumerable).Cast<ObservableIndexedItem>().ToList();
            }
            else if (args.NewItems != null)
            {
                new_items = args.NewItems.Cast<ObservableIndexedItem>().ToList();
            }

            // Add connection to all of the new items
            if (new_items != null)
            {
                foreach (ObservableIndexedItem item in new_items)
                {
                    item.setContainer(this);
                }
            }

            // With no explicit sender, the origin is worked out from the raw sender: an item
            // stands for its container, a listener stands for itself, and anything else leaves it
            // null, so every listener is notified.
            if (_sender == null)
            {
                if (sender is ObservableIndexedItem)
                {
                    _sender = (sender as ObservableIndexedItem)._container;
                }
                else if (sender is IOnVertexChangedEvent)
                {
                    _sender = sender;
                }
            }

            broadcast(_sender, args);

            // Cleared so that a later change made without an explicit sender does not inherit this
            // one.
            _sender = null;
        }

        public void AddListener(IOnVertexChangedEvent listener)
        {
            if (listener != null)
            {
                // Adding the same listener twice stores two delegates, so that listener is then
                // called twice per broadcast.
                indexed_item_changed_events.Add(new ListIndexedItemChangedEvent(listener.OnVerticesChanged));
            }
        }

        public void RemoveListener(IOnVertexChangedEvent listener)
        {
            // Delegate equality compares target and method, so a freshly built delegate for the
            // same listener matches the stored one; Remove takes out a single copy.
            if (listener != null && indexed_item_changed_events.Contains(new ListIndexedItemChangedEvent(listener.OnVerticesChanged)))
            {
                indexed_item_changed_events.Remove(new ListIndexedItemChangedEvent(listener.OnVerticesChanged));
            }
        }

        public void AddItemBySender( List<T> input, Object sender )
        {
            _sender = sender;

            if (input != null)
            {
                // The args cover the whole input and go out before any item is added, so listeners
                // hear of the change before this collection holds the items, and each item's
                // container is already set by then.
                System.Collections.Specialized.NotifyCollectionChangedEventArgs args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, input);
                on_collection_changed(_sender, args);
                foreach( T item in input)
                {
                    this.Add(item);
                }
            }

            _sender = null;
        }

        public void RemoveItemBySender(List<T> input, Object sender)
        {
            _sender = sender;

            if (input != null)
            {
                // Only items already present are removed in the loop below, while the broadcast
                // args still list the whole input.
                List<T> removeItems = input.Where(v => this.Contains(v)).ToList();

                System.Collections.Specialized.NotifyCollectionChangedEventArgs args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, input);
                on_collection_changed(_sender, args);
                foreach (T item in removeItems)
                {
                    this.Remove(item);
                }
            }

            _sender = null;
        }

        public void ReplaceItemBySender(List<T> input, Object sender)
        {
            _sender = sender;

            if (input != null)
            {
                List<T> oldItems = new List<T>();
                foreach(T item in input)
                {
                    // IndexOfItem is the item's position in its own container, or -1 if it has
                    // none or is not in it; only a position within this list's range yields an old
                    // item.
                    int i = item.IndexOfItem;               
                    if(i>=0 && i < this.Count)
                    {                      
                        oldItems.Add(this[i]);   
                    }
                }
                System.Collections.Specialized.NotifyCollectionChangedEventArgs args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, input, oldItems);
                
                on_collection_changed(_sender, args);
                // Example: with Count 5, an item reporting index 2 overwrites slot 2, while one
                // reporting -1 or 7 is appended.
                foreach( T item in input)
                {
                    int i = item.IndexOfItem;
                    if ( i>=0 && i < this.Count )
                    {
                        this[i] = item;
                    }
                    else
                    {
                        this.Add(item);
                    }                   
                }
            }

            _sender = null;
        }
                
        public void ClearListBySender(Object sender)
        {
            // On an empty list nothing is broadcast.
            if (this.Count > 0)
            {
                List<T> removeItemList = new List<T>();   
                // Collects the items from last to first and hands them on as a Remove made by the
                // given sender.
                for(int i=this.Count-1; i >= 0; i--)
                {
                    removeItemList.Add(this[i]);
                }
                RemoveItemBySender(removeItemList, sender);
            }
        }

        internal virtual void broadcast(Object sender, NotifyCollectionChangedEventArgs args)
        {
            if (!_protected)
            {
                // Set before the loop so that a listener reacting with a BySender call on this
                // collection cannot start a nested broadcast.
                _protected = true;
                foreach (ListIndexedItemChangedEvent changedEvent in indexed_item_changed_events)
                {
                    // ignore the event sender
                    IOnVertexChangedEvent changedEventSender = changedEvent.Target as IOnVertexChangedEvent;
                    IOnVertexChangedEvent senderEvent = sender as IOnVertexChangedEvent;
                    // The interfaces compare by reference, so only the listener object that is the
                    // sender is skipped; a null sender skips nobody.
                    if (changedEvent != null && changedEventSender != senderEvent) {
                        changedEvent(this, args);
                    }
                }

                _protected = false;
            }
        }

        /// <summary>
        /// Applies a change broadcast by another collection, with _protected raised so that any
        /// broadcast attempted meanwhile is skipped; it ends by setting _protected to false,
        /// whatever its value was on entry.
        /// </summary>
        public virtual void OnVerticesChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            this._protected = true;
            if (args != null)
            {
                switch (args.Action)
                {
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                        {
                            if (args.NewItems != null)
                            {
                                // Items are appended at the end, whatever index they had in the
                                // source.
                                foreach (T item in args.NewItems)
                                {
                                    this.Add(item);
                                }
                            }
                        }
                        break;

                    case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                        {
                            if (args.OldItems != null)
                            {
                                foreach (T item in args.OldItems)
                                {
                                    // The position comes from the item's own container, not from
                                    // this list; -1 means the item has no container or is absent
                                    // from it, and it is skipped.
                                    Int32 i = item.IndexOneBased - 1;
                                    if (i != -1)
                                    {
                                        this.RemoveAt(i);
                                    }
                                }
                            }
                        }
                        break;

                    case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                        {
                            if (args.NewItems != null)
                            {
                                for (Int32 i = 0; i < args.NewItems.Count; i++)
                                {
                                    T newItem = (T)args.NewItems[i];
                                    // Each new item must report an index inside this list's range,
                                    // because the indexer is used without a check.
                                    Int32 index = newItem.IndexOfItem;
                                    this[index] = newItem;
                                }
                            }
                        }
                        break;

                    case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                        {
                            // A Reset empties this list completely.
                            this.Clear();
                        }
                        break;
                }
            }
            this._protected = false;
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
