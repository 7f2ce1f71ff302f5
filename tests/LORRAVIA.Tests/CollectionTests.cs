/*
 * Checks the LORRAVIA and GeneralLib collections through the events they raise: each test
 * subscribes a recorder to CollectionChanged, changes the collection, and compares the recorded
 * actions and items with the change it made. The tests cover a linked list whose nodes the caller
 * holds, a hash set that reports only real additions and removals, several collections that report
 * a clear as one reset, relaying between indexed collections, suppressed notifications, and the
 * Myers diff.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using GeneralLib.Collections;
using GeneralLib.Collections.Diff;
using LORRAVIA;
using Xunit;

namespace LORRAVIA.Tests
{
    public class CollectionTests
    {
        // A plain item: under Mono, DependencyObject.Equals (and so PropertyChangedRaiser's)
        // throws NotImplementedException.
        class Item : INotifyPropertyChanged { public string Name; public event PropertyChangedEventHandler PropertyChanged; }

        // The list hands out no nodes; its caller keeps them (here through the protected list).
        class Nodes : ObservableLinkedList<Item>
        {
            /// <summary>
            /// Item does not override Equals, so Find returns the node holding this exact instance,
            /// or a Node with a null Iterator when it is absent.
            /// </summary>
            public Node At(Item item) => new Node { Iterator = _underlyingList.Find(item) };
        }
        class Node : IObservableLinkedListIteratorProvider<Item> { public LinkedListNode<Item> Iterator { get; set; } }

        [Fact]
        public void LinkedListSwapsMovesAndReportsLocations()
        {
            var list = new Nodes();
            Item a = new Item { Name = "a" }, b = new Item { Name = "b" }, c = new Item { Name = "c" };
            var events = new List<NotifyNonIndexedCollectionChangedEventArgs>();
            list.CollectionChanged += (s, e) => events.Add(e);
            list.Add(a); list.Add(b); list.Add(c);
            Node first = list.At(a), last = list.At(c);

            // From a b c, a move between the two end nodes gives c b a: the items at those nodes
            // trade places, and the event names last as the new location and first as the old.
            list.Move(last, first);
            Assert.Equal("cba", string.Concat(list.Select(i => i.Name)));
            Assert.Equal(NotifyCollectionChangedAction.Move, events.Last().Action);
            Assert.Same(last, events.Last().NewLocation);
            Assert.Same(first, events.Last().OldLocation);

            // After the swap, first holds c, so setting b there reports c as the replaced item.
            list.Set(first, b);
            Assert.Same(c, events.Last().OldItems[0]);
            Assert.True(list.Remove(last));
            Assert.Equal(2, list.Count);
        }

        [Fact]
        public void HashSetReportsOnlyRealChanges()
        {
            // The initializer adds 1 and 2 before the handler is attached, so those two additions
            // are not recorded.
            var set = new ObservableHashSet<int> { 1, 2 };
            var events = new List<NotifyCollectionChangedEventArgs>();
            ((INotifyCollectionChanged)set).CollectionChanged += (s, e) => events.Add(e);
            // Adding an item already present returns false and raises nothing.
            Assert.False(set.Add(2));
            set.UnionWith(new[] { 2, 3, 4 });
            // Single passes only because the failed Add raised no event; 2 was already present, so
            // only 3 and 4 are reported.
            Assert.Equal(new[] { 3, 4 }, events.Single().NewItems.Cast<int>());
            // With {1,5}, 1 is removed and 5 added in one Replace event, turning {1,2,3,4} into
            // {2,3,4,5}.
            set.SymmetricExceptWith(new[] { 1, 5 });
            Assert.Equal(NotifyCollectionChangedAction.Replace, events.Last().Action);
            Assert.Equal(new[] { 2, 3, 4, 5 }, set.OrderBy(i => i));
            // Intersecting with nothing empties the set.
            set.IntersectWith(new int[0]);
            Assert.Empty(set);
            Assert.Equal(NotifyCollectionChangedAction.Remove, events.Last().Action);
        }

        [Fact]
        public void NotifyingCollectionsReportEachChangeOnceAndAClearAsAReset()
        {
            var events = new List<NotifyCollectionChangedAction>();
            var finalizable = new FinalizableHashSet<int> { 1 };
            finalizable.CollectionChanged += (s, e) => events.Add(e.Action);
            finalizable.Clear();
            Assert.Equal(NotifyCollectionChangedAction.Reset, Assert.Single(events));

            events.Clear();
            var delayed = new DelayedObservableHashSet<int> { 1 };
            // Forcing before subscribing keeps any pending notice of the initial 1 out of the
            // record, so the Clear is the only change seen.
            delayed.ForceNotification();
            delayed.CollectionChanged += (s, e) => events.Add(e.Action);
            delayed.Clear();
            delayed.ForceNotification();
            Assert.Equal(NotifyCollectionChangedAction.Reset, Assert.Single(events));

            events.Clear();
            var list = new LORRAVIAObservableCollection<int>();
            list.CollectionChanged += (s, e) => events.Add(e.Action);
            list.Add(1);
            list.Clear();
            Assert.Equal("Add Reset", string.Join(" ", events));
        }

        [Fact]
        public void IndexedCollectionsRelayChangesToTheirListeners()
        {
            var source = new ObservableCollectionWithIndexedEvents<ObservableVertex2D>();
            var copy = new ObservableCollectionWithIndexedEvents<ObservableVertex2D>();
            // copy now receives the changes made on source.
            source.AddListener(copy);
            var rows = new List<ObservableVertex2D> { new ObservableVertex2D { X = 1 }, new ObservableVertex2D { X = 2 } };
            // A null sender is not a listener, so the two vertices reach copy as well.
            source.AddItemBySender(rows, null);
            Assert.Equal(new[] { 1.0, 2 }, copy.Select(v => v.X));
            // A change made by the listener itself is not sent back to it.
            source.AddItemBySender(new List<ObservableVertex2D> { new ObservableVertex2D() }, copy);
            Assert.Equal(3, source.Count);
            Assert.Equal(2, copy.Count);
        }

        [Fact]
        public void SuppressedChangesEndInOneReset()
        {
            var list = new SuppressablePreviewableObservableCollection<int> { 1 };
            var events = new List<NotifyCollectionChangedAction>();
            list.CollectionChanged += (s, e) => events.Add(e.Action);
            // While suppressed, Add and RemoveAt change the list without raising events, and
            // PreSuppressedCollection keeps the contents from before suppression began.
            list.beginSuppressedActions();
            list.Add(2); list.RemoveAt(0);
            Assert.Equal(new[] { 1 }, list.PreSuppressedCollection);
            list.endSuppressedActions();
            Assert.Equal(NotifyCollectionChangedAction.Reset, Assert.Single(events));
        }

        [Fact]
        public void MyersDiffFindsTheShortestEditScript()
        {
            var script = new DiffService().FindDiff("ABCABBA".ToList(), "CBABAC".ToList());
            // ABCABBA becomes CBABAC with 5 edits, deletions and insertions counted together.
            Assert.Equal(5, script.EditDistance);
            // Applying the script to the first list gives the second.
            Assert.Equal("CBABAC", string.Concat(script.Where(e => e.Kind != Edit2Kind.Delete).Select(e => e.Item)));
            // Dropping the inserts gives back the first list, so each unchanged item appears once
            // and in order.
            Assert.Equal("ABCABBA", string.Concat(script.Where(e => e.Kind != Edit2Kind.Insert).Select(e => e.Item)));
            Assert.Empty(new DiffService().FindDiff(new List<int>(), new List<int>()));
        }
    }
}
