using System;
using System.ComponentModel;

namespace ZALRELIN.Device
{
    public delegate void AsyncProgressChangedEventHandler(object sender, AsyncProgressChangedEventArgs e);

    public delegate void IProgressChangedEventHandler(object sender, AsyncProgressChangedEventArgs e);

    public delegate void IAsyncTaskStepEventHandler(object sender, AsyncStepChangedEventArgs e);

    public delegate void IAsyncTaskStepProgressChangedEventHandler(object sender, AsyncProgressChangedEventArgs e);

    /// <summary>
    /// Progress of a task as an interface, for listeners that take any progress args.
    /// </summary>
    public interface IProgressChangedEventArgs
    {
        int ProgressPercentage { get; }

        /// <summary>
        /// The percentage with fractions, 0 to 100.
        /// </summary>
        double HiProgressPercentage { get; }

        object UserState { get; }
    }

    /// <summary>
    /// A progress report of a task. Message reports derive from it.
    /// </summary>
    public class AsyncProgressChangedEventArgs : ProgressChangedEventArgs, IProgressChangedEventArgs
    {
        private readonly double hiProgressPercentage;
        private readonly bool isException;

        public AsyncProgressChangedEventArgs(double percentage, object userState)
            : this(percentage, userState, false)
        {
        }

        public AsyncProgressChangedEventArgs(double percentage, object userState, bool isException)
            : base((int)percentage, userState)
        {
            this.hiProgressPercentage = percentage;
            this.isException = isException;
        }

        public double HiProgressPercentage
        {
            get { return hiProgressPercentage; }
        }

        /// <summary>
        /// True when the report tells of an exception rather than of progress.
        /// </summary>
        public bool IsException
        {
            get { return isException; }
        }
    }

    /// <summary>
    /// A named message of a task (a step that starts or ends); listeners may cancel the task
    /// through it or answer through <see cref="Response"/>.
    /// </summary>
    public class AsyncProgressMessageEventArgs : AsyncProgressChangedEventArgs
    {
        private readonly IAsyncTask task;
        private readonly string name;
        private readonly StepKind kind;
        private readonly string description;
        private readonly ResultCode status;
        private readonly AsyncTaskResult result;

        public AsyncProgressMessageEventArgs(AsyncTask owner, IAsyncTask task, string name, StepKind kind, string description, ResultCode status)
            : base(owner.ProgressPercentage, owner.UserState)
        {
            this.task = task;
            this.name = name;
            this.kind = kind;
            this.description = description;
            this.status = status;
        }

        public AsyncProgressMessageEventArgs(AsyncTask owner, IAsyncTask task, string name, StepKind kind, string description, AsyncTaskResult result)
            : this(owner, task, name, kind, description, result.Status)
        {
            this.result = result;
        }

        public IAsyncTask Task
        {
            get { return task; }
        }

        public string Name
        {
            get { return name; }
        }

        public StepKind Kind
        {
            get { return kind; }
        }

        public string Description
        {
            get { return description; }
        }

        public ResultCode Status
        {
            get { return status; }
        }

        public AsyncTaskResult Result
        {
            get { return result; }
        }

        public bool Cancel { get; set; }

        public object Response { get; set; }
    }

    /// <summary>
    /// A step of a task as listeners see it.
    /// </summary>
    public interface IAsyncTaskStepEventArgs
    {
        string Name { get; }

        /// <summary>
        /// The step, a boxed step enum.
        /// </summary>
        object Value { get; }

        string Text { get; }

        object UserValue { get; set; }

        bool Cancel { get; set; }

        bool Handled { get; set; }

        TaskCompletedStatus Status { get; }

        SyncResult Result { get; }

        int Percent { get; }
    }

    /// <summary>
    /// A step of a task that starts (Status None) or ends; listeners may answer through UserValue
    /// or cancel the task.
    /// </summary>
    public class AsyncStepChangedEventArgs : EventArgs, IAsyncTaskStepEventArgs
    {
        private readonly string name;
        private readonly object value;
        private readonly string text;
        private readonly TaskCompletedStatus status;
        private readonly int percent;

        public AsyncStepChangedEventArgs(string name, object value, string text, object userValue, TaskCompletedStatus status, int percent)
        {
            this.name = name;
            this.value = value;
            this.text = text;
            this.UserValue = userValue;
            this.status = status;
            this.percent = percent;
        }

        public string Name
        {
            get { return name; }
        }

        public object Value
        {
            get { return value; }
        }

        public string Text
        {
            get { return text; }
        }

        public object UserValue { get; set; }

        public bool Cancel { get; set; }

        public bool Handled { get; set; }

        public TaskCompletedStatus Status
        {
            get { return status; }
        }

        public SyncResult Result
        {
            get { return SyncCompletedEventArgs.ToResult(status); }
        }

        /// <summary>
        /// The task's progress when the step changed, 0 to 100.
        /// </summary>
        public int Percent
        {
            get { return percent; }
        }
    }

    /// <summary>
    /// The result record of a finished task.
    /// </summary>
    public class AsyncTaskResult
    {
        private readonly bool succeeded;
        private readonly ResultCode status;
        private readonly int errorCode;
        private readonly string errorDescription;
        private readonly Exception error;
        private readonly object result;

        public AsyncTaskResult(bool succeeded, ResultCode status, int errorCode, string errorDescription, Exception error, object result)
        {
            this.succeeded = succeeded;
            this.status = status;
            this.errorCode = errorCode;
            this.errorDescription = errorDescription;
            this.error = error;
            this.result = result;
        }

        public bool Succeeded
        {
            get { return succeeded; }
        }

        public ResultCode Status
        {
            get { return status; }
        }

        public int ErrorCode
        {
            get { return errorCode; }
        }

        public string ErrorDescription
        {
            get { return errorDescription; }
        }

        public Exception Error
        {
            get { return error; }
        }

        public object Result
        {
            get { return result; }
        }
    }
}
