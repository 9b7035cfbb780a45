/*
 * Invokes each handler of a multicast delegate in turn and drops from the chain any handler whose
 * call fails with a COM, cast or invocation exception, so that handler is not called on later
 * raises. The general overloads use DynamicInvoke, while the EventHandler overloads call the
 * handler directly. Each kind comes in two forms: one returns the pruned chain and the other
 * writes it back through a ref. Exceptions of any other type escape the method and skip the rest
 * of the list.
 */
using System;

namespace Syromex.UpgradeWrap.Helpers
{
    internal static class DelegateHelper
    {
        static Guid IID_IUnknown = new Guid("00000000-0000-0000-C000-000000000046");
        static Guid IID_IConnectionPoint = new Guid("50BBBF5E-DC59-4814-9C4E-A90C1AA8DDB9");

        public static Delegate Call(Delegate This, params object[] args)
        {
            if (This != null)
            {
                // GetInvocationList returns a snapshot, so removing handlers inside the loop does
                // not disturb the iteration.
                foreach (Delegate d in This.GetInvocationList())
                {
                    try
                    {
                        // DynamicInvoke wraps any exception the handler throws in
                        // TargetInvocationException, so here every failing handler is removed;
                        // only the wrapper's message is written to the console.
                        d.DynamicInvoke(args);
                    }
                    catch (System.Runtime.InteropServices.COMException)
                    {
                        This = Delegate.Remove(This, d);
                    }
                    catch (System.InvalidCastException)
                    {
                        This = Delegate.Remove(This, d);
                    }
                    catch (System.Reflection.TargetInvocationException ex)
                    {
                        Console.WriteLine(ex.Message);
                        This = Delegate.Remove(This, d);
                    }
                }
            }
            // Callers must store the returned delegate; it is null when every handler was removed.
            return This;
        }

        public static void Call(ref Delegate This, params object[] args)
        {
            if (This != null)
            {
                foreach (Delegate d in This.GetInvocationList())
                {
                    try
                    {
                        d.DynamicInvoke(args);
                    }
                    catch (System.Runtime.InteropServices.COMException)
                    {
                        // Removal writes straight to the caller's variable, so handlers already
                        // removed stay removed even if a later exception escapes.
                        This = Delegate.Remove(This, d);
                    }
                    catch (System.InvalidCastException)
                    {
                        This = Delegate.Remove(This, d);
                    }
                    catch (System.Reflection.TargetInvocationException)
                    {
                        This = Delegate.Remove(This, d);
                    }
                }
            }
        }

        public static EventHandler Call(EventHandler This, object sender, EventArgs e)
        {
            if (This != null)
            {
                // Handlers are called directly here, so an ordinary exception from one is neither
                // wrapped nor caught: it leaves the method and the later handlers are not called.
                foreach (Delegate d in This.GetInvocationList())
                {
                    try
                    {
                        ((EventHandler)d)(sender, e);
                    }
                    catch (System.Runtime.InteropServices.COMException)
                    {
                        This -= (EventHandler)d;
                    }
                    catch (System.InvalidCastException)
                    {
                        This -= (EventHandler)d;
                    }
                    catch (System.Reflection.TargetInvocationException)
                    {
                        This -= (EventHandler)d;
                    }
                }
            }
            return This;
        }

        /// <summary>
        /// Same pruning as the overload above, but the reduced chain is written back to the
        /// caller's variable as each handler is removed.
        /// </summary>
        public static void Call(ref EventHandler This, object sender, EventArgs e)
        {
            if (This != null)
            {
                foreach (Delegate d in This.GetInvocationList())
                {
                    try
                    {
                        ((EventHandler)d)(sender, e);
                    }
                    catch (System.Runtime.InteropServices.COMException)
                    {
                        This = (EventHandler)Delegate.Remove(This, d);
                    }
                    catch (System.InvalidCastException)
                    {
                        This = (EventHandler)Delegate.Remove(This, d);
                    }
                    catch (System.Reflection.TargetInvocationException)
                    {
                        This = (EventHandler)Delegate.Remove(This, d);
                    }
                }
            }
        }
    }
}
