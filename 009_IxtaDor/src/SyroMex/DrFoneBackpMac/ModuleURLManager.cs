/*
 * Binds the native ModuleURLManager class. Instances forward buy-click events and string key
 * lookups to native code, and share is a class method that returns whatever object the class hands
 * back, typed only as NSObject. Instance methods use the same direct-or-super dispatch, keyed by
 * the IsDirectBinding value each constructor sets. DrFoneConKit creates a single instance with the
 * parameterless constructor after loading the connection framework.
 */
namespace SyroMex.DrFoneBackpMac
{
    using System;
    using System.ComponentModel;

    using ObjCRuntime;
    using Foundation;

    [Register("ModuleURLManager", true)]
    public class  ModuleURLManager : NSObject
    {
        [BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Export("init")]
        public ModuleURLManager() : base(NSObjectFlag.Empty)
        {
            // This is true unless the object is a subclass declared outside the binding assembly;
            // in that case init goes to the superclass.
            IsDirectBinding = GetType().Assembly == Messaging.this_assembly;
            if (IsDirectBinding) {
                InitializeHandle(Messaging.IntPtr_objc_msgSend(this.Handle, Selector.GetHandle("init")), "init");
            } else {
                InitializeHandle(Messaging.IntPtr_objc_msgSendSuper(this.SuperHandle, Selector.GetHandle("init")), "init");
            }
        }
        
        [BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected ModuleURLManager(NSObjectFlag t) : base(t)
        {
            // These constructors adopt an existing native object or leave creation to a subclass;
            // neither sends init.
            IsDirectBinding = GetType().Assembly == Messaging.this_assembly;
        }

        [BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected internal ModuleURLManager(IntPtr handle) : base(handle)
        {
            IsDirectBinding = GetType().Assembly == Messaging.this_assembly;
        }

        [BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        static readonly IntPtr class_ptr = Class.GetHandle ("ModuleURLManager");

        public override IntPtr ClassHandle { get { return class_ptr; } }





        /// <summary>
        /// The selector text, including its spelling, has to match the native method exactly, or
        /// the message will not reach it.
        /// </summary>
        static readonly IntPtr selBuyClickedFuctionID_BuyType_Handle = Selector.GetHandle ("buyClickedFuctionID:buyType:");

        [Export ("buyClickedFuctionID:buyType:")]
        [BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        public virtual void buyClickedFuctionID (NSString strFunctionID, BuyClickedType buyT)
        {
            if (strFunctionID == null){
                throw new ArgumentNullException ("strFunctionID");
            }

            if (IsDirectBinding) {
                // The string is sent by its Handle, and the BuyClickedType value is narrowed to
                // int.
                Messaging.void_objc_msgSend_IntPtr_int (this.Handle, selBuyClickedFuctionID_BuyType_Handle, strFunctionID.Handle, (int) buyT);
            } else {
                Messaging.void_objc_msgSendSuper_IntPtr_int (this.SuperHandle, selBuyClickedFuctionID_BuyType_Handle, strFunctionID.Handle, (int) buyT);
            }
        }

        static readonly IntPtr selObjectForKey_Handle = Selector.GetHandle ("objectForKey:");

        [Export ("objectForKey:")]
        [BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        public virtual NSString objectForKey (NSString keyStr)
        {
            // A null key is rejected before dispatch because its Handle is passed to native code.
            if (keyStr == null){
                throw new ArgumentNullException ("keyStr");
            }

            if (this.IsDirectBinding){
                // A nil native result becomes null, which ObjectForKey in DrFoneConKit then
                // returns to its caller.
                return Runtime.GetNSObject<NSString>(Messaging.IntPtr_objc_msgSend_IntPtr(this.Handle, selObjectForKey_Handle, keyStr.Handle));
            } else {
                return Runtime.GetNSObject<NSString>(Messaging.IntPtr_objc_msgSendSuper_IntPtr(this.SuperHandle, selObjectForKey_Handle, keyStr.Handle));
            }
        }

        static readonly IntPtr selShareHandle = Selector.GetHandle ("share");

        [Export ("share")]
        [BindingImpl(BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
        public static NSObject share ()
        {
            // Runtime.GetNSObject returns the managed wrapper for the pointer, or null for nil.
            return Runtime.GetNSObject (Messaging.IntPtr_objc_msgSend (class_ptr, selShareHandle));
        }

    }
}
