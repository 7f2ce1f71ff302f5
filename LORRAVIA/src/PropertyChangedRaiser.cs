/*
 * Raises property change notifications in two phases: derived classes call a PreviewPropertyChange
 * overload before applying a new value, and a RaisePropertyChanged overload afterwards. The
 * preview overloads feed three preview handler slots. The raise overloads first fire the standard
 * PropertyChanged event, then pass one extended args object to a persistent slot and three
 * numbered extended slots, in a fixed order. Each overload family builds its args the same way: by
 * name only, with a new value, with old and new values plus an optional context dictionary, or
 * from a batch of name/old/new tuples. CleanUpEventHandlers removes delegates bound to a given
 * object from the slots, and InvokeChangelessEvent raises only the standard event.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.ComponentModel;

namespace LORRAVIA
{
    /// <summary>
    /// Property change notification extended with preview events and with arguments that carry
    /// old and new values and an optional change context.
    /// 
    /// The main changes in this version are:
    /// 1. using "Previews" which are raised before a change is applied.
    /// 2. Derrived Classes and there handlers should define PropertyChangedExtended to set up the indivudual binding properties 
    /// </summary>
    public class PropertyChangedRaiser : DependencyObject, INotifyPropertyChanged
    {
        #region PreviewPropertyChange

        /// <summary>
        /// Handlers are not meant to be removed as they are preview handlers, but clean-up is included in case it is needed for the
        /// implementation (in which case the crearing the Event is always explicitly called)
        /// </summary>
        private PropertyChangedExtendedEventHandler _propertyChangePreview0;
        /// <summary>
        /// Second and third preview slots; each slot has its own public event, so separate
        /// subscribers can be added and removed without touching one another.
        /// </summary>
        private PropertyChangedExtendedEventHandler _propertyChangePreview1;
        private PropertyChangedExtendedEventHandler _propertyChangePreview2;


        /// <summary>
        /// Name-only preview: the same fixed string literal fills both value arguments, matching
        /// what the one-argument getArgs builds for the post-change event. No args object is
        /// allocated when all three slots are empty.
        /// </summary>
        protected virtual void PreviewPropertyChange(string propertyName)
        {
            if (_propertyChangePreview0 != null || _propertyChangePreview1 != null || _propertyChangePreview2 != null)
            {
                var args = new PropertyChangedExtendedEventArgs(propertyName, "{98D901B1-7880-4755-B6D1-2C9EF04B312A}", "{98D901B1-7880-4755-B6D1-2C9EF04B312A}");
                // Slots are called in the order 0, 1, 2, and all of them receive this one args
                // instance.
                if (_propertyChangePreview0 != null)
                    _propertyChangePreview0(this, args);
                if (_propertyChangePreview1 != null)
                    _propertyChangePreview1(this, args);
                if (_propertyChangePreview2 != null)
                    _propertyChangePreview2(this, args);
            }
        }

        /// <summary>
        /// Variant for callers that know only the value about to be set; the old-value argument
        /// gets the same fixed string literal.
        /// </summary>
        protected virtual void PreviewPropertyChange(string propertyName, object newValue)
        {
            if (_propertyChangePreview0 != null || _propertyChangePreview1 != null || _propertyChangePreview2 != null)
            {
                var args = new PropertyChangedExtendedEventArgs(propertyName, "{98D901B1-7880-4755-B6D1-2C9EF04B312A}", newValue);
                if (_propertyChangePreview0 != null)
                    _propertyChangePreview0(this, args);
                if (_propertyChangePreview1 != null)
                    _propertyChangePreview1(this, args);
                if (_propertyChangePreview2 != null)
                    _propertyChangePreview2(this, args);
            }
        }

        /// <summary>
        /// Callers pass the current value as oldValue and the pending one as newValue, before
        /// writing the backing field. The context dictionary, which may be null, goes straight to
        /// the args constructor.
        /// </summary>
        protected virtual void PreviewPropertyChange(string propertyName, object oldValue, object newValue, Dictionary<string, object> propertyChangeContext = null)
        {
            if (_propertyChangePreview0 != null || _propertyChangePreview1 != null || _propertyChangePreview2 != null)
            {
                var args = new PropertyChangedExtendedEventArgs(propertyName, oldValue, newValue, propertyChangeContext);
                if (_propertyChangePreview0 != null)
                    _propertyChangePreview0(this, args);
                if (_propertyChangePreview1 != null)
                    _propertyChangePreview1(this, args);
                if (_propertyChangePreview2 != null)
                    _propertyChangePreview2(this, args);
            }
        }

        /// <summary>
        /// Batch preview: one args object describes every tuple, so each slot is invoked once for
        /// the whole batch, not once per property.
        /// </summary>
        protected virtual void PreviewPropertyChange(IEnumerable<Tuple<string, object, object>> properties, Dictionary<string, object> propertyChangeContext = null)
        {
            if (_propertyChangePreview0 != null || _propertyChangePreview1 != null || _propertyChangePreview2 != null)
            {
                var args = new PropertyChangedExtendedEventArgs(properties, propertyChangeContext);
                if (_propertyChangePreview0 != null)
                    _propertyChangePreview0(this, args);
                if (_propertyChangePreview1 != null)
                    _propertyChangePreview1(this, args);
                if (_propertyChangePreview2 != null)
                    _propertyChangePreview2(this, args);
            }
        }

        /// <summary>
        /// Shares its backing slot with PropertyChangePreview0, so subscribing through both names
        /// adds the handler twice, and removing through either name affects the one shared slot.
        /// </summary>
        public event PropertyChangedExtendedEventHandler PropertyChangePreview
        {
            add { _propertyChangePreview0 += value; }
            remove { _propertyChangePreview0 -= value; }
        }

        public event PropertyChangedExtendedEventHandler PropertyChangePreview0
        {
            add { _propertyChangePreview0 += value; }
            remove { _propertyChangePreview0 -= value; }
        }
        public event PropertyChangedExtendedEventHandler PropertyChangePreview1
        {
            add { _propertyChangePreview1 += value; }
            remove { _propertyChangePreview1 -= value; }
        }
        public event PropertyChangedExtendedEventHandler PropertyChangePreview2
        {
            add { _propertyChangePreview2 += value; }
            remove { _propertyChangePreview2 -= value; }
        }
        #endregion

        #region PropertyChanged
        /// <summary>
        /// Standard/normal property change event for first user
        /// </summary>
        private PropertyChangedEventHandler _propertyChanged;
        /// <summary>
        /// Extended slot that is called before the numbered slots on every RaisePropertyChanged;
        /// CleanUpEventHandlers(object) leaves it untouched.
        /// </summary>
        private PropertyChangedExtendedEventHandler _persistentPropertyChangedExtended;
        private PropertyChangedExtendedEventHandler _propertyChangedExtended0, _propertyChangedExtended1, _propertyChangedExtended2;

        /// <summary>
        /// Shared dispatcher for all RaisePropertyChanged overloads. Callers first check that at
        /// least one slot is set, so args are only built when they will be used. The order is
        /// persistent, then 0, 1, 2, all with the same args.
        /// </summary>
        private void invoke(PropertyChangedExtendedEventArgs args)
        {
            // First invoke persistent handler if has one
            if (_persistentPropertyChangedExtended != null)
                _persistentPropertyChangedExtended(this, args);

            // Then the individual handlers
            if (_propertyChangedExtended0 != null)
                _propertyChangedExtended0(this, args);
            if (_propertyChangedExtended1 != null)
                _propertyChangedExtended1(this, args);
            if (_propertyChangedExtended2 != null)
                _propertyChangedExtended2(this, args);
        }

        /// <summary>
        /// With no argument, CallerMemberName supplies the calling member's name; for example, a
        /// call inside a Name setter raises for "Name". The standard event fires first, before any
        /// extended handler.
        /// </summary>
        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            _propertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            // Then notify the extended handlers
            if (_propertyChangedExtended0 != null || _propertyChangedExtended1 != null || _propertyChangedExtended2 != null || _persistentPropertyChangedExtended != null)
            {
                invoke(getArgs(propertyName));
            }
        }

        /// <summary>
        /// Builds the name-only args with the fixed string literal in both value arguments, the
        /// same as the name-only preview. It is protected so derived classes can build matching
        /// args themselves.
        /// </summary>
        protected PropertyChangedExtendedEventArgs getArgs([CallerMemberName] string propertyName = null)
        {
            return new PropertyChangedExtendedEventArgs(propertyName, "{98D901B1-7880-4755-B6D1-2C9EF04B312A}", "{98D901B1-7880-4755-B6D1-2C9EF04B312A}");
        }

        protected virtual void RaisePropertyChanged(string propertyName, object newValue)
        {
            _propertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            // Then notify the extended handlers
            if (_propertyChangedExtended0 != null || _propertyChangedExtended1 != null || _propertyChangedExtended2 != null || _persistentPropertyChangedExtended != null)
            {
                invoke(getArgs(propertyName, newValue));
            }
        }

        protected PropertyChangedExtendedEventArgs getArgs(string propertyName, object newValue)
        {
            return new PropertyChangedExtendedEventArgs(propertyName, "{98D901B1-7880-4755-B6D1-2C9EF04B312A}", newValue);
        }

        /// <summary>
        /// Used by setters that compare before assigning, as in UserDataEntry: by the time this
        /// runs, the field already holds newValue, and oldValue was captured before the write.
        /// </summary>
        protected virtual void RaisePropertyChanged(string propertyName, object oldValue, object newValue, Dictionary<string, object> propertyChangeContext = null)
        {
            _propertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            // Then notify the extended handlers
            if (_propertyChangedExtended0 != null || _propertyChangedExtended1 != null || _propertyChangedExtended2 != null || _persistentPropertyChangedExtended != null)
            {
                invoke(getArgs(propertyName, oldValue, newValue, propertyChangeContext));
            }
        }

        protected PropertyChangedExtendedEventArgs
            getArgs(string propertyName, object oldValue, object newValue, Dictionary<string, object> propertyChangeContext = null)
        {
            return new PropertyChangedExtendedEventArgs(propertyName, oldValue, newValue, propertyChangeContext);
        }

        /// <summary>
        /// The standard event fires once per tuple, in sequence order, using Item1 as the name.
        /// Extended handlers get a single args built from the whole sequence. An empty sequence
        /// raises no PropertyChanged but still calls any set extended slots once. A null sequence
        /// throws when standard subscribers exist.
        /// </summary>
        protected virtual void RaisePropertyChanged(IEnumerable<Tuple<string, object, object>> properties, Dictionary<string, object> propertyChangeContext = null)
        {
            if (_propertyChanged != null)
            {
                foreach (var tup in properties)
                {
                    _propertyChanged(this, new PropertyChangedEventArgs(tup.Item1));
                }
            }
            // Then notify the extended handlers
            if (_propertyChangedExtended0 != null || _propertyChangedExtended1 != null || _propertyChangedExtended2 != null || _persistentPropertyChangedExtended != null)
            {
                invoke(getArgs(properties, propertyChangeContext));
            }
        }

        protected PropertyChangedExtendedEventArgs getArgs(IEnumerable<Tuple<string, object, object>> properties, Dictionary<string, object> propertyChangeContext = null)
        {
            return new PropertyChangedExtendedEventArgs(properties, propertyChangeContext);
        }

        /// <summary>
        /// Explicit accessors keep subscribers in the private field, so the raise methods can
        /// invoke it directly and the cleanup methods can rewrite it by ref.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }

        public event PropertyChangedExtendedEventHandler PersistentPropertyChangedExtended
        {
            add { _persistentPropertyChangedExtended += value; }
            remove { _persistentPropertyChangedExtended -= value; }
        }
        /// <summary>
        /// Alias for PropertyChangedExtended0; both names add to and remove from the same slot.
        /// </summary>
        public event PropertyChangedExtendedEventHandler PropertyChangedExtended
        {
            add { _propertyChangedExtended0 += value; }
            remove { _propertyChangedExtended0 -= value; }
        }

        public event PropertyChangedExtendedEventHandler PropertyChangedExtended0
        {
            add { _propertyChangedExtended0 += value; }
            remove { _propertyChangedExtended0 -= value; }
        }
        public event PropertyChangedExtendedEventHandler PropertyChangedExtended1
        {
            add { _propertyChangedExtended1 += value; }
            remove { _propertyChangedExtended1 -= value; }
        }
        public event PropertyChangedExtendedEventHandler PropertyChangedExtended2
        {
            add { _propertyChangedExtended2 += value; }
            remove { _propertyChangedExtended2 -= value; }
        }
        #endregion

        #region Cleanup
        /// <summary>
        /// Removes invocation only when its Target is the very object given. Target is typed
        /// object, so == compares references; for a static-method handler, Target is null.
        /// </summary>
        protected void CleanUpEventHandlers(ref PropertyChangedEventHandler handler, PropertyChangedEventHandler invocation, object target)
        {
            if (invocation.Target == target)
            {
                handler -= invocation;
            }
        }

        protected void CleanUpEventHandlers(ref PropertyChangedExtendedEventHandler handler, PropertyChangedExtendedEventHandler invocation, object target)
        {
            if (invocation.Target == target)
            {
                handler -= invocation;
            }
        }

        /// <summary>
        /// GetInvocationList returns a separate array, so removing entries from handler during the
        /// loop does not disturb the iteration. Because handler is passed by ref, each removal is
        /// written back to the caller's field.
        /// </summary>
        protected void CleanUpEventHandlers(ref PropertyChangedEventHandler handler, object target)
        {
            if (handler != null)
            {
                foreach (var del in handler.GetInvocationList())
                    CleanUpEventHandlers(ref handler, del as PropertyChangedEventHandler, target);
            }
        }

        protected void CleanUpEventHandlers(ref PropertyChangedExtendedEventHandler handler, object target)
        {
            if (handler != null)
            {
                foreach (var del in handler.GetInvocationList())
                    CleanUpEventHandlers(ref handler, del as PropertyChangedExtendedEventHandler, target);
            }
        }

        /// <summary>
        /// Detaches handlers targeting the given object from the standard slot, the three numbered
        /// extended slots and the three preview slots. For example, an object subscribed to both
        /// PropertyChanged and PropertyChangePreview1 loses both subscriptions in one call.
        /// </summary>
        public void CleanUpEventHandlers(object target)
        {
            CleanUpEventHandlers(ref _propertyChanged, target);
            CleanUpEventHandlers(ref _propertyChangedExtended0, target);
            CleanUpEventHandlers(ref _propertyChangedExtended1, target);
            CleanUpEventHandlers(ref _propertyChangedExtended2, target);
            CleanUpEventHandlers(ref _propertyChangePreview0, target);
            CleanUpEventHandlers(ref _propertyChangePreview1, target);
            CleanUpEventHandlers(ref _propertyChangePreview2, target);
        }
        #endregion


        /// <summary>
        /// InvokeChangelessEvent is useful for properties who's values are held determinstically by some other value. 
        /// </summary>
        public void InvokeChangelessEvent(string propertyName)
        {
            // Only the standard event is raised; the persistent, numbered extended and preview
            // handlers are not notified.
            _propertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
