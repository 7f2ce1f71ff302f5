/*
 * Keeps an undo/redo history of application actions on a timeline, which is a list plus a pointer
 * to the last applied action. After an action succeeds, the optional state database saves the
 * application state under the action's UID. Undo restores the state saved by the action before it,
 * or the base state, and then runs the action's undo callback. Redo restores the state saved under
 * the next action's UID and then runs its redo callback. Listeners see adds, undos and redos, and
 * TimelineChanged fires after every pointer move.
 */
using LORRAVIA.IO;
using System;
using System.Collections.Generic;
namespace LORRAVIA.AppActions
{
    public sealed class AppActionManager
    {
        /// <summary>
        /// Read-only view of the history. Pointer is the index of the last applied item, or -1 when
        /// none is applied; Last and Next are null when no such item exists.
        /// </summary>
        public interface IReadOnlyTimeline<T> where T : struct
        {
            int Pointer { get; }
            T? Last { get; }
            T? Next { get; }
            int Count { get; }
            IReadOnlyList<T> Items { get; }
            IReadOnlyList<T> GetItems(int index, int count, bool reverse = false);
        }

        public delegate void TimelineChangedHandler(IReadOnlyTimeline<AppActionInfo> sender);

        /// <summary>
        /// PostDo runs after a first do and after each successful redo, PostUndo runs after an
        /// undo, and PreAdd can veto recording a freshly done action.
        /// </summary>
        public sealed class Listeners
        {
            public delegate bool PreviewListener(_IAppAction action);
            public delegate void Listener(_IAppAction action);

            public readonly Listener PostDo;
            public readonly Listener PostUndo;
            public readonly PreviewListener PreAdd;

            public Listeners(Listener postDo, Listener postUndo, PreviewListener preAdd)
            {
                PostDo = postDo;
                PostUndo = postUndo;
                PreAdd = preAdd;
            }
        }

        enum ExceptionType
        {
            NoUndo,
            NoRedo,
            UndoFailed,
            NotUndoableUntilTarget,
            NotRedoableUntilTarget,
            TargetNotFound
        }

        /// <summary>
        /// p[0] must be the target uid string for TargetNotFound and the action for UndoFailed and
        /// the two NotXxxUntilTarget types; NoUndo and NoRedo take no parameters. Passing the wrong
        /// type throws InvalidCastException while the message is being built.
        /// </summary>
        static AppActionException _exception(ExceptionType type, params object[] p)
        {
            string p_uid(object[] parms) => (string)parms[0];
            _IAppAction p_action(object[] parms) => (_IAppAction)parms[0];

            return new AppActionException(
                type switch {
                    ExceptionType.NoUndo => "No action to undo",
                    ExceptionType.NoRedo => "No action to redo",
                    ExceptionType.UndoFailed => $"Could not undo action {p_action(p).UID} \"{p_action(p).Name}\"",
                    ExceptionType.NotUndoableUntilTarget => $"One or more actions until {p_action(p).UID} \"{p_action(p).Name}\" are not undoable.",
                    ExceptionType.NotRedoableUntilTarget => $"One or more actions until {p_action(p).UID} \"{p_action(p).Name}\" are not redoable.",
                    ExceptionType.TargetNotFound => $"Action {p_uid(p)} not found.",
                    _ => default
                }
            );
        }

        /// <summary>
        /// Null when the parameterless constructor is used, so every listener call below is
        /// null-conditional.
        /// </summary>
        readonly Listeners _listeners;

        /// <summary>
        /// Optional. While it is null, saves and restores do nothing, and the state name for "no
        /// action applied" is null.
        /// </summary>
        _IAppStateDatabase _appStateDatabase;

        #region Timeline class
        /// <summary>
        /// Entries up to and including _pointer are applied, and entries after it can be redone.
        /// _pointer == -1 means nothing is applied.
        /// </summary>
        private class _Timeline<T>
        {
            protected int _pointer = -1;
            protected readonly List<T> _stack = new List<T>();

            public int Pointer => _pointer;
            public bool AtStart => _pointer == -1;
            public bool AtEnd => _pointer == _stack.Count - 1;
            /// <summary>
            /// List indexing throws ArgumentOutOfRangeException here when AtStart, and on Next when
            /// AtEnd, so callers check those first.
            /// </summary>
            public T Last => _stack[_pointer];
            public T Next => _stack[_pointer + 1];

            void _assert(int index) { }

            /// <summary>
            /// Drops every entry after head unless the pointer already sits on the final entry.
            /// </summary>
            void _setHead(int head)
            {
                if (!AtEnd)
                    _stack.RemoveRange(head + 1, _stack.Count - head - 1);
            }

            /// <summary>
            /// Example: with [A,B,C] and pointer 0, Add(D) moves the pointer to 1 and overwrites B,
            /// giving [A,D,C]. _setHead(1) then removes C, leaving [A,D]. Adding therefore always
            /// discards the redo branch.
            /// </summary>
            public void Add(T frame)
            {
                ++_pointer;
                if (_pointer == _stack.Count)
                {
                    _stack.Add(frame);
                    return;
                }
                _stack[_pointer] = frame;
                _setHead(_pointer);
            }

            public T At(int index)
            {
                _assert(index);
                return _stack[index];
            }

            public void GoTo(int index)
            {
                _assert(index);
                _pointer = index;
            }

            /// <summary>
            /// No range check applies here; Undo and Redo test AtStart or AtEnd before moving one
            /// step.
            /// </summary>
            public void Advance(int offset)
            {
                _pointer += offset;
                _assert(_pointer);
            }
        }
        #endregion

        #region ActionTimeline class
        /// <summary>
        /// Stores the actions themselves but exposes only AppActionInfo copies, with each UID
        /// converted to a string.
        /// </summary>
        private sealed class ActionTimeline : _Timeline<_IAppAction>, IReadOnlyTimeline<AppActionInfo>
        {
            #region IReadOnlyTimeline<AppActionInfo> impl
            int IReadOnlyTimeline<AppActionInfo>.Pointer => _pointer;
            /// <summary>
            /// Unlike the base Last and Next, these return null at the ends instead of throwing.
            /// </summary>
            AppActionInfo? IReadOnlyTimeline<AppActionInfo>.Last => AtStart ? default(AppActionInfo?) : new AppActionInfo(Last.Name, Last.UID.ToString());
            AppActionInfo? IReadOnlyTimeline<AppActionInfo>.Next => AtEnd ? default(AppActionInfo?) : new AppActionInfo(Next.Name, Next.UID.ToString());
            int IReadOnlyTimeline<AppActionInfo>.Count => _stack.Count;
            IReadOnlyList<AppActionInfo> IReadOnlyTimeline<AppActionInfo>.Items => _roStack_get(0, _stack.Count);
            IReadOnlyList<AppActionInfo> IReadOnlyTimeline<AppActionInfo>.GetItems(int index, int count, bool reverse)
                => _roStack_get(index, count, reverse);
            /// <summary>
            /// Copies a range into a new array. With reverse set, index 1 and count 3 yield
            /// stack[3], stack[2], stack[1], because the i-th item is index + count - i - 1.
            /// </summary>
            IReadOnlyList<AppActionInfo> _roStack_get(int index, int count, bool reverse = false)
            {
                // The whole range must lie inside the list. Count 0 returns the shared empty array
                // without allocating.
                if (index < 0 || count < 0 || index + count > _stack.Count)
                    throw new ArgumentException("Invalid range.");
                if (count == 0)
                    return Array.Empty<AppActionInfo>();
                
                var items = new AppActionInfo[count];
                for (int i = 0; i < count; ++i)
                {
                    var item = reverse ? _stack[index + count - i - 1] : _stack[index + i];
                    items[i] = new AppActionInfo(item.Name, item.UID.ToString());
                }
                return items;
            }
            #endregion

            /// <summary>
            /// Searches the timeline for an action that has the provided UID. Returns its index if it is found, or -1 if not.
            /// </summary>
            public int FindAction(string uid)
            {
                // Guid.Parse throws on a null or malformed uid. The scan then returns the first
                // matching index.
                var gUid = Guid.Parse(uid);
                for (int i = 0; i < _stack.Count; ++i)
                    if (_stack[i].UID.Equals(gUid))
                        return i;
                return -1;
            }
        }
        #endregion


        /// <summary>
        /// The only history this manager keeps; every Do, Undo and Redo moves its pointer.
        /// </summary>
        readonly ActionTimeline _timeline = new ActionTimeline();

        /// <summary>
        /// The saved state of the last applied action, or the base state when none is applied.
        /// </summary>
        string LastAppState => _timeline.AtStart ? _appStateDatabase?.BaseState : _timeline.Last.UID.ToString();

        /// <summary>
        /// AnyToUndo is true once anything is applied; AnyToRedo is true while entries remain past
        /// the pointer.
        /// </summary>
        public bool AnyToUndo => !_timeline.AtStart;
        public bool AnyToRedo => !_timeline.AtEnd;
        public IReadOnlyTimeline<AppActionInfo> Timeline => _timeline;

        #region ctor
        public AppActionManager() { }
        public AppActionManager(Listeners listeners) { _listeners = listeners; }
        /// <summary>
        /// Can be set or replaced at any time; later saves and restores use whichever database is
        /// current.
        /// </summary>
        public void SetAppStateDatabase(_IAppStateDatabase stateDatabase) { _appStateDatabase = stateDatabase; }
        #endregion

        public event TimelineChangedHandler TimelineChanged;


        #region State save/restore methods
        /// <summary>
        /// A database that is async is used through RestoreStateAsync and blocked on with Wait,
        /// which wraps its failures in AggregateException. Otherwise the sync interface is used. A
        /// database implementing neither interface is skipped.
        /// </summary>
        void _restoreAppState(string name)
        {
            if (_appStateDatabase is _IAppStateDatabase db)
                if (db is IAsyncAppStateDatabase asyncDB)
                    asyncDB.RestoreStateAsync(name).Wait();
                else if (db is IAppStateDatabase syncDB)
                    syncDB.RestoreState(name);
        }

        /// <summary>
        /// The sync database is run on the thread pool through Task.Run, so callers can always
        /// await the result.
        /// </summary>
        System.Threading.Tasks.Task _restoreAppStateAsync(string name)
        {
            if (_appStateDatabase is _IAppStateDatabase db)
                if (db is IAsyncAppStateDatabase asyncDB)
                    return asyncDB.RestoreStateAsync(name);
                else if (db is IAppStateDatabase syncDB)
                    return System.Threading.Tasks.Task.Run(LambdaUtil.Enclose<string>(syncDB.RestoreState, name));
            return System.Threading.Tasks.Task.CompletedTask;
        }
        /// <summary>
        /// Mirrors _restoreAppState: async preferred, blocked on with Wait, sync as fallback.
        /// </summary>
        void _saveAppState(string name)
        {
            if (_appStateDatabase is _IAppStateDatabase db)
                if (db is IAsyncAppStateDatabase asyncDB)
                    asyncDB.SaveStateAsync(name).Wait();
                else if (db is IAppStateDatabase syncDB)
                    syncDB.SaveState(name);
        }

        System.Threading.Tasks.Task _saveAppStateAsync(string name)
        {
            if (_appStateDatabase is _IAppStateDatabase db)
                if (db is IAsyncAppStateDatabase asyncDB)
                    return asyncDB.SaveStateAsync(name);
                else if (db is IAppStateDatabase syncDB)
                    return System.Threading.Tasks.Task.Run(LambdaUtil.Enclose<string>(syncDB.SaveState, name));
            return System.Threading.Tasks.Task.CompletedTask;
        }
        /// <summary>
        /// States are keyed by the GUID's default string form, which is the same form the timeline
        /// exposes as a UID and FindAction parses.
        /// </summary>
        void _restoreAppState(Guid guid) => _restoreAppState(guid.ToString());
        System.Threading.Tasks.Task _restoreAppStateAsync(Guid guid) => _restoreAppStateAsync(guid.ToString());

        void _saveAppState(Guid guid) => _saveAppState(guid.ToString());

        System.Threading.Tasks.Task _saveAppStateAsync(Guid guid) => _saveAppStateAsync(guid.ToString());
        #endregion
        #region Callback invocators & file I/O
        /// <summary>
        /// A sync callback is preferred, and an async one is blocked on through Result. An action
        /// with neither callback counts as a success. A false result throws UndoFailed.
        /// </summary>
        private void _onUndo(_IAppAction action)
        {
            bool success = true;
            if (action is _IAppAction genericAction)
            {
                if (genericAction is IAppActionCallback syncAction)
                    success = syncAction.OnUndo();
                else if (genericAction is IAsyncAppActionCallback asyncAction)
                    success = asyncAction.OnUndoAsync().Result;
            }

            if (!success)
                throw _exception(ExceptionType.UndoFailed, action);
        }

        /// <summary>
        /// Same rules as _onUndo, with the sync callback moved onto the thread pool.
        /// </summary>
        private async System.Threading.Tasks.Task _onUndoAsync(_IAppAction action)
        {
            bool success = true;
            if (action is _IAppAction genericAction)
            {
                if (genericAction is IAppActionCallback syncAction)
                    success = await System.Threading.Tasks.Task.Run(syncAction.OnUndo).Continue();
                else if (genericAction is IAsyncAppActionCallback asyncAction)
                    success = await asyncAction.OnUndoAsync().Continue();
            }
                

            if (!success)
                throw _exception(ExceptionType.UndoFailed, action);
        }

        /// <summary>
        /// Reports failure as false instead of throwing, so the redo methods can restore the
        /// current state and keep the pointer.
        /// </summary>
        private bool _onRedo(_IAppAction action)
        {
            if (action is _IAppAction genericAction)
            {
                if (genericAction is IAppActionCallback syncAction)
                    return syncAction.OnRedo();
                if (genericAction is IAsyncAppActionCallback asyncAction)
                    return asyncAction.OnRedoAsync().Result;
            }
            return true;
        }

        private System.Threading.Tasks.Task<bool> _onRedoAsync(_IAppAction action)
        {
            if (action is _IAppAction genericAction)
            {
                if (genericAction is IAppActionCallback syncAction)
                    return System.Threading.Tasks.Task.Run(syncAction.OnRedo);
                if (genericAction is IAsyncAppActionCallback asyncAction)
                    return asyncAction.OnRedoAsync();
            }
            return System.Threading.Tasks.Task.FromResult(true);
        }

        /// <summary>
        /// PostDo fires before PreAdd is asked, so listeners see the action as done even if PreAdd
        /// then vetoes it. With no listeners or no PreAdd, the action is recorded.
        /// </summary>
        private bool _onFirstDo(_IAppAction action)
        {
            bool doIt = true;
            if (_listeners is not null)
            {
                _listeners.PostDo?.Invoke(action);
                doIt = _listeners.PreAdd?.Invoke(action) ?? true;
            }

            return doIt;
        }
        #endregion

        #region Do
        /// <summary>
        /// The current state name is captured before action.Do runs, so a failed action or a vetoed
        /// add can be rolled back to it. On success the state is saved under the action's UID
        /// before Add discards any redo entries. Example: with [A,B] and pointer 1, a successful
        /// Do(C) saves state "C's UID" and leaves [A,B,C] with pointer 2.
        /// </summary>
        public bool Do(IAppAction action)
        {
            var lastAppState = LastAppState;
            
            bool result = action.Do();
            if (result)
                result = _onFirstDo(action);
            if (result)
            {
                _saveAppState(action.UID);
                
                _timeline.Add(action);
                _timelineChanged();
            }
            else _restoreAppState(lastAppState);

            return result;
        }

        /// <summary>
        /// Same sequence as Do, with the action, the save and the restore awaited; the timeline
        /// event is raised synchronously on the continuing thread.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> DoAsync(IAsyncAppAction action)
        {
            var lastAppState = LastAppState;

            bool result = await action.DoAsync().Continue();
            if (result)
                result = _onFirstDo(action);
            if (result)
            {
                await _saveAppStateAsync(action.UID).Continue();

                _timeline.Add(action);
                _dispatchTimelineChanged();

            } else await _restoreAppStateAsync(lastAppState).Continue();

            return result;
        }
        #endregion

        #region Undo
        /// <summary>
        /// The state to restore is the one saved by the action before Last, or the base state when
        /// Last is at index 0. Example: with [A,B,C] and pointer 2, A's… — rather, B's state is
        /// restored, C's undo callback runs, PostUndo gets C, and the pointer becomes 1. If the
        /// callback fails, UndoFailed is thrown after the restore and the pointer stays where it
        /// was.
        /// </summary>
        public void Undo()
        {
            if (_timeline.AtStart)
                throw _exception(ExceptionType.NoUndo);

            var prevState = _timeline.Pointer == 0 ? _appStateDatabase?.BaseState : _timeline.At(_timeline.Pointer - 1).UID.ToString();
            
            _restoreAppState(prevState);
            _onUndo(_timeline.Last);
            _listeners?.PostUndo?.Invoke(_timeline.Last);
            
            _timeline.Advance(-1);
            _timelineChanged();
        }
        /// <summary>
        /// Undoes all actions until the action corresponding to `uid` is found. 
        /// </summary>
        /// <exception cref="AppActionException"></exception>
        public void UndoUntil(string uid)
        {
            // The target is undone as well. Example: with [A,B,C,D] and pointer 3, UndoUntil(B's
            // uid) finds index 1, restores A's state, undoes D, C and B in that order, and leaves
            // the pointer at 0.
            var itemIndex = _timeline.FindAction(uid); // O(n)
            
            if (itemIndex == -1)
                throw _exception(ExceptionType.TargetNotFound, uid);
            // A target after the pointer has not been applied, so it cannot be undone.
            if (itemIndex > _timeline.Pointer)
                throw _exception(ExceptionType.NotUndoableUntilTarget, _timeline.At(itemIndex));

            // Only the final state is restored, once, before the callbacks run; intermediate
            // states are not restored.
            var prevState = itemIndex == 0 ? _appStateDatabase?.BaseState : _timeline.At(itemIndex - 1).UID.ToString();

            _restoreAppState(prevState);
            for (int i = _timeline.Pointer; i >= itemIndex; --i) // O(m)
                _onUndo(_timeline.At(i));

            // PostUndo is raised once, for the target only, not for each action undone.
            _listeners?.PostUndo?.Invoke(_timeline.At(itemIndex));
            _timeline.GoTo(itemIndex - 1);

            _timelineChanged();
        }

        /// <summary>
        /// Same sequence as Undo, with the restore and the callback awaited.
        /// </summary>
        public async System.Threading.Tasks.Task UndoAsync()
        {
            if (_timeline.AtStart)
                throw _exception(ExceptionType.NoUndo);

            var prevState = _timeline.Pointer == 0 ? _appStateDatabase?.BaseState : _timeline.At(_timeline.Pointer - 1).UID.ToString();

            await _restoreAppStateAsync(prevState).Continue();
            await _onUndoAsync(_timeline.Last).Continue();
            _listeners?.PostUndo?.Invoke(_timeline.Last);

            _timeline.Advance(-1);
            _dispatchTimelineChanged();
        }

        #endregion

        #region Redo
        /// <summary>
        /// Next's UID names the state saved when that action was first done. If the redo callback
        /// returns false, LastAppState still names the current state, because the pointer has not
        /// moved, and that state is restored. Failure is returned as false, not thrown.
        /// </summary>
        public bool Redo()
        {
            if (_timeline.AtEnd)
                throw _exception(ExceptionType.NoRedo);

            Guid redoStateGUID = _timeline.Next.UID;
            _restoreAppState(redoStateGUID);
            bool result = _onRedo(_timeline.Next);
            if (result)
            {
                _listeners?.PostDo?.Invoke(_timeline.Next);
                _timeline.Advance(1);
                _timelineChanged();
            } else _restoreAppState(LastAppState);
            return result;
        }

        /// <summary>
        /// The target must lie after the pointer. The target's state is restored once, then the
        /// redo callbacks run forward. Example: with [A,B,C,D] and pointer 0, RedoUntil(D's uid)
        /// restores D's state, redoes B, C and D, raises PostDo for D, and sets the pointer to 3.
        /// </summary>
        public void RedoUntil(string uid)
        {
            var index = _timeline.FindAction(uid);

            if (index == -1)
                throw _exception(ExceptionType.TargetNotFound, uid);
            if (index <= _timeline.Pointer)
                throw _exception(ExceptionType.NotRedoableUntilTarget, _timeline.At(index));

            var toGUID = _timeline.At(index).UID;

            _restoreAppState(toGUID);
            for (int i = _timeline.Pointer + 1; i <= index; ++i)
                if (!_onRedo(_timeline.At(i))) //callback invocation
                { _restoreAppState(LastAppState); return; } //abort operation

            _listeners?.PostDo?.Invoke(_timeline.At(index));
            _timeline.GoTo(index);
            _timelineChanged();
        }
        /// <summary>
        /// Same sequence as Redo, with the restores and the callback awaited.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> RedoAsync()
        {
            if (_timeline.AtEnd)
                throw _exception(ExceptionType.NoRedo);

            Guid redoStateGUID = _timeline.Next.UID;

            await _restoreAppStateAsync(redoStateGUID).Continue();

            bool result = await _onRedoAsync(_timeline.Next).Continue();
            if (result)
            {
                _listeners?.PostDo?.Invoke(_timeline.Next);
                _timeline.Advance(1);
                _dispatchTimelineChanged();
            }
            else await _restoreAppStateAsync(LastAppState).Continue();
            return result;
        }
        #endregion

        #region Timeline changed event
        /// <summary>
        /// Handlers receive the live timeline object, not a snapshot, so reading it later reflects
        /// any further changes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        void _timelineChanged() => TimelineChanged?.Invoke(Timeline);

        void _dispatchTimelineChanged()
        {
            _timelineChanged();
        }
        #endregion
    }

    /// <summary>
    /// Snapshot of an action's name and string UID. The constructor takes (name, uid), in the
    /// opposite order to the field declarations.
    /// </summary>
    public struct AppActionInfo
    {
        public readonly string UID;
        public readonly string Name;
        public AppActionInfo(string name, string uid)
        {
            Name = name;
            UID = uid;
        }
    }
}
