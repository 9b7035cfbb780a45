// Stands for Xamarin.Mac's ObjCRuntime.Dlfcn: loads a shared library through the system's libdl.
using System;
using System.Runtime.InteropServices;

namespace ObjCRuntime
{
    public static class Dlfcn
    {
        [DllImport("libdl.so.2", EntryPoint = "dlopen")]
        static extern IntPtr native_dlopen(string path, int mode);

        // Returns IntPtr.Zero when the library cannot be loaded, as dlopen(3) does.
        public static IntPtr dlopen(string path, int mode)
        {
            return native_dlopen(path, mode);
        }
    }
}
