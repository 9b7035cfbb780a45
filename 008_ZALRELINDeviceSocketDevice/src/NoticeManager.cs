/*
 * Receives notices from the device connection, drops those from muted apps, fills in app names and
 * icons fetched from the device over HTTP, and stores both notices and app records. The
 * constructor subscribes to connection steps; each time a connection reaches Finished,
 * Client_ReceiveNotice is attached to the current client, and from then on it drives the whole
 * flow for every notice. The app table and its refresh flags live on the SocketDevice and are
 * shared with other code. The notice list here is memory only, while DBHelper holds the persisted
 * copies. Blacklist calls flip the mute flag that the receive path checks first.
 */
namespace ZALRELIN.Device.SocketDevice
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using ZALRELIN.Common;
    using ZALRELIN.Device.Connection;
    using ZALRELIN.Tasks;
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    internal class NoticeManager : INoticeManager, IMobileResManager
    {
        protected SocketDevice device;
        private NoticeItemList noticeList;
        /// <summary>
        /// Guards syncState and syncVersion during Load.
        /// </summary>
        private object syncRoot = new object();
        protected SyncState syncState;
        /// <summary>
        /// Counts load runs; raised once per OnLoadWork call.
        /// </summary>
        private int syncVersion;
        public event ReceiveNoticeEventHandler ReceiveNotice;

        public NoticeManager(SocketDevice device)
        {
            this.device = device;
            noticeList = new NoticeItemList(this);
            this.device.Connection.ConnectStepChanged += new ConnectionStepChangedEventHandler(this.Connection_ConnectStepChanged);
        }

        /// <summary>
        /// Runs on the load task: whatever the prior state, it ends as LoadFinished with success
        /// true, and syncVersion increases by one.
        /// </summary>
        private bool OnLoadWork(AsyncTask task, object userState)
        {
            bool success = false;
            lock (syncRoot)
            {
                if (syncState == SyncState.LoadFinished)
                {
                    success = true;
                }
                else
                {
                    syncState = SyncState.Loading;
                    success = true;
                }
                if (success)
                {
                    syncState = SyncState.LoadFinished;
                }
                else
                {
                    syncState = SyncState.Unload;
                }
                syncVersion++;
            }
            return success;
        }

        /// <summary>
        /// Starts the load work at once and returns the running task; callback receives the
        /// completion.
        /// </summary>
        public IAsyncTask Load(SyncCompletedHandler callback, object userState)
        {
            AsyncTask task = new AsyncTask(new AsyncTaskWorkCallback(OnLoadWork), null, callback, userState);
            task.Start();
            return task;
        }

        /// <summary>
        /// Clears only the in-memory list, at once and without a task; nothing is removed from
        /// storage.
        /// </summary>
        public IAsyncTask ClearAll(SyncCompletedHandler completed, object userState)
        {
            this.noticeList.ListClear();
            return null;
        }

        private void Connection_ConnectStepChanged(object sender, ConnectionStepChangedEventArgs e)
        {
            if (e.Step == ConnectionStep.Finished)
            {
                // Removing first keeps a single subscription when Finished fires again on the same
                // client; removing an absent handler does nothing.
                device.Connection.Client.ReceiveNotice -= Client_ReceiveNotice;
                device.Connection.Client.ReceiveNotice += Client_ReceiveNotice;
            }
        }

        /// <summary>
        /// Requires info to be a NoticeItem, because its app fields are set through casts. The item
        /// is added to the list before its name and icon are filled, but since it is the same
        /// object the list entry still shows them.
        /// </summary>
        private void Client_ReceiveNotice(INoticeItem info)
        {
            //FM-1278 黑名单应用过滤
            if (device.AppDic.ContainsKey(info.PackageName) && device.AppDic[info.PackageName].MuteFlg)
            {
                return;
            }

            noticeList.Add(info);

            // Unknown package: fetch name and icon once, flag it as refreshed in AppUpdateRecords,
            // then insert the app row.
            if (!device.AppDic.ContainsKey(info.PackageName))
            {
                IAppInfo appInfo = new AppInfo();
                ((AppInfo)appInfo).DeviceID = device.Connection.DeviceInfo.PSN;
                ((AppInfo)appInfo).PackageName = info.PackageName;
                ((AppInfo)appInfo).MuteFlg = false;
                ((AppInfo)appInfo).Name = GetAppName(info.PackageName);
                ((AppInfo)appInfo).IconPath = GetAppIcon(info.PackageName);

                if (device.AppUpdateRecords.ContainsKey(info.PackageName))
                {
                    device.AppUpdateRecords[info.PackageName] = true;
                }
                else
                {
                    device.AppUpdateRecords.Add(info.PackageName, true);
                }

                IAppInfo temp = appInfo;
                ((NoticeItem)info).AppName = temp.Name;
                ((NoticeItem)info).AppIcon = temp.IconPath;
            
                // Guards the Add, which would throw on a duplicate key.
                if(!device.AppDic.ContainsKey(info.PackageName))
                {
                    device.AppDic.Add(info.PackageName, appInfo);
                    //Save App
                    DBHelper.SaveAppInfo(appInfo, DataItemState.Insert);
                }
            }
            else
            {
                //更新名字
                if (string.IsNullOrEmpty(device.AppDic[info.PackageName].Name) || !device.AppUpdateRecords[info.PackageName])
                {
                    // Refetches when the stored name is empty or the app has not been refreshed
                    // yet; an empty reply keeps the old name.
                    string appName = GetAppName(info.PackageName);
                    if (!string.IsNullOrEmpty(appName))
                    {
                        ((AppInfo)device.AppDic[info.PackageName]).Name = appName;
                        ((NoticeItem)info).AppName = appName;
                    }
                }

                //更新Icon
                if (string.IsNullOrEmpty(device.AppDic[info.PackageName].IconPath) || !device.AppUpdateRecords[info.PackageName] || !File.Exists(device.AppDic[info.PackageName].IconPath))
                {
                    ((AppInfo)device.AppDic[info.PackageName]).IconPath = GetAppIcon(info.PackageName);
                    ((NoticeItem)info).AppIcon = ((AppInfo)device.AppDic[info.PackageName]).IconPath;
                }

                ((NoticeItem)info).AppName = ((AppInfo)device.AppDic[info.PackageName]).Name;
                ((NoticeItem)info).AppIcon = ((AppInfo)device.AppDic[info.PackageName]).IconPath;

                // Later notices for this package skip the name fetch unless the name is empty.
                // They skip the icon fetch unless its path is empty or the file is missing.
                device.AppUpdateRecords[info.PackageName] = true;

                //Save App
                DBHelper.SaveAppInfo(device.AppDic[info.PackageName], DataItemState.Update);
            }

            // Subscribers see the filled-in notice before it is saved; an exception thrown by a
            // handler skips the save.
            if (ReceiveNotice != null)
            {
                ReceiveNotice(info);
            }

            //Save Notice
            DBHelper.SaveNotice(new List<NoticeModel>() { ((NoticeItem)info).ConvertToNoticeModel() }, DataItemState.Insert);
        }

        /// <summary>
        /// Asks the device for package info and returns its name field; any failure, including a
        /// non-JSON reply or a missing field, yields an empty string.
        /// </summary>
        private string GetAppName(string packageName)
        {
            string message = string.Empty;
            try
            {
                string url = device.Connection.Client.HttpGetByParam("GetAppInfo?package_name=" + packageName);
                JObject obj = (JObject)JsonConvert.DeserializeObject(url);
                JToken content;
                if (obj.TryGetValue("name", out content))
                {
                    message = content.ToString();
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("<NM> GetAppName Exception:" + e.ToString());
            }
            return message;
        }

        /// <summary>
        /// Downloads the icon, decodes it and saves it as PNG under IconCache/&lt;device
        /// PSN&gt;/&lt;package name&gt;, returning that path. A rejected path, or a failure before
        /// the path is set, returns an empty string. A failure in decoding or saving still returns
        /// the path, which the File.Exists check on the next notice then catches.
        /// </summary>
        private string GetAppIcon(string packageName)
        {
            string message = string.Empty;
            try
            {
                using (Stream stream = device.Connection.Client.HttpGetIconByParam("GetAppIcon?package_name=" + packageName))
                {
                    string cacheRoot = PathUtils.Combine(Configuration.BaseConfig.MyAppDataPath, "IconCache");
                    string dir = PathUtils.Combine(cacheRoot, device.Connection.DeviceInfo.PSN);
                    // Both checks stop a device id or package name such as ..\x from resolving
                    // outside the cache, and they throw before any directory is created.
                    if (!IsInsideFolder(dir, cacheRoot))
                    {
                        throw new ArgumentException("Invalid device id for icon cache: " + device.Connection.DeviceInfo.PSN);
                    }
                    string iconPath = PathUtils.Combine(dir, packageName);
                    if (!IsInsideFolder(iconPath, dir))
                    {
                        throw new ArgumentException("Invalid package name for icon cache: " + packageName);
                    }
                    Directory.CreateDirectory(dir);
                    message = iconPath;

                    // A network stream has no length: it is copied whole before decoding.
                    System.IO.MemoryStream stream1 = new System.IO.MemoryStream();
                    stream.CopyTo(stream1);
                    stream1.Position = 0;
                    System.Drawing.Image image = System.Drawing.Image.FromStream(stream1);
                    image.Save(message, System.Drawing.Imaging.ImageFormat.Png);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("<NM> GetAppIcon Exception:" + e.ToString());
            }

            return message;
        }

        /// <summary>
        /// True only when path resolves strictly inside folder. The folder gets one trailing
        /// separator, so for C:\A the prefix is C:\A\: C:\A\b passes, while C:\AB\b and C:\A itself
        /// fail. Case is ignored.
        /// </summary>
        private static bool IsInsideFolder(string path, string folder)
        {
            string fullFolder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.Length > fullFolder.Length && fullPath.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
        }

        private Stream PeekStream(Stream stream)
        {
            //读一次，看stream是否可seek
            StreamReader sr = new StreamReader(stream);
            string content = sr.ReadToEnd();
            if (stream.CanSeek)
            {
                stream.Seek(0, SeekOrigin.Begin);
            }
            else
            {
                stream.Dispose();
                stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(content));
            }
            return stream;
        }
        

        /// <summary>
        /// Drops in-memory notices only, same as ClearAll.
        /// </summary>
        internal void Reset()
        {
            this.noticeList.ListClear();
        }

        /// <summary>
        /// Muting works only for packages already in the app table; otherwise it returns false and
        /// nothing is stored. The result is that of the save.
        /// </summary>
        bool INoticeManager.AddToBlackList(string packageName)
        {
            if (device.AppDic.ContainsKey(packageName))
            {
                ((AppInfo)device.AppDic[packageName]).MuteFlg = true;
                return DBHelper.SaveAppInfo(device.AppDic[packageName], DataItemState.Update);
            }
            return false;
        }

        /// <summary>
        /// Same rule as AddToBlackList, clearing the flag instead.
        /// </summary>
        bool INoticeManager.RemoveFromBlackList(string packageName)
        {
            if(device.AppDic.ContainsKey(packageName))
            {
                ((AppInfo)device.AppDic[packageName]).MuteFlg = false;
                return DBHelper.SaveAppInfo(device.AppDic[packageName], DataItemState.Update);
            }
            return false;
        }

        /// <summary>
        /// Concrete list type; the interface property below returns the same instance.
        /// </summary>
        public NoticeItemList NoticeItems
        {
            get
            {
                return noticeList;
            }
        }
        INoticeItemList INoticeManager.NoticeItems
        {
            get
            {
                return noticeList;
            }
        }

        public void RespondNotice(string id, string content)
        {
        }

        /// <summary>
        /// Every item must be a NoticeItem, or the foreach cast throws. The rows are saved with
        /// Deleted state, which marks them deleted.
        /// </summary>
        public bool DeleteNotice(List<INoticeItem> notice)
        {
            List<NoticeModel> list = new List<NoticeModel>();
            foreach (NoticeItem nitem in notice)
            {
                list.Add(nitem.ConvertToNoticeModel());
            }
            return DBHelper.SaveNotice(list, DataItemState.Deleted);
        }
    }
}
