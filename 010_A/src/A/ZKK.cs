/*
 * Declares a delegate taking an RLK plus eight contravariant arguments and returning Boolean, and
 * two classes that each hold one shared static value.
 */
namespace A
{
    using System;
    using System.Threading;
    public delegate Boolean ContinueFunction<in T1, in T2, in T3, in T4, in T5, in T6, in T7, in T8>(RLK task, T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, T6 arg6, T7 arg7, T8 arg8);

    internal sealed class SharedObjectHolder
    {
        /// <summary>
        /// Static, so all code sees one value; nothing here synchronizes access.
        /// </summary>
        internal static Object Value;
    }

    internal sealed class SharedWaitHandleHolder
    {
        internal static WaitHandle Value;
    }
}
