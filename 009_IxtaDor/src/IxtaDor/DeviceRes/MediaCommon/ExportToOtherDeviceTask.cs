/*
 * Copies media between two connected devices as an AsyncTask, publishing its progress through
 * TaskStep, the three counters and StatusText. OnWork checks that the destination is online and
 * loads its library, then gathers the items: either the given list, or the source library filtered
 * by category. It compares their total size with the destination's free memory, then runs CopyOne
 * for each item, wrapped in a transaction on the destination library when that library supports
 * one. CopyOne stages the file in a temporary folder, creates the destination entry and uploads
 * the file. AddToPlaylist then files the copies under the playlist name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using ZALRELIN.Common;
using ZALRELIN.Device;
using WUL.Localization;

namespace IxtaDor.DeviceRes.MediaCommon
{
    /// <summary>Where copying media from one device to another stands, or why it stopped.</summary>
    public enum MediaExportImportTaskStep
    {
        None,
        /// <summary>
        /// OnWork returns false early with DeviceDisconnected, LoadDeviceMediaFail,
        /// LoadDesDeviceMediaFail, NoMedias or DesDeviceNoSpace as the step.
        /// </summary>
        DeviceDisconnected,
        BeginConnectDesDevice,
        BeginConnectDesDeviceFail,
        LoadDeviceMedia,
        LoadDeviceMediaFail,
        LoadDesDeviceMedia,
        LoadDesDeviceMediaFail,
        NoMedias,
        DesDeviceNoSpace,
        Exporting,
        Finished
    }

    /// <summary>
    /// Copies songs or videos from one connected device to another through the device library: each item is read
    /// from the source into a temporary file and sent to the destination's media library, which is committed at the
    /// end. Either the items are given, or all media of a category (All for every category) of the source are copied.
    /// Items exported from a playlist also go into a playlist of that name on the destination.
    /// </summary>
    public class ExportToOtherDeviceTask : AsyncTask, IOperateMedia
    {
        private readonly IMobileDevice sourceDevice;
        private readonly IMobileDevice destDevice;
        /// <summary>
        /// items is null when the category constructor is used, and that makes OnWork take media
        /// from the source library instead.
        /// </summary>
        private readonly IList items;
        private readonly string playlistName;
        private readonly bool isVideo;
        private readonly bool isPlaylist;
        /// <summary>
        /// category stays None with the item-list constructor; OnWork reads it only when items is
        /// null.
        /// </summary>
        private readonly MediaCategoryType category = MediaCategoryType.None;
        private MediaExportImportTaskStep taskStep = MediaExportImportTaskStep.None;
        private int finishedCount;
        private int failedCount;
        private int totalCount;
        private string statusText;

        /// <summary>Copies the given items (IPlayableMedia, or ExportPlaylistMedia from a playlist, each song once) of the source.</summary>
        public ExportToOtherDeviceTask(IMobileDevice sourceDevice, IMobileDevice destDevice, IList items, string playlistName, bool isVideo, bool isPlaylist)
        {
            this.sourceDevice = sourceDevice;
            this.destDevice = destDevice;
            this.items = items;
            this.playlistName = playlistName;
            this.isVideo = isVideo;
            this.isPlaylist = isPlaylist;
        }

        /// <summary>Copies all media of the category (All: every category; Unknown: the songs) of the source.</summary>
        public ExportToOtherDeviceTask(IWin32Window owner, IMobileDevice sourceDevice, IMobileDevice destDevice, MediaCategoryType category)
        {
            this.sourceDevice = sourceDevice;
            this.destDevice = destDevice;
            // Unknown is mapped to Music so that the equality filter in OnWork selects the songs.
            // This constructor leaves isPlaylist false, so no playlist is built.
            this.category = category == MediaCategoryType.Unknown ? MediaCategoryType.Music : category;
        }

        public event StatusChangedEventHandler StatusTextChangedEventHandler;

        public IMobileDevice SourceDevice
        {
            get { return sourceDevice; }
        }

        public IMobileDevice DestDevice
        {
            get { return destDevice; }
        }

        public MediaExportImportTaskStep TaskStep
        {
            get { return taskStep; }
        }

        public int TotalCount
        {
            get { return totalCount; }
        }

        public int FinishedCount
        {
            get { return finishedCount; }
        }

        public int FailedCount
        {
            get { return failedCount; }
        }

        public string StatusText
        {
            get { return statusText; }
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot null it; the handler is raised synchronously on the thread that sets
            // the text.
            private set
            {
                statusText = value;
                StatusChangedEventHandler handler = StatusTextChangedEventHandler;
                if (handler != null)
                    handler(value);
            }
        }

        protected override bool OnWork(object state)
        {
            // Only the destination is checked here, because every later step writes to it.
            if (destDevice == null || destDevice.Connection == null || !destDevice.Connection.IsOnline)
            {
                taskStep = MediaExportImportTaskStep.DeviceDisconnected;
                return false;
            }

            taskStep = MediaExportImportTaskStep.LoadDesDeviceMedia;
            // The destination library is loaded even for a given item list, because CopyOne adds
            // entries to it and AddToPlaylist looks up its playlists.
            if (!LoadManager(destDevice))
            {
                taskStep = MediaExportImportTaskStep.LoadDesDeviceMediaFail;
                return false;
            }

            List<IPlayableMedia> medias = new List<IPlayableMedia>();
            if (items != null)
            {
                foreach (object item in items)
                {
                    // An ExportPlaylistMedia is unwrapped to its media. The Contains check means a
                    // song listed twice in a playlist is copied once, and items of any other type
                    // are skipped.
                    ExportPlaylistMedia playlistMedia = item as ExportPlaylistMedia;
                    IPlayableMedia media = playlistMedia != null ? playlistMedia.Media : item as IPlayableMedia;
                    if (media != null && !medias.Contains(media))
                        medias.Add(media);
                }
            }
            else
            {
                taskStep = MediaExportImportTaskStep.LoadDeviceMedia;
                // Only this path loads the source library; given items are used as they are.
                if (!LoadManager(sourceDevice))
                {
                    taskStep = MediaExportImportTaskStep.LoadDeviceMediaFail;
                    return false;
                }
                foreach (IPlayableMedia media in SourceMedias())
                {
                    // Except for All, the match is exact, so items whose Category is None are not
                    // selected here.
                    if (category == MediaCategoryType.All || media.Category == category)
                        medias.Add(media);
                }
            }
            totalCount = medias.Count;
            if (totalCount == 0)
            {
                taskStep = MediaExportImportTaskStep.NoMedias;
                return false;
            }

            // needSize is the sum of the item sizes: three songs of 4, 5 and 6 MB need 15 MB.
            long needSize = 0;
            foreach (IPlayableMedia media in medias)
                needSize += media.Size;
            // The space check stops the task only when storage info loads and reports Memory; if
            // the load fails or Memory is null, the copy goes ahead unchecked.
            if (ExecuteTask(destDevice.StorageInfos.Load()) && destDevice.StorageInfos.Memory != null
                && destDevice.StorageInfos.Memory.Available < needSize)
            {
                taskStep = MediaExportImportTaskStep.DesDeviceNoSpace;
                return false;
            }

            taskStep = MediaExportImportTaskStep.Exporting;
            // A fresh GUID-named folder keeps two running tasks from sharing temporary files; the
            // finally block below removes it.
            string tempFolder = Path.Combine(Path.GetTempPath(), "ExportToOtherDevice_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(tempFolder);
            // When the destination library supports transactions, all adds are grouped between
            // BeginTransaction and the Commit in the finally block.
            IMobileTransaction transaction = destDevice.MediaManager as IMobileTransaction;
            List<IPlayableMedia> added = new List<IPlayableMedia>();
            try
            {
                if (transaction != null)
                    transaction.BeginTransaction();
                foreach (IPlayableMedia media in medias)
                {
                    // Cancellation is checked only between items: the item in progress finishes,
                    // and the items already done are still committed.
                    if (IsCancelled)
                        break;
                    // The count shown is the number of the item about to be copied, so for 10
                    // items the first shows 1/10.
                    StatusText = string.Format(ML.GetText("INF_ExportMedias", "Exporting {0}(s)({1}/{2}) to {3}:{4}..."),
                        media.MediaType == MediaType.Video ? ML.GetText("INF_Videos", "Videos") : ML.GetText("INF_Music", "Music"),
                        finishedCount + failedCount + 1, totalCount, destDevice.DeviceInfo.DisplayName, media.Title);
                    IPlayableMedia copy = CopyOne(media, tempFolder);
                    if (copy != null)
                    {
                        added.Add(copy);
                        finishedCount++;
                    }
                    else
                    {
                        failedCount++;
                    }
                    // Progress is a whole percentage of items tried, failures included: after 3 of
                    // 8 items it is 300/8 = 37.
                    OnProgress((finishedCount + failedCount) * 100 / totalCount);
                }
            }
            finally
            {
                // Commit runs even after a cancel or an exception. A failed commit is counted as
                // losing every copy: finished items move to failed and added is cleared, so no
                // playlist is built.
                if (transaction != null && !ExecuteTask(transaction.Commit(null, null)))
                {
                    failedCount += finishedCount;
                    finishedCount = 0;
                    added.Clear();
                }
                // A folder that cannot be deleted is logged and left in place, so cleanup does not
                // change the task result.
                try
                {
                    Directory.Delete(tempFolder, true);
                }
                catch (IOException ex)
                {
                    Loger.Write(ex);
                }
            }

            if (isPlaylist && !string.IsNullOrEmpty(playlistName) && added.Count > 0)
                AddToPlaylist(added);

            taskStep = MediaExportImportTaskStep.Finished;
            // Finished is set even when the task was cancelled; the return value (false for a
            // cancelled run) is what tells the two apart, and failed items still count as a
            // completed run.
            return !IsCancelled;
        }

        /// <summary>Loads the media library of the device (the songs and videos on devices that have no library).</summary>
        private bool LoadManager(IMobileDevice device)
        {
            // A device with a MediaManager loads only that. Otherwise music must load, and videos
            // load too when the device has a VideoManager.
            if (device.MediaManager != null)
                return ExecuteTask(device.MediaManager.Load(null, null));
            return ExecuteTask(device.MusicManager.Load(null, null))
                && (device.VideoManager == null || ExecuteTask(device.VideoManager.Load(null, null)));
        }

        private IEnumerable<IPlayableMedia> SourceMedias()
        {
            // Mirrors LoadManager: the unified library if there is one, else the songs and then
            // the videos of every video folder.
            if (sourceDevice.MediaManager != null)
            {
                foreach (IPlayableMedia media in sourceDevice.MediaManager.Medias)
                    yield return media;
                yield break;
            }
            foreach (IAudio audio in sourceDevice.MusicManager.Musics)
                yield return audio;
            if (sourceDevice.VideoManager != null)
            {
                foreach (IVideoFolder folder in sourceDevice.VideoManager.Folders)
                    foreach (IVideo video in folder.Items)
                        yield return video;
            }
        }

        /// <summary>Reads one item of the source into the temporary folder and sends it to the destination.</summary>
        private IPlayableMedia CopyOne(IPlayableMedia media, string tempFolder)
        {
            // The temporary file and the new destination entry both take the source file name;
            // each temporary file is deleted before the next item, so items with the same name do
            // not meet.
            string fileName = Path.GetFileName(media.Path);
            string localFile = Path.Combine(tempFolder, fileName);
            try
            {
                // The casts require IFileMedia; an InvalidCastException here is caught below and
                // counts the item as failed.
                if (!ExecuteTask(((IFileMedia)media).Read(localFile)))
                    return null;
                MediaCategoryType type = media.Category;
                // An item with no category is filed as Movie when the task is for video or the
                // item is a video, and as Music otherwise.
                if (type == MediaCategoryType.None || type == MediaCategoryType.Unknown)
                    type = isVideo || media.MediaType == MediaType.Video ? MediaCategoryType.Movie : MediaCategoryType.Music;
                IPlayableMedia copy;
                // The destination is chosen in order: the unified library; else the first video
                // folder, for videos; else the music library, which also takes videos when there
                // is no video folder.
                if (destDevice.MediaManager != null)
                    copy = destDevice.MediaManager.Medias.Add(fileName, type);
                else if (media.MediaType == MediaType.Video && destDevice.VideoManager != null && destDevice.VideoManager.Folders.Count > 0)
                    copy = destDevice.VideoManager.Folders[0].Items.Add(fileName);
                else
                    copy = destDevice.MusicManager.Musics.Add(fileName, type);
                if (copy == null)
                    return null;
                copy.Title = media.Title;
                // The title is set before Put uploads the file; a failed upload returns null, so
                // OnWork counts the item as failed.
                return ExecuteTask(((IFileMedia)copy).Put(new FileProvider(localFile), null, null)) ? copy : null;
            }
            catch (Exception ex)
            {
                Loger.Write(ex);
                return null;
            }
            finally
            {
                // The temporary file is removed whether or not the copy worked, so the folder
                // holds at most one file at a time.
                if (File.Exists(localFile))
                    File.Delete(localFile);
            }
        }

        /// <summary>Puts the copied items into the destination's playlist of the source playlist's name.</summary>
        private void AddToPlaylist(List<IPlayableMedia> added)
        {
            // The playlists come from the same library that CopyOne added the copies to.
            IPlaylists playlists = destDevice.MediaManager != null ? destDevice.MediaManager.Playlists : destDevice.MusicManager.Playlists;
            if (playlists == null)
                return;
            IPlaylist playlist = null;
            foreach (IPlaylist pl in playlists)
            {
                // This reuses the first non-smart playlist whose title is exactly equal, case
                // included; smart playlists are never chosen.
                if (pl.Title == playlistName && !pl.IsSmart)
                {
                    playlist = pl;
                    break;
                }
            }
            if (playlist == null)
            {
                // A new playlist is saved first, and items are added only if that save succeeds.
                playlist = playlists.Add(playlistName);
                if (playlist == null || !ExecuteTask(playlist.Save(null, null)))
                    return;
            }
            foreach (IPlayableMedia media in added)
                playlist.Items.Add(media.Id);
            // The result of this final Save does not change the counts or the task result.
            ExecuteTask(playlist.Save(null, null));
        }
    }
}
