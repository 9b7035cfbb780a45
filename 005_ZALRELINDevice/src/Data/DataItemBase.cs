using System;
using System.Threading;

namespace ZALRELIN.Device
{
    /// <summary>
    /// An item of a device list over a DataRecord. Edits change the current record; the values last
    /// read from or saved to the phone are kept until AcceptChanges, so RejectChanges can restore
    /// them. Save writes the change (through OnSave) or, inside an open transaction of the item's
    /// list, leaves it to the transaction's Commit.
    /// </summary>
    public abstract class DataItemBase : IDataItem, IMobileItemSync
    {
        private readonly object syncRoot = new object();
        private DataRecord record;
        private DataRecord original;
        private DataRecord editBackup;
        private DataItemState itemState;
        private IDataItemListInternal owner;

        /// <summary>A new item, not yet on the phone.</summary>
        protected DataItemBase(DataRecord record)
            : this(record, DataItemState.New)
        {
        }

        /// <summary>An item in the given state; items read from the phone are Normal.</summary>
        protected DataItemBase(DataRecord record, DataItemState state)
        {
            this.record = record;
            this.itemState = state;
        }

        public DataItemState ItemState
        {
            get { return itemState; }
        }

        public object Record
        {
            get { return record; }
        }

        public object OriginalRecord
        {
            get { return original ?? record; }
        }

        /// <summary>The current values, for the fields of the subclass.</summary>
        protected DataRecord CurrentRecord
        {
            get { return record; }
        }

        public bool Modified
        {
            get { return itemState == DataItemState.New || itemState == DataItemState.Modified || itemState == DataItemState.Deleted; }
        }

        public bool IsEditing
        {
            get { return editBackup != null; }
        }

        public IDataItemListInternal Owner
        {
            get { return owner; }
        }

        public void Attach(IDataItemListInternal owner)
        {
            this.owner = owner;
        }

        public void Detach()
        {
            owner = null;
        }

        public void BeginEdit()
        {
            lock (syncRoot)
            {
                if (editBackup == null)
                    editBackup = record.Clone();
            }
        }

        public void EndEdit()
        {
            lock (syncRoot)
            {
                if (editBackup == null)
                    return;
                if (itemState == DataItemState.Normal)
                {
                    original = editBackup;
                    itemState = DataItemState.Modified;
                }
                editBackup = null;
            }
        }

        public void CancelEdit()
        {
            lock (syncRoot)
            {
                if (editBackup == null)
                    return;
                record = editBackup;
                editBackup = null;
            }
        }

        /// <summary>Marks the item changed; RejectChanges then goes back to the values it has now.</summary>
        public void SetModified()
        {
            lock (syncRoot)
            {
                if (itemState == DataItemState.Normal)
                {
                    original = record.Clone();
                    itemState = DataItemState.Modified;
                }
            }
        }

        /// <summary>
        /// Marks the item for removal by the next save; a new item never reached the phone, so it
        /// leaves its list at once.
        /// </summary>
        public void Delete()
        {
            IDataItemListInternal removedFrom = null;
            lock (syncRoot)
            {
                CancelEdit();
                if (itemState == DataItemState.New)
                {
                    itemState = DataItemState.Reference;
                    removedFrom = owner;
                    owner = null;
                }
                else if (itemState != DataItemState.Reference)
                {
                    if (original == null)
                        original = record.Clone();
                    itemState = DataItemState.Deleted;
                }
            }
            if (removedFrom != null)
                removedFrom.OnItemRemoved(this);
        }

        /// <summary>Takes the current values as those on the phone; a deleted item leaves its list, Normal again.</summary>
        public void AcceptChanges()
        {
            IDataItemListInternal removedFrom = null;
            lock (syncRoot)
            {
                editBackup = null;
                original = null;
                if (itemState == DataItemState.Deleted)
                {
                    itemState = DataItemState.Normal;
                    removedFrom = owner;
                    owner = null;
                }
                else if (itemState != DataItemState.Reference)
                {
                    itemState = DataItemState.Normal;
                }
            }
            if (removedFrom != null)
                removedFrom.OnItemRemoved(this);
        }

        /// <summary>Goes back to the values on the phone; a new item leaves its list.</summary>
        public void RejectChanges()
        {
            IDataItemListInternal removedFrom = null;
            lock (syncRoot)
            {
                if (editBackup != null)
                {
                    record = editBackup;
                    editBackup = null;
                }
                if (itemState == DataItemState.New)
                {
                    itemState = DataItemState.Reference;
                    removedFrom = owner;
                    owner = null;
                }
                else if (itemState == DataItemState.Modified || itemState == DataItemState.Deleted)
                {
                    if (original != null)
                        record = original;
                    original = null;
                    itemState = DataItemState.Normal;
                }
            }
            if (removedFrom != null)
                removedFrom.OnItemRemoved(this);
        }

        public IAsyncTask Save(SyncItemCompletedHandler completed, object userState)
        {
            AsyncTask task = new AsyncTask(new AsyncTaskWorkCallback(SaveWork), null, ItemCompleted(completed), userState);
            task.Start();
            return task;
        }

        private bool SaveWork(AsyncTask task, object state)
        {
            MobileTransaction transaction = owner != null ? owner.Transaction : null;
            if (transaction != null && transaction.Enlist(this))
                return true;
            return SaveNow();
        }

        /// <summary>Writes the pending change to the phone now and accepts it when written.</summary>
        internal bool SaveNow()
        {
            DataItemState state = itemState;
            if (state == DataItemState.Normal || state == DataItemState.Reference)
                return true;
            if (!OnSave(state))
                return false;
            AcceptChanges();
            return true;
        }

        /// <summary>
        /// Writes the item to the phone: adds it (New), updates it (Modified) or removes it
        /// (Deleted). False when the phone refused.
        /// </summary>
        protected abstract bool OnSave(DataItemState state);

        /// <summary>
        /// The completion comes on the thread that called Save: a window's thread gets it posted (009's pages go
        /// on with their work there), a task's thread gets it from the save's work.
        /// </summary>
        private SyncCompletedHandler ItemCompleted(SyncItemCompletedHandler completed)
        {
            if (completed == null)
                return null;
            SynchronizationContext caller = SynchronizationContext.Current;
            return delegate (object sender, SyncCompletedEventArgs e)
            {
                SyncItemCompletedEventArgs args = new SyncItemCompletedEventArgs(this, e.UserState, e.Result, e.ErrorCode, e.ErrorText);
                if (caller == null)
                    completed(this, args);
                else
                    caller.Post(delegate { completed(this, args); }, null);
            };
        }
    }
}
