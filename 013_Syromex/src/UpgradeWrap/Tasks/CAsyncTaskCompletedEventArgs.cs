/*
 * Carries a finished task's outcome (status, result, error code and text, exception and user
 * state), which the constructor stores as given with no checks; it is both an EventArgs and an
 * AsyncTaskCompletedEventArgs.
 */
using System;

namespace Syromex.UpgradeWrap.Tasks
{
    /// <summary>
    /// The completion arguments a task hands to its Completed handlers.
    /// </summary>
    public class CAsyncTaskCompletedEventArgs : EventArgs, AsyncTaskCompletedEventArgs
    {
        public CAsyncTaskCompletedEventArgs(IAsyncTask task, object userState, object result, TaskCompletedStatus status, int errorCode, string errorText, Exception error)
        {
            Task = task;
            UserState = userState;
            Result = result;
            Status = status;
            ErrorCode = errorCode;
            ErrorText = errorText;
            Error = error;
        }

        public IAsyncTask Task { get; private set; }

        public TaskCompletedStatus Status { get; private set; }

        /// <summary>
        /// Only Result can be replaced after construction; every other value stays as the
        /// constructor set it.
        /// </summary>
        public object Result { get; set; }

        public Exception Error { get; private set; }

        public int ErrorCode { get; private set; }

        public string ErrorText { get; private set; }

        public object UserState { get; private set; }
    }
}
