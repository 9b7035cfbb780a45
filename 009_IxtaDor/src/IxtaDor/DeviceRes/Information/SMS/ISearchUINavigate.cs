namespace IxtaDor.DeviceRes.Information.SMS
{
    /// <summary>
    /// One level of the SMS search chain (page, list item, message, label, run): moving to the
    /// next or previous hit passes up (BubbleUp) or down (TunnelIn) the chain.
    /// </summary>
    public interface ISearchUINavigate
    {
        void ScrollToContainerView(object sender);

        bool SelectHighLight(object sender, bool enable);

        void Next(object sender, NavigateType type);

        void Preview(object sender, NavigateType type);
    }
}
