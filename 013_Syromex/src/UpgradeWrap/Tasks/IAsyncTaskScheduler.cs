using System.Security.Permissions;

namespace Syromex.UpgradeWrap.Tasks
{
    /// <summary>
    /// 异步任务调度接口
    /// </summary>
    public interface IAsyncTaskScheduler
    {
        /// <summary>
        /// 为一个未开始的任务执行调度
        /// </summary>
        /// <param name="task"></param>
        /// <returns>false表示无法成功调度</returns>
        bool StartSchedule(AsyncTask task);

        /// <summary>
        /// 表示任务完成后将会通知调度器
        /// </summary>
        void OnTaskCompleted(AsyncTask task);

    }
}
