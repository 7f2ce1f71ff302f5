/*
 * Wraps struct keys and values in RefItem objects so a Dictionary holds them as class instances;
 * the IDictionary constructors wrap every pair first, and the others pass straight through to
 * Dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace LORRAVIA {
	/// <summary>
	/// No Equals or GetHashCode override here, so without a comparer two RefItems with equal values
	/// are distinct keys.
	/// </summary>
	public class RefItem<TItem> where TItem : struct 
	{
		public TItem Item { get; private set; }
		public RefItem(TItem item)
		{
			this.Item = item;
		}
	}
	public class ReferenceOnlyDictionary<TKey, TValue> 
		: Dictionary<RefItem<TKey>, RefItem<TValue>>
		where TKey : struct
		where TValue : struct
	{
		public ReferenceOnlyDictionary() : base()
		{
		}
		
		public ReferenceOnlyDictionary(int capacity) 
			: base(capacity)
		{
		}
		
		public ReferenceOnlyDictionary(int capacity, IEqualityComparer<RefItem<TKey>> comparer)
			: base(capacity, comparer)
		{
		}

		public ReferenceOnlyDictionary(IEqualityComparer<RefItem<TKey>> comparer)
			:base(comparer)
		{
		}

		public ReferenceOnlyDictionary(IDictionary<TKey, TValue> dictionary, IEqualityComparer<RefItem<TKey>> comparer)
			:base(ConvertToReferenceDictionary(dictionary), comparer)
		{
		}
		
		public ReferenceOnlyDictionary(IDictionary<TKey, TValue> dictionary)
			:base(ConvertToReferenceDictionary(dictionary))
		{
		}
		
		public ReferenceOnlyDictionary(SerializationInfo info, StreamingContext context)
			:base(info, context)
		{
		}
		
		/// <summary>
		/// Each key gets a fresh RefItem, so ToDictionary never sees a duplicate key.
		/// </summary>
		private static Dictionary<RefItem<TKey>,RefItem<TValue>> ConvertToReferenceDictionary(IDictionary<TKey, TValue> dict) 
		{
			return 
				dict.Select(kv => new KeyValuePair<RefItem<TKey>, RefItem<TValue>>(new RefItem<TKey>(kv.Key), new RefItem<TValue>(kv.Value)))
				.ToDictionary(x => x.Key, x => x.Value);
		}
	}
}
