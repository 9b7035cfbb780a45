namespace ZALRELIN.Device
{
    /// <summary>
    /// Steps that tasks report through OnStepChanging/OnStepChanged. The Wi-Fi connect steps have
    /// the values of the matching <see cref="ConnectionStep"/> members, because listeners read
    /// the boxed step as a ConnectionStep.
    /// </summary>
    public enum TaskStep
    {
        None = 0,
        Step1 = 1,
        Preparation = 2,
        IPChecking = 100,
        ReturnQRCode = 101,
        CreatePCServer = 102,
        PCServerConnected = 104,
        ReceiveHeader = 105,
        ReceiveBody = 106,
        AnalyzeDataSuccess = 107,
        GeyServerInfo = 108,
        GeyServerInfoComplete = 109,
        CreateWebSocket = 110,
        WebsocketOpen = 111,
        WebSocketConnected = 112,
        ConnectComplete = 113,
    }
}
