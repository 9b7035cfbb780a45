/*
 * Keeps the task list behind one ReaderWriterLock and keeps each task's host link and the owning
 * manager's list events in step with changes to the list. Add and Insert host the item under the
 * writer lock and raise TaskAdded after releasing it. Remove and RemoveAt unhost the item and
 * raise TaskRemoved in the same order, while Clear raises each removal with the lock still held. A
 * thread that holds the writer lock may take it again or take the reader lock, so RemoveById and
 * TaskManager can wrap calls that lock again. The public Begin/End pairs let callers group several
 * operations under one lock and must be paired in try/finally.
 */
using System;
using System.Collections;
using System.Threading;

namespace ZALRELIN.TaskManagement
{
    public class TaskCollection : IList
    {
        /// <summary>
        /// The owning manager. It is handed to each added task through HostIt and is used to raise
        /// list events; when it is null, adds and removals raise no events.
        /// </summary>
        private TaskManager taskManager;
        private ArrayList items = new ArrayList();

        /// <summary>
        /// One lock for all access to the list. The thread holding the writer lock can nest further
        /// writer or reader acquisitions without blocking.
        /// </summary>
        private ReaderWriterLock locker = new ReaderWriterLock();

        public TaskCollection(TaskManager taskManager)
        {
            this.taskManager = taskManager;
        }

        #region ReaderWriterLock Proxy

        /// <summary>
        /// Paired with EndRead. Callers outside this class use it to hold the lock across several
        /// calls.
        /// </summary>
        public void BeginRead()
        {
            // A timeout of -1 waits with no time limit.
            locker.AcquireReaderLock(-1);
        }

        public void EndRead()
        {
            locker.ReleaseReaderLock();
        }

        public void BeginWrite()
        {
            locker.AcquireWriterLock(-1);
        }

        public void EndWrite()
        {
            locker.ReleaseWriterLock();
        }

        #endregion

        #region  LINQ

        /// <summary>
        /// Runs the action on each task in list order under the reader lock. The action must not
        /// add or remove tasks, because the list is being enumerated directly.
        /// </summary>
        public void Foreach(Action<TaskItem> action)
        {
            BeginRead();
            try
            {
                foreach (TaskItem item in items)
                {
                    action(item);
                }
            }
            finally
            {
                EndRead();
            }
        }

        public void Foreach(Predicate<TaskItem> condition, Action<TaskItem> action)
        {
            BeginRead();
            try
            {
                foreach (TaskItem item in items)
                {
                    if (condition(item))
                    {
                        action(item);
                    }
                }
            }
            finally
            {
                EndRead();
            }
        }

        /// <summary>
        /// Reuses Find, so the scan stops at the first match.
        /// </summary>
        public bool Exists(Predicate<TaskItem> condition)
        {
            return Find(condition) != null;
        }

        /// <summary>
        /// Returns the first matching task in list order, or null when nothing matches or the list
        /// is empty. The finally releases the reader lock on the early return as well.
        /// </summary>
        public TaskItem Find(Predicate<TaskItem> condition)
        {
            BeginRead();
            try
            {
                foreach (TaskItem item in items)
                {
                    if (condition(item))
                    {
                        return item;
                    }
                }
                return null;
            }
            finally
            {
                EndRead();
            }
        }

        /// <summary>
        /// Same scan as Find, but returns a flag instead of the task.
        /// </summary>
        public bool Contains(Predicate<TaskItem> condition)
        {
            BeginRead();
            try
            {
                foreach (TaskItem item in items)
                {
                    if (condition(item))
                    {
                        return true;
                    }
                }
                return false;
            }
            finally
            {
                EndRead();
            }
        }

        #endregion

        /// <summary>
        /// The is-test also accepts subclasses of TaskType, so derived tasks are counted too.
        /// </summary>
        public int CountThat<TaskType>() where TaskType : TaskItem
        {
            return CountThat(delegate(TaskItem item)
            {
                return item is TaskType;
            });
        }

        /// <summary>
        /// Scans a ToArray snapshot taken under the reader lock, so the count reflects the list at
        /// that moment. An empty list gives 0.
        /// </summary>
        public int CountThat(Predicate<TaskItem> condition)
        {
            int count = 0;
            BeginRead();
            try
            {
                foreach (TaskItem item in items.ToArray())
                {
                    if (condition(item))
                    {
                        count++;
                    }
                }
            }
            finally
            {
                EndRead();
            }
            return count;
        }

        /// <summary>
        /// Counts only tasks whose IsWorking is true and that also pass condition. Because
        /// &amp;&amp; short-circuits, condition is never called for tasks that are not working.
        /// </summary>
        public int ActiveTaskCountThat(Predicate<TaskItem> condition)
        {
             return CountThat(delegate(TaskItem item)
                {
                    return item.IsWorking && condition(item);
                });

        }

        public int ActiveTaskCountThat<TaskType>() where TaskType : TaskItem
         {
            return ActiveTaskCountThat(delegate(TaskItem item)
               {
                   return item is TaskType;
               });
        }

        /// <summary>
        /// Adds the items one at a time, so each one takes and releases the writer lock and raises
        /// its own TaskAdded. If a later add fails, the earlier items stay in the list.
        /// </summary>
        public void AddRange(TaskItem[] values)
        {
            foreach (TaskItem value in values)
                Add(value);
        }


        /// <summary>
        /// Appends and hosts the item under the writer lock. The event is raised after EndWrite, so
        /// handlers do not run under this call's lock unless the caller already holds it. The event
        /// carries the index from ArrayList.Add, which is the old Count: with 3 tasks in the list,
        /// the new task gets index 3.
        /// </summary>
        public int Add(TaskItem value)
        {
            int index = -1;
            BeginWrite();
            try
            {
                index = items.Add(value);
                value.HostIt(taskManager);
            }
            finally
            {
                EndWrite();               
            }

            if (taskManager != null)
            {
                taskManager.InvokeTaskAdded(new TaskListEventArgs(value, TaskListChangeType.Add, index));
            }
            return index;
        }

        /// <summary>
        /// Reads the list without taking the lock, unlike the predicate overload.
        /// </summary>
        public bool Contains(TaskItem value)
        {
            return items.Contains(value);
        }

        /// <summary>
        /// Remove calls this while it holds the writer lock. Returns -1 when the task is absent.
        /// </summary>
        public int IndexOf(TaskItem value)
        {
            return items.IndexOf(value);
        }

        /// <summary>
        /// Linear search by Id. With duplicate Ids the first index wins; returns -1 when none
        /// matches.
        /// </summary>
        public int IndexOfId(int id)
        {
            BeginRead();
            try
            {
                for (int i = 0; i < items.Count; i++)
                {
                    if (((TaskItem)items[i]).Id == id)
                    {
                        return i;
                    }
                }
                return -1;

            }
            finally
            {
                EndRead();
            }
            
        }

        /// <summary>
        /// Holds the writer lock across the lookup and the removal, so no other thread can shift
        /// indices between them. IndexOfId and RemoveAt take the lock again as nested acquisitions,
        /// and RemoveAt raises its event before this outer lock is released. Returns the removed
        /// index, or -1.
        /// </summary>
        public int RemoveById(int id)
        {
            BeginWrite();
            try
            {
                int index = IndexOfId(id);
                if (index >= 0)
                {
                    RemoveAt(index);
                }
                return index;
            }
            finally
            {
                EndWrite();
            }
        }

        /// <summary>
        /// Like Add, but at a given position. The index must be in 0..Count, otherwise
        /// ArrayList.Insert throws before the item is hosted.
        /// </summary>
        public void Insert(int index, TaskItem value)
        {
            BeginWrite();
            try
            {
                items.Insert(index, value);
                value.HostIt(taskManager);
            }
            finally
            {
                EndWrite();
            }

            if (taskManager != null)
            {
                taskManager.InvokeTaskAdded(new TaskListEventArgs(value, TaskListChangeType.Add,index));
            }
        }

        /// <summary>
        /// Moves one task without changing its hosting and without raising events. Removal shifts
        /// later items down, so a forward move lowers the target by one. Example: in [A,B,C,D],
        /// Move(1,3) removes B to give [A,C,D], then inserts at 2 to give [A,C,B,D].
        /// </summary>
        public void Move(int fromIndex, int toIndex)
        {
            if (fromIndex == toIndex)
            {
                return;
            }

            BeginWrite();
            try
            {
                TaskItem item = (TaskItem)items[fromIndex];
                items.RemoveAt(fromIndex);

                if (fromIndex < toIndex)
                {
                    toIndex--;
                }
                items.Insert(toIndex, item);
            }
            finally
            {
                EndWrite();
            }
        }

        /// <summary>
        /// Shared removal step; callers must already hold the writer lock. A null item or a
        /// negative index does nothing. With notify set, TaskRemoved is raised at once, still
        /// inside the caller's lock.
        /// </summary>
        private void RemoveIt(TaskItem item, int index, bool notify)
        {
            if (item != null && index >= 0)
            {
                TaskManager mymanager = this.taskManager;
                items.RemoveAt(index);
                item.UnHostIt();

                if (notify && mymanager != null)
                {
                    mymanager.InvokeTaskRemoved(new TaskListEventArgs(item, TaskListChangeType.Remove, index));
                }
            }
        }

        /// <summary>
        /// Looks up and removes the task under one writer lock, then raises TaskRemoved after the
        /// lock is released. When the value is absent the list is unchanged, but the event still
        /// fires with Index -1.
        /// </summary>
        public void Remove(TaskItem value)
        {
            TaskManager mymanager = this.taskManager;
            int index =-1;
            BeginWrite();
            try
            {
                index =  IndexOf(value);
                RemoveIt(value, index, false);
            }
            finally
            {
                EndWrite();
            }

            if (mymanager != null)
            {
                mymanager.InvokeTaskRemoved(new TaskListEventArgs(value, TaskListChangeType.Remove, index));
            }
        }

        /// <summary>
        /// remove all tasks
        /// </summary>
        public void Clear()
        {
            // Walks from the end, so each removal does not shift the indices still to be visited.
            BeginWrite();
            try
            {
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    TaskItem item = (TaskItem)items[i];
                    RemoveIt(item, i, true);
                }
            }
            finally
            {
                EndWrite();
            }
        }

        /// <summary>
        /// A bad index makes the cast line throw before anything changes. Otherwise the task is
        /// removed and unhosted, and TaskRemoved is raised after the lock is released.
        /// </summary>
        public void RemoveAt(int index)
        {
            TaskItem item = null;
            BeginWrite();
            try
            {
                item = (TaskItem)items[index];
                RemoveIt(item, index, false);
            }
            finally
            {
                EndWrite();
            }

            if (taskManager != null)
            {
                taskManager.InvokeTaskRemoved(new TaskListEventArgs(item, TaskListChangeType.Remove,index));
            }
        }

        /// <summary>
        /// Reads and replaces without the lock. The setter does not host the new task, unhost the
        /// old one or raise any event.
        /// </summary>
        public TaskItem this[int index]
        {
            get
            {
                return (TaskItem)items[index];
            }
            set
            {
                items[index] = value;
            }
        }

        #region Proxy Interface

        /// <summary>
        /// The value is cast to TaskItem, so a value of any other type throws InvalidCastException.
        /// </summary>
        int IList.Add(object value)
        {
            return this.Add((TaskItem)value);
        }

        bool IList.Contains(object value)
        {
            return items.Contains(value);
        }

        int IList.IndexOf(object value)
        {
            return items.IndexOf(value);
        }

        void IList.Insert(int index, object value)
        {
            this.Insert(index, (TaskItem)value);
        }

        bool IList.IsFixedSize
        {
            get
            {
                return false;
            }
        }

        bool IList.IsReadOnly
        {
            get
            {
                return false;
            }
        }

        void IList.Remove(object value)
        {
            this.Remove((TaskItem)value);
        }

        object IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                this[index] = (TaskItem)value;
            }
        }

        #endregion

        #region Collection's Method

        /// <summary>
        /// Copies the current items into array, starting at index, under the reader lock.
        /// </summary>
        public void CopyTo(Array array, int index)
        {
            BeginRead();
            try
            {
                items.CopyTo(array, index);
            }
            finally
            {
                EndRead();
            }

        }
        /// <summary>
        /// Returns a snapshot array, so callers can iterate over it after the lock is released.
        /// </summary>
        public TaskItem[] CopyTo()
        {
            BeginRead();
            try
            {
                TaskItem[] ret = new TaskItem[items.Count];
                items.CopyTo(ret);
                return ret;
            }
            finally
            {
                EndRead();
            } 
        }

        public int Count
        {
            get
            {
                BeginRead();
                try
                {
                    return items.Count;
                }
                finally
                {
                    EndRead();
                }
            }
        }

        bool ICollection.IsSynchronized
        {
            get
            {
                return items.IsSynchronized;
            }
        }

        public object SyncRoot
        {
            get
            {
                return items.SyncRoot;
            }
        }

        /// <summary>
        /// The lock covers only the creation of the enumerator; the enumeration itself runs
        /// unlocked. Callers such as TaskManager therefore hold BeginRead around their foreach.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            BeginRead();
            try
            {
                return items.GetEnumerator();
            }
            finally
            {
                EndRead();
            } 
        }
        #endregion
    }
}
