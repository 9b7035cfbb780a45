using System.Security.Permissions;

namespace Syromex.UpgradeWrap.Tasks
{
    /// <summary>
    /// The delegate takes a CancelableProgressChangedEventArgs; receivers cancel through its
    /// arguments.
    /// </summary>
    public delegate void CancelableProgressChangedEventHandler(object sender, CancelableProgressChangedEventArgs e);

    /// <summary>
    /// 定义一个可取消操作的通知机制。
    /// </summary>
    /// <param name="sender">通知发送程序</param>
    /// <param name="e">持有CancelEventArgs对象的通知参数</param>
    /// <see cref="ICancelEventArgs"/>
    public delegate void ICancelEventHandler(object sender, ICancelEventArgs e);

}
