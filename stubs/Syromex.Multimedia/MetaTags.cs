// Stand-in for the maker's Syromex.Multimedia.MetaTags library (not in the repo): media tags,
// handed on to TagLibSharp.
using System;
using System.IO;
using System.Linq;

namespace Syromex.Multimedia.MetaTags
{
    /// <summary>A media file whose tags can be read and saved.</summary>
    public class AbstractMetaFile : IDisposable
    {
        /// <summary>A file given as a name and streams instead of a path.</summary>
        public interface IFileAbstraction
        {
            string Name { get; }

            Stream ReadStream { get; }

            Stream WriteStream { get; }

            void CloseStream(Stream stream);
        }

        private class TagLibAbstraction : TagLib.File.IFileAbstraction
        {
            private readonly IFileAbstraction inner;

            public TagLibAbstraction(IFileAbstraction inner)
            {
                this.inner = inner;
            }

            public string Name
            {
                get { return inner.Name; }
            }

            public Stream ReadStream
            {
                get { return inner.ReadStream; }
            }

            public Stream WriteStream
            {
                get { return inner.WriteStream; }
            }

            public void CloseStream(Stream stream)
            {
                inner.CloseStream(stream);
            }
        }

        private readonly TagLib.File file;

        private AbstractMetaFile(TagLib.File file)
        {
            this.file = file;
            Tag = new MetaTag(file.Tag);
        }

        public static AbstractMetaFile Create(string path)
        {
            return new AbstractMetaFile(TagLib.File.Create(path));
        }

        public static AbstractMetaFile Create(IFileAbstraction abstraction)
        {
            return new AbstractMetaFile(TagLib.File.Create(new TagLibAbstraction(abstraction)));
        }

        public MetaTag Tag { get; private set; }

        public void Save()
        {
            file.Save();
        }

        public void Dispose()
        {
            file.Dispose();
        }
    }

    /// <summary>The tags of a media file.</summary>
    public class MetaTag
    {
        private readonly TagLib.Tag tag;

        internal MetaTag(TagLib.Tag tag)
        {
            this.tag = tag;
        }

        public string Title
        {
            get { return tag.Title; }
            set { tag.Title = value; }
        }

        public string Album
        {
            get { return tag.Album; }
            set { tag.Album = value; }
        }

        public string[] Performers
        {
            get { return tag.Performers; }
            set { tag.Performers = value; }
        }

        public string FirstPerformer
        {
            get { return tag.FirstPerformer; }
        }

        public string[] Genres
        {
            get { return tag.Genres; }
            set { tag.Genres = value; }
        }

        public string JoinedGenres
        {
            get { return tag.JoinedGenres; }
        }

        public uint Year
        {
            get { return tag.Year; }
            set { tag.Year = value; }
        }

        public uint Track
        {
            get { return tag.Track; }
            set { tag.Track = value; }
        }

        public Picture[] Pictures
        {
            get { return tag.Pictures.Select(p => new Picture(new ByteVector(p.Data.Data))).ToArray(); }
            set { tag.Pictures = value.Select(p => (TagLib.IPicture)p.ToTagLib()).ToArray(); }
        }
    }

    /// <summary>A run of bytes (picture data and the like).</summary>
    public class ByteVector
    {
        public ByteVector(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; private set; }
    }

    /// <summary>A picture stored in the tags (cover art).</summary>
    public class Picture
    {
        public Picture(ByteVector data)
        {
            Data = data;
        }

        public ByteVector Data { get; private set; }

        internal TagLib.Picture ToTagLib()
        {
            return new TagLib.Picture(new TagLib.ByteVector(Data.Data));
        }
    }
}
