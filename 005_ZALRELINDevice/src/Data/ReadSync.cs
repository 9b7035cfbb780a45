using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Base of things loaded from the phone in the background: Load runs OnLoad on a task, keeps
    /// SyncState and counts finished loads in SyncVersion.
    /// </summary>
    public abstract class ReadSync : IMobileReadSync
    {
        private readonly object syncRoot = new object();
        private SyncState syncState;
        private int syncVersion;

        public SyncState SyncState
        {
            get { return syncState; }
        }

        /// <summary>Grows by one with every successful load.</summary>
        public int SyncVersion
        {
            get { return syncVersion; }
        }

        protected object SyncRoot
        {
            get { return syncRoot; }
        }

        public IAsyncTask Load()
        {
            return Load(null, null);
        }

        public IAsyncTask Load(SyncCompletedHandler completed, object userState)
        {
            AsyncTask task = new AsyncTask(new AsyncTaskWorkCallback(LoadWork), null, completed, userState);
            task.Start();
            return task;
        }

        private bool LoadWork(AsyncTask task, object userState)
        {
            lock (syncRoot)
            {
                syncState = SyncState.Loading;
                bool result = false;
                try
                {
                    result = OnLoad(task, userState);
                }
                finally
                {
                    if (result)
                    {
                        syncVersion++;
                        syncState = SyncState.Loaded;
                    }
                    else
                    {
                        syncState = SyncState.NoLoad;
                    }
                }
                return result;
            }
        }

        /// <summary>Reads the data from the phone; false when it could not be read.</summary>
        protected abstract bool OnLoad(AsyncTask task, object userState);
    }
}
