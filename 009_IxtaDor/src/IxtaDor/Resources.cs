using System.Drawing;

namespace IxtaDor.Properties
{
    /// <summary>
    /// The program's built-in images. No image files ship, so each is a blank placeholder of the
    /// image's size.
    /// </summary>
    internal static class Resources
    {
        private static Image defaultPhone;
        private static Image defaultAndroidPhone;

        internal static Image DefaultPhone
        {
            get { return defaultPhone ?? (defaultPhone = new Bitmap(200, 400)); }
        }

        internal static Image DefaultAndroidPhone
        {
            get { return defaultAndroidPhone ?? (defaultAndroidPhone = new Bitmap(200, 400)); }
        }
    }
}
