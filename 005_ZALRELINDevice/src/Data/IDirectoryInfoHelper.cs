using System.IO;

namespace ZALRELIN.Device
{
    /// <summary>Folder operations on the computer's side.</summary>
    public static class IDirectoryInfoHelper
    {
        /// <summary>
        /// Copies the folder with all its files and sub-folders into dest; a missing source
        /// copies nothing.
        /// </summary>
        public static void Copy(string source, string dest, bool overwrite)
        {
            if (!Directory.Exists(source))
                return;
            Directory.CreateDirectory(dest);
            foreach (string file in Directory.GetFiles(source))
                File.Copy(file, Path.Combine(dest, Path.GetFileName(file)), overwrite);
            foreach (string dir in Directory.GetDirectories(source))
                Copy(dir, Path.Combine(dest, Path.GetFileName(dir)), overwrite);
        }
    }
}
