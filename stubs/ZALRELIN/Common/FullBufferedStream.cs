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
        public FullBufferedStream(Stream source)
        {
            using (source)
                source.CopyTo(this);
            Position = 0;
        }
    }
}
