/*
 * Holds device items in a locked list and attaches each added item to the list, so the item can
 * read the list's transaction and remove itself later. Load and Save run as async tasks. Load
 * replaces the whole contents with what OnLoad returns. Save walks a snapshot and saves each
 * modified item in turn, waiting for each one. An item saved as deleted, or dropped while new,
 * calls OnItemRemoved, which takes it out under the same lock. Enumeration works on a copy, so
 * items can change or leave the list while a caller iterates.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ZALRELIN.Device
{
    /// <summary>
    /// A list of device items. Load fills it from the phone (OnLoad); items saved as deleted leave
    /// it; Save writes every changed item. SyncVersion counts loads and saves, so a page can tell
    /// that the list holds newer data than it shows. Saves of its
    /// items go through the transaction it was given, when that is open.
    /// </summary>
    public class DataItemList<T> : IList<T>, ICollection, IDataItemListInternal, IMobileReadSync, IMobileListSync
        where T : class, IDataItem
    {
        private readonly List<T> items = new List<T>();
        /// <summary>
        /// Null when the parameterless constructor is used; an item's save reads it through
        /// Transaction and enlists there instead of writing when it is set.
        /// </summary>
        private readonly MobileTransaction transaction;
        private SyncState syncState;
        /// <summary>
        /// Incremented after each successful load and after every save run, including a run in
        /// which some items failed.
        /// </summary>
        private int syncVersion;

        public DataItemList()
            : this(null)
        {
        }

        public DataItemList(MobileTransaction transaction)
        {
            this.transaction = transaction;
        }

        public object SyncRoot
        {
            // The lock is the inner List's own SyncRoot, so outside code that locks SyncRoot and
            // this class's members exclude each other.
            get { return ((ICollection)items).SyncRoot; }
        }

        // The program locks a device list through ICollection.SyncRoot.
        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        void ICollection.CopyTo(Array array, int index)
        {
            lock (SyncRoot)
                ((ICollection)items).CopyTo(array, index);
        }

        public SyncState SyncState
        {
            get { return syncState; }
        }

        public int SyncVersion
        {
            get { return syncVersion; }
        }

        public MobileTransaction Transaction
        {
            get { return transaction; }
        }

        public int Count
        {
            get { lock (SyncRoot) return items.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public T this[int index]
        {
            get { lock (SyncRoot) return items[index]; }
            set
            {
                lock (SyncRoot)
                {
                    // The replaced item is detached first, so it no longer reports removals to
                    // this list.
                    items[index].Detach();
                    items[index] = value;
                    value.Attach(this);
                }
            }
        }

        public void Add(T item)
        {
            lock (SyncRoot)
            {
                items.Add(item);
                item.Attach(this);
            }
        }

        public void Insert(int index, T item)
        {
            lock (SyncRoot)
            {
                items.Insert(index, item);
                item.Attach(this);
            }
        }

        public bool Remove(T item)
        {
            lock (SyncRoot)
            {
                // Detach runs only when the item was really found; an item that is not in the list
                // keeps its owner.
                if (!items.Remove(item))
                    return false;
                item.Detach();
                return true;
            }
        }

        public void RemoveAt(int index)
        {
            lock (SyncRoot)
            {
                T item = items[index];
                items.RemoveAt(index);
                item.Detach();
            }
        }

        public void Clear()
        {
            lock (SyncRoot)
            {
                foreach (T item in items)
                    item.Detach();
                items.Clear();
            }
        }

        public bool Contains(T item)
        {
            lock (SyncRoot) return items.Contains(item);
        }

        public int IndexOf(T item)
        {
            lock (SyncRoot) return items.IndexOf(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            lock (SyncRoot) items.CopyTo(array, arrayIndex);
        }

        public T Find(Predicate<T> match)
        {
            lock (SyncRoot) return items.Find(match);
        }

        public T[] ToArray()
        {
            lock (SyncRoot) return items.ToArray();
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Enumerates a ToArray snapshot taken under the lock. A foreach sees the contents as
            // they were at the start and is not broken when items are added, removed or remove
            // themselves during the loop.
            return ((IEnumerable<T>)ToArray()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        void IDataItemListInternal.OnItemRemoved(IDataItem item)
        {
            // Items of another type are ignored. The item has already cleared its own owner before
            // calling, so no Detach is needed here.
            T t = item as T;
            if (t != null)
            {
                lock (SyncRoot) items.Remove(t);
            }
        }

        public IAsyncTask Load(SyncCompletedHandler completed, object userState)
        {
            AsyncTask task = new AsyncTask(new AsyncTaskWorkCallback(LoadWork), null, completed, userState);
            task.Start();
            return task;
        }

        private bool LoadWork(AsyncTask task, object state)
        {
            // Loading is set before the read. The finally block sets Loaded on success, or NoLoad
            // when OnLoad returned null or threw, so a failed load never stays Loading.
            syncState = SyncState.Loading;
            bool result = false;
            try
            {
                IList<T> loaded = OnLoad(task, state);
                // A null result leaves the old items and SyncVersion untouched.
                if (loaded != null)
                {
                    lock (SyncRoot)
                    {
                        // The old items are detached before the clear so copies held elsewhere
                        // stop pointing at this list. The swap happens under one lock, so readers
                        // never see a half-filled list.
                        foreach (T item in items)
                            item.Detach();
                        items.Clear();
                        foreach (T item in loaded)
                        {
                            items.Add(item);
                            item.Attach(this);
                        }
                        syncVersion++;
                    }
                    result = true;
                }
            }
            finally
            {
                syncState = result ? SyncState.Loaded : SyncState.NoLoad;
            }
            return result;
        }

        /// <summary>Reads the items from the phone; null when they could not be read.</summary>
        protected virtual IList<T> OnLoad(AsyncTask task, object userState)
        {
            // The default returns a snapshot of the current items, so a plain list reloads what it
            // already holds, attaches it again and still bumps SyncVersion.
            return ToArray();
        }

        /// <summary>Saves every changed item, reporting each one; true when all were written.</summary>
        public IAsyncTask Save(SyncCompletedHandler completed, SyncItemCompletedHandler itemCompleted, object userState)
        {
            AsyncTask task = new AsyncTask(new AsyncTaskWorkCallback(SaveWork), itemCompleted, completed, userState);
            task.Start();
            return task;
        }

        private bool SaveWork(AsyncTask task, object state)
        {
            // The per-item handler arrives through the task's state, passed as the second
            // AsyncTask constructor argument in Save.
            SyncItemCompletedHandler itemCompleted = (SyncItemCompletedHandler)state;
            bool result = true;
            // Iterates a snapshot because an item whose delete is accepted removes itself from
            // items during the loop.
            foreach (T item in ToArray())
            {
                if (!item.Modified)
                    continue;
                // A modified item that does not implement IMobileItemSync is skipped and does not
                // count as a failure.
                IMobileItemSync sync = item as IMobileItemSync;
                if (sync == null)
                    continue;
                // Each item's save is waited on before the next one starts. A failure makes the
                // result false, but the remaining items are still saved.
                if (!sync.Save(itemCompleted, null).WaitDone())
                    result = false;
            }
            syncVersion++;
            return result;
        }
    }
}
