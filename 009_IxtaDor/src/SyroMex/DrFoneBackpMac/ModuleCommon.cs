/*
 * Declares numeric IDs for function modules and binds the native ModuleCommon class, whose class
 * methods launch or download a module, locate its app path, and return a language name and client
 * ID. Every static binding sends its cached selector to class_ptr, the class object, so no
 * instance is needed. Enum values are passed as plain ints. The native class has to be present in
 * the process; DrFoneConKit loads its connection framework before it calls these methods.
 */
namespace SyroMex.DrFoneBackpMac
{
	using System;
	using System.ComponentModel;

	using ObjCRuntime;
	using Foundation;


    /// <summary>
    /// Values start at 1000 and go up by one in declaration order, so
    /// kFunctionModuleID_BackupRestore is 1007 and kFunctionModuleID_Repair is 1012. Inserting or
    /// reordering members changes the numbers sent to native code.
    /// </summary>
    public enum FunctionModuleID
    {
        kFunctionModuleID_DroidScreen = 1000,
        kFunctionModuleID_NativityRecover,
        kFunctionModuleID_MultimediaTransfer,
        kFunctionModuleID_AppTransfer,
        kFunctionModuleID_StepPrivacy,
        kFunctionModuleID_DroidMessager,
        kFunctionModuleID_ErasementTool,
        kFunctionModuleID_BackupRestore,
        kFunctionModuleID_PhoneTransfer,
        kFunctionModuleID_FuncBranding,
        kFunctionModuleID_API,
        kFunctionModuleID_RecoverDetails,
        kFunctionModuleID_Repair,
    }

    [Register("ModuleCommon", true)]
    public class  ModuleCommon : NSObject
    {
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Export("init")]
        public ModuleCommon() : base(NSObjectFlag.Empty)
        {

            // The direct-or-super dispatch rule is the same as in the other bindings, though the
            // static methods below ignore it because they message the class directly.
            IsDirectBinding = GetType().Assembly == Messaging.this_assembly;
            if (IsDirectBinding){
                InitializeHandle(Messaging.IntPtr_objc_msgSend(this.Handle, Selector.GetHandle("init")), "init");
            } else {
                InitializeHandle(Messaging.IntPtr_objc_msgSendSuper(this.SuperHandle, Selector.GetHandle("init")), "init");
            }
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected ModuleCommon(NSObjectFlag t) : base(t)
        {
            // These two constructors wrap an existing or subclass-created native object and do not
            // send init.
            IsDirectBinding = GetType().Assembly == Messaging.this_assembly;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected internal ModuleCommon(IntPtr handle) : base(handle)
        {
            IsDirectBinding = GetType().Assembly == Messaging.this_assembly;
        }

        static readonly IntPtr class_ptr = Class.GetHandle ("ModuleCommon");

        public override IntPtr ClassHandle { get { return class_ptr; } }




        static readonly IntPtr selDownloadAppWithFunctionId_Handle = Selector.GetHandle ("downloadAppWithFunctionId:");

        [Export ("downloadAppWithFunctionId:")]
        
        public static bool downloadAppWithFunctionId (FunctionModuleID funId)
        {
            // The FunctionModuleID is narrowed to int and the native BOOL comes back as a managed
            // bool.
            return Messaging.bool_objc_msgSend_int (class_ptr, selDownloadAppWithFunctionId_Handle, (int) funId);
        }


        static readonly IntPtr selGetSystemLanNameHandle = Selector.GetHandle ("getSystemLanName");
            
        [Export ("getSystemLanName")]
        
        public static NSString getSystemLanName ()
        {
            // GetNSObject wraps the returned pointer, so a nil result from native code becomes
            // null.
            return Runtime.GetNSObject<NSString> (Messaging.IntPtr_objc_msgSend (class_ptr, selGetSystemLanNameHandle));
        }

        static readonly IntPtr selGetClientIDHandle = Selector.GetHandle("getClientID");

        [Export("getClientID")]
        public static NSString getClientID()
        {
            // This is the class-method binding. DrFoneConKit.getClientID reads preferences itself
            // and does not call it.
            return Runtime.GetNSObject<NSString>(Messaging.IntPtr_objc_msgSend(class_ptr, selGetClientIDHandle));
        }



        static readonly IntPtr selLaunchAppWithFunctionId_Handle = Selector.GetHandle ("launchAppWithFunctionId:");

        [Export ("launchAppWithFunctionId:")]
        
        public static bool launchAppWithFunctionId (FunctionModuleID funId)
        {
            // DrFoneConKit calls this first and falls back to downloadAppWithFunctionId when it
            // returns false.
            return Messaging.bool_objc_msgSend_int (class_ptr, selLaunchAppWithFunctionId_Handle, (int) funId);
        }

        static readonly IntPtr selModuleAppPathWithFunctionId_Handle = Selector.GetHandle("moduleAppPathWithFunctionId:");

        [Export("moduleAppPathWithFunctionId:")]

        public static NSString moduleAppPathWithFunctionId(FunctionModuleID funId)
        {
            // A nil path comes back as null, which launchOldBakWithPath treats as failure.
            return Runtime.GetNSObject<NSString>(Messaging.IntPtr_objc_msgSend_int(class_ptr, selModuleAppPathWithFunctionId_Handle, (int)funId));
        }

    }
}
