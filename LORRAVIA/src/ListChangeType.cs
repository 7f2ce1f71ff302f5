/*
 * Records list edits as item, index and added-or-removed entries, kept in the order they are
 * appended.
 */
using System;
using System.Collections.Generic;


namespace LORRAVIA
{
    public struct ListChangeType
    {
        public int Index { get; private set; }
        public bool IsAddition { get; private set; }
        /// <summary>
        /// Derived, not stored: a default ListChangeType has IsAddition false, so it reads as a
        /// removal at index 0.
        /// </summary>
        public bool IsRemoval { get { return !IsAddition; } }

        public ListChangeType(int index, bool isAddition)
        {
            Index = index;
            IsAddition = isAddition;
        }
    }

    /// <summary>
    /// Entries are only appended, in call order, and nothing here checks that an index fits any
    /// list.
    /// </summary>
    public class ListChanges<T> : List<Tuple<T, ListChangeType>>
    {
        public void ChangeListWithAdd(T changeItem, int changeAtIndex)
        {
            ListChangeType change_type = new ListChangeType(changeAtIndex, true);
            Add(new Tuple<T, ListChangeType>(changeItem, change_type));
        }

        public void ChangeListWithRemove(T changeItem, int changeAtIndex)
        {
            ListChangeType change_type = new ListChangeType(changeAtIndex, false);
            Add(new Tuple<T, ListChangeType>(changeItem, change_type));
        }
    }

}
