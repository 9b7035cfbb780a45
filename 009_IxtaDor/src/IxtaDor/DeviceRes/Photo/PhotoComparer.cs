/*
 * Orders photos newest first by AddedTime, e.g. a photo added today sorts before one added
 * yesterday.
 */
using System.Collections.Generic;
using ZALRELIN.Device;

namespace IxtaDor.DeviceRes.Photo
{
    public class PhotoComparer : IComparer<IPhoto>
    {
        public int Compare(IPhoto itemX, IPhoto itemY)
        {
            if (itemX != null && itemY != null)
            {
                return itemY.AddedTime.Ticks.CompareTo(itemX.AddedTime.Ticks);
            }
            else
            {
                return -1;
            }
        }
    }
}
