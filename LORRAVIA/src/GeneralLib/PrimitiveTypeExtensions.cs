/*
 * Small helpers: a dictionary lookup that falls back to a default value and can store it, and a
 * count of the decimal digits in an int.
 */
using System;
using System.Collections.Generic;

namespace GeneralLib
{
    public static class Lut 
    {
        public static V Get<K,V> (this Dictionary<K,V> dict, K key, V val_default, bool add = false)
        {
            // A null dictionary is replaced by an empty one, so the lookup misses and the default
            // is returned.
            dict = dict ?? (new Dictionary <K, V> ());

            if(!dict.TryGetValue (key, out V val))
            {
                val = val_default;
                if (add)
                {
                    dict.Add (key, val);
                }
            }

            return val;
        }
    }

    public static class IntExtension 
    {
        public static int Digits(this int n)
        {
            // The sign is dropped first, so -345 and 345 both give 3, and 0 gives 1.
            n = Math.Abs (n);

            if(n < 10)
                return 1;

            if (n < 100)
                return 2;

            if (n < 1000)
                return 3;

            if (n < 10000)
                return 4;

            if (n < 100000)
                return 5;

            if (n < 1000000)
                return 6;

            if (n < 10000000)
                return 7;

            if (n < 100000000)
                return 8;

            if (n < 1000000000)
                return 9;

            return 10;
        }
    }
}
