/*
 * File categories: UnSupport is -1 and UNKNOWN is 0, then Image (1) counts up to TXT (10).
 */
using System.Reflection;

namespace ZALRELIN.Device.SocketDevice
{
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public enum FileType
    {
        UnSupport = -1,
        UNKNOWN = 0,
        Image,
        Video,
        Audio,
        Doc,
        APK,
        PDF,
        PPT,
        ZIP,
        EXCEL,
        TXT
    }
}
