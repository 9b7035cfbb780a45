/*
 * Architecture codes cast from SYSTEM_INFO's wProcessorArchitecture; values not listed here stay
 * unnamed.
 */
namespace Syromex.DraveBex.Common.SensorsTracker
{
    public enum ProcessorArchitecture : int
    {
        X86 = 0,
        IA64 = 6,
        AMD64 = 9,
        Unknown = 0xffff
    }
}
