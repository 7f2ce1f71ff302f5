/*
 * Wraps a HashSet and reports every change to it through CollectionChanged and a Count
 * PropertyChanged. Each public mutator passes to a WithNotification method. That method works out
 * which items will really change before the set is altered, calls the matching Impl method, and
 * raises events only when something changed. Each Impl method first calls CheckReentrancy and then
 * applies the raw operation to the inner set. While CollectionChanged handlers run,
 * _blockReentrancyCount is above zero, so changes made from inside a handler throw when there is
 * more than one subscriber. That counter is not serialized itself; it travels through the
 * monitor's _busyCount.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace GeneralLib.Collections {

    [Serializable]
    public class ObservableHashSet<T>: ISet<T>, INotifyCollectionChanged,  INotifyPropertyChanged {

        private ISet<T> _set;
        /// <summary>
        /// The monitor is created lazily and reused. It is also the vehicle that carries the
        /// reentrancy count through serialization.
        /// </summary>
        private SimpleMonitor _monitor;
        /// <summary>
        /// Stays above zero while a CollectionChanged raise or a BlockReentrancy scope is active,
        /// and nested scopes stack.
        /// </summary>
        [NonSerialized]
        private int _blockReentrancyCount;

        public int Count => _set.Count;
        // _set is always a HashSet, made by the constructors below.
        private IEqualityComparer<T> Comparer => ((HashSet<T>)_set).Comparer;
        public bool IsReadOnly => _set.IsReadOnly;
        // writeable interface is explicitly implemented, since it's a modifying operation

        public ObservableHashSet() {
            _set = new HashSet<T>();
        }

        public ObservableHashSet(IEqualityComparer<T> comparer) {
            _set = new HashSet<T>(comparer);
        }

        public ObservableHashSet(IEnumerable<T> collection) {
            _set = new HashSet<T>(collection);
        }

        public ObservableHashSet(IEnumerable<T> collection, IEqualityComparer<T> comparer) {
            _set = new HashSet<T>(collection, comparer);
        }


        /// <summary>
        /// Handlers are not serialized, so a deserialized set starts with no subscribers.
        /// </summary>
        [field:NonSerialized]
        public virtual event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// The counter goes up around the invocation so CheckReentrancy can spot changes made from
        /// handlers. The finally block restores it even if a handler throws. With no subscribers
        /// nothing is raised and the counter is left alone.
        /// </summary>
        protected virtual void RaiseCollectionChanged(NotifyCollectionChangedEventArgs e) {
            if (CollectionChanged != null) {
                _blockReentrancyCount++;
                try {
                    CollectionChanged(this, e);
                } finally {
                    _blockReentrancyCount--;
                }
            }
        }

        /// <summary>
        /// The event is protected and reached from outside only through the explicit
        /// INotifyPropertyChanged implementation below.
        /// </summary>
        [field:NonSerialized]
        protected virtual event PropertyChangedEventHandler PropertyChanged;
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged {
            add => PropertyChanged += value;
            remove => PropertyChanged -= value;
        }

        protected virtual void RaisePropertyChanged(string propertyName) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Reports only Count, since no other property of this class changes with the contents.
        /// </summary>
        protected virtual void RaiseEssentialPropertiesChanged() {
            RaisePropertyChanged(nameof(this.Count));
        }

        public bool Add(T item) {
            return AddWithNotification(item);
        }

        public bool AddRange(IEnumerable<T> items) {
            return AddRangeWithNotification(items);
        }

        public void Clear() {
            ClearWithNotification();
        }

        public bool Contains(T item) {
            return ContainsImpl(item);
        }

        /// <summary>
        /// CopyTo and the read-only set queries below pass straight to the inner set and raise
        /// nothing.
        /// </summary>
        public void CopyTo(T[] array, int arrayIndex) {
            _set.CopyTo(array, arrayIndex);
        }

        public void ExceptWith(IEnumerable<T> other) {
            ExceptWithWithNotification(other);
        }

        /// <summary>
        /// Enumerates the inner set directly, so changing the set during enumeration follows
        /// HashSet's rules and makes the enumerator throw.
        /// </summary>
        public IEnumerator<T> GetEnumerator() {
            return _set.GetEnumerator();
        }

        public void IntersectWith(IEnumerable<T> other) {
            IntersectWithWithNotification(other);
        }

        public bool IsProperSubsetOf(IEnumerable<T> other) {
            return _set.IsProperSubsetOf(other);
        }
        public bool IsProperSupersetOf(IEnumerable<T> other) {
            return _set.IsProperSupersetOf(other);
        }
        public bool IsSubsetOf(IEnumerable<T> other) {
            return _set.IsSubsetOf(other);
        }
        public bool IsSupersetOf(IEnumerable<T> other) {
            return _set.IsSupersetOf(other);
        }
        public bool Overlaps(IEnumerable<T> other) {
            return _set.Overlaps(other);
        }

        public bool Remove(T item) {
            return RemoveWithNotification(item);
        }

        public bool RemoveRange(IEnumerable<T> items) {
            return RemoveRangeWithNotification(items);
        }

        public bool SetEquals(IEnumerable<T> other) {
            return _set.SetEquals(other);
        }

        public void SymmetricExceptWith(IEnumerable<T> other) {
            SymmetricExceptWithWithNotification(other);
        }

        public void UnionWith(IEnumerable<T> other) {
            UnionWithWithNotification(other);
        }

        /// <summary>
        /// Discards the bool result, which tells whether the item was new.
        /// </summary>
        void ICollection<T>.Add(T item) {
            this.Add(item);
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        /// <summary>
        /// Null items are rejected with false and no event. An item already present returns false
        /// from AddImpl and likewise raises nothing.
        /// </summary>
        protected virtual bool AddWithNotification(T item) {
            if (item == null) { return false; }
            bool ret = AddImpl(item);
            if (ret) {
                RaiseCollectionChanged(
                    new NotifyCollectionChangedEventArgs(
                        NotifyCollectionChangedAction.Add, item));
                RaiseEssentialPropertiesChanged();
            }
            return ret;
        }
        /// <summary>
        /// Returns true only if at least one item was new, and the Add event lists just those
        /// items. For example, adding [1,2,2] to {2} raises Add with [1]. The input is enumerated
        /// more than once, so a lazy sequence is re-run.
        /// </summary>
        protected virtual bool AddRangeWithNotification(IEnumerable<T> items) {
            if (items == null) { throw new ArgumentNullException(nameof(items)); }
            if (!items.Any()) { return false; }

            IEnumerable<T> ret = AddRangeImpl(items);
            bool retAny = ret.Any();
            if (retAny) {
                RaiseCollectionChanged(
                    new NotifyCollectionChangedEventArgs(
                        NotifyCollectionChangedAction.Add, (System.Collections.IList)ret.ToList()));
                RaiseEssentialPropertiesChanged();
            }
            return retAny;
        }
        /// <summary>
        /// Mirrors AddWithNotification: null or absent items return false without an event.
        /// </summary>
        protected virtual bool RemoveWithNotification(T item) {
            if (item == null) { return false; }
            bool ret = RemoveImpl(item);
            if (ret) {
                RaiseCollectionChanged(
                    new NotifyCollectionChangedEventArgs(
                        NotifyCollectionChangedAction.Remove, item));
                RaiseEssentialPropertiesChanged();
            }
            return ret;
        }

        /// <summary>
        /// Returns true only if something was actually removed, and the Remove event carries just
        /// the items that were present and not null.
        /// </summary>
        protected virtual bool RemoveRangeWithNotification(IEnumerable<T> items) {
            if (items == null) { throw new ArgumentNullException(nameof(items)); }
            if (!items.Any()) { return false; }

            IEnumerable<T> ret = RemoveRangeImpl(items);
            bool retAny = ret.Any();
            if (retAny) {
                RaiseCollectionChanged(
                    new NotifyCollectionChangedEventArgs(
                        NotifyCollectionChangedAction.Remove, (System.Collections.IList)ret.ToList()));
                RaiseEssentialPropertiesChanged();
            }
            return retAny;
        }

        /// <summary>
        /// Raises Reset and the Count change on every call, even when the set was already empty.
        /// </summary>
        protected virtual void ClearWithNotification() {
            ClearImpl();
            RaiseCollectionChanged(
                new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Reset));
            RaiseEssentialPropertiesChanged();
        }

        protected virtual void ExceptWithWithNotification(IEnumerable<T> other) {
            if (other == null) { throw new ArgumentNullException(nameof(other)); }
            if (!other.Any()) { return; }

            // The removed items must be computed before ExceptWithImpl, because afterwards
            // Contains no longer finds them. Distinct lists a repeated item once, so {1,2,3} minus
            // [2,2,5] reports [2].
            List<T> ret = other.Where(x => this._set.Contains(x)).Distinct(Comparer).ToList();
            ExceptWithImpl(other);
            if (ret.Any()) {
                RaiseCollectionChanged(
                    new NotifyCollectionChangedEventArgs(
                        NotifyCollectionChangedAction.Remove, (System.Collections.IList)ret));
                RaiseEssentialPropertiesChanged();
            }
        }

        protected virtual void IntersectWithWithNotification(IEnumerable<T> other) {
            if (other == null) { throw new ArgumentNullException(nameof(other)); }
            // Returns early only when both sides are empty. An empty other against a non-empty set
            // removes everything.
            if (!other.Any() && this._set.Count == 0) { return; }

            // Everything in the set that other lacks, under the set's comparer, is what
            // IntersectWith will drop. other is enumerated once per set element.
            List<T> ret = this._set.Where(x => !other.Contains(x, Comparer)).ToList();
            IntersectWithImpl(other);
            if (ret.Any()) {
                RaiseCollectionChanged(
                    new NotifyCollectionChangedEventArgs(
                        NotifyCollectionChangedAction.Remove, (System.Collections.IList)ret));
                RaiseEssentialPropertiesChanged();
            }
        }

        protected virtual void SymmetricExceptWithWithNotification(IEnumerable<T> other) {
            if (other == null) { throw new ArgumentNullException(nameof(other)); }
            if (!other.Any()) { return; }

            List<T> add = new List<T>();
            List<T> remove = new List<T>();
            // Items are classified before the set changes, because afterwards their membership has
            // flipped. With {1,2} and [2,3,3], 2 is removed and 3 added, and both are reported in
            // one Replace event as new and old items.
            foreach (T item in other.Distinct(Comparer)) {
                if (this._set.Contains(item)) {
                    remove.Add(item);
                } else {
                    add.Add(item);
                }
            }

            SymmetricExceptWithImpl(other);
            if (remove.Any() || add.Any()) {
                RaiseCollectionChanged(
                    new NotifyCollectionChangedEventArgs(
                        NotifyCollectionChangedAction.Replace,
                        (System.Collections.IList)add, (System.Collections.IList)remove));
                RaiseEssentialPropertiesChanged();
            }
        }

        protected virtual void UnionWithWithNotification(IEnumerable<T> other) {

            if (other == null) { throw new ArgumentNullException(nameof(other)); }
            if (!other.Any()) { return; }

            // New items are collected before the union and deduplicated, so {1} with [1,2,2]
            // reports Add [2].
            List<T> ret = other.Where(x => !_set.Contains(x)).Distinct(Comparer).ToList();
            UnionWithImpl(other);
            if (ret.Any()) {
                RaiseCollectionChanged(
                    new NotifyCollectionChangedEventArgs(
                        NotifyCollectionChangedAction.Add, (System.Collections.IList)ret));
                RaiseEssentialPropertiesChanged();
            }
        }


        /// <summary>
        /// The Impl methods change only the inner set and raise nothing. They repeat the null rule
        /// so that subclasses calling them directly get the same behaviour.
        /// </summary>
        protected virtual bool AddImpl(T item) {
            if (item == null) { return false; }
            CheckReentrancy();
            return _set.Add(item);
        }
        protected virtual IEnumerable<T> AddRangeImpl(IEnumerable<T> items) {
            if (items == null) { throw new ArgumentNullException(nameof(items)); }
            if (!items.Any()) { return new List<T>(); }

            CheckReentrancy();
            List<T> ret = new List<T>();
            foreach (T item in items) {
                // Nulls are skipped, and only items that HashSet.Add reports as new are returned
                // for the event.
                if (item != null && this._set.Add(item)) { ret.Add(item); }
            }
            return ret;
        }
        protected virtual bool RemoveImpl(T item) {
            if (item == null) { return false; }
            CheckReentrancy();
            return this._set.Remove(item);
        }
        protected virtual IEnumerable<T> RemoveRangeImpl(IEnumerable<T> items) {
            if (items == null) { throw new ArgumentNullException(nameof(items)); }
            if (!items.Any()) { return new List<T>(); }

            CheckReentrancy();
            List<T> ret = new List<T>();
            foreach (T item in items) {
                // Only items actually found and removed are returned.
                if (item != null && this._set.Remove(item)) { ret.Add(item); }
            }
            return ret;
        }
        protected virtual bool ContainsImpl(T item) {
            return this._set.Contains(item);
        }
        protected virtual void ClearImpl() {
            CheckReentrancy();
            this._set.Clear();
        }
        protected virtual void ExceptWithImpl(IEnumerable<T> other) {
            CheckReentrancy();
            _set.ExceptWith(other);
        }
        protected virtual void IntersectWithImpl(IEnumerable<T> other) {
            CheckReentrancy();
            _set.IntersectWith(other);
        }
        protected virtual void SymmetricExceptWithImpl(IEnumerable<T> other) {
            CheckReentrancy();
            _set.SymmetricExceptWith(other);
        }
        protected virtual void UnionWithImpl(IEnumerable<T> other) {
            CheckReentrancy();
            _set.UnionWith(other);
        }

        /// <summary>
        /// Raises the reentrancy count, and disposing the returned monitor lowers it again, so the
        /// call belongs in a using block.
        /// </summary>
        protected IDisposable BlockReentrancy() {
            _blockReentrancyCount++;
            return EnsureMonitorInitialized();
        }

        protected void CheckReentrancy() {
            // The existing comment covers the one-listener case. With no subscribers the check
            // also passes, because the null-conditional comparison is false.
            if (_blockReentrancyCount > 0) {
                // we can allow changes if there's only one listener - the problem
                // only arises if reentrant changes make the original event args
                // invalid for later listeners.  This keeps existing code working
                // (e.g. Selector.SelectedItems).
                if (CollectionChanged?.GetInvocationList().Length > 1) {
                    throw new InvalidOperationException("Cannot make changes to the set from within its event handlers.");
                }
            }
        }

        /// <summary>
        /// Creates the monitor at most once per instance, so every BlockReentrancy call returns the
        /// same object.
        /// </summary>
        private SimpleMonitor EnsureMonitorInitialized() {
            return _monitor ?? (_monitor = new SimpleMonitor(this));
        }


        /// <summary>
        /// Serialized as part of the set. Its back-reference is excluded and is reattached in
        /// OnDeserialized.
        /// </summary>
        [Serializable]
        private sealed class SimpleMonitor: IDisposable {
            [NonSerialized] internal ObservableHashSet<T> _ohset;
            internal int _busyCount;

            public SimpleMonitor(ObservableHashSet<T> set) {
                _ohset = set;
            }

            public void Dispose() {
                _ohset._blockReentrancyCount--;
            }
        }

        /// <summary>
        /// Copies the non-serialized counter into the monitor so it survives serialization. The
        /// monitor is created first if needed.
        /// </summary>
        [OnSerializing]
        private void OnSerializing(StreamingContext context) {
            EnsureMonitorInitialized();
            _monitor._busyCount = _blockReentrancyCount;
        }

        /// <summary>
        /// Restores the counter and points the monitor back at this set. Without a monitor the
        /// counter keeps its default of zero.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context) {
            if (_monitor != null) {
                _blockReentrancyCount = _monitor._busyCount;
                _monitor._ohset = this;
            }
        }

    }
}
