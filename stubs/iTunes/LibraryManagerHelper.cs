// Stands for the reader of the macOS Music/TV/Podcasts app libraries (10.15 and later). Those apps and their
// databases do not exist on this machine (009 takes that path only on macOS 10.15+), so no library opens.
using ZALRELIN.Device;

namespace Syromex.iTunes
{
    public static class LibraryManagerHelper
    {
        /// <summary>The manager of the app library at dbPath; null, as no app library can be read here.</summary>
        public static ILibraryManager GetLibraryManager(string dbPath, string plistPath, LibraryType type)
        {
            return null;
        }
    }
}
