/*
 * Wraps a long bit set so that capability values can be mixed freely: the implicit conversions
 * from long and from three small enums let any of them take part in the & and | operators, and
 * equality, hashing and ToString all go by the raw number. A typical test is (caps & Photo) ==
 * Photo, which works because each named value holds one bit.
 */
using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// What a device can do, as bits. Callers combine it with long constants and with the
    /// per-area enums below, so it is a struct that takes all of them.
    /// </summary>
    public struct DeviceCapacitabilities : IEquatable<DeviceCapacitabilities>
    {
        /// <summary>
        /// Zero, so it equals default(DeviceCapacitabilities), and a mask with no common bits gives
        /// None after &amp;.
        /// </summary>
        public static readonly DeviceCapacitabilities None = new DeviceCapacitabilities(0L);
        public static readonly DeviceCapacitabilities ContactManager = new DeviceCapacitabilities(1L);
        public static readonly DeviceCapacitabilities SmsManager = new DeviceCapacitabilities(2L);
        public static readonly DeviceCapacitabilities FileManager = new DeviceCapacitabilities(4L);
        public static readonly DeviceCapacitabilities Apps = new DeviceCapacitabilities(8L);
        public static readonly DeviceCapacitabilities Photo = new DeviceCapacitabilities(4096L);
        public static readonly DeviceCapacitabilities Music = new DeviceCapacitabilities(8192L);
        public static readonly DeviceCapacitabilities Video = new DeviceCapacitabilities(16384L);
        public static readonly DeviceCapacitabilities Ringtone = new DeviceCapacitabilities(32768L);
        public static readonly DeviceCapacitabilities ScreenShot = new DeviceCapacitabilities(0x10000L);
        public static readonly DeviceCapacitabilities ContactsDatabaseRestoreMode = new DeviceCapacitabilities(0x20000L);
        public static readonly DeviceCapacitabilities FileTransfer = new DeviceCapacitabilities(0x40000L);
        public static readonly DeviceCapacitabilities Notice = new DeviceCapacitabilities(0x80000L);
        public static readonly DeviceCapacitabilities PCScaned = new DeviceCapacitabilities(0x100000L);

        /// <summary>
        /// The only state. Equality, hashing and text all read it, so two instances built from the
        /// same number are interchangeable.
        /// </summary>
        private readonly long value;

        public DeviceCapacitabilities(long value)
        {
            this.value = value;
        }

        /// <summary>
        /// Implicit, so a long constant can stand where a capability is expected, as in caps &amp;
        /// 4096L.
        /// </summary>
        public static implicit operator DeviceCapacitabilities(long value)
        {
            return new DeviceCapacitabilities(value);
        }

        /// <summary>
        /// Explicit, so getting the number back out needs a visible cast, while going in needs
        /// none.
        /// </summary>
        public static explicit operator long(DeviceCapacitabilities caps)
        {
            return caps.value;
        }

        /// <summary>
        /// Casts the enum to its long value with the bits kept as they are, so
        /// MobileCapacitabilities.Photo (4096) becomes the same value as
        /// DeviceCapacitabilities.Photo.
        /// </summary>
        public static implicit operator DeviceCapacitabilities(MobileCapacitabilities caps)
        {
            return new DeviceCapacitabilities((long)caps);
        }

        public static implicit operator DeviceCapacitabilities(MobileDeviceCaps caps)
        {
            return new DeviceCapacitabilities((long)caps);
        }

        public static implicit operator DeviceCapacitabilities(Capacitability caps)
        {
            return new DeviceCapacitabilities((long)caps);
        }

        /// <summary>
        /// Bitwise on the raw values: Photo | Music is 4096 | 8192 = 12288, and 12288 &amp; Photo
        /// gives back 4096, which equals Photo.
        /// </summary>
        public static DeviceCapacitabilities operator &(DeviceCapacitabilities a, DeviceCapacitabilities b)
        {
            return new DeviceCapacitabilities(a.value & b.value);
        }

        public static DeviceCapacitabilities operator |(DeviceCapacitabilities a, DeviceCapacitabilities b)
        {
            return new DeviceCapacitabilities(a.value | b.value);
        }

        /// <summary>
        /// Compares whole values, not single bits: 12288 == Photo is false even though the Photo
        /// bit is set.
        /// </summary>
        public static bool operator ==(DeviceCapacitabilities a, DeviceCapacitabilities b)
        {
            return a.value == b.value;
        }

        public static bool operator !=(DeviceCapacitabilities a, DeviceCapacitabilities b)
        {
            return a.value != b.value;
        }

        public bool Equals(DeviceCapacitabilities other)
        {
            return value == other.value;
        }

        public override bool Equals(object obj)
        {
            return obj is DeviceCapacitabilities && Equals((DeviceCapacitabilities)obj);
        }

        /// <summary>
        /// Matches Equals by hashing the same long, so the struct keys dictionaries consistently.
        /// </summary>
        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        /// <summary>
        /// Prints the decimal number, not flag names: Photo | Music prints "12288".
        /// </summary>
        public override string ToString()
        {
            return value.ToString();
        }
    }

    /// <summary>
    /// Media capability bits of a device; the values are those of <see cref="DeviceCapacitabilities"/>.
    /// </summary>
    [Flags]
    public enum MobileCapacitabilities : long
    {
        /// <summary>
        /// Same bit values as Photo (4096) and Ringtone (32768) on DeviceCapacitabilities, so a
        /// conversion lands on the matching named value.
        /// </summary>
        Photo = 4096L,
        Ringtone = 32768L,
    }

    [Flags]
    public enum MobileDeviceCaps : long
    {
        /// <summary>
        /// Equal to DeviceCapacitabilities.ContactManager (1).
        /// </summary>
        ContactManager = 1L,
    }

    [Flags]
    public enum Capacitability : long
    {
        /// <summary>
        /// Equal to DeviceCapacitabilities.Photo (4096).
        /// </summary>
        PhotoManager = 4096L,
    }

    /// <summary>
    /// Platform names in the form one page uses.
    /// </summary>
    public static class DPlatform
    {
        /// <summary>
        /// A const alias, so it has the value MobilePlatformID.IOS (2) and compares equal to every
        /// other iOS spelling.
        /// </summary>
        public const MobilePlatformID iPhoneOS = MobilePlatformID.iPhoneOS;
    }
}
