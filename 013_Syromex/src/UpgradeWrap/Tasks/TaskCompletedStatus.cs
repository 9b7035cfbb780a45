/*
 * Six completion outcomes, with Unknown as the default value 0.
 */
namespace Syromex.UpgradeWrap.Tasks
{
    public enum TaskCompletedStatus
    {
        Unknown = 0,
        Success = 1,
        Failed = 2,
        Timeout = 3,
        Cancelled = 4,
        None = 5,
    }
}
