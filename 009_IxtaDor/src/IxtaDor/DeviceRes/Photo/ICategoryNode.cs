using ZALRELIN.Device;

namespace IxtaDor.DeviceRes.Photo
{
    /// <summary>A category node of the photo tree (all, camera, library, albums, similar photos).</summary>
    public interface ICategoryNode
    {
        MediaFolderCategory Category { get; }

        IResPage ResPage { get; }
    }
}
