using System;
using System.Collections;
using System.Collections.Generic;

namespace ZALRELIN.Device
{
    /// <summary>What a Wi-Fi transfer item carries; same order as the wire's Message, HTTPLink, Files.</summary>
    public enum ItemType
    {
        TEXT = 0,
        LINK = 1,
        FILE = 2
    }

    /// <summary>The kind of a transferred file.</summary>
    public enum FileType
    {
        UnSupport = -1,
        UNKNOWN = 0,
        Normal = UNKNOWN,
        Image,
        Video,
        Audio,
        Doc,
        APK,
        PDF,
        PPT,
        ZIP,
        EXCEL,
        TXT
    }

    /// <summary>A text, link or file sent to or received from a Wi-Fi phone.</summary>
    public interface IFileItem
    {
        string Guid { get; }

        string DeviceID { get; }

        string Name { get; }

        string Content { get; }

        string LocalPath { get; }

        string DownloadPath { get; }

        ItemType Type { get; }

        long Size { get; }

        DateTime CreateTime { get; }

        DateTime ModifyTime { get; }

        string Status { get; }

        string Progress { get; }

        bool IsDownload { get; }

        bool IsSender { get; }

        string Owner { get; }

        /// <summary>The transfer of the item's file; null for texts and links.</summary>
        IAsyncTask GetFileTask();

        void StartFileTask();
    }

    public interface IFileItemList : ICollection
    {
        IFileItem this[int index] { get; set; }
    }

    /// <summary>A notification mirrored from a Wi-Fi phone.</summary>
    public interface INoticeItem
    {
        string PackageName { get; }

        string AppName { get; }

        /// <summary>Local path of the app's icon.</summary>
        string AppIcon { get; }

        string Title { get; }

        string Text { get; }

        DateTime Time { get; }
    }

    public interface INoticeItemList : ICollection
    {
        INoticeItem this[int index] { get; set; }
    }

    /// <summary>An app of a Wi-Fi phone that sends notifications; muted apps are not shown.</summary>
    public interface IAppInfo
    {
        string PackageName { get; }

        string DeviceID { get; }

        string Name { get; }

        string IconPath { get; }

        bool MuteFlg { get; }
    }

    public delegate void ReceiveDateEventHandler(ItemType type, IFileItem item);

    public delegate void ReceiveNoticeEventHandler(INoticeItem item);

    /// <summary>Texts, links and files exchanged with a Wi-Fi phone.</summary>
    public interface IFileTransferManager
    {
        event ReceiveDateEventHandler ReceiveData;

        List<IFileItem> SendFiles(string[] files);

        IFileItem SendMessage(string text);
    }

    /// <summary>The notifications of a Wi-Fi phone.</summary>
    public interface INoticeManager
    {
        event ReceiveNoticeEventHandler ReceiveNotice;

        INoticeItemList NoticeItems { get; }

        /// <summary>Mutes the app's notifications.</summary>
        bool AddToBlackList(string packageName);

        bool RemoveFromBlackList(string packageName);

        bool DeleteNotice(List<INoticeItem> notices);
    }

    /// <summary>A phone connected over Wi-Fi through its companion app.</summary>
    public interface IMobileSocketDevice
    {
        IFileTransferManager FileTransferManager { get; }

        INoticeManager NoticeManager { get; }

        bool HasFilePermission { get; }

        bool HasNotifyPermission { get; }

        /// <summary>Asks the phone whether notifications may be read; openSetting shows the phone's setting.</summary>
        bool CheckNotifyPermission(bool openSetting);

        /// <summary>The phone's apps by package name.</summary>
        Dictionary<string, IAppInfo> AppDic { get; }

        event EventHandler DeviceInfoUpdate;
    }
}
