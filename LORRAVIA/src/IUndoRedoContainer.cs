/*
 * A document-like container holding an undo manager, a modified flag and a clean-action id. Each
 * pre-action and post-action has a separate add method and do method.
 */
namespace LORRAVIA {
    public interface IUndoRedoContainer {
        UndoRedoManager UndoRedoManager { get; }
        bool IsModified { set; }
        bool IsNewNoLocation { get; }
        string CleanActionID { get; set; }
        void AddPreActions(UndoableAction action);
        void DoPreActions(UndoableAction action);
        void AddPostActions(UndoableAction action);
        void DoPostActions(UndoableAction action);
    }
}
