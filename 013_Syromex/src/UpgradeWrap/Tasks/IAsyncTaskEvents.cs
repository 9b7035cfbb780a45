/*
 * Four task events: progress, completion, cancelling and state change. The interface is marked
 * with a GUID but hidden from COM.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace Syromex.UpgradeWrap.Tasks
{
    [GuidAttribute("FD7329C8-492A-4474-A92B-EEDC9E7E216F")]
    [ComVisible(false)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAsyncTaskEvents
    {
        event IProgressChangedEventHandler ProgressChanged;

        event AsyncTaskCompletedEventHandler Completed;

        event EventHandler Canceling;

        event EventHandler StateChanged;
    }
}
