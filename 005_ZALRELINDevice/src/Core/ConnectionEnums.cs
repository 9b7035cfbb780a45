using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// State of a device connection. Online, Success, Connected and Ready are one state: callers
    /// test each of them on the same connection.
    /// </summary>
    public enum DeviceConnectionStatus
    {
        None = 0,
        Offline = 1,
        Connecting = 2,
        Online = 3,
        Success = Online,
        Connected = Online,
        Ready = Online,
        Failed = 4,
        Error = 5,
        NeedDebugMode = 6,
        NeedAuth = 7,
        Unauthorized = NeedAuth,
        NeedPassword = 8,
        NeedReplugDevice = 9,
        DFUMode = 10,
        Bricked = 11,
    }

    /// <summary>
    /// How a device is attached.
    /// </summary>
    public enum DeviceConnectionMode
    {
        Cable,
        MTP,
        Socket,
    }

    /// <summary>
    /// What a connect should reach before it ends.
    /// </summary>
    public enum DeviceConnectionToStatus
    {
        IsOnline,
        ShowProgress,
    }

    /// <summary>
    /// What a connection found ready before connecting.
    /// </summary>
    [Flags]
    public enum DeviceConnectPrepareStatus
    {
        None = 0,
        Available = 1,
        InApplicationMode = 2,
        MobileDeviceRunning = 4,
    }

    /// <summary>
    /// The mode the device runs in.
    /// </summary>
    public enum DeviceWorkingMode
    {
        Normal,
        Recovery,
        DFU,
        Restoring,
    }

    /// <summary>
    /// States that end a WaitReady.
    /// </summary>
    [Flags]
    public enum WaitReadyState
    {
        None = 0,
        PairedOrTrust = 1,
        Ready = 2,
        Unprocessable = 4,
    }

    /// <summary>
    /// Options of a connect.
    /// </summary>
    public enum ConnectionOptions
    {
        None = 0,
        Random = 1,
        LinkByServer = 2,
    }

    public enum DeviceShutdownKind
    {
        Shutdown,
        Reboot,
        RecoveryCrashReboot,
    }

    /// <summary>
    /// Steps of a connect, raised through ConnectStepChanged and, for the Wi-Fi connect, as the
    /// boxed value of task steps. The Wi-Fi members have the values of the matching
    /// <see cref="TaskStep"/> members; the names that one form or another gives the same step
    /// share a value.
    /// </summary>
    public enum ConnectionStep
    {
        None = 0,
        Wait = 1,
        NeedDebugMode = 2,
        DriverInstall_Search = 3,
        DriverInstall_DownloadDriver = 4,
        DriverInstall_DocompressDriver = 5,
        DriverInstall_InstallDriver = 6,
        DaemonInstall_Install = 7,
        InstalliOSAgent = 8,
        Android_Connect_MTPMode = 9,
        Android_Connect_MTPMode_End = 10,
        NeedAuth = 11,
        NeedPassword = 12,
        NeedReplugDevice = 13,
        iOS_Connect = 14,
        ANDROID_MTP_CONNECT_SUCCESS = 15,
        iOS_Connect_End = 16,
        InstallDeamon_Confirm = 17,
        iOS_Affirm_Unkown_Access = 18,
        GetWorkModeInfo = 19,

        CreateConnect = TaskStep.IPChecking,
        ScanQRCode = TaskStep.ReturnQRCode,
        PairingServerStarted = TaskStep.ReturnQRCode,
        CreateListenThread = TaskStep.CreatePCServer,
        WaitPcConnect = 103,
        PcConnected = TaskStep.PCServerConnected,
        PCServerStarted = TaskStep.PCServerConnected,
        ReceiveHeader = TaskStep.ReceiveHeader,
        ReceiveBody = TaskStep.ReceiveBody,
        AnalyzeDataSucceed = TaskStep.AnalyzeDataSuccess,
        ReceivePcDeviceInfo = TaskStep.GeyServerInfo,
        WebSocketRequestSended = TaskStep.GeyServerInfo,
        CreateSocket = TaskStep.CreateWebSocket,
        WebSocketConnectingStarted = TaskStep.CreateWebSocket,
        CreateSocketSucceed = TaskStep.WebSocketConnected,
        WebSocketCreated = TaskStep.WebSocketConnected,
        Finished = TaskStep.ConnectComplete,
    }

    /// <summary>
    /// Mobile platforms, as flags so that a filter can hold several. The spellings of one
    /// platform share a value, and a value is shown by the name declared last for it (so iOS
    /// stands after its other spellings); an iPod touch is an iOS device with a bit of its own,
    /// and so are the kinds that callers test beside a plain iOS spelling.
    /// </summary>
    [Flags]
    public enum MobilePlatformID
    {
        Unknown = 0,
        Android = 1,
        IOS = 2,
        Ios = IOS,
        iPhoneOS = IOS,
        iPhone = IOS,
        Iphone = IOS,
        Apple = IOS,
        FairPlay = IOS,
        iOS = IOS,
        WindowsPhone = 4,
        WP = WindowsPhone,
        WinPhone = WindowsPhone,
        WinMobile = WindowsPhone,
        WindowsMobile = WindowsPhone,
        BlackBerry = 8,
        Rim = BlackBerry,
        BlackBerryOS = BlackBerry,
        STMPhone = 16,
        AudibleOS = 32,
        iPodTouch = iOS | 64,
        IPodTouch = iPodTouch,
        iPod = 128,
        iPodClassic = iPod,
        ICloudBackup = 0x200,
        Linux = 0x400,
        OSX = 0x800,
        Common = 0x1000,
        Invalid = 0x2000,
        iOS_Based = iOS | 0x4000,
        NewIos = iOS | 0x8000,
        Ipad = iOS | 0x10000,
    }
}
