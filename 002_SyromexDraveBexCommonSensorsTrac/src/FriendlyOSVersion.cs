/*
 * Names operating systems from Unix-likes to Windows releases. The Windows members' declaration
 * order matters, because OSUtils relies on it for its "or up" comparisons.
 */
namespace Syromex.DraveBex.Common.SensorsTracker
{
    public enum FriendlyOSVersion
    {
        Unknown = 0,
        Unix,
        MaxOSX,
        Linux,
        FreeBSD,
        Win95,
        Win98,
        WinME,
        NT351,
        NT40,
        Win2K,
        XP,
        Win2003,
        Vista,
        Win2008,
        Win7,
        Win2008R2,
        Win8,// Win8.0
        Win81,
        Win10,
        WinNewer
    };
}
