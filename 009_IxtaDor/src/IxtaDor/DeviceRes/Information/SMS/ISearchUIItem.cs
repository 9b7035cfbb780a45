namespace IxtaDor.DeviceRes.Information.SMS
{
    /// <summary>
    /// Marks a message row whose text can hold search hits.
    /// </summary>
    public interface ISearchUIItem
    {
    }
}
