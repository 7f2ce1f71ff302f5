/*
 * A linked-list-backed observable collection whose items are addressed by iterator providers
 * holding LinkedListNode references instead of indexes. Each changing method first calls the
 * matching protected hook from ObservableNonIndexedCollection. It then changes the underlying
 * LinkedList and raises CollectionChanged with non-indexed arguments. Move and Set only swap or
 * overwrite node values, so neither unlinks a node.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace LORRAVIA
{
    public class ObservableLinkedList<T> : ObservableNonIndexedCollection<T> where T : INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the items in order. Count, Contains, CopyTo and enumeration all read from this
        /// list directly.
        /// </summary>
        protected LinkedList<T> _underlyingList = null;

        public ObservableLinkedList()
        {
            _underlyingList = new LinkedList<T>();
        }

        public ObservableLinkedList(IEnumerable<T> collection)
        {
            _underlyingList = new LinkedList<T>(collection);
        }

        // will only use the AddItem and ClearItems etc. in the overloaded methods and let them be overridden if needed.
        public override void Add(T item)
        {
            // The hook runs before the list changes, so an override sees the collection without
            // the new item.
            AddItem(item);
            // Appends at the end. The Add event carries no index or location.
            _underlyingList.AddLast(item);
            CollectionChanged?.Invoke(this, new NotifyNonIndexedCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
        }

        public override void Clear()
        {
            ClearItems();
            _underlyingList.Clear();
            // Raises Reset after the list is empty, with no item list.
            CollectionChanged?.Invoke(this, new NotifyNonIndexedCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        // simple version just removes the first occurance of the item. If we already have the iterator object, we should use the other remove method.
        public override bool Remove(T item)
        {
            RemoveItem(item);
            // LinkedList.Remove(T) removes only the first equal item and returns false when none
            // is found.
            bool returnValue = _underlyingList.Remove(item);
            CollectionChanged?.Invoke(this, new NotifyNonIndexedCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item));
            return returnValue;
        }

        // the remove most likely to be used because we can store the iterator in the element and get back quickly.
        public bool Remove(IObservableLinkedListIteratorProvider<T> iteratorProvider)
        {
            RemoveItem(iteratorProvider.Iterator.Value);

            bool returnValue = true;
            try
            {
                // Removing by node avoids a search. LinkedList throws when the node is null or
                // belongs to another list, and that case is reported here as a false result.
                _underlyingList.Remove(iteratorProvider.Iterator);
            }
            catch(Exception e)
            {
                returnValue = false;
            }

            // A removed node keeps its Value, so the event can still report the item.
            CollectionChanged?.Invoke(this, new NotifyNonIndexedCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, iteratorProvider.Iterator.Value));
            return returnValue;
        }

        /// <summary>
        /// The first argument is treated as the new location and the second as the old one. The two
        /// values are swapped, so the event reports temp, which is the item that came from the old
        /// location.
        /// </summary>
        public override void Move(INonIndexedCollectionIteratorProvider newLocation, INonIndexedCollectionIteratorProvider oldLocation)
        {
            MoveItem(newLocation, oldLocation);

            IObservableLinkedListIteratorProvider<T> oldIteratorProvider = oldLocation as IObservableLinkedListIteratorProvider<T>;
            IObservableLinkedListIteratorProvider<T> newIteratorProvider = newLocation as IObservableLinkedListIteratorProvider<T>;

            // Example: the old node holds A and the new node holds B. Afterwards the old node
            // holds B, the new node holds A, and A is reported as moved.
            T temp = oldIteratorProvider.Iterator.Value;
            oldIteratorProvider.Iterator.Value = newIteratorProvider.Iterator.Value;
            newIteratorProvider.Iterator.Value = temp;

            CollectionChanged?.Invoke(this, new NotifyNonIndexedCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, temp, newLocation, oldLocation));
        }

        public override void Set(INonIndexedCollectionIteratorProvider iteratorProvider, T value)
        {
            SetItem(iteratorProvider, value);
            // The old value is read before it is overwritten, so the Replace event can carry both
            // values.
            T removedItem = (iteratorProvider as IObservableLinkedListIteratorProvider<T>).Iterator.Value;
            (iteratorProvider as IObservableLinkedListIteratorProvider<T>).Iterator.Value = value;
            CollectionChanged?.Invoke(this, new NotifyNonIndexedCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, removedItem));
        }

        public override T Get(INonIndexedCollectionIteratorProvider iteratorProvider)
        {
            // Reads straight from the node without searching; the provider must be an
            // IObservableLinkedListIteratorProvider.
            return (iteratorProvider as IObservableLinkedListIteratorProvider<T>).Iterator.Value;
        }

        public override bool Contains(T item)
        {
            return _underlyingList.Contains(item);
        }

        public override void CopyTo(T[] array, int arrayIndex)
        {
            _underlyingList.CopyTo(array, arrayIndex);
        }

        public override IEnumerator<T> GetEnumerator()
        {
            return _underlyingList.GetEnumerator();
        }

        /// <summary>
        /// Field-like overrides, so each instance keeps its own subscriber lists for these events.
        /// </summary>
        public override event NotifyNonIndexedCollectionChangedEventHandler CollectionChanged;
        public override event PropertyChangedEventHandler PropertyChanged;

        public override int Count
        {
            get
            {
                return _underlyingList.Count;
            }
        }

        public override bool IsReadOnly
        {
            get
            {
                return false;
            }
        }
    }
}
