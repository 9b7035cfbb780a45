namespace IxtaDor.DeviceRes.Information.Contact
{
    /// <summary>
    /// Target of an export to a Windows address program.
    /// </summary>
    public enum ExportDetailType
    {
        ExportToAddressBook,
        OutlookExpress
    }
}
