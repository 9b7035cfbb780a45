// Stand-in for the maker's common library (not in the repo): path helpers it declares in System.IO.
namespace System.IO
{
    public static class PathUtils
    {
        /// <summary>Joins the parts with the platform separator.</summary>
        public static string Combine(params string[] paths)
        {
            return Path.Combine(paths);
        }

        /// <summary>Replaces every character a file name may not hold with replacement.</summary>
        public static string ReplaceFileNameInvalidChars(string fileName, char replacement = '_')
        {
            if (string.IsNullOrEmpty(fileName))
                return fileName;
            char[] invalid = Path.GetInvalidFileNameChars();
            char[] chars = fileName.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (Array.IndexOf(invalid, chars[i]) >= 0 || chars[i] == '\\' || chars[i] == ':')
                    chars[i] = replacement;
            }
            return new string(chars);
        }
    }
}
