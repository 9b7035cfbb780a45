using System;
using System.Collections.Generic;

namespace ZALRELIN.Device
{
    [Flags]
    public enum AppAttributes
    {
        None = 0,
        NotRemovable = 1
    }

    /// <summary>Where an app is installed.</summary>
    public enum AppInstallMedia
    {
        None = 0,
        Auto = 1,
        Memory = 2,
        Internal = Memory,
        SDCard = 3
    }

    /// <summary>Android package manager install results.</summary>
    public enum AndroidAppInstallErrorCode
    {
        Failed_Already_Exists = -1,
        Install_failed_invalid_apk = -2,
        Failed_No_Space = -4,
        Failed_Update_Incompatible = -7,
        Failed_Shared_User_Incompatible = -8,
        Failed_Miss_Component = -9,
        Failed_Dexopt = -11,
        Failed_Older_Sdk = -12,
        Failed_Conflicting_Provider = -13,
        Failed_Container_Error = -18,
        Install_failed_media_unavalable = -20,
        Failed_Manifest_Malformed = -100,
        Failed_No_Certificates = -103,
        Failed_Inconsistent_Certificates = -104,
        Failed_Unexpected_Exception = -110
    }

    /// <summary>Error codes of the Android helper app's calls.</summary>
    public static class AndroidAPIErrors
    {
        public const int NoError = 0;
    }

    /// <summary>An app of the phone; Get reads its package, Put installs one.</summary>
    public interface IDeviceAppItem : IFileMedia, IThumbnailMedia, IMobileItemSync, ITimeObject
    {
        string DisplayName { get; }

        string PackageName { get; }

        string Version { get; }

        int VersionCode { get; }

        bool IsSystem { get; }

        long DataSize { get; }

        AppAttributes AppAttributes { get; }

        /// <summary>Raised when an install over Wi-Fi has finished on the phone.</summary>
        event EventHandler WiFiInstallCompleted;
    }

    public interface IAndroidDeviceAppItem : IDeviceAppItem
    {
        /// <summary>Reads the sizes and labels that the app list leaves out.</summary>
        IAsyncTask LoadAllInfo(SyncCompletedHandler completed, object userState);
    }

    public interface IDeviceAppList : IList<IDeviceAppItem>, IMobileReadSync
    {
        /// <summary>Adds a new app for a package file; Put installs it.</summary>
        IDeviceAppItem Add(string packageFile);

        IDeviceAppItem Find(string packageName);
    }

    public interface IAppManager
    {
        IDeviceAppList Applications { get; }
    }

    public static class IDeviceAppItemHelper
    {
        /// <summary>
        /// Installs a package file: the app is added to the list at once and task puts the package
        /// on the phone.
        /// </summary>
        public static IDeviceAppItem Install(IDeviceAppList apps, string packageFile, string packageName, AppInstallMedia media, bool isUpgrade, SyncCompletedHandler completed, object userState, out IAsyncTask task)
        {
            IDeviceAppItem item = apps.Add(packageFile);
            task = item.Put(FileProvider.FromFile(packageFile), completed, userState);
            return item;
        }
    }
}

namespace ZALRELIN.Device.Android
{
    public enum AndroidAppUninstallErrorCode
    {
        noRoot = 1,
        deletesystemApkFailed = 2,
        remountBlockFailed = 3
    }
}
