/*
 * Patches the IUnknown vtable of the COM-callable wrapper that the runtime builds for a managed
 * object, so that QueryInterface goes through a managed filter. HandleQueryInterface fetches the
 * interface pointer and reads its vtable pointer. The first time that vtable is seen, it builds a
 * Vtbl that saves the original three entries and writes a replacement whose QueryInterface is
 * CustomQueryInterface. Calls that need the original behaviour briefly write the saved vtable back
 * and restore the patched one in a finally block, all under the shared syncObject lock.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Syromex.UpgradeWrap.Helpers
{
    /// <summary>
    /// A COM interface pointer points at this layout: its first field is the vtable pointer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct IUnknownStruct
    {
        public IntPtr pvtbl;
    }

    // Declare the QueryInterface method for the structure.
    [StructLayout(LayoutKind.Sequential)]
    internal struct IUnknownVtbl
    {
        public delegate int ComQueryInterface(IntPtr This, [MarshalAsAttribute(UnmanagedType.LPStruct)] Guid riid, out IntPtr ppvObject);
        public delegate int ComMethod(IntPtr This);
        /// <summary>
        /// Field order must match the vtable slots QueryInterface, AddRef, Release, because the
        /// struct is copied to and from native memory by position.
        /// </summary>
        public ComQueryInterface QueryInterface;
        public ComMethod AddRef;
        public ComMethod Release;
    }

    internal static class InProcComObjectHelper
    {
        private static readonly object syncObject = new object();
        /// <summary>
        /// Keyed by vtable pointer: objects exposing the same interface share one vtable, so each
        /// vtable is patched once. The static entries also keep reachable the delegates whose
        /// function pointers were written into native memory.
        /// </summary>
        private static Dictionary<IntPtr, Vtbl> vtbls = new Dictionary<IntPtr, Vtbl>();
        public const int E_NOINTERFACE = -2147467262;
        public const int E_CANCELLED = -2147023673;
        public const int S_OK = 0;

        public static readonly Guid IID_IUnknown = new Guid("00000000-0000-0000-C000-000000000046");
        public static readonly Guid IID_IManagedObject = new Guid("C3FCC19E-A970-11d2-8B5A-00A0C9B7C9C4");
        public static readonly Guid IID_IProvideClassInfo = new Guid("B196B283-BAB4-101A-B69C-00AA00341D07");
        public static readonly Guid IID_IMarshal = new Guid("00000003-0000-0000-C000-000000000046");
        public static readonly Guid IID_IRpcOptions = new Guid("00000144-0000-0000-C000-000000000046");

        
        private class Vtbl
        {
            public IntPtr pvtbl;
            public IUnknownVtbl saveVtbl;
            public IUnknownVtbl newVtbl;

            public Vtbl(IntPtr pvtbl)
            {
                this.pvtbl = pvtbl;
                saveVtbl = (IUnknownVtbl)Marshal.PtrToStructure(pvtbl, typeof(IUnknownVtbl));
                newVtbl = new IUnknownVtbl();
                // AddRef and Release keep their original entries; only QueryInterface is replaced.
                newVtbl.AddRef = saveVtbl.AddRef;
                newVtbl.Release = saveVtbl.Release;
                newVtbl.QueryInterface = new IUnknownVtbl.ComQueryInterface(CustomQueryInterface);
                Marshal.StructureToPtr(newVtbl, pvtbl, false);
            }

            /// <summary>
            /// Order of checks: runtime-wrapped COM objects go straight to the original
            /// QueryInterface. Next, the four listed interfaces are refused with E_NOINTERFACE and
            /// a null pointer. IUnknown is answered with the same pointer. Everything else goes to
            /// the original entry.
            /// </summary>
            private int CustomQueryInterface(IntPtr This, Guid riid, out IntPtr ppvObject)
            {
                int hr;
                if (IsComObject(This, riid, out ppvObject, out hr))
                {
                    return hr;
                }
                else if (riid == IID_IManagedObject || riid == IID_IProvideClassInfo || riid == IID_IMarshal || riid == IID_IRpcOptions)
                {
                    ppvObject = IntPtr.Zero;
                    return E_NOINTERFACE;
                }
                else if (riid == IID_IUnknown)
                {
                    ppvObject = This;
                    return S_OK;
                }
                return DefaultQueryInterface(This, riid, out ppvObject);
            }

            public bool IsComObject(IntPtr This, Guid riid, out IntPtr ppvObject, out int hr)
            {
                lock (syncObject)
                {
                    try
                    {
                        // The original vtable goes back first, so any QueryInterface issued while
                        // wrapping the pointer reaches the original entry instead of re-entering
                        // this method; the lock is reentrant for the same thread.
                        Marshal.StructureToPtr(this.saveVtbl, pvtbl, false);
                        if (Marshal.IsComObject(Marshal.GetObjectForIUnknown(This)))
                        {
                            hr = this.saveVtbl.QueryInterface(This, riid, out ppvObject);
                            return true;
                        }
                    }
                    finally
                    {
                        // The patched vtable is written back in finally so an exception cannot
                        // leave the original entries installed.
                        Marshal.StructureToPtr(this.newVtbl, pvtbl, false);
                    }
                }
                hr = E_NOINTERFACE;
                ppvObject = IntPtr.Zero;
                return false;
            }

            int DefaultQueryInterface(IntPtr This, Guid riid, out IntPtr ppvObject)
            {
                lock (syncObject)
                {
                    try
                    {
                        // Other threads take the same lock before touching the vtable, so none of
                        // them sees the temporary original entries.
                        Marshal.StructureToPtr(this.saveVtbl, pvtbl, false);
                        return this.saveVtbl.QueryInterface(This, riid, out ppvObject);
                    }
                    finally
                    {
                        Marshal.StructureToPtr(this.newVtbl, pvtbl, false);
                    }
                }
            }
        }

        public static void HandleQueryInterface(object This, Type typeOfInterface)
        {
            // Objects whose interface type is itself a COM import are left alone, as are null
            // arguments.
            if (This != null && typeOfInterface != null && !typeOfInterface.IsCOMObject)
            {
                lock (syncObject)
                {
                    // GetComInterfaceForObject adds a reference, which is released once the vtable
                    // pointer has been read.
                    IntPtr pUnk = Marshal.GetComInterfaceForObject(This, typeOfInterface);
                    IUnknownStruct pavtbl = (IUnknownStruct)Marshal.PtrToStructure(pUnk, typeof(IUnknownStruct));
                    IntPtr pvtbl = pavtbl.pvtbl;
                    Vtbl vtbl;
                    if (!vtbls.TryGetValue(pvtbl, out vtbl))
                    {
                        vtbl = new Vtbl(pvtbl);
                        vtbls.Add(pvtbl, vtbl);
                    }

                    Marshal.Release(pUnk);
                }
            }
        }
    }
}
