/*
 * Delegate for a task body returning bool, plus three wait modes.
 */
namespace Syromex.UpgradeWrap.Tasks
{
    /// <summary>
    /// 异步任务执行体基类接口
    /// </summary>
    public delegate bool AsyncTaskWorkCallback(AsyncTask sender, object userState);

    public enum ExecuteWait
    {
        NoWait,
        WaitUntilIdle,
        WaitUntilTerminated
    }
}
