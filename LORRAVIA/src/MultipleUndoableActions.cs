using System.Collections.Generic;
using System.Linq;

namespace LORRAVIA
{
    /// <summary>
    /// An extension of the UndoableAction that supports multiple UndoableActions to be collected and their actions called simulteaneous
    /// </summary>
    public class MultipleUndoableActions : UndoableAction
    {
        #region Constructors

        /// <summary>
        /// Constructor that takes both multiple before/post actions unlike the 
        /// plain MultipleUndoableActions(string name)
        /// </summary>
        /// <param name="name"></param>
        /// <param name="pre"></param>
        /// <param name="post"></param>
        public MultipleUndoableActions(string name, IEnumerable<UndoableAction> pre = null, IEnumerable<UndoableAction> post = null) : this (name)
        {
            if (pre != null && this.PreActions != null)
                this.PreActions.AddRange(pre.Where(a => a != null).Distinct());

            if (post != null && this.PostActions != null)
                this.PostActions.AddRange(post.Where(a => a != null).Distinct());
        }

        /// <summary>
        /// The typical constructor for this class, rather use AddAction and RmvAction after initialization
        /// </summary>
        /// <param name="name"></param>
        public MultipleUndoableActions(string name) : base(name)
        {
            // The combined action itself is marked as affecting neither mesh nor results.
            this.Affects["Mesh"] = false;
            this.Affects["Results"] = false;
        }

        #endregion

        public override bool Do()
        {
            return any_action();
        }

        public override bool Undo()
        {
            return any_action();
        }

        /// <summary>
        /// Whether or not any physical action has been done
        /// </summary>
        /// <returns></returns>
        protected virtual bool any_action()
        {
            // The result says only whether any child actions exist; neither Do nor Undo runs them
            // here.
            return (PreActions?.Count ?? 0) + (PostActions?.Count ?? 0) > 0;
        }
    }
}
