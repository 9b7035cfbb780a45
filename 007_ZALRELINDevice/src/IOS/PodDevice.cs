using ZALRELIN.Device.IOS.Protocols;

namespace ZALRELIN.Device.IOS
{
    /// <summary>
    /// An iPod in disk mode: its files lie under BaseDevice.DevicePath (iPod_Control/...), its library is the
    /// iTunesCDB/iTunesDB there (and, on nano 5 and later, the SQLite library in iTunes Library.itlp).
    /// </summary>
    public class PodDevice : IOSDevice
    {
        public PodDevice(IMobileDevice device, AMDevice baseDevice)
            : base(device, baseDevice)
        {
        }
    }
}
