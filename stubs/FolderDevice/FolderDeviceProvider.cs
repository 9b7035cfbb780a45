// Stands for a phone: finds the stand-in devices (sub-folders with device.json of the roots in IXTADOR_DEVICE_ROOTS) and tells when one is plugged in or out.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading;
using ZALRELIN.Device.Management;

namespace ZALRELIN.Device.Stubs
{
    /// <summary>
    /// The device folders under the roots. A folder that gains device.json is a device plugged
    /// in, one that loses it (or goes) is unplugged; a FileSystemWatcher and a 1 s poll notice it.
    /// </summary>
    public class FolderDeviceProvider : IDeviceProvider, IDisposable
    {
        public const string RootsVariable = "IXTADOR_DEVICE_ROOTS";
        public const string RootsSetting = "StandInDeviceRoots";

        private static readonly object defaultLock = new object();
        private static FolderDeviceProvider registered;

        private readonly object syncRoot = new object();
        private readonly string[] roots;
        private readonly Dictionary<string, IMobileDevice> devices = new Dictionary<string, IMobileDevice>();
        private readonly List<FileSystemWatcher> watchers = new List<FileSystemWatcher>();
        private readonly Timer timer;

        public event DeviceListChangedEventHandler DeviceInserted;

        public event DeviceListChangedEventHandler DeviceRemoved;

        public FolderDeviceProvider(IEnumerable<string> roots)
        {
            this.roots = roots.Select(Path.GetFullPath).ToArray();
            foreach (string root in this.roots)
            {
                if (!Directory.Exists(root))
                    continue;
                FileSystemWatcher watcher = new FileSystemWatcher(root);
                watcher.IncludeSubdirectories = true;
                watcher.Created += Watcher_Changed;
                watcher.Deleted += Watcher_Changed;
                watcher.Renamed += Watcher_Changed;
                watcher.EnableRaisingEvents = true;
                watchers.Add(watcher);
            }
            Rescan();
            timer = new Timer(delegate { Rescan(); }, null, 1000, 1000);
        }

        /// <summary>The roots named by IXTADOR_DEVICE_ROOTS, else by the StandInDeviceRoots app setting; none when neither is set.</summary>
        public static string[] RootsFromEnvironment()
        {
            string value = Environment.GetEnvironmentVariable(RootsVariable);
            if (string.IsNullOrEmpty(value))
                value = ConfigurationManager.AppSettings[RootsSetting];
            if (string.IsNullOrEmpty(value))
                return new string[0];
            return value.Split(new[] { Path.PathSeparator }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>Registers the provider of the configured roots with DeviceManager, once.</summary>
        public static FolderDeviceProvider Register()
        {
            lock (defaultLock)
            {
                if (registered == null)
                {
                    registered = new FolderDeviceProvider(RootsFromEnvironment());
                    DeviceManager.RegisterProvider(registered);
                }
                return registered;
            }
        }

        /// <summary>Takes the registered provider out of DeviceManager, so the next Register reads the roots again.</summary>
        public static void Unregister()
        {
            lock (defaultLock)
            {
                if (registered == null)
                    return;
                DeviceManager.UnregisterProvider(registered);
                registered.Dispose();
                registered = null;
            }
        }

        public IEnumerable<IMobileDevice> GetDevices()
        {
            Rescan();
            lock (syncRoot)
                return devices.Values.ToArray();
        }

        private void Watcher_Changed(object sender, FileSystemEventArgs e)
        {
            Rescan();
        }

        /// <summary>Compares the device folders with the known devices and raises the events.</summary>
        public void Rescan()
        {
            List<IMobileDevice> inserted = new List<IMobileDevice>();
            List<IMobileDevice> removed = new List<IMobileDevice>();
            lock (syncRoot)
            {
                HashSet<string> present = new HashSet<string>();
                foreach (string root in roots)
                {
                    if (!Directory.Exists(root))
                        continue;
                    foreach (string dir in Directory.GetDirectories(root))
                    {
                        if (File.Exists(Path.Combine(dir, "device.json")))
                            present.Add(dir);
                    }
                }
                foreach (string dir in devices.Keys.Where(d => !present.Contains(d)).ToList())
                {
                    removed.Add(devices[dir]);
                    devices.Remove(dir);
                }
                foreach (string dir in present.Where(d => !devices.ContainsKey(d)).OrderBy(d => d, StringComparer.Ordinal))
                {
                    IMobileDevice device;
                    try
                    {
                        device = FolderMobileDevice.Create(dir);
                    }
                    catch (IOException)
                    {
                        continue; // device.json is still being written; the next pass takes it
                    }
                    catch (Newtonsoft.Json.JsonException)
                    {
                        continue;
                    }
                    devices[dir] = device;
                    inserted.Add(device);
                }
            }
            foreach (IMobileDevice device in removed)
            {
                ((FolderDeviceConnection)device.Connection).Unplug();
                DeviceListChangedEventHandler handler = DeviceRemoved;
                if (handler != null)
                    handler(device);
            }
            foreach (IMobileDevice device in inserted)
            {
                DeviceListChangedEventHandler handler = DeviceInserted;
                if (handler != null)
                    handler(device);
            }
        }

        public void Dispose()
        {
            timer.Dispose();
            foreach (FileSystemWatcher watcher in watchers)
                watcher.Dispose();
            watchers.Clear();
        }
    }
}
