namespace IxtaDor.DeviceRes.Information.SMS
{
    /// <summary>
    /// File format of an SMS export.
    /// </summary>
    public enum ExportSMSType
    {
        TXT,
        CSV,
        XML
    }
}
