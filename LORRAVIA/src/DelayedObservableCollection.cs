using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Threading;

namespace LORRAVIA
{
    /// <summary>
    /// Allows observers to observe bulk changes instead of observing every change.
    /// Due to perfomance issues, even when bulk changes are implemented as efficient as ever,
    /// every notifyCollectionChanged invokes the CollectionView.Refresh() method,
    /// which is pretty heavy. Instead, we'll delay the NotifyCollectionChanged() call
    /// until there aren't new changes in the time span.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class DelayedObservableCollection<T> : ObservableCollection<T>, INotifyPreviewCollectionChanged, IFinalizableCollection
    {
        /// <summary>
        /// Seconds; 0.01 gives a 10 ms quiet period before queued changes are announced.
        /// </summary>
        private const double _defaultDelayTime = 0.01;
        private DispatcherTimer _timer;

        /// <summary>
        /// Changes are held here in arrival order until the timer ticks or ForceNotification runs.
        /// </summary>
        private Queue<NotifyCollectionChangedEventArgs> _delayedChanges;

        #region Constructors
        public DelayedObservableCollection() : this(_defaultDelayTime)
        {
        }

        public DelayedObservableCollection(double delayTimeInSeconds)
        {
            InitializeComponents(delayTimeInSeconds);
        }

        public DelayedObservableCollection(IEnumerable<T> otherCollection) : base(otherCollection)
        {
            //Most initializers to DelayedObservableCollections should carry the delay time from the collection that is being copied... if applicable
            double delay = _defaultDelayTime;
            // Copying from another delayed collection keeps its interval; any other source gets
            // the default delay.
            if (otherCollection is DelayedObservableCollection<T> otherAsDelayedObsColl)
                delay = otherAsDelayedObsColl._timer.Interval.TotalSeconds;
            InitializeComponents(delay);
        }

        public DelayedObservableCollection(IEnumerable<T> otherCollection, double delayTimeInSeconds) : base(otherCollection)
        {
            InitializeComponents(delayTimeInSeconds);
        }

        /// <summary>
        /// Initialize class-specific components
        /// </summary>
        /// <param name="delayTimeInSeconds"></param>
        protected void InitializeComponents(double delayTimeInSeconds)
        {
            // A DispatcherTimer ticks on the dispatcher of the thread that built the collection,
            // so the flush runs on that thread.
            _timer = new DispatcherTimer();
            _timer.Tick += new EventHandler(NotifyOfCollectionChanged);
            _timer.Interval = TimeSpan.FromSeconds(delayTimeInSeconds);

            _delayedChanges = new Queue<NotifyCollectionChangedEventArgs>();
        }
        #endregion

        /// <summary>
        /// notifies of any changes that have been queued up
        /// </summary>
        protected void NotifyOfCollectionChanged(object sender, EventArgs e)
        {
            // Stopping first means a later edit restarts a full quiet period instead of letting a
            // half-run interval fire.
            _timer.Stop();

            if (_delayedChanges.Count == 0)
                return;

            //Larger collection changes require refreshing the CollectionView anyways, so
            // overwhelming changes should include just a "Reset" response, such that the GUI recognizes that it must update the whole collection

            //If we even know that there is a single "Reset" event... we'll include it
            bool wasReset = false;
            foreach(NotifyCollectionChangedEventArgs args in _delayedChanges)
            {
                if(args.Action == NotifyCollectionChangedAction.Reset)
                {
                    wasReset = true;
                    break;
                }
            }

            // An empty collection is always announced as a Reset, whatever was queued, since there
            // are no items left to index.
            if(wasReset || this.Count == 0)
            {
                //A reset event was included, so we'll just include one reset event
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
            else
            {
                //That was our one test... now we have to check to see if more than 5% of the collection has changed
                int maxNumberOfIndividualMessages = Count + _delayedChanges.Count;

                // Individual sends dequeue the changes; the Reset branches leave the queue to be
                // cleared after the flush.
                if((_delayedChanges.Count / (double)maxNumberOfIndividualMessages) < 0.05)
                {
                    //We can notify of each individual change            
                    while (_delayedChanges.Count != 0)
                        OnCollectionChanged(_delayedChanges.Dequeue());
                }
                else
                {
                    //We will just send a reset event
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                }
            }

            _delayedChanges.Clear();

            // Raised after the flush, even when a Reset replaced the queued changes.
            CollectionFinalized?.Invoke(this);
        }

        /// <summary>
        /// Hijack any standard CollectionChanged events, for instance to add/insert/remove/... from the collection.
        /// The hijack queues up changes until the delayTime is over.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Every edit path restarts the timer before calling the base, so events raised during
            // an edit are held back here. The flush path has the timer stopped, so it reaches the
            // base.
            if (_timer.IsEnabled)
            {
                //reset the countdown to NotifyOfCollectionChanged
                _timer.Stop();
                _timer.Start();

                return;//Don't throw CollectionChanged yet, this is a DELAYEDObservableCollection
            }

            base.OnCollectionChanged(e);
        }

        #region Extended Support for ranges and replacement
        /// <summary>
        /// Adds the range of items to the collection
        /// </summary>
        /// <param name="items"></param>
        public void AddRange(IEnumerable<T> items)
        {
            // Each item runs through InsertItem, so each one is queued and restarts the timer; the
            // quiet period begins after the last item.
            foreach (var item in items)
                base.Add(item);
        }

        public void RemoveRange(IEnumerable<T> items)
        {
            foreach(var item in items)
                base.Remove(item);
        }

        public void RemoveRange(int start, int count)
        {
            // The count comes from start and count, not from the loop index, because each
            // RemoveAt(start) shifts the following items down into index start.
            for(int loop = start; loop < start + count; ++loop)
                this.RemoveAt(start);
        }

        protected override void ClearItems()
        {
            _timer.Stop();//Reset the timer, since we'll be starting it again right after
            _timer.Start();

            // A Reset args is queued, so any clear inside the batch makes the flush send a single
            // Reset.
            NotifyCollectionChangedEventArgs args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
            ProcessAction(args, () => base.ClearItems());
        }

        protected override void InsertItem(int index, T item)
        {
            _timer.Stop();//Reset the timer, since we'll be starting it again right after
            _timer.Start();

            NotifyCollectionChangedEventArgs args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index);
            ProcessAction(args, () => base.InsertItem(index, item));
        }

        protected override void MoveItem(int oldIndex, int newIndex)
        {
            _timer.Stop();//Reset the timer, since we'll be starting it again right after
            _timer.Start();

            NotifyCollectionChangedEventArgs args = null;

            // Args are built only for an index inside the list. For any other index the base call
            // decides the outcome and nothing is previewed or queued.
            if (Count > oldIndex)
                args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, this[oldIndex], newIndex, oldIndex);

            ProcessAction(args, () => base.MoveItem(oldIndex, newIndex));
        }

        protected override void RemoveItem(int index)
        {
            _timer.Stop();//Reset the timer, since we'll be starting it again right after
            _timer.Start();

            NotifyCollectionChangedEventArgs args = null;

            if (Count > index)
                args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, this[index], index);

            ProcessAction(args, () => base.RemoveItem(index));
        }

        protected override void SetItem(int index, T item)
        {
            _timer.Stop();//Reset the timer, since we'll be starting it again right after
            _timer.Start();

            NotifyCollectionChangedEventArgs args = null;

            if (Count > index)
                args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, item, this[index], index);

            ProcessAction(args, () => base.SetItem(index, item));
        }

        #endregion

        #region Force notification

        /// <summary>
        /// Use with care. This will call all of the listeners to the collection directly. 
        /// It bypasses the NotifyOfCollectionChanged event, and stops the current timer.
        /// </summary>
        public void ForceNotification()
        {
            // Passing null sender and args works because the handler reads neither.
            NotifyOfCollectionChanged(null, null);
        }

        #endregion

        #region Notify of impending change

        public event NotifyCollectionChangedEventHandler PreviewCollectionChanged;
        public event NotifyCollectionFinalized CollectionFinalized;

        protected void ProcessAction(NotifyCollectionChangedEventArgs args, Action collectionAction)
        {
            // Order: listeners see the preview while the collection still holds its old state,
            // then the edit happens, then the change is queued for the delayed announcement.
            NotifyPreviewChange(args);
            collectionAction();
            PushChangeToStack(args);
        }

        /// <summary>
        /// Notify of impending collection changes
        /// In the case of a Reset... e.args are null
        /// </summary>
        /// <param name="e"></param>
        protected void NotifyPreviewChange(NotifyCollectionChangedEventArgs args)
        {
            if (args != null)
                PreviewCollectionChanged?.Invoke(this, args);
        }

        protected void PushChangeToStack(NotifyCollectionChangedEventArgs args)
        {
            if(args != null)
                _delayedChanges.Enqueue(args);
        }

        #endregion
    }

    /// <summary>
    /// A read-only wrapper of a DelayedObservableCollection that forwards its preview and finalized notifications
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ReadOnlyDelayedObservableCollection<T> : ReadOnlyObservableCollection<T>, IFinalizableCollection, INotifyPreviewCollectionChanged
    {
        public event NotifyCollectionChangedEventHandler PreviewCollectionChanged;
        public event NotifyCollectionFinalized CollectionFinalized;

        public ReadOnlyDelayedObservableCollection(DelayedObservableCollection<T> baseCollection) : base(baseCollection)
        {
            // The wrapper subscribes to the base collection, so the base keeps a reference to the
            // wrapper for as long as the base lives.
            baseCollection.PreviewCollectionChanged += new NotifyCollectionChangedEventHandler(OnBasePreviewCollectionChanged);
            baseCollection.CollectionFinalized += new NotifyCollectionFinalized(OnBaseCollectionFinalized);
        }

        public void OnBasePreviewCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            PreviewCollectionChanged?.Invoke(this, args);
        }

        public void OnBaseCollectionFinalized(object sender)
        {
            CollectionFinalized?.Invoke(this);
        }
    }
}
