namespace DorraRa
{
    /// <summary>
    /// Do copies a stored state onto the target with CopyTo; Undo copies back the state the target
    /// had when Do last ran.
    /// </summary>
    public class UndoableGenericAction<T> : LORRAVIA.UndoableAction where T: ICopyable
    {
        private readonly T _objectToHaveActionApplied; //  A reference of the underlying target object that is affected by this command. We need a reference of it when we do the undo.
        private readonly T _newState; // Store the data about how the target objectwas changed
        private T _oldState; // Store the target object's state from before the action, used to undo it.
        public UndoableGenericAction(string name, T newState, T objectToHaveActionApplied) : base(name)
        {
            // Cloned so later edits to the caller's object don't change what Do applies.
            _newState = (T)newState.Clone();
            _objectToHaveActionApplied = (T)objectToHaveActionApplied;
        }
        public override bool Do()
        {
            // Taken on every Do, so a redo after an undo records the state current at that time.
            _oldState = (T)_objectToHaveActionApplied.Clone();
            _newState.CopyTo(_objectToHaveActionApplied);
            return true;
        }

        public override bool Undo()
        {
            _oldState.CopyTo(_objectToHaveActionApplied);
            return true;
        }
    }
}
