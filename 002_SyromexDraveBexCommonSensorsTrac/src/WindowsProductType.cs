/*
 * Product type values read from OSVERSIONINFOEX, telling workstation from server and domain
 * controller releases.
 */
namespace Syromex.DraveBex.Common.SensorsTracker
{
    public enum WindowsProductType
    {
        NTWorkStation = 1,
        NTDomainController = 2,
        NTServer = 3
    }
}
