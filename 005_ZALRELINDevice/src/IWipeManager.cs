
namespace ZALRELIN.Device
{
    /// <summary>
    /// A wipe request joins the queue when IsBusy is false. The category enums are bit flags with
    /// power-of-two values, so they combine with |. For example, App | Photo = 2 | 8 = 10.
    /// </summary>
    public interface IWipeManager
    {
        /// <summary>
        /// 执行一次全清除。返回IsBusy为false则加入清除队列。
        /// </summary>
        /// <param name="level">清除级别</param>
        /// <param name="category">清除类别</param>
        /// <param name="callback">清除完成的事件通知</param>
        /// <param name="stepChanged">清除步骤改变后的通知</param>
        /// <param name="state">传递用户工作的自定义对象</param>
        IAsyncTask FullWipe(WipeLevel level, WipeCategory category, SyncCompletedHandler callback,WipeStepChangedEventHandler stepChanged, object state);

        /// <summary>
        /// 执行一次部分清除。返回IsBusy为false则加入清除队列。
        /// </summary>
        /// <param name="level">清除级别</param>
        /// <param name="somecategory">清除类别</param>
        /// <param name="callback">清除完成的事件通知</param>
        /// <param name="stepChanged">清除步骤改变后的通知</param>
        /// <param name="state">传递用户工作的自定义对象</param>
        IAsyncTask PartWipe(WipeLevel level, WipeSomeCategory somecategory,SyncCompletedHandler callback, WipeStepChangedEventHandler stepChanged, object state);

        /// <summary>
        /// 解密设备上的备份数据
        /// </summary>
        /// <param name="backupPassword"></param>
        bool DeEncryBackup(string backupPassword);
    }
}
