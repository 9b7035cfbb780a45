/*
 * Binds two Objective-C classes from a native crash-reporting framework so managed code can create
 * a reporter, configure it and receive its callbacks. BugSplat wraps the native class of that
 * name: each member sends one cached selector, either with objc_msgSend on Handle when
 * IsDirectBinding is true, or with objc_msgSendSuper on SuperHandle when a subclass from another
 * assembly is in use. BugSplatDelegate is the callback object; a managed subclass overrides
 * bugSplat to react when the native side reports a system exception, and is attached through the
 * Delegate setter. class_ptr and the selector handles resolve native names the first time the type
 * is used, so the framework has to be loaded before that.
 */
namespace SyroMex.DrFoneBackpMac
{
    using System;
    using System.ComponentModel;
    using Foundation;
    using ObjCRuntime;

    /// <summary>
    /// Because isWrapper is false, the runtime registers an Objective-C class for this managed
    /// type, so native calls to the exported selectors reach managed overrides.
    /// </summary>
    [Register("BugSplatDelegate", false)]
    [Model]
    public class BugSplatDelegate : NSObject
    {
        [BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Export("init")]
        public BugSplatDelegate() : base(NSObjectFlag.Empty)
        {
            // The native class behind this type is registered from managed code, so every message
            // it sends to itself goes through the superclass. Its init is therefore sent with
            // objc_msgSendSuper.
            IsDirectBinding = false;
            InitializeHandle(Messaging.IntPtr_objc_msgSendSuper(this.SuperHandle, Selector.GetHandle("init")), "init");
        }

        [BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected BugSplatDelegate(NSObjectFlag t) : base(t)
        {
            // The flag constructor only sets up the managed side; the caller is responsible for
            // producing the native object.
            IsDirectBinding = false;
        }

        [BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected internal BugSplatDelegate(IntPtr handle) : base(handle)
        {
            // Wraps an existing native pointer without sending init, as happens when the runtime
            // surfaces a native delegate object to managed code.
            IsDirectBinding = false;
        }

        [Export("bugSplat:willHandleSystemException:")]
        [BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        public virtual void bugSplat(BugSplat bugSplat, NSException exception)
        {
            // The base body always throws, so overrides must not call base. The native reporter
            // sends this selector when it intercepts an exception.
            throw new You_Should_Not_Call_base_In_This_Method();
        }
    }

    /// <summary>
    /// isWrapper true: the class named BugSplat already exists in the loaded framework, and this
    /// type only forwards to it.
    /// </summary>
    [Register("BugSplat", true)]
    public class BugSplat : NSObject
    {
        const string selAddAdditionalFile_ = "addAdditionalFile:";
        const string selInitWithDatabase_AppName_Version_ = "initWithDatabase:appName:version:";
        const string selSetDelegate_ = "setDelegate:";
        const string selSetQuietMode_ = "setQuietMode:";
        const string selSetSuppressReply_ = "setSuppressReply:";

        /// <summary>
        /// Class.GetHandle looks up the native class by name. Each selector handle below pairs with
        /// the string constant above it, so a typo in either silently targets a different method.
        /// </summary>
        static readonly IntPtr class_ptr = Class.GetHandle("BugSplat");
        static readonly IntPtr selAddAdditionalFile_Handle = Selector.GetHandle(selAddAdditionalFile_);
        static readonly IntPtr selInitWithDatabase_AppName_Version_Handle = Selector.GetHandle(selInitWithDatabase_AppName_Version_);
        static readonly IntPtr selSetDelegate_Handle = Selector.GetHandle(selSetDelegate_);
        static readonly IntPtr selSetQuietMode_Handle = Selector.GetHandle(selSetQuietMode_);
        static readonly IntPtr selSetSuppressReply_Handle = Selector.GetHandle(selSetSuppressReply_);

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Export("init")]
        public BugSplat() : base(NSObjectFlag.Empty)
        {
            // This is true when the runtime type lives in the same assembly as Messaging, i.e. it
            // is not a subclass from elsewhere. In that case messages go straight to Handle;
            // otherwise they go through SuperHandle so they are not routed back into managed
            // overrides.
            IsDirectBinding = GetType().Assembly == Messaging.this_assembly;
            if (IsDirectBinding) {
                InitializeHandle(Messaging.IntPtr_objc_msgSend(this.Handle, Selector.GetHandle("init")), "init");
            } else {
                InitializeHandle(Messaging.IntPtr_objc_msgSendSuper(this.SuperHandle, Selector.GetHandle("init")), "init");
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected BugSplat(NSObjectFlag t) : base(t)
        {
            // Neither of these two protected constructors sends init. They exist for subclasses
            // and for the runtime when it wraps a pointer it already holds.
            IsDirectBinding = GetType().Assembly == Messaging.this_assembly;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected internal BugSplat(IntPtr handle) : base(handle)
        {
            IsDirectBinding = GetType().Assembly == Messaging.this_assembly;
        }

        [Export("initWithDatabase:appName:version:")]
        public BugSplat(NSString database, NSString appName, NSString version) : base(NSObjectFlag.Empty)
        {
            // All three arguments are checked before any native call, because each one's Handle is
            // read when the init message is sent.
            if (database == null) {
                throw new ArgumentNullException("database");
            }
            if (appName == null) {
                throw new ArgumentNullException("appName");
            }
            if (version == null) {
                throw new ArgumentNullException("version");
            }

            IsDirectBinding = GetType().Assembly == Messaging.this_assembly;
            if (IsDirectBinding) {
                // The initializer returns the native instance pointer, and InitializeHandle adopts
                // it as this object's handle.
                InitializeHandle(Messaging.IntPtr_objc_msgSend_IntPtr_IntPtr_IntPtr(this.Handle, selInitWithDatabase_AppName_Version_Handle, database.Handle, appName.Handle, version.Handle), selInitWithDatabase_AppName_Version_);
            } else {
                InitializeHandle(Messaging.IntPtr_objc_msgSendSuper_IntPtr_IntPtr_IntPtr(this.SuperHandle, selInitWithDatabase_AppName_Version_Handle, database.Handle, appName.Handle, version.Handle), selInitWithDatabase_AppName_Version_);
            }
        }

        [Export("addAdditionalFile:")]
        public virtual void addAdditionalFile(NSString filename)
        {
            // The null check runs before dispatch because filename.Handle is passed straight to
            // native code.
            if (filename == null) {
                throw new ArgumentNullException("filename");
            }

            if (IsDirectBinding) {
                Messaging.void_objc_msgSend_IntPtr(this.Handle, selAddAdditionalFile_Handle, filename.Handle);
            } else {
                Messaging.void_objc_msgSendSuper_IntPtr(this.SuperHandle, selAddAdditionalFile_Handle, filename.Handle);
            }
        }

        [Export("setQuietMode:")]
        public virtual void setQuietMode(bool quiet)
        {
            // A bool needs no null check; it is sent as the native BOOL argument.
            if (IsDirectBinding) {
                Messaging.void_objc_msgSend_bool(this.Handle, selSetQuietMode_Handle, quiet);
            } else {
                Messaging.void_objc_msgSendSuper_bool(this.SuperHandle, selSetQuietMode_Handle, quiet);
            }
        }

        [Export("setSuppressReply:")]
        public virtual void setSuppressReply(bool noReply)
        {
            if (IsDirectBinding) {
                Messaging.void_objc_msgSend_bool(this.Handle, selSetSuppressReply_Handle, noReply);
            } else {
                Messaging.void_objc_msgSendSuper_bool(this.SuperHandle, selSetSuppressReply_Handle, noReply);
            }
        }

        /// <summary>
        /// Reports the cached native class so the runtime maps instances of this type to the
        /// framework's BugSplat class.
        /// </summary>
        public override IntPtr ClassHandle { get { return class_ptr; } }

        /// <summary>
        /// Write-only: there is no getter. A null value is rejected, and the delegate's Handle is
        /// handed to the native setDelegate:.
        /// </summary>
        public virtual BugSplatDelegate Delegate
        {
            [Export("setDelegate:")]
            set
            {
                if (value == null) {
                    throw new ArgumentNullException("value");
                }

                if (IsDirectBinding) {
                    Messaging.void_objc_msgSend_IntPtr(this.Handle, selSetDelegate_Handle, value.Handle);
                } else {
                    Messaging.void_objc_msgSendSuper_IntPtr(this.SuperHandle, selSetDelegate_Handle, value.Handle);
                }
            }
        }
    }
}
