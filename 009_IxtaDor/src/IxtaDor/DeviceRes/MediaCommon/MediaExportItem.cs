/*
 * Exports one device media item to the local library without first asking whether the library
 * already holds it. Excute builds the target path and copies the file with SmartMediaExportItem's
 * static helpers. When Global.hasBeyond1015System is set, it then registers the saved file through
 * BatchOperationForNoiTunes. Otherwise it adds the file as an iTunes track and keeps that track's
 * id in TrackId. Begin and Complete wrap the whole run, failures included.
 */
using ZALRELIN.Device;
using ZALRELIN.Device.IOS;

namespace IxtaDor.DeviceRes.MediaCommon 
{
    /// <summary>
    /// 媒体导出项目
    /// </summary>
    public class MediaExportItem : ExportItem
    {
        IPlayableMedia media;
        int trackId;

        public MediaExportItem(IPlayableMedia media)
        {
            this.media = media;
            this.name = media.Title;
        }

        public override void Excute(BatchExportTask task)
        {
            this.OnBegin();
            result = ExportResult.OK;
            if (media == null)
            {
                result = ExportResult.Failed;
            }
            else
            {
                string savePath = SmartMediaExportItem.GetMediaSaveFilePath(media);

                result = SmartMediaExportItem.SaveFile(media, savePath, task);

                // The library is touched only after an OK copy whose file is really on disk. A
                // cancelled or failed copy leaves TrackId at its default of 0.
                if (result == ExportResult.OK && System.IO.File.Exists(savePath))
                {
                    if (Global.hasBeyond1015System)
                    {
                        //Not under iTunes
                        BatchOperationForNoiTunes.addMediaToLibrary(media, savePath);
                    }
                    else
                    {
                        // IIOSMedia gets the overload that writes full metadata and files the
                        // track into category playlists. Other media get the basic overload.
                        if (media is IIOSMedia)
                        {
                            trackId = SmartMediaExportItem.AddNewTrack(media as IIOSMedia, savePath);
                        }
                        else
                        {
                            trackId = SmartMediaExportItem.AddNewTrack(media, savePath);
                        }
                    }
                }
            }
            this.OnComplete();
        }

        /// <summary>
        /// 得到目的音轨Id
        /// </summary>
        public int TrackId
        {
            get
            {
                return trackId;
            }
        }

        public ZALRELIN.Device.IPlayableMedia Media
        {
            get { return media; }
        }

        public override long NeedSize
        {
            get
            {
                // Only media in the Normal state counts toward the space check. A null media or
                // any other state needs 0 bytes.
                if(media!= null && media.ItemState == DataItemState.Normal)
                {
                    return media.Size;
                }
                else
                {
                    return 0;
                }
                
            }
        }
    }
}
