/*
 * Scopes suppression to a using block: the constructor calls beginSuppressedActions and Dispose
 * calls endSuppressedActions.
 */
using System;

namespace DorraRa
{
    public class SuppressionHelper : IDisposable
    {
        private readonly ISuppressableObject _objectToWrap;

        public SuppressionHelper(Object objectToWrap) : base()
        {
            // An object that isn't an ISuppressableObject leaves the helper doing nothing.
            _objectToWrap = objectToWrap as ISuppressableObject;
            _objectToWrap?.beginSuppressedActions();
        }

        #region IDisposable Members

        public void Dispose()
        {
            _objectToWrap?.endSuppressedActions();
        }

        #endregion IDisposable Members
    }
}
