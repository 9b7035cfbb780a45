namespace IxtaDor.DeviceRes.Information.SMS
{
    /// <summary>
    /// An SMS tree node, telling the page which conversations to show.
    /// </summary>
    public interface ISMSNode
    {
        SMSShowType SMSShowType { get; }
    }
}
