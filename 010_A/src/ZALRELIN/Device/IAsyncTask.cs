using System;
using System.ComponentModel;

namespace ZALRELIN.Device
{
    /// <summary>
    /// A running device operation. Every manager call returns one.
    /// </summary>
    public interface IAsyncTask : IAsyncResult, IDisposable, IAsyncTaskEvents, ISyncTaskEvents
    {
        event AsyncProgressChangedEventHandler AsyncProgressChanged;

        string Name { get; }

        bool IsCanceled { get; }

        bool IsCancelled { get; }

        void Cancel();

        bool Wait(int timeout);

        bool WaitDone();

        bool WaitDone(int timeout);

        AsyncTaskResult EndAsync(int timeout);
    }

    /// <summary>
    /// The step event of a task.
    /// </summary>
    public interface IAsyncTaskEvents
    {
        event IAsyncTaskStepEventHandler StepChanged;
    }

    /// <summary>
    /// The completion and progress events of a task.
    /// </summary>
    public interface ISyncTaskEvents
    {
        event SyncCompletedHandler Completed;

        event ProgressChangedEventHandler ProgressChanged;
    }

    /// <summary>
    /// Args that name the task they come from.
    /// </summary>
    public interface IAsyncTaskCompletedEventArgs
    {
        IAsyncTask Task { get; }
    }

    public delegate void IAsyncTaskCompletedEventHandler(object sender, IAsyncTaskCompletedEventArgs e);

    /// <summary>
    /// A source of progress reports.
    /// </summary>
    public interface IProgressSource
    {
        int ProgressPercentage { get; }
    }

    /// <summary>
    /// A task that can run inline as the child of another.
    /// </summary>
    public interface IWorkTask : IAsyncTask
    {
        IAsyncTask ParentTask { get; }

        bool Wait(IAsyncTask parent, int timeout);

        bool Run(IAsyncTask caller);
    }

    /// <summary>
    /// A task that a scheduler can queue and engage.
    /// </summary>
    public interface ISchedulable
    {
        bool IsCanceled { get; }

        ITaskScheduler Scheduler { get; }

        void Cancel();

        bool RegisterFor(ITaskScheduler scheduler);

        bool Engage(ITaskScheduler scheduler, bool synchronous);
    }

    /// <summary>
    /// Runs queued tasks.
    /// </summary>
    public interface ITaskScheduler
    {
        bool Process(bool queueing);

        void Release(ISchedulable task);
    }

    /// <summary>
    /// A queue of schedulable tasks.
    /// </summary>
    public interface ITaskQueue
    {
        bool Enqueue(ISchedulable workItem);

        bool Remove(ISchedulable task);
    }

    public interface IUserStateProvider
    {
        object UserState { get; }
    }

    /// <summary>
    /// An open step of a task's progress; ending it moves the progress on by the step's share.
    /// </summary>
    public interface IStepScope : IDisposable
    {
        void End();
    }
}
