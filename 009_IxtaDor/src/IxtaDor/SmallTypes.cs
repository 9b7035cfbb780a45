using System;
using System.Runtime.InteropServices;

namespace IxtaDor
{
    /// <summary>
    /// Pastes the copied or cut device items into a folder on the computer.
    /// </summary>
    public delegate void PasteCallBack(string targetFolder, bool isCut);

    public enum IconSize
    {
        Large,
        Small,
    }

    /// <summary>
    /// The pages Global.OpenNewUrl opens, each with its own link key.
    /// </summary>
    public enum JumpType
    {
        OrderPage,
        AndroidOrderPage,
        AndroidConnectFailed,
        DownloadiTunes,
        CloseFindMyiPhone,
        InstallAppFailed,
        ExportPhotoiCloudOpen,
        AuthorizeAndroidRight,
        UnlockiTunesBackup,
        DeletePhotoFailed,
        AllowAppCameraDeleteFailed,
        EditRingtone,
        AuthorizeAppCamera,
    }

    /// <summary>
    /// The Windows shell's file information call.
    /// </summary>
    public static class FileShell32
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);
    }
}
