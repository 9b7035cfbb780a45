// Stands for the macOS IOKit/CoreFoundation power-assertion calls MainForm makes to keep the display awake.
// They sit in the namespace of 009's Mac bindings. Linux has no IOKit: no string or assertion is created, the
// create call answers kIOReturnUnsupported and AssertionID stays 0, so there is never anything to release.
using System;

namespace SyroMex.DrFoneBackpMac
{
    public static class IOKitNativeMethods
    {
        const int kIOReturnUnsupported = unchecked((int)0xE00002C7);

        public static uint AssertionID;

        public static IntPtr CFStringCreateWithCharacters(IntPtr allocator, string chars, int length)
        {
            return IntPtr.Zero;
        }

        public static int IOPMAssertionCreateWithName(IntPtr assertionType, uint assertionLevel, IntPtr assertionName, out uint assertionID)
        {
            assertionID = 0;
            return kIOReturnUnsupported;
        }

        public static int IOPMAssertionRelease(uint assertionID)
        {
            return kIOReturnUnsupported;
        }
    }
}
