/*
 * Groups playable media under a caller-built key, so media that share a key form one duplicate
 * group; the first media for a key starts the group.
 */
using System.Collections.Generic;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Localization;

namespace IxtaDor.DeviceRes.Music
{
    public class DeviceDuplicateMediaList
    {
        public Dictionary<string, List<IPlayableMedia>> duplicateMediaGroup = new Dictionary<string, List<IPlayableMedia>>();

        internal void AddDuplicateMedia(string key, IPlayableMedia curMedia)
        {
            if (duplicateMediaGroup.ContainsKey(key))
            {
                if (!DeviceManagerUtil.IsCloudMedia(curMedia))
                {
                    duplicateMediaGroup[key].Add(curMedia);
                }
                else
                {
                    // Cloud media go to the front of an existing group and other media to the
                    // back, so cloud entries lead the group in reverse arrival order.
                    duplicateMediaGroup[key].Insert(0, curMedia);
                }
            }
            else
            {
                duplicateMediaGroup.Add(key, new List<IPlayableMedia>() { curMedia });
            }
        }
    }
}
