/*
 * Exports one device media item only when its match info says the library lacks it. It also holds
 * the static helpers that the other export items reuse. Excute either copies the file and
 * registers it as a new track, or, for an iOS item already in iTunes whose data differs, refreshes
 * play statistics on the matched track. On success it writes the resulting track id back through
 * SetSame. AddNewTrack inserts the track, fills its metadata and files it into the master playlist
 * and a category playlist, creating album, artist and feed subscription entries where needed. All
 * library access goes through the shared iTunesLibraryHelper.Library.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Device;
using ZALRELIN.Device.IOS;
using Syromex.iTunes;
using System.Diagnostics;
using ZALRELIN.Common;
using System.IO;
using System.Text;

using IxtaDor.DeviceRes.MediaCommon;

namespace IxtaDor.DeviceRes.MediaCommon 
{
    /// <summary>
    /// 智能媒体导出项，根据Media所在的曲库决定是否进行Add，如果曲库中存在Media对应的媒体，不再进行导出
    /// </summary>
    public class SmartMediaExportItem : ExportItem
    {
        /// <summary>
        /// Supplies the media, whether it already exists in iTunes, its matched TrackId and
        /// HasDifference. Excute reports its outcome back through SetSame.
        /// </summary>
        private MediaMatchInfo matchInfo;
        /// <summary>
        /// Longest full save path, in characters, that GetMediaSaveFilePath allows before it
        /// shortens the file name.
        /// </summary>
        const int MAX_PATH_DEEP = 259;

        /// <summary>
        /// MatchInfo必须保证对应的Media不为Null，否则此类对应的行为会报错
        /// </summary>
        /// <param name="matchInfo"></param>
        public SmartMediaExportItem(MediaMatchInfo matchInfo)
        {
            this.matchInfo = matchInfo;
            this.name = matchInfo.Media.Title;
        }

        public override void Excute(BatchExportTask task)
        {
            this.OnBegin();
            result = ExportResult.OK;
            // Stays 0 whenever no iTunes track is added or updated. That covers the 10.15-style
            // library, a failed copy, and an existing item that needs no update. That 0 is what
            // SetSame then receives.
            int entryTrackId = 0;

            if (!matchInfo.IsExsistInItunes)
            {
                IPlayableMedia media = matchInfo.Media;
                if (media == null)
                {
                    result = ExportResult.Failed;
                }
                else
                {
                    string savePath = GetMediaSaveFilePath(matchInfo.Media);

                    result = SaveFile(media, savePath, task);

                    // The file is registered only after an OK copy whose file exists on disk.
                    if (result == ExportResult.OK && System.IO.File.Exists(savePath))
                    {
                        if (Global.hasBeyond1015System)
                        {
                            //Not under iTunes
                            BatchOperationForNoiTunes.addMediaToLibrary(media, savePath);
                        }
                        else
                        {
                            if (media is IIOSMedia)
                            {
                                entryTrackId = AddNewTrack(media as IIOSMedia, savePath);
                            }
                            else
                            {
                                entryTrackId = AddNewTrack(media, savePath);
                            }
                        }

                    }
                }
            }
            else
            {
                //Update ITunes Media Item
                if (!Global.hasBeyond1015System && matchInfo.HasDifference && matchInfo.Media is IIOSMedia)
                {
                    // Finds the matched track by a linear scan over all library tracks.
                    Track track = GetTrack(matchInfo.TrackId);
                    entryTrackId = track.Id;
                    IIOSMedia iosSource = matchInfo.Media as IIOSMedia;
                    UpdateTrack(iosSource, track);
                }
            }

            // A cancelled or failed copy skips SetSame, so the match info is left as it was for
            // those items.
            if (result == ExportResult.OK)
            {
                //ex-library mediaId instead of trackId, synchronous album mapping
                matchInfo.SetSame(entryTrackId);
            }

            this.OnComplete();
        }

        /// <summary>
        /// Adds a track for non-iOS media. In the positions where the iOS overload passes bitrate
        /// and sample rate, it passes the fixed values 256 and 441. The duration is multiplied by
        /// 1000, so 3.5 becomes 3500. The last argument is 1 for audio and 2 otherwise. Only the
        /// Music and Movie categories get a category playlist, and only Movie makes a source
        /// visible.
        /// </summary>
        public static int AddNewTrack(IPlayableMedia media, string exportPath)
        {
            Syromex.iTunes.Track track = iTunesLibraryHelper.Library.Tracks.Add(media.Title, exportPath,
                (int)media.Size, (int)(media.Duration * 1000), 256, 441, (short)media.Year, media.MediaType == MediaType.Audio ? 1 : 2);
            track.Size = (long)(int)media.Size;
            track.Name = media.Title;

            int iid = track.Id;
            // Every new track joins the master playlist before any category playlist.
            iTunesLibraryHelper.Library.Playlists.Master.Items.Add(iid);
            bool mainVisiable = false;
            // This value matters only when mainVisiable gets set in a case that also assigns
            // sourceType.
            SourceType sourceType = SourceType.Movie;//默认，以防止不突变
            switch (media.Category)
            {
                case MediaCategoryType.Music:
                    iTunesLibraryHelper.Library.Playlists.Music.Items.Add(iid);
                    break;
                case MediaCategoryType.Movie:
                    mainVisiable = true;
                    sourceType = SourceType.Movie;
                    iTunesLibraryHelper.Library.Playlists.Movies.Items.Add(iid);
                    break;
            }
            if(mainVisiable)
                iTunesLibraryHelper.Library.Settings.SetSourceVisiable(sourceType, true);

            return track.Id;
        }

        /// <summary>
        /// Adds a track with full iOS metadata, then files it by category. Most categories join
        /// their playlist and get album and artist links through TryAddAlbumArtist. Feed-based
        /// podcast and iTunes U items go through AddCollectionItem instead. Each listed category
        /// except Music makes its source visible, and Ringtone does so only if a Tones playlist
        /// exists. Categories not listed stay only in the master playlist.
        /// </summary>
        public static int AddNewTrack(IIOSMedia media, string exportPath)
        {
            // A missing file is only logged; the track is still added with that path.
            if (!File.Exists(exportPath))
            {
                Loger.WriteLine(string.Format("AddNewTrack Track: {0} not exists", exportPath), LogLevel.TRACE);
            }

            Loger.WriteLine(string.Format("AddNewTrack Track: {0}", exportPath), LogLevel.TRACE);

            // Bitrate and sample rate are divided by 1000, so 256000 becomes 256 and 44100 becomes
            // 44.
            Syromex.iTunes.Track track = iTunesLibraryHelper.Library.Tracks.Add(media.Title, exportPath, (int)media.Size,
                (int)(media.Duration * 1000), (short)(media.Bitrate / 1000), (int)(short)(media.SampleRate / 1000),
                (short)media.Year, media.MediaKind);
            track.Size = (long)(int)media.Size;
            track.Name = media.Title;
            track.Album = media.Album;
            track.Artist = media.Artist;
            WriteTrackExIinfo(media, track);

            int iid = track.Id;
            iTunesLibraryHelper.Library.Playlists.Master.Items.Add(iid);
            string name = string.Empty;
            bool mainVisiable = false;
            SourceType sourceType = SourceType.Movie;//默认，以防止不突变
            switch (media.Category)
            {
                case MediaCategoryType.Music:
                    iTunesLibraryHelper.Library.Playlists.Music.Items.Add(iid);
                    TryAddAlbumArtist(media, track);
                    break;
                case MediaCategoryType.Movie:
                    mainVisiable = true;
                    sourceType = SourceType.Movie;
                    iTunesLibraryHelper.Library.Playlists.Movies.Items.Add(iid);
                    TryAddAlbumArtist(media, track);
                    break;
                // When the library has no iTunes U playlist, the item is handled as a podcast,
                // both in its playlist and in the source made visible.
                case MediaCategoryType.iTunesU:
                    mainVisiable = true;
                    Trace.WriteLine("iTunes iTunesU playlist is null: " + (iTunesLibraryHelper.Library.Playlists.iTunesU == null).ToString());
                    if (iTunesLibraryHelper.Library.Playlists.iTunesU != null)
                    {
                        sourceType = SourceType.iTunesU;
                        // With a FeedUrl, the track stores the URL as its podcast property and is
                        // grouped under that feed's subscription entry. Without one, it is added
                        // to the playlist directly.
                        if (media.Properties.TryGetValue(MediaPropertyKind.FeedUrl, out name))
                        {
                            track.SetProperty(TrackPropertyKind.PodcastURL, name);
                            AddCollectionItem(track, name, media, iTunesLibraryHelper.Library.Playlists.iTunesU, AlbumKind.iTunesU);
                        }
                        else
                        {
                            iTunesLibraryHelper.Library.Playlists.iTunesU.Items.Add(iid);
                            TryAddAlbumArtist(media, track);
                        }
                    }
                    else
                    {
                        sourceType = SourceType.Podcast;
                        if (media.Properties.TryGetValue(MediaPropertyKind.FeedUrl, out name))
                        {
                            track.SetProperty(TrackPropertyKind.PodcastURL, name);
                            AddCollectionItem(track, name, media, iTunesLibraryHelper.Library.Playlists.Podcast, AlbumKind.Podcast);
                        }
                        else
                        {
                            iTunesLibraryHelper.Library.Playlists.Podcast.Items.Add(iid);
                            TryAddAlbumArtist(media, track);
                        }
                    }
                    break;
                case MediaCategoryType.Podcast:
                    mainVisiable = true;
                    sourceType = SourceType.Podcast;
                    if (media.Properties.TryGetValue(MediaPropertyKind.FeedUrl, out name))
                    {
                        track.SetProperty(TrackPropertyKind.PodcastURL, name);
                        AddCollectionItem(track, name, media, iTunesLibraryHelper.Library.Playlists.Podcast, AlbumKind.Podcast);
                    }
                    else
                    {
                        iTunesLibraryHelper.Library.Playlists.Podcast.Items.Add(iid);
                        TryAddAlbumArtist(media, track);
                    }
                    break;
                // AudioBooks is preferred and Book is the fallback. If neither exists, the track
                // stays only in the master playlist but still gets album and artist links.
                case MediaCategoryType.AudioBook:
                    mainVisiable = true;
                    sourceType = SourceType.AudioBook;
                    if (iTunesLibraryHelper.Library.Playlists.AudioBooks != null)
                    {
                        iTunesLibraryHelper.Library.Playlists.AudioBooks.Items.Add(iid);
                    }
                    else if (iTunesLibraryHelper.Library.Playlists.Book != null)
                    {
                        iTunesLibraryHelper.Library.Playlists.Book.Items.Add(iid);
                    }
                    TryAddAlbumArtist(media, track);
                    break;
                // Music videos are listed in both the Music and the MusicVideo playlists.
                case MediaCategoryType.MusicVideo:
                    mainVisiable = true;
                    sourceType = SourceType.Movie;
                    iTunesLibraryHelper.Library.Playlists.Music.Items.Add(iid);
                    iTunesLibraryHelper.Library.Playlists.MusicVideo.Items.Add(iid);
                    TryAddAlbumArtist(media, track);
                    break;
                case MediaCategoryType.HomeVideo:
                    mainVisiable = true;
                    sourceType = SourceType.Movie;
                    iTunesLibraryHelper.Library.Playlists.HomeVideos.Items.Add(iid);
                    TryAddAlbumArtist(media, track);
                    break;
                case MediaCategoryType.TVShow:
                    mainVisiable = true;
                    sourceType = SourceType.TVShow;
                    iTunesLibraryHelper.Library.Playlists.TVShows.Items.Add(iid);
                    TryAddAlbumArtist(media, track);
                    break;
                // Without a Tones playlist, a ringtone stays only in the master playlist, with no
                // album or artist links and no visible source.
                case MediaCategoryType.Ringtone:
                    if (iTunesLibraryHelper.Library.Playlists.Tones != null)
                    {
                        mainVisiable = true;
                        sourceType = SourceType.Tones;
                        iTunesLibraryHelper.Library.Playlists.Tones.Items.Add(iid);
                        TryAddAlbumArtist(media, track);
                    }
                    break;
            }
            if (mainVisiable)
                iTunesLibraryHelper.Library.Settings.SetSourceVisiable(sourceType, true);

            return track.Id;
        }

        /// <summary>
        /// Groups a feed-based track under its feed. It finds or creates the Album keyed by
        /// feedUrl, and finds or creates a parent subscription track and its playlist item. It then
        /// re-adds the track as a child of that parent item. An empty feedUrl only adds the track
        /// to the playlist and returns null.
        /// </summary>
        private static Album AddCollectionItem(Track track, string feedUrl, IIOSMedia media, Playlist playlist, AlbumKind albumKind)
        {
            if (string.IsNullOrEmpty(feedUrl))
            {
                playlist.Items.Add(track.Id);
                return null;
            }
            PlaylistItem item = null;
            // The album title is the track's album when the media has one, otherwise the track's
            // name.
            string title = !string.IsNullOrEmpty(media.Album) ? track.Album : track.Name;
            Album album = iTunesLibraryHelper.Library.Albums.Find(feedUrl);
            if (album == null)
            {
                album = iTunesLibraryHelper.Library.Albums.Add(title, feedUrl, albumKind);
            }
            // For the first track of a feed, a separate parent track is built from this track's
            // location and registered as the feed's subscription child. Later tracks of that feed
            // find the parent through its Pid.
            SubscriptionItem sub = playlist.Subscription.Children.Find(feedUrl);
            if (sub == null)
            {
                string enclosureUrl = track.GetProperty(TrackPropertyKind.Location);
                Track track3 = iTunesLibraryHelper.Library.Tracks.Add(title, enclosureUrl, feedUrl, media.MediaKind);
                track.AlbumId = album.Id;
                if (!string.IsNullOrEmpty(track.Artist))
                {
                    track3.Artist = track.Artist;
                }
                track3.Composer = track.Composer;
                playlist.Subscription.Children.Add(feedUrl, track3.Pid);
                item = playlist.Items.Add(track3.Id, title);
            }
            else
            {
                Track track2 = iTunesLibraryHelper.Library.Tracks.Find(sub.TrackPId);
                item = playlist.Items.Find(track2.Id);
            }
            track.AlbumId = album.Id;
            track.Album = album.Name;
            string artist = string.Empty;
            string albumArtist = string.Empty;
            media.Properties.TryGetValue(MediaPropertyKind.AlbumArtist, out albumArtist);
            media.Properties.TryGetValue(MediaPropertyKind.Artist, out artist);
            TryAddArtist(track, artist, albumArtist);
            if (item != null)
            {
                // Any existing entry is removed first, so the track appears once, under the parent
                // item.
                if (playlist.Items.Find(track.Id) != null)
                    playlist.Items.Remove(track.Id);
                playlist.Items.Add(track.Id).ParentId = item.Id;
            }
            else
            {
                // Reached when an existing subscription's parent track has no item in this
                // playlist. The track is then not placed under any parent.
                Loger.WriteLine(string.Format("Add Collection Exception: Collection Playlist is Null,TrackId:{0} feedUrl:{1}", track.Id, feedUrl), LogLevel.WARN);
            }

            return album;
        }

        /// <summary>
        /// 文件流拷贝
        /// </summary>
        /// <param name="media"></param>
        /// <param name="exportPath"></param>
        /// <param name="task"></param>
        /// <returns></returns>
        public static ExportResult SaveFile(IPlayableMedia media, string exportPath, BatchExportTask task)
        {
            ExportResult er = ExportResult.OK;
            int bufferSize = 65536;
            try
            {
                using (Stream dest = File.Create(exportPath, bufferSize))
                {
                    using (Stream src = media.Open(FileStreamAccess.Read, FileOptions.None))
                    {
                        if (src != Stream.Null)
                        {
                            byte[] bufTemp = new byte[bufferSize];
                            int readTemp;
                            long readTime = 0;
                            long count = src.Length;
                            while ((readTemp = src.Read(bufTemp, 0, bufTemp.Length)) > 0)
                            {
                                readTime += readTemp;
                                // Cancellation is checked after a chunk is read but before it is
                                // written, so that chunk never reaches the file.
                                if (task.IsCancelled)
                                {
                                    er = ExportResult.UserCancelled;
                                    break;
                                }
                                dest.Write(bufTemp, 0, readTemp);
                                dest.Flush();
                                // Progress is bytes read over source length, capped at 100. For
                                // example, 98304 of 131072 bytes gives 75.
                                task.OnItemProgress(Math.Min((int)((double)readTime / count * 100), 100));
                            }
                        }
                        else
                        {
                            er = ExportResult.Failed;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine(string.Format("Stream Copy Exception:{0}", ex.Message), LogLevel.ERROR);
                er = ExportResult.Failed;
            }

            return er;
        }

        /// <summary>
        /// Scans every track without stopping early, so if several tracks share the id the last one
        /// wins. Returns null when no track matches.
        /// </summary>
        private Track GetTrack(int trackId)
        {
            Track track = null;
            foreach (Track tmpTrack in iTunesLibraryHelper.Library.Tracks)
            {
                if (tmpTrack.Id == trackId)
                {
                    track = tmpTrack;
                }
            }
            return track;
        }

        /// <summary>
        /// Copies the remaining iOS metadata onto a newly added track. Optional string fields from
        /// Properties are written only when their key is present; absent keys leave the track's
        /// values alone.
        /// </summary>
        private static void WriteTrackExIinfo(IIOSMedia media, Track track)
        {
            track.Bitrate = (short)(media.Bitrate / 1000);
            track.BPM = (ushort)media.BPM;
            string copyright;
            if (media.Properties.TryGetValue(MediaPropertyKind.Copyright, out copyright))
            {
                track.SetProperty(TrackPropertyKind.Copyright, copyright);
            }
            string collectionDescription;
            if (media.Properties.TryGetValue(MediaPropertyKind.CollectionDescription, out collectionDescription))
            {
                track.SetProperty(TrackPropertyKind.Description, collectionDescription);
            }
            track.IsCompilation = media.Compilation;
            track.Composer = media.Composer;
            track.DateAdded = media.AddedTime;
            track.DateModified = media.ModifiedTime;
            string episodeId;
            if (media.Properties.TryGetValue(MediaPropertyKind.EpisodeGlobalUniqueIdentifier, out episodeId))
            {
                track.SetProperty(TrackPropertyKind.EpisodeId, episodeId);
            }
            track.DiscNumber = (short)media.DiscNumber;
            track.DiscCount = (short)media.DiscCount;
            string episodeContentProviderName;
            if (media.Properties.TryGetValue(MediaPropertyKind.EpisodeContentProviderName, out episodeContentProviderName))
            {
                track.SetProperty(TrackPropertyKind.EpisodeContentProviderName, episodeContentProviderName);
            }
            string collectionId;
            if (media.Properties.TryGetValue(MediaPropertyKind.CollectionID, out collectionId))
            {
                track.SetProperty(TrackPropertyKind.CollectionServerId, collectionId);
            }
            string sortAlbumArtist;
            if (media.Properties.TryGetValue(MediaPropertyKind.SortAlbumArtist, out sortAlbumArtist))
            {
                track.SetProperty(TrackPropertyKind.SortAlbumArtist, sortAlbumArtist);
            }
            track.LastPlayDate = media.LastPlayDate;
            track.LastSkipDate = media.LastSkipDate;
            track.PlayCountRecent = media.PlayCountRecent;
            track.PlayCountUser = media.PlayCountUser;
            track.PurchasedDate = media.PurchasedDate;
            track.Rating = (byte)media.Rating;
            track.SampleRate = (int)(short)(media.SampleRate / 1000);
            track.Season = media.Season;
            track.SkipCountUser = media.SkipCountUser;
            track.SkipCountRecent = media.SkipCountRecent;
            track.TotalTime = (int)(media.Duration * 1000);
            track.TrackNumber = media.TrackNumber;
            track.Year = (short)media.Year;
            // When Volume is int.MinValue, the track's volume is not written.
            if (media.Volume != int.MinValue)
            {
                track.Volume = media.Volume;
            }
            string sortArtist;
            if (media.Properties.TryGetValue(MediaPropertyKind.SortArtist, out sortArtist))
            {
                track.SetProperty(TrackPropertyKind.SortArtist, sortArtist);
            }
            string sortTitle;
            if (media.Properties.TryGetValue(MediaPropertyKind.SortTitle, out sortTitle))
            {
                track.SetProperty(TrackPropertyKind.SortTitle, sortTitle);
            }
            track.EpisodeNumber = media.EpisodeNumber;
            track.ReleaseDate = media.ReleasedDate;
            track.MediaKind = media.MediaKind;
        }

        /// <summary>
        /// 更新Track的PlayCount等不属于Track subTable的信息等
        /// </summary>
        /// <param name="media"></param>
        /// <param name="track"></param>
        private void UpdateTrack(IIOSMedia media, Track track)
        {
            track.LastPlayDate = media.LastPlayDate;
            track.LastSkipDate = media.LastSkipDate;
            string sortAlbumArtist;
            if (media.Properties.TryGetValue(MediaPropertyKind.SortAlbumArtist, out sortAlbumArtist))
            {
                track.SetProperty(TrackPropertyKind.SortAlbumArtist, sortAlbumArtist);
            }
            track.PlayCountRecent = media.PlayCountRecent;
            track.PlayCountUser = media.PlayCountUser;
            track.SkipCountUser = media.SkipCountUser;
            track.SkipCountRecent = media.SkipCountRecent;
            track.Rating = (byte)media.Rating;
        }

        /// <summary>
        /// Reads album, album artist and artist from Properties, not from the Album and Artist
        /// members. It then links the track to a found or created album and artist. A null result
        /// leaves the matching id unset.
        /// </summary>
        private static void TryAddAlbumArtist(IIOSMedia media, Track track)
        {
            string albumName = string.Empty;
            media.Properties.TryGetValue(MediaPropertyKind.Album, out albumName);
            string artistName = string.Empty;
            string albumArtist = string.Empty;
            media.Properties.TryGetValue(MediaPropertyKind.AlbumArtist, out albumArtist);
            media.Properties.TryGetValue(MediaPropertyKind.Artist, out artistName);
            Album outAlbum = TryAddAlbum(media, track, albumName, artistName, albumArtist);
            if (outAlbum != null)
            {
                track.AlbumId = outAlbum.Id;
            }
            Artist artist = TryAddArtist(track, artistName, albumArtist);
            if (artist != null)
            {
                track.ArtistId = artist.Id;
            }
        }

        /// <summary>
        /// Returns the first library artist whose name equals either the artist or the album
        /// artist, using the case-sensitive ordinal string comparison. Otherwise it creates an
        /// artist named after the artist, or after the album artist when the artist is empty. If
        /// both are empty it returns null.
        /// </summary>
        private static Artist TryAddArtist(Track track, string artistName, string albumArtist)
        {
            Artist artist = null;
            foreach (Artist arti in iTunesLibraryHelper.Library.Artists)
            {
                if (string.Equals(arti.Name, artistName) || string.Equals(arti.Name, albumArtist))
                {
                    artist = arti;
                    break;
                }
            }
            if (artist == null)
            {
                if (!string.IsNullOrEmpty(albumArtist) || !string.IsNullOrEmpty(artistName))
                {
                    if (string.IsNullOrEmpty(artistName))
                    {
                        artistName = albumArtist;
                    }
                    artist = iTunesLibraryHelper.Library.Artists.Add(artistName);
                }
            }
            return artist;
        }

        /// <summary>
        /// 增加专辑项
        /// </summary>
        /// <param name="media"></param>
        /// <param name="track"></param>
        /// <param name="albumName"></param>
        /// <param name="artistName"></param>
        /// <param name="albumArtist"></param>
        private static Album TryAddAlbum(IIOSMedia media, Track track, string albumName, string artistName, string albumArtist)
        {
            Album album = null;

            // A match needs both the album name and the album artist to be equal. A matched album
            // also takes the media's album rating.
            if (!string.IsNullOrEmpty(albumName) || !string.IsNullOrEmpty(albumArtist))
            {
                foreach (Album alb in iTunesLibraryHelper.Library.Albums)
                {
                    if (string.Equals(alb.Name, albumName) && string.Equals(alb.Artist, albumArtist))
                    {
                        album = alb;
                        album.Rating = (byte)media.AlbumRating;
                        break;
                    }
                }
            }
            if (album == null)
            {
                // A new album is created when any of album, album artist or artist is non-empty.
                // So a track with only an artist still gets an album with an empty name.
                if (!string.IsNullOrEmpty(albumName) || !string.IsNullOrEmpty(albumArtist) ||
                    !string.IsNullOrEmpty(artistName))
                {
                    album = iTunesLibraryHelper.Library.Albums.Add(albumName, track.Pid, albumArtist, artistName);
                }
            }
            return album;
        }

        /// <summary>
        /// Builds and creates the folder chain root / "My iTunes" or "My &lt;libraryType&gt;" /
        /// category / artist / album. Empty artist or album names become "unknown", and each of
        /// those two is cut to 40 characters. It returns that folder plus a file name made of the
        /// title and the source file's extension. Example: Music by A, album B, title S from x.mp3
        /// gives .../My iTunes/Music/A/B/S.mp3.
        /// </summary>
        public static string GetMediaSaveFilePath(IPlayableMedia media)
        {
            // Characters that are invalid in a file name, in the title plus extension, become '_'.
            string fileName = Global.ReplaceFileNameInvliadChars(media.Title + Path.GetExtension(Path.GetFileName(media.Path)),'_');

            string medias = "My iTunes";
            if (Global.hasBeyond1015System)
            {
                medias = string.Format("My {0}", LibraryMgrHelper.libraryType);
            }
            string itunesMediaDir = Path.Combine(iTunesLibraryHelper.ItunesMediaPath, medias);
            if (media != null)
            {
                string type = string.Empty;

                // A category not listed here leaves type empty. Path.Combine then adds no category
                // folder.
                switch (media.Category)
                {
                    case MediaCategoryType.AudioBook:
                        type = "Audio Book";
                        break;
                    case MediaCategoryType.iTunesU:
                        if (iTunesLibraryHelper.Library.Playlists.iTunesU != null)
                        {
                            type = "iTunes U";
                        }
                        else
                        {
                            type = "Podcast";
                        }
                        break;
                    case MediaCategoryType.Movie:
                    case MediaCategoryType.HomeVideo:
                        type = "Movie";
                        break;
                    case MediaCategoryType.Music:
                        type = "Music";
                        break;
                    case MediaCategoryType.TVShow:
                        type = "TVShow";
                        break;
                    case MediaCategoryType.MusicVideo:
                        type = "Music Video";
                        break;
                    case MediaCategoryType.Podcast:
                        type = "Podcast";
                        break;
                    case MediaCategoryType.Ringtone:
                        type = "Tones";
                        break;
                }
                string artist = string.Empty;
                string album = string.Empty;

                if (!string.IsNullOrEmpty(media.Artist))
                {
                    artist = media.Artist.Trim();
                }
                if (!string.IsNullOrEmpty(media.Album))
                {
                    album = media.Album.Trim();
                }
                // Each level is created as soon as it is built, so the whole folder chain exists
                // before the copy starts.
                CreateDir(itunesMediaDir);
                itunesMediaDir = Path.Combine(itunesMediaDir, type);
                CreateDir(itunesMediaDir);
                artist = FixLength(artist, MAX_FOLDER_LENGTH);
                album = FixLength(album, MAX_FOLDER_LENGTH);
                itunesMediaDir = Path.Combine(itunesMediaDir, string.IsNullOrEmpty(artist) ? "unknown" : Global.ReplaceFileNameInvliadChars(artist,'_'));
                CreateDir(itunesMediaDir);
                itunesMediaDir = Path.Combine(itunesMediaDir, string.IsNullOrEmpty(album) ? "unknown" : Global.ReplaceFileNameInvliadChars(album,'_'));
                CreateDir(itunesMediaDir);
                string fileDir = Path.Combine(itunesMediaDir, fileName);
                // Example: with a 200-character folder and ".mp3", the name without its extension
                // is cut to 259 - 200 - 4 - 10 = 45 characters. The extension is kept.
                if (fileDir.Length > MAX_PATH_DEEP)
                {
                    string extent = Path.GetExtension(fileName);
                    int maxLength = MAX_PATH_DEEP - itunesMediaDir.Length - extent.Length - SPACE;
                    fileName = FixLength(Path.GetFileNameWithoutExtension(fileName), maxLength);
                    return Path.Combine(itunesMediaDir, string.Format("{0}{1}", fileName, extent));
                }
                return fileDir;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Characters kept free below MAX_PATH_DEEP when a file name is shortened.
        /// </summary>
        const int SPACE = 10;
        /// <summary>
        /// Longest artist or album folder name in characters, applied before invalid characters are
        /// replaced.
        /// </summary>
        const int MAX_FOLDER_LENGTH = 40;

        /// <summary>
        /// Trims the value, keeps at most maxLength characters, then trims again. Null or empty
        /// gives an empty string. For example, "Hello World" with 6 gives "Hello".
        /// </summary>
        static string FixLength(string value, int maxLength)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            string str = value.Trim();
            if (str.Length > maxLength)
            {
                StringBuilder builder = new StringBuilder(str);
                char[] dest = new char[maxLength];
                builder.CopyTo(0, dest, 0, dest.Length);
                str = new string(dest);

                return str.Trim();
            }
            else
            {
                return str;
            }
        }

        private static void CreateDir(string result)
        {
            if (!Directory.Exists(result))
            {
                Directory.CreateDirectory(result);
            }
        }

        public override long NeedSize
        {
            get
            {
                // Only media that must actually be copied counts: not already in iTunes, present,
                // and in the Normal state. Everything else needs 0 bytes.
                if(matchInfo.IsExsistInItunes == false && matchInfo.Media!= null && matchInfo.Media.ItemState == DataItemState.Normal)
                {
                    return matchInfo.Media.Size;
                }
                else
                {
                    return 0;
                }
                
            }
        }
    }
}
