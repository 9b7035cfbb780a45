/*
 * Per-device record of an app's package, name, icon path and mute flag, used to filter and label
 * notices.
 */
namespace ZALRELIN.Device.SocketDevice
{
    using System.Reflection;

    [Obfuscation(Exclude = true)]
    internal class AppInfo : IAppInfo
    {
        public string PackageName { get; set; }
        public string DeviceID { get; set; }
        public bool MuteFlg { get; set; }
        public string Name { get; set; }
        public string IconPath { get; set; }
    }
}
