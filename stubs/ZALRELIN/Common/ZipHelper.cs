// Stand-in for the maker's ZALRELIN.Common library (not in the repo): making zip files.
using System.IO;
using System.IO.Compression;

namespace ZALRELIN.Common
{
    public static class ZipHelper
    {
        /// <summary>Zips the given files, each under its own file name, into zipFile.</summary>
        public static void ZipFileList(string[] files, string zipFile)
        {
            if (File.Exists(zipFile))
                File.Delete(zipFile);
            using (ZipArchive archive = ZipFile.Open(zipFile, ZipArchiveMode.Create))
            {
                foreach (string file in files)
                    archive.CreateEntryFromFile(file, Path.GetFileName(file));
            }
        }

        /// <summary>Zips the whole folder into zipFile.</summary>
        public static void ZipDirectory(string directory, string zipFile)
        {
            if (File.Exists(zipFile))
                File.Delete(zipFile);
            ZipFile.CreateFromDirectory(directory, zipFile);
        }
    }
}
