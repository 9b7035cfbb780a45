/*
 * Delegate for handlers that take a SocketDeviceInfo along with the sender object.
 */
namespace ZALRELIN.Device.SocketDevice
{
    public delegate void ReceiveInfoEventHandler(object sender, SocketDeviceInfo info);  
}
