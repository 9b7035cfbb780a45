// Stands for Apple's MobileDevice link and the iOS services 007 talks to (ZALRELIN.Device.IOS.Protocols): here
// the "device" is a folder (a stand-in iPhone's storage/), the file service (AFC) reads and writes that folder,
// and a service starts unless the device lists it as broken.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Data.SQLite;
using ZALRELIN.Common.Data;

namespace ZALRELIN.Device.IOS.Protocols
{
    /// <summary>The link to one Apple device: who it is, its files and its services.</summary>
    public class AMDevice
    {
        private readonly HashSet<string> brokenServices;

        /// <param name="devicePath">The folder that is the device's file system root ("/" of AFC).</param>
        /// <param name="brokenServices">Services (e.g. "com.apple.atc") that fail to start on this device.</param>
        public AMDevice(string devicePath, string udid, string productType, Version productVersion, string deviceName, IEnumerable<string> brokenServices = null)
        {
            DevicePath = devicePath;
            UDID = udid;
            ProductType = productType ?? string.Empty;
            DeviceName = deviceName;
            FirewireId = udid;
            Info = new AMDeviceInfo(productVersion);
            FileService = new AfcService(devicePath);
            FileSystem = new AMFileSystem();
            this.brokenServices = new HashSet<string>(brokenServices ?? Enumerable.Empty<string>());
        }

        public string DevicePath { get; private set; }

        public string UDID { get; private set; }

        public string ProductType { get; private set; }

        public string DeviceName { get; private set; }

        public string FirewireId { get; private set; }

        public AMDeviceInfo Info { get; private set; }

        public AfcService FileService { get; private set; }

        /// <summary>The disk-mode file system of an iPod (plain local paths).</summary>
        public AMFileSystem FileSystem { get; private set; }

        internal bool IsServiceBroken(string name)
        {
            return brokenServices.Contains(name);
        }
    }

    public class AMDeviceInfo
    {
        public AMDeviceInfo(Version productVersion)
        {
            ProductVersion = productVersion ?? new Version(0, 0);
        }

        public Version ProductVersion { get; private set; }
    }

    /// <summary>The device's file service: device paths ("/iTunes_Control/...") over the device folder.</summary>
    public class AfcService
    {
        private readonly string root;

        public AfcService(string root)
        {
            this.root = root;
        }

        /// <summary>The local path of a device path.</summary>
        public string ToLocal(string devicePath)
        {
            string relative = (devicePath ?? string.Empty).Replace('\\', '/').TrimStart('/');
            return relative.Length == 0 ? root : Path.Combine(root, relative);
        }

        public bool FileExists(string path)
        {
            return File.Exists(ToLocal(path));
        }

        public bool DirectoryExists(string path)
        {
            return Directory.Exists(ToLocal(path));
        }

        public bool DeleteFile(string path)
        {
            string local = ToLocal(path);
            if (!File.Exists(local))
                return false;
            File.Delete(local);
            return true;
        }

        public bool DeleteDirectory(string path)
        {
            string local = ToLocal(path);
            if (!Directory.Exists(local))
                return false;
            Directory.Delete(local, true);
            return true;
        }

        public Stream OpenRead(string path)
        {
            return File.OpenRead(ToLocal(path));
        }

        /// <summary>Writes (creating its folder) a file of the device.</summary>
        public Stream OpenWrite(string path)
        {
            string local = ToLocal(path);
            Directory.CreateDirectory(Path.GetDirectoryName(local));
            return File.Create(local);
        }

        /// <summary>The device paths of all files under the folder, sub-folders included.</summary>
        public ICollection<string> GetDirAllFiles(string path)
        {
            string local = ToLocal(path);
            List<string> files = new List<string>();
            if (!Directory.Exists(local))
                return files;
            foreach (string file in Directory.GetFiles(local, "*", SearchOption.AllDirectories))
                files.Add("/" + file.Substring(root.TrimEnd('/').Length + 1).Replace('\\', '/'));
            return files;
        }

        /// <summary>A task that copies a device file to a local file; it fails when the device file is missing.</summary>
        public AsyncTask GetFileTask(string devicePath, string localPath, SyncCompletedHandler completed, object userState)
        {
            return new AsyncTask((AsyncTaskWorkCallback)delegate (AsyncTask task, object state)
            {
                string local = ToLocal(devicePath);
                if (!File.Exists(local))
                    return false;
                Directory.CreateDirectory(Path.GetDirectoryName(localPath));
                File.Copy(local, localPath, true);
                return true;
            }, null, completed, userState);
        }
    }

    public enum OpenMode
    {
        Read,
        ReadWrite,
        Create
    }

    /// <summary>The file system of an iPod in disk mode.</summary>
    public class AMFileSystem
    {
        public Stream Open(string path, OpenMode mode)
        {
            if (mode == OpenMode.Read)
                return File.OpenRead(path);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            return new FileStream(path, mode == OpenMode.Create ? FileMode.Create : FileMode.OpenOrCreate, FileAccess.ReadWrite);
        }
    }

    public enum NSPropertyListFormat
    {
        Xml,
        Binary
    }

    /// <summary>A property list dictionary, as the services send and receive it.</summary>
    public class NSDictionary : Dictionary<string, object>
    {
        public string TryGetString(string key)
        {
            object value;
            return TryGetValue(key, out value) ? value as string : null;
        }
    }

    /// <summary>A service of the device (lockdown service by name).</summary>
    public class Service : IDisposable
    {
        private readonly AMDevice device;
        private readonly string name;
        private bool started;
        private NSDictionary reply;

        public Service(AMDevice device, string name)
        {
            this.device = device;
            this.name = name;
        }

        /// <summary>Starts the service; false when the device has it broken.</summary>
        public bool Start()
        {
            started = !device.IsServiceBroken(name);
            return started;
        }

        /// <summary>Sends a request; the diagnostics relay answers a "Restart" request with Status Success.</summary>
        public bool SendPacket(NSDictionary packet, NSPropertyListFormat format)
        {
            if (!started || packet == null)
                return false;
            reply = new NSDictionary();
            reply["Status"] = packet.TryGetString("Request") == "Restart" ? "Success" : "UnknownRequest";
            return true;
        }

        public bool ReceivePacket(ref NSDictionary packet)
        {
            if (!started || reply == null)
                return false;
            packet = reply;
            reply = null;
            return true;
        }

        public void Dispose()
        {
            started = false;
        }
    }

    /// <summary>The kinds of data the AirTraffic (media sync) service syncs.</summary>
    public enum AirSyncDataClass
    {
        iTunes,
        Media
    }

    /// <summary>One change sent in an AirTraffic sync session.</summary>
    public class TransactionTask
    {
    }

    /// <summary>
    /// A media sync session with the device. AutoRepairDB lays out a fresh, empty media library on the device:
    /// the iTunes folder with MediaLibrary.sqlitedb and its -wal and -shm files.
    /// </summary>
    public class AirTraffSyncTask : AsyncTask
    {
        protected const string ITunesFolder = "/iTunes_Control/iTunes";
        protected const string MediaLibraryPath = ITunesFolder + "/MediaLibrary.sqlitedb";

        protected AMDevice device;
        protected TransactionTask[] tasks;
        protected AirSyncDataClass dataClass;

        public AirTraffSyncTask(AMDevice device, TransactionTask[] tasks, AirSyncDataClass dataClass, SyncCompletedHandler completed, object userState)
            : base(completed, userState)
        {
            this.device = device;
            this.tasks = tasks;
            this.dataClass = dataClass;
        }

        protected override bool OnWork(object workUserState)
        {
            return device.FileService.DirectoryExists(ITunesFolder);
        }

        /// <summary>
        /// Creates the iTunes folder and a new media library database (with its -wal and -shm files) that lists
        /// the media files found under /iTunes_Control/Music.
        /// </summary>
        protected bool AutoRepairDB()
        {
            string local = device.FileService.ToLocal(MediaLibraryPath);
            if (File.Exists(local))
                File.Delete(local);
            if (!SqliteHelper.CreateNewDB(local))
                return false;
            using (SqliteHelper helper = new SqliteHelper(local))
            {
                helper.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS item (item_pid INTEGER PRIMARY KEY, path TEXT, title TEXT)");
                foreach (string file in device.FileService.GetDirAllFiles("/iTunes_Control/Music"))
                {
                    if (MediaTypeHelper.MediaTypeByFileName(file) == MediaType.None)
                        continue;
                    helper.ExecuteNonQuery("INSERT INTO item (path, title) VALUES (@path, @title)",
                        new SQLiteParameter("@path", file), new SQLiteParameter("@title", Path.GetFileNameWithoutExtension(file)));
                }
            }
            File.WriteAllBytes(local + "-wal", new byte[0]);
            File.WriteAllBytes(local + "-shm", new byte[0]);
            return true;
        }
    }
}
