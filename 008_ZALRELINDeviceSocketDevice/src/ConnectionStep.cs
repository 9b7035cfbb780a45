using System.Reflection;
namespace ZALRELIN.Device.SocketDevice
{
    /// <summary>
    /// The steps are listed in the order a connection passes through them, from discovery to
    /// ConnectComplete. Inserting a member shifts every later numeric value.
    /// </summary>
    [ObfuscationAttribute(ApplyToMembers = true, Exclude = true)]
    public enum ConnectionStep
    {
        None,
        IPFind,
        QRCodeReturn,
        CreatePCServer,
        PCServerConnected,
        ReceiveHeader,
        ReceiveBody,
        AnalyzeDataSuccess,
        GetServerInfo,
        GotServerInfo,
        CreateWebSocket,
        WebSocketOpen,
        WebSocketConnected,
        ConnectComplete
    }

    [ObfuscationAttribute(ApplyToMembers = true, Exclude = true)]
    public enum DevicePermission
    {
        /// <summary>
        /// The values are explicit, so they stay fixed even if members are reordered.
        /// </summary>
        Storage = 0,
        Notify = 1
    }
}
