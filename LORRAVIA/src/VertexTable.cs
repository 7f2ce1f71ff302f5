/*
 * A table of text vertex rows that starts with ten empty rows and keeps in step with other
 * collections through the inherited listener mechanism. Its broadcast also calls the extra
 * ListItemChanged delegate after the registered listeners, inside the same _protected guard.
 * Changes arriving through OnVerticesChanged are placed by table position: an added row is
 * inserted right after the last row that holds numbers, ahead of any trailing empty rows, and a
 * removal looks the item up in this table.
 */
using System;
using System.Linq;
using System.Collections.Specialized;

namespace LORRAVIA
{
    public class VertexTable : ObservableCollectionWithIndexedEvents<ObservableVertex3DText>
    {
        /// <summary>
        /// Called from broadcast after the indexed listeners; unlike them, it never skips the
        /// sender.
        /// </summary>
        public ListIndexedItemChangedEvent ListItemChanged;

        public VertexTable() : base()
        {
            // Add empty entries to the table
            AddEntries(0, 10);
        }

        internal override void broadcast(Object sender, NotifyCollectionChangedEventArgs args)
        {
            if (!_protected)
            {
                _protected = true;
                foreach (ListIndexedItemChangedEvent changedEvent in indexed_item_changed_events)
                {
                    // ignore the event sender
                    IOnVertexChangedEvent changedEventSender = changedEvent.Target as IOnVertexChangedEvent;
                    IOnVertexChangedEvent senderEvent = sender as IOnVertexChangedEvent;
                    if (changedEvent != null && changedEventSender != senderEvent) {
                        changedEvent(this, args);
                    }
                }
                // Reached only when the guard was open, so changes made while protected reach
                // neither the listeners nor this delegate.
                if (ListItemChanged != null) {
                    ListItemChanged(this, args);
                }
                _protected = false;
            }
        }

        public void AddEntries(Int32 start_index, Int32 n)
        {
            // Clamps start_index into 0..Count: for example, -3 becomes 0, and 50 on a ten-row
            // table becomes 10, which appends at the end.
            if(start_index < 0)
            {
                start_index = 0;
            }
            if(start_index >= this.Count)
            {
                start_index = this.Count;
            }
            // Each new row goes in at the same index, pushing the earlier new rows down; an n of
            // zero or less adds nothing.
            for (Int32 i =0; i < n; i++)
            {
                ObservableVertex3DText item = new ObservableVertex3DText();
                // The container is set before Insert so the row can report its position at once.
                item.setContainer(this);
                this.Insert(start_index, item);
            }
        }

        public override void OnVerticesChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            this._protected = true;
            if (args != null)
            {
                switch (args.Action)
                {
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                        {
                            if (args.NewItems != null)
                            {
                                foreach (ObservableVertex3DText item in args.NewItems)
                                {
                                    // Gives the position the item would take if the incoming items
                                    // were appended. Example: with ten rows, numbers in rows 0-2
                                    // and the first incoming item, index is 10,
                                    // FindLastNonEmptyData returns 3, and the item is inserted at
                                    // row 3. For the next item, Count is 11 and index is 12, so it
                                    // lands at row 4 if the first holds numbers.
                                    int index = this.Count + args.NewItems.IndexOf(item);
                                    Int32 lastDataRow = this.FindLastNonEmptyData(index);
                                    // Equal only when index is 0 or the row just before index
                                    // holds numbers, that is, when no empty rows trail the data,
                                    // so the item is appended.
                                    if(index == lastDataRow)
                                    {
                                        this.Add(item);
                                    } else
                                    {
                                        // insert at the last non empty data index to auto jump to next row
                                        this.Insert(lastDataRow, item);
                                        
                                    }
                                }
                            }
                        }
                        break;

                    case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                        {
                            if (args.OldItems != null)
                            {
                                foreach (ObservableVertex3DText item in args.OldItems)
                                {
                                    // Uses the item's position in this table, and skips the
                                    // row if that is -1.
                                    Int32 i = this.IndexOf(item);
                                    if (i != -1)
                                    {
                                        this.RemoveAt(i);
                                    }
                                }
                            }
                        }
                        break;

                    case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                        {
                            if (args.NewItems != null)
                            {
                                for (Int32 i = 0; i < args.NewItems.Count; i++)
                                {
                                    ObservableVertex3DText newItem = (ObservableVertex3DText)args.NewItems[i];
                                    // The position in the item's own container; it must fall
                                    // inside this table, because the indexer is used without a
                                    // check.
                                    Int32 index = newItem.IndexOfItem;
                                    this[index] = newItem;
                                }
                            }
                        }
                        break;

                    case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                        {
                            // A Reset empties the table, including its empty rows.
                            this.Clear();
                        }
                        break;
                }
            }
            this._protected = false;
        }

        /// <summary>
        /// Walks back from the row before input and returns the index just after the nearest row
        /// whose coordinates all parse, or 0 if no row does. It returns input itself when that
        /// previous row parses or when input is 0 or less. Rows at or past Count count as empty.
        /// Example: numbers in rows 0-1 and an input of 6 give 2.
        /// </summary>
        public Int32 FindLastNonEmptyData(Int32 input) {
            Int32 lastDataIndex = input;

            for (Int32 i = input - 1; i >= 0; i--)
            {
                Boolean nonEmpty = false;
                if (i < this.Count) {
                    Double[] dummy;
                    nonEmpty = this[i].IsNumerical(out dummy);
                }
                if (i >= 0)
                {
                    if (nonEmpty) { 
                        break;
                    }
                }             
                lastDataIndex = i;
            }
            return lastDataIndex;
        }
    }
}
