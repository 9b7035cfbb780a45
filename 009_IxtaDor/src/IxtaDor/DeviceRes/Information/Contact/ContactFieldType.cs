namespace IxtaDor.DeviceRes.Information.Contact
{
    /// <summary>
    /// Field of a CSV export template section ("FieldType:Count"); a name that is none of these
    /// parses to Unknown.
    /// </summary>
    public enum ContactFieldType
    {
        Unknown,
        Name,
        NickName,
        PhoneNumber,
        Email,
        Address,
        Organization,
        IMAddress,
        Websites,
        Notes,
        Events,
        Group,
        Custom,
        Ignore
    }
}
