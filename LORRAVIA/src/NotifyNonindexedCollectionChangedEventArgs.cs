/*
 * Extends the standard collection-changed arguments so a change can point at positions given by
 * iterator-provider objects instead of integer indexes. Most constructors pass straight to the
 * base. One constructor records new and old locations for a move, which OldLocation and
 * NewLocation return. The integer starting-index properties are hidden from callers that use this
 * type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace LORRAVIA
{
    public class NotifyNonIndexedCollectionChangedEventArgs : NotifyCollectionChangedEventArgs
    {
        /// <summary>
        /// Both locations stay null for every constructor except the four-argument one.
        /// </summary>
        private INonIndexedCollectionIteratorProvider _oldLocation = null;
        private INonIndexedCollectionIteratorProvider _newLocation = null;
        public NotifyNonIndexedCollectionChangedEventArgs(NotifyCollectionChangedAction action) : base(action)
        {
        }
        public NotifyNonIndexedCollectionChangedEventArgs(NotifyCollectionChangedAction action, object changedItem) : base(action, changedItem)
        {
        }
        public NotifyNonIndexedCollectionChangedEventArgs(NotifyCollectionChangedAction action, IList changedItems) : base(action, changedItems)
        {
        }
        public NotifyNonIndexedCollectionChangedEventArgs(NotifyCollectionChangedAction action, object newItem, object oldItem) : base(action, newItem, oldItem)
        {
        }
        public NotifyNonIndexedCollectionChangedEventArgs(NotifyCollectionChangedAction action, IList newItems, IList oldItems) : base(action, newItems, oldItems)
        {
        }

        /// <summary>
        /// The new location comes before the old one in the parameters. The base constructor this
        /// calls accepts only the Move action.
        /// </summary>
        public NotifyNonIndexedCollectionChangedEventArgs(NotifyCollectionChangedAction action, object changedItem, INonIndexedCollectionIteratorProvider newLocation, INonIndexedCollectionIteratorProvider oldLocation)
            // base class is going to throw an error if the index is < 0 so submit an ignored value
        : base(action, changedItem, 0,0)
        {
            _oldLocation = oldLocation;
            _newLocation = newLocation;
        }

        /// <summary>
        /// These properties hide the base ones with new rather than override them. Code that sees
        /// this type fails to compile when it uses them, but code holding the base type still reads
        /// the base indexes, which are 0 for a move.
        /// </summary>
        [Obsolete("These are not supported with non-indexed events.", true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new int OldStartingIndex { get { return -1; }}
        [Obsolete("These are not supported with non-indexed events.", true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new int NewStartingIndex { get { return -1; }}

        public INonIndexedCollectionIteratorProvider OldLocation { get { return _oldLocation;  } }
        public INonIndexedCollectionIteratorProvider NewLocation { get { return _newLocation;  } }
    }
}
