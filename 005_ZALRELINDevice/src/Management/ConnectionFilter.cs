namespace ZALRELIN.Device.Management
{
    /// <summary>
    /// The platforms the program works with; DeviceManager lists only their devices.
    /// </summary>
    public static class ConnectionFilter
    {
        private static MobilePlatformID platformFilter = (MobilePlatformID)(-1);

        public static MobilePlatformID PlatformFilter
        {
            get { return platformFilter; }
            set { platformFilter = value; }
        }

        public static bool IsSupportPlatform(MobilePlatformID platform)
        {
            return (platformFilter & platform) != 0;
        }
    }
}
