using System;
using System.IO;

namespace ZALRELIN.Device
{
    /// <summary>The files an iPhone photo is made of.</summary>
    public enum IOSPhotoFileType
    {
        NORMAL_FT = 0,
        Thumb = 1,
        HEIC = 2,
        NEW_JPG = 3,
        MOV = 4,
        ADJ_DATA = 5
    }

    [Flags]
    public enum FlagPhotoState
    {
        None = 0,
        Thumb = 1,
        LivePhoto = 2,
        HEIFLoc = 4
    }

    /// <summary>The same flags under the name some callers use.</summary>
    public static class IOSPhotoState
    {
        public const FlagPhotoState Thumb = FlagPhotoState.Thumb;
    }

    /// <summary>One file of a photo on the phone.</summary>
    public interface IDeviceFile : IFileProvider
    {
        Stream OpenRead(FileOptions options);
    }

    /// <summary>A photo of an iPhone: a picture with its thumbnail, edits and Live Photo video.</summary>
    public interface IIOSPhoto : IPhoto
    {
        /// <summary>The edited picture, or null when the photo was not edited.</summary>
        string AdjustmentPath { get; }

        bool IsLivePhoto { get; }

        FlagPhotoState PhotoState { get; }

        IAsyncTask Get(IFileConsumer storage, IOSPhotoFileType fileType, SyncCompletedHandler completed, object userState);

        /// <summary>Copies the picture and its Live Photo video into the folder.</summary>
        IAsyncTask Get(string destDir, SyncCompletedHandler completed, object userState);

        IDeviceFile GetFile(IOSPhotoFileType fileType);
    }

    /// <summary>The photo manager of an iPhone.</summary>
    public interface IIOSPhotoManager : IPhotoManager
    {
        /// <summary>A task that groups the phone's look-alike photos (ISimilarPhoto.SimilarID).</summary>
        IAsyncTask GetSimilarPhotoSearchTask(PhotoParam param);
    }
}
