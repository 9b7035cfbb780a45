/*
 * Names two device permissions with fixed values: Storage is 0 and Notify is 1.
 */
using System.Reflection;
namespace ZALRELIN.Device.SocketDevice
{
    [ObfuscationAttribute(ApplyToMembers = true, Exclude = true)]
    public enum DevicePermission
    {
        Storage = 0,
        Notify = 1
    }
}
