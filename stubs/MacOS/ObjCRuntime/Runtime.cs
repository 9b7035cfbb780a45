// Stands for Xamarin.Mac's Objective-C runtime bridge (Messaging, Selector, Class, Runtime, binding attributes).
// Linux has no Objective-C runtime: no native class is ever found, so every receiver is nil, and a message to
// nil answers zero/false/nil and does nothing, as it does in Objective-C.
using System;
using System.Collections.Generic;
using System.Reflection;
using Foundation;

namespace ObjCRuntime
{
    [Flags]
    public enum BindingImplOptions
    {
        GeneratedCode = 1,
        Optimizable = 2,
    }

    [AttributeUsage(AttributeTargets.All)]
    public class BindingImplAttribute : Attribute
    {
        public BindingImplAttribute(BindingImplOptions options)
        {
            Options = options;
        }

        public BindingImplOptions Options { get; }
    }

    public class Selector
    {
        static readonly Dictionary<string, IntPtr> names = new Dictionary<string, IntPtr>();

        public Selector(string name)
        {
            Handle = GetHandle(name);
        }

        public IntPtr Handle { get; }

        // Selectors are interned names: the same name always gives the same handle.
        public static IntPtr GetHandle(string name)
        {
            lock (names)
            {
                IntPtr handle;
                if (!names.TryGetValue(name, out handle))
                {
                    handle = new IntPtr(names.Count + 1);
                    names.Add(name, handle);
                }
                return handle;
            }
        }
    }

    public static class Class
    {
        // No native class is registered on Linux.
        public static IntPtr GetHandle(string name)
        {
            return IntPtr.Zero;
        }
    }

    public static class Runtime
    {
        public static NSObject GetNSObject(IntPtr handle)
        {
            return null;
        }

        public static T GetNSObject<T>(IntPtr handle) where T : NSObject
        {
            return null;
        }
    }

    public static class Messaging
    {
        public static readonly Assembly this_assembly = typeof(Messaging).Assembly;

        public static IntPtr IntPtr_objc_msgSend(IntPtr receiver, IntPtr selector) { return IntPtr.Zero; }
        public static IntPtr IntPtr_objc_msgSendSuper(IntPtr receiver, IntPtr selector) { return IntPtr.Zero; }
        public static IntPtr IntPtr_objc_msgSend_int(IntPtr receiver, IntPtr selector, int arg1) { return IntPtr.Zero; }
        public static bool bool_objc_msgSend_int(IntPtr receiver, IntPtr selector, int arg1) { return false; }
        public static IntPtr IntPtr_objc_msgSend_IntPtr(IntPtr receiver, IntPtr selector, IntPtr arg1) { return IntPtr.Zero; }
        public static IntPtr IntPtr_objc_msgSendSuper_IntPtr(IntPtr receiver, IntPtr selector, IntPtr arg1) { return IntPtr.Zero; }
        public static IntPtr IntPtr_objc_msgSend_IntPtr_IntPtr_IntPtr(IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2, IntPtr arg3) { return IntPtr.Zero; }
        public static IntPtr IntPtr_objc_msgSendSuper_IntPtr_IntPtr_IntPtr(IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2, IntPtr arg3) { return IntPtr.Zero; }
        public static void void_objc_msgSend_IntPtr(IntPtr receiver, IntPtr selector, IntPtr arg1) { }
        public static void void_objc_msgSendSuper_IntPtr(IntPtr receiver, IntPtr selector, IntPtr arg1) { }
        public static void void_objc_msgSend_IntPtr_int(IntPtr receiver, IntPtr selector, IntPtr arg1, int arg2) { }
        public static void void_objc_msgSendSuper_IntPtr_int(IntPtr receiver, IntPtr selector, IntPtr arg1, int arg2) { }
        public static void void_objc_msgSend_bool(IntPtr receiver, IntPtr selector, bool arg1) { }
        public static void void_objc_msgSendSuper_bool(IntPtr receiver, IntPtr selector, bool arg1) { }
    }
}
