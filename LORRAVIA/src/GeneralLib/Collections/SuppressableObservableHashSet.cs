/*
 * Extends the observable set so notifications can be muted through a nesting counter. While the
 * counter is above zero, both raise methods drop events instead of queueing them, so listeners get
 * no record of changes made meanwhile. Suppression comes from Begin and End pairs, from the
 * IDisposable returned by SuppressNotification, or from RunWithNotificationSuppressed. The counter
 * crosses serialization through this class's own monitor, the same way the base class handles its
 * reentrancy count.
 */
using System;
using System.Collections.Specialized;
using System.Runtime.Serialization;


namespace GeneralLib.Collections {
    [Serializable]
    public class SuppressableObservableHashSet<T>: ObservableHashSet<T> {
        /// <summary>
        /// This field is separate from the base class's private monitor, which serves reentrancy.
        /// </summary>
        private SuppressionMonitor _monitor;
        [NonSerialized]
        private int _notificationSuppressionLevel;

        public bool IsNotificationSuppressed => _notificationSuppressionLevel > 0;


        public void BeginSuppressNotification() {
            BeginSuppressNotificationImpl();
        }
        public void EndSuppressNotification() {
            EndSuppressNotificationImpl();
        }


        public IDisposable SuppressNotification() {
            BeginSuppressNotificationImpl();
            // Returns the one shared monitor, and each Dispose ends one level, so each
            // SuppressNotification call should be disposed exactly once.
            return EnsureMonitorInitialized();
        }
        /// <summary>
        /// Notifications resume after f returns or throws, because the using block ends the
        /// suppression either way.
        /// </summary>
        public TResult RunWithNotificationSuppressed<TResult>(Func<TResult> f) {
            using (SuppressNotification()) {
                return f();
            }
        }

        protected virtual void BeginSuppressNotificationImpl() {
            _notificationSuppressionLevel++;
        }

        protected virtual void EndSuppressNotificationImpl() {
            // Throws rather than going negative, so an unmatched End is caught.
            if (_notificationSuppressionLevel <= 0) {
                throw new InvalidOperationException("Cannot end suppress notifications " +
                    "when notifications are not currently being suppressed.");
            }
            _notificationSuppressionLevel--;
        }

        protected override void RaisePropertyChanged(string propertyName) {
            if (!IsNotificationSuppressed) {
                base.RaisePropertyChanged(propertyName);
            }
        }

        /// <summary>
        /// While suppressed the base raise is skipped entirely, so the reentrancy counter is not
        /// raised either and handlers never run.
        /// </summary>
        protected override void RaiseCollectionChanged(NotifyCollectionChangedEventArgs e) {
            if (!IsNotificationSuppressed) {
                base.RaiseCollectionChanged(e);
            }
        }


        private SuppressionMonitor EnsureMonitorInitialized() {
            return _monitor ?? (_monitor = new SuppressionMonitor(this));
        }


        [Serializable]
        private sealed class SuppressionMonitor: IDisposable {
            [NonSerialized] internal SuppressableObservableHashSet<T> _sohset;
            internal int _suppressionLevel;

            public SuppressionMonitor(SuppressableObservableHashSet<T> set) {
                _sohset = set;
            }

            public void Dispose() {
                _sohset.EndSuppressNotificationImpl();
            }
        }

        /// <summary>
        /// Stores the non-serialized suppression level in the monitor so that it is written out.
        /// </summary>
        [OnSerializing]
        private void OnSerializing(StreamingContext context) {
            EnsureMonitorInitialized();
            _monitor._suppressionLevel = _notificationSuppressionLevel;
        }

        /// <summary>
        /// Restores the level and reattaches the monitor to this instance.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context) {
            if (_monitor != null) {
                _notificationSuppressionLevel = _monitor._suppressionLevel;
                _monitor._sohset = this;
            }
        }
    }
}
