/*
 * Wraps an async task around a device's photo manager so that work can be batched into one device
 * transaction. BeginTransaction opens the transaction once. CommitTransaction starts the commit
 * and blocks until CommitFinished signals commitEvent, which also clears the transaction state.
 * Subscribers to CameraStepChanged receive the commit's step events, and setting StatusText raises
 * StatusTextChangedEvent.
 */
using System.Threading;
using IxtaDor.DeviceRes.MediaCommon;
using ZALRELIN.Device;

namespace IxtaDor.DeviceRes.Photo
{
    public class AsyncTaskEx : AsyncTask
    {
        protected IMobileDevice device;
        protected string statusText;
        protected int transIndex;
        protected IMobileTransaction transaction;
        protected IAsyncTask transactionTask;
        /// <summary>
        /// Batch size defaults to 50; the constructor replaces it with the transaction's BatchCount
        /// unless that is -1.
        /// </summary>
        protected int batchCount = 50;
        protected bool inTransaction;
        /// <summary>
        /// Auto-reset, so each Set releases exactly one pending WaitOne in CommitTransaction and
        /// then resets.
        /// </summary>
        protected AutoResetEvent commitEvent = new AutoResetEvent(false);
        protected int failedCount;

        public event IAsyncTaskStepEventHandler CameraStepChanged;

        public delegate void PhotoUploadEventHandler(IPhoto photo, IFavoriteItem favoriteItem);

        public event WUL.Ctrls.StatusChangedEventHandler StatusTextChangedEvent;

        public AsyncTaskEx(IMobileDevice device)
        {
            this.device = device;
            // Stays null when the photo manager does not implement IMobileTransaction; the
            // transaction methods then do nothing.
            transaction = device.PhotoManager as IMobileTransaction;
            if (transaction != null && transaction.BatchCount != -1)
            {
                this.batchCount = transaction.BatchCount;
            }
        }

        public bool Suspending { get; set; }

        public override void Cancel()
        {
            base.Cancel();
            // failedCount is reset only when a commit task was still running at cancel time.
            if (transactionTask != null && !transactionTask.IsCompleted)
            {
                transactionTask.Cancel();
                failedCount = 0;
            }
        }

        protected void BeginTransaction()
        {
            // Repeated calls while a transaction is open are ignored, so nested callers share one
            // transaction.
            if (transaction == null || inTransaction)
                return;
            transaction.BeginTransaction();
            inTransaction = true;
        }

        protected void CommitTransaction()
        {
            if (transaction == null || !inTransaction)
                return;
            transactionTask = transaction.Commit(CommitFinished, null);
            if (CameraStepChanged != null)
            {
                transactionTask.StepChanged += CameraStepChanged;
            }
            // Blocks the calling thread until CommitFinished sets the event.
            commitEvent.WaitOne();
        }

        protected void CommitFinished(object sender, SyncCompletedEventArgs e)
        {
            inTransaction = false;
            transactionTask = null;
            commitEvent.Set();
        }

        public string StatusText
        {
            get
            {
                return statusText;
            }
            set
            {
                statusText = value;
                // The handler is copied to a local first so that an unsubscribe between the null
                // check and the call cannot cause a null invocation.
                WUL.Ctrls.StatusChangedEventHandler hander = StatusTextChangedEvent;
                if (hander != null)
                {
                    hander(value);
                }
            }
        }
    }
}
