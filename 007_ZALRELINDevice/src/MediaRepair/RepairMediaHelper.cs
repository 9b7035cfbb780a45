using System;
using ZALRELIN.Device;
using ZALRELIN.Device.IOS;
using ZALRELIN.Device.MediaRepair;
using ZALRELIN.Device.IOS.MediaCheck;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Device.IOS.Utilities;

namespace ZALRELIN.Device.MediaRepair
{
    /// <summary>
    /// Extension methods that hand out one repair manager per device connection, created on first
    /// request and cached as a connection service.
    /// </summary>
    public static class RepairMediaHelper
    {
        /// <summary>
        /// Gets the IMediaDBRepairManager for this device.
        /// </summary>
        public static IMediaDBRepairManager GetMediaDBRepairManager(this IMobileDevice device)
        {
            // get the service interface type
            Type serviceType = typeof(IMediaDBRepairManager);

            // Gets the IMediaDBRepairManager from the service provider
            IMediaDBRepairManager Repairer = (IMediaDBRepairManager)device.Connection.GetService(serviceType);
            if (Repairer == null)
            {
                //Get the major os platform of the device, or MobilePlatformID.Unknown if it cannot be determined
                MobilePlatformID platform = device.DeviceInfo.OSPlatform;
                // Only iOS and iPod platforms get a manager; any other platform leaves Repairer
                // null and null is returned to the caller.
                switch (platform)
                {
                    case MobilePlatformID.iOS:
                        Repairer = new iOSDBRepairManager((IOSDevice)device);
                        break;
                    case MobilePlatformID.iPod:
                        Repairer = new iPodRepairManager((PodDevice)device);
                        break;
                }

                // Caching only a non-null manager means an unsupported device is asked again on
                // every call rather than storing null.
                if (Repairer != null)
                {
                    device.Connection.AddService(serviceType, Repairer);
                }
            }
            return Repairer;
        }
        /// <summary>
        /// Gets the ISyncProtocolsRepairManager for this device.
        /// </summary>
        public static ISyncProtocolsRepairManager GetSyncProtocolsRepairManager(this IMobileDevice device)
        {
            // get the service interface type
            Type serviceType = typeof(ISyncProtocolsRepairManager);
            ISyncProtocolsRepairManager Repairer = (ISyncProtocolsRepairManager)device.Connection.GetService(serviceType);
            if (Repairer == null)
            {
                // Sync protocol repair exists only for iOS; every other platform gets null from
                // this method.
                if (device.DeviceInfo.OSPlatform == MobilePlatformID.iOS)
                {
                    Repairer = new ZALRELIN.Device.MediaRepair.Protocols.SyncProtocolsRepairManager((IOSDevice)device);
                    if (Repairer != null)
                    {
                        device.Connection.AddService(serviceType, Repairer);
                    }
                }
            }
            return Repairer;
        }
    }
}
