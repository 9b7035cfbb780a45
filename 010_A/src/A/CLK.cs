using System;
using System.Threading;


namespace A
{
    using ZALRELIN.Device;

    /// -------------------------------------------------
    /// <summary>
    /// Represents an asynchronous operation whose wait handle
    /// is created on demand.
    /// </summary>
    /// -------------------------------------------------
    public class CLK : IAsyncResult, IDisposable
    {
        /// <summary>
        /// Created only on first request through DD; it stays null until then.
        /// </summary>
        internal ManualResetEvent _disposing;
        internal bool ready;
        private readonly bool completeby;
        protected object receiveAsyncState;
        internal object syncRoot = new object();

        /// <summary>
        /// Releases the wait handle used by this instance.
        /// </summary>
        public void Dispose()
        {
            // The handle is closed only on explicit disposal; the finalizer passes false and
            // leaves it alone.
            WD(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Virtual implementation for Dispose pattern
        /// </summary>
        protected virtual void WD(bool disposing)
        {
            if (disposing)
            {
                ManualResetEvent handle = _disposing;
                if (handle != null)
                {
                    // The field is replaced before closing, so a second Dispose skips the close.
                    _disposing = EOK.I;
                    handle.Close();
                }
            }
        }

        ~CLK()
        {
            WD(false);
        }

        /// <summary>
        /// <see cref="P:System.IAsyncResult.AsyncWaitHandle"/> 
        /// </summary>
        WaitHandle IAsyncResult.AsyncWaitHandle
        {
            get { return DD; }
        }

        /// <summary>
        /// Gets a <see cref="T:System.Threading.ManualResetEvent"/>
        /// that is set when asynchronous operation completes. 
        /// </summary>
        public EventWaitHandle DD
        {
            get
            {
                // Double-checked creation under syncRoot yields a single event even with
                // concurrent callers.
                if (_disposing == null)
                {
                    lock (syncRoot)
                    {
                        if (_disposing == null)
                        {
                            _disposing = new ManualResetEvent(false);
                            // A handle created after completion starts signalled, so waiters do
                            // not block.
                            if (ready)
                                _disposing.Set();
                        }
                    }
                }

                return _disposing;
            }
        }

        /// <summary>
        /// <see cref="P:System.IAsyncResult.CompletedSynchronously"/>
        /// </summary>
        public bool CompletedSynchronously
        {
            // Reports true only once the operation is complete.
            get { return ready && completeby; }
        }

        /// <summary>
        /// True if the operation was started synchronously
        /// </summary>
        public bool CD
        {
            get { return completeby; }
        }

        /// <summary>
        /// <see cref="P:System.IAsyncResult.IsCompleted"/>
        /// </summary>
        public bool IsCompleted
        {
            get { return ready; }
        }

        /// <summary>
        /// The state parameter passed by the asynchronous caller
        /// </summary>
        public object AsyncState
        {
            get { return receiveAsyncState; }
        }

        /// <summary>
        /// Returns the asynchronous state
        /// </summary>
        public object FB
        {
            get { return receiveAsyncState; }
        }

        /// <summary>
        /// Sync object
        /// </summary>
        public object PC
        {
            get { return syncRoot; }
        }
    }
}
