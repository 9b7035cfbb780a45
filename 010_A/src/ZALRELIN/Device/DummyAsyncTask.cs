namespace ZALRELIN.Device
{
    /// <summary>
    /// A task that has already ended, with success or failure, for calls that have nothing to do.
    /// </summary>
    public class DummyAsyncTask : AsyncTask
    {
        public DummyAsyncTask(bool success, object userState)
            : base(string.Empty, (AsyncWorkCallBack)null, userState, null, null)
        {
            AutoStart = false;
            Success = success;
            SetResult(new AsyncTaskResult(success, success ? ResultCode.Success : ResultCode.Error, 0, string.Empty, null, null));
        }
    }
}
