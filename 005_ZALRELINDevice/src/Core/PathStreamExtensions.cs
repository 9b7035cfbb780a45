using System.IO;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Path and stream helpers the contact and SMS pages call as extension methods: parts of a
    /// file path, a file name made safe, and a stream saved to a file.
    /// </summary>
    public static class PathStreamExtensions
    {
        public static string GetFileName(this string path)
        {
            return Path.GetFileName(path);
        }

        public static string GetDirectoryName(this string path)
        {
            return Path.GetDirectoryName(path);
        }

        public static string GetExtension(this string path)
        {
            return Path.GetExtension(path);
        }

        /// <summary>
        /// Every character that may not stand in a file name is replaced by replacement.
        /// </summary>
        public static string ReplaceFileNameInvalidChars(this string fileName, char replacement)
        {
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                fileName = fileName.Replace(c, replacement);
            }
            return fileName;
        }

        /// <summary>
        /// Writes the rest of the stream into the file path (created or overwritten).
        /// </summary>
        public static void CopyTo(this Stream source, string path, int bufferSize)
        {
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                source.CopyTo(fs, bufferSize);
            }
        }
    }
}
