using System.ComponentModel;

namespace Syromex.UpgradeWrap.Tasks
{
    /// <summary>
    /// Progress arguments whose receivers may set Cancel to stop the task.
    /// </summary>
    public class CancelableProgressChangedEventArgs : ProgressChangedEventArgs, IProgressChangedEventArgs, ICancelEventArgs
    {
        public CancelableProgressChangedEventArgs(int progressPercentage, object userState)
            : base(progressPercentage, userState)
        {
        }

        public bool Cancel { get; set; }
    }
}
