/*
 * Declares the stages of a song's tag fixing, and the handler shapes for tag-query completion,
 * query progress and save completion.
 */
namespace ZALRELIN.UI.ID3Match
{
    /// <summary>Where a song's tag fixing stands.</summary>
    public enum MediaID3FixStatus
    {
        /// <summary>
        /// None is 0, the enum's default, so a status field that is never set reads as None.
        /// </summary>
        None,
        Wating,
        ID3Fixing,
        ID3QueryFinished,
        ID3QueryFailed,
        Saving
    }

    public delegate void MeidaIdInfoQueryCompletedHandler(object sender, ID3InfoQueryCompleteEventArgs e);

    public delegate void ID3InfoQueryProgressChangedHandler(object sender, ID3InfoQueryProgressChangedEventArgs e);

    public delegate void SaveID3InfoCompletedHandler(object sender, SaveID3InfoCompletedEventArgs e);
}
