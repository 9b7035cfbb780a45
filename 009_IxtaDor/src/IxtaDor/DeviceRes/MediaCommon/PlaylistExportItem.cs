/*
 * Recreates one device playlist, by title, in the local library. With the 10.15-style library
 * manager, each item's MediaId is added to the new playlist as it is. Under iTunes, a smart
 * playlist also copies its criteria and info. Each item is then turned into a track id through the
 * mapping passed to the constructor. NeedSize is 0 because no file is copied.
 */
using System.Collections.Generic;
using ZALRELIN.Device;
using ZALRELIN.Device.IOS;

namespace IxtaDor.DeviceRes.MediaCommon 
{
    /// <summary>
    /// 播出列表导出项目
    /// </summary>
    public class PlaylistExportItem : ExportItem
    {
        /// <summary>
        /// Maps a device media id to the iTunes track id it received. A missing key or the value -1
        /// means the media has no track, and the item is left out of the playlist.
        /// </summary>
        Dictionary<object, int> mediaIdToTrackId;
        //Playlist item ID converted to trackID
        Dictionary<object, object> libraryMediaid;

        IPlaylist playlist;

        /// <summary>
        /// Playlist export item constructor
        /// </summary>
        /// <param name="playlist">指明歌单</param>
        /// <param name="mediaIdToTrackId">mediaIdToTrackId mapping, if this variable is null if unspecified 
        /// mediaId = trackId.The ex-library media file transferred to external device application</param>
        public PlaylistExportItem(IPlaylist playlist, Dictionary<object, int> mediaIdToTrackId)
        {
            this.playlist = playlist;
            this.mediaIdToTrackId = mediaIdToTrackId;
            this.name = playlist.Title;
        }

        public override void Excute(BatchExportTask task)
        {
            this.OnBegin();
            result = ExportResult.OK;
            if (playlist == null)
            {
                result = ExportResult.Failed;
            }
            else
            {
                // This branch never consults mediaIdToTrackId. Ids go in exactly as they are on
                // the device.
                if (Global.hasBeyond1015System)
                {
                    //ios 10.15 or Mac OS 10.15 的增加歌单处理
                    IPlaylist iPlaylist;
                    iPlaylist = LibraryMgrHelper.currentLibraryManager.PlaylistList.Add(playlist.Title);
                    foreach (IPlaylistItem item in playlist.Items)
                    {
                        iPlaylist.Items.Add(item.MediaId);
                    }
                }
                else
                {
                    Syromex.iTunes.Playlist iPlaylist = null;
                    iPlaylist = iTunesLibraryHelper.Library.Playlists.Add(playlist.Title);
                    if (playlist.IsSmart)
                    {
                        iPlaylist.SmartCriteria = playlist.SmartCriteria;
                        iPlaylist.SmartInfo = playlist.SmartInfo;
                    }
                    // With a null mapping the iTunes playlist is still created, but it stays empty
                    // apart from any smart criteria.
                    if (mediaIdToTrackId != null)
                    {
                        foreach (IPlaylistItem item in playlist.Items)
                        {
                            int trackId = -1;
                            // Example: with the mapping {A→12, B→-1} and items A, B and C, only
                            // track 12 is added. B maps to -1 and C has no entry.
                            if (mediaIdToTrackId.TryGetValue(item.MediaId, out trackId) && trackId != -1)
                            {
                                iPlaylist.Items.Add(trackId);
                            }
                        }
                    }
                }
            }
            this.OnComplete();
        }

        public override long NeedSize
        {
            get
            {
                return 0;
            }
        }
    }
}
