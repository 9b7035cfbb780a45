/*
 * Deletes files on an Android device's external card, only for Android 4.4 and later; when these
 * conditions fail it returns false without touching the device. Each path is first removed with
 * adb shell rm or rmdir. Whatever adb cannot remove is then deleted through Windows Portable
 * Devices, with the card root stripped from the path. DeleteFile waits a bounded time for its
 * result, while DeleteFiles starts a background task and reports through the completed handler.
 * Each instance holds either one filePath or a files list, depending on the constructor used.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Windows.WPD;
using ZALRELIN.Device;
using ZALRELIN.Device.Android;


namespace IxtaDor.DeviceRes.Files.Until
{
    class MtpDeleteFiles
    {
        /// <summary>
        /// 使用MTP删除文件
        /// </summary>
        /// <param name="device">设备</param>
        /// <param name="filePath">设备中的全路径文件名</param>
        /// <returns>是否成功</returns>
        public static bool DeleteFile(IMobileDevice device, string filePath)
        {
            MtpDeleteFiles deleteFile = new MtpDeleteFiles(device, filePath);
            return deleteFile.DeleteFile();
        }

        /// <summary>
        /// 删除在外置存储中的文件集合
        /// </summary>
        /// <param name="device"></param>
        /// <param name="files"></param>
        /// <param name="completed"></param>
        /// <returns></returns>
        public static bool DeleteFiles(IMobileDevice device, List<String> files, SyncCompletedHandler completed = null)
        {
            MtpDeleteFiles deleteFile = new MtpDeleteFiles(device, files);
            return deleteFile.DeleteFiles(completed);
        }

        private SyncCompletedHandler completed;
        private readonly IMobileDevice device;
        private string filePath = string.Empty;
        private List<String> files;

        /// <summary>
        /// 删除在外置存储中的文件
        /// </summary>
        /// <param name="device"></param>
        /// <param name="filePath"></param>
        public MtpDeleteFiles(IMobileDevice device, string filePath)
        {
            this.device = device;
            this.filePath = filePath;
        }

        /// <summary>
        /// 删除在外置存储中的文件集合
        /// </summary>
        /// <param name="device"></param>
        /// <param name="files"></param>
        public MtpDeleteFiles(IMobileDevice device, List<String> files)
        {
            this.device = device;
            this.files = files;
        }

        /// <summary>
        /// 删除在外置存储中的全路径文件
        /// </summary>
        /// <returns></returns>
        public bool DeleteFile()
        {
            // Each guard returns false before any device call, so paths outside the external card
            // are never touched here.
            if (device == null || device.DeviceInfo == null ||
                device.DeviceInfo.OSPlatform != MobilePlatformID.Android ||
                device.DeviceInfo.OSVersionCode < new Version("4.4") ||
                string.IsNullOrEmpty(filePath) || !MediaInExternalCardStorage(filePath))
                return false;
            // adb goes first; the MTP task runs only when adb fails.
            if (DeleteFileByAdb(filePath))
                return true;

            AsyncTask sender = new AsyncTask(DoDeleteFile,null,DeleteFileFinished);
            // True only if the task starts and WaitDone(10000) returns true.
            return sender != null && sender.Start() && sender.WaitDone(10000);
        }

        private bool DoDeleteFile(AsyncTask sender, object userState)
        {
            // Replace removes every occurrence of the root. With root "/storage/ext", the path
            // "/storage/ext/DCIM/a.jpg" becomes "/DCIM/a.jpg", which is what DeleteItem receives.
            string externalCardPath = device != null && device.StorageInfos != null && device.StorageInfos.ExternalCard != null ? device.StorageInfos.ExternalCard.RootPath : string.Empty;
            string delPath = !string.IsNullOrEmpty(externalCardPath) ? filePath.Replace(externalCardPath, string.Empty) : filePath;
            Trace.WriteLine("mtp delete: [" + delPath + "]");

            var portableDevice = PortableDeviceHelper.CreateDevice(device.Connection.DeviceInfo.Id, device.Connection.DeviceInfo.PSN);
            return PortableDeviceHelper.DeleteItem(portableDevice, new List<string>() { delPath });
        }

        /// <summary>
        /// 删除在外置存储中的文件集合
        /// </summary>
        /// <param name="completed"></param>
        /// <returns></returns>
        public bool DeleteFiles(SyncCompletedHandler completed)
        {
            // files is the caller's own list, so the filtering below and the removals in
            // DeleteFilesByAdb change the list that was passed in. An empty list returns false at
            // once.
            if (device == null || device.DeviceInfo == null ||
                device.DeviceInfo.OSPlatform != MobilePlatformID.Android ||
                device.DeviceInfo.OSVersionCode < new Version("4.4") ||
                files.Count == 0)
                return false;

            // remove all files that is not in extern card storage
            for (int i = files.Count - 1; i >= 0; i--)
            {
                if (!MediaInExternalCardStorage(files[i]))
                    files.RemoveAt(i);
            }
            if (files.Count == 0)
                return false;

            // Stored for AdbDeleteFileFinished, which calls it when the background task ends.
            this.completed = completed;

            AsyncTask sender = new AsyncTask(DeleteFilesByAdb, null, AdbDeleteFileFinished);
            // Returns as soon as the task starts; the outcome arrives later through completed.
            return sender != null && sender.Start();
        }

        /// <summary>
        /// 使用Adb方式删除文件夹下的文件集合
        /// /private/var/mobile/Media/adb/DCIM/Camera/152e7ef8b345b8b54434f6fe3eb5d913.jpg
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="userState"></param>
        /// <returns></returns>
        private bool DeleteFilesByAdb(AsyncTask sender, object userState)
        {
            // Walks files from the end. When a non-directory entry has a different parent from the
            // last one, the previous parent gets rmdir, which removes it only if it is now empty.
            // For example, ".../A/1.jpg", ".../A/2.jpg", ".../B/3.jpg" give an rmdir of ".../B" on
            // reaching A/2.jpg. ".../A" gets rmdir at the end if every delete succeeded.
            bool succeed = true;
            string curDir = string.Empty;
            for (int i = files.Count - 1; i >= 0; i--)
            {
                string filePath = files[i];
                //只删除空文件夹
                if (!device.FileManager.IsDirectory(filePath) && curDir != filePath.Substring(0,filePath.LastIndexOf("/")))
                {
                    //adb rmdir 只删除空目录
                    if (!string.IsNullOrEmpty(curDir))
                    {
                        AdbHelper.Execute(string.Format("shell rmdir \"{0}\"", EscapeShellArgument(curDir)), device.Connection.DeviceInfo.PSN, null);
                    }
                    curDir = filePath.Substring(0, filePath.LastIndexOf("/"));
                }
                // Each success is taken off the list, so files ends up holding only the paths adb
                // could not remove; DeleteFilesByMtp handles those.
                if (DeleteFileByAdb(filePath))
                    files.RemoveAt(i);
                else if (succeed)
                    succeed = false;
            }
            // The last directory gets rmdir only when every adb delete succeeded.
            if (succeed)
            {
                if (!string.IsNullOrEmpty(curDir))
                {
                    AdbHelper.Execute(string.Format("shell rmdir \"{0}\"", EscapeShellArgument(curDir)), device.Connection.DeviceInfo.PSN, null);
                }
                return true;
            }
            return DeleteFilesByMtp(sender, userState);
        }

        private bool DeleteFileByAdb(string filePath)
        {
            // rm  [-f] [-r/-R] [-i] <文件名/目录名>
            bool isDirectory = device.FileManager.IsDirectory(filePath);
            // Directories get rmdir, which removes only empty ones, and files get rm without -r.
            string action = isDirectory ? "rmdir" : "rm";
            string errString;
            // A failed Execute returns false with no further check.
            if (!AdbHelper.Execute(null, string.Format("shell {0} \"{1}\"", action, EscapeShellArgument(filePath)), device.Connection.DeviceInfo.PSN, out errString))
                return false;
            //文件夹删除的判断方式
            if (isDirectory)
            {
                // A directory counts as deleted when it no longer exists on the device; a file
                // counts as deleted when adb wrote nothing to its error output.
                return !device.FileManager.Exists(filePath);
            }
            return string.IsNullOrEmpty(errString);
        }

        /// <summary>
        /// Adds a backslash before the four characters that stay special inside double quotes in a
        /// POSIX shell, so the quoted path remains one literal argument. For example, a$b.jpg is
        /// sent as a\$b.jpg. Null or empty input is returned unchanged.
        /// </summary>
        private static string EscapeShellArgument(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            StringBuilder builder = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                if (c == '\\' || c == '"' || c == '$' || c == '`')
                    builder.Append('\\');
                builder.Append(c);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Strips the card root from every remaining path in place, sends them all to DeleteItem in
        /// one call, and returns true whatever DeleteItem reports.
        /// </summary>
        private bool DeleteFilesByMtp(AsyncTask sender, object userState)
        {
            string externalCardPath = device != null && device.StorageInfos != null && device.StorageInfos.ExternalCard != null ? device.StorageInfos.ExternalCard.RootPath : string.Empty;
            if (!string.IsNullOrEmpty(externalCardPath))
            {
                for (int i = files.Count - 1; i >= 0; i--)
                {
                    files[i] = files[i].Replace(externalCardPath, string.Empty);
                }
            }
            var portableDevice = PortableDeviceHelper.CreateDevice(device.Connection.DeviceInfo.Id, device.Connection.DeviceInfo.PSN);
            PortableDeviceHelper.DeleteItem(portableDevice, files);

            return true;
        }

        /// <summary>
        /// 使用adb删除文件集合完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AdbDeleteFileFinished(object sender, SyncCompletedEventArgs e)
        {
            Trace.WriteLine("adb delete complete..." + e.Result);
            // Reports SyncResult.Success whatever e.Result held; only the trace line records the
            // actual result.
            if (completed != null) completed(this, new SyncCompletedEventArgs(null, SyncResult.Success, 0, String.Empty));
        }

        /// <summary>
        /// 删除文件完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteFileFinished(object sender, SyncCompletedEventArgs e)
        {
            Trace.WriteLine("mtp delete complete..." + e.Result);
            // Copied to a local before the null check, so the handler cannot change between the
            // check and the call.
            SyncCompletedHandler completedHandler = completed;
            if (completedHandler != null) completedHandler(this, new SyncCompletedEventArgs(null, SyncResult.Success, 0, String.Empty));
        }

        /// <summary>
        /// 判断文件是否在外置存储中
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private bool MediaInExternalCardStorage(string filePath)
        {
            if (device == null || device.StorageInfos == null ||
                device.StorageInfos.ExternalCard == null ||
                string.IsNullOrEmpty(device.StorageInfos.ExternalCard.RootPath))
            {
                return false;
            }
            // A substring test, not a prefix test, and case-sensitive: the root may appear
            // anywhere in filePath.
            return filePath.Contains(device.StorageInfos.ExternalCard.RootPath);
        }
    }
}
