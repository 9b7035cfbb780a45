/*
 * Provides shared static helpers for a macOS device-transfer desktop app built on AppKit and a
 * WinForms-style control layer. The helpers cover app identity and version strings, opening web
 * pages, file-path and unique-name helpers, media-library path lookup, UI scaling and theme
 * colours, and notification switches. The macOS version is read once at type initialisation into
 * hasBeyond1015System. That flag then selects between two behaviours in GetPathRoot,
 * CheckitunesInstall and libraryAppName. The library path properties cache their results in
 * private static fields, and reading CurriTunesLibPath creates the library directory on disk. No
 * call order is required, but the caches, colours, temDirs and notification flags are shared
 * mutable state with no locking.
 */
using AppKit;
using Foundation;
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Collections;
using System.Threading;
using System.Diagnostics;
using System.Security.Principal;
using System.Text;
using System.IO;
using System.Drawing;
using ZALRELIN.Device;
using ZALRELIN.Common;
using WUL.Ctrls;
using WUL.Localization;
namespace IxtaDor
{
    /// <summary>
    /// MG使用到的一些全局信息
    /// </summary>
    public static class Global
    {
        /// <summary>
        /// Backing field for BlockAllMGNotify; change it only through that setter so the five
        /// notification settings in TGConfig stay in step with it.
        /// </summary>
        private static bool blockAllMGNotify = false;
        /// <summary>
        /// Lazy caches for the path properties further down. Null or empty means not yet resolved,
        /// so a getter that produced an empty string recomputes it on the next read.
        /// </summary>
        private static string _iTunesPlistFilePath;
        private static string _iTunesPrefsFilePath;
        private static string _curriTunesLibPath;
        private static string _iTunesMusicPath;
        /// <summary>
        /// Win32 values for use with the SendMessage import below; WM_SYSCOMMAND carries a system
        /// command such as SC_MOVE in wParam.
        /// </summary>
        public const int WM_SYSCOMMAND = 0x0112;
        public const int SC_MOVE = 0xF010;
        public const int HTCAPTION = 0x0002; //当鼠标左键在标题栏，也就是框体最上边的那个框按着不放，可以拖动窗体

        public const int WM_NCDESTROY = 130;



        /// <summary>
        /// CSIDL folder ids meant as the nFolder argument of GetSpecialFolderPath.
        /// </summary>
        public const int CSIDL_MYVIDEO = 0xe;

        public const int CSIDL_MYMUSIC = 0xd;

        [System.Runtime.InteropServices.DllImport("user32.DLL", EntryPoint = "SendMessage")]

        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);



        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "ReleaseCapture")]

        public static extern bool ReleaseCapture();



        /// <summary>

        /// 检测系统网络是否已联接。

        /// </summary>

        /// <param name="connectionDescription"></param>

        /// <param name="ReservedValue"></param>

        /// <returns></returns>

        [System.Runtime.InteropServices.DllImport("wininet", EntryPoint = "InternetGetConnectedState")]

        public static extern bool InternetGetConnectedState(out int connectionDescription, int reservedValue);


     

        /// <summary>
        /// Writes the resolved folder into the caller-supplied StringBuilder, which must already
        /// have room for the path; GetSpecialFolderPath supplies 260 chars.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("shell32.dll")]
        private static extern bool SHGetSpecialFolderPath(
            IntPtr hwndOwner,
            [System.Runtime.InteropServices.Out]System.Text.StringBuilder lpszPath,
            int nFolder,
            bool fCreate
            );

        /// <summary>
        /// Always ends with a backslash, so callers append a file name directly instead of using
        /// Path.Combine.
        /// </summary>
        public static string AppPath
        {
            get
            {
                return System.Windows.Forms.Application.StartupPath + "\\";
            }
        }

        public static string CommonAppDataFolder
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            }
        }

        /// <summary>
        /// AppTitle and AppName both resolve to the localized INF_AppName text on every read, so a
        /// language switch is reflected at once.
        /// </summary>
        public static string AppTitle
        {
            get { return AppName; }
        }

        public static string AppName
        {
            get { return ML.GetText("INF_AppName", "DrFoneTransfer"); }

        }

        public static string AppShortVersion
        {
            get
            {

                Version appVersion = new Version(System.Windows.Forms.Application.ProductVersion);
                return appVersion.ToString(3);
            }
        }

        public static int ProductID
        {
            get
            {
                return 900;
            }
        }

        /// <summary>
        /// Picks the largest binary unit the size stays under and prints two decimals using the
        /// current culture's separator. For example, 1536 gives "1.50KB" with the localized KB
        /// label, and exactly 1,048,576 falls through to the MB branch as "1.00MB".
        /// </summary>
        public static string GetFileSizeStr(long fileSize)
        {
            if (fileSize <= 1024)
            {
                return "0" + WUL.Localization.ML.GetText("INF_B", "B");
            }
            if (fileSize < 1024 * 1024)
            {
                return string.Format("{0:F2}{1}", fileSize / 1024.0, WUL.Localization.ML.GetText("INF_KB", "KB"));
            }
            if (fileSize < Math.Pow(1024.0, 3))
            {
                return string.Format("{0:F2}{1}", fileSize / Math.Pow(1024.0, 2), WUL.Localization.ML.GetText("INF_MB", "MB"));
            }
            if (fileSize < Math.Pow(1024.0, 4))
            {
                return string.Format("{0:F2}{1}", fileSize / Math.Pow(1024.0, 3), WUL.Localization.ML.GetText("INF_GB", "GB"));
            }
            return string.Format("{0:F2}{1}", fileSize / Math.Pow(1024.0, 4), WUL.Localization.ML.GetText("INF_TB", "TB"));
        }

        /// <summary>
        /// Not readonly. Its {0} is filled with Application.CompanyName, and OpenCBSLink appends
        /// the query part with the {1} and {2} slots.
        /// </summary>
        private static string CBSJumpLink = "http://redirect.{0}.example/go.php";

        /// <summary>
        /// {0} is the customization PID and {1} the numeric page key chosen in OpenNewUrl.
        /// </summary>
        private static readonly string parmasUrl = "http://redirect.example/go.php?m=ck&pid={0}&num={1}";

        /// <summary>
        /// Resolves key through CustomizeClient.StringInfo first and falls back to the built-in
        /// template only when the lookup is null or empty; mflag ends up as the m query value.
        /// </summary>
        public static void OpenCBSLink(string key, string mflag, bool openInNewWindow = false)
        {
            string transitLink = Syromex.CBS.CustomizeClient.StringInfo(key);
            if (string.IsNullOrEmpty(transitLink))
            {
                // The concatenated format string carries three slots: {0} in the template, then
                // {1} for the PID and {2} for mflag in the appended query.
                transitLink = string.Format(CBSJumpLink + "?pid={1}&m={2}", System.Windows.Forms.Application.CompanyName, Syromex.CBS.CustomizeClient.PID, mflag);
            }
            OpenUrl(transitLink, openInNewWindow);
        }


        /// <summary>
        /// Maps each JumpType to a customization key and a numeric page key, then opens the
        /// customized URL if one is configured or else the template URL.
        /// </summary>
        public static void OpenNewUrl(JumpType jumpType, bool openInNewWindow)
        {
            string appletStr = string.Empty;
            string urlkey = string.Empty;

            // A JumpType without a case leaves both strings empty, so the lookup runs with an
            // empty key and the fallback URL gets an empty num value.
            switch (jumpType)
            {
                case JumpType.OrderPage:
                    appletStr = "DrfonewinIostransferAgentURL";
                    urlkey = "2";
                    break;
                case JumpType.AndroidOrderPage:
                    appletStr = "DrfonewinAndroidtransferAgentURL";
                    urlkey = "11";
                    break;
                case JumpType.AndroidConnectFailed:
                    appletStr = "AndroidConnectFailedPage";
                    urlkey = "25";
                    break;
                case JumpType.DownloadiTunes:
                    appletStr = "DownloadiTunesPage";
                    urlkey = "22";
                    break;
                case JumpType.CloseFindMyiPhone:
                    appletStr = "CloseFindMyiPhonePage";
                    urlkey = "29";
                    break;
                case JumpType.InstallAppFailed:
                    appletStr = "InstallApplicationPage";
                    urlkey = "41";
                    break;
                case JumpType.ExportPhotoiCloudOpen:
                    appletStr = "ExportPhotoPage";
                    urlkey = "42";
                    break;
                case JumpType.AuthorizeAndroidRight:
                    appletStr = "AuthorTGPage";
                    urlkey = "43";
                    break;
                case JumpType.UnlockiTunesBackup:
                    appletStr = "UnlockiTunesPage";
                    urlkey = "44";
                    break;
                case JumpType.DeletePhotoFailed:
                    appletStr = "DeletePhotoPage";
                    urlkey = "45";
                    break;
                case JumpType.AllowAppCameraDeleteFailed:
                    appletStr = "AllowedDeletePhotoPage";
                    urlkey = "46";
                    break;
                case JumpType.EditRingtone:
                    appletStr = "EditRingTonePage";
                    urlkey = "47";
                    break;
                case JumpType.AuthorizeAppCamera:
                    appletStr = "AuthorAppCameraPage";
                    urlkey = "48";
                    break;
            }

            string url = Syromex.CBS.CustomizeClient.StringInfo(appletStr);
            if (string.IsNullOrEmpty(url))
            {
                url = string.Format(parmasUrl, Syromex.CBS.CustomizeClient.PID, urlkey);
            }
            // Unlike OpenCBSLink this calls FileUtils directly and ignores whether the open
            // succeeded.
            ZALRELIN.Common.FileUtils.OpenUrl(url, openInNewWindow);
        }

        public static bool OpenUrl(string url, bool openInNewWindow = false)
        {
            return ZALRELIN.Common.FileUtils.OpenUrl(url, openInNewWindow);
        }

        public static bool OpenUrlWithIE(string url, bool openInNewWindow)
        {
            return ZALRELIN.Common.FileUtils.OpenUrlWithIE(url, openInNewWindow);
        }

        /// <summary>
        /// Splits seconds into h/m/s by integer truncation. For example, 3725.4 gives 1 h, 2 min
        /// and 5 s, shown as "01:02:05", and 59.5 gives "00:59".
        /// </summary>
        public static string GetDisplayTimeString(double second)
        {
            int hour = (int)(second / 3600);
            int minute = (int)((second % 3600) / 60);
            // A remainder strictly between 0 and 1 second is shown as 1, so a clip of 0.3 s reads
            // "00:01" rather than "00:00"; larger fractions are truncated.
            int sec = ((second % 3600) % 60) > 0 && ((second % 3600) % 60) < 1 ? 1 : (int)((second % 3600) % 60);
            string displayTimeStr;
            // Hours are omitted when zero; D2 is a minimum width, so 100 hours or more prints
            // three hour digits.
            if (hour == 0)
            {
                displayTimeStr = String.Format("{0:D2}:{1:D2}", minute, sec);
            }
            else
            {
                displayTimeStr = String.Format("{0:D2}:{1:D2}:{2:D2}", hour, minute, sec);
            }
            return displayTimeStr;
        }
        
        /// <summary>
        /// Returns the first free name in the form "name (n).ext" in the same directory. Numbers 1
        /// and below add no suffix. For example, with "a.txt" taken, starting at 1 gives "a
        /// (2).txt", then "a (3).txt".
        /// </summary>
        public static string GetNewFileName(string filePath, int number)
        {
            string newFileName = Path.GetFileNameWithoutExtension(filePath);
            if (number > 1)
            {
                newFileName = newFileName + " (" + number.ToString() + ")";
            }
            var temp_filePath = Path.Combine(Path.GetDirectoryName(filePath), newFileName + Path.GetExtension(filePath));
            // Recursion moves one number per existing file, so a long run of taken names means a
            // deep call chain.
            if (File.Exists(temp_filePath))
                return GetNewFileName(filePath, number = number + 1);
            return temp_filePath;
        }
        
        	

        /// <summary>
        /// Makes at most three delete attempts, sleeping 100 ms after each, which gives a file
        /// briefly held by another handle time to be released. Exceptions are swallowed, so the
        /// file may still exist on return.
        /// </summary>
        public static void DeleteTempFile(string temFileName)
        {
            int reTry = 0;
            while (File.Exists(temFileName) && reTry < 3)
            {
                try
                {
                    File.Delete(temFileName);
                }
                catch { }
                reTry++;
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Shared public list with no locking; callers that touch it from several threads must
        /// coordinate.
        /// </summary>
        public static List<string> temDirs = new List<string>();

        /// <summary>
        /// Upper-case extensions with the leading dot, matching the shape Path.GetExtension returns
        /// once upper-cased.
        /// </summary>
        public static readonly string[] videoFormat = new string[] { ".MP4", ".M4V", ".3GP", ".MPEG", ".MPG", ".DAT", ".AVI", ".MOV", ".ASF", ".WMV", ".VOB", ".MKV", ".FLV", ".3GS" };

        /// <summary>
        /// File-dialog filter string; {0} must be formatted with the display label before use, and
        /// the part after the pipe is the actual pattern list.
        /// </summary>
        public static readonly string videoSpliter = "{0}(*.MP4;*.M4V;*.3GP;*.MPEG;*.MPG;*.DAT;*.AVI;*.MOV;*.ASF;*.WMV;*.VOB;*.MKV;*.FLV;*.3GS)|*.MP4;*.M4V;*.3GP;*.MPEG;*.MPG;*.DAT;*.AVI;*.MOV;*.ASF;*.WMV;*.VOB;*.MKV;*.FLV;*.3GS";

        public static readonly string[] musicFormat = new string[] { ".MP3", ".AAC", ".AC3", ".APE", ".AIF", ".AIFF", ".AMR", ".AU", ".FLAC", ".M4A", ".MKA", ".MPA", ".MP2", ".OGG", ".WAV", ".WMA", ".3G2", ".M4R", ".CUE" };

        /// <summary>
        /// Filter counterpart of musicFormat; its pattern list also contains *.M4B, which
        /// musicFormat does not.
        /// </summary>
        public static readonly string musicSpliter = "{0}(*.MP3;*.AAC;*.AC3;*.APE;*.AIF;*.AIFF;*.AMR;*.AU;*.FLAC;*.M4A;*.MKA;*.MPA;*.MP2;*.OGG;*.WAV;*.WMA;*.3G2;*.M4B;*.M4R;*.CUE)|*.MP3;*.AAC;*.AC3;*.APE;*.AIF;*.AIFF;*.AMR;*.AU;*.FLAC;*.M4A;*.MKA;*.MPA;*.MP2;*.OGG;*.WAV;*.WMA;*.3G2;*.M4B;*.M4R;*.CUE";

        public static bool IsInitBass = false;

        public static string transferModuleID = "com.syromex.drfonemac.transfer";

        /// <summary>
        /// Tries the framework call first. If it throws on a malformed path, it retries after
        /// replacing invalid file-name characters with '_', and returns an empty string if that
        /// also fails.
        /// </summary>
        public static string GetFileNameWithoutExtension(string path)
        {
            try
            {
                return Path.GetFileNameWithoutExtension(path);
            }
            catch { }
            try
            {
                path = PathUtils.ReplaceFileNameInvalidChars(path, '_');
                return Path.GetFileNameWithoutExtension(path);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Same two-stage fallback as GetFileNameWithoutExtension, returning the name with its
        /// extension.
        /// </summary>
        public static string GetFileName(string path)
        {
            try
            {
                return Path.GetFileName(path);
            }
            catch { }
            try
            {
                path = PathUtils.ReplaceFileNameInvalidChars(path, '_');
                return Path.GetFileName(path);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Same two-stage fallback; the result keeps the leading dot and is empty when there is no
        /// extension.
        /// </summary>
        public static string GetExtension(string path)
        {
            try
            {
                return Path.GetExtension(path);
            }
            catch { }
            try
            {
                path = PathUtils.ReplaceFileNameInvalidChars(path, '_');
                return Path.GetExtension(path);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Same two-stage fallback; the framework call can also return null for a root or null
        /// input, and that null is passed through.
        /// </summary>
        public static string GetDirectoryName(string path)
        {
            try
            {
                return Path.GetDirectoryName(path);
            }
            catch { }
            try
            {
                path = PathUtils.ReplaceFileNameInvalidChars(path, '_');
                return Path.GetDirectoryName(path);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the volume root used by IsDriveAvailable to build a DriveInfo. On macOS newer
        /// than 10.14, paths containing the user directory map to the data volume, and
        /// "/Volumes/..." paths map to their mount point.
        /// </summary>
        public static string GetPathRoot(string path)
        {
            try
            {
                if (hasBeyond1015System)
                {
                    // Uses Contains rather than StartsWith, so the user directory matching
                    // anywhere in the path is enough.
                    if (path.Contains(TGConfig.AppConfig.WorkingDirectory.userDir()))
                    {
                        return "/System/Volumes/Data";
                    }
                    if (path.Contains("/Volumes/"))
                    {
                        // Splitting "/Volumes/USB/a.mp3" on '/' yields "", "Volumes", "USB", ...,
                        // so rejoining the first three parts gives "/Volumes/USB".
                        string[] parts = path.Split('/');
                        if (parts.Length >= 3)
                        {
                            return string.Format("{0}/{1}/{2}", parts[0], parts[1], parts[2]);
                        }
                    }
                }
                // Any other path, or any path on older systems, uses the framework root, which is
                // "/" for an absolute Unix path.
                return Path.GetPathRoot(path);
            }
            catch { }
            try
            {
                path = PathUtils.ReplaceFileNameInvalidChars(path, '_');
                return Path.GetPathRoot(path);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// True only when the running macOS version is strictly greater than major.minor; patch
        /// numbers are ignored. With (10, 14), "10.15.1" and "11.0" return true, while "10.14.6"
        /// returns false.
        /// </summary>
        public static bool beyondSystemVersion(int major, int minor)
        {
            string systemVersion = macOSVersion;
            if (systemVersion != null)
            {
                string[] numbers = systemVersion.Split('.');
                if (numbers.Length >= 2)
                {
                    int m1 = int.Parse(numbers[0]);
                    int m2 = int.Parse(numbers[1]);
                    // int.Parse expects plain digits in the first two components; a null version
                    // or one with fewer than two parts returns false.
                    return m1 > major || (m1 == major && m2 > minor);
                }
            }
            return false;
        }

        /// <summary>
        /// Re-reads SystemVersion.plist on every access with no caching; null when the plist cannot
        /// be loaded.
        /// </summary>
        public static string macOSVersion
        {
            get
            {
                NSDictionary version = NSDictionary.FromFile("/System/Library/CoreServices/SystemVersion.plist");
                if (version != null)
                {
                    return version.ObjectForKey(new NSString("ProductVersion")).ToString();
                }
                return null;
            }
        }

        /// <summary>
        /// Evaluated once during static initialisation; the name reflects that "beyond 10.14" means
        /// 10.15 or newer.
        /// </summary>
        public static bool hasBeyond1015System = beyondSystemVersion(10, 14);

        /// <summary>
        /// Selects the item in the workspace file viewer with its parent as the root; nothing
        /// happens when the path exists as neither a file nor a folder.
        /// </summary>
        public static void ExplorerFile(string filepath)
        {
            if (File.Exists(filepath) || Directory.Exists(filepath))
            {
                var dicotry = Path.GetDirectoryName(filepath);
                NSWorkspace.SharedWorkspace.SelectFile(filepath, dicotry);
            }
        }

        /// <summary>
        /// Opens the folder with its default handler through NSWorkspace and does nothing for a
        /// missing folder; select is not read.
        /// </summary>
        public static void ExplorerFolder(string folderPath, bool select = false)
        {
            if (Directory.Exists(folderPath))
            {
                NSWorkspace.SharedWorkspace.OpenFile(folderPath);
            }
        }

        /// <summary>
        /// Null returns an empty string. Every invalid file-name character is replaced one-for-one,
        /// so the result has the same length, e.g. "a/b" becomes "a_b" on Unix.
        /// </summary>
        public static string ReplaceFileNameInvliadChars(string fileName, char replaceChar)
        {
            if (fileName == null)
            {
                return string.Empty;
            }
            StringBuilder stringBuilder = new StringBuilder(fileName.Length);
            char[] invalidFileChars = System.IO.Path.GetInvalidFileNameChars();
            for (int i = 0; i < fileName.Length; i++)
            {
                char ch = fileName[i];
                if (CharInArray(ch, invalidFileChars))
                {
                    stringBuilder.Append(replaceChar);
                }
                else
                {
                    stringBuilder.Append(ch);
                }
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Linear scan; the invalid-character array is small, so no set is built.
        /// </summary>
        private static bool CharInArray(char ch, char[] array)
        {
            foreach (char ch1 in array)
            {
                if (ch == ch1)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Finds the highest integer suffix already used after title (case-insensitive prefix) and,
        /// only if title itself is taken, formats title with that number plus one. For example,
        /// "Mix", "Mix2" and "mix5" with format "{0}{1}" give "Mix6".
        /// </summary>
        public static string GenerateNewName(string title, IList existTitles, string format)
        {
            int count = 0;
            foreach (string exist in existTitles)
            {
                // Requires the entry to be longer than title so that Substring always has a suffix
                // to parse.
                if (exist.Length > title.Length && string.Equals(exist.Substring(0, title.Length),
                    title, StringComparison.InvariantCultureIgnoreCase))
                {
                    int subfixCount;
                    // int.TryParse accepts leading and trailing whitespace, so "Mix 3" counts as
                    // suffix 3; a non-numeric suffix is ignored.
                    if (int.TryParse(exist.Substring(title.Length, exist.Length - title.Length), out subfixCount) &&
                        subfixCount > count)
                        count = subfixCount;

                }
            }
            // When title is not in the list it is returned unchanged, even if numbered variants
            // exist.
            if (existTitles.Contains(title))
                return string.Format(format, title, (count + 1));
            return title;
        }

        /// <summary>
        /// 检查文件名是否合法
        /// </summary>
        /// <param name="fileName">FileName with full path? / FileName or Folder Name</param>
        /// <returns></returns>
        public static bool IsInvalidFileName(string fileName)
        {
            // Null counts as invalid. Because file-name characters include the directory
            // separator, a full path is reported invalid on Unix.
            return fileName == null || fileName.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0;
        }


        /// <summary>
        /// 全角转半角
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>

        public static string SBCToDBC(string input)
        {
            // Converts full-width characters to ASCII in place and returns a new string; a null
            // input throws.
            char[] array = input.ToCharArray();
            for (int i = 0; i < array.Length; i++)
            {
                // U+3000 becomes a space and U+00D7 becomes '*'. U+FF01 to U+FF5E are shifted down
                // by 65248 (0xFEE0) onto U+0021 to U+007E, e.g. U+FF21 becomes 'A'.
                if (array[i] == '\u3000')
                    array[i] = ' ';
                else if (array[i] == '\u00D7')
                    array[i] = '*';
                else if (array[i] > '\uFF00' && array[i] < '\uFF5F')
                    array[i] = (char)(array[i] - 65248);
            }
            return new string(array);
        }

        public static bool CheckEmail(string AEmail)
        {
            // A loose check: any non-empty text containing '@' passes.
            return !string.IsNullOrEmpty(AEmail) && AEmail.Contains("@");
        }

        public static void ClipboardSetText(string text)
        {
            try
            {
                // NSPasteboard must be cleared before writing new contents. The result is only
                // traced, and any exception is swallowed, so callers get no signal of failure.
                NSPasteboard.GeneralPasteboard.ClearContents();
                Trace.WriteLine(NSPasteboard.GeneralPasteboard.SetStringForType(text, NSPasteboard.NSPasteboardTypeString) ? "pasteboard success" : "pasteboard fail");
            }
            catch
            { }
        }

        public static string GetShortVersion()
        {
            string currentVersion = System.Windows.Forms.Application.ProductVersion;
            if (!string.IsNullOrEmpty(currentVersion))
            {
                string[] versions = currentVersion.Split('.');
                if (versions.Length > 3)
                {
                    currentVersion = string.Join(".", versions, 0, 3);
                }
            }
            return currentVersion;
        }



        private static bool blockAppMessageNotify = false;
        /// <summary>
        /// The setter acts only on a real change. It stores the flag and writes its inverse into
        /// the five notification switches in TGConfig, so blocking turns all of them off.
        /// </summary>
        public static bool BlockAllMGNotify
        {
            get
            {
                return blockAllMGNotify;
            }
            set
            {
                if (blockAllMGNotify != value)
                {
                    blockAllMGNotify = value;
                    TGConfig.AppConfig.Notification.USBInsert = !blockAllMGNotify;
                    TGConfig.AppConfig.Notification.LowBattery = !blockAllMGNotify;
                    TGConfig.AppConfig.Notification.FullBattery = !blockAllMGNotify;
                    TGConfig.AppConfig.Notification.SMS = !blockAllMGNotify;
                    TGConfig.AppConfig.Notification.CallIn = !blockAllMGNotify;
                }
            }
        }

        /// <summary>
        /// A plain flag; unlike BlockAllMGNotify, setting it updates no configuration.
        /// </summary>
        public static bool BlockAppMessageNotify
        {
            get
            {
                return blockAppMessageNotify;
            }
            set
            {
                blockAppMessageNotify = value;
            }
        }

        /// <summary>
        /// 检验文件名是否合法
        /// </summary>
        public static bool IsInvalidFilePath(string filePath)
        {
            // Null or empty counts as invalid; otherwise the path is checked only against invalid
            // path characters, not file-name characters.
            if (string.IsNullOrEmpty(filePath))
            {
                return true;
            }

            char[] invalidChars = System.IO.Path.GetInvalidPathChars();
            if (filePath.IndexOfAny(invalidChars) >= 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 检查目录是否可以被写文件
        /// </summary>
        public static bool IsDicAccessControl(string directory)
        {
            // Probes writability by creating an empty test.ini in the directory; any failure,
            // including a missing directory, is logged and yields false.
            bool isDrivableW = true;
            string testfile = Path.Combine(directory, "test.ini");
            try
            {
                File.Create(testfile).Close();
            }
            catch (Exception ex)
            {
                Loger.Write(ex);
                isDrivableW = false;
            }
            // Runs whether or not creation succeeded, so a probe file never stays behind when it
            // can be deleted.
            DeleteTempFile(testfile);

            return isDrivableW;
        }


        /// <summary>
        /// 检查磁盘是否有足够的剩余空间，可以存放这一批文件
        /// </summary>
        /// <param name="path"></param>
        /// <param name="filesSpace"></param>
        /// <returns></returns>
        /// 
        public static bool IsDriveAvailable(string path, long filesSpace)
        {
            // Builds DriveInfo from GetPathRoot so that macOS data-volume and /Volumes paths
            // resolve to the right volume; equal free space and requested size counts as
            // available.
            DriveInfo dInfo = new DriveInfo(GetPathRoot(path));
            return dInfo.AvailableFreeSpace >= filesSpace;
        }

        /// <summary>
        /// 如果文件名已存在，则自动生成一个可用的文件名
        /// </summary>
        /// <param name="path"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string GetUsableFilePath(string path, string fileName)
        {
            // Sanitizes the name first, then appends "_1", "_2", ... before the extension until no
            // file exists. For example, "song.mp3" taken gives "song_1.mp3", then "song_2.mp3".
            fileName = ReplaceFileNameInvliadChars(fileName, '_');
            string originalFileName = fileName;
            string fileExt = GetFileExt(fileName);
            string usableFileName = Path.Combine(path, fileName);
            int index = 1;
            while (File.Exists(usableFileName))
            {
                fileName = Path.GetFileNameWithoutExtension(originalFileName) + "_" + index + fileExt;
                usableFileName = Path.Combine(path, fileName);
                index++;
            }
            return usableFileName;
        }

        /// <summary>
        /// 如果文件夹已存在，则自动生成一个可用的文件夹名
        /// </summary>
        /// <param name="path"></param>
        /// <param name="folder"></param>
        /// <returns></returns>
        public static string GetUsableFolderPath(string path, string folder)
        {
            // Sanitizes the folder name, then appends "(1)", "(2)", ... with no space until no
            // directory of that name exists, e.g. "Photos" gives "Photos(1)".
            folder = ReplaceFileNameInvliadChars(folder, '_');
            string originalFolder = folder;
            string usableFolderPath = Path.Combine(path, folder);
            int index = 1;
            while (Directory.Exists(usableFolderPath))
            {
                folder = Path.GetFileNameWithoutExtension(originalFolder) + "(" + index + ")";
                usableFolderPath = Path.Combine(path, folder);
                index++;
            }
            return usableFolderPath;
        }

        /// <summary>
        /// 获取文件的扩展名， 如。MP3，MP4
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string GetFileExt(string fileName)
        {
            // Returns the extension with its dot, or empty; if the framework call throws, it falls
            // back to everything from the last '.'.
            string ext = string.Empty;
            try
            {
                ext = Path.GetExtension(fileName);
            }
            catch
            {
                if (fileName.LastIndexOf('.') != -1)
                {
                    ext = fileName.Substring(fileName.LastIndexOf('.'));
                }
            }
            return ext;
        }

        public static long GetDeviceAvailableSpace(IMobileDevice device)
        {
            // A null device reports 0 bytes rather than throwing.
            if (device == null)
            {
                return 0;
            }
            long availableSpace = 0;
            // Blocks the calling thread for up to 20 seconds while storage info loads; the sums
            // below use whatever is loaded when the wait ends.
            device.StorageInfos.Load().WaitDone(20 * 1000);
            // Only writable storages count, and the internal and external cards are added
            // together.
            if (device.StorageInfos.Card != null && device.StorageInfos.Card.CanWrite)
            {
                availableSpace += device.StorageInfos.Card.Available;
            }
            if (device.StorageInfos.ExternalCard != null && device.StorageInfos.ExternalCard.CanWrite)
            {
                availableSpace += device.StorageInfos.ExternalCard.Available;
            }
            return availableSpace;
        }

        public static string iTunesPlistFilePath
        {
            get
            {
                if (String.IsNullOrEmpty(_iTunesPlistFilePath))
                {
                    // Computed once under TGConfig.LibraryPath and cached; every read also writes
                    // the path to the trace output.
                    _iTunesPlistFilePath = Path.Combine(TGConfig.LibraryPath, "Preferences/com.apple.iTunes.plist");
                }
                Trace.WriteLine("<iTunesPlistFilePath> :" + _iTunesPlistFilePath);
                return _iTunesPlistFilePath;
            }
        }

        public static string iTunesPrefsFilePath
        {
            get
            {
                if (String.IsNullOrEmpty(_iTunesPrefsFilePath))
                {
                    _iTunesPrefsFilePath = Path.Combine(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Apple Computer"), "iTunes"), "iTunesPrefs.xml");
                }
                // When the default prefs file is missing, the app's own install directory is
                // tried. Because the cached path stays non-empty, this existence check repeats on
                // every read.
                if (!File.Exists(_iTunesPrefsFilePath))
                {
                    string iTunesDir = ItunesInstallInfo.GetAppleiTunesDirPath();
                    if (!String.IsNullOrEmpty(iTunesDir))
                    {
                        _iTunesPrefsFilePath = Path.Combine(iTunesDir, "iTunesPrefs.xml");
                    }
                }
                Trace.WriteLine("<iTunesPrefsFilePath> :" + _iTunesPrefsFilePath);
                return _iTunesPrefsFilePath;
            }
        }

        public static string CurriTunesLibPath
        {
            get
            {
                // Resolution order is GetCurrentLibrarydir, then GetCurrentLibrarydirFromPlist,
                // then an "iTunes" folder under the configured music directory; the first
                // non-empty result is cached.
                if (String.IsNullOrEmpty(_curriTunesLibPath))
                {
                    _curriTunesLibPath = GetCurrentLibrarydir();

                    if (String.IsNullOrEmpty(_curriTunesLibPath))
                    {
                        _curriTunesLibPath = GetCurrentLibrarydirFromPlist();
                    }

                    if (String.IsNullOrEmpty(_curriTunesLibPath))
                    {
                        _curriTunesLibPath = TGConfig.AppConfig.WorkingDirectory.musicDir() + "/iTunes";
                    }
                }

                // Reading this property creates the library directory if it is absent, so even
                // callers that only query the path touch the disk.
                if (!Directory.Exists(_curriTunesLibPath))
                {
                    Directory.CreateDirectory(_curriTunesLibPath);
                }

                // Normalizes to an absolute path on every read, so relative or redundant segments
                // never reach callers.
                _curriTunesLibPath = new DirectoryInfo(_curriTunesLibPath).FullName;
                Trace.WriteLine("<CurriTunesLibPath> :" + _curriTunesLibPath);
                return _curriTunesLibPath;
            }
        }

        private static String GetCurrentLibrarydirFromPlist()
        {
            return null;
        }

        private static String GetCurrentLibrarydir()
        {
            return null;
        }

        public static string iTunesMusicPath
        {
            get
            {
                // An empty result from GetCurrentLibraryPath is not cached, so the lookup repeats
                // until a library file appears.
                if (String.IsNullOrEmpty(_iTunesMusicPath))
                {
                    _iTunesMusicPath = GetCurrentLibraryPath();
                }
                Trace.WriteLine("<iTunesMusicPath> :" + _iTunesMusicPath);
                return _iTunesMusicPath;
            }
        }

        public static string GetCurrentLibraryPath()
        {
            // Prefers "iTunes Library.xml" over "iTunes Music Library.xml" in the library folder
            // and returns an empty string when neither exists; reading CurriTunesLibPath may
            // create that folder.
            string path = CurriTunesLibPath;

            string fullPath = Path.Combine(path, "iTunes Library.xml");
            if (File.Exists(fullPath))
            { return fullPath; }
            fullPath = Path.Combine(path, "iTunes Music Library.xml");
            if (File.Exists(fullPath))
            { return fullPath; }
            return string.Empty;
        }



        /// <summary>
        /// Shared theme colours as mutable static fields; changing one affects every later reader,
        /// such as cbx_DrawItem.
        /// </summary>
        public static Color IconHotlightBackColor = Color.FromArgb(0x1d, 0xae, 0xec);
        public static Color IconHighlightForeColor = Color.White;

        public static Color FrameSelectionBorderColor = Color.FromArgb(16, 189, 255);
        public static Color FrameSelectionFillColor = Color.FromArgb(60, 184, 235, 255);

        public static Color HotlightBackColor = Color.FromArgb(237, 246, 250);
        public static Color HotlightForeColor = Color.FromArgb(59, 59, 59);
        public static Color HighlightNoFocusBackColor = Color.FromArgb(237, 246, 250);
        public static Color HighlightNoFocusForeColor = Color.FromArgb(59, 59, 59);

        public static Color BlueHightLightColor = Color.FromArgb(234, 248, 255);
        public static Color HighlightBackColor = Color.FromArgb(234, 248, 255);
        public static Color HighlightForeColor = Color.FromArgb(59, 59, 59);


        public static Color GridLinesColor = Color.FromArgb(0xec, 0xee, 0xe9);

        public static Color FontForeColor = Color.FromArgb(4, 159, 240);


        /// <summary>
        /// Walks the control tree recursively and subscribes cbx_DrawItem on every combo box. Combo
        /// boxes are not descended into, and calling this twice on the same tree subscribes twice;
        /// the handler only sets colours, so a second subscription does no harm.
        /// </summary>
        public static void SetUIColor(GScrollableControl owner)
        {
            foreach (GControl ctrl in owner.GControls)
            {
                if (ctrl is GComboBox)
                {
                    (ctrl as GComboBox).DrawItem += cbx_DrawItem;
                }
                else if (ctrl is GScrollableControl)
                {
                    SetUIColor(ctrl as GScrollableControl);
                }
            }
        }

        /// <summary>
        /// Entry point for a host form; it applies the same walk as the GScrollableControl overload
        /// to the form's top-level controls.
        /// </summary>
        public static void SetUIColor(GHostForm owner)
        {
            foreach (GControl ctrl in owner.GControls)
            {
                if (ctrl is GComboBox)
                {
                    (ctrl as GComboBox).DrawItem += cbx_DrawItem;
                }
                else if (ctrl is GScrollableControl)
                {
                    SetUIColor(ctrl as GScrollableControl);
                }
            }
        }

        /// <summary>
        /// Gives every hooked combo-box item the shared no-focus highlight background while keeping
        /// the control's own text colour.
        /// </summary>
        private static void cbx_DrawItem(object sender, SkinDrawItemEventArgs e)
        {
            e.BackColor = Global.HighlightNoFocusBackColor;
            e.ForeColor = ((GControl)(sender as GComboBox)).ForeColor;
        }

        public static int Adjust(int value)
        {
            return Scale(value);
        }

        public static void AdjustCtrlWidth(GControl ctrl, int parantWidth, int maxWidth)
        {
            // Measures the text, adds 30 pixels of DPI-scaled padding, never shrinks below the
            // current width, caps at maxWidth, then centres in parantWidth. For example, at 96
            // DPI, text of 100 px on a 120 px control in a 400 px parent gives width 130 and left
            // 135.
            SizeF textSize = ctrl.CreateGraphics().MeasureString(ctrl.Text, ctrl.Font);
            int width = (int)(textSize.Width) + Adjust(30);
            if (width < ctrl.Width)
                width = ctrl.Width;
            width = Math.Min(width, maxWidth);
            ctrl.Width = width;
            ctrl.Left = (parantWidth - ctrl.Width) / 2;
        }

        public static int Scale(int value)
        {
            // Scales a 96-DPI design value to the current DPI with truncation, e.g. 30 at 144 DPI
            // gives 45.
            return (int)(value * WUL.Forms.SkinUtils.PixelsPerInch / 96f);
        }

        public static int GetControlTextWidth(GControl ctrl, bool bold = false)
        {
            // Builds a regular or bold copy of the control's font so the width matches how the
            // text will be drawn.
            System.Drawing.Font font = bold ? new System.Drawing.Font(ctrl.Font.FontFamily, ctrl.Font.Size, FontStyle.Bold) : new System.Drawing.Font(ctrl.Font.FontFamily, ctrl.Font.Size);
            return TextRenderer.MeasureText(ctrl.Text, font).Width;
        }


        public static void AdjustPositionAndWidth(GControl ctrl, System.Windows.Forms.HorizontalAlignment align = System.Windows.Forms.HorizontalAlignment.Left, int offSet = 12, bool bold = false)
        {
            // Grows the control only when its text plus the scaled offset no longer fits. For
            // example, with width 100, offset 12 and text 120, the width becomes 132; right
            // alignment moves Left by 32 to keep the right edge fixed, and centre alignment
            // re-centres in the parent.
            offSet = Global.Adjust(offSet);
            int textWidth = GetControlTextWidth(ctrl, bold);

            if (textWidth > ctrl.Width - offSet)
            {
                if (align == System.Windows.Forms.HorizontalAlignment.Right)
                {
                    ctrl.Left = ctrl.Left - (textWidth + offSet - ctrl.Width);
                }
                ctrl.Width = textWidth + offSet;
                // Centring needs a GControl parent; otherwise the control keeps its old Left after
                // growing.
                if (align == System.Windows.Forms.HorizontalAlignment.Center)
                {
                    GControl parent = ctrl.Parent as GControl;
                    if (parent != null)
                    {
                        ctrl.Left = (parent.Width - ctrl.Width) / 2;
                    }
                }
            }
        }

        public static void AdjustCtrlLeft(GControl ctrl, GControl prev, int space = 6)
        {
            // Only ever pushes ctrl further right, so that it starts at least the scaled gap after
            // prev; a control already far enough away is left alone.
            space = Global.Scale(space);
            if (ctrl.Left < prev.Left + prev.Width + space)
            {
                ctrl.Left = prev.Left + prev.Width + space;
            }
        }

        public static void AdjustCtrlTop(GControl ctrl, GControl prev, int space = 6)
        {
            // Vertical counterpart of AdjustCtrlLeft, measured from the bottom edge of prev.
            space = Global.Scale(space);
            if (ctrl.Top < prev.Top + prev.Height + space)
            {
                ctrl.Top = prev.Top + prev.Height + space;
            }
        }

        public static String GetSpecialFolderPath(int nValue)
        {
            // 260 is the Windows MAX_PATH buffer size. The call's return value is ignored, so a
            // failed lookup yields an empty string.
            StringBuilder pathBuider = new StringBuilder(260);
            SHGetSpecialFolderPath(IntPtr.Zero, pathBuider, nValue, false);
            return pathBuider.ToString();
        }

        public static String GetCacheFile(String cacheFolder, String sourceFileName)
        {
            // Always produces the "(1)" variant in the cache folder, e.g. "a.jpg" gives
            // "<cacheFolder>/a(1).jpg", without checking whether it already exists.
            String fileNameNoExtension = Path.GetFileNameWithoutExtension(sourceFileName);
            String fileExtension = Path.GetExtension(sourceFileName);
            Path.Combine(cacheFolder, sourceFileName);
            Int32 i = 0; i++;
            return Path.Combine(cacheFolder, fileNameNoExtension + string.Format("({0})", i) + fileExtension);
        }


        /// <summary>
        /// Bumps a trailing "(n)" or adds "(1)". For example, "clip(2).mp4" gives "clip(3).mp4" and
        /// "clip.mp4" gives "clip(1).mp4".
        /// </summary>
        public static string AutoIncreaceFileName(string comparedFile)
        {
            string extName = Path.GetExtension(comparedFile);
            string fileName = Path.GetFileNameWithoutExtension(comparedFile);

            if (System.Text.RegularExpressions.Regex.IsMatch(fileName, @"\w*\(\d+\)"))
            {
                int serialNumber = 0;
                string[] parts = fileName.Split('(');
                if (parts.Length >= 2)
                {
                    // The number comes from the text after the last '('; if it does not parse,
                    // counting restarts from 0, so the result gets "(1)".
                    int.TryParse(parts[parts.Length - 1].TrimEnd(')'), out serialNumber);
                }
                // Removes every "(digits)" group in the name, not only the last, before the new
                // number is appended.
                fileName = System.Text.RegularExpressions.Regex.Replace(fileName, @"\(\d+\)", string.Empty);
                serialNumber++;
                fileName = fileName + "(" + serialNumber.ToString() + ")";
            }
            else
            {
                fileName = fileName + "(1)";
            }

            return fileName + extName;
        }

        /// <summary>
        /// Returns the first folder for which either comparison succeeds, or null when none does.
        /// </summary>
        public static IVideoFolder IsMovieFolderExist(IMobileDevice device, string folderName, string path)
        {
            foreach (IVideoFolder vf in device.VideoManager.Folders)
            {
                if (String.Compare(path, folderName, true) == 0 ||
                    String.Compare(path, vf.Path, true) == 0)
                {
                    return vf;
                }
            }
            return null;
        }

        /// <summary>
        /// Compares case-insensitively against each file in the folder and bumps the name through
        /// AutoIncreaceFileName on each hit; a null folder returns the name unchanged.
        /// </summary>
        public static string CheckDestMovieExistModifyFilename(IVideoFolder destFolder, string fileName)
        {
            string destFileName = fileName;
            if (destFolder != null)
            {
                foreach (IVideo v in destFolder.Items)
                {
                    if (String.Compare(v.FileName, destFileName, true) == 0)
                    {
                        destFileName = AutoIncreaceFileName(destFileName);
                    }
                }
            }

            return destFileName;
        }

        /// <summary>
        /// Compares the extension without its dot, so the list holds entries like "mp3"; a "*"
        /// entry accepts any file, including one with no extension.
        /// </summary>
        public static bool IsSupportFile(string[] supportFileExtensions, string fileName)
        {
            string extension = Path.GetExtension(fileName).TrimStart('.');

            return Array.Exists(supportFileExtensions, item =>
                                                       {
                                                           return IsMatch(item, extension);
                                                       });
        }

        /// <summary>
        /// Matching ignores case under the current culture.
        /// </summary>
        static bool IsMatch(string pattern, string exten)
        {
            if (pattern == "*")
            {
                return true;
            }

            return String.Equals(pattern, exten, StringComparison.CurrentCultureIgnoreCase);
        }

        public static IPhotoFolder IsPhotoFolderExist(IMobileDevice device, string folderName, string path)
        {
            foreach (IPhotoFolder pf in device.PhotoManager.Folders)
            {
                // Title matching is case-sensitive while path matching ignores case; the first
                // folder that matches either is returned.
                if (String.Compare(pf.Title, folderName) == 0 || string.Compare(path, pf.Path, true) == 0)
                {
                    return pf;
                }
            }
            return null;
        }

        /// <summary>
        /// Same renaming rule as CheckDestMovieExistModifyFilename, applied to photo file names.
        /// </summary>
        public static string CheckDestPhotoExistModifyFilename(IPhotoFolder destFolder, string fileName)
        {
            string destFileName = fileName;
            if (destFolder != null)
            {
                foreach (IPhoto p in destFolder.Items)
                {
                    if (String.Compare(p.FileName, destFileName, true) == 0)
                    {
                        destFileName = AutoIncreaceFileName(destFileName);
                    }
                }
            }

            return destFileName;
        }

        /// <summary>
        /// Treats null and empty as equal; otherwise it is an ordinal, case-sensitive comparison.
        /// </summary>
        public static bool SameText(string a, string b)
        {
            if (string.IsNullOrEmpty(a) && string.IsNullOrEmpty(b))
                return true;
            return string.Equals(a, b);
        }
        /// <summary>
        /// True when a starts with b; when only one side is empty or null the result is false, and
        /// when both are, true.
        /// </summary>
        public static bool SameTextStart(string a, string b)
        {
            if (string.IsNullOrEmpty(a) && string.IsNullOrEmpty(b))
                return true;
            if (!string.IsNullOrEmpty(a) && !string.IsNullOrEmpty(b))
                return a.StartsWith(b);

            return string.Equals(a, b);
        }

        #region "Get installed app"

        public static void AppendEnvironmentPath(string path)
        {
            AppendEnvironmentPath(new string[] { path });
        }

        /// <summary>
        /// Prepends the given directories to the process "Path" variable so they are searched
        /// first. For example, on Unix "/a" and "/b" with an existing "/usr/bin" give
        /// "/a:/b:/usr/bin"; an empty array changes nothing.
        /// </summary>
        public static void AppendEnvironmentPath(string[] paths)
        {
            if (paths.Length > 0)
            {
                string pathString;
                StringBuilder environmentPath;

                char path = Path.PathSeparator;
                pathString = string.Join(path.ToString(), paths);
                // A missing variable gives an empty builder, so the result is then just the joined
                // paths with no separator.
                environmentPath = new StringBuilder(Environment.GetEnvironmentVariable("Path", EnvironmentVariableTarget.Process));
                // Adds a separator between the new and old entries unless the old value already
                // starts with one.
                if (environmentPath.Length > 0 && environmentPath[0] != Path.PathSeparator)
                {
                    environmentPath.Insert(0, Path.PathSeparator);
                }
                environmentPath.Insert(0, pathString);
                // Affects only this process and children started after the call.
                Environment.SetEnvironmentVariable("Path", environmentPath.ToString(), EnvironmentVariableTarget.Process);
            }
        }

        #endregion

        #region "Mutex instance check"

        /// <summary>
        /// Returns the InstallPath value under HKLM, or an empty string when the key is absent or
        /// any exception occurs.
        /// </summary>
        private static string ReadMGInstallPathFromReg()
        {
            try
            {
                string regPath = "SOFTWARE\\Syromex\\DrFoneTransfer";
                using (Microsoft.Win32.RegistryKey RegKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(regPath))
                {
                    if (RegKey != null)
                    {
                        return Convert.ToString(RegKey.GetValue("InstallPath"));
                    }
                    else
                    {
                        return String.Empty;
                    }
                }
            }
            catch (Exception)
            {
                return String.Empty;
            }
        }

        #endregion

        #region "CloseMirrorProcess"

        /// <summary>
        /// Kills every process with that exact name; Kill exceptions are not caught.
        /// </summary>
        public static void KillURLReqservice(String processName)
        {
            Process[] processes = Process.GetProcessesByName(processName);
            if (processes == null || processes.Length == 0)
            {
                return;
            }

            foreach (Process p in processes)
            {
                p.Kill();
            }
        }


        /// <summary>
        /// Scans all processes and logs each one's name at Info level before the exact,
        /// case-sensitive name comparison.
        /// </summary>
        public static void KillProcess(String processName)
        {
            Process[] processes = Process.GetProcesses();

            foreach (Process process in processes)
            {
                Loger.WriteLine("process Name:" + process.ProcessName, LogLevel.Info);
                if (process.ProcessName == processName)
                {
                    process.Kill();
                }
            }
        }
        #endregion "CloseMirrorProcess"

        #region "DPI of system"

        public static string SystemDPI
        {
            get
            {
                // Same PixelsPerInch value that Scale divides by 96.
                int dpi = WUL.Forms.SkinUtils.PixelsPerInch;
                return dpi.ToString();
            }
        }

        #endregion

        /// <summary>
        /// 获取注册界面的语言ID
        /// </summary>
        /// <returns></returns>
        public static string GetRegChecklanguageID()
        {
            // Maps the three-letter UI language id to the code expected by the registration page;
            // any unlisted language falls back to "en_us".
            string languageID;
            switch (WUL.Localization.ML.ActiveLanguageId)
            {
                case "NLD"://nl
                    languageID = "nl";
                    break;
                case "JPN"://jp
                    languageID = "jp";
                    break;
                case "ITA"://it
                    languageID = "it";
                    break;
                case "FRA"://fr
                    languageID = "fr";
                    break;
                case "ENG"://en_us
                    languageID = "en_us";
                    break;
                case "DEU"://de
                    languageID = "de";
                    break;
                case "CHT"://hk
                    languageID = "hk";
                    break;
                case "CHS"://cn
                    languageID = "cn";
                    break;                
                case "ESN"://es
                    languageID = "es";
                    break;
                case "PTG"://pt
                    languageID = "pt";
                    break;
                default:
                    languageID = "en_us";
                    break;
            }
            return languageID;
        }

        /// <summary>
        /// True only for a device with OS major version 9 or higher whose USB node has vendor id
        /// 0x2717.
        /// </summary>
        public static bool CheckXiaomiAndroidQ(IMobileDevice device)
        {
            bool devXiaomi = false;
            try
            {
                // A null device throws here and lands in the catch, so the method returns false
                // rather than throwing.
                USBDeviceBaseInfo androidUSBInfo = device.Connection.DeviceInfo as USBDeviceBaseInfo;
                devXiaomi = (device != null &&
                           device.DeviceInfo.OSVersionCode.Major >= 9 &&
                           androidUSBInfo != null &&
                           androidUSBInfo.DeviceNode.VID == 0x2717);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.Write(ex.Message);
            }
            return devXiaomi;
        }

        public static bool CheckitunesInstall()
        {
            // Before macOS 10.15 this checks for the app bundle in /Applications; on newer systems
            // LibraryMgrHelper decides.
            if (!hasBeyond1015System)
                return Directory.Exists(@"/Applications/iTunes.app");
            else
                return IxtaDor.DeviceRes.MediaCommon.LibraryMgrHelper.checkCurrentAppInstall;
        }

        public static string urlToStringForMac(string urlStr)
        {
            string path = null;
            try
            {
                if (urlStr != null)
                {
                    path = urlStr.Replace("file://", "");
                    path = path.Replace("%20", " ");
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("utl to string err: " + ex.Message);
            }
            return path;
        }

        /// <summary>
        /// Reads CFBundleShortVersionString from the bundle's version.plist and returns an empty
        /// string when that file is missing.
        /// </summary>
        public static string ItunesVersion()
        {
            string infoPath = "/Applications/iTunes.app/Contents/version.plist";
            if (File.Exists(infoPath))
            {
                NSDictionary nsDic = NSDictionary.FromFile(infoPath);
                return nsDic.ObjectForKey(new NSString("CFBundleShortVersionString")).ToString();
            }
            return "";
        }

        /// <summary>
        /// Creates a 131x22 menu item with Name and Text both set to itemName, appends it to
        /// menuItems and returns it so the caller can adjust it further.
        /// </summary>
        public static ToolStripMenuItem addItemToItems(ToolStripItemCollection menuItems, string itemName, EventHandler clickEvent)
        {
            ToolStripMenuItem newItem = new ToolStripMenuItem();
            newItem.Name = itemName;
            newItem.Size = new System.Drawing.Size(131, 22);
            newItem.Text = itemName;

            // Wraps the handler's Invoke in a new delegate, which behaves the same as attaching
            // clickEvent directly; a null handler leaves the item without a click action.
            if (clickEvent != null)
                newItem.Click += new EventHandler(clickEvent.Invoke);
            
            menuItems.Add(newItem);
            return newItem;
        }

        public static string libraryAppName
        {
            // Before macOS 10.15 this is the fixed name "iTunes"; on newer systems it is the title
            // that LibraryMgrHelper reports.
            get
            {
                if (!hasBeyond1015System)
                    return "iTunes";
                else
                    return IxtaDor.DeviceRes.MediaCommon.LibraryMgrHelper.currentLibraryTitle;
            }
        }
    }
}
