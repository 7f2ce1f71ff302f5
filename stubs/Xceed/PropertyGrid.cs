// Stand-in for Xceed.Wpf.Toolkit (Extended WPF Toolkit, not served here): the property-grid attribute and item types the code names.
using System;
using System.Collections.Generic;

namespace Xceed.Wpf.Toolkit.PropertyGrid.Attributes
{
    /// <summary>Position of a property in a property grid.</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class PropertyOrderAttribute : Attribute
    {
        public int Order { get; }
        public PropertyOrderAttribute(int order) { Order = order; }
    }

    /// <summary>Names the IItemsSource type whose values a property grid offers for a property.</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class ItemsSourceAttribute : Attribute
    {
        public Type Type { get; }
        public ItemsSourceAttribute(Type type) { Type = type; }
    }

    public interface IItemsSource
    {
        ItemCollection GetValues();
    }

    public class Item
    {
        public object Value { get; set; }
        public string DisplayName { get; set; }
    }

    /// <summary>Values with the names a property grid shows for them.</summary>
    public class ItemCollection : List<Item>
    {
        public void Add(object value, string displayName)
        {
            Add(new Item { Value = value, DisplayName = displayName });
        }
    }
}

namespace Xceed.Wpf.Toolkit.PropertyGrid.Editors
{
    /// <summary>Named as the editor type of a collection property; a property grid would create it.</summary>
    public class CollectionEditor
    {
    }
}
