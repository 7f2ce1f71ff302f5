/*
 * Caches, per enum type, its name count and its distinct value count; aliased names make Count the
 * larger of the two.
 */
using System;
using System.Linq;

namespace LORRAVIA
{
    public static class EnumUtil<T> where T : Enum
    {
        public static readonly int Count = Enum.GetNames(typeof(T)).Length;
        public static readonly int UniqueValueCount = ((T[])Enum.GetValues(typeof(T))).Distinct().Count();
    }
}
