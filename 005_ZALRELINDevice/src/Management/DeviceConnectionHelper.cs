using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// The usual connect: to online, with no owner window and no options.
    /// </summary>
    public static class DeviceConnectionHelper
    {
        public static IAsyncTask BeginConnect(IDeviceConnection connection, SyncCompletedHandler completed)
        {
            return BeginConnect(connection, completed, null);
        }

        public static IAsyncTask BeginConnect(IDeviceConnection connection, SyncCompletedHandler completed, object userState)
        {
            return connection.BeginConnect(DeviceConnectionToStatus.IsOnline, IntPtr.Zero, ConnectionOptions.None, completed, userState);
        }
    }
}
