using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace LORRAVIA
{
    /// <summary>
    /// This is a class that extends the functionality of the Observable Collections to separate into data type and index element, 
    /// so that we can keep the index type unspecified. Although I mostly intend this for linked list iteration, there is no need to only use it for that. 
    /// All we need to do is define an iterator type (doesn't even have to be linear) and implement the interfaces/ use them accordingly. 
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class ObservableNonIndexedCollection<T> : IObservableNonIndexedCollection<T> where T : INotifyPropertyChanged
    {
        /// <summary>
        /// Base for collections addressed by an iterator provider instead of an int index;
        /// subclasses call the virtual hooks below before they change their storage.
        /// </summary>
        public abstract void Add(T item);
        public abstract void Clear();
        public abstract bool Contains(T item);
        public abstract void CopyTo(T[] array, int arrayIndex);
        public abstract int Count { get; }
        public abstract bool IsReadOnly { get; }
        public abstract bool Remove(T item);

        public abstract T Get(INonIndexedCollectionIteratorProvider iterator);

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public abstract IEnumerator<T> GetEnumerator();

        /// <summary>
        /// Derived classes name the parameters in the opposite order (newLocation first), so pass
        /// the arguments by position.
        /// </summary>
        public abstract void Move(INonIndexedCollectionIteratorProvider oldLocation, INonIndexedCollectionIteratorProvider newLocation);
        public abstract void Set(INonIndexedCollectionIteratorProvider iterator, T value);

        public abstract event NotifyNonIndexedCollectionChangedEventHandler CollectionChanged;
        public abstract event PropertyChangedEventHandler PropertyChanged;

        // Implement additional methods that will be overridden if needed:
        protected virtual void AddItem(T item)
        {
            // to be overridden if needed.
        }

        protected virtual void ClearItems()
        {
            // to be overridden if needed.
        }

        protected virtual void MoveItem(INonIndexedCollectionIteratorProvider newLocation, INonIndexedCollectionIteratorProvider oldLocation)
        {
            // to be overridden if needed.
        }

        protected virtual void RemoveItem(T item)
        {
            // to be overridden if needed.
        }

        protected virtual void SetItem(INonIndexedCollectionIteratorProvider iteratorProvider, T value)
        {
            // to be overridden if needed.
        }
    }
}
