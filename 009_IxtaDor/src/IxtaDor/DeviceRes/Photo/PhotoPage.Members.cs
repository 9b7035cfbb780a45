namespace IxtaDor.DeviceRes.Photo
{
    public partial class PhotoPage
    {
        /// <summary>The photo manager's SyncVersion when the page last read its photos.</summary>
        private int gk;
    }
}
