namespace IxtaDor.ToolBox
{
    /// <summary>Where copying one library list to the device stands.</summary>
    public enum SyncStatus
    {
        Wait,
        Waiting = Wait,
        Syncing,
        Finished,
        Canceled
    }
}
