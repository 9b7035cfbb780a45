// Stand-in for the maker's Syromex.COM library (not in the repo): releasing service objects.
using System;
using System.Runtime.InteropServices;

namespace Syromex.COM
{
    public static class COMHelper
    {
        /// <summary>Releases a COM object, or disposes a managed one.</summary>
        public static void DisposeComObject(object obj)
        {
            if (obj == null)
                return;
            if (Marshal.IsComObject(obj))
                Marshal.ReleaseComObject(obj);
            else if (obj is IDisposable)
                ((IDisposable)obj).Dispose();
        }
    }
}
