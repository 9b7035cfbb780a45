/*
 * Problem flags, each a separate bit, so one check result can combine several problems that repair
 * steps test individually; the interface pairs a check task with a repair task taking those flags.
 */
namespace ZALRELIN.Device
{
    public enum MediaDBCheckResult
    {
        OK = 0x0002,
        NoCDBFile = 0x0004,
        CDBProgram = 0x0008,
        NoDBFile = 0x0010,
        DBProgram = 0x0020,
        NoMusicFile = 0x0040,
        NoAll = 0x0080,
        NoSDFile = 0x0100,
        SDProgram = 0x0200,
        MoreMusicFile = 0x400,
        NeedInit = 0x800,
        Error = 0x1000
    }

    public interface IMediaDBRepairManager
    {
        IAsyncTask Check(SyncCompletedHandler completed, object userState);
        IAsyncTask Repair(MediaDBCheckResult repairtype, SyncCompletedHandler completed, object userState);
    }
}
