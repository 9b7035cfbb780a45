namespace IxtaDor.DeviceRes.Information.SMS
{
    /// <summary>
    /// Steps of an SMS export task; the last three tell why it ended without a file.
    /// </summary>
    public enum ExportSmsTaskStep
    {
        Idle,
        Exporting,
        ExportCompleted,
        NoThreads,
        LoadSmsFail,
        NoRegister
    }
}
