/*
 * Signature for handlers that take one drive name string and return nothing.
 */
#region Using Directives
#endregion

namespace ZALRELIN.Device.SocketDevice
{
    public delegate void SocketDeviceListChangedEventHandler(string driveName);
}
