/*
 * Declares the contracts for actions and state stores in synchronous and asynchronous forms.
 * Actions share _IAppAction for a Guid and a name, and stores share _IAppStateDatabase for a base
 * state name. IAsyncAppAction derives from _IAppAction and not from IAppAction, so an async-only
 * action is not an IAppAction.
 */
using System;

namespace LORRAVIA.AppActions {
    public interface IAppAction : _IAppAction {
        bool Do();
    }

    /// <summary>
    /// Undo and redo hooks, each reporting success as a bool.
    /// </summary>
    public interface IAppActionCallback {
        bool OnUndo();
        bool OnRedo();
    }

    public interface IAppActionManagerContainer {
        AppActionManager ActionManager { get; }
    }

    public interface IAppStateDatabase : _IAppStateDatabase {
        void SaveState(string name);
        void RestoreState(string name);
    }

    public interface IAsyncAppAction : _IAppAction {
        System.Threading.Tasks.Task<bool> DoAsync();

    }

    public interface IAsyncAppActionCallback {
        System.Threading.Tasks.Task<bool> OnUndoAsync();
        System.Threading.Tasks.Task<bool> OnRedoAsync();
    }

    public interface IAsyncAppStateDatabase : _IAppStateDatabase {
        System.Threading.Tasks.Task SaveStateAsync(string name);
        System.Threading.Tasks.Task RestoreStateAsync(string name);
    }

    public interface _IAppAction {
        Guid UID { get; }
        string Name { get; }
    }

    public interface _IAppStateDatabase {
        string BaseState { get; }
    }
}
