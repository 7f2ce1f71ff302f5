/*
 * Two Dictionary extensions: find the key holding the largest value, and count occurrences per
 * key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LORRAVIA
{
    public static class DictionaryUtil
    {
        /// <summary>
        /// Ties go to the later pair because &lt;= keeps the right one: {a:3, b:5, c:5} gives c. An
        /// empty dictionary gives default(TKey).
        /// </summary>
        public static TKey GetKeyOfGreatestValue<TKey, TValue> (this Dictionary<TKey, TValue> DictionaryToSearch ) where TValue : IComparable
        {
            if (DictionaryToSearch.Count == 0) { return default(TKey); }

            return DictionaryToSearch.Aggregate((l, r) => l.Value.CompareTo(r.Value) <= 0 ? r : l).Key;
        }


        // for HashSet see the second answer http://stackoverflow.com/questions/7303162/dictionary-update-if-exists-add-if-not
        public static void IncrementDictionaryEntryCount<T>(this Dictionary<T, int> dictionary, T key)
        {
            // TryGetValue leaves 0 for a missing key, so the first call stores 1.
            int currentValue;
            dictionary.TryGetValue(key, out currentValue);
            dictionary[key] = currentValue + 1;
        }
    }
}
