/*
 * Adapts local files and streams to the provider and consumer interfaces used to send files to the
 * phone and receive files from it. A path-based provider opens the file fresh on each OpenRead. A
 * stream-based provider rewinds its stream and hands it out, wrapped so that closing it leaves the
 * caller's stream open unless ownership was given. A consumer either creates the file, making its
 * folder first, or writes into a given stream; Close then decides whether the written stream is
 * closed or only flushed. DeviceFileProvider reads an existing phone file through its media's
 * Open.
 */
using System;
using System.IO;

namespace ZALRELIN.Device
{
    /// <summary>How a device file is opened.</summary>
    public enum FileStreamAccess
    {
        Read = 1
    }

    /// <summary>The source of a file sent to the phone.</summary>
    public interface IFileProvider : IFileInfo
    {
        string FileName { get; }

        DateTime CreationTime { get; }

        DateTime LastWriteTime { get; }

        Stream OpenRead();
    }

    /// <summary>The target of a file read from the phone.</summary>
    public interface IFileConsumer
    {
        string FileName { get; }

        Stream OpenWrite();

        /// <summary>Called after the stream from OpenWrite has been written.</summary>
        void Close(Stream stream);
    }

    public static class IFileProviderHelper
    {
        public static string GetFileName(IFileProvider provider)
        {
            // A null provider gives null; otherwise only the last segment of the path is returned.
            return provider == null ? null : Path.GetFileName(provider.FileName);
        }
    }

    /// <summary>A local file or an open stream to send to the phone.</summary>
    public class FileProvider : IFileProvider
    {
        private readonly string path;
        private readonly Stream stream;
        /// <summary>
        /// Decides in OpenRead whether the raw stream or a KeepOpenStream wrapper is handed out.
        /// </summary>
        private readonly bool ownsStream;

        public FileProvider(string path)
        {
            this.path = path;
        }

        protected FileProvider(Stream stream, bool ownsStream)
        {
            this.stream = stream;
            this.ownsStream = ownsStream;
            // A FileStream lends its file name, so FileName, Name and the times come from the file
            // on disk; any other stream leaves path null.
            FileStream fs = stream as FileStream;
            if (fs != null)
                path = fs.Name;
        }

        public static FileProvider FromFile(string path)
        {
            return new FileProvider(path);
        }

        /// <summary>When ownsStream is true the stream is closed after it has been sent.</summary>
        public static FileProvider FromStream(Stream stream, bool ownsStream)
        {
            return new FileProvider(stream, ownsStream);
        }

        public string FileName
        {
            get { return path; }
        }

        public string Name
        {
            // Path.GetFileName(null) returns null, so Name is null for a stream that is not a
            // FileStream.
            get { return Path.GetFileName(path); }
        }

        public long Length
        {
            // The stream's length is used when there is one. For a path, the size is read at call
            // time, and FileInfo.Length throws if the file is missing.
            get { return stream != null ? stream.Length : new FileInfo(path).Length; }
        }

        public DateTime CreationTime
        {
            // Without a path, the time of the call is returned; the same holds for LastWriteTime.
            get { return path != null ? File.GetCreationTime(path) : DateTime.Now; }
        }

        public DateTime LastWriteTime
        {
            get { return path != null ? File.GetLastWriteTime(path) : DateTime.Now; }
        }

        public Stream OpenRead()
        {
            if (stream == null)
                return File.OpenRead(path);
            // Rewinds a seekable stream so every OpenRead sends the whole content: a stream at
            // position 500 of 2000 bytes still sends all 2000. A non-seekable stream is sent from
            // its current position.
            if (stream.CanSeek)
                stream.Position = 0;
            // When the caller keeps ownership, the wrapper is returned, so the sender closing it
            // leaves the caller's stream open.
            return ownsStream ? stream : new KeepOpenStream(stream);
        }
    }

    /// <summary>A stream to send to the phone.</summary>
    public class StreamProvider : FileProvider
    {
        public StreamProvider(Stream stream, bool ownsStream)
            : base(stream, ownsStream)
        {
        }
    }

    /// <summary>A file on the phone used as the source of another copy to the phone.</summary>
    public class DeviceFileProvider : IFileProvider
    {
        private readonly IFileMedia media;
        private readonly bool ownsStream;

        public DeviceFileProvider(IFileMedia media, bool ownsStream)
        {
            this.media = media;
            this.ownsStream = ownsStream;
        }

        public string FileName
        {
            get { return media.FileName; }
        }

        public string Name
        {
            get { return Path.GetFileName(media.FileName); }
        }

        public long Length
        {
            get { return media.Size; }
        }

        public DateTime CreationTime
        {
            // Both times report the moment of the call.
            get { return DateTime.Now; }
        }

        public DateTime LastWriteTime
        {
            get { return DateTime.Now; }
        }

        public Stream OpenRead()
        {
            // Each call opens a new read stream on the phone file.
            return media.Open(FileStreamAccess.Read, FileOptions.None);
        }
    }

    /// <summary>A local file or an open stream that receives a file from the phone.</summary>
    public class FileConsumer : IFileConsumer
    {
        private readonly string path;
        private readonly Stream stream;
        private readonly bool ownsStream;

        public FileConsumer(string path)
        {
            this.path = path;
        }

        private FileConsumer(Stream stream, bool ownsStream)
        {
            this.stream = stream;
            this.ownsStream = ownsStream;
        }

        public static FileConsumer FromFile(string path)
        {
            return new FileConsumer(path);
        }

        /// <summary>The stream stays open for the caller.</summary>
        public static FileConsumer FromStream(Stream stream)
        {
            return new FileConsumer(stream, false);
        }

        public static FileConsumer FromStream(Stream stream, bool ownsStream)
        {
            return new FileConsumer(stream, ownsStream);
        }

        public string FileName
        {
            get { return path; }
        }

        public Stream OpenWrite()
        {
            // A given stream is returned as it is, at its current position, with no rewinding.
            if (stream != null)
                return stream;
            string dir = Path.GetDirectoryName(path);
            // A bare file name has an empty directory part, so no folder is created and the file
            // lands in the current working folder.
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            // File.Create overwrites an existing file.
            return File.Create(path);
        }

        public void Close(Stream written)
        {
            // A stream this class opened from a path is always closed. A caller's stream is only
            // flushed unless ownership was passed in.
            if (stream == null || ownsStream)
                written.Close();
            else
                written.Flush();
        }
    }

    /// <summary>Hands out a stream whose Close leaves the underlying stream open.</summary>
    internal class KeepOpenStream : Stream
    {
        /// <summary>
        /// Every member forwards to inner. Close and Dispose are not overridden, so the base Stream
        /// disposal leaves inner open.
        /// </summary>
        private readonly Stream inner;

        public KeepOpenStream(Stream inner)
        {
            this.inner = inner;
        }

        public override bool CanRead { get { return inner.CanRead; } }
        public override bool CanSeek { get { return inner.CanSeek; } }
        public override bool CanWrite { get { return inner.CanWrite; } }
        public override long Length { get { return inner.Length; } }
        public override long Position { get { return inner.Position; } set { inner.Position = value; } }
        public override void Flush() { inner.Flush(); }
        public override int Read(byte[] buffer, int offset, int count) { return inner.Read(buffer, offset, count); }
        public override long Seek(long offset, SeekOrigin origin) { return inner.Seek(offset, origin); }
        public override void SetLength(long value) { inner.SetLength(value); }
        public override void Write(byte[] buffer, int offset, int count) { inner.Write(buffer, offset, count); }
    }
}
