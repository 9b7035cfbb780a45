/*
 * Exposes a group of tasks as an array.
 */
using System.Security.Permissions;

namespace Syromex.UpgradeWrap.Tasks
{
    /// <summary>
    /// 多任务接口定义。
    /// </summary>
    public interface IMultiAsyncTask
    {
        IAsyncTask[] Tasks { get; }
    }
}
