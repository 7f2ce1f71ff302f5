/*
 * Checks StageDictionary, which maps stages to values. A value holds from the stage where it is
 * set until the next stage with a key, and a default answers stages before the first key. Stage
 * order comes from a small project whose stages are a list ordered by position. Copies hold
 * clones, Arxive drops keys whose value equals the one before, and RemoveAfter drops later keys.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using LORRAVIA;
using Xunit;

namespace LORRAVIA.Tests
{
    public class StageTests
    {
        // The application hands its staged project in; only the stage order is used here.
        class StagedProject : IStagedProject
        {
            /// <summary>
            /// A stage's place in this list is its order. A stage not in the list gets index -1,
            /// and plus past either end throws from the indexer.
            /// </summary>
            readonly ObservableCollection<Stage> _stages = new ObservableCollection<Stage>();
            public StagedProject(int n) { for (int i = 0; i < n; i++) _stages.Add(new Stage()); }
            /// <summary>
            /// A new read-only view each call, over the same list, so it sees later additions and
            /// removals.
            /// </summary>
            public ReadOnlyObservableCollection<Stage> Stages => new ReadOnlyObservableCollection<Stage>(_stages);
            public int getIndex(Stage stage) => _stages.IndexOf(stage);
            public bool lessThan(Stage s0, Stage s1) => getIndex(s0) < getIndex(s1);
            public bool lessThanOrEqual(Stage s0, Stage s1) => getIndex(s0) <= getIndex(s1);
            public int subtract(Stage s0, Stage s1) => getIndex(s0) - getIndex(s1);
            public Stage plus(Stage stage, int increment) => _stages[getIndex(stage) + increment];
            public Stage next(Stage stage) => plus(stage, 1);
            public Stage previous(Stage stage) => plus(stage, -1);
            public int NumStages => _stages.Count;
            public void addStage(Stage s) => _stages.Add(s);
            public bool removeStage(Stage s) => _stages.Remove(s);
            public bool IsStageImplicit => false;
            /// <summary>
            /// Units, property data and change notifications are not reached here, so they throw,
            /// return null or yield nothing.
            /// </summary>
            public PropertyData ExcavatedMaterialOb() => throw new NotSupportedException();
            public PropertyData DummyPropOb() => throw new NotSupportedException();
            public Units GetUnits() => throw new NotSupportedException();
            public KeyedEventProcessor<NotifyCollectionChangedEventArgs> KeyedStageCollectionChangeEventProc => null;
            public KeyedEventProcessor<NotifyCollectionChangedEventArgs> KeyedPreviewStageCollectionChangeEventProc => null;
            public event NotifyCollectionChangedEventHandler PreviewStageCollectionChange { add { } remove { } }
            public event ListChangedEventActionGenerator PreviewStageCollectionChangeActionGenerator { add { } remove { } }
            public event ListChangedEventActionGenerator PostStageCollectionChangeActionGenerator { add { } remove { } }
            public IEnumerable<ListChangedEventActionGenerator> getPreviewStageCollectionChangeActionGenerators() => Enumerable.Empty<ListChangedEventActionGenerator>();
            public IEnumerable<ListChangedEventActionGenerator> getPostStageCollectionChangeActionGenerators() => Enumerable.Empty<ListChangedEventActionGenerator>();
        }

        /// <summary>
        /// Clone copies Value and Equals compares it, which is what the copy and merge checks below
        /// exercise.
        /// </summary>
        class Load : StageableValues
        {
            public double Value;
            public override object Clone() => new Load { Value = Value };
            public override bool Equals(object o) => o is Load l && l.Value == Value;
            public override int GetHashCode() => Value.GetHashCode();
        }

        [Fact]
        public void StagedValuesHoldUntilTheNextStageThatSetsOne()
        {
            var project = new StagedProject(5);
            var s = project.Stages;
            // Stages with no key at or before them get the default -1.
            var loads = new StageDictionary<Load>(project, new Load { Value = -1 });
            Assert.Equal(-1, loads[s[2]].Value);
            // Keys are added out of order. s0 gets the default, s1 and s2 get key 1, and s3 and s4
            // get key 3, giving -1, 1, 1, 3, 3.
            loads.Add(s[3], new Load { Value = 3 });
            loads.Add(s[1], new Load { Value = 1 });
            // The value found at s[1] reports s[1] as its stage.
            Assert.Same(s[1], loads[s[1]].Stage);
            Assert.Equal(new[] { -1.0, 1, 1, 3, 3 }, s.Select(st => loads[st].Value));

            // A copy holds clones; equal neighbours are merged; later stages can be dropped.
            var copy = new StageDictionary<Load>(loads);
            Assert.NotSame(loads[s[1]], copy[s[1]]);
            // s[2] is given 1, equal to the value from s[1], so after Arxive only the keys s[1]
            // and s[3] remain.
            copy.Add(s[2], new Load { Value = 1 });
            copy.Arxive();
            Assert.Equal(new[] { s[1], s[3] }, copy.Keys);
            // Dropping the key at s[3] lets s[4] inherit 1 from s[1], while the original still
            // answers 3.
            copy.RemoveAfter(s[2]);
            Assert.Equal(1, copy[s[4]].Value);
            Assert.Equal(3, loads[s[4]].Value);

            // A new default answers the stages before the first key, even right after a lookup.
            var later = new StageDictionary<Load>(project, new Load { Value = -1 });
            later.Add(s[3], new Load { Value = 3 });
            Assert.Equal(-1, later[s[0]].Value);
            later.SetDefaultValue(new Load { Value = -2 });
            // s[1] also lies before the first key at s[3], so it gets the new default -2.
            Assert.Equal(-2, later[s[1]].Value);
        }
    }
}
