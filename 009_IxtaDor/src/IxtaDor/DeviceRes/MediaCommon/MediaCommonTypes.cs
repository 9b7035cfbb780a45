using System;
using System.Windows.Forms;
using ZALRELIN.Device;

namespace IxtaDor.DeviceRes.MediaCommon
{
    /// <summary>How one export item ended.</summary>
    public enum ExportResult
    {
        OK,
        Failed,
        UserCancelled
    }

    /// <summary>How far loading the media library (iTunes or the Music/TV/Podcasts app) got.</summary>
    public enum LoadState
    {
        Unknown,
        isRunning,
        Success,
        NotExsist,
        Occupation,
        VersionNoSupport,
        LoadException
    }

    /// <summary>One unit of a BatchExportTask: a song or a playlist going to the library.</summary>
    public interface IExportItem
    {
        string Name { get; }

        object Tag { get; set; }

        ExportResult Result { get; }

        long NeedSize { get; }

        event EventHandler Begin;

        event EventHandler Complete;

        void Excute(BatchExportTask task);
    }

    /// <summary>A task that works on media of a device and counts what it did.</summary>
    public interface IOperateMedia
    {
        IMobileDevice SourceDevice { get; }

        int FinishedCount { get; }

        int FailedCount { get; }
    }

    /// <summary>A task that exports to a folder of the computer.</summary>
    public interface IExportToPC : IOperateMedia
    {
        string ExportFilePath { get; }
    }

    /// <summary>Tells the status text of a task (what it is doing now).</summary>
    public delegate void StatusChangedEventHandler(string text);

    /// <summary>Asks the user what to do with a file that exists already.</summary>
    public delegate DialogResult IsFileExistHandler(string filePath);
}
