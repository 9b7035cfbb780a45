namespace IxtaDor.DeviceRes.Information.Contact
{
    /// <summary>
    /// Raised when the account chosen for a merged contact changes.
    /// </summary>
    public delegate void AcountChangedHandler(object sender, AccountItem item);
}
