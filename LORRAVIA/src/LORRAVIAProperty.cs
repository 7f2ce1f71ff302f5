namespace LORRAVIA
{
    using System;

    /// <summary>
    /// Marks a property as reachable by property-path search. Kind is virtual so that subclasses
    /// can fix it to Selector or Collection.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Property, AllowMultiple=false)]
    public class SearchablePropertyAttribute : System.Attribute
    {
        /// <summary>
        /// Kind of property that is searchable.
        /// </summary>
        public virtual SearchablePropertyKind Kind { get; }

        /// <summary>
        /// Wether searching for this property may return properties whose type
        /// derives from the specified property type.
        /// </summary>
        /// <remarks>
        /// For collection properties, this will determine if derived types may 
        /// be part of a collection.
        /// </remarks>
        public bool AllowDerivedTypes { get; }

        /// <summary>
        /// Wether search values may specify this property to be a "final property".
        /// </summary>
        /// <remarks>
        /// If this property appears last in the property path, its validity of being
        /// the "final" property must at the moment be judged by the UI element directly.
        /// </remarks>
        public bool IsSearchableAsFinalProperty { get; }

        public SearchablePropertyAttribute(bool allowDerivedTypes = true, bool isSearchableAsFinalProperty = true)
        {
            this.AllowDerivedTypes = allowDerivedTypes;
            this.IsSearchableAsFinalProperty = isSearchableAsFinalProperty;
        }
    }

    [System.AttributeUsage(System.AttributeTargets.Property, AllowMultiple = false)]
    public class SearchableSelectorPropertyAttribute : SearchablePropertyAttribute
    {
        /// <summary>
        /// Each subclass fixes Kind with a property initializer, which replaces the base getter.
        /// </summary>
        public override SearchablePropertyKind Kind { get; } = SearchablePropertyKind.Selector;

        /// <summary>
        /// Location of the specified value selector.
        /// </summary>
        public SearchableSelectorLocation ValueSelectorLocation { get; }

        /// <summary>
        /// Location of the specified type selector.
        /// </summary>
        public SearchableSelectorLocation TypeSelectorLocation { get; }

        /// <summary>
        /// Name of the value selector property.
        /// </summary>
        public string ValueSelectorName { get; }

        /// <summary>
        /// Name of the type selector property.
        /// </summary>
        public string TypeSelectorName { get; }

        /// <summary>
        /// Wether possible selection values themselves may specify their properties to be
        /// "final properties".
        /// </summary>
        public bool IsSelectedValueSearchableAsFinalProperty { get; }

        /// <summary>
        /// The selector names are property names found at the given locations. By default both
        /// locations are InDeclaringClass.
        /// </summary>
        public SearchableSelectorPropertyAttribute(
            string valueSelectorName, string typeSelectorName,
            SearchableSelectorLocation valueSelectorLocation = SearchableSelectorLocation.InDeclaringClass,
            SearchableSelectorLocation typeSelectorLocation = SearchableSelectorLocation.InDeclaringClass,
            bool allowDerivedTypes = true, bool isSearchableAsFinalProperty = true, bool isSelectedValueSearchableAsFinalProperty = true
        ) : base(allowDerivedTypes, isSearchableAsFinalProperty)
        {
            this.ValueSelectorName = valueSelectorName;
            this.TypeSelectorName = typeSelectorName;
            this.ValueSelectorLocation = valueSelectorLocation;
            this.TypeSelectorLocation = typeSelectorLocation;
            this.IsSelectedValueSearchableAsFinalProperty = isSelectedValueSearchableAsFinalProperty;
        }
    }

    [System.AttributeUsage(System.AttributeTargets.Property, AllowMultiple = false)]
    public class SearchableCollectionPropertyAttribute : SearchablePropertyAttribute
    {
        public override SearchablePropertyKind Kind { get; } = SearchablePropertyKind.Collection;

        public Type TKey { get; }
        public Type TValue { get; }

        public SearchableCollectionPropertyAttribute(Type keyType, Type valueType,
            bool allowDerivedTypes = true, bool isSearchableAsFinalProperty = true
        ) : base(allowDerivedTypes, isSearchableAsFinalProperty)
        {
            this.TKey = keyType;
            this.TValue = valueType;
        }

        /// <summary>
        /// The single-type form assumes int keys and allows derived types and final-property use.
        /// </summary>
        public SearchableCollectionPropertyAttribute(Type valueType) : this(typeof(int), valueType, true, true)
        { }
    }
}
