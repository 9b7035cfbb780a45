/*
 * Caches the media already on a device under a "size+title+category" key, so that files about to
 * be added can be recognized as duplicates. InitExistsMedias fills the cache from the device's
 * media lists and must run before the check methods. AddMediaToExistsMedias and RemoveItem keep
 * the cache in step as items are transferred or deleted. Both check methods return false without
 * looking whenever duplicate filtering is turned off in the app configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALRELIN.Device;
using ZALRELIN.Common;
using Syromex.Multimedia.MetaTags;
using System.IO;

namespace IxtaDor
{
    /// <summary>
    /// 重复媒体去除，采集与查询分离
    /// </summary>
    public class MediaDeduplicationUtil
    {
        private IMobileDevice curDevice;
        /// <summary>
        /// Keys are "{size}+{title}+{category}", e.g. "4000000+Song+MUSIC"; values are the device
        /// media objects.
        /// </summary>
        private Dictionary<string, object> ExistsMedias = new Dictionary<string, object>();

        public MediaDeduplicationUtil()
        {
        }

        /// <summary>
        /// 检查设备上是否存在相同的媒体，判断依据：文件尺寸+名称+媒体类型
        /// </summary>
        /// <param name="fileSize">待检查文件的大小</param>
        /// <param name="title">待检查文件的名称</param>
        /// <param name="category">与文件对应的媒体类型，决定了文件将被添加到设备的哪个位置，应与IMobileDevice.GetMediaCategoryByExtension方法配合使用拿到文件对应的MediaCategoryType</param>
        /// <param name="media">如果设备上存在则返回已存在的媒体对象的引用，如果根本无法获取到则为null</param>
        /// <returns></returns>
        public bool CheckMediaInExistsMedias(long fileSize, string title, MediaCategoryType category, out object media)
        {
            bool ret = false;
            media = null;

            Loger.WriteLine(string.Format("CheckMediaInExistsMedias fileSize ={0},title ={1},MediaCategoryType ={2}", fileSize, title, category), LogLevel.Normal);

            if (!TGConfig.AppConfig.System.FilterDupFile)
            {
                return ret;
            }

            object result = null;

            // The key must be built exactly as in InitExistsMedias and AddMediaToExistsMedias, or
            // equal media won't match.
            string sKey = String.Format("{0}+{1}+{2}", fileSize, title, category);

            ExistsMedias.TryGetValue(sKey, out result);
            if (result != null)
            {
                ret = true;
                // media is null when the cached object isn't an IPlayableMedia, although true is
                // still returned.
                media = result as IPlayableMedia;
            }

            Loger.WriteLine(string.Format("CheckMediaInExistsMedias sKey ={0} result={1}", sKey, ret), LogLevel.Normal);

            return ret;
        }

        /// <summary>
        /// 检查设备上是否存在相同的媒体，判断依据：文件尺寸+名称+媒体类型
        /// </summary>
        /// <param name="fileName">待检查文件</param>
        /// <param name="category">与文件对应的媒体类型，决定了文件将被添加到设备的哪个位置，应与IMobileDevice.GetMediaCategoryByExtension方法配合使用拿到文件对应的MediaCategoryType</param>
        /// <param name="media">如果设备上存在则返回已存在的媒体对象的引用，如果根本无法获取到则为null</param>
        /// <returns></returns>
        public bool CheckMediaInExistsMedias(string fileName, MediaCategoryType category, out object media)
        {
            bool ret = false;
            media = null;

            if (!TGConfig.AppConfig.System.FilterDupFile)
            {
                return ret;
            }

            object result = null;

            // FileInfo.Length throws FileNotFoundException when the file is missing, and that
            // exception is not caught here.
            FileInfo item = new FileInfo(fileName);

            long size = item.Length;
            string title = string.Empty;
            // The title comes from the file's tag; if the tag can't be read or is empty, the file
            // name without its extension is used. So "C:\m\Song.mp3" of 4000000 bytes with no
            // title, checked as MUSIC, gives "4000000+Song+MUSIC".
            try
            {
                using (AbstractMetaFile metaFile = AbstractMetaFile.Create(fileName))
                {
                    title = metaFile.Tag.Title;
                }
            }
            catch { /* 有文件打不开，不需要作为异常记录  */ }
            if (string.IsNullOrEmpty(title))
                title = System.IO.Path.GetFileNameWithoutExtension(fileName);

            string sKey = String.Format("{0}+{1}+{2}", size, title, category);

            ExistsMedias.TryGetValue(sKey, out result);
            if (result != null)
            {
                ret = true;
                media = result as IPlayableMedia;
            }

            return ret;
        }

        /// <summary>
        /// 添加到内部缓存中达到重复检查效果，必须确保已经完成文件传输，在必要的时候才添加，比如在一次转码同步的操作之后执行添加动作
        /// </summary>
        /// <param name="meida"></param>
        public void AddMediaToExistsMedias(IPlayableMedia meida)
        {
            if (meida == null)
            {
                return;
            }

            string sKey = String.Format("{0}+{1}+{2}", meida.Size, meida.Title, meida.Category);
            // A key already present keeps its first media object.
            if (!ExistsMedias.ContainsKey(sKey))
            {
                Loger.WriteLine(string.Format("AddMediaToExistsMedias sKey ={0}", sKey), LogLevel.Normal);
                ExistsMedias.Add(sKey, meida);
            }
        }
        /// <summary>
        /// 从缓存中去除，listview删除时候用到
        /// </summary>
        /// <param name="obj"></param>
        public void RemoveItem(object obj)
        {
            string sKey = string.Empty;
            // Objects that aren't IPlayableMedia produce an empty key, and removing a key that
            // isn't present does nothing.
            if (obj is IPlayableMedia)
            {
                sKey = String.Format("{0}+{1}+{2}", (obj as IPlayableMedia).Size, (obj as IPlayableMedia).Title, (obj as IPlayableMedia).Category);
            }
            ExistsMedias.Remove(sKey);
        }
        /// <summary>
        /// 初始化已经存在的媒体文件，使用方式：在执行“添加媒体文件到设备”的操作之前先调用该方法进行初始化预存当前设备上已经存在的媒体
        /// </summary>
        /// <param name="device"></param>
        /// <param name="categoryList">如果需要总对某些具体的媒体进行查询则指定这些媒体类型，如果，null则查询所有媒体并缓存</param>
        public void InitExistsMedias(IMobileDevice device, List<MediaCategoryType> categoryList = null)
        {
            this.curDevice = device;
            // Each call replaces the whole cache and remembers the device.
            ExistsMedias.Clear();
            if (device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.iOS ||
                device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.iPodTouch)
            {
                foreach (IPlayableMedia item in curDevice.MediaManager.Medias)
                {
                    // categoryList filters only iOS and iPod touch media; on other platforms all
                    // music and all videos in every folder are cached regardless of it.
                    if (categoryList != null && !categoryList.Contains<MediaCategoryType>(item.Category))
                    {
                        continue;
                    }
                    string sKey = String.Format("{0}+{1}+{2}", item.Size, item.Title, item.Category);
                    if (!ExistsMedias.ContainsKey(sKey))
                        ExistsMedias.Add(sKey, item);
                }
            }
            else
            {
                foreach (IAudio item in curDevice.MusicManager.Musics)
                {
                    string sKey = String.Format("{0}+{1}+{2}", item.Size, item.Title, item.Category);
                    if (!ExistsMedias.ContainsKey(sKey))
                        ExistsMedias.Add(sKey, item);
                }
                foreach (IVideoFolder folder in curDevice.VideoManager.Folders)
                {
                    foreach (IVideo item in folder.Items)
                    {
                        string sKey = String.Format("{0}+{1}+{2}", item.Size, item.Title, item.Category);
                        if (!ExistsMedias.ContainsKey(sKey))
                            ExistsMedias.Add(sKey, item);
                    }
                }
            }
        }
    }
}
