/*
 * Extension helpers over lists, hash sets, dictionaries and general sequences. The add, remove and
 * lookup helpers work one element at a time through the collection's own Add, Remove or Contains,
 * so the collection's equality comparer decides what counts as a match. The dictionary helpers
 * keep a list or set of values per key and create that entry when the key gets its first value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Serilog;
namespace LORRAVIA
{
    public static class CollectionUtil
    {
        /// <summary>
        /// Any stops at the first element, so a lazy sequence is read no further than one element;
        /// the result is true when nothing is yielded.
        /// </summary>
        public static bool Empty<T>(this IEnumerable<T> enumerable) { return !enumerable.Any(); }

        /// <summary>
        /// Compares with the object == operator, so a match means the same instance, not an equal
        /// one. Returns the first matching index, or -1 when nothing matches or the list is empty.
        /// </summary>
        public static int IndexOfReference(this IList listToSearch, object item)
        {
            for (int i = 0; i < listToSearch.Count; i++)
            {
                if (item == listToSearch[i]) { return i; }
            }
            return -1;
        }
        #region HashSet Extensions
            /// <summary>
            /// A null range is a no-op; elements already in the set are skipped by HashSet.Add.
            /// </summary>
            public static void AddRange<T>(this HashSet<T> hashSet, IEnumerable<T> range)
            {
                if (range == null) { return; }
                foreach (T element in range)
                {
                    hashSet.Add(element);
                }
            }

            /// <summary>
            /// Called with no arguments, range is an empty array; only an explicit null reaches the
            /// guard.
            /// </summary>
            public static void AddRange<T>(this HashSet<T> hashSet, params T[] range)
            {
                if (range == null) { return; }
                foreach (T element in range)
                {
                    hashSet.Add(element);
                }
            }

            /// <summary>
            /// Elements absent from the set are ignored, as is a null range.
            /// </summary>
            public static void RemoveRange<T>(this HashSet<T> hashSet, IEnumerable<T> range)
            {
                if (range == null) { return; }
                foreach (T element in range)
                {
                    hashSet.Remove(element);
                }
            }

            public static void RemoveRange<T>(this HashSet<T> hashSet, params T[] range)
            {
                if (range == null) { return; }
                foreach (T element in range)
                {
                    hashSet.Remove(element);
                }
            }


            /// <summary>
            /// Stops at the first element the set contains; an empty other gives false.
            /// </summary>
            public static bool AnyCommonElements<T>(this HashSet<T> hashSet, IEnumerable<T> other)
            {
                foreach (T element in other)
                {
                    if (hashSet.Contains(element)) { return true; }
                }

                return false;
            }
        #endregion
            /// <summary>
            /// Remove drops only the first occurrence, so each element of range removes one match:
            /// removing {2} from [2, 2, 3] leaves [2, 3].
            /// </summary>
            public static void RemoveRange<T>(this IList<T> list, IEnumerable<T> range)
            {
                foreach (T element in range)
                {
                        list.Remove(element);
                }
            }
            /// <summary>
            /// The cast steers the call to List&lt;T&gt;'s own AddRange(IEnumerable&lt;T&gt;); a
            /// null list or null range leaves everything unchanged.
            /// </summary>
            public static void AddRange<T>(this List<T> list, params T[] range)
            {
                if (list == null || range == null) { return; }
                list.AddRange((IEnumerable<T>)range);
            }

            public static void AddRange<T>(this IList<T> enumerable, IEnumerable<T> range)
            {
                foreach (T element in range)
                {
                    enumerable.Add(element);
                }
            }

            /// <summary>
            /// Elements that are not DerivedType fail the is test and are dropped, and so are
            /// nulls. The result is lazy and filters again on each enumeration.
            /// </summary>
            public static IEnumerable<DerivedType> CastApplicable<BaseType, DerivedType>(this IEnumerable<BaseType> collection)
            {
                return collection.Where(i => i is DerivedType).Cast<DerivedType>();
            }

        /// <summary>
        /// Reads the sequence twice, once for Count to size the list and once to clone, so the
        /// sequence must yield the same elements both times. How deep each copy goes is up to each
        /// element's Clone.
        /// </summary>
        public static List<T> DeepClone<T>(this IEnumerable<T> collection) where T : ICloneable
        {
            List<T> clonedCollection = new List<T>(collection.Count());
            foreach (T element in collection)
            {
                clonedCollection.Add((T)element.Clone());
            }
            return clonedCollection;
        }


        public static T DeepCopyClone<T>(this T originalObject)
        {
            return (T)ObjectExtension.Copy(originalObject);
        }

        public static int UpperBound<T>(this IList<T> collection) { return collection.Count - 1; }
        public static void RemoveLast<T>(this IList<T> collection) { collection.RemoveAt(collection.Count - 1); }

        /// <summary>
        /// The first value for a new key creates its list; later values append, and duplicates are
        /// kept.
        /// </summary>
        public static void AddValue<TKey, TValue>(this Dictionary<TKey, List<TValue>> dictionary, TKey key, TValue value)
        {
            List<TValue> valueList;
            if (dictionary.TryGetValue(key, out valueList))
            {
                valueList.Add(value);
            }
            else
            {
                dictionary[key] = new List<TValue>{value};
            }
        }

        /// <summary>
        /// Set-valued variant: a value already present under the key is not added twice.
        /// </summary>
        public static void AddValue<TKey, TValue>(this Dictionary<TKey, HashSet<TValue>> dictionary, TKey key, TValue value)
        {
            HashSet<TValue> valueList;
            if (dictionary.TryGetValue(key, out valueList))
            {
                valueList.Add(value);
            }
            else
            {
                dictionary[key] = new HashSet<TValue> {value};
            }
        }

        /// <summary>
        /// Generic types are invariant, so this binds only to dictionaries declared with
        /// IEnumerable&lt;TValue&gt; values; a Dictionary with List values does not match it. A
        /// missing key gives false.
        /// </summary>
        public static bool ContainsKeyValue<TKey, TValue>(this Dictionary<TKey, IEnumerable<TValue>> dictionary, TKey key, TValue value)
        {
            IEnumerable<TValue> valueList;
            return (dictionary.TryGetValue(key,out valueList) && valueList.Contains(value));
        }
        public static bool ContainsKeyValue<TKey, TValue>(this Dictionary<TKey, HashSet<TValue>> dictionary, TKey key, TValue value)
        {
            HashSet<TValue> valueSet;
            return (dictionary.TryGetValue(key, out valueSet) && valueSet.Contains(value));
        }
    }
}
