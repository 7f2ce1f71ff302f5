/*
 * Debounces change notification for an observable collection. Each mutation still raises the usual
 * per-change CollectionChanged event, and it also restarts a DispatcherTimer. When the timer ticks
 * after a quiet period, the current contents are diffed against a snapshot taken at the previous
 * tick. One condensed event then reports the added and removed items, followed by a finalized
 * event. The read-only wrapper re-raises both events from its source collection with itself as
 * sender.
 */
namespace LORRAVIA
{
    using LORRAVIA;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Windows.Threading;

    /// <summary>
    /// Copies both sequences into new lists when constructed, so later changes to the caller's
    /// lists are not seen; a null sequence makes the List constructor throw.
    /// </summary>
    public class CondensedCollectionChangedEventArgs
    {
        public List<object> AddedItems { get; private set; }

        public List<object> RemovedItems { get; private set; }

        public CondensedCollectionChangedEventArgs(IEnumerable<object> addedItems, IEnumerable<object> removedItems)
        {
            this.AddedItems = new List<object>(addedItems);
            this.RemovedItems = new List<object>(removedItems);
        }
    }
    /// <summary>
    /// The diff matches items with Equals, not CompareTo, so T's Equals decides what counts as
    /// unchanged.
    /// </summary>
    public class LORRAVIAObservableCollection<T> : ObservableCollection<T>, IFinalizableCollection where T : IComparable
    {
        public event NotifyCollectionFinalized CollectionFinalized;
        public event NotifyCondensedCollectionChangedEventHandler CollectionChangedCondensed;

        /// <summary>
        /// A quiet window of 10 ms: the condensed events fire only once no change has occurred for
        /// this long.
        /// </summary>
        private const double _defaultDelayTime = 0.01;
        private DispatcherTimer _timer;
        /// <summary>
        /// The baseline for the diff, holding the contents as of the last tick or of construction.
        /// </summary>
        private List<T> _cachedCollection;

        public LORRAVIAObservableCollection() : this(_defaultDelayTime)
        { }

        public LORRAVIAObservableCollection(double delayTimeInSeconds)
        {
            InitializeComponents(delayTimeInSeconds);
        }

        /// <summary>
        /// Takes its delay from the source when that is also a collection of this type, read from
        /// the source's timer interval; otherwise it uses the default.
        /// </summary>
        public LORRAVIAObservableCollection(IEnumerable<T> otherCollection) : base(otherCollection)
        {
            double delayTime = _defaultDelayTime;
            LORRAVIAObservableCollection<T> otherLORRAVIACollection = otherCollection as LORRAVIAObservableCollection<T>;
            if (otherLORRAVIACollection != null)
            {
                delayTime = otherLORRAVIACollection._timer.Interval.TotalSeconds;
            }
            InitializeComponents(delayTime);
        }

        public LORRAVIAObservableCollection(IEnumerable<T> otherCollection, double delayTimeInSeconds) : base(otherCollection)
        {
            InitializeComponents(delayTimeInSeconds);
        }

        protected void InitializeComponents(double delayTimeInSeconds)
        {
            _timer = new DispatcherTimer();
            _timer.Tick += NotifyOfCollectionChanged;
            _timer.Interval = TimeSpan.FromSeconds(delayTimeInSeconds);
            // The snapshot is taken after the base constructor has copied in any initial items, so
            // those items are not reported as added at the first tick.
            _cachedCollection = new List<T>(this);
        }

        /// <summary>
        /// Items are matched one to one, and duplicates count separately. For example, a snapshot
        /// [a, b, a] against current [a, c] matches a to index 0, finds no b, and finds no unused
        /// a, so removed is [b, a] and added is [c]. A pure reorder yields no entries, and the cost
        /// is snapshot size times current size.
        /// </summary>
        protected void NotifyOfCollectionChanged(object sender, EventArgs e)
        {
            // Stopping first means no further tick comes until the next mutation restarts the
            // timer.
            _timer.Stop();

            List<object> addedItems = new List<object>();
            List<object> removedItems = new List<object>();

            HashSet<int> handledSet = new HashSet<int>();
            for (int i = 0; i < _cachedCollection.Count; ++i)
            {
                bool found = false;
                for (int j = 0; j < this.Count; ++j)
                {
                    if (this[j].Equals(_cachedCollection[i]) && !handledSet.Contains(j))
                    {
                        found = true;
                        handledSet.Add(j);
                        break;
                    }
                }
                if (!found)
                {
                    removedItems.Add(_cachedCollection[i]);
                }
            }

            for (int i = 0; i < this.Count; ++i)
            {
                if (!handledSet.Contains(i))
                {
                    addedItems.Add(this[i]);
                }
            }

            if (addedItems.Any() || removedItems.Any())
            {
                CollectionChangedCondensed?.Invoke(this, new CondensedCollectionChangedEventArgs(addedItems, removedItems));
            }

            // The baseline is refreshed even when nothing changed, so the next tick reports only
            // later changes.
            _cachedCollection = new List<T>(this);

            // Raised on every tick, including ticks where no condensed event was raised.
            CollectionFinalized?.Invoke(this);
        }

        /// <summary>
        /// Each item goes through InsertItem, so listeners get one CollectionChanged per item and
        /// the timer restarts each time; the condensed event collapses them into one report.
        /// </summary>
        public void AddRange(IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                base.Add(item);
            }
        }

        public void RemoveRange(IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                base.Remove(item);
            }
        }

        /// <summary>
        /// Always removes at start because later items shift down after each removal: start 2 and
        /// count 3 remove the items originally at 2, 3 and 4.
        /// </summary>
        public void RemoveRange(int start, int count)
        {
            for (int i = start; i < start + count; ++i)
            {
                this.RemoveAt(start);
            }
        }

        /// <summary>
        /// Stop then Start resets the interval, so the tick lands one delay after the most recent
        /// change, not after the first.
        /// </summary>
        protected override void ClearItems()
        {
            _timer.Stop();
            _timer.Start();
            NotifyCollectionChangedEventArgs args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
            ProcessAction(args, () => base.ClearItems());
        }

        protected override void InsertItem(int index, T item)
        {
            _timer.Stop();
            _timer.Start();
            NotifyCollectionChangedEventArgs args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index);
            ProcessAction(args, () => base.InsertItem(index, item));
        }

        protected override void MoveItem(int oldIndex, int newIndex)
        {
            _timer.Stop();
            _timer.Start();
            NotifyCollectionChangedEventArgs args = null;
            // this[oldIndex] is read only when oldIndex is below Count, so building the arguments
            // cannot itself throw; the base call still receives the index as given.
            if (this.Count > oldIndex)
            {
                args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, this[oldIndex], newIndex, oldIndex);
            }
            ProcessAction(args, () => base.MoveItem(oldIndex, newIndex));
        }

        protected override void RemoveItem(int index)
        {
            _timer.Stop();
            _timer.Start();
            NotifyCollectionChangedEventArgs args = null;
            if (this.Count > index)
            {
                args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, this[index], index);
            }
            ProcessAction(args, () => base.RemoveItem(index));
        }

        protected override void SetItem(int index, T item)
        {
            _timer.Stop();
            _timer.Start();
            NotifyCollectionChangedEventArgs args = null;
            if (this.Count > index)
            {
                args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, item, this[index], index);
            }
            ProcessAction(args, () => base.SetItem(index, item));
        }

        /// <summary>
        /// Runs the diff at once and stops any pending tick, so the condensed and finalized events
        /// fire without waiting for the quiet period.
        /// </summary>
        public void ForceNotification()
        {
            NotifyOfCollectionChanged(null, null);
        }

        protected void ProcessAction(NotifyCollectionChangedEventArgs args, Action collectionAction)
        {
            // The base method makes the change and raises the event for it.
            collectionAction();
        }

        /// <summary>
        /// Raises CollectionChanged with the given arguments directly, apart from the events the
        /// base raises for each mutation.
        /// </summary>
        protected void PushChangeToStack(NotifyCollectionChangedEventArgs args)
        {
            OnCollectionChanged(args);
        }
    }

    /// <summary>
    /// Subscribes to the source's events in the constructor, so the source holds a reference to
    /// this wrapper for as long as the source lives.
    /// </summary>
    public class ReadOnlyLORRAVIAObservableCollection<T> : ReadOnlyObservableCollection<T>, IFinalizableCollection where T : IComparable
    {
        public event NotifyCollectionFinalized CollectionFinalized;
        public event NotifyCondensedCollectionChangedEventHandler CollectionChangedCondensed;
        public ReadOnlyLORRAVIAObservableCollection(LORRAVIAObservableCollection<T> baseCollection) : base(baseCollection)
        {
            baseCollection.CollectionFinalized += this.OnBaseCollectionFinalized;
            baseCollection.CollectionChangedCondensed += this.OnBaseCollectionChangedCondensed;
        }

        public void OnBaseCollectionFinalized(object sender)
        {
            CollectionFinalized?.Invoke(this);
        }

        public void OnBaseCollectionChangedCondensed(object sender, CondensedCollectionChangedEventArgs args)
        {
            CollectionChangedCondensed?.Invoke(this, args);
        }
    }
}
