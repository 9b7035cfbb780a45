/*
 * Wraps another IMobileDevice together with an AMDevice link. Every IMobileDevice member forwards
 * to the wrapped device, so connection, info, storage and all managers are that device's own.
 * Restore mode passes through only when the wrapped device itself implements IMobileRestoreMode;
 * otherwise both restore calls return false. The AMDevice is only stored and handed out through
 * BaseDevice, and Dispose disposes only the wrapped device.
 */
using System;
using System.Drawing;
using ZALRELIN.Device.IOS.Protocols;

namespace ZALRELIN.Device.IOS
{
    /// <summary>
    /// An iPhone/iPad: the device's managers, plus the Apple device link (BaseDevice) that the media database
    /// check and repair work through. The managers are those of the device given; this class adds the link.
    /// </summary>
    public class IOSDevice : IMobileDevice, IMobileRestoreMode
    {
        private readonly IMobileDevice device;
        private readonly AMDevice baseDevice;

        /// <summary>
        /// Neither argument is checked. A null device makes every forwarding member throw on first
        /// use, while a null baseDevice only shows up to callers of BaseDevice.
        /// </summary>
        public IOSDevice(IMobileDevice device, AMDevice baseDevice)
        {
            this.device = device;
            this.baseDevice = baseDevice;
        }

        /// <summary>The Apple device link: file service, services, identity.</summary>
        public AMDevice BaseDevice
        {
            get { return baseDevice; }
        }

        /// <summary>The device whose managers this one uses.</summary>
        public IMobileDevice Device
        {
            get { return device; }
        }

        public IDeviceConnection Connection { get { return device.Connection; } }

        public IDeviceInfo DeviceInfo { get { return device.DeviceInfo; } }

        public DeviceCapacitabilities Capacitabilities { get { return device.Capacitabilities; } }

        public bool IsStorageExists { get { return device.IsStorageExists; } }

        public IStorageSpaceInfos StorageInfos { get { return device.StorageInfos; } }

        public IContactManager ContactManager { get { return device.ContactManager; } }

        public IMediaLibManager MediaManager { get { return device.MediaManager; } }

        public IMusicManager MusicManager { get { return device.MusicManager; } }

        public IVideoManager VideoManager { get { return device.VideoManager; } }

        public IRingtoneManager RingtoneManager { get { return device.RingtoneManager; } }

        public IPhotoManager PhotoManager { get { return device.PhotoManager; } }

        public IFileManager FileManager { get { return device.FileManager; } }

        public ISmsManager SmsManager { get { return device.SmsManager; } }

        public IAppManager AppManager { get { return device.AppManager; } }

        public IAppDocumentManager AppDocumentManager { get { return device.AppDocumentManager; } }

        public IDeviceSettings Settings { get { return device.Settings; } }

        public IDataStatistics Statistics { get { return device.Statistics; } }

        public IDaemonManager DaemonManager { get { return device.DaemonManager; } }

        public Bitmap GetScreenshot()
        {
            return device.GetScreenshot();
        }

        public bool EnterRestoreMode()
        {
            // The "as" cast gives null when the wrapped device has no restore support. The && then
            // returns false without calling anything, so callers cannot tell "unsupported" from
            // "failed".
            IMobileRestoreMode restore = device as IMobileRestoreMode;
            return restore != null && restore.EnterRestoreMode();
        }

        public bool LeaveRestoreMode(bool commit)
        {
            IMobileRestoreMode restore = device as IMobileRestoreMode;
            return restore != null && restore.LeaveRestoreMode(commit);
        }

        /// <summary>
        /// Only the wrapped device is disposed; baseDevice is left untouched here.
        /// </summary>
        public void Dispose()
        {
            device.Dispose();
        }

        public override string ToString()
        {
            // The wrapper's text is the wrapped device's text, so the two cannot be told apart by
            // ToString.
            return device.ToString();
        }
    }
}
