namespace IxtaDor.DeviceRes.Photo
{
    /// <summary>What an export of photos to the computer holds: all photos, the chosen ones, whole albums, or a backup.</summary>
    public enum PhotoExportType
    {
        Photos,
        All,
        Folder,
        Backup
    }

    /// <summary>Which way the preview moves through the photos.</summary>
    public enum PreviewDirection
    {
        Prev,
        Next
    }
}
