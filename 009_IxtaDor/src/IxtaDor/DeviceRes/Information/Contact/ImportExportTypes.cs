namespace IxtaDor.DeviceRes.Information.Contact
{
    /// <summary>
    /// Source or target of a contact import or export, as recorded by ContactPage.CollectImportData.
    /// </summary>
    public enum ImportExportTypes
    {
        CSV,
        VCard,
        Device,
        OutLookOffice,
        OutLookExpress,
        OutlookExpress
    }
}
