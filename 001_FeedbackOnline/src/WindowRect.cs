/*
 * Plain rectangle holding four integer edge coordinates: left, top, right, bottom.
 */
namespace FeedbackOnline
{
    public struct WindowRect
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }
}
