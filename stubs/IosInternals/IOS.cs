// Stands for the iOS media library internals of the device library (ZALRELIN.Device.IOS): the media type of a
// file name, the media records of a library database, and the iPod library manager base.
using System;
using System.IO;
using ZALRELIN.Device.IOS.Medias;

namespace ZALRELIN.Device.IOS
{
    public static class MediaTypeHelper
    {
        private static readonly string[] AudioExtensions = { ".mp3", ".m4a", ".m4b", ".m4p", ".m4r", ".aac", ".wav", ".aif", ".aiff", ".flac" };
        private static readonly string[] VideoExtensions = { ".mp4", ".m4v", ".mov", ".3gp" };

        /// <summary>Audio or Video by the file's extension; None for any other file.</summary>
        public static MediaType MediaTypeByFileName(string fileName)
        {
            string extension = (Path.GetExtension(fileName) ?? string.Empty).ToLowerInvariant();
            if (Array.IndexOf(AudioExtensions, extension) >= 0)
                return MediaType.Audio;
            if (Array.IndexOf(VideoExtensions, extension) >= 0)
                return MediaType.Video;
            return MediaType.None;
        }
    }

    public enum MediaDBCategoryType
    {
        All,
        Music,
        Video
    }

    /// <summary>One item of a media library database.</summary>
    public class Media
    {
        public long Id { get; set; }

        public string Path { get; set; }

        public string Title { get; set; }
    }

    /// <summary>The library manager of an iPod: its media database.</summary>
    public class IOSLibManageBase
    {
        public IOSLibManageBase(IMediaDB mediaDB)
        {
            MediaDB = mediaDB;
        }

        public IMediaDB MediaDB { get; private set; }
    }
}
