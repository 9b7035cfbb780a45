using ZALRELIN.Device;

namespace IxtaDor.DeviceRes.Photo
{
    /// <summary>An album node of the photo tree.</summary>
    public interface IAlbumNode
    {
        IPhotoAlbum Album { get; }

        IResPage ResPage { get; }
    }
}
