using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DorraRa
{
    /// <summary>
    /// Base of the model classes. Raises PropertyChanged for each change and EntirePropertyChanged
    /// for any change to this object or to a registered child. Between beginSuppressedActions and
    /// the matching endSuppressedActions (see SuppressionHelper) the notices are held back and
    /// raised once, when the outermost end call runs.
    /// </summary>
    public abstract class PropertyBase : INotifyPropertyChanged, ISuppressableObject, ICopyable
    {
        private uint _suppressNotificationLevel = 0;
        private readonly List<string> _suppressedPropertyNames = new List<string>();
        private bool _entireChangeSuppressed;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised after any property of this object, or of a registered child, has changed.
        /// </summary>
        public event EventHandler EntirePropertyChanged;

        public bool SuppressNotification { get { return 0 < _suppressNotificationLevel; } }

        public void beginSuppressedActions()
        {
            _suppressNotificationLevel++;
        }

        public void endSuppressedActions()
        {
            _suppressNotificationLevel--;
            if (_suppressNotificationLevel == 0)
            {
                string[] names = _suppressedPropertyNames.ToArray();
                _suppressedPropertyNames.Clear();
                foreach (string name in names)
                {
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
                }
                if (_entireChangeSuppressed)
                {
                    _entireChangeSuppressed = false;
                    EntirePropertyChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Sets the field and raises the notices when the value differs; returns whether it did.
        /// </summary>
        protected bool SetHelper<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// With forceNotify the PropertyChanged notice is raised at once even while suppressed.
        /// </summary>
        protected void OnPropertyChanged(string propertyName, bool forceNotify = false)
        {
            if (SuppressNotification && !forceNotify)
            {
                if (!_suppressedPropertyNames.Contains(propertyName))
                {
                    _suppressedPropertyNames.Add(propertyName);
                }
            }
            else
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
            OnEntirePropertyChanged();
        }

        private void OnEntirePropertyChanged()
        {
            if (SuppressNotification)
            {
                _entireChangeSuppressed = true;
            }
            else
            {
                EntirePropertyChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Changes of the child (a PropertyBase, another INotifyPropertyChanged or a collection)
        /// raise this object's EntirePropertyChanged.
        /// </summary>
        protected void RegisterChild(object child)
        {
            if (child is PropertyBase childProperty)
            {
                childProperty.EntirePropertyChanged += (o, e) => OnEntirePropertyChanged();
            }
            else if (child is INotifyCollectionChanged collection)
            {
                collection.CollectionChanged += (o, e) => OnEntirePropertyChanged();
            }
            else if (child is INotifyPropertyChanged notifyingChild)
            {
                notifyingChild.PropertyChanged += (o, e) => OnEntirePropertyChanged();
            }
        }

        /// <summary>
        /// Copies this object's values into destination, which must be of the same type.
        /// </summary>
        protected virtual void PropertyCopyTo(object destination)
        {
        }

        /// <summary>
        /// Copies with the destination's notices held back until the copy is complete.
        /// </summary>
        public void CopyTo(object destination)
        {
            using (new SuppressionHelper(destination))
            {
                PropertyCopyTo(destination);
            }
        }

        /// <summary>
        /// A new object of the same type (parameterless constructor) with this object's values.
        /// </summary>
        public virtual object Clone()
        {
            object clone = Activator.CreateInstance(GetType(), true);
            CopyTo(clone);
            return clone;
        }
    }
}
