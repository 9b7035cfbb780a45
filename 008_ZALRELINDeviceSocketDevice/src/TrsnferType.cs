/*
 * Six content kinds, numbered 0 to 5 in the order they are declared.
 */
namespace ZALRELIN.Device.SocketDevice
{
    [System.Reflection.Obfuscation]
    public enum TrsnferType
    {
        Message,

        HTTPLink,

        Files,

        Mixed,

        DeviceInfo,

        Notify,

        /// <summary>
        /// An alias of Message, so both names share 0 and compare equal.
        /// </summary>
        Text = Message
    }
}
