/*
 * Dual COM interface for an asynchronous task that combines IAsyncResult with the task events. It
 * reports state, success, cancellation, result and error details. Cancel requests a stop. WaitDone
 * blocks, optionally with a millisecond timeout, and returns a bool. GetCompletedEventArgs exposes
 * the completion data.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace Syromex.UpgradeWrap.Tasks
{
    /// <summary>
    /// 提供异步任务的接口定义。
    /// </summary>
    [GuidAttribute("4E3A6D91-641A-4356-8EAA-F8013060D8C7")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAsyncTask : IAsyncResult, IAsyncTaskEvents
    {

        AsyncTaskState State { get; }

        bool IsSuccessCompleted { get; }

        bool IsCancelled { get; }

        object Result { get; }

        int ErrorCode { get; }

        string ErrorText { get; }

        Exception Error { get; }

        void Cancel();


        bool WaitDone();

        bool WaitDone(int millisecondsTimeout);

        TaskCompletedStatus CompletedStatus { get; }

        AsyncTaskCompletedEventArgs GetCompletedEventArgs();

    }
}
