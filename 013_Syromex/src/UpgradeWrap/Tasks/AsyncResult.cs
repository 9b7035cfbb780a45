/*
 * Holds the completion state of one asynchronous operation behind IAsyncResult: a completion flag,
 * a synchronous flag, a caller-supplied state object and a ManualResetEvent that is created only
 * when someone asks for it. The event is built under the lock taken from invokeSyncObject, and it
 * starts out signalled if the operation had already completed by then, so a late waiter returns at
 * once. Explicit Dispose closes the event, while the finalizer leaves it alone.
 */
using System;
using System.Threading;

namespace Syromex.UpgradeWrap.Tasks
{
    public class AsyncResult : MarshalByRefObject, IAsyncResult, IDisposable
    {
        /// <summary>
        /// Lock for creating the wait handle, also handed out through SyncRoot.
        /// </summary>
        internal object invokeSyncObject = new object();
        /// <summary>
        /// Stays null until AsyncWaitHandle is first read, and becomes null again after Dispose.
        /// </summary>
        internal ManualResetEvent resetEvent;
        internal bool isCompleted;
        protected bool synchronous;
        protected object userState;

        public AsyncResult() { }

        ~AsyncResult()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The event is closed only when disposing is true, because on the finalizer path it may
        /// already have been finalized on its own.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The field is copied to a local and cleared before Close, so a later
                // AsyncWaitHandle read builds a new event instead of returning the closed one.
                ManualResetEvent wh = resetEvent;
                if (wh != null)
                {
                    resetEvent = null;
					wh.Close();
                }
            }
        }

        WaitHandle IAsyncResult.AsyncWaitHandle
        {
            get { return AsyncWaitHandle; }
        }

        public EventWaitHandle AsyncWaitHandle
        {
            get
            {
                // This is double-checked creation. The unlocked test skips the lock once the event
                // exists, and the test inside the lock stops two threads from each creating an
                // event.
                if (resetEvent == null)
                {
                    object lockObject = invokeSyncObject;
                    Monitor.Enter(lockObject);
                    try
                    {
                        if (resetEvent == null)
                        {
                            resetEvent = new ManualResetEvent(false);
                            // An operation that finished before anyone asked for the handle gets a
                            // signalled event, so waiting on it does not block.
                            if (isCompleted)
                            {
                                resetEvent.Set();
                            }
                        }
                    }
                    finally
                    {
                        Monitor.Exit(lockObject);
                    }
                }

                return resetEvent;
            }
        }

        public bool CompletedSynchronously
        {
            // This is true only when the operation has finished and is also flagged as
            // synchronous.
            get { return isCompleted && synchronous; }
        }

        public bool Synchronous
        {
            get { return synchronous; }
        }

        public bool IsCompleted
        {
            get { return isCompleted; }
        }

        public object AsyncState
        {
            get { return userState; }
        }

        public object UserState
        {
            get { return userState; }
        }

        public object SyncRoot
        {
            get { return invokeSyncObject; }
        }
    }
}
