using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Threading;

namespace LORRAVIA
{
  /// <summary>
  /// This class serves as a replacement for an ObservableCollection instance, implementing its
  /// own hashset storage for fast item retrieval and thus policing against duplicate items.
  /// Furthermore, this implements a collection change notification system that both aggregates
  /// multiple changes into one change notification signal.
  /// By default, this utilizes the Dispatcher thread for tracking when to signal a change.  As such,
  /// bulk operations to the container intended to be aggregated by the signal should happen on the same thread as the
  /// UI Dispatcher thread, or it will issue change notification signals per event, quite defeating its purpose.
  /// A constructor parameter is provided that changes the default delay time used when accumulating collection change signals.
  /// 
  /// Item removal and insertion dont throw exceptions as ObservableCollection<T> does, for duplicate adding and improper removes.
  /// </summary>
  /// <typeparam name="T"></typeparam>
  public class DelayedObservableHashSet<T> : HashSet<T>, IFinalizableCollection, INotifyCollectionChanged
  {
    private const double _defaultDelayTime = 0.010;

    public event NotifyCollectionFinalized CollectionFinalized;

    /// <summary>
    /// The timer used for signalling changes to clients.
    /// </summary>
    private DispatcherTimer _timer;
    private Queue<NotifyCollectionChangedEventArgs> _delayedChanges;

    public event NotifyCollectionChangedEventHandler CollectionChanged;

    public DelayedObservableHashSet() :
      this(_defaultDelayTime)
    {
    }

    public DelayedObservableHashSet(double delayTimeInSeconds) :
      base()
    {
      InitializeComponents(delayTimeInSeconds);
    }

    public DelayedObservableHashSet(IEnumerable<T> otherCollection) :
      base(otherCollection)
    {
      double delay = _defaultDelayTime;
      var otherAsDelayed = otherCollection as DelayedObservableHashSet<T>;
      if (otherAsDelayed != null)
      {
        // Copying from another delayed set keeps that set's delay.
        delay = otherAsDelayed._timer.Interval.TotalSeconds;
      }
      InitializeComponents(delay);
    }

    public DelayedObservableHashSet(IEnumerable<T> otherCollection, double delayTimeInSeconds) :
      base(otherCollection)
    {
      InitializeComponents(delayTimeInSeconds);
    }

    protected void InitializeComponents(double delayTimeInSeconds)
    {
      _timer = new DispatcherTimer();
      // A DispatcherTimer ticks on the thread whose Dispatcher created it, so this set should be
      // created on the UI thread.
      _timer.Tick += NotifyOfCollectionChanged;
      _timer.Interval = TimeSpan.FromSeconds(delayTimeInSeconds);
      _delayedChanges = new Queue<NotifyCollectionChangedEventArgs>();
    }

    protected void NotifyOfCollectionChanged(object sender, EventArgs e)
    {
      _timer.Stop();

      if (_delayedChanges.Count == 0)
      {
        return;
      }

      bool containsReset = false;
      foreach (var changeArgs in _delayedChanges)
      {
        if (changeArgs.Action == NotifyCollectionChangedAction.Reset)
        {
          containsReset = true;
          break;
        }
      }

      // An empty set or any queued Reset collapses everything to one Reset.
      if (containsReset || Count == 0)
      {
        NotifyCollectionChange(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
      }
      else
      {
        // attempt to be clever about updates - if less than 5% of the collection has elements added or removed,
        // then piecemeal updates go quite quickly.  Otherwise, better to simply reset.

        int totalPossibleItems = this.Count + this._delayedChanges.Count;
        // For example, 3 queued changes on 97 items give 3 / 100 = 0.03, so they are sent one by
        // one; 5 or more in 100 send a Reset.
        if ((double)_delayedChanges.Count / totalPossibleItems < 0.05)
        {
          while (_delayedChanges.Count != 0)
          {
            NotifyCollectionChange(_delayedChanges.Dequeue());
          }
        }
        else
        {
          NotifyCollectionChange(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

      }
      // Clear is needed after a Reset path, where the queue was not dequeued.
      _delayedChanges.Clear();
      CollectionFinalized?.Invoke(this);
    }

    /// <summary>
    /// Adds a sequence of items to the collection, enqueuing the notification for a
    /// given delay time after the last item is added.
    /// </summary>
    /// <param name="items"></param>
    public void AddRange(IEnumerable<T> items)
    {
      foreach (var item in items)
      {
        Add(item);
      }
    }

    public void RemoveRange(IEnumerable<T> items)
    {
      foreach (var item in items)
      {
        Remove(item);
      }
    }

    /// <summary>
    /// This hides HashSet.Clear, so callers of this type get the Reset notification; callers of
    /// the base type still reach the unnotified base Clear.
    /// </summary>
    public new void Clear()
    {
      if (Count != 0)
      {
        _timer.Stop();
        _timer.Start();

        base.Clear();
        PushChangeToStack(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
      }
    }

    /// <summary>
    /// Adds the item to the collection, unless the item already exists in the collection
    /// </summary>
    /// <param name="item"></param>
    public new bool Add(T item)
    {
      // Restarting the timer on every call pushes the notification back until calls stop for one
      // interval.
      _timer.Stop();
      _timer.Start();

      // Duplicate adds and missing removes queue nothing and return false.
      if (base.Add(item))
      {
        PushChangeToStack(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
        return true;
      }

      return false;
    }

    public new bool Remove(T item)
    {
      _timer.Stop();
      _timer.Start();

      if (base.Remove(item))
      {
        PushChangeToStack(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item));
        return true;
      }

      return false;
    }

    protected void NotifyCollectionChange(NotifyCollectionChangedEventArgs args)
    {
      if (args != null)
      {
        CollectionChanged?.Invoke(this, args);
      }
    }

    protected void PushChangeToStack(NotifyCollectionChangedEventArgs args)
    {
      if (args != null)
      {
        _delayedChanges.Enqueue(args);
      }
    }

    public void ForceNotification()
    {
      // Sends any queued changes immediately, without waiting for the timer.
      NotifyOfCollectionChanged(null, null);
    }

  }
}
