// Stands for a phone: the installed apps of the stand-in device (apps.json, packages and icons in apps/).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace ZALRELIN.Device.Stubs
{
    public class AppRecord : DataRecord
    {
        public string PackageName { get; set; }
        public string DisplayName { get; set; }
        public string Version { get; set; }
        public int VersionCode { get; set; }
        public bool IsSystem { get; set; }
        public string File { get; set; }
        public string Icon { get; set; }
        public long DataSize { get; set; }
        public DateTime Installed { get; set; }
    }

    public class AppsJson
    {
        public List<AppRecord> Apps { get; set; } = new List<AppRecord>();
    }

    public class FolderAppManager : IAppManager
    {
        public const string FileName = "apps.json";

        private readonly FolderAppList applications;

        public FolderAppManager(FolderStore store)
        {
            Store = store;
            applications = new FolderAppList(this);
        }

        public FolderStore Store { get; private set; }

        public IDeviceAppList Applications { get { return applications; } }

        internal void Update(Action<AppsJson> change)
        {
            lock (Store.SyncRoot)
            {
                AppsJson json = Store.Read<AppsJson>(FileName);
                change(json);
                Store.Write(FileName, json);
            }
        }
    }

    public class FolderAppList : DataItemList<IDeviceAppItem>, IDeviceAppList
    {
        private readonly FolderAppManager manager;

        public FolderAppList(FolderAppManager manager)
        {
            this.manager = manager;
        }

        protected override IList<IDeviceAppItem> OnLoad(AsyncTask task, object userState)
        {
            return manager.Store.Read<AppsJson>(FolderAppManager.FileName).Apps.Select(a => (IDeviceAppItem)new FolderAppItem(manager, a, DataItemState.Normal)).ToList();
        }

        /// <summary>A new app for the package file; its package name is the file name without extension. Put installs it.</summary>
        public IDeviceAppItem Add(string packageFile)
        {
            string package = Path.GetFileNameWithoutExtension(packageFile);
            AppRecord record = new AppRecord
            {
                PackageName = package,
                DisplayName = package,
                Version = "1.0",
                VersionCode = 1,
                File = "apps/" + package + Path.GetExtension(packageFile)
            };
            FolderAppItem item = new FolderAppItem(manager, record, DataItemState.New);
            Add(item);
            return item;
        }

        public IDeviceAppItem Find(string packageName)
        {
            return Find(a => a.PackageName == packageName);
        }
    }

    /// <summary>An installed app: Get reads its package, Put installs one, Delete and Save uninstall it.</summary>
    public class FolderAppItem : DataItemBase, IAndroidDeviceAppItem
    {
        private readonly FolderAppManager manager;

        public FolderAppItem(FolderAppManager manager, AppRecord record, DataItemState state)
            : base(record, state)
        {
            this.manager = manager;
        }

        public event EventHandler WiFiInstallCompleted;

        private AppRecord Entry { get { return (AppRecord)CurrentRecord; } }

        private string LocalFile { get { return manager.Store.LocalPath(Entry.File ?? string.Empty); } }

        public string DisplayName { get { return Entry.DisplayName; } }
        public string PackageName { get { return Entry.PackageName; } }
        public string Version { get { return Entry.Version; } }
        public int VersionCode { get { return Entry.VersionCode; } }
        public bool IsSystem { get { return Entry.IsSystem; } }
        public long DataSize { get { return Entry.DataSize; } }
        public AppAttributes AppAttributes { get { return Entry.IsSystem ? AppAttributes.NotRemovable : AppAttributes.None; } }
        public DateTime AddedTime { get { return Entry.Installed; } }
        public DateTime ModifiedTime { get { return Entry.Installed; } }
        public string FileName { get { return System.IO.Path.GetFileName(Entry.File ?? string.Empty); } }
        public string Path { get { return (manager.Store.IsIOS ? "/Applications/" : "/data/app/") + FileName; } }
        public string Extension { get { return System.IO.Path.GetExtension(FileName).TrimStart('.'); } }
        public string MimeType { get { return "application/vnd.android.package-archive"; } }
        public StoreMedium StoreMedium { get { return StoreMedium.Memory; } }
        public MediaAttributes Attributes { get { return Entry.IsSystem ? MediaAttributes.Read_Only : MediaAttributes.Delete; } }
        public MediaType MediaType { get { return MediaType.None; } }

        public long Size
        {
            get { return File.Exists(LocalFile) ? new FileInfo(LocalFile).Length : 0; }
        }

        public IAsyncTask LoadAllInfo(SyncCompletedHandler completed, object userState)
        {
            return new DummyAsyncTask(true, userState);
        }

        public Stream Open(FileStreamAccess mode, FileOptions options)
        {
            return File.OpenRead(LocalFile);
        }

        public IAsyncTask Get(IFileConsumer storage, SyncCompletedHandler completed, object userState)
        {
            return FolderStore.Run(delegate (AsyncTask task)
            {
                using (Stream from = File.OpenRead(LocalFile))
                {
                    Stream to = storage.OpenWrite();
                    FolderStore.Copy(from, to, from.Length, task);
                    storage.Close(to);
                }
                return true;
            }, completed, userState);
        }

        /// <summary>Installs the package: copies it into apps/ and records the app. A package of the other platform is refused.</summary>
        public IAsyncTask Put(IFileProvider source, SyncCompletedHandler completed, object userState)
        {
            return FolderStore.Run(delegate (AsyncTask task)
            {
                if (!string.Equals(Extension, manager.Store.IsIOS ? "ipa" : "apk", StringComparison.OrdinalIgnoreCase))
                    return false;
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(LocalFile));
                using (Stream from = source.OpenRead())
                using (Stream to = File.Create(LocalFile))
                    FolderStore.Copy(from, to, source.Length, task);
                Entry.Installed = DateTime.Now;
                if (ItemState == DataItemState.Normal)
                    SetModified();
                return task.ExecuteTask(Save(null, null));
            }, completed, userState);
        }

        /// <summary>The icon of apps/, scaled (an empty size: as stored); a blank picture when the app has none.</summary>
        public IAsyncTask GetThumbnail(IFileConsumer storage, Size resolution, SyncCompletedHandler completed, object userState)
        {
            return FolderStore.Run(delegate (AsyncTask task)
            {
                string icon = manager.Store.LocalPath(Entry.Icon ?? string.Empty);
                using (Bitmap thumb = File.Exists(icon) ? FolderPhoto.ScaledCopy(icon, resolution) : FolderPhoto.Blank(resolution))
                {
                    Stream to = storage.OpenWrite();
                    thumb.Save(to, System.Drawing.Imaging.ImageFormat.Png);
                    storage.Close(to);
                }
                return true;
            }, completed, userState);
        }

        public IAsyncTask SetThumbnail(IFileProvider source, SyncCompletedHandler completed, object userState)
        {
            return new DummyAsyncTask(false, userState);
        }

        protected override bool OnSave(DataItemState state)
        {
            if (state == DataItemState.Deleted && Entry.IsSystem)
                return false;
            AppRecord record = (AppRecord)Entry.Clone();
            manager.Update(delegate (AppsJson json)
            {
                int i = json.Apps.FindIndex(a => a.PackageName == record.PackageName);
                if (i >= 0)
                    json.Apps.RemoveAt(i);
                if (state != DataItemState.Deleted)
                    json.Apps.Insert(i < 0 ? json.Apps.Count : i, record);
            });
            if (state == DataItemState.Deleted)
            {
                if (File.Exists(LocalFile))
                    File.Delete(LocalFile);
                string icon = manager.Store.LocalPath(Entry.Icon ?? string.Empty);
                if (Entry.Icon != null && File.Exists(icon))
                    File.Delete(icon);
            }
            return true;
        }
    }
}
