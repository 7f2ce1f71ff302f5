namespace DorraRa
{
    /// <summary>
    /// Records a change already made to the target; the caller passes the state from before the
    /// change.
    /// </summary>
    public class UndoableGenericAlreadyDoneAction<T> : LORRAVIA.UndoableAction where T: ICopyable
    {
        private readonly T _objectToHaveActionApplied; //  A reference of the underlying target object that is affected by this command. We need a reference of it when we do the undo.
        private T _newState; // Store the data about how the target objectwas changed
        private readonly T _oldState; // Store the target object's state from before the action, used to undo it.
        private bool hasAtionBeenDone;
        public UndoableGenericAlreadyDoneAction(string name, T oldState, T objectToHaveActionApplied) : base(name)
        {
            // Kept without cloning, so the caller must not change this object afterwards.
            _oldState = oldState;
            _objectToHaveActionApplied = objectToHaveActionApplied;
        }
        public override bool Do()
        {
            if(!hasAtionBeenDone)
            {
                // The first Do only records the target's current state as the new state; later Do
                // calls copy it back for redo.
                _newState = (T)_objectToHaveActionApplied.Clone();
                hasAtionBeenDone = true;
            }
            else
            {
                _newState.CopyTo(_objectToHaveActionApplied);
            }
            return true;
        }

        public override bool Undo()
        {
            _oldState.CopyTo(_objectToHaveActionApplied);
            return true;
        }
    }
}
