namespace ZALRELIN.Device
{
    /// <summary>
    /// How a task ended.
    /// </summary>
    public enum TaskCompletedStatus
    {
        None = 0,
        Success = 1,
        Ok = Success,
        Succeed = Success,
        Successful = Success,
        Completed = Success,
        Finished = Success,
        Normal = Success,
        Failed = 2,
        Fail = Failed,
        Cancel = 3,
        Canceled = Cancel,
        Cancelled = Cancel,
        Error = 4,
        Busy = 5,
        NoData = 6,
        NeedShowError = 7,
    }
}
