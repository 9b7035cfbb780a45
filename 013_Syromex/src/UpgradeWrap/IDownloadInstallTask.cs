/*
 * A task that raises separate progress and completion events for its download and install phases,
 * alongside the general task events.
 */
using Syromex.UpgradeWrap.Tasks;

namespace Syromex.UpgradeWrap
{
    public interface IDownloadInstallTask : IAsyncTask, IAsyncTaskEvents
    {
        event IProgressChangedEventHandler DownloadProgressChanged;
        event AsyncTaskCompletedEventHandler DownloadCompleted;
        event IProgressChangedEventHandler InstallProgressChanged;
        event AsyncTaskCompletedEventHandler InstallCompleted;
    }
}
