// Stands for Xamarin.Mac's Foundation.NSSearchPath: the user's standard folders, from the Linux XDG settings.
// Order: XDG_*_DIR environment variables, then ~/.config/user-dirs.dirs, then the usual name under HOME.
// Library and Application Support have no Linux folder of their own and map to XDG_DATA_HOME (~/.local/share).
using System;
using System.IO;

namespace Foundation
{
    /// <summary>
    /// Members here take the default numbers 0 to 6, whereas Xamarin.Mac gives them Apple's values
    /// (LibraryDirectory 5, DocumentDirectory 9), so a value cast from an integer names a different
    /// folder.
    /// </summary>
    public enum NSSearchPathDirectory
    {
        ApplicationSupportDirectory,
        DocumentDirectory,
        DownloadsDirectory,
        LibraryDirectory,
        MoviesDirectory,
        MusicDirectory,
        PicturesDirectory,
    }

    public enum NSSearchPathDomain
    {
        User = 1,
    }

    public static class NSSearchPath
    {
        /// <summary>
        /// domainMask is ignored and exactly one path comes back, whereas Xamarin.Mac returns one
        /// path for each domain in the mask that has the folder.
        /// </summary>
        public static string[] GetDirectories(NSSearchPathDirectory directory, NSSearchPathDomain domainMask, bool expandTilde = true)
        {
            string path;
            switch (directory)
            {
                case NSSearchPathDirectory.DocumentDirectory:
                    path = UserDir("DOCUMENTS", "Documents");
                    break;
                case NSSearchPathDirectory.DownloadsDirectory:
                    path = UserDir("DOWNLOAD", "Downloads");
                    break;
                case NSSearchPathDirectory.MoviesDirectory:
                    path = UserDir("VIDEOS", "Videos");
                    break;
                case NSSearchPathDirectory.MusicDirectory:
                    path = UserDir("MUSIC", "Music");
                    break;
                case NSSearchPathDirectory.PicturesDirectory:
                    path = UserDir("PICTURES", "Pictures");
                    break;
                default:
                    path = XdgHome("XDG_DATA_HOME", ".local/share");
                    break;
            }
            if (!expandTilde && path.StartsWith(Home + "/"))
                path = "~" + path.Substring(Home.Length);
            return new string[] { path };
        }

        static string Home
        {
            get { return Environment.GetEnvironmentVariable("HOME") ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile); }
        }

        static string XdgHome(string variable, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(variable);
            return string.IsNullOrEmpty(value) ? Path.Combine(Home, fallback) : value;
        }

        static string UserDir(string name, string fallback)
        {
            string key = "XDG_" + name + "_DIR";
            string value = Environment.GetEnvironmentVariable(key);
            string dirsFile = Path.Combine(XdgHome("XDG_CONFIG_HOME", ".config"), "user-dirs.dirs");
            if (string.IsNullOrEmpty(value) && File.Exists(dirsFile))
            {
                foreach (string line in File.ReadAllLines(dirsFile))
                {
                    if (line.StartsWith(key + "="))
                        value = line.Substring(key.Length + 1).Trim('"').Replace("$HOME", Home);
                }
            }
            return string.IsNullOrEmpty(value) ? Path.Combine(Home, fallback) : value;
        }
    }
}
