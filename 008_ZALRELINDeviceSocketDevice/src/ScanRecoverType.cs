/*
 * Recovery scan modes: DeleteScan is fixed at 0, and AllScan and SeniorScan follow as 1 and 2.
 */
#region Using Directives

#endregion

namespace ZALRELIN.Device.SocketDevice
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public enum ScanRecoverType
    {
        DeleteScan = 0,

        AllScan,

        SeniorScan
    }
}
