/*
 * Five task lifecycle states numbered 0 to 4, with None as the default.
 */
namespace Syromex.UpgradeWrap.Tasks
{
    public enum AsyncTaskState
    {
        None = 0,
        Waiting = 1,
        Working = 2,
        Completed = 3,
        End = 4,
    }
}
