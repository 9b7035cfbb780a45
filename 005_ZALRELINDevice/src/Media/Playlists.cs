using System;
using System.Collections.Generic;

namespace ZALRELIN.Device
{
    /// <summary>A reference from a playlist to a media item of the library.</summary>
    public interface IPlaylistItem : IDataItem
    {
        object MediaId { get; }
    }

    /// <summary>The entries of a playlist.</summary>
    public interface IPlaylistItemList : IList<IPlaylistItem>
    {
        /// <summary>Adds the media with this id to the playlist.</summary>
        IPlaylistItem Add(object mediaId);
    }

    public interface IPlaylist : IRenamableTitledObject, IDataItem, IMobileItemSync, IObjectIdKeyDataItem
    {
        IPlaylistItemList Items { get; }

        MediaFolderKind Kind { get; }

        PlaylistType Type { get; }

        bool IsSmart { get; }

        /// <summary>The rules of a smart playlist, as stored on the phone.</summary>
        byte[] SmartCriteria { get; }

        byte[] SmartInfo { get; }
    }

    public interface IPlaylists : IList<IPlaylist>, IMobileReadSync, IMobileWriteSync
    {
        int SyncVersion { get; }

        /// <summary>Adds a new user playlist with this title; save it to write it to the phone.</summary>
        IPlaylist Add(string title);

        IPlaylist Find(object id);
    }

    /// <summary>The media of a library.</summary>
    public interface ILibaryPlayableMediaList : IList<IPlayableMedia>
    {
        /// <summary>Adds a new item for a file sent to the phone; Put fills it, Save records it.</summary>
        IPlayableMedia Add(string path, MediaCategoryType category);

        IPlayableMedia Find(object id);
    }

    public interface IAudioList : IList<IAudio>
    {
        IAudio Add(string path, MediaCategoryType category);

        IAudio Find(object id);
    }

    public static class IAudioListHelper
    {
        /// <summary>Adds a new song for a file sent to the phone.</summary>
        public static IAudio Add(this IAudioList list, string path)
        {
            return list.Add(path, MediaCategoryType.Music);
        }
    }

    public interface IMediaCategoryList : IList<IMediaCategory>
    {
    }
}
