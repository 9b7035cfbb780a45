namespace ZALRELIN.Device
{
    /// <summary>
    /// Load state of a manager or list. Callers use several spellings for "loaded"; they share one
    /// value.
    /// </summary>
    public enum SyncState
    {
        NoLoad = 0,
        Unload = NoLoad,
        NoSync = NoLoad,

        Loading = 1,
        Synchronizing = Loading,
        Syncing = Loading,
        Busy = Loading,

        Loaded = 2,
        Completed = Loaded,
        Synced = Loaded,
        Done = Loaded,
        Success = Loaded,
        Ok = Loaded,
        LoadFinished = Loaded,
        Succeed = Loaded,
        Synchronized = Loaded,
        Succeeded = Loaded,
        Successful = Loaded,
        Full = Loaded
    }
}
