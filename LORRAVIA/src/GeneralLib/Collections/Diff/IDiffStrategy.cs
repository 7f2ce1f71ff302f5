using System.Collections.Generic;

namespace GeneralLib.Collections.Diff
{
    /// <summary>
    /// These values are bit flags. Equal is zero and so has no bit of its own.
    /// </summary>
    public enum Edit2Kind
    {
        Insert = 1 << 0,
        Delete = 1 << 1,
        Equal = 0,
    }
    
    public struct Edit2<T>
    {
        public Edit2Kind Kind;
        /// <summary>
        /// Position of the item in the first list and in the second list.
        /// </summary>
        public int Index1;
        public int Index2;
        public T Item;
    }

    public interface IDiffStrategy
    {
        /// <summary>
        /// Finds the <see cref="EditScript{T}">difference script</see> to align two collections.
        /// </summary>
        /// <typeparam name="T">The type of items to compare.</typeparam>
        /// <param name="list1">The first collection.</param>
        /// <param name="list2">The target collection.</param>
        /// <returns>A differencing script to align <paramref name="list1"/> with <paramref name="list2"/>.</returns>
        public EditScript<T> FindDiff<T>(IList<T> list1, IList<T> list2);
    }
}
