using System.IO;

namespace ZALRELIN.Device
{
    /// <summary>A folder of the computer that receives the files of a photo read from the phone.</summary>
    public class DirectoryInfoConsumer
    {
        public DirectoryInfoConsumer(string path)
        {
            DirectoryName = path;
        }

        public string DirectoryName { get; private set; }
    }

    public static class DirectoryInfoConsumerHelper
    {
        /// <summary>Copies the picture and its Live Photo video into the consumer's folder.</summary>
        public static IAsyncTask Get(this IIOSPhoto photo, DirectoryInfoConsumer destDir, SyncCompletedHandler completed, object userState)
        {
            Directory.CreateDirectory(destDir.DirectoryName);
            return photo.Get(destDir.DirectoryName, completed, userState);
        }
    }
}
