// WPF-friendly extension of Microsoft's PropertyChangedEventArgs

using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;

namespace LORRAVIA
{
    public class PropertyChangedExtendedEventArgs : PropertyChangedEventArgs
    {
        /// <summary>
        /// Sentinel for a value that is not known; OldValue and NewValue throw rather than hand it
        /// back.
        /// </summary>
        public const string UNKNOWN_OBJECT_VALUE = "{98D901B1-7880-4755-B6D1-2C9EF04B312A}";

        /// <summary>
        /// Maps each changed property name to its (old, new) pair; names stay unique because
        /// addProperty uses Dictionary.Add.
        /// </summary>
        private Dictionary<string, Tuple<object, object>> _properties = new Dictionary<string, Tuple<object, object>>();
        private Dictionary<string, object> _propertyChangeContext = null;

        // Provides easy access to the one and only property name
        public override string PropertyName
        {
            // Throws when no property has been added, not only when several have.
            get
            {
                if (1 != _properties.Keys.Count)
                {
                    throw new Exception("There is more than one property; only use this when there is exactly one property");
                }
                return _properties.Keys.Single();
            }
        }

        public object OldValue
        {
            get
            {
                // Same single-property rule as PropertyName; Item1 of the only pair is the old
                // value.
                if(1 != _properties.Values.Count)
                {
                    throw new Exception("There is more than one property; only use this when there is exactly one property");
                }
                var ret = _properties.Values.Single().Item1;
                if (UNKNOWN_OBJECT_VALUE == ret)
                {
                    throw new Exception("Attempting to retrieve unknown old value");
                }
                return ret;
            }
        }
        /// <summary>
        /// Mirrors OldValue, reading Item2 of the only pair.
        /// </summary>
        public object NewValue
        {
            get
            {
                if (1 != _properties.Values.Count)
                {
                    throw new Exception("There is more than one property; only use this when there is exactly one property");
                }
                var ret = _properties.Values.Single().Item2;
                if (UNKNOWN_OBJECT_VALUE == ret)
                {
                    throw new Exception("Attempting to retrieve unknown new value");
                }
                return ret;
            }
        }

        /// <summary>
        /// The context dictionary passed to the constructor, or null; the same instance is
        /// returned, not a copy.
        /// </summary>
        public Dictionary<string, object> PropertyChangeContext { get => _propertyChangeContext; }
        public IReadOnlyDictionary<string, Tuple<object, object>> Properties { get => _properties; }

        /// <summary>
        /// Args for one change, e.g. ("Name", "a", "b") gives Properties { Name: (a, b) } and
        /// PropertyName "Name".
        /// </summary>
        public PropertyChangedExtendedEventArgs(string propertyName, object oldVal, object newVal, Dictionary<string, object> propertyChangeContext = null) : this(propertyChangeContext)
        {
            addProperty(propertyName, oldVal, newVal);
        }
        /// <summary>
        /// Adds one entry per (name, old, new) tuple in order; a repeated name throws from
        /// addProperty and stops construction.
        /// </summary>
        public PropertyChangedExtendedEventArgs(IEnumerable<Tuple<string, object, object>> properties, Dictionary<string, object> propertyChangeContext = null) : this(propertyChangeContext)
        {
            foreach (var p in properties)
            {
                addProperty(p.Item1, p.Item2, p.Item3);
            }
        }
        /// <summary>
        /// Passes null to the base because PropertyName is overridden to read the dictionary; with
        /// no properties yet, the single-property accessors throw until addProperty is called.
        /// </summary>
        public PropertyChangedExtendedEventArgs(Dictionary<string, object> propertyChangeContext = null) : base(null)
        {
            _propertyChangeContext = propertyChangeContext;
        }
        /// <summary>
        /// Throws ArgumentException for a name already added and ArgumentNullException for a null
        /// name.
        /// </summary>
        public void addProperty(string propertyName, object oldVal, object newVal)
        {
            var newTuple = new Tuple<object, object>(oldVal, newVal);
            _properties.Add(propertyName, newTuple);
        }
    }
}
