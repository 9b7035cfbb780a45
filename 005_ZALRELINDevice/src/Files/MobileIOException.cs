using System.IO;

namespace ZALRELIN.Device
{
    /// <summary>A file or folder of the phone could not be read or written.</summary>
    public class MobileIOException : IOException
    {
        public MobileIOException(string message)
            : base(message)
        {
        }
    }
}
