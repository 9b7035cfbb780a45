/*
 * Waits on a set of tasks together and completes either when all are done or when the first one is
 * done, as ParallelResult selects. The code here only waits on the tasks' handles and never starts
 * them. In All mode, success requires every task to have completed successfully. In the other
 * modes the first finished task decides the outcome, and its Result becomes this task's result.
 * Dispose cancels every task.
 */
using System.Collections.Generic;

namespace Syromex.UpgradeWrap.Tasks
{
    public class ParallelAsyncTask : AsyncTask, IMultiAsyncTask
    {
        private List<IAsyncTask> tasks;
        private ParallelResult parallelResult;
        private IAsyncTask oneTask;
        private IAsyncTask resultTask;

        public ParallelAsyncTask(IAsyncTask[] tasks, ParallelResult parallelResult, IAsyncTask oneTask, AsyncTaskCompletedEventHandler completed, object userState)
            : base(completed, userState)
        {
            if (tasks != null)
            {
                this.tasks = new List<IAsyncTask>(tasks);
            }
            else
            {
                this.tasks = new List<IAsyncTask>();
            }
            this.parallelResult = parallelResult;
            this.oneTask = oneTask;
        }

        /// <summary>
        /// OneSuccess and OneFailure differ only when oneTask is given: the first finished task
        /// must be oneTask, or must not be oneTask, respectively.
        /// </summary>
        public enum ParallelResult
        {
            All,
            OneSuccess,
            OneFailure
        }

        protected override void Dispose(bool disposing)
        {
            foreach (IAsyncTask task in tasks)
            {
                task.Cancel();
            }
            tasks = null;

            base.Dispose(disposing);
        }

        public void Add(IAsyncTask task)
        {
            this.tasks.Add(task);
        }

        /// <summary>
        /// BaseAsyncTask's WaitDone() calls this override with no timeout, so the worker blocks
        /// until the parallel wait resolves.
        /// </summary>
        protected override bool OnWork(object workUserState)
        {
            return this.WaitDone();
        }

        /// <summary>
        /// Overrides the plain wait, so any caller of WaitDone runs the parallel wait itself and no
        /// Waiting event is raised. If a finite timeout elapses, the task stays pending and can be
        /// waited on again. With no timeout, a null from WaitAny, which happens when this task is
        /// cancelled, completes it as failed. Example: in OneFailure mode with oneTask X, a
        /// successful Y finishing first means success, while X finishing first means failure.
        /// </summary>
        public override bool WaitDone(int millisecondsTimeout)
        {
            if (this.parallelResult == ParallelResult.All)
            {
                if (WaitAll(this.tasks.ToArray(), millisecondsTimeout))
                {
                    foreach (IAsyncTask task in tasks)
                    {
                        if (!task.IsSuccessCompleted)
                        {
                            IsSuccess = false;
                        }
                    }
                    this.DoComplete();
                }
            }
            else
            {                
                IAsyncTask doneTask = WaitAny(this.tasks.ToArray(), millisecondsTimeout);
                if (doneTask != null)
                {
                    resultTask = doneTask;
                    bool success = doneTask.IsSuccessCompleted;
                    if (oneTask != null)//Find special Task
                    {
                        if (this.parallelResult == ParallelResult.OneSuccess)
                        {
                            success &= doneTask == oneTask;
                        }
                        else
                        {
                            success &= doneTask != oneTask;
                        }

                        // Error details are copied only when oneTask is set. Without it, a failed
                        // first task completes this one as failed but brings no error text.
                        if (!success && doneTask != null)
                        {
                            this.errorText = doneTask.ErrorText;
                            this.errorCode = doneTask.ErrorCode;
                            this.error = doneTask.Error;
                        }
                    }
                    DoComplete(success);
                }
                else if (millisecondsTimeout == -1)
                {
                    DoComplete(false);
                }
            }
            return IsSuccessCompleted;
        }

        public override object Result
        {
            get
            {
                // The deciding task's Result is passed on only after a successful completion.
                // Otherwise the boxed success flag is returned.
                if (resultTask != null && IsSuccessCompleted && resultTask != null)
                {
                    return resultTask.Result;
                }
                return base.Result;
            }
        }

        public IList<IAsyncTask> Tasks
        {
            get { return tasks; }
        }

        /// <summary>
        /// The interface view returns a copy, whereas the Tasks property exposes the live list.
        /// </summary>
        IAsyncTask[] IMultiAsyncTask.Tasks
        {
            get { return tasks.ToArray(); }
        }
    }
}
