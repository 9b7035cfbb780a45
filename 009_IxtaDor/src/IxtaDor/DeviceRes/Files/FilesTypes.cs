namespace IxtaDor.DeviceRes.Files
{
    /// <summary>What an entry of the device file list is.</summary>
    public enum FileItemType
    {
        Folder,
        File,
        ShortCut
    }

    /// <summary>Where an entry of the file list was shown from: a folder listing or a search result.</summary>
    public enum FileViewType
    {
        Normal,
        Search
    }

    /// <summary>Why files of the device are exported to the computer, and whether the device copies go afterwards.</summary>
    public enum ExportType
    {
        Normal,
        OpenFile,
        ExportToPC,
        CopyToPC,
        Cut,
        CutToPC
    }

    /// <summary>Whether a bookmark points at a folder or at a file.</summary>
    public enum MarkType
    {
        Folder,
        File
    }

    /// <summary>The column of the file list that orders the entries.</summary>
    public enum SortColumn
    {
        Name,
        Type,
        Size,
        ModifyTime
    }
}
