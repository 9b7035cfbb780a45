// Stands for Xamarin.Mac's Objective-C runtime bridge (Messaging, Selector, Class, Runtime, binding attributes).
// Linux has no Objective-C runtime: the only classes are those of a host framework that a managed stand-in
// provides (namespace StandIns.Frameworks.<Framework>, classes marked [Register(name, false)]), found once Dlfcn has
// loaded that framework. A message goes to the stand-in's method exported under the selector; any other receiver
// is nil, and a message to nil answers zero/false/nil and does nothing, as it does in Objective-C.
using System;
using System.Collections.Generic;
using System.Linq;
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

    /// <summary>
    /// Handles are counters from this table starting at 1, unlike Xamarin.Mac, where they are the
    /// native pointers sel_registerName gives.
    /// </summary>
    public class Selector
    {
        static readonly Dictionary<string, IntPtr> names = new Dictionary<string, IntPtr>();

        public Selector(string name)
        {
            Handle = GetHandle(name);
        }

        public IntPtr Handle { get; }

        public static string GetName(IntPtr handle)
        {
            lock (names)
                return names.FirstOrDefault(n => n.Value == handle).Key;
        }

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
        // Nil unless a loaded stand-in framework defines the class.
        public static IntPtr GetHandle(string name)
        {
            Type type = Runtime.FindClass(name);
            return type == null ? IntPtr.Zero : Runtime.HandleOf(type);
        }
    }

    public static class Runtime
    {
        const string Frameworks = "StandIns.Frameworks.";
        static readonly HashSet<string> loaded = new HashSet<string>();
        static readonly Dictionary<IntPtr, object> objects = new Dictionary<IntPtr, object>();
        static readonly Dictionary<object, IntPtr> handles = new Dictionary<object, IntPtr>();

        // Loads a framework that a stand-in provides; zero when none does.
        internal static IntPtr LoadFramework(string name)
        {
            if (!typeof(Runtime).Assembly.GetTypes().Any(t => t.Namespace == Frameworks + name))
                return IntPtr.Zero;
            lock (loaded)
                loaded.Add(name);
            return HandleOf(Frameworks + name);
        }

        internal static Type FindClass(string name)
        {
            lock (loaded)
                return typeof(Runtime).Assembly.GetTypes().FirstOrDefault(t => t.Namespace != null && loaded.Contains(t.Namespace.Replace(Frameworks, ""))
                    && t.GetCustomAttributes(typeof(RegisterAttribute), false).Cast<RegisterAttribute>().Any(a => a.Name == name && !a.IsWrapper));
        }

        // The handle of an object living on the stand-in side (kept for the life of the process).
        internal static IntPtr HandleOf(object value)
        {
            if (value == null)
                return IntPtr.Zero;
            lock (objects)
            {
                IntPtr handle;
                if (!handles.TryGetValue(value, out handle))
                {
                    handle = new IntPtr(0x10000 + objects.Count);
                    objects.Add(handle, value);
                    handles.Add(value, handle);
                }
                return handle;
            }
        }

        static object Lookup(IntPtr handle)
        {
            object value;
            lock (objects)
                return objects.TryGetValue(handle, out value) ? value : null;
        }

        // Sends a message: a class answers "alloc" with a new instance, an instance answers "init" with itself,
        // other selectors go to the method exported under that name.
        internal static object Send(IntPtr receiver, IntPtr selector, params object[] args)
        {
            object target = Lookup(receiver);
            if (target == null || target is string)
                return null;
            string name = Selector.GetName(selector);
            Type type = target as Type ?? target.GetType();
            MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | (target is Type ? BindingFlags.Static : BindingFlags.Instance))
                .FirstOrDefault(m => m.GetCustomAttributes(typeof(ExportAttribute), false).Cast<ExportAttribute>().Any(a => a.Selector == name));
            if (method == null && name == "alloc" && target is Type)
                return Activator.CreateInstance(type);
            if (method == null && name == "init")
                return target;
            // An unrecognized selector throws InvalidOperationException here, whereas Objective-C
            // raises an NSInvalidArgumentException.
            if (method == null)
                throw new InvalidOperationException(type.Name + " does not recognize the selector " + name);
            ParameterInfo[] parameters = method.GetParameters();
            object[] values = new object[parameters.Length];
            for (int i = 0; i < values.Length; i++)
            {
                Type p = parameters[i].ParameterType;
                values[i] = args[i] is IntPtr && typeof(NSObject).IsAssignableFrom(p) ? Lookup((IntPtr)args[i]) : p.IsEnum ? Enum.ToObject(p, args[i]) : args[i];
            }
            try
            {
                return method.Invoke(target is Type ? null : target, values);
            }
            catch (TargetInvocationException ex)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        internal static IntPtr SendForHandle(IntPtr receiver, IntPtr selector, params object[] args)
        {
            return HandleOf(Send(receiver, selector, args) as NSObject);
        }

        /// <summary>
        /// Only handles this stub issued resolve, and any other gives null, unlike Xamarin.Mac,
        /// which wraps a native object it has not seen before in a new managed instance.
        /// </summary>
        public static NSObject GetNSObject(IntPtr handle)
        {
            return Lookup(handle) as NSObject;
        }

        public static T GetNSObject<T>(IntPtr handle) where T : NSObject
        {
            return Lookup(handle) as T;
        }
    }

    public static class Messaging
    {
        public static readonly Assembly this_assembly = typeof(Messaging).Assembly;

        public static IntPtr IntPtr_objc_msgSend(IntPtr receiver, IntPtr selector) { return Runtime.SendForHandle(receiver, selector); }
        /// <summary>
        /// The Super variants send to the receiver itself, so the lookup starts at its own type,
        /// unlike objc_msgSendSuper, which takes an objc_super structure and starts at the
        /// superclass.
        /// </summary>
        public static IntPtr IntPtr_objc_msgSendSuper(IntPtr receiver, IntPtr selector) { return Runtime.SendForHandle(receiver, selector); }
        public static IntPtr IntPtr_objc_msgSend_int(IntPtr receiver, IntPtr selector, int arg1) { return Runtime.SendForHandle(receiver, selector, arg1); }
        public static bool bool_objc_msgSend_int(IntPtr receiver, IntPtr selector, int arg1) { return Runtime.Send(receiver, selector, arg1) as bool? ?? false; }
        public static IntPtr IntPtr_objc_msgSend_IntPtr(IntPtr receiver, IntPtr selector, IntPtr arg1) { return Runtime.SendForHandle(receiver, selector, arg1); }
        public static IntPtr IntPtr_objc_msgSendSuper_IntPtr(IntPtr receiver, IntPtr selector, IntPtr arg1) { return Runtime.SendForHandle(receiver, selector, arg1); }
        public static IntPtr IntPtr_objc_msgSend_IntPtr_IntPtr_IntPtr(IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2, IntPtr arg3) { return Runtime.SendForHandle(receiver, selector, arg1, arg2, arg3); }
        public static IntPtr IntPtr_objc_msgSendSuper_IntPtr_IntPtr_IntPtr(IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2, IntPtr arg3) { return Runtime.SendForHandle(receiver, selector, arg1, arg2, arg3); }
        public static void void_objc_msgSend_IntPtr(IntPtr receiver, IntPtr selector, IntPtr arg1) { Runtime.Send(receiver, selector, arg1); }
        public static void void_objc_msgSendSuper_IntPtr(IntPtr receiver, IntPtr selector, IntPtr arg1) { Runtime.Send(receiver, selector, arg1); }
        public static void void_objc_msgSend_IntPtr_int(IntPtr receiver, IntPtr selector, IntPtr arg1, int arg2) { Runtime.Send(receiver, selector, arg1, arg2); }
        public static void void_objc_msgSendSuper_IntPtr_int(IntPtr receiver, IntPtr selector, IntPtr arg1, int arg2) { Runtime.Send(receiver, selector, arg1, arg2); }
        public static void void_objc_msgSend_bool(IntPtr receiver, IntPtr selector, bool arg1) { Runtime.Send(receiver, selector, arg1); }
        public static void void_objc_msgSendSuper_bool(IntPtr receiver, IntPtr selector, bool arg1) { Runtime.Send(receiver, selector, arg1); }
    }
}
