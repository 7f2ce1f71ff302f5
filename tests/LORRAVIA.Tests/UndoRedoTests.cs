/*
 * Exercises two undo systems with small fake actions. The project's undo/redo manager is checked
 * for its stacks and for how the project's modified flag follows a save. The app action manager is
 * checked for the named snapshots it asks a state database to restore around each step. Each test
 * drives one manager through a fixed sequence, so later asserts depend on the stack or timeline
 * left by earlier steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LORRAVIA;
using LORRAVIA.AppActions;
using Xunit;

namespace LORRAVIA.Tests
{
    /// <summary>
    /// Tests in the same xUnit collection run one at a time, so this class does not overlap other
    /// tests that use the app data set up by TempAppData.Use.
    /// </summary>
    [Collection("AppData")]
    public class UndoRedoTests
    {
        /// <summary>
        /// Test action over a shared list. Do adds the item only when works is true and returns
        /// that flag, so a failing action leaves the list unchanged. Undo removes the first
        /// matching item.
        /// </summary>
        class AddItem : UndoableAction
        {
            readonly List<string> _list; readonly string _item; readonly bool _works;
            public AddItem(List<string> list, string item, bool works = true) : base("Add " + item) { _list = list; _item = item; _works = works; }
            public override bool Do() { if (_works) _list.Add(_item); return _works; }
            public override bool Undo() => _list.Remove(_item);
        }

        [Fact]
        public void ProjectUndoRedoTracksItsCleanState()
        {
            TempAppData.Use();
            var project = new Project(null, true, null, "t");
            var undo = project.UndoRedoManager;
            var list = new List<string>();
            var a = new AddItem(list, "a");
            Assert.True(undo.DoAction(a));
            Assert.True(undo.DoAction(new AddItem(list, "b")));
            // A failed action returns false and is not kept: after one undo and one redo the undo
            // stack holds two entries, a and b.
            Assert.False(undo.DoAction(new AddItem(list, "x", works: false)));
            Assert.True(project.IsModified);
            // the first undo comes before anything has read UndoStack
            Assert.True(undo.UndoAction());
            Assert.Equal(new[] { "a" }, list);
            Assert.True(undo.RedoAction());
            Assert.Equal(2, undo.UndoStack.Count);

            // Giving the project a location and notifying a save makes the current stack position
            // the clean point. Undoing from it leaves the project modified, and redoing back to it
            // clears IsModified.
            project.IsNewNoLocation = false;
            project.notifyAfterSave();
            Assert.True(undo.UndoAction());
            Assert.True(project.IsModified);
            Assert.True(undo.RedoAction());
            Assert.False(project.IsModified);

            // UndoActionsUntil undoes down to and including the action with the given ID, here
            // both b and a, so both move onto the redo stack.
            Assert.True(undo.UndoActionsUntil(a.ID));
            Assert.Empty(list);
            Assert.Equal(2, undo.RedoStack.Count);
            // Undo past the first action: nothing to undo.
            Assert.False(undo.CanUndo());
            // CanUndo reports the empty stack as false, but UndoAction on it throws.
            Assert.Throws<ArgumentOutOfRangeException>(() => undo.UndoAction());
            // A new action ends the redo branch.
            undo.DoAction(new AddItem(list, "c"));
            Assert.False(undo.CanRedo());
        }

        /// <summary>
        /// Fake state database that only logs save and restore calls, so the test can check which
        /// snapshot name the manager restored last.
        /// </summary>
        class State : IAppStateDatabase
        {
            public List<string> Log = new List<string>();
            public string BaseState => "base";
            public void SaveState(string name) => Log.Add("save " + name);
            public void RestoreState(string name) => Log.Add("restore " + name);
        }

        /// <summary>
        /// Counts undo and redo callbacks; setting FailRedo makes OnRedo report failure.
        /// </summary>
        class Step : IAppAction, IAppActionCallback
        {
            public Guid UID { get; } = Guid.NewGuid();
            public string Name { get; set; }
            public int Undone, Redone;
            public bool FailRedo;
            public bool Do() => true;
            public bool OnUndo() { Undone++; return true; }
            public bool OnRedo() { Redone++; return !FailRedo; }
        }

        [Fact]
        public void AppActionsRestoreTheStateBeforeEachStep()
        {
            // The third listener vetoes any action named vetoed, so Do returns false for it and
            // the timeline keeps only one and two.
            var manager = new AppActionManager(new AppActionManager.Listeners(null, null, a => a.Name != "vetoed"));
            var db = new State();
            manager.SetAppStateDatabase(db);
            Step one = new Step { Name = "one" }, two = new Step { Name = "two" };
            Assert.True(manager.Do(one));
            Assert.True(manager.Do(two));
            Assert.False(manager.Do(new Step { Name = "vetoed" }));
            Assert.Equal(2, manager.Timeline.Count);
            // Even a plain Do ends with a restore of the snapshot named by the new action's UID.
            Assert.Equal("restore " + two.UID, db.Log.Last());

            // Undoing two restores the snapshot named by one's UID, the state two started from.
            manager.Undo();
            Assert.Equal("restore " + one.UID, db.Log.Last());
            Assert.True(manager.Redo());
            Assert.Equal(1, two.Redone);

            // UndoUntil undoes through the given action. Two was already undone once and one
            // never, which gives the counts (1, 2), and the base state is restored last.
            manager.UndoUntil(one.UID.ToString());
            Assert.Equal("restore base", db.Log.Last());
            Assert.Equal((1, 2), (one.Undone, two.Undone));
            Assert.False(manager.AnyToUndo);
            Assert.Equal("No action to undo", Assert.Throws<AppActionException>(() => manager.Undo()).Message);

            // RedoUntil replays up to and including two, so two is again the last timeline entry.
            // An unknown UID passed to UndoUntil throws.
            manager.RedoUntil(two.UID.ToString());
            Assert.Equal("two", manager.Timeline.Last?.Name);
            Assert.Throws<AppActionException>(() => manager.UndoUntil(Guid.NewGuid().ToString()));

            // A redo that fails from the start of the timeline goes back to the base state.
            manager.UndoUntil(one.UID.ToString());
            // Only the redo callback fails; one was done and undone normally before this.
            one.FailRedo = true;
            Assert.False(manager.Redo());
            Assert.Equal("restore base", db.Log.Last());
        }
    }
}
