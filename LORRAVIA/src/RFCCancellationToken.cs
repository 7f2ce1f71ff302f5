namespace LORRAVIA
{
    /// <summary>
    /// Cooperative cancellation flag that callers poll. Once requested it stays set, because
    /// nothing ever clears it, so one token serves one operation.
    /// </summary>
    public class RFCCancellationToken
    {
        private bool _cancellationRequested;

        public void RequestCancellation()
        {
            // The flag is a plain bool with no lock or volatile, so a reader on another thread may
            // see the change late.
            _cancellationRequested = true;
        }

        public bool IsCancellationRequested()
        {
            return _cancellationRequested;
        }
    }

    public static class RFCCancellationTokenExtension
    {
        /// <summary>
        /// NullSafeCancellationRequested is null safe extension for the RFCCancellationToken. 
        /// The code will early out with false result. This makes
        /// the API call a bit more concise 
        /// rather than writing
        /// if (token != null && token.IsCancellationRequested())
        /// we can just do 
        /// if(token.NullSafeCancellationRequested())
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public static bool NullSafeCancellationRequested(this RFCCancellationToken token)
        {
            if (token == null)
                return false;

            return token.IsCancellationRequested();
        }
    }
}
