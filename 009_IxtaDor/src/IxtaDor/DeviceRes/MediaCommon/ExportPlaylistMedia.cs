/*
 * Pairs a playable media item with a playlist; both can be replaced after construction.
 */
using ZALRELIN.Device;

namespace IxtaDor.DeviceRes.MediaCommon
{
    public class ExportPlaylistMedia
    {
        public IPlayableMedia Media { get; set; }
        public IPlaylist Playlist { get; set; }
        public ExportPlaylistMedia(IPlayableMedia media, IPlaylist playlist)
        {
            Media = media;
            Playlist = playlist;
        }
    }
}
