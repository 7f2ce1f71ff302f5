using Serilog;
using System;
using System.Collections.Generic;
using System.Windows.Threading;

namespace LORRAVIA
{
    /// <summary>
    /// Base for one undoable step. Identity is a GUID string given at construction, so two actions
    /// are equal only when their IDs match. Deriving from DispatcherObject ties each instance to
    /// the thread that created it.
    /// </summary>
    public abstract class UndoableAction : DispatcherObject, IEquatable<UndoableAction>
    {
        public UndoableAction(string name)
        {
            this.Name = name;
            this.ID = Guid.NewGuid().ToString();

            PreActions = new List<UndoableAction>();
            Affects = new Dictionary<string, bool>();
            // By default every action is marked as affecting the project.
            Affects["Project"] = true;
            PostActions = new List<UndoableAction>();
            this.ComputeValid = true;

        }
        public Dictionary<string, bool> Affects;

        public string Name { get; protected set; }
        public bool AddedAutomaticPreActions { get; set; }
        public bool AddedAutomaticPostActions { get; set; }
        public string ID { get; protected set; }
        /// <summary>
        /// Log should contain any additional information about Validity of the operation
        /// </summary>
        public string Log { get; protected set; }
        /// <summary>
        /// Implemented by the derived class to perform the action.
        /// </summary>
        public abstract bool Do();

        public abstract bool Undo();

        /// <summary>
        /// PreAction represents the actions that we be exercised prior to this action.
        /// </summary>
        public List<UndoableAction> PreActions;

        /// <summary>
        /// PostAction represents the actions that we be exercised post to this action.
        /// </summary>
        public List<UndoableAction> PostActions;

        public bool ComputeValid;

        /// <summary>
        /// Names, logs and nested actions are ignored here, so two distinct instances compare equal
        /// only if they share an ID.
        /// </summary>
        public bool Equals(UndoableAction a)
        {
            if (a == null || a.ID == null)
                return false;

            if (object.ReferenceEquals(this, a))
                return true;

            return a != null && a.ID != null && this.ID.Equals(a.ID);
        }

        /// <summary>
        /// Hashes by ID to stay consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return this.ID.GetHashCode();
        }
    }
}
