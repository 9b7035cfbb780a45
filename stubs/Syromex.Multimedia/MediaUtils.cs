// Stand-in for the maker's Syromex.Multimedia library (not in the repo): media helpers.
namespace Syromex.Multimedia
{
    public static class MediaUtils
    {
        /// <summary>The little-endian four-character code of the text, e.g. "mp4a".</summary>
        public static uint MakeFourCC(string code)
        {
            return (uint)code[0] | ((uint)code[1] << 8) | ((uint)code[2] << 16) | ((uint)code[3] << 24);
        }
    }
}
