/*
 * Dual COM sink interface whose four callbacks mirror the task events. Dispatch ids 1 to 4 must
 * stay fixed for late-bound callers.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace Syromex.UpgradeWrap.Tasks
{
    [GuidAttribute("8E5A4141-E55F-4CFB-B134-4895E0E08E06")]
    [ComImport]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAsyncTaskHandlers
    {
        [DispId(1)]
        void ProgressChanged(object sender, IProgressChangedEventArgs e);

        [DispId(2)]
        void Completed(object sender, AsyncTaskCompletedEventArgs e);

        [DispId(3)]
        void StateChanged(object sender, EventArgs e);

        [DispId(4)]
        void Canceling(object sender, EventArgs e);

    }
}
