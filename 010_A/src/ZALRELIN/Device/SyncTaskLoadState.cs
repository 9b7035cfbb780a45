/*
 * Two-member enum of sync task load states, with missing-XML-doc warnings suppressed.
 */
#pragma warning disable 1591 
namespace ZALRELIN.Device
{
    public enum SyncTaskLoadState
    {
        Waiting,
        ImmediatelyStart
    }
}
#pragma warning restore 1591
