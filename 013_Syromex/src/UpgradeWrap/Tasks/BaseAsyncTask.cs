/*
 * Holds a task's completion state on top of the inherited AsyncResult: status, cancel flag, error
 * code, text and exception, last progress percentage and lifecycle state. DoComplete is the single
 * completion point. Under invokeSyncObject it marks the task completed, raises OnCompleted only
 * the first time, and then sets the wait handle that WaitDone blocks on. Cancel sets the flag and
 * the Cancelled status, and BeginPreventCancel and EndPreventCancel can defer it. Completion
 * listeners are the Completed event plus a dictionary of handlers with their own user state, and
 * both kinds are called back even when added after completion. Progress goes through OnProgress,
 * which records LastPercent and lets a listener request cancellation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Messaging;
using System.Threading;
using Syromex.UpgradeWrap.Helpers;

namespace Syromex.UpgradeWrap.Tasks
{
    /// <summary>
    /// Exposes the events of IAsyncTaskHandlers to COM clients as connection-point events.
    /// </summary>
    [ComSourceInterfaces(typeof(IAsyncTaskHandlers))]
    public class BaseAsyncTask : AsyncResult, IAsyncTask
    {

        protected bool isCancelled;        
        protected int lastPercent;
        protected TaskCompletedStatus status = TaskCompletedStatus.Success;

        internal int errorCode;
        internal string errorText;
        internal Exception error;

        internal AsyncTaskCompletedEventHandler completed;
        private AsyncTaskState taskState;         

        /// <summary>
        /// Keyed by handler, so a handler is registered at most once. The value is the user state
        /// placed in that handler's event arguments.
        /// </summary>
        private Dictionary<AsyncTaskCompletedEventHandler, object> completedCallbacks = new Dictionary<AsyncTaskCompletedEventHandler, object>();

        public BaseAsyncTask()
        {
        }

        public BaseAsyncTask(AsyncTaskCompletedEventHandler completed, object userState)
            : this()
        {
            this.completed = completed;
            this.userState = userState;
        }

        /// <summary>
        /// An unfinished task is cancelled on dispose, so its waiters and listeners are released
        /// before the base cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !isCompleted)
            {
                Cancel();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Does nothing if the task has completed or was already cancelled. While cancelling is
        /// prevented, the request is only remembered. Otherwise completion is raised directly for a
        /// synchronous task, or on the thread pool for one that has not begun working. A Working
        /// asynchronous task completes through its own run instead.
        /// </summary>
        public virtual void Cancel()
        {
            if (IsCompleted || isCancelled)
                return;

            if (preventCancel == 0) {
                isCancelled = true;
                status = TaskCompletedStatus.Cancelled;
                OnCanceling(EventArgs.Empty);

                if (synchronous || taskState == AsyncTaskState.None || taskState == AsyncTaskState.Waiting)
                {
                    if (synchronous)
                    {
                        DoComplete();
                    }
                    else
                    {
                        ThreadPool.QueueUserWorkItem(DoComplete);
                    }
                }
            } else {
                hasPreventedCancel = true;
            }
        }

        /// <summary>
        /// A nesting counter: each BeginPreventCancel needs a matching EndPreventCancel.
        /// </summary>
        private int preventCancel = 0;
        private bool hasPreventedCancel = false;
        public bool IsPreventingCancel {
            get { return preventCancel > 0; }
        }

        public void BeginPreventCancel() {
            preventCancel++;
        }

        /// <summary>
        /// A remembered cancel is replayed only when the outermost EndPreventCancel passes true.
        /// </summary>
        public void EndPreventCancel(bool reDoPreventedCancel) {
            preventCancel--;

            if (preventCancel == 0 & reDoPreventedCancel && hasPreventedCancel) {
                Cancel();
            }
        }

        private void DoComplete(object userState)
        {
            DoComplete();
        }

        /// <summary>
        /// Waits on this task's own completion handle, so it returns early once the task completes,
        /// and at once if the task is cancelled. Waits longer than 500 ms run in 500 ms slices,
        /// with the cancel state checked between slices. For example, 1200 ms takes up to three
        /// slices.
        /// </summary>
        public void Sleep(int millisecondsTimeout)
        {
            if (millisecondsTimeout <= 500)
            {
                WaitDoneInternal(millisecondsTimeout);
                return;
            }

            int startTime = Environment.TickCount;
            while (!IsCancelled && !IsCompleted && Environment.TickCount - startTime < millisecondsTimeout)
            {
                WaitDoneInternal(500);
            }
        }


        public bool WaitDone()
        {
            return WaitDone(-1);
        }

        /// <summary>
        /// Raises Waiting first, which lets subclasses start themselves lazily. Timeout, failure
        /// and cancellation all return false.
        /// </summary>
        public virtual bool WaitDone(int millisecondsTimeout)
        {
            OnWaiting(EventArgs.Empty);
            return WaitDoneInternal(millisecondsTimeout);
        }

        /// <summary>
        /// A null return cannot tell a timeout or failure apart from a successful null result.
        /// </summary>
        public object WaitResult(int millisecondsTimeout)
        {
            bool isDone = WaitDone(millisecondsTimeout);
            if (isDone)
            {
                return Result;
            }

            return null;
        }

        /// <summary>
        /// The handle is taken under the lock only while the task is neither completed nor
        /// cancelled. The wait happens outside the lock so that DoComplete can take the lock and
        /// set the handle.
        /// </summary>
        private bool WaitDoneInternal(int millisecondsTimeout)
        {
            WaitHandle handle = null;
            lock (invokeSyncObject)
            {
                if (!IsCompleted && !IsCancelled)
                {
                    handle = AsyncWaitHandle;
                }
            }

            if (handle != null)
            {
                handle.WaitOne(millisecondsTimeout, false);
            }
            return IsSuccessCompleted;
        }

        [OneWay]
        protected virtual void OnCanceling(EventArgs e)
        {
            DelegateHelper.Call(ref Canceling, this, e);
        }

        [OneWay]
        protected virtual void OnStateChanged(EventArgs e)
        {
            DelegateHelper.Call(ref StateChanged, this, e);
        }

        public void ReportProgress(IProgressChangedEventArgs e)
        {
            OnProgress(e);
        }

        public void OnProgress(int percent)
        {
            OnProgress(percent, userState);
        }

        /// <summary>
        /// Percentages above 100 are clamped; for example 130 becomes 100. If any listener sets
        /// Cancel on the arguments, the task is cancelled after the handlers have run.
        /// </summary>
        public void OnProgress(int percent, object userState)
        {
            percent = Math.Min(percent, 100);
            CancelableProgressChangedEventArgs e = new CancelableProgressChangedEventArgs(percent, userState);
            OnProgress((IProgressChangedEventArgs)e);
            if (e.Cancel)
            {
                Cancel();
            }
        }

        /// <summary>
        /// Invokes each subscriber on its own. A subscriber that throws COMException,
        /// InvalidCastException or TargetInvocationException is removed from the caller's delegate
        /// through the ref parameter. Any other exception propagates.
        /// </summary>
        public static void CallEventHandler(ref IProgressChangedEventHandler This,
            object sender, IProgressChangedEventArgs e)
        {
            if (This != null)
            {
                foreach (MulticastDelegate del in This.GetInvocationList())
                {
                    try
                    {
                        ((IProgressChangedEventHandler)del)(sender, e);
                    }
                    catch (System.Runtime.InteropServices.COMException)
                    {
                        This -= (IProgressChangedEventHandler)del;
                    }
                    catch (InvalidCastException)
                    {
                        This -= (IProgressChangedEventHandler)del;
                    }
                    catch (System.Reflection.TargetInvocationException)
                    {
                        This -= (IProgressChangedEventHandler)del;
                    }
                }
            }
        }

        public static void CallEventHandler(ref AsyncTaskCompletedEventHandler This,
            object sender, AsyncTaskCompletedEventArgs e)
        {
            if (This != null)
            {
                foreach (MulticastDelegate del in This.GetInvocationList())
                {
                    try
                    {
                        ((AsyncTaskCompletedEventHandler)del)(sender, e);
                    }
                    catch (System.Runtime.InteropServices.COMException)
                    {
                        This -= (AsyncTaskCompletedEventHandler)del;
                    }
                    catch (InvalidCastException)
                    {
                        This -= (AsyncTaskCompletedEventHandler)del;
                    }
                    catch (System.Reflection.TargetInvocationException)
                    {
                        This -= (AsyncTaskCompletedEventHandler)del;
                    }
                }
            }
        }

        public event IProgressChangedEventHandler ProgressChanged;
        [OneWay]
        protected virtual void OnProgress(IProgressChangedEventArgs e)
        {
            // Recorded before the event is raised, so handlers and IncStep see the new value in
            // LastPercent.
            this.lastPercent = e.ProgressPercentage;
            ProgressChanged?.Invoke(this, e);
        }

        public event AsyncTaskCompletedEventHandler Completed
        {
            // A handler added after completion is still stored, and it is also invoked
            // asynchronously with the current completion arguments so that late subscribers are
            // notified.
            add
            {
                lock (invokeSyncObject)
                {
                    if (!isCompleted)
                    {
                        completed += value;
                    }
                    else
                    {
                        completed += value;
                        if (value != null)
                        {
                            value.BeginInvoke(this, GetCompletedEventArgs(), null, null);
                        }
                    }
                }
                OnHandleCompletedEvent(value);
            }
            remove
            {
                completed -= value;
            }
        }

        /// <summary>
        /// The event runs first, then the dictionary callbacks, all on the completing thread. An
        /// exception is traced and skips every handler after the one that threw.
        /// </summary>
        [OneWay]
        protected virtual void OnCompleted(AsyncTaskCompletedEventArgs e)
        {
            try
            {
                this.completed?.Invoke(this, e);
                FireCompletedCallbacks();
            }
            catch (Exception ex)
            {                
                Trace.WriteLine(ex, "BaseAsyncTask.Completed Error");
            }
        }

        public event EventHandler Canceling;

        public event EventHandler Waiting;
        [OneWay]
        protected virtual void OnWaiting(EventArgs e)
        {
            DelegateHelper.Call(ref Waiting, this, e);
        }

        public event EventHandler StateChanged;
        /// <summary>
        /// An empty hook. DummyAsyncTask uses it to start itself when someone subscribes.
        /// </summary>
        protected virtual void OnHandleCompletedEvent(AsyncTaskCompletedEventHandler e)
        {
        }

        public void FireCompleted(bool isSuccess)
        {
            DoComplete(isSuccess);
        }

        public void FireCompleted(Exception exception)
        {
            DoComplete(false, exception);
        }

        /// <summary>
        /// Ignored once the task has completed. A Cancelled status also sets the cancel flag
        /// through the CompletedStatus setter.
        /// </summary>
        public void FireCompleted(AsyncTaskCompletedEventArgs e)
        {
            if (!isCompleted) {
                this.CompletedStatus = e.Status;
                this.error = e.Error;
                this.errorCode = e.ErrorCode;
                this.errorText = e.ErrorText;
                DoComplete();
            }
        }

        protected void DoComplete(bool isSucceed)
        {
            this.IsSuccess = isSucceed;
            this.DoComplete();
        }

        /// <summary>
        /// The error is always replaced, even with null, but the message is copied only from a
        /// non-null exception.
        /// </summary>
        protected void DoComplete(bool isSucceed, Exception exception)
        {
            this.IsSuccess = isSucceed;
            if (exception != null)
            {
                this.ErrorText = exception.Message;
            }
            this.error = exception;
            this.DoComplete();
        }

        /// <summary>
        /// The completed flag is set under the lock, so only the first caller raises OnCompleted.
        /// Every caller sets the wait handle if it exists.
        /// </summary>
        protected void DoComplete(AsyncTaskCompletedEventArgs e)
        {
            bool fireComplete;
            lock (invokeSyncObject)
            {
                fireComplete = !IsCompleted;
                isCompleted = true;
            }

            if (fireComplete)
            {
                OnCompleted(e);
            }

            lock (invokeSyncObject)
            {
                if (resetEvent != null)
                {
                    resetEvent.Set();
                }
            }
        }

        protected void DoComplete()
        {                        
            DoComplete(GetCompletedEventArgs(this.status));
        }

        public AsyncTaskCompletedEventArgs GetCompletedEventArgs()
        {
            return GetCompletedEventArgs(CompletedStatus);
        }
        /// <summary>
        /// Cancellation takes precedence, then success, and otherwise the current status. For
        /// example, a task that is not cancelled, called with false, keeps Failed.
        /// </summary>
        public AsyncTaskCompletedEventArgs GetCompletedEventArgs(bool isSucceed)
        {
            TaskCompletedStatus status = (TaskCompletedStatus)(isCancelled ? TaskCompletedStatus.Cancelled : (isSucceed ? TaskCompletedStatus.Success : CompletedStatus));
            return GetCompletedEventArgs(status);
        }

        /// <summary>
        /// A Result getter that throws is recorded as the error, and the status is left unchanged.
        /// A subclass Result may have side effects, such as starting a DummyAsyncTask.
        /// </summary>
        public AsyncTaskCompletedEventArgs GetCompletedEventArgs(TaskCompletedStatus status)
        {
            Object result = null;

            try
            {
                result = this.Result;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex, "BaseAsyncTask.Get Result Error");
                this.errorText = ex.Message;
                this.error = ex;
            }
            
            return new CAsyncTaskCompletedEventArgs(this, userState, result, status, errorCode, errorText, error);
        }

        /// <summary>
        /// Adding the same handler again keeps its first user state. If the task has already
        /// completed, the handler is also called asynchronously with this call's user state.
        /// </summary>
        public void AddCompleteEvent(AsyncTaskCompletedEventHandler completed, object userState)
        {
            if (completed != null)
            {
                lock (invokeSyncObject)
                {
                    if (!completedCallbacks.ContainsKey(completed))
                    {
                        completedCallbacks.Add(completed, userState);
                    }
                }

                if (isCompleted)
                {
                    completed.BeginInvoke(this, new CAsyncTaskCompletedEventArgs(this, userState, Result, CompletedStatus, errorCode, errorText, error), null, null);
                }
                OnHandleCompletedEvent(completed);
            }
        }

        public void RemoveCompleteEvent(AsyncTaskCompletedEventHandler completed)
        {
            if (completed != null)
            {
                lock (invokeSyncObject)
                {
                    completedCallbacks.Remove(completed);
                }
            }
        }

        public void FireCompletedCallbacks()
        {
            Dictionary<AsyncTaskCompletedEventHandler, object> temp;

            lock (invokeSyncObject)
            {
                // The snapshot lets handlers add or remove callbacks without changing the
                // dictionary while it is being enumerated.
                temp = new Dictionary<AsyncTaskCompletedEventHandler, object>(completedCallbacks);
            }

            foreach (KeyValuePair<AsyncTaskCompletedEventHandler, object> pair in temp)
            {
                if (pair.Key != null)
                {
                    pair.Key(this, new CAsyncTaskCompletedEventArgs(this, pair.Value, Result, CompletedStatus, errorCode, errorText, error));
                }
            }
        }

        /// <summary>
        /// Setting Cancelled also sets the cancel flag, but no other value clears it.
        /// </summary>
        public TaskCompletedStatus CompletedStatus
        {
            get { return status; }
            set 
            { 
                status = value;
                if (value == TaskCompletedStatus.Cancelled)
                {
                    isCancelled = true;
                }
            }
        }

        /// <summary>
        /// Setting true forces Success, even over Cancelled. Setting false turns only Success or
        /// None into Failed, so a Cancelled status survives the AND updates in DoWork.
        /// </summary>
        public bool IsSuccess
        {
            get
            {
                return status == TaskCompletedStatus.Success;
            }
            protected set
            {
                if (value)
                {
                    status = TaskCompletedStatus.Success;
                }
                else
                {
                    if (status == TaskCompletedStatus.Success || status == TaskCompletedStatus.None)
                    {
                        status = TaskCompletedStatus.Failed;
                    }
                }
            }
        }

        /// <summary>
        /// True only if the task has completed and its status is still Success.
        /// </summary>
        public bool IsSuccessCompleted
        {
            get
            {
                return isCompleted && status == TaskCompletedStatus.Success;
            }
        }

        public int LastPercent
        {
            get { return lastPercent; }
        }

        public bool IsCancelled
        {
            get { return isCancelled; }
        }

        /// <summary>
        /// By default the result is the boxed success flag.
        /// </summary>
        public virtual Object Result
        {
            get { return IsSuccess; }
        }

        /// <summary>
        /// Never null: a missing text reads as an empty string.
        /// </summary>
        public string ErrorText
        {
            get
            {
                if (errorText == null)
                    return String.Empty;
                return errorText;
            }
            set
            {
                errorText = value;
            }
        }

        public int ErrorCode
        {
            get { return errorCode; }
            set { errorCode = value; }
        }

        public Exception Error
        {
            get { return error; }
            // The message is copied only when no error text is set yet, so an explicit text wins.
            protected set
            {
                error = value;
                if (value != null && String.IsNullOrEmpty(errorText))
                {
                    errorText = value.Message;
                }
            }
        }

        public AsyncTaskState State
        {
            get { return taskState; }
            protected set { taskState = value; }
        }
    }
}
