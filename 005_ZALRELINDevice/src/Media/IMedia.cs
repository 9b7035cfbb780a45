using System;
using System.Drawing;
using System.IO;

namespace ZALRELIN.Device
{
    /// <summary>Size and kind of a media item.</summary>
    public interface IBaseMedia
    {
        MediaType MediaType { get; }

        long Size { get; }
    }

    /// <summary>A media item that is a file on the phone.</summary>
    public interface IFileMedia : IBaseMedia, IDataItem
    {
        string FileName { get; }

        string Path { get; }

        string Extension { get; }

        string MimeType { get; }

        StoreMedium StoreMedium { get; }

        MediaAttributes Attributes { get; }

        /// <summary>Copies the file from the phone into the consumer.</summary>
        IAsyncTask Get(IFileConsumer storage, SyncCompletedHandler completed, object userState);

        /// <summary>Copies the provider's content to the phone as this file.</summary>
        IAsyncTask Put(IFileProvider source, SyncCompletedHandler completed, object userState);

        Stream Open(FileStreamAccess mode, FileOptions options);
    }

    /// <summary>A media item with a picture of itself.</summary>
    public interface IThumbnailMedia
    {
        IAsyncTask GetThumbnail(IFileConsumer storage, Size resolution, SyncCompletedHandler completed, object userState);

        IAsyncTask SetThumbnail(IFileProvider source, SyncCompletedHandler completed, object userState);
    }

    /// <summary>Tags shared by songs and videos.</summary>
    public interface IBaseMetaInfo
    {
        string Artist { get; set; }

        string Album { get; set; }

        string Genre { get; set; }

        int Year { get; set; }
    }

    /// <summary>A media item of the phone's library.</summary>
    public interface IMedia : IFileMedia, IRenamableTitledObject, ITimeObject
    {
        MediaCategoryType Category { get; }
    }

    /// <summary>A song, video or ringtone of the phone.</summary>
    public interface IPlayableMedia : IMedia, IBaseMetaInfo, IThumbnailMedia, IMobileItemSync, IRecoveryDataItem, IObjectIdKeyDataItem
    {
        /// <summary>Seconds.</summary>
        double Duration { get; }
    }

    public interface IAudio : IPlayableMedia
    {
    }

    public interface IVideo : IPlayableMedia
    {
    }

    /// <summary>Extra ways to read device media files.</summary>
    public static class IFileMediaHelper
    {
        public static IAsyncTask Read(this IFileMedia media, string destFile)
        {
            return media.Get(FileConsumer.FromFile(destFile), null, null);
        }

        /// <summary>Copies the file from the phone to a local file.</summary>
        public static IAsyncTask Read(this IFileMedia media, string destFile, SyncCompletedHandler completed, object userState)
        {
            return media.Get(FileConsumer.FromFile(destFile), completed, userState);
        }

        public static Stream Open(this IFileMedia media, FileStreamAccess mode)
        {
            return media.Open(mode, FileOptions.None);
        }

        public static IAsyncTask Put(this IFileMedia media, IFileProvider source, SyncCompletedHandler completed)
        {
            return media.Put(source, completed, null);
        }

        public static IAsyncTask GetThumbnail(this IThumbnailMedia media, IFileConsumer storage, Size resolution)
        {
            return media.GetThumbnail(storage, resolution, null, null);
        }

        /// <summary>Writes the thumbnail into the stream, which stays open.</summary>
        public static IAsyncTask GetThumbnail(this IThumbnailMedia media, Stream storage, Size resolution)
        {
            return media.GetThumbnail(FileConsumer.FromStream(storage, false), resolution, null, null);
        }

        public static IAsyncTask GetThumbnail(this IThumbnailMedia media, Stream storage, Size resolution, SyncCompletedHandler completed, object userState)
        {
            return media.GetThumbnail(FileConsumer.FromStream(storage, false), resolution, completed, userState);
        }

        public static IAsyncTask Save(this IMobileItemSync item)
        {
            return item.Save(null, null);
        }

        public static IAsyncTask Save(this IMobileItemSync item, SyncItemCompletedHandler completed)
        {
            return item.Save(completed, null);
        }
    }

    /// <summary>Formats the phone takes for converted media.</summary>
    public interface IEncodeParams
    {
        /// <summary>The extension converted files get, with its dot.</summary>
        string FormatExt { get; set; }

        System.Drawing.Imaging.ImageFormat ImageFormat { get; }
    }

    /// <summary>A plain set of encode parameters.</summary>
    public class EncodeParams : IEncodeParams
    {
        public EncodeParams(string formatExt, System.Drawing.Imaging.ImageFormat imageFormat)
        {
            FormatExt = formatExt;
            ImageFormat = imageFormat;
        }

        public string FormatExt { get; set; }

        public System.Drawing.Imaging.ImageFormat ImageFormat { get; private set; }
    }

    /// <summary>A category row of the media library (Music, Movies...).</summary>
    public interface IMediaCategory : ITitledObject
    {
        MediaCategoryType CategoryType { get; }
    }
}
