// Stands for the resource updater of the maker's USB-debugging guide (Syromex.DraveBex.USBDebugGuide).
// There is no update server, so the check finds nothing and changes nothing; it is recorded in
// stand-ins/usbdebug.log.
using StandIns;

namespace Syromex.DraveBex.USBDebugGuide
{
    public static class USBDebugResUpdateHelper
    {
        public static void Check()
        {
            ServiceLog.Write("usbdebug", "resource update check: nothing found");
        }
    }
}
