using System.Drawing;

namespace IxtaDor.Properties
{
    /// <summary>
    /// The program's built-in images. No image files ship, so each is a blank placeholder of the
    /// image's size; every read gives a new image, which its user may dispose.
    /// </summary>
    internal static class Resources
    {
        internal static Image DefaultPhone
        {
            get { return new Bitmap(200, 400); }
        }

        internal static Image DefaultAndroidPhone
        {
            get { return new Bitmap(200, 400); }
        }
    }
}
