/*
 * Runs undoable actions with their nested pre- and post-actions and keeps the undo and redo
 * stacks, either synchronously or on a background worker whose result is an AsyncActionArg. Doing
 * or redoing walks the pre-actions, the action and the post-actions in order, with container hooks
 * before and after each action; undoing walks the same tree in reverse. After each stack move the
 * manager recomputes the container's modified flag from CleanActionID and the compute-valid flag
 * from a saved stack depth. SubUndoRedoManager forwards to a parent manager but limits undo and
 * redo to actions added after it was built.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Collections.ObjectModel;
using LORRAVIA;
using System.Windows.Documents;
using Serilog;

namespace LORRAVIA
{
    /// <summary>
    /// DoActionAsync passes this as the worker argument and also stores it as the worker's Result,
    /// so the completion handler reads the Success, ExitState and Msg filled in during the run.
    /// </summary>
    public class AsyncActionArg
    {
        /// <summary>
        /// Set only by the one-argument constructor; stays null when the parameterless constructor
        /// is used.
        /// </summary>
        public readonly IUndoRedoContainer Container;

        public AsyncActionArg()
        {
        }

        public AsyncActionArg(IUndoRedoContainer container)
            : this()
        {
            Container = container;
        }

        public bool Success { get; set; }
        public ExitState ExitState { get; set; }
        public String Msg { get; set; }
        /// <summary>
        /// Picks the text in this order: "Success" when Success is true; "Operation Cancelled" for
        /// a cancelled exit; otherwise Msg if it is non-empty, else the msg argument, else "Error".
        /// Example: Success false, ExitState Error, Msg null, default msg gives "Error performing
        /// the action".
        /// </summary>
        public String Interpret(String msg = "Error performing the action")
        {
            if (Success)
            {
                return "Success";
            }
            String toret = "Error";
            // A null or empty msg argument leaves the fallback at "Error".
            if (!String.IsNullOrEmpty(msg))
            {
                toret = msg;
            }
            switch (this.ExitState)
            {
                case ExitState.Cancelled:
                    {
                        // A cancelled exit overrides both Msg and the msg argument.
                        toret = "Operation Cancelled";
                        break;
                    }
                default:
                    {
                        toret = String.IsNullOrEmpty(this.Msg) ? toret : this.Msg;
                        break;
                    }
            }
            return toret;
        }
    }

    /// <summary>
    /// Owns the undo and redo stacks; the top of each stack is the last element. Every successful
    /// do or redo ends on the undo stack, and every successful undo ends on the redo stack.
    /// </summary>
    public class UndoRedoManager : PropertyChangedRaiser
    {
        #region Constants

        /// <summary>
        /// Property names raised with the affected action, so listeners can tell a do or redo
        /// (DO_ACTION) from an undo (UNDO_ACTION).
        /// </summary>
        public const string DO_ACTION = "DoAction";
        public const string UNDO_ACTION = "UndoAction";

        #endregion

        #region Data Members
        /// <summary>
        /// Supplies the automatic pre/post-action hooks, CleanActionID and the IsModified and
        /// IsNewNoLocation flags used below.
        /// </summary>
        private IUndoRedoContainer _container;
        #endregion

        public UndoRedoManager(IUndoRedoContainer container)
        {
            _container = container;
            // MaxValue means no compute save point exists, so restoreComputeValidFlag yields false
            // until setIsComputeValid(VALID) records a real depth.
            _computeLastSaved = int.MaxValue;
            _isComputeValid = false;
        }

        #region Do Actions

        /// <summary>
        /// Synchronous entry point: a null action returns false; otherwise the action tree runs
        /// and, on success, is pushed onto the undo stack.
        /// </summary>
        public bool DoAction(UndoableAction action)
        {
            bool toret = false;
            if (action != null)
            {
                Log.Information("Do Action: {action} - {actionName}", action, action.Name);
                toret = do_action(action, null);
            }
            return toret;
        }

        /// <summary>
        /// Runs the whole action tree first and records the action only when it succeeds; pushing
        /// through AddUndoableAction also clears the redo stack.
        /// </summary>
        private bool do_action(UndoableAction action, LORRAVIABackgroundWorker bw = null)
        {
            // RecursiveDoAction could trigger new event registeration somehow,
            // eg, new children in view model caused the addition of new column in the TO
            // and the column caused by the view model new children caused data re-allocation
            // so the operation should not under the control of the RFCWorker
            // but for now, we changed the code to decouple them

            bool success = RecursiveDoAction(action, bw);
            // On failure neither stack changes; RecursiveDoAction has already undone the
            // pre-actions it completed.
            if (success)
            {
                LORRAVIABackgroundWorker.RunOnGUIIfPossible(() =>
                    {
                        AddUndoableAction(action);
                    }, bw);
            }
            return success;
        }

        /// <summary>
        /// Sets up the long-action UI, then runs the work modelessly and returns the result of
        /// la.DoLongActionModeless; a null la returns false before anything starts.
        /// </summary>
        public bool DoActionAsync(UndoableAction action, ILongActionHandler la,
            EventHandler<RunWorkerCompletedEventArgs> complete = null, CancelEventHandler hdl = null,
            String title = null, bool is_finite = true, bool can_cancel = true)
        {
            Log.Information("Do Action (async): {action} - {actionName}", action, action.Name);

            // Holds only the top action and its direct pre- and post-actions, collected before
            // RecursiveDoAction lets the container add automatic ones, so actions nested deeper or
            // added then are not given the worker.
            IReadOnlyList<UndoableAction> actions = UndoRedoManager.GetAllActions(action);
            if (actions == null || la == null)
            {
                return false;
            }
            String title_ = String.IsNullOrEmpty(title) ? "Performing Action..." : title;
            // When the container is a Project with a non-empty Title it is appended, e.g.
            // "Performing Action... - MyProject".
            if (!string.IsNullOrEmpty((this._container as Project)?.Title))
            {
                title_ = title_ + " - " + (this._container as Project)?.Title;
            }
            la.SetupLongAction(title_, is_finite, can_cancel, hdl);
            // Runs on the worker; it returns silently when the sender is not a
            // LORRAVIABackgroundWorker or the argument is not an AsyncActionArg.
            DoWorkEventHandler dowork = (sender, e) =>
            {
                LORRAVIABackgroundWorker bw = sender as LORRAVIABackgroundWorker;
                if (bw == null)
                {
                    return;
                }
                AsyncActionArg ak = e.Argument as AsyncActionArg;
                if (ak == null)
                {
                    return;
                }
                // The same AsyncActionArg object becomes the Result before the work runs, so the
                // fields set below reach the completion handler.
                bw.Result = ak;
                bw.ReportProgress(0, "Begin");
                foreach (var ac in actions)
                {
                    // Each IAsyncAction in the list gets the worker before any action runs.
                    if ((ac as IAsyncAction) != null)
                    {
                        (ac as IAsyncAction).Worker = bw;
                    }
                }
                ak.Success = do_action(action, bw);
                // An ExitState that an action already set during the run is kept; only NotSet is
                // derived: success gives Completed, failure gives Cancelled if cancellation is
                // pending, else Error.
                if (ak.ExitState == ExitState.NotSet)
                {
                    ak.ExitState = ak.Success ? ExitState.Completed :
                        (bw.CancellationPending ? ExitState.Cancelled : ExitState.Error);
                }


                if (bw.EventTimer != null) bw.EventTimer.Stop();



            };
            // The argument is a new AsyncActionArg bound to this manager's container.
            return la.DoLongActionModeless(dowork, new AsyncActionArg(_container), complete);

        }

        /// <summary>
        /// Returns null for a null action; otherwise the action followed by its pre-actions and
        /// then its post-actions, e.g. 2 pre and 1 post give 4 entries.
        /// </summary>
        public static IReadOnlyList<UndoableAction> GetAllActions(UndoableAction action)
        {
            if (action == null)
            {
                return null;
            }
            List<UndoableAction> toret = new List<UndoableAction>();
            toret.Add(action);
            if (action.PreActions != null)
            {
                toret.AddRange(action.PreActions);
            }
            if (action.PostActions != null)
            {
                toret.AddRange(action.PostActions);
            }
            return toret;
        }

        /// <summary>
        /// Order for each action: container hooks, pre-actions depth first in list order, the
        /// action's own Do, more container hooks, then post-actions in order. Results of nested
        /// calls are not checked; only the action's own Do decides the return value.
        /// </summary>
        private bool RecursiveDoAction(UndoableAction action,
            LORRAVIABackgroundWorker bw = null)
        {
            if (action == null)
            {
                return false;
            }
            #region AddPreActions

            LORRAVIABackgroundWorker.RunOnGUIIfPossible(() =>
            {
                // The flag makes AddPreActions run only on the first do, so a redo does not add
                // the automatic pre-actions again; DoPreActions runs every time.
                if (!action.AddedAutomaticPreActions)
                {
                    this._container.AddPreActions(action);
                    action.AddedAutomaticPreActions = true;
                }
                this._container.DoPreActions(action);
            }, bw);
            #endregion
            for (int i = 0; i < action.PreActions.Count; i++)
            {
                RecursiveDoAction(action.PreActions[i], bw);
            }
            bool success = false;
            // success is captured by the lambda so the outcome of Do can be read after the call.
            Action doact = () => { success = action.Do(); };

            // IAsyncAction actions run Do directly on the calling thread; all others go through
            // RunOnGUIIfPossible with the worker.
            if (action is IAsyncAction)
            {
                doact.Invoke();
            }
            else
            {
                LORRAVIABackgroundWorker.RunOnGUIIfPossible(doact, bw);
            }
            // On failure the pre-actions are undone in reverse order and no post-action hooks or
            // post-actions run.
            if (!success)
            {
                for (int i = action.PreActions.Count - 1; i >= 0; --i)
                {
                    RecursiveUndoAction(action.PreActions[i], bw);
                }
                return false;
            }

            #region AddPostActions

            // Same once-only rule as for pre-actions, using AddedAutomaticPostActions.
            LORRAVIABackgroundWorker.RunOnGUIIfPossible(() =>
            {
                if (!action.AddedAutomaticPostActions)
                {
                    this._container.AddPostActions(action);
                    action.AddedAutomaticPostActions = true;
                }
                this._container.DoPostActions(action);
            }, bw);
            #endregion

            for (int i = 0; i < action.PostActions.Count; i++)
            {
                RecursiveDoAction(action.PostActions[i], bw);
            }
            return true;
        }
        #endregion

        #region UndoStack

        /// <summary>
        /// Newest action at the end; UndoAction takes from there.
        /// </summary>
        private ObservableCollection<UndoableAction> _undoStack = new ObservableCollection<UndoableAction>();

        /// <summary>
        /// Only available for sub undo redo mangr, not parent or base input stuffl use above
        /// </summary>
        protected ObservableCollection<UndoableAction> UndoStackWritable { get { return _undoStack; } }
        /// <summary>
        /// Built once and wrapping the same collection, so later changes to _undoStack show through
        /// it.
        /// </summary>
        public ReadOnlyObservableCollection<UndoableAction> UndoStack
        {
            get
            {
                if (_roUndoStack == null)
                {
                    _roUndoStack = new ReadOnlyObservableCollection<UndoableAction>(_undoStack);
                }
                return _roUndoStack;
            }
        }
        private ReadOnlyObservableCollection<UndoableAction> _roUndoStack;

        public enum eComputeValid
        {
            /// <summary>
            /// Compute engine is run, results valid
            /// </summary>
            VALID = 0,
            /// <summary>
            /// Compute engine or other Operation that invalidates result has been started
            /// </summary>
            RESET_DURING_OP = 1,
            /// <summary>
            /// Compute engine has completed with error or cancel, or an operation was completed
            /// which invalidated the compute enginge results
            /// </summary>
            RESET_AFTER_OP = 2,
            /// <summary>
            /// Clear the 'save state' flag for compute: it will no longer respond anything unless
            /// the engine is re-run
            /// </summary>
            RESET_FOR_NEW_FILE = 3
        };
        /// <summary>
        /// VALID records the current undo depth as the save point and marks the top action
        /// ComputeValid; RESET_AFTER_OP clears the top action's flag; RESET_DURING_OP changes only
        /// the current flag; RESET_FOR_NEW_FILE removes the save point. Example: VALID with 3
        /// actions sets _computeLastSaved to 3.
        /// </summary>
        public void setIsComputeValid(eComputeValid valid)
        {
            switch (valid)
            {
                case eComputeValid.VALID:
                    {
                        IsComputeValid = true;
                        _computeLastSaved = (_roUndoStack == null ? 0 : _roUndoStack.Count);
                        if (_roUndoStack != null && _roUndoStack.Count > 0)
                        {
                            UndoStackWritable[UndoStackWritable.Count - 1].ComputeValid = true;
                        }
                        break;
                    }
                case eComputeValid.RESET_DURING_OP:
                    {
                        IsComputeValid = false;
                        break;
                    }
                case eComputeValid.RESET_AFTER_OP:
                    {
                        IsComputeValid = false;
                        if (_roUndoStack != null && _roUndoStack.Count > 0)
                        {
                            UndoStackWritable[UndoStackWritable.Count - 1].ComputeValid = false;
                        }
                        break;
                    }
                case eComputeValid.RESET_FOR_NEW_FILE:
                    {
                        IsComputeValid = false;
                        _computeLastSaved = Int32.MaxValue;
                        break;
                    }
            }
        }

        /// <summary>
        /// flag that indicates if compute engine is saved, valid
        /// </summary>
        public bool IsComputeValid
        {
            get
            {
                return _isComputeValid;
            }
            // Raises IsComputeValid only on an actual change.
            protected set
            {
                if (_isComputeValid != value)
                {
                    _isComputeValid = value;
                    RaisePropertyChanged("IsComputeValid");
                }
            }
        }
        private bool _isComputeValid;
        /// <summary>
        /// Undo-stack depth at the last VALID call; int.MaxValue when none is recorded.
        /// </summary>
        private int _computeLastSaved;

        /// <summary>
        /// A new action starts a new branch: the redo stack is cleared first, then the action is
        /// pushed and stamped with the current compute-valid state.
        /// </summary>
        public void AddUndoableAction(UndoableAction action)
        {
            ClearRedo();
            this.UndoStackWritable.Add(action);
            action.ComputeValid = IsComputeValid;
            updateContainerModified();
            RaisePropertyChanged(DO_ACTION, null, action);
        }
        //request permission to undo
        public virtual bool CanUndo()
        {
            return 0 < this.UndoStack.Count;
        }

        /// <summary>
        /// Callers must check CanUndo first: with an empty stack the index is -1 and the indexer
        /// throws. UNDO_ACTION is raised even when the undo fails and the action stays on the undo
        /// stack.
        /// </summary>
        public virtual bool UndoAction()
        {
            int count = this.UndoStackWritable.Count;
            UndoableAction action = this.UndoStackWritable[count - 1];
            Log.Information("Undo Action: {action} - {actionName}", action, action.Name);
            bool success = RecursiveUndoAction(action, null);
            if (success)
            {
                this.UndoStackWritable.RemoveAt(count - 1);
                this.RedoStackWritable.Add(action);

                updateContainerModified();
                restoreComputeValidFlag();
            }
            RaisePropertyChanged(UNDO_ACTION, null, action);
            return success;
        }

        /// <summary>
        /// Mirror of RecursiveDoAction: container hooks, post-actions in reverse, the action's own
        /// Undo, more hooks, then pre-actions in reverse. The automatic Add hooks are not called,
        /// and only the action's own Undo decides the result.
        /// </summary>
        private bool RecursiveUndoAction(UndoableAction action,
            LORRAVIABackgroundWorker bw = null)
        {
            if (action == null)
            {
                return false;
            }
            LORRAVIABackgroundWorker.RunOnGUIIfPossible(() =>
            {
                this._container.DoPreActions(action);
            }, bw);
            for (int i = action.PostActions.Count - 1; i >= 0; --i)
            {
                RecursiveUndoAction(action.PostActions[i], bw);
            }
            bool success = false;
            LORRAVIABackgroundWorker.RunOnGUIIfPossible(() =>
            {
                success = action.Undo();
            }, bw);
            LORRAVIABackgroundWorker.RunOnGUIIfPossible(() =>
            {
                this._container.DoPostActions(action);
            }, bw);
            for (int i = action.PreActions.Count - 1; i >= 0; --i)
            {
                RecursiveUndoAction(action.PreActions[i], bw);
            }
            return success;
        }

        /// <summary>
        /// Inclusive: each pass checks the top ID and then undoes it, so the matching action is
        /// undone too. Trace with stack A,B,C and id B: C is undone, then B is matched and undone,
        /// leaving A. A missing id undoes everything; an undo failure stops the loop and returns
        /// false.
        /// </summary>
        public bool UndoActionsUntil(string id)
        {
            bool toret = true;
            bool found = false;
            for (int count = this.UndoStack.Count;
                toret && 0 < count && !found; found =
                    this.UndoStack[count - 1].ID == id, toret = UndoAction(),
                    count = this.UndoStack.Count)
            {  }

            return toret;
        }

        /// <summary>
        /// Exclusive: the top ID is checked before undoing, so with stack A,B,C and id B only C is
        /// undone. An id that matches nothing undoes the whole stack; an empty stack returns true.
        /// </summary>
        public bool UndoActionsUntilExclusive(string id)
        {
            bool toret = true;
            bool found = false;
            // Check before undo so that undo all actions should work
            for (int count = this.UndoStack.Count; toret && 0 < count && !found; )
            {
                found = this.UndoStack[count - 1].ID == id;
                if (!found)
                {
                    toret = UndoAction();
                    count = this.UndoStack.Count;
                }
            }

            return toret;
        }
        #endregion

        #region RedoStack

        /// <summary>
        /// The end holds the most recently undone action, which RedoAction takes next.
        /// </summary>
        private ObservableCollection<UndoableAction> _redoStack = new ObservableCollection<UndoableAction>();
        /// <summary>
        /// Use this if writing is legitimatized and required, eg not available for UndoRedoManager
        /// which should not permit edit but for SubUndoRedoManger
        /// </summary>
        protected ObservableCollection<UndoableAction> RedoStackWritable
        {
            get
            {
                return _redoStack;
            }
        }
        public ReadOnlyObservableCollection<UndoableAction> RedoStack
        {
            get
            {
                if (_roRedoStack == null)
                {
                    _roRedoStack = new ReadOnlyObservableCollection<UndoableAction>(_redoStack);
                }
                return _roRedoStack;
            }
        }
        private ReadOnlyObservableCollection<UndoableAction> _roRedoStack;

        public bool CanRedo()
        {
            return 0 < this.RedoStack.Count;
        }

        /// <summary>
        /// Callers must check CanRedo first. The action runs again through RecursiveDoAction, whose
        /// flags stop automatic pre/post-actions from being added twice. It is pushed straight onto
        /// the undo stack, not through AddUndoableAction, so the rest of the redo stack and the
        /// action's ComputeValid stamp are kept. DO_ACTION is raised even on failure.
        /// </summary>
        public bool RedoAction()
        {
            int count = this.RedoStackWritable.Count;
            UndoableAction action = this.RedoStackWritable[count - 1];
            Log.Information("Redo Action: {action} - {actionName}", action, action.Name);
            bool success = RecursiveDoAction(action, null);
            if (success)
            {
                this.RedoStackWritable.RemoveAt(count - 1);
                this.UndoStackWritable.Add(action);

                updateContainerModified();
                restoreComputeValidFlag();

            }
            RaisePropertyChanged(DO_ACTION, null, action);
            return success;

        }

        /// <summary>
        /// Inclusive, like UndoActionsUntil: the action with the matching ID is redone as well.
        /// </summary>
        public bool RedoActionsUntil(string id)
        {
            bool toret = true;
            bool found = false;
            for (int count = this.RedoStack.Count;
                toret && 0 < count && !found; found =
                    this.RedoStack[count - 1].ID == id, toret = RedoAction(),
                    count = this.RedoStack.Count)
            {
            }

            return toret;

        }

        #endregion

        /// <summary>
        /// When the clean action is discarded the saved state can no longer be reached, so
        /// CleanActionID is cleared first.
        /// </summary>
        public void ClearUndo()
        {
            if (_undoStack.Any(a => a.ID == _container.CleanActionID))
            {
                this._container.CleanActionID = null;
            }
            _undoStack.Clear();
        }

        /// <summary>
        /// Same rule as ClearUndo for the redo stack; AddUndoableAction calls this before every
        /// push.
        /// </summary>
        public void ClearRedo()
        {
            if (_redoStack.Any(a => a.ID == _container.CleanActionID))
            {
                this._container.CleanActionID = null;
            }
            _redoStack.Clear();
        }



        /// <summary>
        /// With no saved location or no clean ID, the project counts as modified if any undo entry
        /// affects "Project". Otherwise, if the clean action is at undo index k, only the entries
        /// after k count; if it is at redo index r, the entries from r to the end count, because
        /// they were undone since the clean state. Example: undo A,B,C with clean A checks B and C;
        /// redo C,B with clean B checks only B. A clean ID found in neither stack gives false.
        /// </summary>
        protected void updateContainerModified()
        {
            if (_container.IsNewNoLocation)
            {
                _container.IsModified = _undoStack.Any(a => a.Affects["Project"]);
            }
            else
            {
                if (_container.CleanActionID == "" || _container.CleanActionID == null)
                {
                    //new project
                    _container.IsModified = _undoStack.Any(a => a.Affects["Project"]);
                }
                else
                {
                    bool found = false;
                    var ita = _undoStack.ToList().FindIndex(a => a.ID == _container.CleanActionID);
                    if (ita >= 0)
                    {
                        for (int i = ita + 1; i < _undoStack.Count; ++i)
                        {
                            if (_undoStack[i].Affects["Project"])
                            {
                                found = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        var itr = _redoStack.ToList().FindIndex(a => a.ID == _container.CleanActionID);
                        if (itr >= 0)
                        {
                            for (int i = itr; i < _redoStack.Count; ++i)
                            {
                                if (_redoStack[i].Affects["Project"])
                                {
                                    found = true;
                                    break;
                                }
                            }
                        }
                    }
                    _container.IsModified = found;
                }
            }
        }

        /// <summary>
        /// Valid only if the top action was stamped ComputeValid and the save point is not deeper
        /// than the stack. With an empty stack it is valid only when the save point is 0. Example:
        /// after VALID at depth 3, undoing to depth 2 fails the 3 &lt;= 2 test, and redoing back to
        /// depth 3 passes both tests.
        /// </summary>
        protected void restoreComputeValidFlag()
        {
            bool valid = false;
            if (_undoStack.Count > 0)
            {
                valid = _undoStack[_undoStack.Count - 1].ComputeValid;
                if (valid)
                {
                    valid = _computeLastSaved <= _undoStack.Count;
                }
            }
            else
            {
                valid = _computeLastSaved == 0;
            }
            IsComputeValid = valid;
        }
    }
    /// <summary>
    /// Scoped view over a parent manager: it records the parent's top undo and redo IDs at
    /// construction and treats those entries as the floor it cannot go past.
    /// </summary>
    public class SubUndoRedoManager : PropertyChangedRaiser
    {
        private readonly UndoRedoManager _parentUndoRedoManager;
        private readonly String _initialTopOfUndoStack;
        private readonly String _initialTopOfRedoStack;

        public SubUndoRedoManager(UndoRedoManager parentUndoRedoManager)
        {
            this._parentUndoRedoManager = parentUndoRedoManager;
            // Null when the parent's undo stack was empty at construction.
            var undoA = parentUndoRedoManager.UndoStack.LastOrDefault();
            if (undoA != null)
            {
                this._initialTopOfUndoStack = undoA.ID;
            }
            else
            {
                this._initialTopOfUndoStack = null;
            }
            var redoA = parentUndoRedoManager.RedoStack.LastOrDefault();
            if (redoA != null)
            {
                this._initialTopOfRedoStack = redoA.ID;
            }
            else
            {
                this._initialTopOfRedoStack = null;
            }
            this._parentUndoRedoManager.PropertyChanged +=
                propertyChangedPasser;
        }

        // This is really bad, as we exposed the parent to all the children of this manager
        // Change is required, for background worker parent access
        private void propertyChangedPasser(object sender, PropertyChangedEventArgs e)
        {
            // Only the property name is passed on to this manager's listeners.
            this.RaisePropertyChanged(e.PropertyName);
        }

        public bool UndoAction()
        {
            return this._parentUndoRedoManager.UndoAction();
        }

        public bool RedoAction()
        {
            return this._parentUndoRedoManager.RedoAction();
        }
        /// <summary>
        /// True only while the parent's top undo entry differs from the recorded one. Example:
        /// built with top A, doing B makes this true; undoing B brings A back to the top and makes
        /// it false.
        /// </summary>
        public bool CanUndo()
        {
            if (this._parentUndoRedoManager.CanUndo())
            {
                return this._parentUndoRedoManager.UndoStack.LastOrDefault()?.ID
                    != this._initialTopOfUndoStack;
            }
            return false;
        }

        /// <summary>
        /// Same rule as CanUndo for the redo stack.
        /// </summary>
        public bool CanRedo()
        {
            if (this._parentUndoRedoManager.CanRedo())
            {
                return this._parentUndoRedoManager.RedoStack.LastOrDefault()?.ID
                    != this._initialTopOfRedoStack;
            }
            return false;
        }

        /// <summary>
        /// Undoes down to, but not including, the action that was on top at construction; when the
        /// parent's undo stack was empty then, the id is null and the undo continues until no
        /// entry's ID equals null.
        /// </summary>
        public bool UndoAllActions()
        {
            return this._parentUndoRedoManager.UndoActionsUntilExclusive(
                this._initialTopOfUndoStack);
        }

        public bool DoAction(UndoableAction action)
        {
            return this._parentUndoRedoManager.DoAction(action);
        }
    }
}
