using System;
using System.Collections.Generic;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Holds the saves of items made while it is open and writes them, each once, on Commit.
    /// Managers that write their store as a whole override OnCommit to write it once per batch.
    /// </summary>
    public class MobileTransaction : IMobileTransaction
    {
        private readonly object syncRoot = new object();
        private readonly List<DataItemBase> pending = new List<DataItemBase>();
        private readonly List<IAsyncTask> held = new List<IAsyncTask>();
        private readonly int batchCount;
        private bool open;

        public MobileTransaction()
            : this(-1)
        {
        }

        public MobileTransaction(int batchCount)
        {
            this.batchCount = batchCount;
        }

        public int BatchCount
        {
            get { return batchCount; }
        }

        public bool IsOpen
        {
            get { lock (syncRoot) return open; }
        }

        /// <summary>The number of saves waiting for Commit.</summary>
        public int PendingCount
        {
            get { lock (syncRoot) return pending.Count; }
        }

        public bool BeginTransaction()
        {
            lock (syncRoot)
            {
                if (open)
                    return false;
                open = true;
                return true;
            }
        }

        /// <summary>Buffers the save of an item; false when no transaction is open.</summary>
        internal bool Enlist(DataItemBase item)
        {
            lock (syncRoot)
            {
                if (!open)
                    return false;
                if (!pending.Contains(item))
                    pending.Add(item);
                return true;
            }
        }

        /// <summary>
        /// Holds a task begun while the transaction is open (an upload), which Commit waits for before it writes, so
        /// the task has reported by the commit's end; false when no transaction is open.
        /// </summary>
        public bool Hold(IAsyncTask work)
        {
            lock (syncRoot)
            {
                if (!open)
                    return false;
                held.Add(work);
                return true;
            }
        }

        public IAsyncTask Commit(SyncCompletedHandler completed, object userState)
        {
            AsyncTask task = new AsyncTask(new AsyncTaskWorkCallback(CommitWork), null, completed, userState);
            task.Start();
            return task;
        }

        private bool CommitWork(AsyncTask task, object state)
        {
            IAsyncTask[] works;
            lock (syncRoot)
            {
                works = held.ToArray();
                held.Clear();
            }
            foreach (IAsyncTask work in works)
                work.WaitDone();
            DataItemBase[] items;
            lock (syncRoot)
            {
                items = pending.ToArray();
                pending.Clear();
                open = false;
            }
            return OnCommit(items);
        }

        /// <summary>Writes the buffered items; by default each one on its own.</summary>
        protected virtual bool OnCommit(IList<DataItemBase> items)
        {
            bool result = true;
            foreach (DataItemBase item in items)
            {
                if (!item.SaveNow())
                    result = false;
            }
            return result;
        }
    }
}
