/*
 * Static helpers for app export and install: remembered folders, file-type checks and filters,
 * size text, byte and stream output, store links, and an overwrite check before copying apps to a
 * PC folder. Each of the four folder properties loads its value from the working-directory config
 * on first read and writes it back only when a new, different value is set. CheckFilesOnPC works
 * with CopyFileConfirmForm's static ShouldShow and ShouldOverwrite flags to decide which apps go
 * on to export, and sets ShouldShow back to true when it finishes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using ZALRELIN.Device;
using IxtaDor.DeviceRes.Files;
using WUL.Localization;

namespace IxtaDor.DeviceRes.App
{
    /// <summary>
    /// Stateless apart from the cached folder fields, so callers can use it without an instance.
    /// </summary>
    public class AppUtil
    {
        private  static string ANDRIOD_APP_FORMAT = ".apk";
        private static string IOS_APP_FORMAT = ".ipa";
        private static string ANDRIOD_APP_FILTER = "(*.apk)|*.apk";
        private static string IOS_APP_FILTER = "(*.ipa)|*.ipa";
        /// <summary>
        /// Format string with one placeholder, filled with a package name by GetAppLink.
        /// </summary>
        private static string ANDRIOD_APP_LINK = "https://play.google.com/store/apps/details?id={0}";


        /// <summary>
        /// A null or empty cache falls back to the config value on every read, so setting an empty
        /// string makes later reads return whatever the config holds.
        /// </summary>
        public static string AndroidAddAppPath
        {
            get
            {
                if (string.IsNullOrEmpty(androidAddAppPath)) {
                    androidAddAppPath = TGConfig.AppConfig.WorkingDirectory.AndroidAppAddDirectory;
                }
                return androidAddAppPath;
            }
            // The inequality test skips the config write when the same path is set again.
            set
            {
                if (androidAddAppPath !=value) {
                    androidAddAppPath = value;
                    TGConfig.AppConfig.WorkingDirectory.AndroidAppAddDirectory = androidAddAppPath;
                }
            }
        }
        private static string androidAddAppPath;

        public static string IOSAddAppPath
        {
            get
            {
                if (string.IsNullOrEmpty(iosAddAppPath)) {
                    iosAddAppPath = TGConfig.AppConfig.WorkingDirectory.IOSAppAddDirectory;
                }
                return iosAddAppPath;
            }
            set
            {
                if (iosAddAppPath != value) {
                    iosAddAppPath = value;
                    TGConfig.AppConfig.WorkingDirectory.IOSAppAddDirectory = iosAddAppPath;
                }
            }
        }
        private static string iosAddAppPath;

        public static string ExportIOSAppPath
        {
            get
            {
                if (string.IsNullOrEmpty(exportIOSAppPath)) {
                    exportIOSAppPath = TGConfig.AppConfig.WorkingDirectory.IOSExportDirectory;
                }
                return exportIOSAppPath;
            }
            set
            {
                if (exportIOSAppPath != value) {
                    exportIOSAppPath = value;
                    TGConfig.AppConfig.WorkingDirectory.IOSExportDirectory = exportIOSAppPath;
                }
            }
        }
        private static string exportIOSAppPath;

        public static string ExrpotAndroidAppPath
        {
            get
            {
                if (string.IsNullOrEmpty(exportAndroidPath)) {
                    exportAndroidPath = TGConfig.AppConfig.WorkingDirectory.AndroidExportDirectory;
                }
                return exportAndroidPath;
            }
            set {
                if (exportAndroidPath != value) {
                    exportAndroidPath = value;
                    TGConfig.AppConfig.WorkingDirectory.AndroidExportDirectory = exportAndroidPath;
                }
            }
        }
        private static string exportAndroidPath;

        /// <summary>
        /// Temp folder used when copying apps to a second device; built on first read from the system
        /// temp folder and the product name.
        /// </summary>
        public static string TempExportPath
        {
            get
            {
                if(string.IsNullOrEmpty(tempExportPath))
                {
                    GetTempPath();
                }
                return tempExportPath;
            }
            // The value is not written to config, and a null or empty value makes the next read
            // rebuild the default path.
            set
            {
                tempExportPath = value;
            }
        }
        private static string tempExportPath;

        /// <summary>
        /// Only builds the path string; the folder itself is created later by the export code when
        /// it is missing.
        /// </summary>
        private static void GetTempPath()
        {
            tempExportPath = Path.Combine(Path.GetTempPath(), Application.ProductName + "App");
        }

        /// <summary>
        /// Returns a file-dialog filter pair (description and pattern), not a bare extension; any
        /// platform other than Android and iOS gets an empty string.
        /// </summary>
        public static string GetAppFormat(MobilePlatformID platForm)
        {
            string format =string.Empty;
            switch (platForm) {
                case MobilePlatformID.Android:
                    format = ANDRIOD_APP_FILTER;
                    break;
                case MobilePlatformID.IOS:
                    format = IOS_APP_FILTER;
                    break;
            }
            return format;
        }

        /// <summary>
        /// The extension must include the leading dot and is compared case-insensitively: ".APK"
        /// matches Android, but "apk" does not.
        /// </summary>
        public static bool IsSupportApp(string ext, ZALRELIN.Device.MobilePlatformID id)
        {
            string extLower = ext.ToLower();
            switch (id) {
                case MobilePlatformID.Android:
                    return ANDRIOD_APP_FORMAT == extLower;
                case MobilePlatformID.IOS:
                    return IOS_APP_FORMAT == extLower;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns null for null or zero-length data. The MemoryStream is left open because an
        /// Image made from a stream needs that stream for as long as the image exists.
        /// </summary>
        public static Image ByteToImage(byte[] data)
        {
            Image image = null;
            if (data != null && data.Length>0)
            {
                 image =Image.FromStream( new System.IO.MemoryStream(data));
            }
            return image;
        }

        /// <summary>
        /// Starts in KB and moves up a unit once the value reaches 500, so the text shows a
        /// fraction of the larger unit. Example: 600000 bytes is 585.9 KB, which becomes 0.57 MB
        /// and returns "0.57 MB". 1048576 bytes returns "1.00 MB". GB is the largest unit.
        /// </summary>
        public static string FormatSizeToStr(long size) {
            double dSize = size / 1024.0;
            string strSize = "KB";
            if (dSize >= 500) {
                strSize = "MB";
                dSize = dSize / 1024.0;
            }
            if (dSize >= 500) {
                dSize = dSize / 1024.0;
                strSize = "GB";
            }
            return string.Format("{0} {1}",dSize.ToString("0.00"),strSize);
        }

        /// <summary>
        /// The stream must support Length and Seek. Its bytes are buffered in memory and written
        /// over any existing file, and the stream is rewound so the caller can read it again.
        /// </summary>
        public static  void StreamToFile(Stream stream,string fileName)
        {
            byte[] bytes = new byte[stream.Length];
            stream.Read(bytes, 0,bytes.Length);

            // 设置当前流的位置为流的开始
            stream.Seek(0, SeekOrigin.Begin);

            FileStream fileStream = new FileStream(fileName,FileMode.Create);
            BinaryWriter bw = new BinaryWriter(fileStream);
            bw.Write(bytes);
            bw.Close();
            fileStream.Close();
        }

        /// <summary>
        /// Nothing is written when fileName is null or empty. Any exception from opening or writing
        /// is caught and dropped, so the caller gets no failure signal, but the stream is still
        /// closed.
        /// </summary>
        public static void WriteFile(byte[] pReadByte, string fileName)
        {
            FileStream pFileStream = null;
            
            try
            {
                if (!string.IsNullOrEmpty(fileName))
                {
                    pFileStream = new FileStream(fileName, FileMode.Create);
                    pFileStream.Write(pReadByte, 0, pReadByte.Length);
                }
            }
            catch
            {
            }
            finally
            {
                if (pFileStream != null)
                {
                    pFileStream.Close();
                }
            }
        }

        /// <summary>
        /// Only Android gets a store link; every other platform gets an empty string.
        /// </summary>
        public static string GetAppLink(MobilePlatformID id,string packName)
        {
            switch (id) {
                case MobilePlatformID.Android:
                    return string.Format(ANDRIOD_APP_LINK,packName);
                case MobilePlatformID.IOS:
                    return "";
                default :
                    return "";
            }
        }

        /// <summary>
        /// A missing or empty destPath returns the given list itself, unfiltered. Otherwise each
        /// app's target name is its display name with invalid characters replaced by '_', plus
        /// ".apk". When that name already exists in the folder, a confirm dialog decides whether to
        /// keep the app; apps with no clash are always kept.
        /// </summary>
        public static List<IDeviceAppItem> CheckFilesOnPC(IWin32Window owner, string destPath, List<IDeviceAppItem> sourceFiles)
        {
            if (string.IsNullOrEmpty(destPath) || !Directory.Exists(destPath)) {
                return sourceFiles;
            }
            // Listed once, before the loop, so files written during the export that follows are
            // not seen here.
            string[] directoryFiles = Directory.GetFileSystemEntries(destPath);
            List<IDeviceAppItem> results = new List<IDeviceAppItem>();
            bool shouldReplace = true;
            foreach (IDeviceAppItem srcFile in sourceFiles) {
                shouldReplace = true;
                if (CopyFileConfirmForm.ShouldShow) {
                    string name = Global.ReplaceFileNameInvliadChars(srcFile.DisplayName,'_') + ".apk";
                    if (CheckFileName(name, directoryFiles)) {
                        using (CopyFileConfirmForm dlg = new CopyFileConfirmForm(string.Format(ML.GetText("INF_FileExists", "This folder already contains a file named '{0}'. Would you like to replace the existing file?"), name), true))
                        {
                            // The dialog's checkbox only makes sense when more files may follow.
                            dlg.ShowCheckBox = sourceFiles.Count > 1;
                            shouldReplace = (dlg.ShowDialog(owner) == DialogResult.Yes);
                        }
                    }
                }
                else {
                    // Once ShouldShow has been turned off, every remaining app follows the stored
                    // ShouldOverwrite answer without prompting, whether or not its file exists.
                    shouldReplace = CopyFileConfirmForm.ShouldOverwrite;
                }
                if (shouldReplace) {
                    results.Add(srcFile);
                }
            }
            // Resets the flag so the next export prompts again.
            CopyFileConfirmForm.ShouldShow = true;
            return results;
        }

        /// <summary>
        /// Compares only the file-name part of each entry, ignoring case.
        /// </summary>
        private static bool CheckFileName(string name, string[] paths)
        {
            foreach (string path in paths) {
                if (string.Compare(Global.GetFileName(path), name, true) == 0) {
                    return true;
                }
            }
            return false;
        }
    }
}
