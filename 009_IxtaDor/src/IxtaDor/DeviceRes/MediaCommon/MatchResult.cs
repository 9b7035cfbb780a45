/*
 * Holds the outcome of comparing device media and playlists with the iTunes library.
 * MediaMatchInfo records, for each media item, whether it exists in the library, its library track
 * id and whether it differs. PlaylistMatchInfo records the library playlist id and the media
 * entries that differ. MatchResult keys both kinds of entry by object. SetSame on either entry
 * marks it as matched once an export succeeds.
 */
using System;
using System.Collections.Generic;
using System.Runtime;

using Syromex.iTunes;
using ZALRELIN.Device;

namespace IxtaDor.DeviceRes.MediaCommon
{
    public class MediaMatchInfo
    {
        private bool isExsistInItunes;
        private bool hasDifference;
        private int trackId;
        private IPlayableMedia media;

        public MediaMatchInfo(IPlayableMedia media, int trackId, bool isExsistInItunes, bool hasDifference)
        {
            this.media = media;
            this.trackId = trackId;
            this.isExsistInItunes = isExsistInItunes;
            this.hasDifference = hasDifference;
        }

        /// <summary>
        /// Marks the media as present in the library under trackId, with no remaining difference.
        /// </summary>
        public void SetSame(int trackId)
        {
            this.trackId = trackId;
            this.isExsistInItunes = true;
            this.hasDifference = false;
        }

        public IPlayableMedia Media
        {
            get
            {
                return this.media;
            }
        }

        public int TrackId
        {
            get
            {
                return this.trackId;
            }
        }

        public bool IsExsistInItunes
        {
            get
            {
                return this.isExsistInItunes;
            }
            set
            {
                this.isExsistInItunes = value;
            }
        }

        public bool HasDifference
        {
            get
            {
                return this.hasDifference;
            }
            set
            {
                this.hasDifference = value;
            }
        }

        public object MediaId
        {
            get 
            {
                if (media != null)
                {
                    return media.Id;
                }
                else
                {
                    // When there is no media, this returns the boxed int -1 in place of an id.
                    return -1;
                }     
            }
        }
    }

    public class PlaylistMatchInfo
    {
        private IPlaylist playlist;
        private ulong libPlaylistId;
        private bool isExsistInItunes;
        /// <summary>
        /// This is the playlist's own list, filled from the constructor argument, so later changes
        /// to that argument do not reach it.
        /// </summary>
        private List<MediaMatchInfo> differenceItemsIds = new List<MediaMatchInfo>();

        public PlaylistMatchInfo(IPlaylist playlist, ulong libPlaylistId, bool isExsistInItunes, System.Collections.ICollection differenceItemsIds)
        {
            this.playlist = playlist;
            this.libPlaylistId = libPlaylistId;
            this.isExsistInItunes = isExsistInItunes;

            // Each element is cast to MediaMatchInfo, so a collection holding any other type
            // throws InvalidCastException here.
            foreach (MediaMatchInfo mediaInfo in differenceItemsIds)
            {
                this.differenceItemsIds.Add(mediaInfo);
            }
        }

        /// <summary>
        /// Clearing the differences also makes HasDifference false, because that property is
        /// derived from the list count.
        /// </summary>
        public void SetSame(ulong libPlaylistId)
        {
            this.libPlaylistId = libPlaylistId;
            this.isExsistInItunes = true;
            this.differenceItemsIds.Clear();
        }

        public ulong LibPlaylistId
        {
            get
            {
                return this.libPlaylistId;
            }
        }

        public IPlaylist Playlist
        {
            get
            {
                return this.playlist;
            }
        }

        public bool IsExsistInItunes
        {
            get
            {
                return this.isExsistInItunes;
            }
            set
            {
                this.isExsistInItunes = value;
            }
        }

        public bool HasDifference
        {
            get
            {
                // A playlist has a difference only while DifferenceItems is non-empty, with no
                // separate flag.
                return this.differenceItemsIds.Count >0;
            }
        }

        public List<MediaMatchInfo> DifferenceItems
        {
            get
            {
                // This returns the live list, so callers that edit it change HasDifference.
                return this.differenceItemsIds;
            }
        }
    }

    public class MatchResult
    {
        private Dictionary<Object , MediaMatchInfo> mediasDic;
        private Dictionary<Object, PlaylistMatchInfo> playlistDic;

        /// <summary>
        /// The dictionaries are kept by reference, not copied.
        /// </summary>
        public MatchResult(Dictionary<Object, MediaMatchInfo> mediasDic, Dictionary<Object, PlaylistMatchInfo> playlistDic)
        {
            this.mediasDic = mediasDic;
            this.playlistDic = playlistDic;
        }

        public void Clear()
        {
            // Because the dictionaries are shared, Clear also empties the ones the caller passed
            // to the constructor.
            this.mediasDic.Clear();
            this.playlistDic.Clear();
        }

        public Dictionary<Object, MediaMatchInfo> Media
        {
            get
            {
                return mediasDic;
            }
        }

        public Dictionary<Object, PlaylistMatchInfo> Playlist
        {
            get
            {
                return playlistDic;
            }
        }
    }
}
