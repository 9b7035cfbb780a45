using System;
using System.ComponentModel;
using System.Diagnostics;

namespace ZALRELIN.Device
{
    /// <summary>
    /// The work delegate shape that the device library's tasks pass in.
    /// </summary>
    public delegate bool AsyncTaskWorkCallback(AsyncTask task, object userState);

    /// <summary>
    /// The work delegate of 010's AsyncTask: runs with the task and its user state, true on success.
    /// </summary>
    public delegate bool AsyncWorkCallBack(AsyncTask task, object userState);

    /// <summary>
    /// Work that needs only the running task.
    /// </summary>
    public delegate bool TaskWorkCallBack(AsyncTask task);

    /// <summary>
    /// The AsyncTask members the device library's own tasks use: completion handlers given at
    /// construction, named steps, child tasks run to their end.
    /// </summary>
    public partial class AsyncTask : ZALRELIN.Tasks.IAsyncTaskExecution
    {
        // The log of 010's AsyncTask. Private, so that subclasses keep reaching the LogLevel of
        // their own imports.
        private enum LogLevel
        {
            Error,
            Detail,
        }

        /// <summary>
        /// Writes task failures to the trace output.
        /// </summary>
        private static class Log
        {
            public static void Write(Exception error)
            {
                Trace.WriteLine(error.ToString());
            }

            public static void Write(string message, LogLevel level)
            {
                Trace.WriteLine(level + ": " + message);
            }
        }

        /// <summary>
        /// The texts of the task log.
        /// </summary>
        private static class StringTable
        {
            public static string Get(int id)
            {
                switch (id)
                {
                    case 1:
                        return "Task '{0}' failed.";
                    case 50:
                        return "Inner exception:";
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// A task whose work is <see cref="OnWork"/>; completed is called when it ends, with
        /// userState as the args' UserState.
        /// </summary>
        public AsyncTask(SyncCompletedHandler completed, object userState)
            : this(string.Empty, (AsyncWorkCallBack)null, userState, null, null)
        {
            AddCompletedHandler(completed);
        }

        /// <summary>
        /// A task that runs work with workState, then calls completed with userState (workState
        /// when no userState is given). The optional parameters keep 010's
        /// (AsyncWorkCallBack, object) constructor the one that a bare method group picks.
        /// </summary>
        public AsyncTask(AsyncTaskWorkCallback work, object workState = null, SyncCompletedHandler completed = null, object userState = null)
            : this(string.Empty, Wrap(work, workState), userState ?? workState, null, null)
        {
            AddCompletedHandler(completed);
        }

        private static AsyncWorkCallBack Wrap(AsyncTaskWorkCallback work, object workState)
        {
            if (work == null)
            {
                return null;
            }
            return delegate(AsyncTask task, object state)
            {
                return work(task, workState);
            };
        }

        /// <summary>
        /// Makes a task that runs work; it starts on Start or when used.
        /// </summary>
        public static AsyncTask NewTask(string name, TaskWorkCallBack work)
        {
            return CreateWork(name, work, null, null);
        }

        /// <summary>
        /// Makes a task that runs work(task, arg); it starts on Start.
        /// </summary>
        public static AsyncTask NewTask<T>(string name, Func<AsyncTask, T, bool> work, T arg)
        {
            return NewTask(name, work, arg, null, null);
        }

        public static AsyncTask NewTask<T>(string name, Func<AsyncTask, T, bool> work, T arg, SyncCompletedHandler completed)
        {
            return NewTask(name, work, arg, completed, null);
        }

        /// <summary>
        /// Makes a task that runs work(task, arg) and then calls completed with userState.
        /// </summary>
        public static AsyncTask NewTask<T>(string name, Func<AsyncTask, T, bool> work, T arg, SyncCompletedHandler completed, object userState)
        {
            AsyncWorkCallBack callBack = delegate(AsyncTask task, object state)
            {
                return work(task, arg);
            };
            AsyncTask child = new AsyncTask(name, callBack, userState, null, null);
            child.AutoStart = false;
            child.AddCompletedHandler(completed);
            return child;
        }

        /// <summary>
        /// Runs or waits for a sub task to its end and tells whether it succeeded. The task's error
        /// becomes this task's error.
        /// </summary>
        public bool ExecuteTask(IAsyncTask task)
        {
            if (task == null)
            {
                return false;
            }
            AsyncTask work = task as AsyncTask;
            if (work != null && !work.HasStarted)
            {
                return RunChild((IWorkTask)work, string.Empty, StepKind.None, string.Empty, 0d);
            }
            if (!WaitFor(task, -1, string.Empty, StepKind.None, string.Empty, 0d))
            {
                return false;
            }
            AsyncTaskResult result = task.EndAsync(0);
            return result != null && result.Succeeded;
        }

        /// <summary>
        /// Waits the given time or until the task is canceled; false when canceled.
        /// </summary>
        public bool Sleep(int milliseconds)
        {
            CancelWaitHandle.WaitOne(milliseconds);
            return !IsCanceled;
        }

        /// <summary>
        /// Tells listeners that a step begins, with a value for them (such as an image to show).
        /// A listener may cancel the task.
        /// </summary>
        public bool OnStepChanging(string name, TaskStep step)
        {
            return OnStepChanging(name, step, string.Empty, null);
        }

        public bool OnStepChanging(string name, TaskStep step, string text, object userValue)
        {
            AsyncStepChangedEventArgs args = new AsyncStepChangedEventArgs(name, step, text, userValue, TaskCompletedStatus.None, ProgressPercentage);
            RaiseStepChanged(args);
            if (args.Cancel)
            {
                Cancel();
            }
            return !args.Cancel;
        }

        /// <summary>
        /// Tells listeners that a step ended; the progress moves on by share (0 to 1).
        /// </summary>
        public bool OnStepChanged(string name, TaskStep step, double share)
        {
            return OnStepChanged(name, step, share, 0, TaskCompletedStatus.Success);
        }

        public bool OnStepChanged(string name, TaskStep step, double share, int errorCode, TaskCompletedStatus status)
        {
            if (share > 0d)
            {
                ReportProgress(share);
            }
            if (errorCode != 0)
            {
                this.errorCode = errorCode;
            }
            AsyncStepChangedEventArgs args = new AsyncStepChangedEventArgs(name, step, string.Empty, null, status, ProgressPercentage);
            RaiseStepChanged(args);
            if (args.Cancel)
            {
                Cancel();
            }
            return !args.Cancel;
        }

        /// <summary>
        /// Reports the task's percentage.
        /// </summary>
        protected void OnProgress(int percent)
        {
            UpdateProgressPercentage(percent);
        }

        /// <summary>
        /// Ends a task that runs its work by itself, with the outcome so far.
        /// </summary>
        protected void Complete()
        {
            if (IsCompleted)
            {
                return;
            }
            bool succeeded = Succeeded;
            ResultCode code = IsCanceled ? ResultCode.Canceled : succeeded ? ResultCode.Success : ResultCode.Error;
            SetResult(new AsyncTaskResult(succeeded, code, errorCode, errorDescription, error, null));
        }

        /// <summary>
        /// Ends a task that runs its work by itself; success false marks it failed.
        /// </summary>
        protected void DoComplete(bool success)
        {
            Success &= success;
            Complete();
        }

        protected void FireCompleted(bool success)
        {
            DoComplete(success);
        }

        /// <summary>
        /// Reports progress given as ComponentModel args. Task reports (a sub task's progress or
        /// message, passed on) go to the AsyncProgressChanged listeners only.
        /// </summary>
        public void ReportProgress(ProgressChangedEventArgs e)
        {
            AsyncProgressChangedEventArgs message = e as AsyncProgressChangedEventArgs;
            if (message != null)
            {
                base.ReportProgress(message);
                return;
            }
            RaiseProgressChanged(e);
        }
    }
}
