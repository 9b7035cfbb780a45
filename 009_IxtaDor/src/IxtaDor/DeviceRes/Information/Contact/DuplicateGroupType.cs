namespace IxtaDor.DeviceRes.Information.Contact
{
    /// <summary>
    /// Kind of a group of duplicate contacts: all the same, one containing the others, or
    /// differing values that need a choice when merging.
    /// </summary>
    public enum DuplicateGroupType
    {
        None,
        Identical,
        Inclusion,
        Mixed
    }
}
