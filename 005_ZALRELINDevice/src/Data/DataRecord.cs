using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// The stored values of one data item. Items edit a copy and keep the last accepted one, so a
    /// record must copy itself; the plain field records of the device library copy member by member.
    /// </summary>
    [Serializable]
    public abstract class DataRecord : ICloneable
    {
        public virtual DataRecord Clone()
        {
            return (DataRecord)MemberwiseClone();
        }

        object ICloneable.Clone()
        {
            return Clone();
        }
    }
}
