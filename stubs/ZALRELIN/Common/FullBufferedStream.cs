// Stand-in for the maker's ZALRELIN.Common library (not in the repo): a stream read fully into memory.
using System.IO;

namespace ZALRELIN.Common
{
    /// <summary>
    /// Reads the whole source stream into memory and closes the source, giving a seekable stream
    /// (Image.FromStream needs one) that stays valid after the source is gone.
    /// </summary>
    public class FullBufferedStream : MemoryStream
    {
        /// <summary>
        /// The open stream last made on this thread: the media a caller hands to the media-info helper
        /// (FILE_TYPE.MEDIA_STREAM) by opening it before the call.
        /// </summary>
        [System.ThreadStatic]
        internal static FullBufferedStream Current;

        public FullBufferedStream(Stream source)
        {
            using (source)
                source.CopyTo(this);
            Position = 0;
            Current = this;
        }

        protected override void Dispose(bool disposing)
        {
            if (Current == this)
                Current = null;
            base.Dispose(disposing);
        }
    }
}
