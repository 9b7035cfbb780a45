using System;

namespace ZALRELIN.Device
{
    /// <summary>How much a manager reads on Load.</summary>
    public enum SyncLoadKind
    {
        Default = 0,
        All = 1
    }

    /// <summary>Something read from the phone in the background.</summary>
    public interface IMobileReadSync
    {
        SyncState SyncState { get; }

        IAsyncTask Load(SyncCompletedHandler completed, object userState);
    }

    /// <summary>Something written back to the phone as a whole.</summary>
    public interface IMobileWriteSync
    {
        IAsyncTask Save(SyncCompletedHandler completed, object userState);
    }

    /// <summary>A list whose changed items are written in one go.</summary>
    public interface IMobileListSync
    {
        IAsyncTask Save(SyncCompletedHandler completed, SyncItemCompletedHandler itemCompleted, object userState);
    }

    /// <summary>One item written to the phone.</summary>
    public interface IMobileItemSync
    {
        IAsyncTask Save(SyncItemCompletedHandler completed, object userState);
    }

    /// <summary>A store that can be emptied before a full restore.</summary>
    public interface IMobilePrepareSaveSync
    {
        IAsyncTask ClearAll(SyncCompletedHandler completed, object userState);
    }

    /// <summary>A manager of one kind of phone data.</summary>
    public interface IMobileResManager : IMobilePrepareSaveSync
    {
        IAsyncTask Load(SyncCompletedHandler completed, object userState);
    }

    /// <summary>
    /// Saves of items made between BeginTransaction and Commit are held and written together by
    /// Commit.
    /// </summary>
    public interface IMobileTransaction
    {
        /// <summary>False when a transaction is already open.</summary>
        bool BeginTransaction();

        IAsyncTask Commit(SyncCompletedHandler completed, object userState);

        /// <summary>How many saves a caller should buffer before committing; -1 for no limit.</summary>
        int BatchCount { get; }
    }

    public static class IMobileTransactionHelper
    {
        public static IAsyncTask Commit(this IMobileTransaction transaction)
        {
            return transaction.Commit(null, null);
        }

        public static IAsyncTask Commit(this IMobileTransaction transaction, SyncCompletedHandler completed)
        {
            return transaction.Commit(completed, null);
        }

        public static IAsyncTask Commit(IMobileTransaction transaction, SyncCompletedHandler completed, object userState)
        {
            return transaction.Commit(completed, userState);
        }
    }

    public static class IMobileReadSyncHelper
    {
        public static IAsyncTask Load(this IMobileReadSync source)
        {
            return source.Load(null, null);
        }

        public static IAsyncTask Load(this IMobileReadSync source, SyncCompletedHandler completed)
        {
            return source.Load(completed, null);
        }

        /// <summary>Every kind of load reads the whole source.</summary>
        public static IAsyncTask Load(IMobileReadSync source, SyncLoadKind kind)
        {
            return source.Load(null, null);
        }
    }

    public static class IMobileWriteSyncHelper
    {
        public static IAsyncTask Save(this IMobileWriteSync target)
        {
            return target.Save(null, null);
        }

        public static IAsyncTask Save(this IMobileWriteSync target, SyncCompletedHandler completed)
        {
            return target.Save(completed, null);
        }
    }
}
