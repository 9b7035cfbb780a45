using System;
using System.Collections.Generic;

namespace ZALRELIN.Device.IOS
{
    /// <summary>Where an iPhone library item comes from.</summary>
    public enum SyncSource
    {
        Local = 0,
        Cloud = 1
    }

    /// <summary>A song or video of an iPhone library, with the library's tag fields.</summary>
    public interface IIOSMedia : IPlayableMedia
    {
        /// <summary>Text fields the library holds beyond the named ones.</summary>
        IDictionary<MediaPropertyKind, string> Properties { get; }

        int TrackNumber { get; set; }

        int DiscNumber { get; }

        int DiscCount { get; }

        int MediaKind { get; }

        string AlbumArtist { get; }

        string Composer { get; }

        bool Compilation { get; }

        DateTime LastPlayDate { get; }

        DateTime LastSkipDate { get; }

        DateTime PurchasedDate { get; }

        DateTime ReleasedDate { get; }

        int PlayCountUser { get; }

        int PlayCountRecent { get; }

        int SkipCountUser { get; }

        int SkipCountRecent { get; }

        int Rating { get; }

        int AlbumRating { get; }

        int Bitrate { get; }

        int SampleRate { get; }

        int Volume { get; }

        int BPM { get; }

        int Season { get; }

        int EpisodeNumber { get; }

        bool HasArtwork { get; }

        SyncSource Source { get; }
    }

    /// <summary>Device info that only iPhones have.</summary>
    public interface IIOSDeviceInfo
    {
        bool SupportsAirTraffic { get; }
    }

    public static class IIOSMediaHelper
    {
        /// <summary>Sets the artwork of the item from a picture file.</summary>
        public static IAsyncTask SetThumbnail(this IThumbnailMedia media, IFileProvider source)
        {
            return media.SetThumbnail(source, null, null);
        }
    }
}

namespace ZALRELIN.Device
{
    using ZALRELIN.Device.IOS;

    public static class IPlayableMediaHelper
    {
        /// <summary>True for an iPhone library item that lives in the cloud, not on the phone.</summary>
        public static bool IsCloudMedia(this IPlayableMedia media)
        {
            IIOSMedia iosMedia = media as IIOSMedia;
            return iosMedia != null && iosMedia.Source == SyncSource.Cloud;
        }
    }
}
