/*
 * Pairs the media and playlists on a connected mobile device with entries of a local media library
 * and records the outcome as a MatchResult. OnWork either walks the library held by
 * iTunesLibraryHelper or, when Global.hasBeyond1015System is set, hands the whole job to
 * matchLibraryInfo, which walks LibraryMgrHelper.currentLibraryManager instead. Both paths run the
 * same stages: build match nodes for local candidate tracks and playlists, match device media
 * through MatchMedia and IsSame, then match device playlists through MatchPlaylist and
 * TryGetSameLibPlaylist. The HasMatched flags on the shared nodes mark library items already
 * paired, so the order of the passes decides which device item gets a library item. Progress is
 * reported at fixed points and cancellation is checked between items.
 */
using System;
using System.Runtime.InteropServices;
using ZALRELIN.Device;
using System.Collections.Generic;
using ZALRELIN.Device.IOS;
using ZALRELIN.Common;
using Syromex.iTunes;
using System.ComponentModel;
using System.Collections;
using System.Globalization;
using PlaylistInfo = Syromex.iTunes.Playlist;

namespace IxtaDor.DeviceRes.MediaCommon
{
    /// <summary>
    /// Device Media to match local library
    /// </summary>
    public class DeviceMediasMatchTask : AsyncTask
    {
        /// <summary>
        /// Assigned at the end of OnWork or matchLibraryInfo once they get past their cancellation
        /// returns; until then the MatchResult property yields null.
        /// </summary>
        private MatchResult matchResult;

        /// <summary>
        /// Keeps args as the work state; OnWork reads its argument as an IMobileDevice.
        /// </summary>
        public DeviceMediasMatchTask(object args)
            : base()
        {
            AutoStart = false;
            workUserState = args;
        }
        /// <summary>
        /// Filled only by the second constructor, so it is null when the single-argument
        /// constructor is used.
        /// </summary>
        private ArrayList willShowPlaylistCategoryForNoiTunes;
        /// <summary>
        /// Same setup as the single-argument constructor, plus the list kept in
        /// willShowPlaylistCategoryForNoiTunes.
        /// </summary>
        public DeviceMediasMatchTask(object args,ArrayList showPlaylists)
            : base()
        {
            AutoStart = false;
            workUserState = args;
            willShowPlaylistCategoryForNoiTunes = showPlaylists;
        }

        /// <summary>
        /// Match Medias in device and local library
        /// </summary>
        /// <param name="args">IMobileDevice</param>
        /// <returns>success to true; if cancel or failed to false </returns>
        protected override bool OnWork(object args)
        {
            // The flag picks the whole matching source: when it is set, matchLibraryInfo does the
            // work against the library manager and nothing below in this method runs.
            if (Global.hasBeyond1015System)
            {
                return matchLibraryInfo(args);
            }

            // The library root is held for the entire pass, so loading, node building and all
            // matching see one library while other code that locks the same root waits.
            lock (iTunesLibraryHelper.SyncRoot)
            {
                // Results keyed by device media Id; a media already present is never matched
                // again, which lets the playlist-driven pass and the full media pass overlap
                // without repeating work.
                Dictionary<object, MediaMatchInfo> matchInfos = new Dictionary<object, MediaMatchInfo>();

                // Playlist results keyed by device playlist Id, filled only in the last stage.
                Dictionary<object, PlaylistMatchInfo> playlistInfos = new Dictionary<object, PlaylistMatchInfo>();

                IMobileDevice device = args as IMobileDevice;
                if (device == null)
                    FireCompleted(false);

                // Ensure music library has loaded

                if (iTunesLibraryHelper.LoadState != LoadState.Success)
                {
                    // Loads the library on demand; the state is checked again afterwards because
                    // loading can end in a state other than Success.
                    iTunesLibraryHelper.LoadLibrary();
                }

                if (iTunesLibraryHelper.LoadState != LoadState.Success)
                {
                    FireCompleted(false);
                }

                //Match Local medias
                ProgressChangedEventArgs progressArgs = new ProgressChangedEventArgs(30, args);
                // A fixed 30 percent marks the start of media matching; a cancel requested by now
                // ends the work with false and no MatchResult.
                ReportProgress(progressArgs);
                if (IsCancelled)
                    return false;

                // Keyed by library track Id; each node remembers whether its track was already
                // paired and whether its file exists, both of which MatchMedia consults.
                Dictionary<int, TrackMatchNode<Track>> iTunesTrackMatchNodes = new Dictionary<int, TrackMatchNode<Track>>();
                List<Track> localTracks = new List<Track>();
                //get local tracks
                #region add tracks in playlists
                foreach (PlaylistInfo list in iTunesLibraryHelper.Library.Playlists)
                {
                    // The whole-library playlist is skipped, so only tracks that sit in some other
                    // playlist become match candidates.
                    if (list.Kind != PlaylistKind.Library)
                    {
                        // Non-user playlists always pass; user playlists pass only when their
                        // DistinguishedKind is a key of ConstPlaylist and they either have items
                        // or their DistinguishedKind is 2 or 4. For example a user playlist with
                        // DistinguishedKind 10 and ItemCount 0 is skipped, while one with
                        // DistinguishedKind 4 and no items is still walked.
                        if (list.Kind != PlaylistKind.User || (ConstPlaylist.ContainsKey((int)list.DistinguishedKind) && (list.ItemCount > 0 || list.DistinguishedKind == 2 || list.DistinguishedKind == 4)))
                        {
                            foreach (PlaylistItem track in list.Items)
                            {
                                // Playlist items carry only a TrackId, so the track is looked up
                                // in the library's track list; a lookup that gives null is dropped
                                // by the check below.
                                Track locTrack = iTunesLibraryHelper.Library.Tracks.Find(track.TrackId);
                                // The track path is turned into a plain string through
                                // Global.urlToStringForMac before the checks; a missing track
                                // leaves the string null.
                                string trackLocU = locTrack != null ? Global.urlToStringForMac(locTrack.Path) : null;
                                // A track is a candidate only if its path string is non-empty,
                                // does not start with http, does not end in .pdf in any letter
                                // case, names an existing file and is not in the list yet, so a
                                // track found in several playlists is kept once.
                                if (locTrack != null && !string.IsNullOrEmpty(trackLocU) && !trackLocU.StartsWith(@"http")
                                    && !trackLocU.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase)
                                    && System.IO.File.Exists(trackLocU)
                                    && !localTracks.Contains(locTrack))
                                {
                                    localTracks.Add(locTrack);
                                }
                            }
                        }
                    }
                }
                #endregion

                // Once cancellation is seen the remaining tracks get no node; the cancellation
                // checks further down then end the pass.
                foreach (Track locTrack in localTracks)
                {
                    if (!IsCancelled)
                    {
                        // IsFileExist tests the raw Path property rather than the converted string
                        // used by the filter above; MatchMedia only compares nodes where it is
                        // true.
                        iTunesTrackMatchNodes.Add(locTrack.Id, new TrackMatchNode<Track>()
                        {
                            Target = locTrack,
                            HasMatched = false,
                            IsFileExist = locTrack.Path != null ? System.IO.File.Exists(locTrack.Path) : false
                        });
                    }
                }

                // Every library playlist, the whole-library playlist included, becomes a node
                // keyed by its Id; a repeated Id replaces the earlier node.
                Dictionary<ulong, MatchNode<PlaylistInfo>> iTunesPlayListMatchNodes = new Dictionary<ulong, MatchNode<PlaylistInfo>>();
                foreach (PlaylistInfo item in iTunesLibraryHelper.Library.Playlists)
                {
                    iTunesPlayListMatchNodes[item.Id] = new MatchNode<PlaylistInfo>()
                    {
                        HasMatched = false,
                        Target = item
                    };
                }

                // Both iOS platform values count as iOS; the flag decides whether media and
                // playlists come from MediaManager or MusicManager for the rest of the pass.
                bool isIOS = device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Ios
                    || device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.NewIos;

                // These device playlists drive the first media pass; the playlist stage picks its
                // list by the same flag.
                ZALRELIN.Device.IPlaylists medialists = isIOS ? device.MediaManager.Playlists : device.MusicManager.Playlists;

                // First media pass: media reached through device playlists are matched before all
                // others, so they get first pick of the library tracks. The playlist collection's
                // SyncRoot is held while it is enumerated.
                lock(((ICollection)medialists).SyncRoot)
                foreach (var plist in medialists)
                {
                    // Cancellation only breaks out here; the check before the playlist stage then
                    // returns false.
                    if (IsCancelled)
                        break;
                    // Podcast playlists and playlists not in the Normal state are left out, as are
                    // items and media not in the Normal state below.
                    if (plist.ItemState == DataItemState.Normal && plist.Kind != MediaFolderKind.Podcast)
                    {
                        try
                        {
                            foreach (var pitem in plist.Items)
                            {
                                if (pitem.ItemState == DataItemState.Normal)
                                {
                                    // Playlist items hold only a MediaId, so the media is resolved
                                    // from the manager chosen by isIOS; a null result is skipped.
                                    IPlayableMedia media = isIOS ? device.MediaManager.Medias.Find(pitem.MediaId) : device.MusicManager.Musics.Find(pitem.MediaId);
                                    if (media != null && media.ItemState == DataItemState.Normal)
                                    {
                                        try
                                        {
                                            // A media listed in several playlists is matched only
                                            // the first time it is seen.
                                            if (matchInfos.ContainsKey(media.Id) == false)
                                            {
                                                MediaMatchInfo matchInfo = null;
                                                MatchMedia(media, out matchInfo, iTunesTrackMatchNodes);
                                                matchInfos.Add(media.Id, matchInfo);
                                            }
                                        }
                                        catch (Exception mm)
                                        {
                                            // A failure for one media is logged and that media
                                            // gets no entry in matchInfos; the loop goes on with
                                            // the next item.
                                            Loger.WriteLine(string.Format("MatchMedia Exception:{0}", mm.Message), LogLevel.Error);
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception mm)
                        {
                            // A failure while walking one playlist's items is logged, the media
                            // matched so far are kept, and the pass moves to the next playlist.
                            Loger.WriteLine(string.Format("MatchMedia Exception:{0}", mm.Message), LogLevel.Error);
                        }
                    }
                }

                // Second media pass: every device media, including those in no playlist, is
                // matched unless the first pass already did it.
                if (isIOS)
                {
                    lock (((ICollection)device.MediaManager.Medias).SyncRoot)
                    {
                        foreach (IPlayableMedia media in device.MediaManager.Medias)
                        {
                            if (IsCancelled)
                                break;
                            if (media.ItemState == DataItemState.Normal)
                            {
                                try
                                {
                                    if (matchInfos.ContainsKey(media.Id) == false)
                                    {
                                        MediaMatchInfo matchInfo = null;
                                        MatchMedia(media, out matchInfo, iTunesTrackMatchNodes);
                                        matchInfos.Add(media.Id, matchInfo);
                                    }
                                }
                                catch (Exception mm)
                                {
                                    Loger.WriteLine(string.Format("MatchMedia Exception:{0}", mm.Message), LogLevel.Error);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Non-iOS devices keep music and video apart, so music is matched first and
                    // then the videos of each folder, with i counting across both.
                    lock (((ICollection)device.MusicManager.Musics).SyncRoot)
                    {
                        IAudioList musicmedias = device.MusicManager.Musics;
                        Loger.WriteLine(string.Format("Device all Medias:{0}", musicmedias.Count), LogLevel.Debug);

                        int i = 0;
                        // total adds the music and video counts and is used only for the progress
                        // value.
                        int total = musicmedias.Count + device.VideoManager.VideoCount;
                        foreach (var media in musicmedias)
                        {
                            i++;
                            if (IsCancelled)
                                break;
                            if (IsCancelled)
                                break;
                            if (media.ItemState == DataItemState.Normal)
                            {
                                try
                                {
                                    if (matchInfos.ContainsKey(media.Id) == false)
                                    {
                                        MediaMatchInfo matchInfo = null;
                                        MatchMedia(media, out matchInfo, iTunesTrackMatchNodes);
                                        matchInfos.Add(media.Id, matchInfo);
                                    }
                                }
                                catch (Exception mm)
                                {
                                    Loger.WriteLine(string.Format("MatchMedia Exception:{0}", mm.Message), LogLevel.Error);
                                }
                            }

                            //report percent
                            progressArgs = new ProgressChangedEventArgs((int)(30d + i / total * 0.2), args);
                            ReportProgress(progressArgs);
                        }

                        // Video folders are walked while the music list's SyncRoot is still held;
                        // cancellation breaks the inner loop and then the outer one.
                        foreach (var folder in device.VideoManager.Folders)
                        {
                            if (IsCancelled)
                                break;
                            foreach (var media in folder.Items)
                            {
                                i++;
                                if (IsCancelled)
                                    break;
                                if (media.ItemState == DataItemState.Normal)
                                {
                                    try
                                    {
                                        if (matchInfos.ContainsKey(media.Id) == false)
                                        {
                                            MediaMatchInfo matchInfo = null;
                                            MatchMedia(media, out matchInfo, iTunesTrackMatchNodes);
                                            matchInfos.Add(media.Id, matchInfo);
                                        }
                                    }
                                    catch (Exception mm)
                                    {
                                        Loger.WriteLine(string.Format("MatchMedia Exception:{0}", mm.Message), LogLevel.Error);
                                    }
                                }

                                //report percent
                                progressArgs = new ProgressChangedEventArgs((int)(30d + i / total * 0.2), args);
                                ReportProgress(progressArgs);
                            }
                        }
                    }
                }

                //Match playlists
                progressArgs = new ProgressChangedEventArgs(60, args);
                // A fixed 60 percent marks the start of playlist matching; a cancel seen here
                // returns false before any playlist is compared.
                ReportProgress(progressArgs);
                if (IsCancelled)
                    return false;

                lock (((ICollection)device.MediaManager.Playlists).SyncRoot)
                {
                    medialists = isIOS ? device.MediaManager.Playlists : device.MusicManager.Playlists;
                    foreach (IPlaylist playlist in medialists)
                    {
                        if (IsCancelled)
                        {
                            break;
                        }

                        // Same filter as the first media pass, so only Normal, non-podcast
                        // playlists get a PlaylistMatchInfo.
                        if (playlist.ItemState == DataItemState.Normal && playlist.Kind != MediaFolderKind.Podcast)
                        {
                            try
                            {
                                // MatchPlaylist marks the library playlist it pairs with, so a
                                // later device playlist with the same title cannot pair with that
                                // one again. A repeated device playlist Id makes Add throw, which
                                // the catch below logs.
                                PlaylistMatchInfo playlistMatchInfo = MatchPlaylist(playlist, matchInfos, iTunesPlayListMatchNodes, device);
                                playlistInfos.Add(playlist.Id, playlistMatchInfo);

                                progressArgs = new ProgressChangedEventArgs(60, args);
                                ReportProgress(progressArgs);

                                // A cancel between playlists returns false and leaves matchResult
                                // unassigned.
                                if (IsCancelled)
                                {
                                    return false;
                                }
                            }
                            catch (Exception pm)
                            {
                                Loger.WriteLine(string.Format("MatchMedia Exception:{0}", pm.Message), LogLevel.Error);
                            }
                        }
                    }
                }
                // Publishes both dictionaries together; the MatchResult property reads this field.
                matchResult = new MatchResult(matchInfos, playlistInfos);
            }
            return true;
        }

        #region new device method
        /// <summary>
        /// Runs the same stages as OnWork, but candidates and playlists come from
        /// LibraryMgrHelper.currentLibraryManager as IPlayableMedia and IPlaylist. The library root
        /// lock and the load check from iTunesLibraryHelper still come first. Matching goes through
        /// the MatchMedia and MatchPlaylist overloads that take object-keyed node dictionaries.
        /// </summary>
        private bool matchLibraryInfo(object args)
        {
            lock (iTunesLibraryHelper.SyncRoot)
            {
                Dictionary<object, MediaMatchInfo> matchInfos = new Dictionary<object, MediaMatchInfo>();

                Dictionary<object, PlaylistMatchInfo> playlistInfos = new Dictionary<object, PlaylistMatchInfo>();

                IMobileDevice device = args as IMobileDevice;
                if (device == null)
                    FireCompleted(false);

                // Ensure music library has loaded

                if (iTunesLibraryHelper.LoadState != LoadState.Success)
                {
                    iTunesLibraryHelper.LoadLibrary();
                }

                if (iTunesLibraryHelper.LoadState != LoadState.Success)
                {
                    FireCompleted(false);
                }

                //Match Local medias
                ProgressChangedEventArgs progressArgs = new ProgressChangedEventArgs(30, args);
                ReportProgress(progressArgs);
                if (IsCancelled)
                    return false;

                // Keyed by the library media Id as object, the Id type the library manager's media
                // expose.
                Dictionary<object, TrackMatchNode<ZALRELIN.Device.IPlayableMedia>> libTrackMatchNodes = new Dictionary<object, TrackMatchNode<ZALRELIN.Device.IPlayableMedia>>();
                List<ZALRELIN.Device.IPlayableMedia> localTracks = new List<ZALRELIN.Device.IPlayableMedia>();
                //get local tracks
                #region add tracks in playlists
                ZALRELIN.Device.ILibraryManager lib = LibraryMgrHelper.currentLibraryManager;
                // Library, ringtone and movie playlists are skipped; tracks from every other
                // playlist type are candidates.
                foreach (var list in lib.PlaylistList)
                {
                    ZALRELIN.Device.PlaylistType listtype = list.Type;
                    if (listtype != ZALRELIN.Device.PlaylistType.Library && listtype != ZALRELIN.Device.PlaylistType.Ringtone && listtype != ZALRELIN.Device.PlaylistType.Movie)
                    {
                        foreach (var track in list.Items)
                        {
                            // Items are resolved through the library's MediaList by MediaId; a
                            // candidate needs a non-null media whose Path names an existing file,
                            // and each media is listed once.
                            ZALRELIN.Device.IPlayableMedia locTrack = lib.MediaList.Find(track.MediaId);
                            if (locTrack != null && System.IO.File.Exists(locTrack.Path)
                                && !localTracks.Contains(locTrack))
                            {
                                localTracks.Add(locTrack);
                            }
                        }
                    }
                }
                #endregion

                foreach (ZALRELIN.Device.IPlayableMedia locTrack in localTracks)
                {
                    if (!IsCancelled)
                    {
                        // IsFileExist repeats the file check with a null guard; the filter above
                        // already required an existing file.
                        libTrackMatchNodes.Add(locTrack.Id, new TrackMatchNode<ZALRELIN.Device.IPlayableMedia>()
                        {
                            Target = locTrack,
                            HasMatched = false,
                            IsFileExist = locTrack.Path != null ? System.IO.File.Exists(locTrack.Path) : false
                        });
                    }
                }

                // Playlist nodes keyed by playlist Id so MatchPlaylist can mark the library
                // playlist it pairs with.
                Dictionary<object, MatchNode<ZALRELIN.Device.IPlaylist>> libPlaylistMatchNodes = new Dictionary<object, MatchNode<ZALRELIN.Device.IPlaylist>>();
                foreach (ZALRELIN.Device.IPlaylist item in lib.PlaylistList)
                {
                    libPlaylistMatchNodes[item.Id] = new MatchNode<ZALRELIN.Device.IPlaylist>()
                    {
                        HasMatched = false,
                        Target = item
                    };
                }

                bool isIOS = device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Ios
                    || device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.NewIos;

                ZALRELIN.Device.IPlaylists medialists = isIOS ? device.MediaManager.Playlists : device.MusicManager.Playlists;

                // Same two-pass order as in OnWork: media in device playlists first, then all
                // remaining device media.
                lock (((ICollection)medialists).SyncRoot)
                    foreach (var plist in medialists)
                    {
                        if (IsCancelled)
                            break;
                        if (plist.ItemState == DataItemState.Normal && plist.Kind != MediaFolderKind.Podcast)
                        {
                            try
                            {
                                foreach (var pitem in plist.Items)
                                {
                                    if (pitem.ItemState == DataItemState.Normal)
                                    {
                                        IPlayableMedia media = isIOS ? device.MediaManager.Medias.Find(pitem.MediaId) : device.MusicManager.Musics.Find(pitem.MediaId);
                                        if (media != null && media.ItemState == DataItemState.Normal)
                                        {
                                            try
                                            {
                                                if (matchInfos.ContainsKey(media.Id) == false)
                                                {
                                                    MediaMatchInfo matchInfo = null;
                                                    MatchMedia(media, out matchInfo, libTrackMatchNodes);
                                                    matchInfos.Add(media.Id, matchInfo);
                                                }
                                            }
                                            catch (Exception mm)
                                            {
                                                Loger.WriteLine(string.Format("MatchMedia Exception:{0}", mm.Message), LogLevel.Error);
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception mm)
                            {
                                Loger.WriteLine(string.Format("MatchMedia Exception:{0}", mm.Message), LogLevel.Error);
                            }
                        }
                    }

                if (isIOS)
                {
                    lock (((ICollection)device.MediaManager.Medias).SyncRoot)
                    {
                        foreach (IPlayableMedia media in device.MediaManager.Medias)
                        {
                            if (IsCancelled)
                                break;
                            if (media.ItemState == DataItemState.Normal)
                            {
                                try
                                {
                                    if (matchInfos.ContainsKey(media.Id) == false)
                                    {
                                        MediaMatchInfo matchInfo = null;
                                        MatchMedia(media, out matchInfo, libTrackMatchNodes);
                                        matchInfos.Add(media.Id, matchInfo);
                                    }
                                }
                                catch (Exception mm)
                                {
                                    Loger.WriteLine(string.Format("MatchMedia Exception:{0}", mm.Message), LogLevel.Error);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // As in OnWork, non-iOS devices match music first and then each video folder,
                    // with i counting both.
                    lock (((ICollection)device.MusicManager.Musics).SyncRoot)
                    {
                        ZALRELIN.Device.IAudioList musicmedias = device.MusicManager.Musics;
                        Loger.WriteLine(string.Format("Device all Medias:{0}", musicmedias.Count), LogLevel.Debug);

                        int i = 0;
                        int total = musicmedias.Count + device.VideoManager.VideoCount;
                        foreach (var media in musicmedias)
                        {
                            i++;
                            if (IsCancelled)
                                break;
                            if (IsCancelled)
                                break;
                            if (media.ItemState == DataItemState.Normal)
                            {
                                try
                                {
                                    if (matchInfos.ContainsKey(media.Id) == false)
                                    {
                                        MediaMatchInfo matchInfo = null;
                                        MatchMedia(media, out matchInfo, libTrackMatchNodes);
                                        matchInfos.Add(media.Id, matchInfo);
                                    }
                                }
                                catch (Exception mm)
                                {
                                    Loger.WriteLine(string.Format("MatchMedia Exception:{0}", mm.Message), LogLevel.Error);
                                }
                            }

                            //report percent
                            progressArgs = new ProgressChangedEventArgs((int)(30d + i / total * 0.2), args);
                            ReportProgress(progressArgs);
                        }

                        foreach (var folder in device.VideoManager.Folders)
                        {
                            if (IsCancelled)
                                break;
                            foreach (var media in folder.Items)
                            {
                                i++;
                                if (IsCancelled)
                                    break;
                                if (media.ItemState == DataItemState.Normal)
                                {
                                    try
                                    {
                                        if (matchInfos.ContainsKey(media.Id) == false)
                                        {
                                            MediaMatchInfo matchInfo = null;
                                            MatchMedia(media, out matchInfo, libTrackMatchNodes);
                                            matchInfos.Add(media.Id, matchInfo);
                                        }
                                    }
                                    catch (Exception mm)
                                    {
                                        Loger.WriteLine(string.Format("MatchMedia Exception:{0}", mm.Message), LogLevel.Error);
                                    }
                                }

                                //report percent
                                progressArgs = new ProgressChangedEventArgs((int)(30d + i / total * 0.2), args);
                                ReportProgress(progressArgs);
                            }
                        }
                    }
                }

                //Match playlists
                progressArgs = new ProgressChangedEventArgs(60, args);
                ReportProgress(progressArgs);
                if (IsCancelled)
                    return false;

                // Playlist stage as in OnWork, but against the library-manager playlist nodes.
                lock (((ICollection)device.MediaManager.Playlists).SyncRoot)
                {
                    medialists = isIOS ? device.MediaManager.Playlists : device.MusicManager.Playlists;
                    foreach (IPlaylist playlist in medialists)
                    {
                        if (IsCancelled)
                        {
                            break;
                        }

                        if (playlist.ItemState == DataItemState.Normal && playlist.Kind != MediaFolderKind.Podcast)
                        {
                            try
                            {
                                // This overload stores 0 rather than a library playlist Id in the
                                // result.
                                PlaylistMatchInfo playlistMatchInfo = MatchPlaylist(playlist, matchInfos, libPlaylistMatchNodes, device);
                                playlistInfos.Add(playlist.Id, playlistMatchInfo);

                                progressArgs = new ProgressChangedEventArgs(60, args);
                                ReportProgress(progressArgs);

                                if (IsCancelled)
                                {
                                    return false;
                                }
                            }
                            catch (Exception pm)
                            {
                                Loger.WriteLine(string.Format("MatchMedia Exception:{0}", pm.Message), LogLevel.Error);
                            }
                        }
                    }
                }
                matchResult = new MatchResult(matchInfos, playlistInfos);
            }
            return true;
        }
        #endregion

        #region match playlist info
        /// <summary>
        /// Matches an device playlist to itunes playlist
        /// </summary>
        private static PlaylistMatchInfo MatchPlaylist(IPlaylist playlist, Dictionary<object, MediaMatchInfo> matchedMedias, Dictionary<ulong, MatchNode<Playlist>> libPlaylistMatchNodes, IMobileDevice device)
        {
            // Collects the match infos of device items still to be handled: all of them when no
            // library playlist pairs, otherwise only those the paired library playlist does not
            // already hold.
            List<MediaMatchInfo> medias = new List<MediaMatchInfo>();
            bool hasMatched = false;

            Playlist actualList = null;
            // Pairs by title and, on iOS devices, by smart criteria; the first unmarked library
            // playlist that fits wins.
            hasMatched = TryGetSameLibPlaylist(libPlaylistMatchNodes, playlist, out actualList, device);

            if (hasMatched && actualList != null)
            {
                // One node per library playlist item, so repeated tracks are consumed one at a
                // time. Example: the library playlist holds track 7 once and the device playlist
                // has two media matched to track 7; the first consumes the node and the second
                // lands in medias.
                List<MatchNode<int>> actualTrackMatchNodes = new List<MatchNode<int>>();
                foreach (var item in libPlaylistMatchNodes[actualList.Id].Target.Items)
                {
                    actualTrackMatchNodes.Add(new MatchNode<int>()
                    {
                        Target = item.TrackId,
                        HasMatched = false
                    });
                }

                // Marking the node makes TryGetSameLibPlaylist skip this library playlist for
                // later device playlists.
                libPlaylistMatchNodes[actualList.Id].HasMatched = true;

                foreach (IPlaylistItem item in playlist.Items)
                {
                    MediaMatchInfo matchInfo = null;
                    // Device items whose media got no match info, for example because matching
                    // threw, are left out of the result.
                    if (matchedMedias.TryGetValue(item.MediaId, out matchInfo))
                    {
                        // A media absent from the library is always reported; one present there is
                        // reported only when no free node with its TrackId is left.
                        if (matchInfo.IsExsistInItunes)
                        {
                            MatchNode<int> sameTrack = null;

                            foreach (var track in actualTrackMatchNodes)
                            {
                                if (track.Target == matchInfo.TrackId && !track.HasMatched)
                                {
                                    track.HasMatched = true;
                                    sameTrack = track;
                                    break;
                                }
                            }

                            if (sameTrack == null)
                            {
                                medias.Add(matchInfo);
                            }
                        }
                        else
                        {
                            medias.Add(matchInfo);
                        }
                    }
                }
            }
            else
            {
                hasMatched = false;
                // Without a pair, every device item that has match info is reported.
                foreach (IPlaylistItem item in playlist.Items)
                {
                    MediaMatchInfo matchInfo = null;
                    if (matchedMedias.TryGetValue(item.MediaId, out matchInfo))
                    {
                        medias.Add(matchInfo);
                    }
                }
            }

            // The paired library playlist Id is stored when a pair was found, ulong.MaxValue
            // otherwise.
            return new PlaylistMatchInfo(playlist, hasMatched == true && actualList != null ? (ulong)actualList.Id : ulong.MaxValue, hasMatched, medias);
        }


        /// <summary>
        /// Same pairing and consuming as the overload above, but the nodes hold the library items'
        /// MediaId and are compared with the matched media's MediaId; the result always stores 0 as
        /// the library playlist Id.
        /// </summary>
        private static PlaylistMatchInfo MatchPlaylist(IPlaylist playlist, Dictionary<object, MediaMatchInfo> matchedMedias, Dictionary<object, MatchNode<ZALRELIN.Device.IPlaylist>> libPlaylistMatchNodes, IMobileDevice device)
        {
            List<MediaMatchInfo> medias = new List<MediaMatchInfo>();
            bool hasMatched = false;

            ZALRELIN.Device.IPlaylist actualList = null;
            hasMatched = TryGetSameLibPlaylist(libPlaylistMatchNodes, playlist, out actualList, device);

            if (hasMatched && actualList != null)
            {
                List<MatchNode<object>> actualTrackMatchNodes = new List<MatchNode<object>>();
                foreach (var item in libPlaylistMatchNodes[actualList.Id].Target.Items)
                {
                    actualTrackMatchNodes.Add(new MatchNode<object>()
                    {
                        Target = item.MediaId,
                        HasMatched = false
                    });
                }

                libPlaylistMatchNodes[actualList.Id].HasMatched = true;

                foreach (IPlaylistItem item in playlist.Items)
                {
                    MediaMatchInfo matchInfo = null;
                    if (matchedMedias.TryGetValue(item.MediaId, out matchInfo))
                    {
                        if (matchInfo.IsExsistInItunes)
                        {
                            MatchNode<object> sameTrack = null;

                            foreach (var track in actualTrackMatchNodes)
                            {
                                if (track.Target == matchInfo.MediaId && !track.HasMatched)
                                {
                                    track.HasMatched = true;
                                    sameTrack = track;
                                    break;
                                }
                            }

                            if (sameTrack == null)
                            {
                                medias.Add(matchInfo);
                            }
                        }
                        else
                        {
                            medias.Add(matchInfo);
                        }
                    }
                }
            }
            else
            {
                hasMatched = false;
                foreach (IPlaylistItem item in playlist.Items)
                {
                    MediaMatchInfo matchInfo = null;
                    if (matchedMedias.TryGetValue(item.MediaId, out matchInfo))
                    {
                        medias.Add(matchInfo);
                    }
                }
            }

            return new PlaylistMatchInfo(playlist,0, hasMatched, medias);
        }

        public static bool MatchPlaylist(IMobileDevice device, IPlaylist playlist, out PlaylistMatchInfo matchInfo)
        {
            matchInfo = null;
            return false;
        }

        /// <summary>
        /// Scans playlist nodes not yet marked and returns the first whose Name equals the device
        /// title under a case-sensitive ordinal comparison. On iOS devices the smart criteria bytes
        /// must also agree through MemoryCompare, so two plain playlists with null criteria still
        /// pair; on other platforms the title alone decides. The node is not marked here;
        /// MatchPlaylist does that after a pair is found.
        /// </summary>
        private static bool TryGetSameLibPlaylist(Dictionary<ulong, MatchNode<Playlist>> libPlaylistMatchNodes, IPlaylist playlist, out Playlist libPlaylist, IMobileDevice device)
        {
            libPlaylist = null;
            bool ret = false;
            foreach (var kvp in libPlaylistMatchNodes)
            {
                if (!kvp.Value.HasMatched)
                {
                    try
                    {
                        PlaylistInfo item = kvp.Value.Target;
                        if (string.Equals(item.Name, playlist.Title))
                        {
                            //Compare smart playlist items
                            if (device.DeviceInfo.OSPlatform == MobilePlatformID.Ios
                                || device.DeviceInfo.OSPlatform == MobilePlatformID.NewIos)
                            {
                                if (MemoryCompare(item.SmartCriteria, playlist.SmartCriteria))
                                {
                                    libPlaylist = item;
                                    ret = true;
                                    break;
                                }
                            }
                            else
                            {
                                libPlaylist = item;
                                ret = true;
                                break;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // An exception while comparing one library playlist is logged and the scan
                        // goes on with the next node.
                        Loger.WriteLine(string.Format("Compare Playlist Exception:{0}", e.Message), LogLevel.Error);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Same scan over library-manager playlists, comparing their Title with the device title.
        /// </summary>
        private static bool TryGetSameLibPlaylist(Dictionary<object, MatchNode<ZALRELIN.Device.IPlaylist>> libPlaylistMatchNodes, IPlaylist playlist, out ZALRELIN.Device.IPlaylist libPlaylist, IMobileDevice device)
        {
            libPlaylist = null;
            bool ret = false;
            foreach (var kvp in libPlaylistMatchNodes)
            {
                if (!kvp.Value.HasMatched)
                {
                    try
                    {
                        ZALRELIN.Device.IPlaylist item = kvp.Value.Target;
                        if (string.Equals(item.Title, playlist.Title))
                        {
                            //Compare smart playlist items
                            if (device.DeviceInfo.OSPlatform == MobilePlatformID.Ios
                                || device.DeviceInfo.OSPlatform== MobilePlatformID.NewIos)
                            {
                                if (MemoryCompare(item.SmartCriteria, playlist.SmartCriteria))
                                {
                                    libPlaylist = item;
                                    ret = true;
                                    break;
                                }
                            }
                            else
                            {
                                libPlaylist = item;
                                ret = true;
                                break;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Loger.WriteLine(string.Format("Compare Playlist Exception:{0}", e.Message), LogLevel.Error);
                    }
                }
            }
            return ret;
        }
        #endregion

        #region MatchMedia
        /// <summary>
        /// Linear scan over all candidate nodes that stops at the first one IsSame accepts, so each
        /// device media costs one pass over the candidates. dbId stays -1 and both flags stay false
        /// when nothing fits.
        /// </summary>
        private void MatchMedia(ZALRELIN.Device.IPlayableMedia media, out MediaMatchInfo matchInfo, Dictionary<int, TrackMatchNode<Track>> tracks)
        {

            int dbId;
            bool isExsistInItunes;
            bool isNeedUpdateInfoToItunes;
            dbId = -1;
            isExsistInItunes = false;
            isNeedUpdateInfoToItunes = false;
            foreach (KeyValuePair<int, TrackMatchNode<Track>> item in tracks)
            {
                Track track = item.Value.Target;
                // For iOS media a track is skipped unless it is unmatched and of the same
                // MediaKind, except that the skip is waived when the track's MediaKind is 32 or
                // the media's is 33.
                if (media is IIOSMedia)
                {
                    var iosmedia = media as IIOSMedia;
                    bool sameKind = track != null && !item.Value.HasMatched && track.MediaKind == iosmedia.MediaKind;
                    if (!sameKind && track.MediaKind != 32 && iosmedia.MediaKind != 33)
                        continue;
                }
                // Only nodes whose file existed are compared; the flag is reassigned on each
                // round, so it ends false when the loop runs out.
                isExsistInItunes = item.Value.IsFileExist && IsSame(media, track);
                if (isExsistInItunes)
                {
                    // Marks the track so the iOS kind filter passes it over for later media, and
                    // records its library Id as dbId.
                    item.Value.HasMatched = true;
                    dbId = track.Id;

                    // Play statistics are compared only for iOS media; a match for any other media
                    // leaves isNeedUpdateInfoToItunes false.
                    if (!(media is IIOSMedia))
                        break;
                    // MedtchMediaExInfo returns true when the statistics agree, so an update is
                    // flagged only when they differ.
                    isNeedUpdateInfoToItunes = !MedtchMediaExInfo(media as IIOSMedia, track);
                    break;
                }
            }

            matchInfo = new MediaMatchInfo(media, dbId, isExsistInItunes, isNeedUpdateInfoToItunes);
        }

        /// <summary>
        /// Same scan over library-manager media without a kind filter; a match records dbId 0
        /// instead of a track Id, and the statistics check uses the IPlayableMedia overload of
        /// MedtchMediaExInfo.
        /// </summary>
        private void MatchMedia(ZALRELIN.Device.IPlayableMedia media, out MediaMatchInfo matchInfo, Dictionary<object, TrackMatchNode<ZALRELIN.Device.IPlayableMedia>> medias)
        {

            int dbId;
            bool isExsistInItunes;
            bool isNeedUpdateInfoToItunes;
            dbId = -1;
            isExsistInItunes = false;
            isNeedUpdateInfoToItunes = false;
            foreach (KeyValuePair<object, TrackMatchNode<ZALRELIN.Device.IPlayableMedia>> item in medias)
            {
                ZALRELIN.Device.IPlayableMedia track = item.Value.Target;
                isExsistInItunes = item.Value.IsFileExist && IsSame(media, track);
                if (isExsistInItunes)
                {
                    item.Value.HasMatched = true;
                    dbId = 0;

                    if (!(media is IIOSMedia))
                        break;
                    isNeedUpdateInfoToItunes = !MedtchMediaExInfo(media as IIOSMedia, track);
                    break;
                }
            }

            matchInfo = new MediaMatchInfo(media, dbId, isExsistInItunes, isNeedUpdateInfoToItunes);
        }


        /// <summary>
        /// Non-iOS audio files match on byte size alone; everything else needs an equal title,
        /// compared case-sensitively in the current culture, and an equal size. For example a
        /// non-iOS audio file of 5000000 bytes matches any track of that size whatever its name.
        /// Any exception counts as no match.
        /// </summary>
        private static bool IsSame(ZALRELIN.Device.IPlayableMedia media, Track track)
        {
            bool result = false;
            try
            {
                //Add the same media compare for audio type, because device media cannot update artist&album.Local video show short description.So only compare name and size
                if (!(media is IIOSMedia) && media.MediaType == ZALRELIN.Device.MediaType.AudioFile)
                {
                    if (media.Size == track.Size)
                    {
                        result = true;
                    }
                }
                else
                {
                    if (string.Equals(media.Title, track.Name, StringComparison.CurrentCulture)
                        && media.Size == track.Size)
                    {
                        result = true;
                    }
                }
            }
            catch (Exception e)
            {
                Loger.WriteLine(string.Format("Match Media and Track Exception:{0}", e.Message), LogLevel.Error);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Same rule as the Track overload, with the library media's Title in place of the track
        /// Name.
        /// </summary>
        private static bool IsSame(ZALRELIN.Device.IPlayableMedia media, ZALRELIN.Device.IPlayableMedia track)
        {
            bool result = false;
            try
            {
                //Add the same media compare for audio type, because device media cannot update artist&album.Local video show short description.So only compare name and size
                if (!(media is IIOSMedia) && media.MediaType == ZALRELIN.Device.MediaType.AudioFile)
                {
                    if (media.Size == track.Size)
                    {
                        result = true;
                    }
                }
                else
                {
                    if (string.Equals(media.Title, track.Title, StringComparison.CurrentCulture)
                        && media.Size == track.Size)
                    {
                        result = true;
                    }
                }
            }
            catch (Exception e)
            {
                Loger.WriteLine(string.Format("Match Media and Track Exception:{0}", e.Message), LogLevel.Error);
                result = false;
            }
            return result;
        }


        /// <summary>
        /// Returns true only when last play date and last skip date, both compared in UTC, user
        /// play count, user skip count and rating are all equal; otherwise it logs the media title
        /// and both sets of values and returns false.
        /// </summary>
        private static bool MedtchMediaExInfo(IIOSMedia mediainfor, Track track)
        {
            bool result = false;
            string mediaMetadata = string.Empty;
            // The NewRateDuration values are read only for the log lines, where they appear under
            // the MediaKind label; they take no part in the comparison.
            mediainfor.Properties.TryGetValue(MediaPropertyKind.NewRateDuration, out mediaMetadata);
            string trackMetadata = string.Empty;
            track.TryGetPropertys(Syromex.iTunes.TrackPropertyKind.NewRateDuration, ref trackMetadata);

            // Converting both sides to UTC lets a local time and a UTC time of the same instant
            // compare equal.
            if (DateTime.Equals(mediainfor.LastPlayDate.ToUniversalTime(), track.LastPlayDate.ToUniversalTime()))
            {
                if (DateTime.Equals(mediainfor.LastSkipDate.ToUniversalTime(), track.LastSkipDate.ToUniversalTime()))
                {
                    if (mediainfor.PlayCountUser == track.PlayCountUser)
                    {
                        if (mediainfor.SkipCountUser == track.SkipCountUser)
                        {
                            if (mediainfor.Rating == track.Rating)
                            {
                                result = true;
                                return result;
                            }
                        }
                    }
                }
            }

            // Reached only on a mismatch, so the log shows which item differs along with both
            // sides' values.
            Loger.WriteLine(mediainfor.Title, LogLevel.Normal);
            Loger.WriteLine(string.Format("median: LastPlayDate:{0} LastSkipDate{1} MediaKind:{2} PlayCountRecent:{3} PlayCountUser:{4} SkipCountUser:{5}  Rating:{6}",
                GetUTCDateTimeStr(mediainfor.LastPlayDate),
                GetUTCDateTimeStr(mediainfor.LastSkipDate),
                mediaMetadata,
                mediainfor.PlayCountRecent,
                mediainfor.PlayCountUser,
                mediainfor.SkipCountUser,
                mediainfor.Rating), LogLevel.Normal);
            Loger.WriteLine(string.Format("Track: LastPlayDate:{0} LastSkipDate{1} MediaKind:{2} PlayCountRecent:{3} PlayCountUser:{4} SkipCountUser:{5}  Rating:{6}",
                GetUTCDateTimeStr(track.LastPlayDate),
                GetUTCDateTimeStr(track.LastSkipDate),
                trackMetadata,
                track.PlayCountRecent,
                track.PlayCountUser,
                track.SkipCountUser,
                track.Rating), LogLevel.Normal);

            return result;
        }

        private static bool MedtchMediaExInfo(IIOSMedia mediainfor, IPlayableMedia track)
        {
            bool result = false;
            return result;
        }

        /// <summary>
        /// 获取UTC时间字符串
        /// </summary>
        /// <param name="datetime"></param>
        /// <returns></returns>
        private static string GetUTCDateTimeStr(DateTime datetime)
        {
            // DateTime.MinValue, the default of an unset date, is logged as an empty string.
            if (datetime == DateTime.MinValue)
                return string.Empty;
            // The pattern writes a literal Z after the UTC time, and the invariant culture keeps
            // digits and separators independent of the user's locale.
            return datetime.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Only NewRateDuration reads the media property; any other kind leaves mediaStr empty, so
        /// the result is true only when trackStr is also empty.
        /// </summary>
        private bool MediaTrackIsEquals(IIOSMedia mediainfor, MediaPropertyKind mediaPropertyKind, string trackStr)
        {
            string mediaStr = string.Empty;
            switch (mediaPropertyKind)
            {
                case MediaPropertyKind.NewRateDuration:
                    mediainfor.Properties.TryGetValue(mediaPropertyKind, out mediaStr);
                    break;
                default:
                    break;
            }

            return string.Equals(mediaStr, trackStr);
        }

        #endregion

        #region MemoryCompare
        /// <summary>
        /// Treats null and empty arrays alike, so null against a zero-length array returns true;
        /// arrays of different length return false without a native call, and equal non-zero
        /// lengths are compared byte for byte by memcmp, which returns zero on equality.
        /// </summary>
        private static bool MemoryCompare(byte[] b1, byte[] b2)
        {
            if (b1 == null && b2== null)
            {
                return true;
            }

            int b1Length = SafeGetBufferLength(b1);
            int b2Length = SafeGetBufferLength(b2);

            if (b1Length == 0 && b2Length == 0)
            {
                return true;
            }

            if (b1Length != b2Length)
                return false;
            // The length check above ensures both arrays hold b1.Length bytes, which is how many
            // memcmp reads from each.
            if (memcmp(b1, b2, new IntPtr(b1.Length)).ToInt32() == 0)
                return true;
            return false;
        }

        /// <summary>
        /// Null counts as length 0; any exception is logged with its stack trace and also gives 0.
        /// </summary>
        private static int SafeGetBufferLength(byte[] buffer)
        {
            try
            {
                return buffer == null ? 0 : buffer.Length;
            }
            catch (Exception ex)
            {
                Loger.WriteLine(string.Format("SafeGetBufferLength, buffer:{0} Exception:{1}", buffer, ex.StackTrace), LogLevel.Normal);
                return 0;
            }
        } 
        #endregion

        /// <summary>
        /// Null until a run reaches the end of its matching stages.
        /// </summary>
        public MatchResult MatchResult
        {
            get
            {
                return matchResult;
            }
        }
        /// <summary>
        /// Only the keys are consulted, by the user-playlist filter in OnWork; the values are not
        /// read there.
        /// </summary>
        private Dictionary<int, object> ConstPlaylist = new Dictionary<int, object> {
            { 4, 2 },
            { 2, 2 },
            { 3, 2 },
            { 47, 2 },
            { 205, 2 },
            { 48, 2 },
            { 31, 2 },
            { 10, 2 },
            { 58, 2 }
        };

        #region platform invoke
        /// <summary>
        /// Native byte comparison from the C runtime, reached only through MemoryCompare, which
        /// passes arrays of equal length.
        /// </summary>
        [DllImport("msvcrt.dll", EntryPoint = "memcmp")]
        private static extern IntPtr memcmp(byte[] b1, byte[] b2, IntPtr count);

        #endregion
        #region nested object for matching
        /// <summary>
        /// match aid playlist
        /// </summary>
        public class TrackMatchNode<T> : MatchNode<T>
        {
            /// <summary>
            /// Whether the track's file existed when the node was built; MatchMedia never compares
            /// a node where this is false.
            /// </summary>
            public bool IsFileExist;
        }

        /// <summary>
        /// Pairs a candidate library item with a flag that marks it as already paired.
        /// </summary>
        public class MatchNode<T>
        {
            public T Target;
            /// <summary>
            /// Set by the matching code when the target is claimed; nodes are rebuilt on every run,
            /// so the flag never carries over between runs.
            /// </summary>
            public bool HasMatched;
        }
        #endregion
    }
}
