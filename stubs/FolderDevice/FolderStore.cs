// Stands for a phone: the folder of one stand-in device (device.json, storage/, sdcard/ and its data files).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace ZALRELIN.Device.Stubs
{
    /// <summary>The device folder: its description, the phone's file system under storage/, and the JSON files.</summary>
    public class FolderStore
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            Formatting = Formatting.Indented,
            NullValueHandling = NullValueHandling.Ignore,
            Converters = { new FirstNameEnumConverter() }
        };

        private readonly object syncRoot = new object();

        public FolderStore(string root)
        {
            Root = root;
            Info = Read<DeviceJson>("device.json");
            if (string.IsNullOrEmpty(Info.Id))
                Info.Id = System.IO.Path.GetFileName(root);
        }

        public string Root { get; private set; }

        public DeviceJson Info { get; private set; }

        public object SyncRoot
        {
            get { return syncRoot; }
        }

        public string StorageDir
        {
            get { return System.IO.Path.Combine(Root, "storage"); }
        }

        public bool IsIOS
        {
            get { return !string.Equals(Info.Platform, "Android", StringComparison.OrdinalIgnoreCase); }
        }

        public bool IsPod
        {
            get { return string.Equals(Info.Platform, "iPod", StringComparison.OrdinalIgnoreCase); }
        }

        public bool IsPodTouch
        {
            get { return string.Equals(Info.Platform, "iPodTouch", StringComparison.OrdinalIgnoreCase); }
        }

        /// <summary>The device path of storage/: "/storage/emulated/0" on Android, "/" on iOS.</summary>
        public string DeviceRoot
        {
            get { return IsIOS ? "/" : "/storage/emulated/0"; }
        }

        public string LocalPath(string name)
        {
            return System.IO.Path.Combine(Root, name);
        }

        /// <summary>The memory card (device.json "capacity.card"): the folder sdcard/, at the device path "/storage/sdcard".</summary>
        public const string CardRoot = "/storage/sdcard";

        public string CardDir
        {
            get { return System.IO.Path.Combine(Root, "sdcard"); }
        }

        /// <summary>The local file of a device path.</summary>
        public string ToLocal(string devicePath)
        {
            string p = (devicePath ?? string.Empty).Replace('\\', '/');
            bool card = p == CardRoot || p.StartsWith(CardRoot + "/", StringComparison.Ordinal);
            string root = card ? CardRoot : DeviceRoot.TrimEnd('/');
            string dir = card ? CardDir : StorageDir;
            if (root.Length > 0 && p.StartsWith(root, StringComparison.Ordinal))
                p = p.Substring(root.Length);
            p = p.Trim('/');
            return p.Length == 0 ? dir : System.IO.Path.Combine(dir, p.Replace('/', System.IO.Path.DirectorySeparatorChar));
        }

        /// <summary>The device path of a local file under storage/ or sdcard/.</summary>
        public string ToDevice(string localPath)
        {
            bool card = localPath == CardDir || localPath.StartsWith(CardDir + System.IO.Path.DirectorySeparatorChar, StringComparison.Ordinal);
            string dir = card ? CardDir : StorageDir;
            string rel = localPath.Length > dir.Length ? localPath.Substring(dir.Length).Replace(System.IO.Path.DirectorySeparatorChar, '/').Trim('/') : string.Empty;
            return (card ? CardRoot : DeviceRoot.TrimEnd('/')) + "/" + rel;
        }

        /// <summary>Reads a JSON file of the device folder; a missing file gives an empty value.</summary>
        public T Read<T>(string name) where T : new()
        {
            string path = LocalPath(name);
            lock (syncRoot)
            {
                if (!File.Exists(path))
                    return new T();
                return JsonConvert.DeserializeObject<T>(File.ReadAllText(path), Settings) ?? new T();
            }
        }

        public void Write(string name, object value)
        {
            string path = LocalPath(name);
            lock (syncRoot)
            {
                string temp = path + ".tmp";
                File.WriteAllText(temp, JsonConvert.SerializeObject(value, Settings));
                if (File.Exists(path))
                    File.Replace(temp, path, null);
                else
                    File.Move(temp, path);
            }
        }

        public static string NewId()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 12);
        }

        /// <summary>A file name in the folder that no file has yet: name, name (1), name (2)...</summary>
        public static string FreeFileName(string dir, string fileName)
        {
            string name = System.IO.Path.GetFileNameWithoutExtension(fileName);
            string ext = System.IO.Path.GetExtension(fileName);
            string candidate = fileName;
            for (int i = 1; File.Exists(System.IO.Path.Combine(dir, candidate)) || Directory.Exists(System.IO.Path.Combine(dir, candidate)); i++)
                candidate = name + " (" + i + ")" + ext;
            return candidate;
        }

        public static long DirectorySize(string dir)
        {
            long size = 0;
            if (Directory.Exists(dir))
            {
                foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                    size += new FileInfo(file).Length;
            }
            return size;
        }

        /// <summary>A task that runs work on the thread pool and calls completed.</summary>
        public static IAsyncTask Run(Func<AsyncTask, bool> work, SyncCompletedHandler completed, object userState)
        {
            AsyncTask task = new AsyncTask(delegate (AsyncTask t, object s) { return work(t); }, null, completed, userState);
            task.Start();
            return task;
        }

        /// <summary>Copies a stream, reporting progress on the task.</summary>
        public static void Copy(Stream from, Stream to, long length, AsyncTask task)
        {
            byte[] buffer = new byte[81920];
            long done = 0;
            int n;
            while ((n = from.Read(buffer, 0, buffer.Length)) > 0)
            {
                to.Write(buffer, 0, n);
                done += n;
                if (task != null && length > 0)
                    task.ReportProgress(new System.ComponentModel.ProgressChangedEventArgs((int)(done * 100 / length), null));
            }
        }
    }

    /// <summary>Writes an enum value by the first name the enum declares for it (enums here have several names a value).</summary>
    public class FirstNameEnumConverter : StringEnumConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            System.Reflection.FieldInfo first = value.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
                .FirstOrDefault(f => f.GetValue(null).Equals(value));
            if (first == null)
                base.WriteJson(writer, value, serializer);
            else
                writer.WriteValue(first.Name);
        }
    }

    /// <summary>device.json.</summary>
    public class DeviceJson
    {
        public string Id { get; set; }
        public string Platform { get; set; }
        public string Name { get; set; }
        public string Model { get; set; }
        public string Brand { get; set; }
        public string Manufacturer { get; set; }
        public string OsVersion { get; set; }
        public string Serial { get; set; }
        public string Psn { get; set; }
        public string ProductType { get; set; }
        public CapacityJson Capacity { get; set; }
        public long? Capabilities { get; set; }
        public List<string> Connect { get; set; }
        public bool HasRoot { get; set; }
        public List<string> BrokenServices { get; set; }
    }

    public class CapacityJson
    {
        public long Total { get; set; }
        public long Card { get; set; }
    }
}
