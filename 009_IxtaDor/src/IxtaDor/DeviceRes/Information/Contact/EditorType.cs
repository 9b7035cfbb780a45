namespace IxtaDor.DeviceRes.Information.Contact
{
    /// <summary>
    /// The section of the contact editor and viewer: which property of a contact it shows.
    /// </summary>
    public enum EditorType
    {
        ContactName,
        PhoneNumber,
        Email,
        IM,
        WebSite,
        Address,
        Organization,
        Date,
        Note
    }
}
