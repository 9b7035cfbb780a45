/*
 * Four service kinds, numbered 0 to 3 in the order they are declared.
 */
#region Using Directives
#endregion
namespace ZALRELIN.Device.SocketDevice
{
    [System.Reflection.Obfuscation]
    public enum ServiceType
    {
        WebInfo,

        FileUpload,

        FileDownload,

        WebSocket
    }
}
