/*
 * OS bitness as set by OSUtils. Unknown means the pointer size was unrecognized.
 */
namespace Syromex.DraveBex.Common.SensorsTracker
{
    public enum OSBits : int
    {
        Unknown = 0,
        OS16Bits,
        OS32Bits,
        OS64Bits
    };
}
