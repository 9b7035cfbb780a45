namespace IxtaDor.DeviceRes.Information.Contact
{
    /// <summary>
    /// Progress of a contact export: current of total, as items (isSize false) or bytes.
    /// </summary>
    public delegate void ProgressInvoke(int current, int total, bool isSize);
}
