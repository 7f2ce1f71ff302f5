using System.Collections.Generic;

namespace LORRAVIA
{
    public static class ListExtension
    {
        /// <summary>
        /// A extension method for lists to initialize up to the capacity of the list
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="value"></param>
        public static List<T> InitializeUpToCapacity<T>(this List<T> list, T value)
        {
            // Appends Capacity items without clearing first, so a list that already holds items
            // grows beyond its old capacity.
            int capacity = list.Capacity;
            for(int loop = 0; loop < capacity; ++loop)
            {
                list.Add(value);
            }

            return list;
        }

        /// <summary>
        /// an overloaded method that will initialize to the default of the given type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <returns></returns>
        public static List<T> InitializeUpToCapacity<T>(this List<T> list)
        {
            // Fills with default(T): null, zero or false.
            return list.InitializeUpToCapacity(default);
        }

        public static List<T> SetElementsUpToCount<T>(this List<T> list, T value)
        {
            // Overwrites existing slots only; the list never grows here.
            for (int loop = 0; loop < list.Count; ++loop)
            {
                list[loop] = value;
            }

            return list;
        }
    }
}
