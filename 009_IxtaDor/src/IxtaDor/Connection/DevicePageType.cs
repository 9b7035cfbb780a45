namespace IxtaDor.Connection
{
    /// <summary>
    /// The step pages of a device connection.
    /// </summary>
    public enum DevicePageType
    {
        Connecting,
        Sleep,
        NeedAuth,
        NeedDebugMode,
        ConfirmDeamonInstall,
        Password,
        Recovery,
        ConnectFailed,
        UsbConnect,
    }
}
