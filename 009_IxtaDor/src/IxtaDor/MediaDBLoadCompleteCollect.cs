/*
 * Packs a device's platform and whether its media database loaded into one data-collection record
 * named "MediaDBLoadComplete". Start hands the record to SimpleDataCollectHelper to send
 * asynchronously.
 */
using ZALRELIN.Device;
using ZALRELIN.UI.DataCollectUtil;

namespace IxtaDor
{
    /// <summary>
    /// Reports, in the background, whether a device's media database loaded.
    /// </summary>
    public class MediaDBLoadCompleteCollect : CollectDataBase
    {
        private const string NodeName = "MediaDBLoadComplete";
        private readonly IMobileDevice device;
        private readonly bool loadSuccess;

        public MediaDBLoadCompleteCollect(IMobileDevice device, bool loadSuccess)
            : base(NodeName)
        {
            this.device = device;
            this.loadSuccess = loadSuccess;
        }

        public override bool LoadData()
        {
            return device != null;
        }

        public void Start()
        {
            // With a null device the platform is sent as an empty string; Load_State is either
            // "Success" or "Failed".
            SimpleDataCollectHelper.AsyncCollectExpData(NodeName, this,
                SimpleDataCollectHelper.GetKeyValuePair("Device_Platform", device == null ? string.Empty : device.DeviceInfo.OSPlatform.ToString()),
                SimpleDataCollectHelper.GetKeyValuePair("Load_State", loadSuccess ? "Success" : "Failed"));
        }
    }
}
