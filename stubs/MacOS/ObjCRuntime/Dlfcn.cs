// Stands for Xamarin.Mac's ObjCRuntime.Dlfcn: loads a shared library through the system's libdl.
using System;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace ObjCRuntime
{
    public static class Dlfcn
    {
        [DllImport("libdl.so.2", EntryPoint = "dlopen")]
        static extern IntPtr native_dlopen(string path, int mode);

        // Returns IntPtr.Zero when the library cannot be loaded, as dlopen(3) does. A Mac framework
        // (<dir>/<Name>.framework/<Name>) that a managed stand-in provides loads as that stand-in.
        public static IntPtr dlopen(string path, int mode)
        {
            IntPtr handle = native_dlopen(path, mode);
            Match framework = Regex.Match(path ?? "", @"([^/]+)\.framework/\1$");
            return handle == IntPtr.Zero && framework.Success ? Runtime.LoadFramework(framework.Groups[1].Value) : handle;
        }
    }
}
