namespace IxtaDor.DeviceRes.Information.SMS
{
    /// <summary>
    /// Which conversations the SMS list shows.
    /// </summary>
    public enum SMSShowType
    {
        AllSMS,
        UnReadSMS
    }
}
