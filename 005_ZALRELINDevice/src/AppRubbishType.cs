/*
 * Kinds of per-app junk that IAppRubbish can ignore or restore.
 */
namespace ZALRELIN.Device
{
    [global::System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum AppRubbishType
    {
        All, Cookie, Cache, Temp
    }


}
