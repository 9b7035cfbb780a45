/*
 * Runs a collected set of tasks one after another in the order they were added, and reports
 * success only if every awaited task succeeded. Add takes the list lock, and OnWork works on a
 * snapshot, so tasks added during a run are not part of it. Each task takes an equal share of the
 * progress, and a finished task is reported to the optional item handler.
 */
using System.Collections.Generic;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Runs a set of tasks and ends when all have ended; it succeeds when all succeeded. Each
    /// task's end is reported to the item handler.
    /// </summary>
    public class MultiAsyncTask : AsyncTask
    {
        private readonly List<IAsyncTask> tasks = new List<IAsyncTask>();
        private readonly IAsyncTaskCompletedEventHandler itemCompleted;

        public MultiAsyncTask(SyncCompletedHandler completed)
            : this(completed, null)
        {
        }

        public MultiAsyncTask(SyncCompletedHandler completed, IAsyncTaskCompletedEventHandler itemCompleted)
            : base(completed, null)
        {
            this.itemCompleted = itemCompleted;
            // AutoStart is turned off, so the work begins only when the task is started
            // explicitly.
            AutoStart = false;
        }

        public void Add(IAsyncTask task)
        {
            lock (tasks)
            {
                tasks.Add(task);
            }
        }

        protected override bool OnWork(object state)
        {
            IAsyncTask[] all;
            lock (tasks)
            {
                // A snapshot, so a concurrent Add cannot change the list while it is being walked.
                all = tasks.ToArray();
            }
            bool success = true;
            foreach (IAsyncTask task in all)
            {
                // When a cancel arrives, the remaining tasks are neither started nor awaited, and
                // the success so far is returned.
                if (IsCanceled)
                {
                    break;
                }
                AsyncTask work = task as AsyncTask;
                // Only AsyncTask instances that have not yet started are started here; any other
                // task is only awaited.
                if (work != null && !work.HasStarted)
                {
                    work.Start();
                }
                // Each task gets a weight of 1/n, so with 4 tasks each adds 0.25. &= keeps the
                // loop going after a failure, and && reads EndAsync(0) only when WaitFor returned
                // true.
                success &= WaitFor(task, -1, string.Empty, StepKind.None, string.Empty, 1d / all.Length) && task.EndAsync(0).Succeeded;
                // The item handler is called only for tasks that have completed, with this task as
                // the sender.
                if (itemCompleted != null && task.IsCompleted)
                {
                    itemCompleted(this, new TaskCompletedArgs(task));
                }
            }
            return success;
        }

        private class TaskCompletedArgs : System.EventArgs, IAsyncTaskCompletedEventArgs
        {
            private readonly IAsyncTask task;

            public TaskCompletedArgs(IAsyncTask task)
            {
                this.task = task;
            }

            public IAsyncTask Task
            {
                get { return task; }
            }
        }
    }
}
