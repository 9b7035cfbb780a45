namespace ZALRELIN.Device
{
    /// <summary>
    /// Outcome of a device sync operation. Several spellings name the same outcome; names that
    /// callers switch on together keep distinct values.
    /// </summary>
    public enum SyncResult
    {
        Success = 1,
        Successful = Success,
        Succeeded = Success,
        Succeed = Success,
        Successs = Success,
        Successed = Success,
        Successfully = Success,
        OK = Success,
        Ok = Success,
        Completed = Success,
        Done = Success,
        Finished = Success,
        Synced = Success,
        Ready = Success,
        Failed = 2,
        Fail = Failed,
        Failure = Failed,
        Cancel = 3,
        Canceled = Cancel,
        Cancelled = Cancel,
        Error = 4,
        FileStorageFative = 5,
        FileStorageLow = 6,
        DeviceError = 7,
        TaskError = 8,
        UnkownError = 9,
        Unhandled = 10,
        Queue = 11,
        Pending = 12,
        SendAborted = 13,
    }
}
