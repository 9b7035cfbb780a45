/*
 * Runs one unit of work that a TaskManager hosts and schedules. Start moves the task to Waiting
 * and asks the manager to schedule it. DoScheduleStart then runs DoWork on a thread-pool thread or
 * inline, and DoWork calls Initialize once and then the subclass's OnWork. Stop, Pause, Cancel and
 * Failed set RequestedState. For a Running task, a stop is only recorded. The body sees pending
 * cancel or pause requests through the flags on its progress reports, and DoCompleted turns the
 * request into the final State, raises Completed and signals the wait handle. Save and Load keep
 * the state as XML attributes, with in-flight states stored in a downgraded form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Xml;
using ZALRELIN.Device;
using WUL.Localization;

namespace ZALRELIN.TaskManagement
{
    /// <summary>
    ///  Task 的执行状态及含义如下： 
    ///  None        0 还未被执行过
    ///  Waiting     1 不在执行，正在排队
    ///  Running     2 正在执行
    ///  Paused      3 暂停
    ///  Stopped     4 停止
    ///  Failed      5 失败
    ///  Cancelled   6 取消
    ///  Finished    7 正常完成
    /// </summary>
    public enum TaskState
    {
        None,
        Waiting,
        Running,
        Paused,
        Stopped,
        Failed,
        Cancelled,
        Finished,
    }

    public abstract class TaskItem : IDisposable, ITaskSerializable, IAsyncResult
    {
        public const string XmlNodeName = "Task";
        public const string ClassAttrName = "ClassName";

        private TaskManager taskManager;
        private int id;
        /// <summary>
        /// Shared by all instances: GenId increments it, and Load raises it to the largest loaded
        /// id so new ids come after loaded ones.
        /// </summary>
        private static int maxid;
        private string name;
        private string taskType;
        private int progressPercentage;
        private TaskExecuteMode taskExecuteMode;
        private object taskExecuteArgs;
        /// <summary>
        /// State text restored by Load; when non-empty it replaces the computed StateText, and
        /// Start clears it.
        /// </summary>
        protected string saveStateText;
        private bool isInitialized;
        private bool saved;
        private bool isWorking;
        private bool isHosted;
        private bool isDisposed;
        private bool isCompleted;
        private TaskState state;
        /// <summary>
        /// The state asked for by Stop, Pause, Cancel, Failed or Resume; DoCompleted makes a
        /// requested Stopped, Failed, Cancelled or Finished the final State.
        /// </summary>
        private TaskState requestedState;
        /// <summary>
        /// State at the time of Pause, or the SaveState attribute after Load; RestartResume reads
        /// it, and Stop and DoCompleted clear it.
        /// </summary>
        private TaskState savedBeforePauseState;
        private ProgressChangedEventHandler progressChanged;
        private TaskStateChangedEventHandler stateChanged;
        private TaskEventHandler stateTextChanged;
        private TaskEventHandler started;
        private TaskCompletedEventHandler completed;
        private TaskEventHandler nameChanged;
        /// <summary>
        /// Created on demand by AsyncWaitHandle and signalled by Complete.
        /// </summary>
        private ManualResetEvent resetEvent;
        protected string errorText;

        /// <summary>
        /// Body of the task, called by DoWork on the thread chosen by the execute mode; returning
        /// normally ends as Finished unless a terminal state was requested.
        /// </summary>
        protected abstract void OnWork(object args);

        private object invokeSyncObject = new object();
        private bool countWorking = true;
        /// <summary>
        /// When true, a task that completes as Finished is unhosted, and so disposed, in
        /// OnCompleted.
        /// </summary>
        private bool removeOnCompleted = true;

        public TaskItem()
        {
            id = GenId();
        }

        public TaskItem(string name, string taskType)
            : this()
        {
            this.name = name;
            this.taskType = taskType;
        }

        /// <summary>
        /// Does not call GenId: the id comes from the Id attribute, and a node with a name other
        /// than Task leaves every field at its default.
        /// </summary>
        public TaskItem(XmlElement node)
        {
            Load(node);
        }

        ~TaskItem()
        {
            Dispose(false);
            isDisposed = true;
        }

        public void Dispose()
        {
            if (!isDisposed)
            {
                isDisposed = true;
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Takes the task out of its manager's list unless its body is running; the finalizer runs
        /// the same path with disposing false.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!isWorking)
            {
                TaskManager manager = taskManager;
                if (manager != null)
                    manager.Tasks.Remove(this);
            }
        }

        /// <summary>
        /// Example: after loading a task with Id 4 into a fresh process, maxid is 4 and the next
        /// new task gets 5.
        /// </summary>
        private static int GenId()
        {
            maxid++;
            return maxid;
        }

        internal void HostIt(TaskManager taskManager)
        {
            Host(taskManager);
        }

        internal void UnHostIt()
        {
            UnHost();
        }

        /// <summary>
        /// Announces the current state with old and new equal, so listeners can refresh without a
        /// real transition.
        /// </summary>
        internal void NotifyStateChanged()
        {
            OnStateChanged(new TaskStateChangedEventArgs(this, State, State));
            OnStateTextChanged(new TaskEventArgs(this));
        }

        /// <summary>
        /// Runs the body. It reports 0% when no progress is recorded, calls Initialize once per
        /// instance and then OnWork. An exception sets State to Failed directly and is traced, not
        /// rethrown.
        /// </summary>
        internal void DoWork(object args)
        {
            isCompleted = false;
            isWorking = true;
            try
            {
                // A Finished task skips the body but still reaches the completion step below.
                if (State != TaskState.Finished)
                {
                    if (progressPercentage == 0)
                        OnProgressChanged(new CancelableTaskProgressChangedEventArgs(progressPercentage, null));

                    // The flag is set before Initialize is called, so an Initialize that throws is
                    // not retried on a later run.
                    if (!isInitialized)
                    {
                        isInitialized = true;
                        Initialize(args);
                    }
                    OnWork(args);
                }
            }
            catch (Exception ex)
            {
                State = TaskState.Failed;
                Trace.TraceError(ex.Message);
                Trace.TraceError(ex.StackTrace);
            }
            finally
            {
                try
                {
                    // Only asynchronous runs are completed here; for synchronous runs this method
                    // never calls DoCompleted.
                    if (taskExecuteMode == TaskExecuteMode.Asynchronous)
                        DoCompleted(args);
                }
                catch (Exception ex)
                {
                    Trace.TraceError(ex.Message);
                    Trace.TraceError(ex.StackTrace);
                }
            }
        }

        protected virtual void DoCompleted(object args)
        {
            // Applies a pending terminal request; a request of None, Waiting, Running or Paused
            // leaves State unchanged.
            switch (requestedState)
            {
                case TaskState.Stopped:
                case TaskState.Failed:
                case TaskState.Cancelled:
                case TaskState.Finished:
                    State = requestedState;
                    break;
            }
            savedBeforePauseState = TaskState.None;

            // A body that returned without a terminal request counts as Finished, even if the task
            // was left Paused or Waiting.
            if (State == TaskState.Running || State == TaskState.Waiting || State == TaskState.Paused)
                State = TaskState.Finished;

            Trace.TraceInformation(string.Format("{0} Task {1} was {2}.", taskType, name, Enum.GetName(typeof(TaskState), state)));

            // Listeners see 100% for a successful run, for example after a body whose last report
            // was 80%.
            if (State == TaskState.Finished && progressPercentage < 100)
                OnProgressChanged(new CancelableTaskProgressChangedEventArgs(100, null));

            // Set before OnCompleted so handlers already see IsCompleted; Complete sets it again
            // under the lock and releases waiters.
            isCompleted = true;
            TaskCompletedEventArgs e = new TaskCompletedEventArgs(this, State);
            OnCompleted(e);
            Complete();
        }

        /// <summary>
        /// Uses the same lock as AsyncWaitHandle, so a handle created at the same moment is either
        /// created already signalled or is signalled here.
        /// </summary>
        protected void Complete()
        {
            lock (invokeSyncObject)
            {
                isCompleted = true;
                if (resetEvent != null)
                    resetEvent.Set();
            }
        }

        bool ITaskSerializable.Load(XmlElement node)
        {
            return Load(node);
        }

        bool ITaskSerializable.Save(XmlElement node)
        {
            return Save(node);
        }

        /// <summary>
        /// Only the first call binds the manager; a task that is already Waiting, for example one
        /// started before hosting, is scheduled immediately.
        /// </summary>
        protected virtual void Host(TaskManager taskManager)
        {
            if (!isHosted)
            {
                this.taskManager = taskManager;
                isHosted = true;
                if (state == TaskState.Waiting && taskManager != null)
                    taskManager.DoSchedule(this, TaskScheduleReason.TaskRequest);
            }
        }

        /// <summary>
        /// A task whose body is running keeps its manager reference; OnCompleted later disposes it
        /// because it finds the task unhosted.
        /// </summary>
        protected virtual void UnHost()
        {
            isHosted = false;
            if (!isWorking)
            {
                Dispose();
                taskManager = null;
            }
        }

        /// <summary>
        /// From None, Waiting, Stopped or Failed it resets the run data, records mode and args for
        /// the scheduler and schedules the task; Cancelled removes the task; Paused is rescheduled
        /// with the earlier mode and args; Running and Finished are ignored.
        /// </summary>
        public virtual void Start(TaskExecuteMode execMode, object args)
        {
            switch (State)
            {
                case TaskState.None:
                case TaskState.Waiting:
                case TaskState.Stopped:
                case TaskState.Failed:
                    saveStateText = null;
                    isCompleted = false;
                    if (resetEvent != null)
                        resetEvent.Reset();
                    requestedState = TaskState.None;
                    taskExecuteMode = execMode;
                    taskExecuteArgs = args;
                    DoScheduleTask();
                    break;
                case TaskState.Cancelled:
                    Remove();
                    break;
                case TaskState.Paused:
                    DoScheduleTask();
                    break;
            }
        }

        /// <summary>
        /// Moves to Waiting, resets nonzero progress to 0 with a notification, and passes the task
        /// to the manager; with no manager it stays Waiting until Host schedules it.
        /// </summary>
        private void DoScheduleTask()
        {
            State = TaskState.Waiting;
            if (progressPercentage != 0)
            {
                progressPercentage = 0;
                OnProgressChanged(new CancelableTaskProgressChangedEventArgs(progressPercentage, null));
            }
            Trace.TraceInformation(string.Format("{0} Task {1} request start.", taskType, name));
            if (taskManager != null)
                taskManager.DoSchedule(this, TaskScheduleReason.TaskRequest);
        }

        public void Start(object args)
        {
            Start(TaskExecuteMode.Asynchronous, args);
        }

        public void Start()
        {
            Start(TaskExecuteMode.Asynchronous, null);
        }

        /// <summary>
        /// Launches the task. Waiting or Finished while the body is still running turns into
        /// Resume. Otherwise a Waiting task becomes Running through OnStarted. A Finished task goes
        /// to DoWork without OnStarted, so only its completion step runs.
        /// </summary>
        public virtual void DoScheduleStart()
        {
            switch (State)
            {
                case TaskState.Waiting:
                case TaskState.Finished:
                    if (isWorking)
                    {
                        Resume();
                        return;
                    }
                    Trace.TraceInformation("{0} Task {1} started.", taskType, name);
                    if (State != TaskState.Finished)
                        OnStarted(new TaskEventArgs(this));

                    // Asynchronous mode runs DoWork on a thread-pool thread; synchronous mode runs
                    // it on the caller's thread before this method returns.
                    if (taskExecuteMode == TaskExecuteMode.Asynchronous)
                        ThreadPool.QueueUserWorkItem(new WaitCallback(DoWork), taskExecuteArgs);
                    else
                        DoWork(taskExecuteArgs);
                    break;
                case TaskState.Paused:
                    Resume();
                    break;
            }
        }

        /// <summary>
        /// Starts again with the mode and arguments of the last Start; a Paused task is resumed
        /// instead.
        /// </summary>
        public void Restart()
        {
            switch (State)
            {
                case TaskState.None:
                case TaskState.Waiting:
                case TaskState.Stopped:
                case TaskState.Failed:
                    Start(taskExecuteMode, taskExecuteArgs);
                    break;
                case TaskState.Paused:
                    Resume();
                    break;
            }
        }

        /// <summary>
        /// Only records the request. Through RequestToState, a Waiting task becomes Stopped at
        /// once, while a Running or Paused one keeps its State until DoCompleted applies Stopped.
        /// </summary>
        public virtual void Stop()
        {
            switch (State)
            {
                case TaskState.Waiting:
                case TaskState.Running:
                case TaskState.Paused:
                    savedBeforePauseState = TaskState.None;
                    RequestedState = TaskState.Stopped;
                    break;
            }
        }

        /// <summary>
        /// Remembers the current state for RestartResume; both Running and Waiting become Paused at
        /// once through SetRequestState, and progress reports then return e.Pause to the body.
        /// </summary>
        public virtual void Pause()
        {
            switch (State)
            {
                case TaskState.Waiting:
                case TaskState.Running:
                    savedBeforePauseState = State;
                    RequestedState = TaskState.Paused;
                    break;
            }
        }

        /// <summary>
        /// Acts only when the body is not running: a task recorded as Waiting or Running is
        /// restarted with its last mode and args, and a recorded Finished goes straight to
        /// DoScheduleStart.
        /// </summary>
        public virtual void RestartResume()
        {
            if (!IsWorking)
            {
                switch (savedBeforePauseState)
                {
                    case TaskState.Waiting:
                    case TaskState.Running:
                        Restart();
                        break;
                    case TaskState.Finished:
                        DoScheduleStart();
                        break;
                }
            }
        }

        /// <summary>
        /// A task whose body is still running and that is Waiting only has its request set back to
        /// Running, which SetRequestState also applies to State; a Paused task is queued again
        /// through DoScheduleTask.
        /// </summary>
        public virtual void Resume()
        {
            switch (State)
            {
                case TaskState.Waiting:
                    if (isWorking)
                    {
                        RequestedState = TaskState.Running;
                        savedBeforePauseState = TaskState.None;
                        return;
                    }
                    DoScheduleStart();
                    break;
                case TaskState.Paused:
                    DoScheduleTask();
                    break;
                case TaskState.None:
                case TaskState.Stopped:
                case TaskState.Failed:
                    if (savedBeforePauseState != TaskState.None)
                        Restart();
                    Restart();
                    break;
            }
        }

        /// <summary>
        /// For Waiting, Running or Paused tasks this sets State to Failed at once through
        /// RequestToState; a pending cancel or stop request is left as it is.
        /// </summary>
        public virtual void Failed()
        {
            switch (State)
            {
                case TaskState.Waiting:
                case TaskState.Running:
                case TaskState.Paused:
                    if (RequestedState != TaskState.Cancelled && RequestedState != TaskState.Stopped)
                        RequestedState = TaskState.Failed;
                    break;
            }
        }

        /// <summary>
        /// errorText is set only when an exception is given; a null exception still records the
        /// failure.
        /// </summary>
        public void Failed(Exception ex)
        {
            Failed();
            if (ex != null)
            {
                errorText = ex.Message;
                Trace.WriteLine(ex.Message);
            }
        }

        public void Failed(string errorText)
        {
            Failed();
            this.errorText = errorText;
        }

        /// <summary>
        /// Raises Canceling only when neither State nor the request is already Cancelled; the
        /// request then sets State to Cancelled at once from any state except Failed and Finished.
        /// </summary>
        public virtual void Cancel()
        {
            if (!IsCancelled)
                OnCanceling(EventArgs.Empty);

            RequestedState = TaskState.Cancelled;
            if (State == TaskState.None || State == TaskState.Waiting)
            {
                State = RequestedState;
                return;
            }
            // A task whose body is not running, or that is unhosted, is completed here; otherwise
            // DoCompleted raises Completed after the body returns.
            if (!isWorking || !isHosted)
            {
                OnCompleted(new TaskCompletedEventArgs(this, TaskState.Cancelled));
                Complete();
            }
        }

        /// <summary>
        /// With a manager it only removes the task from the manager's list and returns true;
        /// without one it disposes the task and returns false.
        /// </summary>
        public virtual bool Remove()
        {
            if (taskManager != null)
            {
                taskManager.Tasks.Remove(this);
                return true;
            }
            Dispose();
            return false;
        }

        /// <summary>
        /// Restores the fields from attributes written by Save; returns false for a node with
        /// another name and also for a Finished task.
        /// </summary>
        public virtual bool Load(XmlElement node)
        {
            if (node.Name != XmlNodeName)
                return false;

            id = int.Parse(node.GetAttribute("Id"));
            // Keeps maxid at or above every loaded id; for example, loading Id 12 while maxid is 3
            // makes the next new id 13.
            if (id > maxid)
                maxid = id;
            name = node.GetAttribute("Name");
            taskType = node.GetAttribute("Type");
            taskExecuteMode = (TaskExecuteMode)Enum.Parse(typeof(TaskExecuteMode), node.GetAttribute("TaskExecuteMode"));
            state = (TaskState)Enum.Parse(typeof(TaskState), node.GetAttribute("State"));
            savedBeforePauseState = (TaskState)Enum.Parse(typeof(TaskState), node.GetAttribute("SaveState"));
            requestedState = (TaskState)Enum.Parse(typeof(TaskState), node.GetAttribute("RequestedState"));
            progressPercentage = int.Parse(node.GetAttribute("ProgressPercentage"));
            saveStateText = node.GetAttribute("StateText");
            return State != TaskState.Finished;
        }

        public virtual bool Save(XmlElement node)
        {
            if (node.Name != XmlNodeName)
                return false;

            // The runtime type's full name is stored next to the fields, so the concrete subclass
            // can be identified from the XML.
            node.SetAttribute(ClassAttrName, GetType().FullName);
            node.SetAttribute("Id", id.ToString());
            node.SetAttribute("Name", name);
            node.SetAttribute("Type", taskType);
            node.SetAttribute("TaskExecuteMode", taskExecuteMode.ToString());

            // The live state is written as SaveState, which Load reads into savedBeforePauseState
            // for RestartResume. State itself is downgraded: Waiting becomes None, Running or
            // Paused becomes Stopped. For example, a Running task saves SaveState=Running and
            // State=Stopped.
            TaskState saveState = state;
            node.SetAttribute("SaveState", saveState.ToString());
            // The computed text is stored; Load restores it into saveStateText, so a reloaded task
            // shows it until the next Start.
            node.SetAttribute("StateText", StateText);
            switch (saveState)
            {
                case TaskState.Waiting:
                    saveState = TaskState.None;
                    break;
                case TaskState.Running:
                case TaskState.Paused:
                    saveState = TaskState.Stopped;
                    break;
            }
            node.SetAttribute("State", saveState.ToString());
            node.SetAttribute("RequestedState", requestedState.ToString());
            node.SetAttribute("ProgressPercentage", progressPercentage.ToString());
            saved = true;
            return true;
        }

        /// <summary>
        /// Records the request and applies it to State at once unless the task is Running or
        /// Paused; in those states only Running, Paused or Waiting apply at once, so Running plus a
        /// Stopped request stays Running.
        /// </summary>
        private void SetRequestState(TaskState newState)
        {
            requestedState = newState;
            if (!IsRunningOrPaused)
            {
                State = newState;
                return;
            }
            if (newState == TaskState.Running || newState == TaskState.Paused || newState == TaskState.Waiting)
                State = newState;
        }

        /// <summary>
        /// Filters requests by the current state. Failed and Cancelled apply at once unless the
        /// task is Failed, Cancelled or Finished. Paused applies only from Running or Waiting,
        /// Stopped only from Waiting, Running or Paused. Waiting and Running always go on to
        /// SetRequestState. A request equal to State is ignored, and Finished has no case.
        /// </summary>
        protected void RequestToState(TaskState newState)
        {
            if (newState == State)
                return;

            switch (newState)
            {
                case TaskState.Failed:
                case TaskState.Cancelled:
                    if (state == TaskState.Stopped || state == TaskState.None || state == TaskState.Waiting
                        || state == TaskState.Running || state == TaskState.Paused)
                    {
                        requestedState = newState;
                        State = newState;
                    }
                    break;
                case TaskState.Paused:
                    if (State == TaskState.Running || State == TaskState.Waiting)
                        SetRequestState(newState);
                    break;
                case TaskState.Waiting:
                case TaskState.Running:
                    SetRequestState(newState);
                    break;
                case TaskState.Stopped:
                    if (State == TaskState.Waiting || IsRunningOrPaused)
                        SetRequestState(newState);
                    break;
            }
        }

        protected virtual void Initialize(object args)
        {
        }

        /// <summary>
        /// Marks the task as working and Running before raising Started and notifying the manager,
        /// so handlers already see the new state.
        /// </summary>
        protected virtual void OnStarted(TaskEventArgs e)
        {
            isWorking = true;
            State = TaskState.Running;
            TaskEventHandler handler = started;
            if (handler != null)
                handler(this, e);
            if (taskManager != null)
                taskManager.InvokeTaskStarted(e);
        }

        /// <summary>
        /// Progress is recorded even while Paused, but it is not passed on to handlers then.
        /// </summary>
        protected virtual void OnProgressChanged(CancelableTaskProgressChangedEventArgs e)
        {
            progressPercentage = e.ProgressPercentage;
            if (state != TaskState.Paused)
            {
                ProgressChangedEventHandler handler = progressChanged;
                if (handler != null)
                    handler(this, e);
            }
            // Set after the handlers run, so these reflect only RequestedState and replace any
            // value a handler assigned; the body reads them after reporting.
            e.Cancel = RequestedState == TaskState.Cancelled;
            e.Pause = RequestedState == TaskState.Paused;
        }

        protected virtual void OnStateChanged(TaskStateChangedEventArgs e)
        {
            TaskStateChangedEventHandler handler = stateChanged;
            if (handler != null)
                handler(this, e);
            if (taskManager != null)
                taskManager.InvokeTaskStateChanged(e);
        }

        protected virtual void OnStateTextChanged(TaskEventArgs e)
        {
            TaskEventHandler handler = stateTextChanged;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void OnNameChanged(TaskEventArgs e)
        {
            TaskEventHandler handler = nameChanged;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// Handlers run before isWorking is cleared, then the manager is notified. Cancelled, or
        /// Finished with removeOnCompleted, unhosts the task, which disposes it and removes it from
        /// the manager; any other outcome disposes it only if it was already unhosted.
        /// </summary>
        protected virtual void OnCompleted(TaskCompletedEventArgs e)
        {
            TaskCompletedEventHandler handler = completed;
            if (handler != null)
                handler(this, e);
            isWorking = false;
            if (taskManager != null)
                taskManager.InvokeTaskCompleted(e);

            if (e.CompletedState == TaskState.Cancelled || (e.CompletedState == TaskState.Finished && removeOnCompleted))
            {
                UnHost();
                return;
            }
            if (!isHosted)
            {
                Dispose();
                taskManager = null;
            }
        }

        protected void OnCanceling(EventArgs e)
        {
            EventHandler handler = Canceling;
            if (handler != null)
                handler(this, e);
        }

        public bool WaitDone()
        {
            return WaitDone(-1);
        }

        /// <summary>
        /// Blocks until Complete signals or the timeout expires (-1 waits without limit), then
        /// reports true only for Finished; a timeout also returns false unless the state is already
        /// Finished.
        /// </summary>
        public virtual bool WaitDone(int millisecondsTimeout)
        {
            if (!isCompleted)
                AsyncWaitHandle.WaitOne(millisecondsTimeout, false);
            return state == TaskState.Finished;
        }

        public TaskManager Owner
        {
            get { return taskManager; }
        }

        /// <summary>
        /// -1 when the task has no manager.
        /// </summary>
        public int Index
        {
            get
            {
                if (taskManager != null)
                    return taskManager.Tasks.IndexOf(this);
                return -1;
            }
        }

        public int Id
        {
            get { return id; }
        }

        public string Name
        {
            get
            {
                if (name == null)
                    return "";
                return name;
            }
            set
            {
                if (value != name)
                {
                    name = value;
                    OnNameChanged(new TaskEventArgs(this));
                }
            }
        }

        public string TaskType
        {
            get { return taskType; }
            protected set { taskType = value; }
        }

        /// <summary>
        /// The base allows pausing only while Waiting; this is virtual, so subclasses can override
        /// it.
        /// </summary>
        public virtual bool CanPause
        {
            get { return State == TaskState.Waiting; }
        }

        /// <summary>
        /// The private setter means transitions go through the methods above; it raises
        /// StateChanged and StateTextChanged only on an actual change.
        /// </summary>
        public TaskState State
        {
            get { return state; }
            private set
            {
                if (value != state)
                {
                    TaskState oldState = state;
                    state = value;
                    OnStateChanged(new TaskStateChangedEventArgs(this, oldState, value));
                    OnStateTextChanged(new TaskEventArgs(this));
                }
            }
        }

        public TaskState RequestedState
        {
            get { return requestedState; }
            set { RequestToState(value); }
        }

        protected bool RemoveOnCompleted
        {
            get { return removeOnCompleted; }
            set { removeOnCompleted = value; }
        }

        /// <summary>
        /// A restored text is returned first; otherwise the text is looked up by state key with the
        /// given English default, and None defaults to empty.
        /// </summary>
        public virtual string StateText
        {
            get
            {
                if (!string.IsNullOrEmpty(saveStateText))
                    return saveStateText;

                switch (state)
                {
                    case TaskState.None:
                        return ML.GetText("TaskState.None", "");
                    case TaskState.Waiting:
                        return ML.GetText("TaskState.Waiting", "Pending");
                    case TaskState.Running:
                        return ML.GetText("TaskState.Running", "Running");
                    case TaskState.Paused:
                        return ML.GetText("TaskState.Paused", "Paused");
                    case TaskState.Stopped:
                        return ML.GetText("TaskState.Stopped", "Stopped");
                    case TaskState.Failed:
                        return ML.GetText("TaskState.Failed", "Failed");
                    case TaskState.Cancelled:
                        return ML.GetText("TaskState.Cancelled", "Cancelled");
                    case TaskState.Finished:
                        return ML.GetText("TaskState.Finished", "Finished");
                    default:
                        return ML.GetText("TaskState.Unknown", "Unknown");
                }
            }
        }

        public string ErrorText
        {
            get { return errorText; }
        }

        public bool IsRunning
        {
            get { return state == TaskState.Running; }
        }

        public bool IsRunningOrPaused
        {
            get { return state == TaskState.Running || state == TaskState.Paused; }
        }

        public bool IsCancelled
        {
            get { return state == TaskState.Cancelled || requestedState == TaskState.Cancelled; }
        }

        public bool IsFailed
        {
            get { return State == TaskState.Failed || requestedState == TaskState.Failed; }
        }

        public bool IsFailure
        {
            get { return State == TaskState.Failed || requestedState == TaskState.Failed; }
        }

        public bool IsStopped
        {
            get { return State == TaskState.Stopped || requestedState == TaskState.Stopped; }
        }

        public bool IsWorking
        {
            get { return isWorking; }
        }

        /// <summary>
        /// True while the body runs with no pending request, or with only a Running one.
        /// </summary>
        public bool IsWorkingWell
        {
            get { return isWorking && (requestedState == TaskState.None || requestedState == TaskState.Running); }
        }

        public int ProgressPercentage
        {
            get { return progressPercentage; }
            protected set { progressPercentage = value; }
        }

        public bool CountWorking
        {
            get { return countWorking; }
            protected set { countWorking = value; }
        }

        public object Tag { get; set; }

        public object SyncRoot
        {
            get { return invokeSyncObject; }
        }

        public bool Saved
        {
            get { return saved; }
        }

        /// <summary>
        /// Created under invokeSyncObject with a second null check, so only one handle is created;
        /// a handle made after completion starts signalled, so waiters do not block.
        /// </summary>
        public WaitHandle AsyncWaitHandle
        {
            get
            {
                if (resetEvent == null)
                {
                    lock (invokeSyncObject)
                    {
                        if (resetEvent == null)
                        {
                            resetEvent = new ManualResetEvent(false);
                            if (isCompleted)
                                resetEvent.Set();
                        }
                    }
                }
                return resetEvent;
            }
        }

        public bool IsCompleted
        {
            get { return isCompleted; }
        }

        public bool IsSuccessCompleted
        {
            get { return isCompleted && state == TaskState.Finished; }
        }

        public bool CompletedSynchronously
        {
            get { return isCompleted && Synchronous; }
        }

        public bool Synchronous
        {
            get { return taskExecuteMode == TaskExecuteMode.Synchronous; }
        }

        public object AsyncState
        {
            get { return null; }
        }

        public event ProgressChangedEventHandler ProgressChanged
        {
            add { progressChanged += value; }
            remove { progressChanged -= value; }
        }

        public event TaskStateChangedEventHandler StateChanged
        {
            add { stateChanged += value; }
            remove { stateChanged -= value; }
        }

        public event TaskEventHandler StateTextChanged
        {
            add { stateTextChanged += value; }
            remove { stateTextChanged -= value; }
        }

        public event TaskEventHandler NameChanged
        {
            add { nameChanged += value; }
            remove { nameChanged -= value; }
        }

        public event TaskEventHandler Started
        {
            add { started += value; }
            remove { started -= value; }
        }

        public event TaskCompletedEventHandler Completed
        {
            add { completed += value; }
            remove { completed -= value; }
        }

        public event EventHandler Canceling;

        public event IAsyncTaskCompletedEventHandler AsyncCompleted;

        public event IProgressChangedEventHandler AsyncProgressChanged;

        public event IAsyncTaskStepEventHandler StepChanged;

        public DateTime StartTime
        {
            get { return DateTime.Now; }
        }

        public DateTime StartedTime
        {
            get { return DateTime.Now; }
        }

        public TimeSpan WorkingTime
        {
            get { return TimeSpan.FromSeconds(0d); }
        }

        public TimeSpan EstimatingRemainingTime()
        {
            return TimeSpan.FromSeconds(0d);
        }

        public double RemainingProgressPercentage
        {
            get { return 0d; }
        }

        public event IAsyncTaskStepProgressChangedEventHandler StepProgressChanged;
    }

    /// <summary>
    /// Task 的执行状态改变事件
    /// </summary>
    public class TaskStateChangedEventArgs : EventArgs
    {
        private TaskItem item;
        private TaskState oldState;
        private TaskState newState;

        public TaskStateChangedEventArgs(TaskItem item, TaskState oldState, TaskState newState)
        {
            this.item = item;
            this.oldState = oldState;
            this.newState = newState;
        }

        //Task 对象
        public TaskItem Item { get { return item; } }
        //改变前的状态
        public TaskState OldState { get { return oldState; } }
        //改变后的状态
        public TaskState NewState { get { return newState; } }
    }

    public class TaskEventArgs : EventArgs
    {
        private TaskItem item;

        public TaskEventArgs(TaskItem item)
        {
            this.item = item;
        }

        public TaskItem TaskItem { get { return item; } }
    }

    public class TaskCompletedEventArgs : EventArgs
    {
        private TaskItem taskItem;
        private TaskState completedState;
        private object tagObject;

        public TaskCompletedEventArgs(TaskItem taskItem, TaskState completedState)
        {
            this.taskItem = taskItem;
            this.completedState = completedState;
        }

        public TaskItem TaskItem
        {
            get { return taskItem; }
        }
        /// <returns>Returns the completion status of the task, 
        /// see Task.State enumeration</returns>
        public TaskState CompletedState
        {
            get { return completedState; }
        }

        /// <summary>
        /// 子类用来存储导致取消的消息等
        /// </summary>
        public object Tag
        {
            get { return tagObject; }
            set { tagObject = value; }
        }
    }

    /// <summary>
    /// 取消事件参数
    /// </summary>
    public class CancelableTaskProgressChangedEventArgs : ProgressChangedEventArgs
    {
        /// <summary>
        /// Filled in by TaskItem.OnProgressChanged after each report, so the reporting body learns
        /// of pending cancel or pause requests.
        /// </summary>
        private bool cancel;
        private bool pause;

        public CancelableTaskProgressChangedEventArgs(int progressPercentage, object userState)
            : base(progressPercentage, userState)
        {
        }

        /// <summary>
        /// 指示用户是否请求取消操作。
        /// </summary>
        public bool Cancel
        {
            get { return cancel; }
            set { cancel = value; }
        }

        public bool Pause
        {
            get { return pause; }
            set { pause = value; }
        }
    }
}
