using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ZALRELIN.Device.Management
{
    /// <summary>
    /// The devices present, gathered from the registered providers. A device enters the list
    /// when a provider reports it (and its platform passes <see cref="ConnectionFilter"/>) and
    /// leaves it when the provider reports it gone; DeviceInserted and DeviceRemoved tell of it,
    /// on the provider's thread.
    /// </summary>
    public static class DeviceManager
    {
        private const int WM_DEVICECHANGE = 537;

        private static readonly object syncRoot = new object();
        private static readonly List<IDeviceProvider> providers = new List<IDeviceProvider>();
        private static volatile List<IMobileDevice> devices = new List<IMobileDevice>();
        private static bool isClosedAlldevice;

        public static event DeviceListChangedEventHandler DeviceInserted;

        public static event DeviceListChangedEventHandler DeviceRemoved;

        /// <summary>
        /// The devices present. Callers may remove a device they do not want to show. A device
        /// coming or going replaces the list, so a caller enumerating it is not disturbed.
        /// </summary>
        public static IList<IMobileDevice> Devices
        {
            get { return devices; }
        }

        /// <summary>
        /// True once CloseAllDevice has run; late events check it.
        /// </summary>
        public static bool IsClosedAlldevice
        {
            get { return isClosedAlldevice; }
        }

        public static void RegisterProvider(IDeviceProvider provider)
        {
            lock (syncRoot)
            {
                if (providers.Contains(provider))
                {
                    return;
                }
                providers.Add(provider);
            }
            provider.DeviceInserted += Provider_DeviceInserted;
            provider.DeviceRemoved += Provider_DeviceRemoved;
        }

        /// <summary>
        /// Drops a provider; its devices leave the list.
        /// </summary>
        public static void UnregisterProvider(IDeviceProvider provider)
        {
            lock (syncRoot)
            {
                if (!providers.Remove(provider))
                {
                    return;
                }
            }
            provider.DeviceInserted -= Provider_DeviceInserted;
            provider.DeviceRemoved -= Provider_DeviceRemoved;
            foreach (IMobileDevice device in provider.GetDevices())
            {
                RemoveDevice(device);
            }
        }

        /// <summary>
        /// Asks every provider for its devices: new ones are added, gone ones removed.
        /// </summary>
        public static IAsyncTask ScanDevices(bool synchronous, SyncCompletedHandler completed, object userState)
        {
            AsyncTask task = new AsyncTask(new AsyncTaskWorkCallback(DoScan), null, completed, userState);
            if (synchronous)
            {
                task.Run();
            }
            else
            {
                task.Start();
            }
            return task;
        }

        private static bool DoScan(AsyncTask task, object state)
        {
            IDeviceProvider[] current;
            lock (syncRoot)
            {
                current = providers.ToArray();
            }
            List<IMobileDevice> present = new List<IMobileDevice>();
            foreach (IDeviceProvider provider in current)
            {
                present.AddRange(provider.GetDevices());
            }
            IMobileDevice[] listed;
            lock (syncRoot)
            {
                listed = devices.ToArray();
            }
            foreach (IMobileDevice device in listed)
            {
                if (!present.Contains(device))
                {
                    RemoveDevice(device);
                }
            }
            foreach (IMobileDevice device in present)
            {
                AddDevice(device);
            }
            return true;
        }

        /// <summary>
        /// Starts watching for devices on behalf of a window (the stand-in phones of stubs/FolderDevice); a scan follows.
        /// </summary>
        public static void RegisterUSBDevicesNotify(HandleRef hwnd)
        {
            ZALRELIN.Device.Stubs.FolderDeviceProvider.Register();
            ScanDevices(false, null, null);
        }

        /// <summary>
        /// A device-change message of the window: devices are scanned again.
        /// </summary>
        public static void WmDeviceChange(int msg, IntPtr wParam, IntPtr lParam)
        {
            if (msg == WM_DEVICECHANGE)
            {
                ScanDevices(false, null, null);
            }
        }

        /// <summary>
        /// Disconnects every device at exit; wait tells whether to wait for each disconnect.
        /// </summary>
        public static void CloseAllDevice(bool wait)
        {
            IMobileDevice[] listed;
            lock (syncRoot)
            {
                isClosedAlldevice = true;
                listed = devices.ToArray();
            }
            foreach (IMobileDevice device in listed)
            {
                IAsyncTask task = device.Connection.DisConnect(null);
                if (wait)
                {
                    task.Wait(-1);
                }
            }
        }

        private static void Provider_DeviceInserted(IMobileDevice device)
        {
            AddDevice(device);
        }

        private static void Provider_DeviceRemoved(IMobileDevice device)
        {
            RemoveDevice(device);
        }

        private static void AddDevice(IMobileDevice device)
        {
            if (!ConnectionFilter.IsSupportPlatform(device.Connection.DeviceInfo.OSPlatform))
            {
                return;
            }
            lock (syncRoot)
            {
                if (devices.Contains(device))
                {
                    return;
                }
                List<IMobileDevice> changed = new List<IMobileDevice>(devices);
                changed.Add(device);
                devices = changed;
            }
            DeviceListChangedEventHandler handler = DeviceInserted;
            if (handler != null)
            {
                handler(device);
            }
        }

        private static void RemoveDevice(IMobileDevice device)
        {
            lock (syncRoot)
            {
                if (!devices.Contains(device))
                {
                    return;
                }
                List<IMobileDevice> changed = new List<IMobileDevice>(devices);
                changed.Remove(device);
                devices = changed;
            }
            DeviceListChangedEventHandler handler = DeviceRemoved;
            if (handler != null)
            {
                handler(device);
            }
        }
    }
}
