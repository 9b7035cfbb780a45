/*
 * Runs a unit of work as a task, either inline on the calling thread, on a thread pool thread, on
 * a dedicated background thread, or through an ITaskScheduler it registered with. The state moves
 * from PreLoad through Queued and Starting to Running, Finishing and Finished, and every start
 * path begins only from PreLoad or Queued. DoWork calls the OnWork override and then the work
 * delegate, records any exception, raises the completion events and frees the scheduler slot.
 * While a task waits for or runs sub tasks, it keeps them in asyncTasks so that cancelling it
 * reaches them, and it copies their error information when they end. Progress comes either from
 * explicit shares of 0 to 1 that StepScope adds on top of a starting percentage, or from a step
 * count where each finished step adds an equal part of 100.
 */
using System;
using System.Threading;

namespace ZALRELIN.Device
{
    /// <summary>
    /// AsyncTask class.
    /// </summary>
    public partial class AsyncTask : AsyncTaskBase, IAsyncTask, IDisposable, IProgressSource, IWorkTask, ISchedulable, IAsyncResult, IAsyncTaskEvents, IUserStateProvider
    {
        #region Attributes

        /// <summary>
        /// Work delegate called by DoWork after OnWork; when it is null only OnWork does the work.
        /// </summary>
        private AsyncWorkCallBack asyncWork;
        /// <summary>
        /// Passed by every start path to DoWork as its state, and from there to OnWork and the work
        /// delegate.
        /// </summary>
        private object userState;

        /// <summary>
        /// Number of steps; 0 means step-based progress is off. AddStep and AddSteps first raise it
        /// to 1, so AddSteps(3) on a fresh task gives 4.
        /// </summary>
        private int progressLocked;
        /// <summary>
        /// Steps already done; DoWork resets it to 0 and NextStep never lets it pass
        /// progressLocked.
        /// </summary>
        private int progress;
        /// <summary>
        /// The last computed percentage kept as a double, so that ReportProgress(double) can add
        /// small shares without losing the fraction that the integer percentage drops.
        /// </summary>
        private double progressOffset;
        /// <summary>
        /// Sub tasks being waited for or run right now, so that Cancel and OnCompleted can cancel
        /// them; each wait method sets it to null in a finally block.
        /// </summary>
        private IAsyncTask[] asyncTasks;
        /// <summary>
        /// Set by RegisterFor and cleared by ReleaseScheduler once the work has ended.
        /// </summary>
        private ITaskScheduler scheduler;
        /// <summary>
        /// Caller for the length of Run(caller) or Wait(parent, timeout) only; read by CancelAll
        /// and by FindScheduler in other tasks.
        /// </summary>
        private IAsyncTask parentTask;

        /// <summary>
        /// Each thread has its own value; DoWork saves it and puts it back, so an inline child run
        /// restores the outer task when it ends.
        /// </summary>
        [ThreadStatic]
        private static IAsyncTask currentTask;

        /// <summary>
        /// When true, adding a handler, reading Result or requesting the result calls Start.
        /// </summary>
        private bool autoStart = true;

        #endregion

        #region Creating AsyncTask Interventions

        /// <summary>
        /// Without a work delegate only an OnWork override does any work.
        /// </summary>
        public AsyncTask() 
        { 
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AsyncTask"/> class.
        /// </summary>
        /// <param name="eventSender">The sender of the task events.</param>
        /// <param name="result">The result returned from async opperation.</param>
        public AsyncTask(TaskEventSender eventSender, object result)
            : base(eventSender, result)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AsyncTask"/> class.
        /// </summary>
        /// <param name="name">A friendly name for this task.</param>
        /// <param name="eventSender">The sender of the task events.</param>
        /// <param name="result">The result returned from async opperation.</param>
        public AsyncTask(string name, TaskEventSender eventSender, object result)
            : base(name, eventSender, result)
        {
        }

        #region Work

        /// <summary>
        /// Chains with an empty name.
        /// </summary>
        public AsyncTask( AsyncWorkCallBack asyncWork, object userState )
            : this(string.Empty, asyncWork, userState)
        {
        }

        /// <summary>
        /// Chains with a null event sender and a null result.
        /// </summary>
        public AsyncTask(string name, AsyncWorkCallBack asyncWork, object userState)
            : this( name, asyncWork, userState, null, null)
        {
        }

        /// <summary>
        /// Every work constructor ends here; it stores the delegate and state that DoWork uses
        /// later.
        /// </summary>
        public AsyncTask( string name, AsyncWorkCallBack asyncWork, object userState, TaskEventSender eventSender, object result )
            : base(eventSender, result)
        {
            this.asyncWork = asyncWork;
            this.userState = userState;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AsyncTask"/> class.
        /// </summary>
        /// <param name="asyncWork">The async work delegate.</param>
        /// <param name="userState">User state object.</param>
        /// <param name="eventSender">The sender of the task events.</param>
        /// <param name="result">The result returned from async opperation.</param>
        public AsyncTask( AsyncWorkCallBack asyncWork, object userState, TaskEventSender eventSender, object result )
            : this(string.Empty, asyncWork, userState, eventSender, result)
        {
        }

        /// <summary>
        /// Wraps a WaitCallback in a work delegate that ignores its task and state arguments and
        /// passes the userState captured here. The task itself gets null as its state, and the
        /// wrapper reports success unless the callback throws, in which case DoWork records the
        /// exception.
        /// </summary>
        public static AsyncTask CreateWork( string name, WaitCallback asyncWork, object userState, TaskEventSender eventSender, object result)
        {
            AsyncWorkCallBack addPoolWork = 
                delegate( AsyncTask task, object state ) 
                {
                    asyncWork(userState);
                    return true;
                };
            return new AsyncTask(name, addPoolWork, null, eventSender, result);
        }

        /// <summary>
        /// Wraps a ThreadStart the same way: success unless it throws.
        /// </summary>
        public static AsyncTask CreateWork( string name, ThreadStart asyncWork, TaskEventSender eventSender,
            object result)
        {
            AsyncWorkCallBack addPoolWork = 
                delegate( AsyncTask task, object state ) 
                {
                    asyncWork();
                    return true;
                };
            return new AsyncTask(name, addPoolWork, null, eventSender, result);
        }

        /// <summary>
        /// Here the TaskWorkCallBack receives the running task, and its return value becomes the
        /// work's success.
        /// </summary>
        public static AsyncTask CreateWork( string name, TaskWorkCallBack asyncWork, TaskEventSender eventSender,
            object result)
        {
            AsyncWorkCallBack addPoolWork = 
                delegate( AsyncTask task, object state ) 
                {
                    return asyncWork(task);
                };
            return new AsyncTask(name, addPoolWork, null, eventSender, result);
        }

        /// <summary>
        /// Builds a task directly from a full work delegate and its state.
        /// </summary>
        public static AsyncTask CreateWork( string name, AsyncWorkCallBack asyncWork, object userState, 
            TaskEventSender eventSender, object result )
        {
            return new AsyncTask( name, asyncWork, userState, eventSender, result);
        }

        #endregion // Work

        #endregion // Interventions

        #region Public Methods

        /// <summary>
        /// Goes back to PreLoad after the base reset, because Start, StartThread, Run and
        /// RegisterFor all start only from PreLoad or Queued.
        /// </summary>
        protected override void Reset()
        {
            base.Reset();
            State = TaskState.PreLoad;
        }

        public override void Cancel()
        {
            // The base cancel runs first, then the cancel is passed on to the sub tasks this task
            // is waiting for.
            base.Cancel();
            CancelAsyncTasks();
        }

        /// <summary>
        /// Cancels this task and the task that runs it.
        /// </summary>
        public void CancelAll()
        {
            // Cancels this task and its sub tasks first, and only then the parent.
            Cancel();

            // Reads the field once so that the null check and the call use the same value, because
            // Run and Wait reset it in finally blocks on other threads.
            IAsyncTask parent = parentTask;
            if (parent != null)
            {
                parent.Cancel();
            }
        }

        /// <summary>
        /// Cancels the tasks this task is waiting for.
        /// </summary>
        public void CancelAsyncTasks()
        {
            // Copies the field for the same reason; the wait methods set it to null when they
            // finish.
            IAsyncTask[] tasks = asyncTasks;
            if (tasks != null)
            {
                foreach (IAsyncTask asyncTask in tasks)
                {
                    asyncTask.Cancel();
                }
            }
        }

        protected override void OnCompleted(AsyncTaskCompletedEventArgs e)
        {
            // Sub tasks still registered are cancelled before the completion event is raised.
            CancelAsyncTasks();
            base.OnCompleted(e);
        }

        protected override void OnWaitHandleRequested(EventArgs e)
        {
            // The handle request can only move the task on while it is still in PreLoad.
            base.OnWaitHandleRequested(e);
            if (State == TaskState.PreLoad)
            {
                // The base Prepare runs through the delegate's BeginInvoke, so the thread that
                // asked for the handle does not block on it.
                WaitCallback callback = new WaitCallback(PrepareCallback);
                callback.BeginInvoke(null, null, null);
            }
        }

        private void PrepareCallback(object state)
        {
            // Calls the base class version, not this class's Prepare, which would only change the
            // state.
            base.Prepare();
        }

        // Takes the error information of a finished sub task.
        protected virtual void CopyResult(AsyncTaskResult result)
        {
            // Only a nonzero code overwrites this task's code, so a sub task that succeeds leaves
            // earlier error information in place.
            if (result.ErrorCode != 0)
            {
                errorCode = result.ErrorCode;
            }
            if (!string.IsNullOrEmpty(result.ErrorDescription))
            {
                errorDescription = result.ErrorDescription;
            }
            // The exception is taken only from a sub task that failed.
            if (!result.Succeeded)
            {
                if (result.Error != null)
                {
                    error = result.Error;
                }
            }
        }

        /// <summary>
        /// Begins a step that takes the given share of the progress when it ends.
        /// </summary>
        public IStepScope BeginStep(string name, StepKind kind, string description, double share)
        {
            // The step has no task, so it ends only through End or Dispose; at 20% with a share of
            // 0.3 it then raises progress to 50.
            return new StepScope(this, null, name, kind, description, share);
        }

        public bool Notify(string name, StepKind kind)
        {
            // Reports with an empty description.
            return Notify(name, kind, string.Empty);
        }

        public bool Notify(string name, StepKind kind, string description)
        {
            AsyncProgressMessageEventArgs args = new AsyncProgressMessageEventArgs(this, null, name, kind, description, ResultCode.None);
            ReportProgress(args);
            // Returns false when a progress handler set Cancel on the arguments.
            return !args.Cancel;
        }

        public bool Notify(string name, StepKind kind, string description, bool cancel, out object response)
        {
            AsyncProgressMessageEventArgs args = new AsyncProgressMessageEventArgs(this, null, name, kind, description, ResultCode.None);
            // The caller's cancel flag is the starting value, which a handler may change; the
            // handler's Response is passed back either way.
            args.Cancel = cancel;
            ReportProgress(args);
            response = args.Response;
            return !args.Cancel;
        }

        public void ReportProgress(string name, StepKind kind, ResultCode status)
        {
            // An empty name reports nothing.
            if (!string.IsNullOrEmpty(name))
            {
                ReportProgress(new AsyncProgressMessageEventArgs(this, null, name, kind, string.Empty, status));
            }
        }

        public void ReportProgress(string name, StepKind kind, double share, double offset, ResultCode status)
        {
            // A share of 0 or less leaves the percentage alone and only reports the name.
            if (share > 0d)
            {
                // The share is scaled to percent and added to the offset, with a cap of 100; an
                // offset of 40 and a share of 0.25 give 65.
                double percentage = Math.Min(100d, offset + share * 100d);
                int percent = (int)percentage;
                // UpdateProgressPercentage is called only when the integer part changes.
                if (percent != this.progressPercentage)
                {
                    UpdateProgressPercentage(percent);
                }
                // The unrounded value is kept as the base for ReportProgress(double).
                progressOffset = percentage;
            }
            if (!string.IsNullOrEmpty(name))
            {
                ReportProgress(new AsyncProgressMessageEventArgs(this, null, name, kind, string.Empty, status));
            }
        }

        public void ReportProgress(string name, StepKind kind, double share, int offset, ResultCode status)
        {
            // Widens the integer offset to the double overload.
            ReportProgress(name, kind, share, (double)offset, status);
        }

        public void ReportProgress(int offset, double share)
        {
            // Reports the share with no name, step kind or status.
            ReportProgress(string.Empty, StepKind.None, share, offset, ResultCode.None);
        }

        public void ReportProgress(double share)
        {
            // If something else has moved the percentage by at least one point, adding starts
            // again from it. Otherwise fractions keep adding up: from 40.0, shares of 0.005 give
            // 40.5 with no update and then 41.0 with one.
            if (Math.Abs(progressOffset - this.progressPercentage) >= 1d)
            {
                progressOffset = this.progressPercentage;
            }
            ReportProgress(string.Empty, StepKind.None, share, progressOffset, ResultCode.None);
        }

        public bool WaitFor(IAsyncTask task, double share)
        {
            // A timeout of -1 means the wait has no time limit.
            return WaitFor(task, -1, string.Empty, StepKind.None, string.Empty, share);
        }

        /// <summary>
        /// Waits for a sub task and gives it the specified share of the progress.
        /// </summary>
        public bool WaitFor(IAsyncTask task, int timeout, string name, StepKind kind, string description, double share)
        {
            // Returns false without waiting when this task is cancelled, or when the sub task is
            // null, is this task itself, or is cancelled.
            if (!IsCanceled)
            {
                if (task != null && task != this && !task.IsCanceled)
                {
                    // The scope passes the sub task's progress on while the wait lasts and adds
                    // the share when it is disposed.
                    using (new StepScope(this, task, name, kind, description, share))
                    {
                        // Checked again because the scope's constructor raises a progress event
                        // whose handlers may cancel either task.
                        if (!IsCanceled && !task.IsCanceled)
                        {
                            // Registered so that a Cancel on this task during the wait reaches the
                            // sub task.
                            asyncTasks = new IAsyncTask[] { task };
                            AsyncTaskResult result = null;
                            try
                            {
                                bool completed;
                                // A work task gets this task as its parent for the wait, so
                                // CancelAll and FindScheduler can reach this task from the sub
                                // task.
                                IWorkTask workTask = task as IWorkTask;
                                if (workTask != null)
                                {
                                    completed = workTask.Wait(this, timeout);
                                }
                                else
                                {
                                    completed = task.Wait(timeout);
                                }
                                if (completed)
                                {
                                    // The result is fetched only after a wait that completed,
                                    // never after a timeout.
                                    result = task.EndAsync(0);
                                }
                                return completed;
                            }
                            finally
                            {
                                // This finally block runs before the step scope is disposed, so
                                // the errors are copied before the step's end message is sent.
                                if (task.IsCompleted && result != null)
                                {
                                    CopyResult(result);
                                }
                                // Cleared so that a later Cancel no longer reaches this sub task.
                                asyncTasks = null;
                            }
                        }
                    }
                }
            }
            return false;
        }

        public bool WaitFor(IAsyncTask task, string name, StepKind kind, double share)
        {
            // Waits with no time limit and no description.
            return WaitFor(task, -1, name, kind, string.Empty, share);
        }

        public bool WaitFor(IAsyncTask task, int timeout, double share)
        {
            // Waits with a timeout but no name.
            return WaitFor(task, timeout, string.Empty, StepKind.None, string.Empty, share);
        }

        public bool WaitFor(IAsyncTask task, int timeout)
        {
            // With no steps set, the sub task gets all the progress that is left: at 30% the share
            // is 0.7, and the step ends at 100. With steps set, the share is 0, so the step scope
            // follows the sub task's steps instead.
            return WaitFor(task, timeout, string.Empty, StepKind.None, string.Empty, MaxProgressPercentage);
        }

        public bool WaitFor(IAsyncTask task)
        {
            return WaitFor(task, -1, string.Empty, StepKind.None, string.Empty, MaxProgressPercentage);
        }

        public bool Wait(IAsyncTask parent, int timeout)
        {
            // The old parent is put back afterwards, even if Wait throws, so nested waits restore
            // each other's parent.
            IAsyncTask previousParent = parentTask;
            try
            {
                parentTask = parent;
                return Wait(timeout);
            }
            finally
            {
                parentTask = previousParent;
            }
        }

        public bool WaitAll(params IAsyncTask[] tasks)
        {
            // Waits with no time limit.
            return WaitAll(tasks, -1);
        }

        /// <summary>
        /// Waits until all the tasks are completed, this task is canceled or the timeout has passed.
        /// </summary>
        public bool WaitAll(IAsyncTask[] tasks, int timeout)
        {
            bool completed = false;
            // Returns false at once when this task is already cancelled.
            if (IsCanceled)
            {
                return false;
            }
            // Registered so that Cancel reaches every task in the array while the wait lasts.
            asyncTasks = tasks;
            try
            {
                int pending = 0;
                // Null entries and completed tasks are skipped; the handles of the rest are
                // gathered in the second loop.
                foreach (IAsyncTask task in tasks)
                {
                    if (task != null)
                    {
                        if (!task.IsCompleted)
                        {
                            pending++;
                        }
                    }
                }
                if (pending > 0)
                {
                    WaitHandle[] waitHandles = new WaitHandle[pending];
                    int index = 0;
                    foreach (IAsyncTask task in tasks)
                    {
                        if (task != null)
                        {
                            if (!task.IsCompleted)
                            {
                                waitHandles[index] = task.AsyncWaitHandle;
                                index++;
                            }
                        }
                    }
                    int interval;
                    // The wait is split into slices so that cancellation of this task is seen
                    // between them; a timeout from 1 to 999 ms is one slice, and any other value
                    // uses 200 ms slices.
                    if (timeout > 0 && timeout < 1000)
                    {
                        interval = timeout;
                    }
                    else
                    {
                        interval = 200;
                    }
                    int start = Environment.TickCount;
                    // The completed flag is assigned in the condition, so it holds the last
                    // WaitAll result when the loop ends through cancellation or timeout.
                    while (!IsCanceled && !(completed = WaitHandle.WaitAll(waitHandles, interval, true)))
                    {
                        // A timeout of 0 or less never breaks this loop, so only completion or
                        // cancellation ends it. With 5000 ms the loop stops at the first slice
                        // that ends after 5000 ms.
                        if (timeout > 0)
                        {
                            // The int subtraction keeps the elapsed time correct across the
                            // TickCount wraparound in the default unchecked context.
                            if (Environment.TickCount - start > timeout)
                            {
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // When nothing is pending, a non-empty array counts as completed and an empty
                    // one does not.
                    completed = tasks.Length > 0;
                }
            }
            finally
            {
                asyncTasks = null;
            }
            return completed;
        }

        public IAsyncTask WaitAny(params IAsyncTask[] tasks)
        {
            return WaitAny(tasks, -1);
        }

        /// <summary>
        /// Waits until one of the tasks is completed and returns it.
        /// </summary>
        public IAsyncTask WaitAny(IAsyncTask[] tasks, int timeout)
        {
            // Returns null at once when this task is already cancelled.
            if (IsCanceled)
            {
                return null;
            }
            asyncTasks = tasks;
            try
            {
                // One more slot than there are tasks holds this task's cancel handle, so
                // cancellation also ends the wait.
                WaitHandle[] waitHandles = new WaitHandle[tasks.Length + 1];
                int index = 0;
                foreach (IAsyncTask task in tasks)
                {
                    waitHandles[index] = task.AsyncWaitHandle;
                    index++;
                }
                waitHandles[index] = CancelWaitHandle;
                // A timeout of -1 waits without limit.
                int signaled = WaitHandle.WaitAny(waitHandles, timeout, true);
                if (signaled >= 0)
                {
                    // With two tasks, index 2 is the cancel handle and gives null, as does a
                    // timeout; only the index of a task returns that task.
                    if (signaled < tasks.Length && signaled != WaitHandle.WaitTimeout)
                    {
                        return tasks[signaled];
                    }
                }
                return null;
            }
            finally
            {
                asyncTasks = null;
            }
        }

        public bool Run()
        {
            // Runs without a caller.
            return Run(null);
        }

        /// <summary>
        /// Runs the task on the current thread, or on its scheduler when the caller uses another one,
        /// and waits for it.
        /// </summary>
        public bool Run(IAsyncTask caller)
        {
            try
            {
                // A task already started or finished is not run again; the call only waits for it.
                if (State == TaskState.PreLoad || State == TaskState.Queued)
                {
                    // The caller is the parent only for this run; the finally block sets it back
                    // to null, not to an earlier value.
                    parentTask = caller;
                    ITaskScheduler callerScheduler = FindScheduler(caller);
                    // When this task has its own scheduler and it differs from the caller's, it is
                    // marked Queued and the scheduler processes it with queueing on, then the call
                    // waits for it. With no scheduler, or the same one as the caller's, the task
                    // runs inline on this thread. With SmartThreadPool limited to one engaged
                    // item, queuing there would need the slot the caller still holds.
                    if (scheduler != null && scheduler != callerScheduler)
                    {
                        State = TaskState.Queued;
                        scheduler.Process(true);
                    }
                    else
                    {
                        return RunInline();
                    }
                }
                return Wait();
            }
            finally
            {
                parentTask = null;
            }
        }

        private ITaskScheduler FindScheduler(IAsyncTask caller)
        {
            // Walks up the ParentTask chain from the caller and returns the first scheduler it
            // finds; it returns null for a null caller or when no task in the chain has one.
            IWorkTask task = caller as IWorkTask;
            while (task != null)
            {
                ISchedulable schedulable = task as ISchedulable;
                if (schedulable != null && schedulable.Scheduler != null)
                {
                    return schedulable.Scheduler;
                }
                task = task.ParentTask as IWorkTask;
            }
            return null;
        }

        private bool RunInline()
        {
            // DoWork runs to its end on this thread, so Succeeded already holds the outcome.
            DoWork(userState);
            return Succeeded;
        }

        public bool Run(bool success, bool cancel, int errorCode, string errorDescription, Exception error)
        {
            // The &= can only turn Success to false, never back to true.
            Success &= success;
            IsCanceled = cancel;
            // Error information is stored only for a failed result.
            if (!success)
            {
                this.errorCode = errorCode;
                this.errorDescription = errorDescription;
                this.error = error;
            }
            // Starts the task if it has not started yet, and otherwise waits for it.
            if (State == TaskState.PreLoad || State == TaskState.Queued)
            {
                return Run(null);
            }
            return Wait();
        }

        private bool StartWork(bool synchronous)
        {
            bool started = false;
            // Synchronous work runs now and returns its success; asynchronous work is queued to
            // the thread pool and returns true whatever its outcome.
            if (synchronous)
            {
                DoWork(userState);
                started = Succeeded;
            }
            else
            {
                State = TaskState.Starting;
                ThreadPool.QueueUserWorkItem(DoWork, userState);
                started = true;
            }
            return started;
        }

        /// <summary>
        /// Starts the task on a background thread of its own.
        /// </summary>
        public bool StartThread()
        {
            bool started = false;
            // The lock lets only one caller see PreLoad and start the thread.
            lock (SyncRoot)
            {
                TaskState state = State;
                if (state == TaskState.Queued)
                {
                    // A Queued task with no scheduler is not started here; it returns false.
                    if (scheduler != null)
                    {
                        scheduler.Process(false);
                        started = true;
                    }
                }
                else if (state == TaskState.PreLoad)
                {
                    State = TaskState.Starting;
                    Thread thread = new Thread(DoWork);
                    // The background thread does not keep the process alive.
                    thread.IsBackground = true;
                    thread.Start(userState);
                    started = true;
                }
            }
            return started;
        }

        private void StartIfAutomatic()
        {
            if (autoStart)
            {
                Start();
            }
        }

        /// <summary>
        /// Starts the task on the thread pool or on its scheduler.
        /// </summary>
        public bool Start()
        {
            bool started = false;
            // Under the lock, two concurrent Start calls cannot both leave PreLoad; a Queued task
            // goes to its scheduler and a PreLoad one to the thread pool.
            lock (SyncRoot)
            {
                TaskState state = State;
                if (state == TaskState.Queued)
                {
                    if (scheduler != null)
                    {
                        scheduler.Process(false);
                        started = true;
                    }
                }
                else if (state == TaskState.PreLoad)
                {
                    started = StartWork(false);
                }
            }
            return started;
        }

        public bool Start(bool synchronous)
        {
            if (synchronous)
            {
                // Only the synchronous path returns the work's success; the other one returns true
                // even when Start did nothing.
                return Run();
            }
            Start();
            return true;
        }

        public void Prepare()
        {
            // A task marked Queued here has no scheduler, so Start and StartThread leave it alone
            // and only Run starts it, inline.
            if (State == TaskState.PreLoad)
            {
                State = TaskState.Queued;
            }
        }

        public bool RegisterFor(ITaskScheduler scheduler)
        {
            // Registers only from PreLoad, and thus only once; SmartThreadPool queues the task
            // only when this returns true.
            bool registered = State == TaskState.PreLoad;
            if (registered)
            {
                this.scheduler = scheduler;
                State = TaskState.Queued;
            }
            return registered;
        }

        public bool Engage(ITaskScheduler scheduler, bool synchronous)
        {
            // Only the scheduler the task registered with can engage it, and only while the task
            // is Queued.
            if (State == TaskState.Queued)
            {
                if (this.scheduler == scheduler)
                {
                    return StartWork(synchronous);
                }
            }
            return false;
        }

        private void ReleaseScheduler()
        {
            ITaskScheduler taskScheduler = scheduler;
            if (taskScheduler != null)
            {
                // The field is cleared before Release, so a second call does nothing;
                // SmartThreadPool's Release frees the slot and engages the next queued item.
                scheduler = null;
                taskScheduler.Release(this);
            }
        }

        protected override void OnHandlerAdded(Delegate handler)
        {
            // Starts the task after the handler is added, if AutoStart is on.
            base.OnHandlerAdded(handler);
            StartIfAutomatic();
        }

        public bool RunChild(IAsyncTask task, string name, StepKind kind, double share)
        {
            return RunChild(task, name, kind, string.Empty, share);
        }

        public bool RunChild(IAsyncTask task, string name, StepKind kind, string description, double share)
        {
            // Work tasks are run as children; any other task is only waited for.
            IWorkTask workTask = task as IWorkTask;
            if (workTask != null)
            {
                return RunChild(workTask, name, kind, description, share);
            }
            return WaitFor(task, -1, name, kind, description, share);
        }

        public bool RunChild(IAsyncTask task)
        {
            // Gives the child all the progress that is left.
            return RunChild(task, string.Empty, StepKind.None, string.Empty, MaxProgressPercentage);
        }

        public bool RunChild(AsyncTask task)
        {
            // The cast selects the IWorkTask overload, which runs the child.
            return RunChild((IWorkTask)task, string.Empty, StepKind.None, string.Empty, MaxProgressPercentage);
        }

        public bool RunChild(IAsyncTask task, double share)
        {
            return RunChild(task, string.Empty, StepKind.None, string.Empty, share);
        }

        /// <summary>
        /// Runs a sub task as part of this task and gives it the specified share of the progress.
        /// </summary>
        public bool RunChild(IWorkTask task, string name, StepKind kind, string description, double share)
        {
            // Returns false for a null child, for this task itself, or when either task is
            // cancelled.
            if (task != null && task != this)
            {
                if (!IsCanceled && !task.IsCanceled)
                {
                    using (new StepScope(this, task, name, kind, description, share))
                    {
                        // Checked again because the step scope's start message may have cancelled
                        // either task.
                        if (!IsCanceled && !task.IsCanceled)
                        {
                            try
                            {
                                asyncTasks = new IAsyncTask[] { task };
                                // The child's Run either runs it inline on this thread or hands it
                                // to its own scheduler and waits for it.
                                return task.Run(this);
                            }
                            finally
                            {
                                asyncTasks = null;
                                // The child has finished or been waited for by now; its errors are
                                // copied before the step scope ends.
                                AsyncTaskResult result = task.EndAsync(-1);
                                if (result != null)
                                {
                                    CopyResult(result);
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        private void DoWork(object state)
        {
            // Progress steps start again from zero for each run.
            State = TaskState.Running;
            progressLocked = 0;
            progress = 0;
            IAsyncTask previousTask = currentTask;
            // Makes this task the current one on this thread until the finally block restores the
            // previous one.
            currentTask = this;
            try
            {
                // CanContinue is checked before each phase, so a cancel or failure in one phase
                // skips the later ones.
                if (CanContinue)
                {
                    OnStarting();
                    if (CanContinue)
                    {
                        if (ProgressPercentage == 0)
                        {
                            // Passes 0 through UpdateProgressPercentage only when nothing has
                            // moved the progress yet.
                            UpdateProgressPercentage(0);
                        }
                    }
                    if (CanContinue)
                    {
                        // OnWork runs before the work delegate, and both can only lower Success.
                        Success &= OnWork(state);
                    }
                    if (CanContinue && asyncWork != null)
                    {
                        Success &= asyncWork(this, state);
                    }
                    if (CanContinue)
                    {
                        // Only a successful run is pushed up to 100.
                        if (Success && ProgressPercentage < 100)
                        {
                            UpdateProgressPercentage(100);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is kept as the task's error, and its message as the description.
                error = ex;
                errorDescription = ex.Message;
                Log.Write(string.Format(StringTable.Get(1), Name), LogLevel.Error);
                // Logs each exception in the InnerException chain with a separator line between
                // them.
                while (ex != null)
                {
                    Log.Write(ex.Message, LogLevel.Detail);
                    Log.Write(ex.StackTrace, LogLevel.Detail);
                    ex = ex.InnerException;
                    if (ex != null)
                    {
                        Log.Write(StringTable.Get(50), LogLevel.Error);
                    }
                }
                // A cancelled result stays cancelled even when an exception follows.
                if (resultCode != ResultCode.Canceled)
                {
                    resultCode = ResultCode.Error;
                }
            }
            finally
            {
                State = TaskState.Finishing;
                AsyncTaskCompletedEventArgs args = CreateCompletedEventArgs(resultCode);
                // Exceptions from completion handlers are logged and not rethrown, so the
                // scheduler is always released and the state always reaches Finished.
                try
                {
                    OnWorkCompleted(args);
                    OnCompleted(args);
                }
                catch (Exception completedError)
                {
                    Log.Write(completedError);
                }
                // The scheduler is released after the completion events, so the next queued item
                // starts only after the handlers have run.
                ReleaseScheduler();
                currentTask = previousTask;
                State = TaskState.Finished;
            }
        }

        protected virtual void OnStarting()
        {
        }

        protected virtual bool OnWork(object state)
        {
            // Returning the current Success leaves it unchanged under the &= in DoWork.
            return Success;
        }

        protected virtual void OnWorkCompleted(AsyncTaskCompletedEventArgs e)
        {
        }

        protected override void SetResult(AsyncTaskResult result)
        {
            // A result set from outside ends the task and frees its scheduler slot as well.
            State = TaskState.Finishing;
            base.SetResult(result);
            ReleaseScheduler();
        }

        protected void ReportStepProgress(int percent)
        {
            // Does nothing when no steps are set.
            if (ProgressLocked > 0)
            {
                int curPercentage = Math.Min(100, percent);
                // Places the percent inside the current step: with 4 steps, 1 done and 50% of the
                // step, (100 + 50) / 4 gives 37 by integer division.
                int progressPercentage = Math.Min(100, (progress * 100 + curPercentage) / ProgressLocked);
                UpdateProgressPercentage(progressPercentage);
            }
        }

        protected void OnProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            ReportStepProgress(e.ProgressPercentage);
        }

        /// <summary>
        /// Marks one more step as done.
        /// </summary>
        public void NextStep()
        {
            // Calls beyond the step count are ignored.
            if (progress < progressLocked)
            {
                progress++;
                // Each step adds an equal part: with 4 steps, 25, 50, 75, 100; the percentage only
                // ever goes up.
                int progressPercentage = Math.Min(100, progress * 100 / progressLocked);
                if (progressPercentage > ProgressPercentage)
                {
                    UpdateProgressPercentage(progressPercentage);
                }
            }
        }

        public void AddSteps(int count)
        {
            // The first call adds an extra step, so AddSteps(3) gives 4 steps.
            if (progressLocked == 0)
            {
                progressLocked = 1;
            }
            progressLocked += count;
        }

        public void AddStep()
        {
            // On a fresh task the first AddStep gives 2 steps.
            if (progressLocked == 0)
            {
                progressLocked = 1;
            }
            progressLocked++;
        }

        protected override void OnResultRequested(EventArgs e)
        {
            // Starts the task after the result is requested, if AutoStart is on.
            base.OnResultRequested(e);
            StartIfAutomatic();
        }

        #endregion // Public Methods

        #region Properties

        /// <summary>
        /// Gets or sets the number of steps.
        /// </summary>
        public int ProgressLocked
        {
            get
            {
                return this.progressLocked;
            }

            set
            {
                // Setting it directly bypasses the extra step that AddStep and AddSteps add.
                this.progressLocked = value;
            }
        }

        /// <summary>
        /// Gets the number of steps done.
        /// </summary>
        public int Progress
        {
            get
            {
                return this.progress;
            }
        }

        /// <summary>
        /// Gets the share of the progress that is left when no steps are set.
        /// </summary>
        public double MaxProgressPercentage
        {
            get
            {
                // At 30% without steps this gives 0.7; with steps it is 0, so step scopes add no
                // share of their own.
                if (progressLocked == 0)
                {
                    return (100d - ProgressPercentage) / 100d;
                }

                return 0d;
            }
        }

        /// <summary>
        /// Gets the share of the progress that is left.
        /// </summary>
        public double ProgressPercentRemainder
        {
            get
            {
                // Same formula as above, but it ignores whether steps are set.
                return (100d - ProgressPercentage) / 100d;
            }
        }

        /// <summary>
        /// Gets a value representing the user state.
        /// </summary>
        public object UserState
        {
            get
            {
                return this.userState;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the task starts by itself when it is used.
        /// </summary>
        public bool AutoStart
        {
            get
            {
                return autoStart;
            }
            set
            {
                autoStart = value;
            }
        }

        public bool IsQueued
        {
            get
            {
                // True only while the task waits for its scheduler, or after Prepare.
                return State == TaskState.Queued;
            }
        }

        public bool HasStarted
        {
            get
            {
                // Every state but PreLoad counts as started, including Queued.
                return !(State == TaskState.PreLoad);
            }
        }

        public IAsyncTask ParentTask
        {
            get
            {
                return parentTask;
            }
        }

        public ITaskScheduler Scheduler
        {
            get
            {
                return scheduler;
            }
        }

        public override object Result
        {
            get
            {
                // Reading Result starts the task first, if AutoStart is on.
                StartIfAutomatic();
                return base.Result;
            }
        }

        #endregion // Properties

        /// <summary>
        /// Ties one step to the owner's progress from the percentage at its start: it passes on the
        /// sub task's progress while the step lasts, and adds the share once when it ends.
        /// </summary>
        private class StepScope : IStepScope, IDisposable
        {
            private AsyncTask owner;
            private IAsyncTask task;
            private int startPercentage;
            private string name;
            private StepKind kind;
            private string description;
            private double share;
            /// <summary>
            /// Makes End act only once, whether it is called directly or through Dispose.
            /// </summary>
            private bool ended;

            public StepScope(AsyncTask owner, IAsyncTask task, string name, StepKind kind, string description, double share)
            {
                if (task != null)
                {
                    // A step without a name takes the sub task's name.
                    if (string.IsNullOrEmpty(name))
                    {
                        name = task.Name;
                    }
                    // These handlers stay subscribed until End removes them.
                    task.AsyncProgressChanged += OnTaskProgressChanged;
                    task.StepChanged += OnTaskStepChanged;
                }
                this.owner = owner;
                this.task = task;
                this.name = name;
                this.kind = kind;
                // The share is added on top of this percentage, taken when the step begins.
                this.startPercentage = owner.ProgressPercentage;
                this.share = share;
                this.description = description;
                // Only a named step reports a start message.
                if (!string.IsNullOrEmpty(name))
                {
                    owner.ReportProgress(new AsyncProgressMessageEventArgs(owner, task, name, kind, description, ResultCode.None));
                }
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            private void Dispose(bool disposing)
            {
                if (disposing)
                {
                    End();
                }
            }

            public void End()
            {
                if (!ended)
                {
                    ended = true;
                    ResultCode status = ResultCode.None;
                    AsyncTaskResult result = null;
                    IAsyncTask endedTask = task;
                    if (endedTask != null)
                    {
                        endedTask.AsyncProgressChanged -= OnTaskProgressChanged;
                        endedTask.StepChanged -= OnTaskStepChanged;
                        // A result, and with it a status, is taken only from a sub task that has
                        // completed.
                        if (endedTask.IsCompleted)
                        {
                            AsyncTaskResult taskResult = endedTask.EndAsync(0);
                            result = taskResult;
                            if (taskResult != null)
                            {
                                status = taskResult.Status;
                            }
                        }
                    }
                    AsyncTask stepOwner = owner;
                    if (share > 0d)
                    {
                        // A cancelled sub task does not move the progress on.
                        if (endedTask == null || !endedTask.IsCanceled)
                        {
                            // Starting at 20 with a share of 0.35 gives 35 points, so 55.
                            int progress = (int)Math.Round(100d * share);
                            int progressPercentage = Math.Min(100, startPercentage + progress);
                            // Progress is only ever raised, never lowered.
                            if (progressPercentage > stepOwner.ProgressPercentage)
                            {
                                stepOwner.UpdateProgressPercentage(progressPercentage);
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(name) && stepOwner != null)
                    {
                        AsyncProgressMessageEventArgs args;
                        // The end message carries the whole result when there is one, otherwise
                        // just the status.
                        if (result != null)
                        {
                            args = new AsyncProgressMessageEventArgs(stepOwner, endedTask, name, kind, description, result);
                        }
                        else
                        {
                            args = new AsyncProgressMessageEventArgs(stepOwner, endedTask, name, kind, description, status);
                        }
                        stepOwner.ReportProgress(args);
                    }
                    // Clearing owner makes the task handlers ignore any event that arrives after
                    // End.
                    owner = null;
                    task = null;
                }
            }

            private void OnTaskProgressChanged(object sender, AsyncProgressChangedEventArgs args)
            {
                if (owner != null)
                {
                    // Progress arguments that report an exception are not passed on.
                    if (!args.IsException)
                    {
                        owner.ReportProgress(args);
                    }
                }
            }

            private void OnTaskStepChanged(object sender, AsyncStepChangedEventArgs args)
            {
                if (owner != null)
                {
                    if (share > 0d)
                    {
                        // Loops only while the owner's progress has moved past this step's share.
                        while (true)
                        {
                            // The sub task's percent is scaled by the share: starting at 20 with a
                            // share of 0.5, 40% gives 20 points, so 40.
                            int progress = (int)Math.Round(args.Percent * share);
                            int progressPercentage = Math.Min(100, startPercentage + progress);
                            if (progressPercentage > owner.ProgressPercentage)
                            {
                                owner.UpdateProgressPercentage(progressPercentage);
                                break;
                            }
                            // When the value equals the owner's progress there is nothing to
                            // raise.
                            if (progressPercentage >= owner.progressPercentage)
                            {
                                break;
                            }

                            // The overall state has changed, use the remaining percentages for the step.
                            double percentOfProgress = (100 - owner.ProgressPercentage) / 100d;
                            // With the owner at 60, a share of 0.2 becomes 0.4 × 0.2 = 0.08 and
                            // the start becomes 60; the same 40% then gives 3 points, so 63.
                            share = percentOfProgress * share;
                            startPercentage = owner.progressPercentage;
                        }
                    }
                    else if (owner != null && owner.ProgressLocked > 0)
                    {
                        // Same formula as ReportStepProgress: the sub task's percent fills the
                        // current step of the owner.
                        int curPercentage = Math.Min(100, args.Percent);
                        int progressPercentage = Math.Min(100, (owner.progress * 100 + curPercentage) / owner.ProgressLocked);
                        if (progressPercentage > owner.ProgressPercentage)
                        {
                            owner.UpdateProgressPercentage(progressPercentage);
                        }
                    }
                }
            }
        }
    }
}
