/*
 * Groups a list of undoable actions into one named action, running them in list order on Do and in
 * reverse order on Undo.
 */
namespace DorraRa
{
    public class CompoundUndoableAction : LORRAVIA.UndoableAction
    {
        System.Collections.Generic.List<LORRAVIA.UndoableAction> _actions;
        public CompoundUndoableAction(string name,System.Collections.Generic.List<LORRAVIA.UndoableAction> actions) : base(name)
        {
            _actions = actions;
        }
        public override bool Do()
        {
            bool haveAllBeenDone = true;
            foreach (LORRAVIA.UndoableAction action in _actions)
            {
                // Every action runs even after one reports failure; the &= makes the result true
                // only if all of them returned true.
                haveAllBeenDone &= action.Do();
            }
            return haveAllBeenDone;
        }

        public override bool Undo()
        {
            bool haveAllBeenUndone = true;
            for (int i = _actions.Count - 1; i >= 0; i--)
            {
                // Undo runs in reverse of the order of Do.
                haveAllBeenUndone &= _actions[i].Undo();
            }
            return haveAllBeenUndone;
        }
    }
}
