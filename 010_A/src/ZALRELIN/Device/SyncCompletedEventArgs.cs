/*
 * Declares the completion delegates and their args, which carry a SyncResult and a
 * TaskCompletedStatus that are kept in step. One constructor takes a SyncResult and derives the
 * status through ToStatus; the other takes a task and a status and derives the result through
 * ToResult. AsyncTaskCompletedEventArgs fills the base from an AsyncTaskResult record and keeps
 * that record. ElapsedTime is the only mutable field, and AsyncTaskBase stamps it before raising
 * Completed.
 */
using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Handles the completion of a device sync operation or task.
    /// </summary>
    public delegate void SyncCompletedHandler(object sender, SyncCompletedEventArgs e);

    /// <summary>
    /// Handles the completion of one item of a sync operation.
    /// </summary>
    public delegate void SyncItemCompletedHandler(object sender, SyncItemCompletedEventArgs e);

    /// <summary>
    /// Completion data of a sync operation: the result, the error and the caller's user state.
    /// </summary>
    public class SyncCompletedEventArgs : EventArgs, IAsyncTaskCompletedEventArgs
    {
        private readonly object userState;
        private readonly SyncResult result;
        private readonly TaskCompletedStatus status;
        private readonly int errorCode;
        private readonly string errorText;
        private readonly Exception error;
        private readonly IAsyncTask task;
        private readonly object taskResult;
        /// <summary>
        /// Mutable so the completing task can stamp the duration after the args are built.
        /// </summary>
        private TimeSpan elapsedTime;

        /// <summary>
        /// On this path the task, taskResult and error stay null.
        /// </summary>
        public SyncCompletedEventArgs(object userState, SyncResult result, int errorCode, string errorText)
        {
            this.userState = userState;
            this.result = result;
            this.status = ToStatus(result);
            this.errorCode = errorCode;
            this.errorText = errorText;
        }

        /// <summary>
        /// On this path the result is derived from the status rather than passed in.
        /// </summary>
        public SyncCompletedEventArgs(IAsyncTask task, object userState, object taskResult, string name, TaskCompletedStatus status, int errorCode, string errorText, Exception error)
        {
            this.task = task;
            this.userState = userState;
            this.taskResult = taskResult;
            this.status = status;
            this.result = ToResult(status);
            this.errorCode = errorCode;
            this.errorText = errorText;
            this.error = error;
        }

        public static TaskCompletedStatus ToStatus(SyncResult result)
        {
            // Success, Cancel and Error map to their counterparts; any other value, including
            // Failed, maps to Failed.
            switch (result)
            {
                case SyncResult.Success:
                    return TaskCompletedStatus.Success;
                case SyncResult.Cancel:
                    return TaskCompletedStatus.Cancel;
                case SyncResult.Error:
                    return TaskCompletedStatus.Error;
                default:
                    return TaskCompletedStatus.Failed;
            }
        }

        public static SyncResult ToResult(TaskCompletedStatus status)
        {
            // Any other status, including None, maps to SyncResult.Failed.
            switch (status)
            {
                case TaskCompletedStatus.Success:
                    return SyncResult.Success;
                case TaskCompletedStatus.Cancel:
                    return SyncResult.Cancel;
                case TaskCompletedStatus.Error:
                    return SyncResult.Error;
                default:
                    return SyncResult.Failed;
            }
        }

        public object UserState
        {
            get { return userState; }
        }

        public SyncResult Result
        {
            get { return result; }
        }

        public TaskCompletedStatus Status
        {
            get { return status; }
        }

        public int ErrorCode
        {
            get { return errorCode; }
        }

        public string ErrorText
        {
            get { return errorText; }
        }

        public Exception Error
        {
            get { return error; }
        }

        /// <summary>
        /// The task that completed, when the args come from a task.
        /// </summary>
        public IAsyncTask Task
        {
            get { return task; }
        }

        public object TaskResult
        {
            get { return taskResult; }
        }

        public bool Cancelled
        {
            // Both flags read the status, so Error and Failed leave both false.
            get { return status == TaskCompletedStatus.Cancel; }
        }

        public bool IsSuccessCompleted
        {
            get { return status == TaskCompletedStatus.Success; }
        }

        public TimeSpan ElapsedTime
        {
            get { return elapsedTime; }
            // Set by AsyncTaskBase.OnCompleted from its stopwatch.
            set { elapsedTime = value; }
        }
    }

    /// <summary>
    /// Completion data of one item of a sync operation.
    /// </summary>
    public class SyncItemCompletedEventArgs : SyncCompletedEventArgs
    {
        private readonly object item;

        /// <summary>
        /// The item is kept alongside the ordinary sync completion data.
        /// </summary>
        public SyncItemCompletedEventArgs(object item, object userState, SyncResult result, int errorCode, string errorText)
            : base(userState, result, errorCode, errorText)
        {
            this.item = item;
        }

        public object Item
        {
            get { return item; }
        }
    }

    /// <summary>
    /// Completion data of an <see cref="AsyncTask"/>: the sync args plus the task's result record.
    /// </summary>
    public class AsyncTaskCompletedEventArgs : SyncCompletedEventArgs
    {
        /// <summary>
        /// Holds the same record that the base stores as TaskResult, but typed as AsyncTaskResult.
        /// </summary>
        private readonly AsyncTaskResult taskResult;

        /// <summary>
        /// taskResult is dereferenced for the error fields, so it must not be null, while task may
        /// be null, giving a null name. The status is passed separately from taskResult.Status, and
        /// CreateCompletedEventArgs derives both from one decision.
        /// </summary>
        public AsyncTaskCompletedEventArgs(IAsyncTask task, object userState, AsyncTaskResult taskResult, TaskCompletedStatus status)
            : base(task, userState, taskResult, task == null ? null : task.Name, status, taskResult.ErrorCode, taskResult.ErrorDescription, taskResult.Error)
        {
            this.taskResult = taskResult;
        }

        public AsyncTaskResult AsyncResult
        {
            get { return taskResult; }
        }
    }
}
