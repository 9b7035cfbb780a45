using System;
using System.Collections.Generic;
using System.Threading;

namespace ZALRELIN.Device
{
    /// <summary>   
    /// Custom smart thread pool. Runs queued tasks with no more than a maximum number of them 
    /// engaged at the same time.
    /// </summary>
    public class SmartThreadPool : ITaskQueue, ITaskScheduler
    {
        #region Fields

        /// <summary>
        /// Defines the maximum number of threads to use in the thread pool.
        /// </summary>
        private int maxEngagedThreads;

        /// <summary>
        /// The queue of work items.
        /// </summary>
        Queue<ISchedulable> workItemRoutine;

        /// <summary>
        /// The engaged work items.
        /// </summary>
        List<ISchedulable> tasks;

        /// <summary>
        /// Count the engaged work items.
        /// </summary>
        private int engagedThreadCount;

        /// <summary>
        /// Number of open suspensions. Work items are only engaged when it is zero.
        /// </summary>
        private int refCount;

        /// <summary>
        /// Indicate the thread pool is in an engage operation.
        /// </summary>
        private bool engaging;

        /// <summary>
        /// Guards the queue, the engaged list and the engage loop.
        /// </summary>
        private object lockPaladin = new object();

        #endregion

        public SmartThreadPool( int maxEngagedThreads )
        {
            // Taken as given. The 1 to 99 range is checked only by MaxEngagedThreads.
            this.maxEngagedThreads = maxEngagedThreads;
        }

        #region Support trapped state

        /// <summary>
        /// Clears the queue and cancels the engaged work items.
        /// </summary>
        public void CancelAll()
        {
            lock (lockPaladin)
            {
                // Queued items are dropped without being canceled. Only engaged items receive
                // Cancel.
                if (workItemRoutine != null)
                {
                    if (workItemRoutine.Count > 0)
                    {
                        workItemRoutine.Clear();
                    }
                }

                if (tasks != null)
                {
                    foreach (ISchedulable task in tasks)
                    {
                        task.Cancel();
                    }
                }
            }
        }

        /// <summary>
        /// Holds back the engaging of work items.
        /// </summary>
        public void Suspend()
        {
            refCount++;
        }

        /// <summary>
        /// Ends a suspension and engages the queued work items when no suspension is left.
        /// </summary>
        public bool Resume()
        {
            // Each Suspend needs one Resume. Only the call that brings the count back to zero
            // engages the queue.
            refCount--;

            if (refCount == 0)
            {
                return Process(false);
            }

            return false;
        }

        /// <summary>
        /// Cancels the engaged work items.
        /// </summary>
        public void CancelRunning()
        {
            lock (lockPaladin)
            {
                if (tasks != null)
                {
                    foreach (ISchedulable task in tasks)
                    {
                        task.Cancel();
                    }
                }
            }
        }

        #endregion

        #region main methods

        /// <summary>
        /// Queues the work item without engaging it.
        /// </summary>
        /// <param name="workItem">The work item.</param>
        public bool Enqueue( ISchedulable workItem )
        {
            bool isQueueingRequested = false;

            // Canceled items are refused. AsyncTask.RegisterFor succeeds only for a task not yet
            // started, so a task already queued or running is not added twice.
            if (!workItem.IsCanceled)
            {
                lock (lockPaladin)
                {
                    if (workItem.RegisterFor(this))
                    {
                        if (workItemRoutine == null)
                        {
                            workItemRoutine = new Queue<ISchedulable>();
                        }
                        // Nothing is engaged here. Process, Resume or a later Submit does that.
                        workItemRoutine.Enqueue(workItem);

                        isQueueingRequested = true;
                    }
                }
            }

            return isQueueingRequested;
        }

        /// <summary>
        /// Removes the work item from the queue.
        /// </summary>
        /// <param name="task">The task to remove.</param>
        public bool Remove(ISchedulable task)
        {
            bool disengaged = false;

            lock (lockPaladin)
            {
                if (workItemRoutine != null)
                {
                    if (workItemRoutine.Count > 0)
                    {
                        // The queue is rebuilt to keep the order of the other items. Every entry
                        // equal to the task is dropped, and true means at least one was.
                        ISchedulable[] queuedItems = workItemRoutine.ToArray();
                        workItemRoutine.Clear();

                        foreach (ISchedulable queuedItem in queuedItems)
                        {
                            if (queuedItem != task)
                            {
                                workItemRoutine.Enqueue(queuedItem);
                            }
                        }
                        disengaged = queuedItems.Length > workItemRoutine.Count;
                    }
                }
            }

            return disengaged;
        }

        /// <summary>
        /// Returns the first engaged or queued task that meets the requirements.
        /// </summary>
        /// <param name="postCondition">The requirements.</param>
        public T Find<T>(Predicate<T> postCondition) where T : class, ISchedulable
        {
            lock (lockPaladin)
            {
                if (tasks != null)
                {
                    foreach (ISchedulable task in tasks)
                    {
                        // Items that are not a T reach the predicate as null, so the predicate
                        // must accept null. Engaged items are searched before queued ones.
                        T returnVal = task as T;
                        if (postCondition(returnVal))
                        {
                            return returnVal;
                        }
                    }
                }

                if (workItemRoutine != null)
                {
                    foreach (ISchedulable task in workItemRoutine)
                    {
                        T returnVal = task as T;
                        if (postCondition(returnVal))
                        {
                            return returnVal;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Queues the work item and engages the queued work items.
        /// </summary>
        /// <param name="workItem">The work item.</param>
        public bool Submit( ISchedulable workItem )
        {
            bool returnVal = false;

            if (!workItem.IsCanceled)
            {
                lock (lockPaladin)
                {
                    if (workItem.RegisterFor(this))
                    {
                        if (workItemRoutine == null)
                        {
                            workItemRoutine = new Queue<ISchedulable>();
                        }
                        if (workItem != null)
                        {
                            // Guards against a duplicate entry.
                            if (!workItemRoutine.Contains(workItem))
                            {
                                workItemRoutine.Enqueue(workItem);
                            }
                        }
                    }

                    // Process runs even when registration failed, so items already queued still
                    // get a chance. Nothing is engaged while the pool is suspended.
                    if (refCount == 0)
                    {
                        returnVal = Process(false);
                    }
                }
            }

            return returnVal;
        }

        /// <summary>
        /// Engages queued work items while fewer than the maximum are engaged.
        /// </summary>
        /// <param name="queueing">Runs the work item on the calling thread when only one may be engaged.</param>
        public bool Process( bool queueing )
        {
            bool returnVal = false;

            // Checked before the lock. The lock is reentrant, so a Process call made on the same
            // thread from inside the engage loop, such as from Release when a task finishes
            // synchronously, would not be stopped by it and is turned away here instead.
            if (engaging || refCount != 0)
            {
                return false;
            }

            lock (lockPaladin)
            {
                engaging = true;
                try
                {
                    if (tasks == null)
                    {
                        tasks = new List<ISchedulable>();
                    }

                    // Running on the calling thread is allowed only when one item at a time may be
                    // engaged. The work then runs inside the lock.
                    queueing &= maxEngagedThreads == 1;

                    while (engagedThreadCount < maxEngagedThreads)
                    {
                        if (workItemRoutine == null || workItemRoutine.Count == 0)
                        {
                            break;
                        }

                        ISchedulable taskToDo = workItemRoutine.Dequeue();

                        if (taskToDo != null)
                        {
                            // Canceled items are dequeued and dropped without being engaged.
                            if (!taskToDo.IsCanceled)
                            {
                                tasks.Add(taskToDo);
                                // The slot is counted before Engage, because a synchronous run
                                // ends by freeing its slot through Release.
                                Interlocked.Increment(ref engagedThreadCount);
                                if (taskToDo.Engage(this, queueing))
                                {
                                    if (queueing)
                                    {
                                        tasks.Add(taskToDo);
                                        returnVal = true;
                                    }
                                }
                            }
                        }
                    }
                }
                finally
                {
                    engaging = false;
                }
            }

            return returnVal;
        }

        void ITaskScheduler.Release( ISchedulable taskSource )
        {
            lock (lockPaladin)
            {
                if (tasks != null)
                {
                    tasks.Remove(taskSource);
                }

                // The slot is freed under the lock. Process runs after the lock is left and
                // engages the next queued item.
                Interlocked.Decrement(ref engagedThreadCount);
            }

            Process(false);
        } 

        #endregion // Public Methods

        #region Properties

        /// <summary>
        /// Gets or sets the maximum number of engaged work items in the Smart Thread Pool.
        /// </summary>
        public int MaxEngagedThreads
        {
            get
            {
                return maxEngagedThreads;
            }

            set
            {
                // Accepts 1 to 99.
                if (value <= 0 || value >= 100)
                {
                    throw new ArgumentOutOfRangeException("Max Threads");
                }

                if (value != this.maxEngagedThreads)
                {
                    Interlocked.Exchange(ref this.maxEngagedThreads, value);

                    // A higher limit engages waiting items at once. A lower limit does not stop
                    // items already engaged.
                    Process(false);
                }
            }
        }

        /// <summary>
        /// Gets the number of engaged work items.
        /// </summary>
        public int EngagedCount
        {
            get
            {
                // Read without the lock, so the value may already be out of date.
                return engagedThreadCount;
            }
        }

        #endregion        
    }
}
