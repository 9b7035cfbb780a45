using System;
using System.Collections.Generic;

namespace ZALRELIN.Device
{
    /// <summary>The phone's media library (songs, videos, ringtones, playlists).</summary>
    public interface IMediaLibManager : IMobileReadSync, IMobileWriteSync
    {
        ILibaryPlayableMediaList Medias { get; }

        IPlaylists Playlists { get; }

        IMediaCategoryList Categories { get; }

        int SyncVersion { get; }

        MediaSyncMode SyncSupports { get; }

        /// <summary>Extensions the phone plays, such as ".mp3".</summary>
        string[] SupportFileExtensions { get; }

        IEncodeParams GetEncodeParams(MediaType mediaType, MediaCategoryType category);
    }

    /// <summary>The songs of the phone.</summary>
    public interface IMusicManager : IMobileReadSync, IMobileWriteSync
    {
        IAudioList Musics { get; }

        IPlaylists Playlists { get; }

        int SyncVersion { get; }

        MediaSyncMode SyncSupports { get; }

        string[] SupportFileExtensions { get; }

        IEncodeParams EncodeParams { get; }
    }

    /// <summary>A folder of videos on the phone.</summary>
    public interface IVideoFolder : IDataItem
    {
        string Path { get; }

        IVideoList Items { get; }
    }

    public interface IVideoList : IList<IVideo>
    {
        /// <summary>Adds a new video with this file name; Put sends its content.</summary>
        IVideo Add(string fileName);
    }

    public interface IVideoFolderList : IList<IVideoFolder>
    {
        IVideoFolder Find(string path);

        /// <summary>A new folder of videos at the device path (made on the device when saved or filled).</summary>
        IVideoFolder Add(string path, MediaFolderCategory category);
    }

    /// <summary>The videos of the phone, by folder.</summary>
    public interface IVideoManager : IMobileReadSync, IMobileWriteSync
    {
        IVideoFolderList Folders { get; }

        int VideoCount { get; }

        MediaSyncMode SyncSupports { get; }

        string[] SupportFileExtensions { get; }

        IEncodeParams EncodeParams { get; }
    }

    /// <summary>The ringtones of the phone.</summary>
    public interface IRingtoneManager : IMobileReadSync
    {
        IRingtoneList Ringtones { get; }
    }

    public interface IRingtoneList : IList<IPlayableMedia>
    {
        /// <summary>Adds a ringtone for a local sound file; Put and Save send it.</summary>
        IPlayableMedia Add(string path);
    }
}
