/*
 * Dual COM interface for progress data: an integer percentage, a user state object and a read-only
 * Cancel flag.
 */
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace Syromex.UpgradeWrap.Tasks
{
    [GuidAttribute("EC9FDB86-97CB-4D16-9267-D30AD92C2586")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
        public interface IProgressChangedEventArgs
    {
        int ProgressPercentage { get; }

        object UserState { get; }

        bool Cancel { get; }
    }
}
