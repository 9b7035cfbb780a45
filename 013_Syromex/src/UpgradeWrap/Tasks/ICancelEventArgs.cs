/*
 * Dual COM interface with a single read-write Cancel flag that a handler sets.
 */
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace Syromex.UpgradeWrap.Tasks
{
    [GuidAttribute("6593D3F5-D715-412B-9D50-6D7D79487B9D")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ICancelEventArgs
    {
        bool Cancel { get; set; }

    }
}
