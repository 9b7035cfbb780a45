namespace IxtaDor
{
    /// <summary>
    /// The function pages of a device, one per navigation button.
    /// </summary>
    public enum PageType
    {
        Device,
        Photo,
        Music,
        Video,
        Information,
        App,
        Explorer,
        Collaborat,
    }

    /// <summary>
    /// The kinds of the information page's nodes.
    /// </summary>
    public enum InfoType
    {
        Contact,
        SMS,
    }
}
