/*
 * Exports one playlist entry from a match result into the iTunes library. When
 * Global.hasBeyond1015System is set, the work goes to
 * BatchOperationForNoiTunes.addPlaylistToLibrary. Otherwise it creates or finds the library
 * playlist and appends the matched differing tracks. A successful export marks the
 * PlaylistMatchInfo as the same as the library.
 */
using ZALRELIN.Device;
using Syromex.iTunes;

namespace IxtaDor.DeviceRes.MediaCommon
{
    /// <summary>
    /// Exports a device playlist to the iTunes library.
    /// </summary>
    public class SmartPlaylistExportItem : ExportItem
    {
        private PlaylistMatchInfo matchInfo;

        public SmartPlaylistExportItem(PlaylistMatchInfo matchInfo)
        {
            this.matchInfo = matchInfo;
            name = matchInfo.Playlist.Title;
        }

        public override void Excute(BatchExportTask task)
        {
            OnBegin();
            if (Global.hasBeyond1015System)
            {
                // The result of the helper call becomes this item's result unchanged.
                result = BatchOperationForNoiTunes.addPlaylistToLibrary(matchInfo);
            }
            else
            {
                result = ExportResult.OK;
                IPlaylist pl = matchInfo.Playlist;
                Syromex.iTunes.Playlist lib_pl = null;
                if (pl == null)
                {
                    result = ExportResult.Failed;
                }
                else
                {
                    if (!(matchInfo.IsExsistInItunes))
                    {
                        // A playlist missing from the library is created under the device title,
                        // and smart playlists also copy their criteria and info.
                        lib_pl = iTunesLibraryHelper.Library.Playlists.Add(matchInfo.Playlist.Title);
                        if (matchInfo.Playlist.IsSmart)
                        {
                            lib_pl.SmartCriteria = matchInfo.Playlist.SmartCriteria;
                            lib_pl.SmartInfo = matchInfo.Playlist.SmartInfo;
                        }
                    }
                    else
                    {
                        // An existing playlist is looked up by its library id, and a null lookup
                        // result marks the export as failed.
                        lib_pl = iTunesLibraryHelper.Library.Playlists.Find(matchInfo.LibPlaylistId);
                    }

                    if (lib_pl != null)
                    {
                        foreach (MediaMatchInfo mediaMatch in matchInfo.DifferenceItems)
                        {
                            // Only differing tracks already in the library are added, and the
                            // others are skipped.
                            if (mediaMatch.IsExsistInItunes)
                            {
                                lib_pl.Items.Add(mediaMatch.TrackId);
                            }
                        }
                    }
                    else
                    {
                        result = ExportResult.Failed;
                    }
                }

                if (result == ExportResult.OK)
                {
                    // Recording the library id here means a later export of this entry finds the
                    // playlist instead of adding it again.
                    matchInfo.SetSame(lib_pl.Id);
                }
            }

            OnComplete();
        }

        public override long NeedSize
        {
            get
            {
                // Playlists need no disk space, so they add nothing to the total in
                // CheckExportDiskSpace.
                return 0;
            }
        } 
    }
}
