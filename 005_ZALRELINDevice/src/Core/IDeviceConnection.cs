/*
 * Joins the connection events with a service container and disposal, so a connection both raises
 * connect steps and serves per-device services through GetService. Connecting, waiting,
 * reauthorizing and shutting down run as IAsyncTask work that reports through a
 * SyncCompletedHandler with the caller's userState.
 */
using System;
using System.ComponentModel.Design;

namespace ZALRELIN.Device
{
    /// <summary>
    /// The link to a device: its state, the connect and its services.
    /// </summary>
    public interface IDeviceConnection : IDeviceConnectionEvents, IServiceContainer, IServiceProvider, IDisposable
    {
        DeviceConnectionStatus Status { get; }

        bool IsOnline { get; }

        bool IsConnecting { get; }

        bool IsReady { get; }

        DeviceConnectionMode Mode { get; }

        DeviceBaseInfo DeviceInfo { get; }

        /// <summary>
        /// Returns the running task; CancelConnect stops it.
        /// </summary>
        IAsyncTask BeginConnect(DeviceConnectionToStatus toStatus, IntPtr wndOwner, ConnectionOptions options, SyncCompletedHandler completed, object userState);

        void CancelConnect();

        IAsyncTask DisConnect(object userState);

        IAsyncTask WaitReady(WaitReadyState expectState, IntPtr wndOwner, ConnectionOptions options, SyncCompletedHandler completed, object userState);

        IAsyncTask RetryAuth(SyncCompletedHandler completed, object userState);

        IAsyncTask Shutdown(DeviceShutdownKind kind, SyncCompletedHandler completed, object userState);
    }
}
