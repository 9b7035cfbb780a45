namespace IxtaDor.DeviceRes.Information.SMS
{
    /// <summary>
    /// An SMS export task as its progress form sees it.
    /// </summary>
    public interface ISMSExport
    {
        /// <summary>The text to show as the title (null keeps the current one).</summary>
        string StateTextE { get; }
    }
}
