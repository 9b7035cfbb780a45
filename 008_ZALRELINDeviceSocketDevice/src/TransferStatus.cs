/*
 * Four transfer states, where Transferring is 0 and so is the default value.
 */
#region Using Directives

#endregion

namespace ZALRELIN.Device.SocketDevice
{
    [System.Reflection.Obfuscation]
    public enum TransferStatus
    {
        Transferring,

        Succeeded,

        Failed,

        Cancel
    }
}
