using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace LORRAVIA
{
    public static class TaskExtension
    {
        /// <summary>
        /// Lets callers skip awaiting a task that is null or already finished.
        /// </summary>
        public static bool ShouldAwait(this Task taskToAwait)
        {
            // True for a non-null task that is not yet completed. Completed, faulted and cancelled
            // tasks all return false, and so does a null task.
            return taskToAwait != null &&
                (!taskToAwait.IsCompleted ||
                 taskToAwait.Status == TaskStatus.Running ||
                 taskToAwait.Status == TaskStatus.WaitingToRun ||
                 taskToAwait.Status == TaskStatus.WaitingForActivation);
        }

        /// <summary>
        /// Simply for making code whose intention is to have the remainder of a block not resume 
        /// on the captured context more explicit.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ConfiguredTaskAwaitable Continue(this Task t)
        {
            // Awaiting the result resumes on a thread-pool thread instead of the captured context,
            // such as the WPF dispatcher. Code after the await must not touch UI objects.
            return t.ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// Simply for making code whose intention is to have the remainder of a block not resume 
        /// on the captured context more explicit.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ConfiguredTaskAwaitable<T> Continue<T>(this Task<T> t)
        {
            return t.ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// Simply for making code whose intention is to have the remainder of a block not resume 
        /// on the captured context more explicit.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ConfiguredValueTaskAwaitable Continue(this ValueTask t)
        {
            // A ValueTask may be awaited only once, so the value returned here must be awaited
            // exactly once and not stored for reuse.
            return t.ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// Simply for making code whose intention is to have the remainder of a block not resume 
        /// on the captured context more explicit.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ConfiguredValueTaskAwaitable<T> Continue<T>(this ValueTask<T> t)
        {
            return t.ConfigureAwait(continueOnCapturedContext: false);
        }
    }
}
