using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// The category of a media item. Callers use many spellings of one category; they share a
    /// value except where a caller switches on two of them together (AudioBook/Audiobooks,
    /// Music/Audio, Podcast/POD, HomeVideo/Video), which stay distinct.
    /// </summary>
    public enum MediaCategoryType
    {
        None = 0,
        NONE = None,
        Unknown = None,
        InitType = None,

        Music = 1,
        MUSIC = Music,
        Musics = Music,
        MEDIA_MUSIC = Music,

        Podcast = 2,
        PODCAST = Podcast,
        Podcasts = Podcast,

        Movie = 3,
        MOVIE = Movie,
        Movies = Movie,

        TVShow = 4,
        TVSHOW = TVShow,
        TV_SHOW = TVShow,
        TVShows = TVShow,
        TV = TVShow,

        MusicVideo = 5,
        MusicVideos = MusicVideo,

        HomeVideo = 6,
        HOMEVIDEO = HomeVideo,
        HomeVideos = HomeVideo,
        HomeVidoe = HomeVideo,
        HomeMovies = HomeVideo,
        Home = HomeVideo,

        CameraVideo = 7,
        CAMERAVIDEO = CameraVideo,
        Camera = CameraVideo,
        PhotoVideo = CameraVideo,
        PhotoVideos = CameraVideo,

        iTunesU = 8,
        iTUNESU = iTunesU,
        ITUNESU = iTunesU,

        AudioBook = 9,
        AUDIO_BOOK = AudioBook,
        AudioBooks = AudioBook,
        Audiobook = AudioBook,

        Ringtone = 10,
        RingTone = Ringtone,
        Ringtones = Ringtone,
        Tones = Ringtone,
        MEDIA_TONE = Ringtone,

        Recording = 11,
        AUDIO_RECORDING = Recording,
        VoiceMemo = Recording,
        Voice = Recording,

        Video = 12,
        VIDEO = Video,
        Videos = Video,

        Audio = Music,
        Playlist = None,
        Audiobooks = 15,
        POD = 16,
        Other = 17,
        Auto = 18,
        All = 19,
        EBOOK = 20,
        Compilations = 21,
        Apps = 22
    }

    /// <summary>The kind of content of a media item or attachment.</summary>
    public enum MediaType
    {
        None = 0,
        Unknown = None,
        Undetermined = None,

        Audio = 1,
        AUDIO = Audio,
        Music = Audio,
        AudioFile = Audio,
        Song = Audio,
        MT_Audio = Audio,

        Video = 2,
        MT_Video = Video,

        Image = 3,
        Photo = Image,
        Picture = Image,
        PhotoJPEG = Image,
        PhotoPNG = Image,

        Gif = 4,
        PhotoGIF = Gif,

        Contact = 5,
        VCard = Contact,
        Vcard = Contact,

        Url = 6
    }

    /// <summary>What a manager can do with the phone's media store.</summary>
    [Flags]
    public enum MediaSyncMode
    {
        None = 0,
        Read = 1,
        Write = 2,
        ReadWrite = Read | Write
    }

    /// <summary>The same flags under the name some callers use.</summary>
    public static class ReadOrWrite
    {
        public const MediaSyncMode Write = MediaSyncMode.Write;
    }

    /// <summary>What may be done with a media item or album.</summary>
    [Flags]
    public enum MediaAttributes
    {
        None = 0,
        Read_Only = 1,
        Write = 2,
        Delete = 4,
        Local = 8,
        Renamable = 16,
        Editable = 32
    }

    [Flags]
    public enum MediaCapacitabilities
    {
        None = 0,
        Convert = 1,
        FavoritesFolder = 2
    }

    /// <summary>Extra tag fields of a media item, looked up in its Properties.</summary>
    public enum MediaPropertyKind
    {
        Album,
        AlbumArtist,
        Artist,
        SortAlbumArtist,
        SortArtist,
        SortTitle,
        Copyright,
        CollectionDescription,
        CollectionID,
        EpisodeGlobalUniqueIdentifier,
        EpisodeContentProviderName,
        FeedUrl,
        NewRateDuration
    }

    public enum MediaFolderKind
    {
        Generic = 0,
        MediaLibrary = 1,
        Smart = 2,
        Genius = 3,
        Podcast = 4
    }

    public enum PlaylistType
    {
        Other = 0,
        Library = 1,
        Master = 2,
        Movie = 3,
        Ringtone = 4,
        Subscription = 5
    }
}
