using System;

namespace ZALRELIN.Device
{
    public delegate void DeviceConnectingEventHandler(object sender, DeviceConnectingEventArgs e);

    public delegate void ConnectionStepChangedEventHandler(object sender, ConnectionStepChangedEventArgs e);

    /// <summary>
    /// Raised by DeviceManager when a device appears or goes.
    /// </summary>
    public delegate void DeviceListChangedEventHandler(IMobileDevice device);

    /// <summary>
    /// Begin or end of a connect: the connect task and, at the end, the status reached.
    /// </summary>
    public class DeviceConnectingEventArgs : EventArgs
    {
        private readonly DeviceConnectionStatus status;
        private readonly IAsyncTask task;
        private readonly bool cancelled;

        public DeviceConnectingEventArgs(DeviceConnectionStatus status, IAsyncTask task, bool cancelled)
        {
            this.status = status;
            this.task = task;
            this.cancelled = cancelled;
        }

        public DeviceConnectionStatus Status
        {
            get { return status; }
        }

        public IAsyncTask Task
        {
            get { return task; }
        }

        public bool Cancelled
        {
            get { return cancelled; }
        }
    }

    public class ConnectionStepChangedEventArgs : EventArgs
    {
        private readonly ConnectionStep step;

        public ConnectionStepChangedEventArgs(ConnectionStep step)
        {
            this.step = step;
        }

        public ConnectionStep Step
        {
            get { return step; }
        }
    }

    /// <summary>
    /// The events of a connection.
    /// </summary>
    public interface IDeviceConnectionEvents
    {
        event DeviceConnectingEventHandler BeginConnected;

        event DeviceConnectingEventHandler EndConnected;

        event ConnectionStepChangedEventHandler ConnectStepChanged;

        event EventHandler Connected;

        event EventHandler DisConnected;
    }

    /// <summary>
    /// Marks a connection whose events a caller may hold back.
    /// </summary>
    public interface IDeviceConnectionEventsPreventing
    {
    }

    /// <summary>
    /// Marks a connection that does not treat a reboot of the device as an unplug.
    /// </summary>
    public interface IDeviceConnectionRebootPreventing
    {
    }
}
