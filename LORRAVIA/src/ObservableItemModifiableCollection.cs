/*
 * An ObservableCollection that also watches each item's PropertyChanged. When the item allows it,
 * the change is reported as a Replace of that item with itself. Each path that adds an item hooks
 * one shared handler, and each path that removes or replaces an item unhooks it. Base add and
 * remove notifications are relayed through an overriding CollectionChanged event, so both kinds
 * reach the same subscribers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace LORRAVIA
{
    public class ObservableItemModifiableCollection<T> : ObservableCollection<T> where T : IObservableModifiableItem
    {
        /// <summary>
        /// One delegate instance is shared so that -= finds and removes exactly the handler that +=
        /// added.
        /// </summary>
        protected PropertyChangedEventHandler _itemPropertyChangedEventHandler;
        public ObservableItemModifiableCollection()
        {
            InitializeHandlers();
        }
        private void InitializeHandlers()
        {
            _itemPropertyChangedEventHandler = new PropertyChangedEventHandler(ItemPropertyChanged);
            // base.CollectionChanged subscribes to the base class's own event, which it still
            // raises on adds and removes. BaseCollectionChanged forwards those into the overriding
            // event.
            base.CollectionChanged += BaseCollectionChanged;
        }

        public ObservableItemModifiableCollection(List<T> list) : base(list)
        {
            InitializeHandlers();
            foreach (T item in list)
            {
                item.PropertyChanged += _itemPropertyChangedEventHandler;
            }
        }

        public ObservableItemModifiableCollection(IEnumerable<T> collection) : base(collection)
        {
            InitializeHandlers();
            foreach (T item in this.Items)
            {
                item.PropertyChanged += _itemPropertyChangedEventHandler;
            }
        }

        private void BaseCollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
        {
            CollectionChanged?.Invoke(this, e);
        }

        private void ItemPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // The item decides through ShouldFireReplaceChange whether a property change counts.
            // The event then carries sender as both the new item and the old item.
            if ((sender as IObservableModifiableItem).ShouldFireReplaceChange())
            {
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, sender, sender));
            }
        }

        public override event NotifyCollectionChangedEventHandler CollectionChanged;

        protected override void InsertItem(int index, T item)
        {
            item.PropertyChanged += _itemPropertyChangedEventHandler;
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            // Unhooks before the base removal, while the index still points at the outgoing item.
            this.Items[index].PropertyChanged -= _itemPropertyChangedEventHandler;
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, T item)
        {
            // The outgoing item is unhooked and the incoming item is hooked before the base
            // replaces it at this index.
            this.Items[index].PropertyChanged -= _itemPropertyChangedEventHandler;
            item.PropertyChanged += _itemPropertyChangedEventHandler;
            base.SetItem(index, item);
        }
        protected override void ClearItems()
        {
            // The base only reports Reset and gives no items, so each item is unhooked here first.
            foreach(T item in this.Items)
            {
                item.PropertyChanged -= _itemPropertyChangedEventHandler;
            }
            base.ClearItems();
        }
    }
}
