// Stand-in for the maker's stream helper (System.IO.StreamHelper, not in the repo), used to save a downloaded OSS object.
namespace System.IO
{
    public static class StreamHelper
    {
        public static void CopyTo(Stream source, Stream destination)
        {
            source.CopyTo(destination);
        }
    }
}
