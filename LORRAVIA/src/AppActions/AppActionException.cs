/*
 * Exception for undo, redo and target-lookup failures; only this assembly can construct it.
 */
using System;

namespace LORRAVIA.AppActions
{
    public sealed class AppActionException : Exception
    {
        internal AppActionException(string message) : base(message) { }
    }
}
