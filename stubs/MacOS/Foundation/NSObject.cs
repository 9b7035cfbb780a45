// Stands for Xamarin.Mac's Foundation.NSObject and the binding attributes.
// Linux has no Objective-C runtime, so a binding object gets a handle only for a class that a stand-in framework
// provides (ObjCRuntime.Runtime); otherwise it stays nil (IntPtr.Zero). A string gets one when it is passed.
using System;
using ObjCRuntime;

namespace Foundation
{
    [AttributeUsage(AttributeTargets.Class)]
    public class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name, bool isWrapper)
        {
            Name = name;
            IsWrapper = isWrapper;
        }

        public string Name { get; }
        public bool IsWrapper { get; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class ExportAttribute : Attribute
    {
        public ExportAttribute(string selector)
        {
            Selector = selector;
        }

        public string Selector { get; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
    public class ModelAttribute : Attribute
    {
    }

    public sealed class NSObjectFlag
    {
        public static readonly NSObjectFlag Empty = null;
    }

    // Thrown by a protocol method whose base must not be called.
    public class You_Should_Not_Call_base_In_This_Method : Exception
    {
    }

    public class NSObject
    {
        public NSObject()
        {
        }

        // As Xamarin.Mac does, allocates the object of the binding's class (nil when no stand-in provides it).
        protected NSObject(NSObjectFlag x)
        {
            Handle = Messaging.IntPtr_objc_msgSend(ClassHandle, Selector.GetHandle("alloc"));
        }

        protected internal NSObject(IntPtr handle)
        {
            Handle = handle;
        }

        IntPtr handle;

        public IntPtr Handle
        {
            get { return handle == IntPtr.Zero && this is NSString ? (handle = Runtime.HandleOf(this)) : handle; }
            private set { handle = value; }
        }

        public IntPtr SuperHandle
        {
            get { return Handle; }
        }

        public virtual IntPtr ClassHandle
        {
            get { return IntPtr.Zero; }
        }

        protected bool IsDirectBinding { get; set; }

        // An init method that answers nil leaves the object unusable, so the constructor fails.
        protected void InitializeHandle(IntPtr handle, string initSelector)
        {
            if (handle == IntPtr.Zero)
                throw new Exception(string.Format("Could not create a native instance of {0}: '{1}' returned nil (no Objective-C runtime).", GetType().FullName, initSelector));
            Handle = handle;
        }

        // A message to a nil object does nothing.
        public virtual void PerformSelector(Selector selector, NSObject withObject, double afterDelay)
        {
        }
    }

    public class NSException : NSObject
    {
    }

    public class NSError : NSObject
    {
    }
}
