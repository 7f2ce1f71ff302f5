/*
 * An ObservableCollection that merges bursts of changes into one CollectionFinalized event. Each
 * insert, move, remove, replace or clear, and each PropertyChanged from a subscribed item, stops
 * and restarts a DispatcherTimer. The event therefore fires only after a full quiet interval, 0.5
 * s unless another delay is given. Items get the handler on the way in and lose it on the way out.
 * When the timer ticks, OnCollectionChanged(null) finds the timer stopped and raises
 * CollectionFinalized.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace LORRAVIA
{
    public class DelayedObservablePropertyCollection<T> :
    ObservableCollection<T>, IFinalizableCollection
        where T : INotifyPropertyChanged
    {
        #region Member Variables

        /// <summary>
        /// Debounce timer. Every constructor creates it through InitializeTimer before any override
        /// can use it, and its Tick runs on the dispatcher of the thread that built the collection.
        /// </summary>
        DispatcherTimer _timer;

        #endregion
        #region Constructors
        public DelayedObservablePropertyCollection()
        {
            InitializeTimer(0.5);
            // Subscribes to item property changes for items added later; items given to a
            // constructor are subscribed there.
            this.CollectionChanged += DelayedCollectionChangedHandler;
        }

        public DelayedObservablePropertyCollection(double delayTime)
        {
            InitializeTimer(delayTime);
            this.CollectionChanged += DelayedCollectionChangedHandler;
        }

        /// <summary>
        /// Copies the source's delay when the source is itself this type. The base constructor
        /// fills Items without going through InsertItem, so the copied items get their
        /// PropertyChanged handlers in the loop below.
        /// </summary>
        public  DelayedObservablePropertyCollection(IEnumerable<T> otherCollection): base(otherCollection)
         {
            var dCollection = otherCollection as DelayedObservablePropertyCollection<T>;
            if (dCollection != null)
            {
                InitializeTimer(dCollection._timer.Interval.TotalSeconds);
            }
            else
            {
                InitializeTimer(0.5);
            }

            this.CollectionChanged += DelayedCollectionChangedHandler;
            foreach (T item in Items)
            {
                item.PropertyChanged += DelayCollectionPropertyChangedHandler;
            }
         }
        public DelayedObservablePropertyCollection(IEnumerable<T> otherCollection, double delayTime): base(otherCollection)
        {
            InitializeTimer(delayTime);
            foreach (T item in Items)
            {
                item.PropertyChanged += DelayCollectionPropertyChangedHandler;
            }
            this.CollectionChanged += DelayedCollectionChangedHandler;
        }
        #endregion Constructors
        #region Timer Methods

        void InitializeTimer(double delayTime)
        {
            _timer = new DispatcherTimer();
            _timer.Tick += NotifyOfCollectionChanged;
            _timer.Interval = TimeSpan.FromSeconds(delayTime);
        }

        /// <summary>
        /// Tick handler. Stopping the timer first makes the following OnCollectionChanged(null)
        /// take the finalized branch.
        /// </summary>
        protected void NotifyOfCollectionChanged(object sender, EventArgs e)
        {
            _timer.Stop();
            OnCollectionChanged(null);
        }

        #endregion Timer Methods
        #region INotifyPropertyCollectionChanged Methods

        /// <summary>
        /// Attaches the debounce handler to added items and detaches it from removed ones. Null
        /// args, as on a tick, do nothing, and so do Reset args with no item lists.
        /// </summary>
        protected void DelayedCollectionChangedHandler(object sender,
            NotifyCollectionChangedEventArgs args)
        {
            if (args?.NewItems != null)
            {
                foreach (T newItem in args.NewItems)
                {
                    ((INotifyPropertyChanged) newItem).PropertyChanged
                        += DelayCollectionPropertyChangedHandler;
                }
            }

            if (args?.OldItems != null)
            {
                foreach (T oldItem in args.OldItems)
                {
                    ((INotifyPropertyChanged) oldItem).PropertyChanged
                        -= DelayCollectionPropertyChangedHandler;
                }
            }

        }

        /// <summary>
        /// Example with a 0.5 s delay: changes at 0 s and 0.3 s restart the countdown twice, so
        /// CollectionFinalized fires near 0.8 s.
        /// </summary>
        protected void DelayCollectionPropertyChangedHandler(object sender,
            PropertyChangedEventArgs e)
        {
            _timer.Stop();
            _timer.Start();
        }

        /// <summary>
        /// Handlers come off before base.ClearItems because the Reset notification it raises
        /// carries no OldItems to unsubscribe from.
        /// </summary>
        protected override void ClearItems()
        {
            foreach (T item in Items)
            {
                item.PropertyChanged -= DelayCollectionPropertyChangedHandler;
            }
            _timer.Stop();
            _timer.Start();
            base.ClearItems();
        }
        /// <summary>
        /// Each item goes through Add and so through InsertItem, restarting the timer once per
        /// item.
        /// </summary>
        public void AddRange(ObservableCollection<T> items)
        {
            foreach (var o in items)
            {
                base.Add(o);
            }
        }

        /// <summary>
        /// The restart comes before the base call so the timer is running when the base raises
        /// OnCollectionChanged. That sends the call to the subscription branch instead of
        /// finalizing.
        /// </summary>
        protected override void InsertItem(int index, T item)
        {
            _timer.Stop();
            _timer.Start();
            base.InsertItem(index, item);
        }

        protected override void MoveItem(int oldIndex, int newIndex)
        {
            _timer.Stop();
            _timer.Start();
            base.MoveItem(oldIndex, newIndex);
        }

        protected override void RemoveItem(int index)
        {
            _timer.Stop();
            _timer.Start();
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, T item)
        {
            _timer.Stop();
            _timer.Start();
            base.SetItem(index,item);
        }



        /// <summary>
        /// Does not pass the change on to the base. While the timer runs, which is so during any
        /// mutation, it restarts the timer and updates item subscriptions from e. Once the timer
        /// has stopped, it raises CollectionFinalized.
        /// </summary>
        protected override void OnCollectionChanged(
                      NotifyCollectionChangedEventArgs e)
        {

            if (_timer.IsEnabled)
            {
                _timer.Stop();
                _timer.Start();
                DelayedCollectionChangedHandler(this, e);
            }
            else
            {
                CollectionFinalized?.Invoke(this);
            }
        }

        /// <summary>
        /// Raises CollectionFinalized at once and cancels any pending tick.
        /// </summary>
        public void ForceNotification()
        {
            NotifyOfCollectionChanged(null,null);
        }

        public event NotifyCollectionFinalized CollectionFinalized;
        #endregion
    }
}
