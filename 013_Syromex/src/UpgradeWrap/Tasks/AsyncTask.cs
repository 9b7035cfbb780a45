/*
 * Runs a unit of work on the calling thread or on a thread-pool thread, or hands the start to a
 * scheduler, and moves it through the states None, Waiting, Working, Completed and End. The work
 * is the overridable OnWork followed by an optional work callback; their results are ANDed into
 * IsSuccess, and DoWork ends by raising completion, notifying the scheduler and setting End. While
 * a running task waits on or executes child tasks, the children are kept in childTasks so that
 * Cancel can pass cancellation on to them, and the child's error details are copied back
 * afterwards. Step counters turn child progress into an overall percentage. DummyAsyncTask holds a
 * preset result and starts itself when someone waits on it, subscribes to its completion or reads
 * its result.
 */
using System;
using System.Diagnostics;
using System.Threading;

using Syromex.UpgradeWrap.Helpers;

namespace Syromex.UpgradeWrap.Tasks
{
    public class AsyncTask : BaseAsyncTask, IAsyncTask
    {
        public AsyncTask()
        {
        }

        public AsyncTask(object userState)
        {
            this.userState = userState;
        }

        /// <summary>
        /// The AsyncCallback is called from OnCompleted with this task, before the completed event
        /// handlers run.
        /// </summary>
        public AsyncTask(AsyncCallback callback, object userState) 
        {
            this.userState = userState;
            this.asyncCompleted = callback;            
        }

        public AsyncTask(AsyncTaskCompletedEventHandler complete, object userState):
            base(complete, userState)
        {
        }

        /// <summary>
        /// The cast on null selects the overload that takes an AsyncTaskCompletedEventHandler,
        /// because a bare null would match the AsyncCallback overload as well.
        /// </summary>
        public AsyncTask(AsyncTaskWorkCallback workCallback, object workUserState)
            : this(workCallback, workUserState, (AsyncTaskCompletedEventHandler)null, null)
        {
        }

        public AsyncTask(AsyncTaskWorkCallback workCallback, object workUserState,
            AsyncTaskCompletedEventHandler complete, object completeUserState):
            base(complete, completeUserState)
        {
            this.workCallback = workCallback;
            this.workUserState = workUserState;
        }

        /// <summary>
        /// Unlike the other work-callback constructor, this one registers no completed event
        /// handler. The callback is stored as asyncCompleted instead.
        /// </summary>
        public AsyncTask(AsyncTaskWorkCallback workCallback, object workUserState, 
            AsyncCallback complete, object completeUserState)
        {
            this.workCallback = workCallback;
            this.workUserState = workUserState;
            this.asyncCompleted = complete;
            this.userState = completeUserState;
        }
        
        /// <summary>
        /// Called once from OnCompleted, with this task as the IAsyncResult.
        /// </summary>
        protected internal AsyncCallback asyncCompleted;
        private AsyncTaskWorkCallback workCallback;
        /// <summary>
        /// Passed to OnWork and to workCallback. Start(bool, object) replaces it, and Start(bool)
        /// reuses the current value.
        /// </summary>
        protected object workUserState;

        /// <summary>
        /// Step progress is off while stepCount is 0. StartInternal resets both counters, so steps
        /// must be counted after the task has started.
        /// </summary>
        private int stepCount;
        private int stepIndex;

        /// <summary>
        /// Set only while a wait or execute call is in progress, so that Cancel on another thread
        /// can reach the children being waited for.
        /// </summary>
        private IAsyncTask[] childTasks;
        /// <summary>
        /// Set by BeginSchedule. OnScheduleCompleted clears it before notifying the scheduler, so
        /// the scheduler hears about this task only once.
        /// </summary>
        private IAsyncTaskScheduler scheduler;

        /// <summary>
        /// Returns the task to None so that Start accepts it again. The step counters, scheduler
        /// and work state are left as they are.
        /// </summary>
        protected void Reset()
        {
            this.State = AsyncTaskState.None;
            this.isCompleted = false;
            this.isCancelled = false;
            this.status = TaskCompletedStatus.Success;
            this.lastPercent = 0;
            this.errorCode = 0;
            this.errorText = null;
            this.error = null;
        }

        public override void Cancel()
        {
            // Copied to a local because a finally block on the waiting thread may set the field to
            // null at any moment.
            IAsyncTask[] tasks = this.childTasks;
            if (tasks != null)
            {
                foreach (IAsyncTask task in tasks)
                {
                    task.Cancel();
                }
                // Cleared so that a second Cancel does not forward to the same children again.
                this.childTasks = null;
            }
           
            base.Cancel();
        }

        /// <summary>
        /// A task that was never started has no DoWork to raise completion. For an asynchronous
        /// task, completion is therefore raised on another thread so that waiters are released.
        /// DoComplete fires the completion events only once, so a second call from base Cancel only
        /// sets the wait handle again.
        /// </summary>
        protected override void OnCanceling(EventArgs e)
        {
            base.OnCanceling(e);

            if (this.State == AsyncTaskState.None)
            {
                if (!synchronous)
                {
                    new WaitCallback(DoComplete).BeginInvoke(null, null, null);
                }
            }
        }

        private void DoComplete(object state)
        {
            this.DoComplete();
        }

        public bool WaitTaskDone(IAsyncTask task, int millisecondsTimeout)
        {
            return this.WaitTaskDone(task, null, millisecondsTimeout);
        }

        public bool WaitTaskDone(IAsyncTask task, IAsyncTask[] childrens)
        {
            return this.WaitTaskDone(task, childrens, -1);
        }

        /// <summary>
        /// Returns false at once, without waiting, if this task is cancelled, if task is null or if
        /// task is this task itself. Otherwise it returns the child's WaitDone result, which for
        /// BaseAsyncTask children is true only when the child finished successfully within the
        /// timeout. A child failure copies the error details here but does not mark this task
        /// failed. Only a cancelled child passes its status and cancel flag on.
        /// </summary>
        public bool WaitTaskDone(IAsyncTask task, IAsyncTask[] childrens, int millisecondsTimeout)
        {
            if (IsCancelled || task == null || task == this)
            {
                return false;
            }

            if (this.StepCount > 0)
            {
                // Removing the handler before adding it keeps a handler from being attached twice
                // when the same child is waited on again.
                task.ProgressChanged -= OnStepProgressChanged;
                task.ProgressChanged += OnStepProgressChanged;
            }
            if (childrens != null)
            {
                this.childTasks = childrens;
            }
            else
            {
                // With no explicit list, cancelling this task cancels only the awaited child.
                this.childTasks = new IAsyncTask[] { task };
            }

            bool isDone = false;
            try
            {                
                isDone = task.WaitDone(millisecondsTimeout);                
            }
            finally
            {
                task.ProgressChanged -= OnStepProgressChanged;   
                
                if (task.IsCompleted && task != null)
                {                    
                    this.errorCode = task.ErrorCode;
                    this.errorText = task.ErrorText;
                    this.error = task.Error;
                    if (task.IsCancelled)
                    {                        
                        this.status = task.CompletedStatus;
                        this.isCancelled = task.IsCancelled;
                    }
                }

                this.childTasks = null;
            }
            
            return isDone;
        }

        public bool WaitTaskDone(IAsyncTask task)
        {
            return this.WaitTaskDone(task, -1);
        }

        public bool WaitAll(params IAsyncTask[] tasks)
        {
            return WaitAll(tasks, -1);
        }

        /// <summary>
        /// Returns true when every handle is signalled within the timeout, where -1 means no
        /// timeout. It does not check whether the tasks succeeded. WaitHandle.WaitAll rejects more
        /// than 64 handles, and a null array throws.
        /// </summary>
        public bool WaitAll(IAsyncTask[] tasks, int millisecondsTimeout)
        {
            if (IsCancelled)
                return false;

            this.childTasks = tasks;
            try
            {
                WaitHandle[] handles = new WaitHandle[tasks.Length];
                int index = 0;
                foreach (IAsyncTask task in tasks)
                {
                    handles[index] = task.AsyncWaitHandle;
                    ++index;
                }
                return WaitHandle.WaitAll(handles, millisecondsTimeout, true);
            }
            finally
            {
                this.childTasks = null;
            }
        }

        public IAsyncTask WaitAny(params IAsyncTask[] tasks)
        {
            return this.WaitAny(tasks, -1);
        }

        /// <summary>
        /// Returns the task whose handle is signalled first, or null on timeout or if this task is
        /// already cancelled. For example, if the second of three tasks finishes first, WaitAny
        /// yields 1 and tasks[1] is returned. A timeout yields WaitHandle.WaitTimeout, which fails
        /// the range check.
        /// </summary>
        public IAsyncTask WaitAny(IAsyncTask[] tasks, int millisecondsTimeout)
        {
            if (IsCancelled)
                return null;
            this.childTasks = tasks;
            
            try
            {
                WaitHandle[] handles = new WaitHandle[tasks.Length];
                int index = 0;
                foreach (IAsyncTask task in tasks)
                {
                    handles[index] = task.AsyncWaitHandle;
                    ++index;
                }

                int manyIndex = WaitHandle.WaitAny(handles, millisecondsTimeout, true);
                if (manyIndex >= 0 && manyIndex < tasks.Length && manyIndex != WaitHandle.WaitTimeout)
                {
                    return tasks[manyIndex];
                }
            }
            finally
            {
                this.childTasks = null;
            }

            return null;
        }

        /// <summary>
        /// Only a task in state None really starts. Without a scheduler it starts at once. With
        /// one, it is marked Waiting and the scheduler later calls StartByScheduler. Calling Start
        /// on a task that has already started blocks until that task is done and returns whether it
        /// succeeded.
        /// </summary>
        public bool Start(bool synchronous, object workUserState)
        {
            if (State == AsyncTaskState.None)
            {
                this.workUserState = workUserState;
                this.synchronous = synchronous;

                if (scheduler == null)
                {
                    return StartInternal();
                }
                else
                {
                    State = AsyncTaskState.Waiting;
                    return scheduler.StartSchedule(this);
                }
            }
            return this.WaitDone();
        }

        /// <summary>
        /// When synchronous, DoWork runs on the caller's thread and the result is final. When
        /// asynchronous, true only means the work was queued.
        /// </summary>
        private bool StartInternal()
        {
            this.stepCount = 0;
            this.stepIndex = 0;

            this.State = AsyncTaskState.Waiting;
            if (this.synchronous)
            {
                DoWork(this.workUserState);
                return this.IsSuccessCompleted;
            }
            else
            {
                ThreadPool.QueueUserWorkItem(new WaitCallback(DoWork), this.workUserState);
            }
            return true;
        }

        /// <summary>
        /// Claims a task that has not started for a scheduler. After this, Start only waits, and
        /// only StartByScheduler with the same scheduler can run the task.
        /// </summary>
        internal bool BeginSchedule(IAsyncTaskScheduler scheduler)
        {
            bool canStart = this.State == AsyncTaskState.None;
            if (canStart)
            {
                this.scheduler = scheduler;
                this.State = AsyncTaskState.Waiting;
            }
            return canStart;
        }

        public bool Start(bool synchronous)
        {
            return Start(synchronous, this.workUserState);
        }

        /// <summary>
        /// Presets the outcome before running. Because DoWork ANDs into IsSuccess, a preset failure
        /// survives a successful OnWork. A preset cancel flag makes DoWork skip the work entirely.
        /// The error details are stored only when isSuccess is false.
        /// </summary>
        public bool StartWithStatus(bool synchronous, bool isSuccess, bool isCancelled, int errorCode, string errorText, Exception error)
        {
            if (State == AsyncTaskState.None)
            {
                this.IsSuccess &= isSuccess;
                this.isCancelled = isCancelled;
                if (!isSuccess)
                {
                    this.errorCode = errorCode;
                    this.errorText = errorText;
                    this.error = error;
                }

                return Start(synchronous);
            }
            else
                return this.WaitDone();
        }

        public bool Start()
        {
            return this.Start(false);
        }

        public bool StartByScheduler(IAsyncTaskScheduler scheduler)
        {
            if (this.State == AsyncTaskState.Waiting && this.scheduler == scheduler)
            {
                return StartInternal();
            }

            return false;
        }

        /// <summary>
        /// An AsyncTask that has not started is run synchronously through the AsyncTask overload.
        /// Any other task, or one already started, is only waited for.
        /// </summary>
        public bool ExecuteTask(IAsyncTask task, object workUserState)
        {
            AsyncTask realTask = task as AsyncTask;
            if (realTask != null && !realTask.IsStarted)
            {
                return ExecuteTask(realTask, workUserState);
            }

            else
            {
                return this.WaitTaskDone(task);
            }
        }

        public bool ExecuteTask(IAsyncTask task)
        {
            return ExecuteTask(task, null);
        }

        public bool ExecuteTask(AsyncTask task)
        {
            return ExecuteTask(task, task.WorkUserState);
        }

        /// <summary>
        /// Runs the child synchronously on the current thread, or waits for it if it has already
        /// started, and forwards its progress into the step progress. A null workUserState keeps
        /// the child's own work state. Afterwards the child's error code, text and exception always
        /// replace the values held here, even after a success.
        /// </summary>
        public bool ExecuteTask(AsyncTask task, object workUserState)
        {
            if (task == null || task == this || IsCancelled)
            {
                return false;
            }
            task.ProgressChanged -= OnStepProgressChanged;
            task.ProgressChanged += OnStepProgressChanged; 

            try
            {
                this.childTasks = new IAsyncTask[] {task};
                if (task.IsStarted)
                {
                    return task.WaitDone();
                }
                else
                {
                    return workUserState != null ? task.Start(true, workUserState) : task.Start(true);
                }
            }
            finally
            {
                task.ProgressChanged -= OnStepProgressChanged;
                this.childTasks = null;

                this.errorCode = task.ErrorCode;
                this.errorText = task.ErrorText;
                this.error = task.Error;
                if (task.IsCancelled)
                {
                    this.status = task.CompletedStatus;
                    this.isCancelled = task.IsCancelled;
                }
            }
        }

        /// <summary>
        /// Runs the work and then completes. An initial 0% is reported only if no progress was
        /// reported before, and the work is skipped entirely if the task was cancelled first. An
        /// exception is recorded and traced, and it sets Failed unless the task was already
        /// Cancelled.
        /// </summary>
        private void DoWork(object workUserState)
        {
            this.State = AsyncTaskState.Working;

            if (!IsCancelled && LastPercent == 0)
            {
                OnProgress(0);
            }

            try
            {
                if (!IsCancelled)
                {
                    // The & operator evaluates both sides, so workCallback still runs after OnWork
                    // returns false. However, a false from either side cannot be undone by the
                    // other.
                    IsSuccess &= OnWork(workUserState);

                    if (workCallback != null)
                    {
                        IsSuccess &= workCallback(this, workUserState);
                    }
                }
            }
            catch (Exception e)
            {
                error = e;
                errorText = e.Message;

                Trace.WriteLine(errorText);
                Trace.Write(e.StackTrace);

                if (status != TaskCompletedStatus.Cancelled)
                    status = TaskCompletedStatus.Failed;
            }
            finally
            {
                // 100% is filled in only for a successful run that has not completed yet and has
                // not been cancelled.
                if (!isCompleted && IsSuccess && LastPercent < 100 && !IsCancelled)
                {
                    OnProgress(100);
                }
                State = AsyncTaskState.Completed;
                // OnCompleted runs only on the first completion. If Cancel completed the task
                // earlier, this call only sets the wait handle again.
                DoComplete();
                OnScheduleCompleted();                
                State = AsyncTaskState.End;
            }
        }

        /// <summary>
        /// Both DoWork and OnCompleted call this method. Clearing the field first makes the second
        /// call a no-op.
        /// </summary>
        private void OnScheduleCompleted() {
            IAsyncTaskScheduler scheduler = this.scheduler;

            if (scheduler != null)
            {
                this.scheduler = null;
                scheduler.OnTaskCompleted(this);
            }
        }

        /// <summary>
        /// The default does no work and keeps the current success value, so a plain AsyncTask
        /// relies on its work callback.
        /// </summary>
        protected virtual bool OnWork(object workUserState)
        {
            this.State = AsyncTaskState.Working;
            return this.IsSuccess;
        }

        /// <summary>
        /// Order: scheduler notification, then the AsyncCallback, then the base completed event and
        /// the registered callbacks. State becomes Completed here even when completion comes from
        /// Cancel before the task started.
        /// </summary>
        protected override void OnCompleted(AsyncTaskCompletedEventArgs e)
        {
            OnScheduleCompleted();
            State = AsyncTaskState.Completed;

            if (this.asyncCompleted != null)
            {
                this.asyncCompleted(this);
            }

            base.OnCompleted(e);
        }

        
        public void OnStepProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            ReportStepProgress(e.ProgressPercentage);
        }

        public void OnStepProgressChanged(object sender, IProgressChangedEventArgs e)
        {
            ReportStepProgress(e.ProgressPercentage);
        }

        /// <summary>
        /// Maps a child's percent onto the current step. For example, with stepCount 4, stepIndex 1
        /// and a child at 50%, the result is (100 + 50) / 4 = 37. It does nothing while stepCount
        /// is 0.
        /// </summary>
        public void ReportStepProgress(int percent)
        {
            if (this.stepCount > 0)
            {
                int stepPercent = Math.Min(100, percent);

                int currentPercent = Math.Min(100, (this.stepIndex * 100 + stepPercent) / this.stepCount);

                OnProgress(currentPercent);
            }
        }

        /// <summary>
        /// Stops once stepIndex reaches stepCount. It reports only when the percentage rises, so
        /// with 3 steps it reports 33, 66 and 100.
        /// </summary>
        public void IncStep()
        {
            if (this.stepIndex < this.stepCount)
            {
                this.stepIndex++;
                int percent = Math.Min(100, this.stepIndex * 100 / this.stepCount);

                if (percent > LastPercent)
                {
                    OnProgress(percent);
                }
            }
        }

        /// <summary>
        /// From 0, the count starts at 1 before the increment, so IncStepCount(2) gives 3 steps.
        /// The extra step covers the work done outside the counted children.
        /// </summary>
        public void IncStepCount(int inc)
        {
            if (this.stepCount == 0)
            {
                this.stepCount = 1;
            }
            this.stepCount += inc;
        }

        public void IncStepCount()
        {
            if (this.stepCount == 0)
            {
                this.stepCount = 1;
            }
            this.stepCount++;
        }

        /// <summary>
        /// The setter writes the count directly, with none of the implicit extra step that
        /// IncStepCount adds.
        /// </summary>
        public int StepCount
        {
            get { return this.stepCount; }
            set { this.stepCount = value; }
        }

        public int StepIndex
        {
            get { return this.stepIndex; }
        }

        public object WorkUserState
        {
            get { return this.workUserState; }
        }

        /// <summary>
        /// True from Waiting onward, which includes a task claimed by a scheduler but not yet
        /// running.
        /// </summary>
        public bool IsStarted
        {
            get { return State != AsyncTaskState.None; }
        }
    }

    /// <summary>
    /// Does no work of its own; the inherited OnWork returns the preset IsSuccess. Result is fixed
    /// at construction, and in most constructors it is the boxed success flag.
    /// </summary>
    public class DummyAsyncTask : AsyncTask, IAsyncTask
    {
        private object result;

        public DummyAsyncTask(bool isSuccess, object userState)
        {
            this.result = isSuccess;
            this.IsSuccess = isSuccess;

            this.userState = userState;
        }
        public DummyAsyncTask(bool isSuccess, object result, object userState)
        {
            this.result = result;
            this.IsSuccess = isSuccess;

            this.userState = userState;
        }

        public DummyAsyncTask(bool isSuccess, string errorText, AsyncTaskCompletedEventHandler completed, object userState)
        {
            this.result = isSuccess;
            this.IsSuccess = isSuccess;

            this.userState = userState;

            this.completed += completed;
        }

        public DummyAsyncTask(bool isSuccess, AsyncCallback callback, object userState)
        {
            this.result = isSuccess;
            this.IsSuccess = isSuccess;

            this.userState = userState;

            this.asyncCompleted = callback;
        }

        /// <summary>
        /// Waiting on a dummy task starts it, so WaitDone does not block on a task that nobody
        /// started.
        /// </summary>
        protected override void OnWaiting(EventArgs e)
        {
            base.OnWaiting(e);
            CheckStart();
        }

        /// <summary>
        /// Subscribing to completion also starts the task, so the subscriber is eventually called.
        /// </summary>
        protected override void OnHandleCompletedEvent(AsyncTaskCompletedEventHandler e)
        {
            base.OnHandleCompletedEvent(e);
            CheckStart();
        }

        /// <summary>
        /// Start() is asynchronous, so the task may not have completed when this returns. DoWork
        /// reads Result while in state Working, so this does not start the task again.
        /// </summary>
        private void CheckStart()
        {
            if (this.State == AsyncTaskState.None)
            {
                Start();
            }
        }
        public override Object Result
        {
            get
            {
                CheckStart();
                return result;
            }
        }
    }
}
