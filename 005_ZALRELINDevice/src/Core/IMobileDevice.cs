using System;
using System.ComponentModel.Design;
using System.Drawing;

namespace ZALRELIN.Device
{
    /// <summary>
    /// A phone or tablet: its connection, its info and the managers of its data. A manager the
    /// device lacks is null.
    /// </summary>
    public interface IMobileDevice : IDisposable
    {
        IDeviceConnection Connection { get; }

        IDeviceInfo DeviceInfo { get; }

        DeviceCapacitabilities Capacitabilities { get; }

        bool IsStorageExists { get; }

        IStorageSpaceInfos StorageInfos { get; }

        IContactManager ContactManager { get; }

        IMediaLibManager MediaManager { get; }

        IMusicManager MusicManager { get; }

        IVideoManager VideoManager { get; }

        IRingtoneManager RingtoneManager { get; }

        IPhotoManager PhotoManager { get; }

        IFileManager FileManager { get; }

        ISmsManager SmsManager { get; }

        IAppManager AppManager { get; }

        IAppDocumentManager AppDocumentManager { get; }

        IDeviceSettings Settings { get; }

        IDataStatistics Statistics { get; }

        IDaemonManager DaemonManager { get; }

        Bitmap GetScreenshot();
    }

    /// <summary>
    /// The helper program a device runs for the library.
    /// </summary>
    public interface IDaemonManager
    {
        Version Version { get; }
    }

    /// <summary>
    /// Counts of the device's data, loaded on demand.
    /// </summary>
    public interface IDataStatistics
    {
        IAsyncTask Load(SyncCompletedHandler completed);

        IAsyncTask Load(SyncCompletedHandler completed, object userState);
    }

    /// <summary>
    /// A device whose contacts database can be opened for a bulk restore.
    /// </summary>
    public interface IMobileRestoreMode
    {
        bool EnterRestoreMode();

        bool LeaveRestoreMode(bool commit);
    }

    /// <summary>
    /// Restore-mode calls that accept a device without restore mode.
    /// </summary>
    public static class IMobileRestoreModeHelper
    {
        public static bool EnterRestoreMode(IMobileRestoreMode restoreMode)
        {
            return restoreMode != null && restoreMode.EnterRestoreMode();
        }

        public static bool LeaveRestoreMode(IMobileRestoreMode restoreMode, bool commit)
        {
            return restoreMode != null && restoreMode.LeaveRestoreMode(commit);
        }
    }

    /// <summary>
    /// Registers services that are made on first request.
    /// </summary>
    public static class IServiceContainerHelper
    {
        public static void AddService<T>(IServiceContainer container, Func<T> factory)
        {
            container.AddService(typeof(T), delegate(IServiceContainer c, Type serviceType)
            {
                return factory();
            });
        }
    }

    /// <summary>
    /// Managers of data that the library's devices do not serve; a device returns null for them.
    /// </summary>
    public interface IAppDocumentManager
    {
    }

    public interface ICallManager
    {
    }

    public interface IBlockedListManager
    {
    }

    public interface ICalendarManager
    {
    }

    public interface IAlarmClockManager
    {
    }

    public interface IBrowserMarkManager
    {
    }

    public interface IBrowserHistoryManager
    {
    }

    public interface INotesManager
    {
    }

    public interface IRecordingManager
    {
    }

    public interface IVoicemailManager
    {
    }

    public interface IReminderManager
    {
    }

    public interface IWhatsappManager
    {
    }

    public interface IWeChatManager
    {
    }

    public interface IAppListManager
    {
    }
}
