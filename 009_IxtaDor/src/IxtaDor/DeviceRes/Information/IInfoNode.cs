namespace IxtaDor.DeviceRes.Information
{
    /// <summary>
    /// Marks the top-level Contacts and SMS nodes of the Information tree.
    /// </summary>
    public interface IInfoNode
    {
    }
}
