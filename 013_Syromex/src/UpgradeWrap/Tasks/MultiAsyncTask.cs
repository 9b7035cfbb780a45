/*
 * Runs a queue of tasks one after another on the thread that does this task's work, and reports
 * combined progress and per-item completion. OnWork dequeues each task and starts an AsyncTask
 * synchronously on the current thread; it only waits for other task types. A failed item marks the
 * whole task failed, but the remaining items still run. Overall progress is the number of finished
 * items plus the current item's percent, divided by the total.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Syromex.UpgradeWrap.Tasks
{
    public class MultiAsyncTask : AsyncTask, IMultiAsyncTask
    {
        /// <summary>
        /// Both counts are reset when OnWork begins.
        /// </summary>
        private int taskCount;
        private int procCount;

        private Queue<IAsyncTask> tasks;
        private AsyncTaskCompletedEventHandler itemCompleted;
        
        public MultiAsyncTask(AsyncTaskCompletedEventHandler allComplete, object userState)
            : base(allComplete, userState)
        {
            this.tasks = new Queue<IAsyncTask>();
        }

        public MultiAsyncTask(AsyncTaskCompletedEventHandler allComplete, AsyncTaskCompletedEventHandler itemCompleted, object userState)
            : base(allComplete, userState)
        {
            this.itemCompleted = itemCompleted;
            this.tasks = new Queue<IAsyncTask>();
        }

        public void Add(IAsyncTask task)
        {
            if (task != null)
            {
                this.tasks.Enqueue(task);
            }
        }

        /// <summary>
        /// The total is fixed when the run begins. If items enqueued during the run push procCount
        /// past it, the total is raised. An exception while handling an item is traced and the item
        /// is counted as processed, but the exception alone does not mark this task failed. With
        /// several failures, the last one's error details remain.
        /// </summary>
        protected override bool OnWork(object workUserState)
        {            
            this.taskCount = this.tasks.Count;
            this.procCount = 0;
            while (this.tasks.Count > 0)
            {
                try
                {
                    IAsyncTask task = this.tasks.Dequeue();
                    task.ProgressChanged += OnTaskProgressChanged;
                    AsyncTask asyncTask = task as AsyncTask;
                    if (asyncTask != null)
                    {
                        asyncTask.Completed += OnItemCompleted;
                        asyncTask.Start(true);

                        if (!asyncTask.IsSuccess)
                        {
                            this.IsSuccess = false;

                            this.error = asyncTask.Error;
                            this.errorCode = asyncTask.ErrorCode;
                            this.ErrorText = asyncTask.ErrorText;
                        }
                    }
                    else
                    {
                        if (!WaitTaskDone(task))
                        {
                            this.IsSuccess = false;
                        }
                    }

                }
                catch (System.Exception e)
                {
                    Trace.WriteLine("MultiAsync Task Execute Error: " + e.ToString());
                }
                this.procCount++;
                if (procCount > this.taskCount)
                    this.taskCount = procCount;
            }
            return IsSuccess;
        }

        private void OnTaskProgressChanged(object sender, IProgressChangedEventArgs e)
        {
            int progress = Math.Min(100, e.ProgressPercentage);
            // For example, with 4 tasks, 1 finished and the current one at 60%, the result is (100
            // + 60) / 4 = 40.
            int percent = (procCount * 100 + progress) / taskCount;
            OnProgress(percent);
        }

        protected void OnItemCompleted(object sender, AsyncTaskCompletedEventArgs e)
        {
            if (this.itemCompleted != null)
            {
                this.itemCompleted(sender, e);
            }
        }

        public IAsyncTask[] Tasks
        {
            // Holds only the items still queued, so after a run the array is empty.
            get { return this.tasks.ToArray(); }
        }
    }

   
}
