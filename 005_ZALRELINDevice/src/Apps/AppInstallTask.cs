using System;

namespace ZALRELIN.Device.Android
{
    /// <summary>Installs a package on an Android phone; it runs once Start is called.</summary>
    public class AppInstallTask : AsyncTask
    {
        public AppInstallTask(AsyncTaskWorkCallback work, object workState, SyncCompletedHandler completed, object userState)
            : base(work, workState, completed, userState)
        {
        }
    }
}
