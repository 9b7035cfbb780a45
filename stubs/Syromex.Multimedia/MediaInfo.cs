// Stand-in for the maker's Syromex.Multimedia.MediaInfo library (not in the repo): the streams of
// a media file, read with TagLibSharp instead of the maker's decoder service.
using System;
using System.Linq;

namespace Syromex.Multimedia.MediaInfo
{
    public enum FILE_TYPE
    {
        MEDIA_FILE,
        MEDIA_STREAM,
    }

    public interface IMediaVideoInfo
    {
        string CodecDescription { get; }

        int Width { get; }

        int Height { get; }

        double FrameRate { get; }
    }

    public interface IMediaAudioInfo
    {
        string CodecDescription { get; }

        int SampleRate { get; }

        int Channels { get; }
    }

    public interface IMediaFileInfo
    {
        /// <summary>Length in seconds.</summary>
        double Length { get; }

        int Bitrate { get; }

        IMediaVideoInfo DefaultVideoStream { get; }

        IMediaAudioInfo DefaultAudioStream { get; }
    }

    public interface IRemoteMediaInfo
    {
        IMediaFileInfo GetMediaInfo(string fileName, FILE_TYPE fileType, DEC_MODEL model);
    }

    public class MediaVideoInfo : IMediaVideoInfo
    {
        public string CodecDescription { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public double FrameRate { get; set; }
    }

    public class MediaAudioInfo : IMediaAudioInfo
    {
        public string CodecDescription { get; set; }

        public int SampleRate { get; set; }

        public int Channels { get; set; }
    }

    /// <summary>A copy of media information that no longer depends on its source.</summary>
    public class MediaFileInfo : IMediaFileInfo
    {
        public MediaFileInfo()
        {
        }

        public MediaFileInfo(IMediaFileInfo source)
        {
            Length = source.Length;
            Bitrate = source.Bitrate;
            DefaultVideoStream = source.DefaultVideoStream;
            DefaultAudioStream = source.DefaultAudioStream;
        }

        public double Length { get; set; }

        public int Bitrate { get; set; }

        public IMediaVideoInfo DefaultVideoStream { get; set; }

        public IMediaAudioInfo DefaultAudioStream { get; set; }
    }

    /// <summary>Gives the media information service.</summary>
    public static class RemoteMediaInfoHelper
    {
        public static IRemoteMediaInfo CreateInstance()
        {
            return new TagLibMediaInfo();
        }

        private class TagLibMediaInfo : IRemoteMediaInfo
        {
            // MEDIA_STREAM: fileName only names the media (its type); the data is the stream the caller has
            // open on this thread (ZALRELIN.Common.FullBufferedStream). MEDIA_FILE: fileName is the path.
            public IMediaFileInfo GetMediaInfo(string fileName, FILE_TYPE fileType, DEC_MODEL model)
            {
                using (TagLib.File file = fileType == FILE_TYPE.MEDIA_STREAM
                    ? TagLib.File.Create(new CallerStream { Name = fileName, ReadStream = ZALRELIN.Common.FullBufferedStream.Current })
                    : TagLib.File.Create(fileName))
                {
                    TagLib.Properties p = file.Properties;
                    // Bitrate: the whole file's, in bit/s (the form shows Bitrate / 1000 as kbps), from its size
                    // (Length, 0 until the file is opened again) and duration; TagLib's is the audio's alone, in kbit/s.
                    file.Mode = TagLib.File.AccessMode.Read;
                    var info = new MediaFileInfo { Length = p.Duration.TotalSeconds, Bitrate = p.Duration.TotalSeconds > 0 ? (int)(file.Length * 8 / p.Duration.TotalSeconds) : 0 };
                    TagLib.ICodec video = p.Codecs.FirstOrDefault(c => c != null && (c.MediaTypes & TagLib.MediaTypes.Video) != 0);
                    TagLib.ICodec audio = p.Codecs.FirstOrDefault(c => c != null && (c.MediaTypes & TagLib.MediaTypes.Audio) != 0);
                    if (video != null)
                        info.DefaultVideoStream = new MediaVideoInfo { CodecDescription = video.Description, Width = p.VideoWidth, Height = p.VideoHeight };
                    if (audio != null)
                        info.DefaultAudioStream = new MediaAudioInfo { CodecDescription = audio.Description, SampleRate = p.AudioSampleRate, Channels = p.AudioChannels };
                    return info;
                }
            }

            /// <summary>The caller's open stream; the caller closes it.</summary>
            private class CallerStream : TagLib.File.IFileAbstraction
            {
                public string Name { get; set; }

                public System.IO.Stream ReadStream { get; set; }

                public System.IO.Stream WriteStream => ReadStream;

                public void CloseStream(System.IO.Stream stream)
                {
                }
            }
        }
    }
}
