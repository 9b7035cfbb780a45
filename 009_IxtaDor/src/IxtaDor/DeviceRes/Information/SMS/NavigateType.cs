namespace IxtaDor.DeviceRes.Information.SMS
{
    /// <summary>
    /// Direction of a move along the SMS search chain (page, list item, message, label, run):
    /// TunnelIn goes down into a child, BubbleUp returns to the owner when a level has no more hits,
    /// ParentBubbleUp is a move the owner started, and ParallelLoad asks the owner to load the
    /// neighbouring page of messages.
    /// </summary>
    public enum NavigateType
    {
        TunnelIn,
        BubbleUp,
        ParentBubbleUp,
        ParallelLoad
    }
}
