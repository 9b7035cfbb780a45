using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Which desktop media library is used (Normal, Mac, iPod), and which part of it. Mac, Normal
    /// and iPod are switched on together, so they stay distinct. The app libraries (Music, Podcasts,
    /// TV) go by several names: the pages set music/podcast/movie and key them as Music/Podcasts/Video,
    /// as *Option in the transfer window, and the TV library's items as Movie (TVShows stays apart).
    /// </summary>
    public enum LibraryType
    {
        Default = 0,
        Normal = 1,
        Mac = 2,
        iPod = 3,

        Music = 10,
        music = Music,
        iTunesOption = Music,
        Movie = 11,
        movie = Movie,
        Video = Movie,
        VideoOption = Movie,
        Podcasts = 12,
        podcast = Podcasts,
        PodcastOption = Podcasts,
        TVShows = 13
    }

    /// <summary>The tag fields a desktop library keeps beyond those of the phone.</summary>
    public interface ILibraryMediaMetaInfo
    {
        string AlbumArtist { get; set; }
        bool Compilation { get; set; }
        int PlayCountUser { get; set; }
        int PlayCountRecent { get; set; }
        int SampleRate { get; set; }
        int Bitrate { get; set; }
        int BPM { get; set; }
        int TrackNumber { get; set; }
        int TrackCount { get; set; }
        int DiscNumber { get; set; }
        int DiscCount { get; set; }
        int EpisodeNumber { get; set; }
        int Rating { get; set; }
        int SkipCountUser { get; set; }
        int SkipCountRecent { get; set; }
        int Volume { get; set; }
        DateTime PurchasedDate { get; set; }
        int Season { get; set; }
        DateTime ReleasedDate { get; set; }
        DateTime LastPlayDate { get; set; }
        DateTime LastSkipDate { get; set; }
        int MediaKind { get; set; }
        int AlbumRating { get; set; }
        int SkipWhenShuffling { get; set; }
        int RememberPlaybackPosition { get; set; }
        string Description { get; set; }
        string Composer { get; set; }
        bool HasArtwork { get; }
    }

    /// <summary>A media item brought into the desktop library from a local copy of its file.</summary>
    public interface ILibraryMedia : IPlayableMedia, ILibraryMediaMetaInfo
    {
        /// <summary>Where the file to import lies on this computer.</summary>
        string LocalPath { get; set; }
    }

    public interface ILibraryMediaList : ILibaryPlayableMediaList
    {
        /// <summary>Adds a copy of the media, with its file at LocalPath, to the library.</summary>
        IPlayableMedia Import(ILibraryMedia media);
    }

    /// <summary>The desktop media library (the music app's library).</summary>
    public interface ILibraryManager : IMobileReadSync, IMobileWriteSync, IDisposable
    {
        ILibraryMediaList MediaList { get; }

        IPlaylists PlaylistList { get; }
    }
}
