using System.Reflection;
using ZALRELIN.Device;

namespace ZALRELIN.Device.Base {
    /// <summary>
    /// Corresponds to audio "folders" in iOS - called Playlists in ZALRELIN
    /// </summary>
    public class BaseRecordingFolderRecord : DataRecord {
        [Obfuscation]
        public int folderId;
        [Obfuscation]
        public string folderName;
        [Obfuscation]
        public string uid; // GUID
        [Obfuscation]
        public int itemsCount;
        [Obfuscation]
        public int type;
        [Obfuscation]
        public int rank;
    }
}
