/*
 * Holds the shared life cycle of a task: state, outcome fields, progress reporting, cancellation
 * and completion signaling, while subclasses such as AsyncTask supply the work. The work moves
 * State to Starting or Running, which starts the stopwatch, and reports through
 * RaiseProgressChanged, ReportProgress and RaiseStepChanged. It ends through SetResult, which
 * copies the result fields, builds the args in CreateCompletedEventArgs and passes them to
 * OnCompleted. OnCompleted records the end once under syncRoot, runs the Completed handlers and
 * only then sets doneEvent, which Wait, WaitDone and EndAsync block on. Cancel and IsCanceled
 * drive a second event, and syncRoot guards the handler lists and the completion fields.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;

namespace ZALRELIN.Device
{
    /// <summary>
    /// The sender named in a task's events, when it is not the task itself.
    /// </summary>
    public class TaskEventSender
    {
        /// <summary>
        /// May be null; EventSender then falls back to the task itself.
        /// </summary>
        private readonly object sender;

        public TaskEventSender(object sender)
        {
            this.sender = sender;
        }

        public object Sender
        {
            get { return sender; }
        }
    }

    /// <summary>
    /// State, result, cancel, wait and event plumbing of a task. <see cref="AsyncTask"/> adds the
    /// work, the steps and the scheduling.
    /// </summary>
    public abstract class AsyncTaskBase : IDisposable
    {
        /// <summary>
        /// Life cycle of a task.
        /// </summary>
        public enum TaskState
        {
            /// <summary>
            /// The initial value of state; nothing in this class moves a task back to it, not even
            /// Reset.
            /// </summary>
            PreLoad,
            Queued,
            Starting,
            Running,
            Finishing,
            Finished,
            Error,
        }

        /// <summary>
        /// SetResult fills these outcome fields from the result, and Reset clears them;
        /// CreateCompletedEventArgs copies errorCode, errorDescription and error into the
        /// completion record.
        /// </summary>
        protected int errorCode;
        protected string errorDescription;
        protected Exception error;
        protected int progressPercentage;
        protected ResultCode resultCode;

        /// <summary>
        /// Guards the handler delegates, completedArgs, taskResult and the completed flag; it is
        /// exposed through SyncRoot.
        /// </summary>
        private readonly object syncRoot = new object();
        /// <summary>
        /// Manual reset, so once set it stays signaled for every later waiter until Reset clears
        /// it.
        /// </summary>
        private readonly ManualResetEvent doneEvent = new ManualResetEvent(false);
        /// <summary>
        /// Tracks IsCanceled: the setter sets it on true and resets it on false.
        /// </summary>
        private readonly ManualResetEvent cancelEvent = new ManualResetEvent(false);
        private readonly TaskEventSender eventSender;
        /// <summary>
        /// Fixed at construction; it is returned by Result and placed in every completion record.
        /// </summary>
        private readonly object result;
        private string name;
        private volatile TaskState state = TaskState.PreLoad;
        /// <summary>
        /// Starts as true, so a task that never reports a failure ends as a success.
        /// </summary>
        private volatile bool success = true;
        private volatile bool canceled;
        /// <summary>
        /// Set only inside OnCompleted under syncRoot; it blocks a second completion and makes
        /// Cancel a no-op.
        /// </summary>
        private volatile bool completed;
        /// <summary>
        /// Non-null only while the Completed handlers run, so Wait can tell when it is called from
        /// inside one of them.
        /// </summary>
        private volatile Thread completingThread;
        private AsyncTaskResult taskResult;
        /// <summary>
        /// Non-null once the task has ended; the Completed add accessor replays it to late
        /// subscribers.
        /// </summary>
        private AsyncTaskCompletedEventArgs completedArgs;
        private readonly Stopwatch elapsed = new Stopwatch();

        /// <summary>
        /// Combined and removed under syncRoot; completedHandlers is cleared when it is raised, so
        /// each handler runs at most once.
        /// </summary>
        private SyncCompletedHandler completedHandlers;
        private ProgressChangedEventHandler progressChangedHandlers;
        private AsyncProgressChangedEventHandler asyncProgressChangedHandlers;
        private IAsyncTaskStepEventHandler stepChangedHandlers;

        protected AsyncTaskBase()
            : this(string.Empty, null, null)
        {
        }

        protected AsyncTaskBase(TaskEventSender eventSender, object result)
            : this(string.Empty, eventSender, result)
        {
        }

        /// <summary>
        /// name may be empty, and eventSender and result may be null.
        /// </summary>
        protected AsyncTaskBase(string name, TaskEventSender eventSender, object result)
        {
            this.name = name;
            this.eventSender = eventSender;
            this.result = result;
        }

        #region Events

        /// <summary>
        /// Raised once when the task ends. A handler added after that is called at once.
        /// </summary>
        public event SyncCompletedHandler Completed
        {
            add
            {
                AsyncTaskCompletedEventArgs args;
                // Reading completedArgs and adding the handler in one locked step means a handler
                // is either stored before the end or replayed after it, never lost in between.
                lock (syncRoot)
                {
                    args = completedArgs;
                    if (args == null)
                    {
                        completedHandlers += value;
                    }
                }
                if (args != null)
                {
                    // Invoked outside the lock so that a slow handler does not hold syncRoot.
                    value(EventSender, args);
                }
                else
                {
                    // Only a stored subscription reaches the hook; a replayed late one does not.
                    OnHandlerAdded(value);
                }
            }
            remove
            {
                lock (syncRoot)
                {
                    // After completion the list has already been cleared, so a remove then has no
                    // effect.
                    completedHandlers -= value;
                }
            }
        }

        public event ProgressChangedEventHandler ProgressChanged
        {
            add
            {
                lock (syncRoot)
                {
                    progressChangedHandlers += value;
                }
                // Unlike Completed, this calls the hook on every add, even after the end.
                OnHandlerAdded(value);
            }
            remove
            {
                lock (syncRoot)
                {
                    progressChangedHandlers -= value;
                }
            }
        }

        public event AsyncProgressChangedEventHandler AsyncProgressChanged
        {
            add
            {
                lock (syncRoot)
                {
                    asyncProgressChangedHandlers += value;
                }
                OnHandlerAdded(value);
            }
            remove
            {
                lock (syncRoot)
                {
                    asyncProgressChangedHandlers -= value;
                }
            }
        }

        public event IAsyncTaskStepEventHandler StepChanged
        {
            add
            {
                lock (syncRoot)
                {
                    stepChangedHandlers += value;
                }
                OnHandlerAdded(value);
            }
            remove
            {
                lock (syncRoot)
                {
                    stepChangedHandlers -= value;
                }
            }
        }

        /// <summary>
        /// Adds a completion handler without the side effects of subscribing (an AutoStart task
        /// is not started by it).
        /// </summary>
        protected void AddCompletedHandler(SyncCompletedHandler handler)
        {
            if (handler != null)
            {
                lock (syncRoot)
                {
                    completedHandlers += handler;
                }
            }
        }

        #endregion

        #region Overridables

        /// <summary>
        /// Puts the outcome fields, the stopwatch and both events back to their initial values so
        /// the task can run again; State, Name and the handler lists are left as they are.
        /// </summary>
        protected virtual void Reset()
        {
            lock (syncRoot)
            {
                errorCode = 0;
                errorDescription = null;
                error = null;
                progressPercentage = 0;
                resultCode = ResultCode.None;
                success = true;
                canceled = false;
                completed = false;
                taskResult = null;
                completedArgs = null;
                doneEvent.Reset();
                cancelEvent.Reset();
                elapsed.Reset();
            }
        }

        /// <summary>
        /// Asks the task to stop. The work sees it through <see cref="CanContinue"/>.
        /// </summary>
        public virtual void Cancel()
        {
            lock (syncRoot)
            {
                // Completion sets completed under the same lock, so a cancel either lands before
                // the end or is dropped and leaves the recorded result unchanged.
                if (!completed)
                {
                    IsCanceled = true;
                }
            }
        }

        /// <summary>
        /// Stores the result, passes the args to <see cref="OnCompleted(SyncCompletedEventArgs)"/>
        /// and then releases the waiters, once; a waiter thus finds the Completed handlers done.
        /// </summary>
        protected virtual void OnCompleted(AsyncTaskCompletedEventArgs e)
        {
            lock (syncRoot)
            {
                // If two threads race to complete, the second returns here without raising
                // anything.
                if (completed)
                {
                    return;
                }
                elapsed.Stop();
                // The elapsed time is stamped on the args before any handler can see them.
                e.ElapsedTime = elapsed.Elapsed;
                taskResult = e.AsyncResult;
                completedArgs = e;
                completed = true;
                completingThread = Thread.CurrentThread;
            }
            try
            {
                // The cast selects the other overload, which raises Completed, and because that
                // overload is virtual, subclass overrides run there too.
                OnCompleted((SyncCompletedEventArgs)e);
            }
            finally
            {
                completingThread = null;
                // Set in finally so waiters are released even when a handler throws; the exception
                // still reaches the caller of this method.
                doneEvent.Set();
            }
        }

        /// <summary>
        /// Raises Completed.
        /// </summary>
        protected virtual void OnCompleted(SyncCompletedEventArgs e)
        {
            SyncCompletedHandler handlers;
            lock (syncRoot)
            {
                // Taking and clearing the list under the lock means a handler is never called
                // twice; the handlers are then invoked outside the lock.
                handlers = completedHandlers;
                completedHandlers = null;
            }
            if (handlers != null)
            {
                handlers(EventSender, e);
            }
        }

        /// <summary>
        /// Hook called each time AsyncWaitHandle is read, before the handle is returned.
        /// </summary>
        protected virtual void OnWaitHandleRequested(EventArgs e)
        {
        }

        /// <summary>
        /// Called when someone waits for a task that has not begun: the task is asked for its
        /// result, which starts an automatic task.
        /// </summary>
        protected virtual void Prepare()
        {
            OnResultRequested(EventArgs.Empty);
        }

        protected virtual void OnHandlerAdded(Delegate handler)
        {
        }

        /// <summary>
        /// Ends the task with the given result.
        /// </summary>
        protected virtual void SetResult(AsyncTaskResult result)
        {
            if (completed)
            {
                return;
            }
            // The result's values overwrite any ErrorCode or ErrorText set earlier through the
            // public setters.
            errorCode = result.ErrorCode;
            errorDescription = result.ErrorDescription;
            error = result.Error;
            success = result.Succeeded;
            resultCode = result.Status;
            if (result.Status == ResultCode.Canceled)
            {
                IsCanceled = true;
            }
            // CreateCompletedEventArgs may override result.Status, for example when
            // CompletedStatus is set or IsCanceled is already true.
            OnCompleted(CreateCompletedEventArgs(result.Status));
            // This runs after the handlers have finished and doneEvent is set, so neither a
            // handler nor a released waiter can rely on seeing Finished.
            State = TaskState.Finished;
        }

        protected virtual void OnResultRequested(EventArgs e)
        {
        }

        #endregion

        #region Helpers

        protected AsyncTaskCompletedEventArgs CreateCompletedEventArgs(ResultCode code)
        {
            TaskCompletedStatus status;
            ResultCode finalCode;
            // Precedence runs CompletedStatus, then cancel, then failure, then success; for
            // example, code Success with success false gives Failed and Error.
            if (CompletedStatus != TaskCompletedStatus.None)
            {
                status = CompletedStatus;
                // Success maps to Success and Cancel to Canceled; any other explicit status, such
                // as Failed or Error, maps to ResultCode.Error.
                finalCode = status == TaskCompletedStatus.Success ? ResultCode.Success : status == TaskCompletedStatus.Cancel ? ResultCode.Canceled : ResultCode.Error;
            }
            else if (code == ResultCode.Canceled || IsCanceled)
            {
                status = TaskCompletedStatus.Cancel;
                finalCode = ResultCode.Canceled;
            }
            else if (code == ResultCode.Error || !success)
            {
                // Without an explicit CompletedStatus, a failure is reported as Failed and never
                // as Error.
                status = TaskCompletedStatus.Failed;
                finalCode = ResultCode.Error;
            }
            else
            {
                status = TaskCompletedStatus.Success;
                finalCode = ResultCode.Success;
            }
            // The record counts as succeeded only when the final status is Success.
            AsyncTaskResult record = new AsyncTaskResult(status == TaskCompletedStatus.Success, finalCode, errorCode, errorDescription, error, result);
            IUserStateProvider provider = this as IUserStateProvider;
            // The task and user state are null when this object does not implement IAsyncTask or
            // IUserStateProvider.
            return new AsyncTaskCompletedEventArgs(this as IAsyncTask, provider == null ? null : provider.UserState, record, status);
        }

        protected void UpdateProgressPercentage(int percentage)
        {
            // The task's AsyncState goes into the args as their user state.
            RaiseProgressChanged(new ProgressChangedEventArgs(percentage, AsyncState));
        }

        /// <summary>
        /// Takes the args' percentage as the task's and passes the args to the ProgressChanged
        /// listeners (and the percentage to the AsyncProgressChanged ones).
        /// </summary>
        protected void RaiseProgressChanged(ProgressChangedEventArgs e)
        {
            // Stored before notifying so that a handler reading ProgressPercentage sees the new
            // value.
            progressPercentage = e.ProgressPercentage;
            // Copying the delegate into a local keeps a concurrent remove from nulling it between
            // the check and the call.
            ProgressChangedEventHandler progressHandlers = progressChangedHandlers;
            if (progressHandlers != null)
            {
                progressHandlers(EventSender, e);
            }
            AsyncProgressChangedEventHandler asyncHandlers = asyncProgressChangedHandlers;
            if (asyncHandlers != null)
            {
                AsyncProgressChangedEventArgs asyncArgs = e as AsyncProgressChangedEventArgs;
                // Args that already are AsyncProgressChangedEventArgs are passed through as they
                // are; otherwise new ones are built with the same percentage and user state.
                asyncHandlers(EventSender, asyncArgs ?? new AsyncProgressChangedEventArgs(e.ProgressPercentage, e.UserState));
            }
        }

        /// <summary>
        /// Passes a progress report or message to the AsyncProgressChanged listeners.
        /// </summary>
        protected void ReportProgress(AsyncProgressChangedEventArgs e)
        {
            // Unlike RaiseProgressChanged, this leaves ProgressPercentage unchanged and does not
            // reach the ProgressChanged listeners.
            AsyncProgressChangedEventHandler asyncHandlers = asyncProgressChangedHandlers;
            if (asyncHandlers != null)
            {
                asyncHandlers(EventSender, e);
            }
        }

        protected void RaiseStepChanged(AsyncStepChangedEventArgs e)
        {
            IAsyncTaskStepEventHandler handlers = stepChangedHandlers;
            if (handlers != null)
            {
                handlers(EventSender, e);
            }
        }

        #endregion

        #region Waiting

        /// <summary>
        /// Waits for the end; a Completed handler of the task itself does not wait.
        /// </summary>
        public bool Wait(int timeout)
        {
            // doneEvent is set only after the handlers return, so blocking here from the handler
            // thread would never end; the call returns true at once instead.
            if (completed && completingThread == Thread.CurrentThread)
            {
                return true;
            }
            // A timeout of -1 waits without limit; false means the time ran out.
            return doneEvent.WaitOne(timeout);
        }

        public bool Wait()
        {
            return Wait(-1);
        }

        /// <summary>
        /// Waits for the end and tells whether the task succeeded.
        /// </summary>
        public bool WaitDone(int timeout)
        {
            // False both on a timeout and on an unsuccessful end; IsCompleted tells the two apart.
            return Wait(timeout) && Succeeded;
        }

        public bool WaitDone()
        {
            return WaitDone(-1);
        }

        /// <summary>
        /// Returns the result record once the task has ended within the timeout, else null.
        /// </summary>
        public AsyncTaskResult EndAsync(int timeout)
        {
            // A timeout of 0 polls without blocking.
            if (!Wait(timeout))
            {
                return null;
            }
            return taskResult;
        }

        #endregion

        #region Properties

        protected object EventSender
        {
            // Uses the wrapped sender when both the wrapper and its Sender are non-null, and the
            // task itself otherwise.
            get { return eventSender != null && eventSender.Sender != null ? eventSender.Sender : this; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public TaskState State
        {
            get
            {
                return state;
            }
            protected set
            {
                if (value == TaskState.Starting || value == TaskState.Running)
                {
                    // Only the first Starting or Running starts the clock, and a completed task
                    // never restarts it.
                    if (!elapsed.IsRunning && !completed)
                    {
                        elapsed.Start();
                    }
                }
                state = value;
            }
        }

        public bool IsCanceled
        {
            get
            {
                return canceled;
            }
            protected set
            {
                canceled = value;
                if (value)
                {
                    // A true value also forces resultCode to Canceled; setting false resets the
                    // event but leaves resultCode as it is.
                    resultCode = ResultCode.Canceled;
                    cancelEvent.Set();
                }
                else
                {
                    cancelEvent.Reset();
                }
            }
        }

        public bool IsCancelled
        {
            get { return IsCanceled; }
            protected set { IsCanceled = value; }
        }

        protected bool Success
        {
            get { return success; }
            set { success = value; }
        }

        /// <summary>
        /// True while the task is neither canceled nor failed.
        /// </summary>
        protected bool CanContinue
        {
            // Unlike Succeeded, this ignores resultCode.
            get { return success && !canceled; }
        }

        public bool Succeeded
        {
            // Stricter than CanContinue: for example, success true with resultCode Error gives
            // false; before the end, resultCode is None, so this reads true while the task is
            // still running.
            get { return success && !canceled && resultCode != ResultCode.Error && resultCode != ResultCode.Canceled; }
        }

        public bool IsCompleted
        {
            get { return completed; }
        }

        public bool CompletedSynchronously
        {
            // Tasks always report asynchronous completion.
            get { return false; }
        }

        public object AsyncState
        {
            get
            {
                IUserStateProvider provider = this as IUserStateProvider;
                return provider == null ? null : provider.UserState;
            }
        }

        public WaitHandle AsyncWaitHandle
        {
            get
            {
                // Subclasses can react through the hook before the caller starts waiting.
                OnWaitHandleRequested(EventArgs.Empty);
                return doneEvent;
            }
        }

        public WaitHandle CancelWaitHandle
        {
            get { return cancelEvent; }
        }

        public object SyncRoot
        {
            get { return syncRoot; }
        }

        /// <summary>
        /// The status the task ends with, when the work sets one; None lets the outcome decide.
        /// </summary>
        public TaskCompletedStatus CompletedStatus { get; set; }

        public int ProgressPercentage
        {
            get { return progressPercentage; }
        }

        public int ErrorCode
        {
            get { return errorCode; }
            // A value set before the end goes into the record only if SetResult does not overwrite
            // it.
            set { errorCode = value; }
        }

        public string ErrorText
        {
            get { return errorDescription; }
            set { errorDescription = value; }
        }

        public Exception Error
        {
            get { return error; }
        }

        public virtual object Result
        {
            get
            {
                // The hook runs on every read, and the value is returned without waiting for the
                // end.
                OnResultRequested(EventArgs.Empty);
                return result;
            }
        }

        #endregion

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
