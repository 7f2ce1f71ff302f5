/*
 * Keyed collection that raises CollectionChanged after each insert, replace, remove and clear, and
 * offers read-only key lookups; subclasses still supply the key for each item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace LORRAVIA
{
	public abstract class LORRAVIAKeyedCollection<TKey, TValue> : KeyedCollection<TKey, TValue>, IReadOnlyObservableKeyedCollection<TKey, TValue>
	{
		public bool ReadOnlyContainsKey(TKey key)
		{
			return Contains(key);
		}

		/// <summary>
		/// Checks Contains first so the indexer, which throws on a missing key, is only reached for
		/// a present key; otherwise value gets default(TValue).
		/// </summary>
		public bool ReadOnlyTryGetValue(TKey key, out TValue value)
		{
			bool mightContain = Contains(key);
			if (mightContain)
			{
				value = this[key];
				return mightContain;
			}
			value = default(TValue);
			return mightContain;
		}

		public event NotifyCollectionChangedEventHandler CollectionChanged;

		protected override void ClearItems()
		{
			base.ClearItems();
			if (CollectionChanged != null)
			{
				CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
			}
		}

		protected override void InsertItem(int index, TValue item)
		{
			base.InsertItem(index, item);
			if (CollectionChanged != null)
			{
				CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
			}
		}

		protected override void SetItem(int index, TValue item)
		{
			// The old item is read before base.SetItem overwrites that slot, so the Replace event
			// can carry both items.
			object replacedItem = this.Items[index];
			base.SetItem(index, item);
			if (CollectionChanged != null)
			{
				CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, item, replacedItem));
			}
		}

		protected override void RemoveItem(int index)
		{
			// Read before removal, since afterwards this index holds the next item or is out of
			// range.
			object replacedItem = this.Items[index];
			base.RemoveItem(index);
			if (CollectionChanged != null)
			{
				CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, replacedItem));
			}
		}
	}
}
