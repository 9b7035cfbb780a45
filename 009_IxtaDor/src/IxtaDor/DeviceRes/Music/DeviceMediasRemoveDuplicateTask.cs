/*
 * Scans a device's audio media and groups it into duplicate sets keyed by the lowercased title,
 * artist and album plus the size, each part used only when its flag is on. OnWork starts the scan
 * as a separate AsyncTask only when the step is ReadyScan or ReScan, passing scanComplete as that
 * task's completion handler. The scan sets OptStep to Scanning, which raises OptStepChanged. It
 * then clears and refills the DeviceDuplicateMediaList that DuplicateMediaGroup exposes. Android
 * and WindowsMobile devices are read through MediaManager, filtered by the optional category list;
 * other platforms are read through MusicManager with no category filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALRELIN.Common;
using ZALRELIN.Device;
using WUL.Localization;
using WUL.Ctrls;

namespace IxtaDor.DeviceRes.Music
{
    /// <summary>
    /// Steps of the scan-and-remove flow; OptStepChanged reports a change as the new step, then the
    /// old one.
    /// </summary>
    public enum DeviceRemoveDuplicateMediaStep
    {
        ReadyScan,
        Scanning,
        Scanned,
        ReScan,
        ScanFinished,
        Removing,
        RemoveFinished,
    }
    public class DeviceMediasRemoveDuplicateTask : AsyncTask
    {
        private DeviceDuplicateMediaList devDuplicateMedias;
        private IMobileDevice curDevice;
        /// <summary>
        /// Starting at ReadyScan makes the first OnWork call launch a scan.
        /// </summary>
        private DeviceRemoveDuplicateMediaStep operateStep = DeviceRemoveDuplicateMediaStep.ReadyScan;

        /// <summary>
        /// No constructor parameter sets this flag, so the title is part of the key whenever it is
        /// non-empty.
        /// </summary>
        private bool nameChecked = true;
        private bool artistChecked;
        private bool albumChecked;
        private bool sizeChecked;

        private GPhotoView listView;
        private SyncCompletedHandler scanComplete;
        private SyncCompletedHandler deleteComplete;
        /// <summary>
        /// Null means no category filter; the list is only consulted on the Android/WindowsMobile
        /// path.
        /// </summary>
        List<MediaCategoryType> categoryTypeList;

        public DeviceMediasRemoveDuplicateTask(IMobileDevice device, GPhotoView listView,bool artistChecked, bool albumChecked, bool sizeChecked, SyncCompletedHandler scanComplete, SyncCompletedHandler deleteComplete, List<MediaCategoryType> categoryList = null)
        {
            curDevice = device;
            this.listView = listView;
            this.artistChecked = artistChecked;
            this.albumChecked = albumChecked;
            this.sizeChecked = sizeChecked;
            this.scanComplete = scanComplete;
            this.deleteComplete = deleteComplete;

            this.devDuplicateMedias = new DeviceDuplicateMediaList();

            this.categoryTypeList=categoryList;
        }

        protected override bool OnWork(object workUserState)
        {
            if (operateStep == DeviceRemoveDuplicateMediaStep.ReadyScan || operateStep == DeviceRemoveDuplicateMediaStep.ReScan)
            {
                // The scan runs on its own task, and OnWork returns through base.OnWork without
                // waiting for it, so groups fill in after OnWork has returned.
                AsyncTask aTask = new AsyncTask(ScranDuplicateMedias, workUserState, scanComplete, null);
                aTask.Start();
            }

            return base.OnWork(workUserState);
        }

        private bool ScranDuplicateMedias(AsyncTask sender, object userState)
        {
            // Going through the property instead of the field makes the scan raise OptStepChanged.
            OptStep = DeviceRemoveDuplicateMediaStep.Scanning;

            try
            {
                // Clearing first keeps a rescan from merging its groups with those of the previous
                // scan.
                devDuplicateMedias.duplicateMediaGroup.Clear();
                String key;
                if (curDevice.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Android || curDevice.Connection.DeviceInfo.OSPlatform == MobilePlatformID.WindowsMobile)
                {
                    // The manager is loaded and waited on only when it is neither Completed nor
                    // Syncing; during a sync the loop reads whatever Medias holds at that moment.
                    if (curDevice.MediaManager.SyncState != SyncState.Completed && curDevice.MediaManager.SyncState != SyncState.Syncing)
                    {
                        curDevice.MediaManager.Load(null, null).WaitDone();
                    }
                    foreach (IPlayableMedia videoMedia in curDevice.MediaManager.Medias)
                    {
                        if (categoryTypeList != null)
                        {
                            if (!categoryTypeList.Contains(videoMedia.Category))
                            {
                                continue;
                            }
                        }

                        if (videoMedia.MediaType == MediaType.Audio)
                        {
                            // Cancelling breaks out of the loop and keeps the groups built so far.
                            if (base.IsCancelled)
                            {
                                break;
                            }
                            // The separators fix each part's position: title "Song", artist "Band"
                            // with artistChecked, album unchecked and size 4096 with sizeChecked
                            // gives "song" + "_" + "band" + "_" + "" + "_" + "4096" =
                            // "song_band__4096".
                            key = (nameChecked && (!string.IsNullOrEmpty(videoMedia.Title))) ? videoMedia.Title.ToLower() : string.Empty;
                            key += "_";
                            key += (artistChecked && (!string.IsNullOrEmpty(videoMedia.Artist))) ? videoMedia.Artist.ToLower() : string.Empty;
                            key += "_";
                            key += (albumChecked && (!string.IsNullOrEmpty(videoMedia.Album))) ? videoMedia.Album.ToLower() : string.Empty;
                            key += "_";
                            key += sizeChecked ? videoMedia.Size.ToString() : string.Empty;

                            devDuplicateMedias.AddDuplicateMedia(key, videoMedia);
                        }
                    }
                }
                else
                {
                    if (curDevice.MusicManager.SyncState != SyncState.Completed && curDevice.MusicManager.SyncState != SyncState.Syncing)
                    {
                        curDevice.MusicManager.Load(null, null).WaitDone();
                    }
                    // Unlike the other branch, this path applies no category filter.
                    foreach (IPlayableMedia musicMedia in curDevice.MusicManager.Musics)
                    {
                        {
                            if (musicMedia.MediaType == MediaType.Audio)
                            {
                                if (base.IsCancelled)
                                {
                                    break;
                                }
                                key = (nameChecked && (!string.IsNullOrEmpty(musicMedia.Title))) ? musicMedia.Title.ToLower() : string.Empty;
                                key += "_";
                                key += (artistChecked && (!string.IsNullOrEmpty(musicMedia.Artist))) ? musicMedia.Artist.ToLower() : string.Empty;
                                key += "_";
                                key += (albumChecked && (!string.IsNullOrEmpty(musicMedia.Album))) ? musicMedia.Album.ToLower() : string.Empty;
                                key += "_";
                                key += sizeChecked ? musicMedia.Size.ToString() : string.Empty;

                                devDuplicateMedias.AddDuplicateMedia(key, musicMedia);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Loger.Write(e);
            }

            return true;
        }

        public event DevDelDuplicateMediaStepEventHandler OptStepChanged;
        /// <summary>
        /// The setter stores the old step before assigning the new one, then raises the event with
        /// both values, even when the step does not change.
        /// </summary>
        public DeviceRemoveDuplicateMediaStep OptStep
        {
            get
            {
                return operateStep;
            }
            set
            {
                DeviceRemoveDuplicateMediaStep old = operateStep;
                operateStep = value;
                if (OptStepChanged != null)
                {
                    OptStepChanged(value, old);
                }
            }
        }

        /// <summary>
        /// Returns the same dictionary instance that each scan clears and refills, so a read during
        /// a scan sees a partial state.
        /// </summary>
        public Dictionary<string, List<IPlayableMedia>> DuplicateMediaGroup
        {
            get
            {
                return devDuplicateMedias.duplicateMediaGroup;
            }
        }
    }

}
