using ZALRELIN.Device;

namespace IxtaDor.DeviceRes.Music
{
    /// <summary>A node of the music tree: a category, or a playlist of the device.</summary>
    public interface IMusicNode
    {
        MediaCategoryType MusicPLType { get; }

        IPlaylist Playlist { get; }
    }
}
