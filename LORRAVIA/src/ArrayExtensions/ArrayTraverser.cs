/*
 * Calls an action once for every element of an array of any rank, passing the array and the
 * element's index tuple. A walker steps that tuple like an odometer, with the first dimension
 * changing fastest.
 */
using System;

namespace LORRAVIA.ArrayExtensions
{
    public static class ArrayExtensions
    {
        public static void ForEach(this Array array, Action<Array, int[]> action)
        {
            // The do-while below calls the action before any check, so without this an empty array
            // would still get one call, at index zero.
            if (array.LongLength == 0) return;
            var walker = new ArrayTraverse(array);
            do action(array, walker.Position);
            while (walker.Step());
        }
    }

    internal class ArrayTraverse
    {
        public int[] Position;
        private readonly int[] maxLengths;

        public ArrayTraverse(Array array)
        {
            maxLengths = new int[array.Rank];
            for (int i = 0; i < array.Rank; ++i)
            {
                maxLengths[i] = array.GetLength(i) - 1;
            }
            Position = new int[array.Rank];
        }

        public bool Step()
        {
            for (int i = 0; i < Position.Length; ++i)
            {
                // For a 2x3 array the limits are [1,2]. From [1,0] the first index is at its
                // limit, so the second rises and the first resets, giving [0,1].
                if (Position[i] < maxLengths[i])
                {
                    Position[i]++;
                    for (int j = 0; j < i; j++)
                    {
                        Position[j] = 0;
                    }
                    return true;
                }
            }
            return false;
        }
    }
}
