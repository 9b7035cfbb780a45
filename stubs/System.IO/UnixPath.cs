// Stand-in for the maker's path helper for phone paths (not in the repo): '/'-separated paths on any host.
namespace System.IO
{
    public static class UnixPath
    {
        /// <summary>The part after the last '/'.</summary>
        public static string GetFileName(string path)
        {
            if (path == null)
                return null;
            return path.Substring(path.LastIndexOf('/') + 1);
        }

        /// <summary>The path with its extension (after the last '.' of the file name) replaced; extension may be given with or without its dot.</summary>
        public static string ChangeExtension(string path, string extension)
        {
            if (path == null)
                return null;
            int dot = path.LastIndexOf('.');
            if (dot < path.LastIndexOf('/') + 1)
                dot = path.Length;
            if (string.IsNullOrEmpty(extension))
                return path.Substring(0, dot);
            return path.Substring(0, dot) + (extension.StartsWith(".") ? extension : "." + extension);
        }
    }
}
