using System;
using System.ComponentModel.Design;
using ZALRELIN.Tasks;

namespace ZALRELIN.Device.Connection
{
    /// <summary>
    /// The connection state machine that every device's connection derives from.
    /// BeginConnect sets Connecting, takes the connect task from <see cref="GetBeginConnectTask"/>
    /// and raises BeginConnected; the task's steps come out as ConnectStepChanged; when the task
    /// ends (or the subclass calls <see cref="OnConnectCompleted"/>) the status is settled,
    /// EndConnected is raised, and Connected follows if the device came online. A subclass may
    /// set a Need* status before its task ends; WaitReady and RetryAuth then run the subclass's
    /// wait and connect again. Events may come on any thread.
    /// </summary>
    public abstract class DeviceConnection : IDeviceConnection, IDisposable, IServiceProvider, IServiceContainer, IDeviceConnectionEvents, IDeviceConnectionEventsPreventing, IDeviceConnectionRebootPreventing
    {
        private readonly object syncRoot = new object();
        private readonly DeviceBaseInfo deviceInfo;
        private readonly DeviceConnectionMode mode;
        private readonly ServiceContainer services = new ServiceContainer();
        private volatile DeviceConnectionStatus status = DeviceConnectionStatus.None;
        private AsyncTask connectTask;
        private bool connectPending;
        private bool onlineAnnounced;

        protected DeviceConnection(DeviceBaseInfo deviceInfo, DeviceConnectionMode mode)
        {
            this.deviceInfo = deviceInfo;
            this.mode = mode;
        }

        public event DeviceConnectingEventHandler BeginConnected;

        public event DeviceConnectingEventHandler EndConnected;

        public event ConnectionStepChangedEventHandler ConnectStepChanged;

        public event EventHandler Connected;

        public event EventHandler DisConnected;

        #region State

        public DeviceConnectionStatus Status
        {
            get { return status; }
            protected set { status = value; }
        }

        public bool IsOnline
        {
            get { return status == DeviceConnectionStatus.Online; }
        }

        public bool IsConnecting
        {
            get { return status == DeviceConnectionStatus.Connecting; }
        }

        public bool IsReady
        {
            get { return status == DeviceConnectionStatus.Online; }
        }

        public DeviceConnectionMode Mode
        {
            get { return mode; }
        }

        public DeviceBaseInfo DeviceInfo
        {
            get { return deviceInfo; }
        }

        public virtual double ReadTransferRate
        {
            get { return 10485760; }
        }

        public virtual double WriteTransferRate
        {
            get { return 10485760; }
        }

        #endregion

        #region Connect

        /// <summary>
        /// Starts a connect, or returns the one that is running. A device that is not available
        /// (see <see cref="ConnectPrepareCheck"/>) ends the connect at once as Failed.
        /// </summary>
        public IAsyncTask BeginConnect(DeviceConnectionToStatus toStatus, IntPtr wndOwner, ConnectionOptions options, SyncCompletedHandler completed, object userState)
        {
            AsyncTask task;
            lock (syncRoot)
            {
                if (connectTask != null && connectPending)
                {
                    return connectTask;
                }
                connectPending = true;
                if ((ConnectPrepareCheck() & DeviceConnectPrepareStatus.Available) == 0)
                {
                    status = DeviceConnectionStatus.Failed;
                    task = new DummyAsyncTask(false, userState);
                    if (completed != null)
                    {
                        task.Completed += completed;
                    }
                }
                else
                {
                    status = DeviceConnectionStatus.Connecting;
                    task = GetBeginConnectTask(toStatus, wndOwner, options, completed, userState);
                }
                connectTask = task;
            }
            RaiseConnecting(BeginConnected, new DeviceConnectingEventArgs(DeviceConnectionStatus.Connecting, task, false));
            task.StepChanged += ConnectTask_StepChanged;
            task.Completed += ConnectTask_Completed;
            return task;
        }

        /// <summary>
        /// Cancels a running connect; it then ends with Cancelled set.
        /// </summary>
        public void CancelConnect()
        {
            AsyncTask task = connectTask;
            if (task != null && !task.IsCompleted)
            {
                task.Cancel();
            }
        }

        /// <summary>
        /// What the device is ready for; a connect starts only when Available is set.
        /// </summary>
        public virtual DeviceConnectPrepareStatus ConnectPrepareCheck()
        {
            return DeviceConnectPrepareStatus.Available;
        }

        /// <summary>
        /// Makes and starts the task that connects the device. It may report its steps as task
        /// steps and set <see cref="Status"/> to a Need* status before it ends.
        /// </summary>
        public abstract AsyncTask GetBeginConnectTask(DeviceConnectionToStatus toStatus, IntPtr wndOwner, ConnectionOptions options, SyncCompletedHandler completed, object userState);

        private void ConnectTask_StepChanged(object sender, AsyncStepChangedEventArgs e)
        {
            if (e.Value is Enum)
            {
                OnConnectStepChanged((ConnectionStep)Convert.ToInt32(e.Value));
            }
        }

        private void ConnectTask_Completed(object sender, SyncCompletedEventArgs e)
        {
            OnConnectCompleted(e);
        }

        /// <summary>
        /// Settles the status after a connect and raises EndConnected (then Connected when the
        /// device came online). Only the first call for a connect counts.
        /// </summary>
        protected void OnConnectCompleted(SyncCompletedEventArgs e)
        {
            AsyncTask task;
            DeviceConnectionStatus reached;
            bool announce = false;
            lock (syncRoot)
            {
                if (!connectPending)
                {
                    return;
                }
                connectPending = false;
                task = connectTask;
                if (e.Cancelled)
                {
                    if (status != DeviceConnectionStatus.Online)
                    {
                        status = DeviceConnectionStatus.None;
                    }
                }
                else if (e.IsSuccessCompleted)
                {
                    if (status == DeviceConnectionStatus.Connecting)
                    {
                        status = DeviceConnectionStatus.Online;
                    }
                }
                else if (status == DeviceConnectionStatus.Connecting || status == DeviceConnectionStatus.Online)
                {
                    status = DeviceConnectionStatus.Failed;
                }
                if (status == DeviceConnectionStatus.Online && !onlineAnnounced)
                {
                    onlineAnnounced = true;
                    announce = true;
                }
                reached = status;
            }
            if (task != null)
            {
                task.StepChanged -= ConnectTask_StepChanged;
            }
            RaiseConnecting(EndConnected, new DeviceConnectingEventArgs(reached, task, e.Cancelled));
            if (announce)
            {
                RaiseEvent(Connected, EventArgs.Empty);
            }
        }

        protected void OnConnectStepChanged(ConnectionStep step)
        {
            ConnectionStepChangedEventHandler handler = ConnectStepChanged;
            if (handler != null)
            {
                handler(this, new ConnectionStepChangedEventArgs(step));
            }
        }

        /// <summary>
        /// Raises Connected for a device that came online by itself; the end of a connect then
        /// does not raise it again.
        /// </summary>
        protected void OnConnected(EventArgs e)
        {
            lock (syncRoot)
            {
                onlineAnnounced = true;
            }
            RaiseEvent(Connected, e);
        }

        protected void OnDisConnected(EventArgs e)
        {
            lock (syncRoot)
            {
                onlineAnnounced = false;
            }
            RaiseEvent(DisConnected, e);
        }

        private void RaiseConnecting(DeviceConnectingEventHandler handler, DeviceConnectingEventArgs e)
        {
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void RaiseEvent(EventHandler handler, EventArgs e)
        {
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion

        #region Wait, retry, disconnect, shutdown

        /// <summary>
        /// Waits, through the subclass, until the device reaches the expected state. On success
        /// the result is Ready and an offline device connects again.
        /// </summary>
        public IAsyncTask WaitReady(WaitReadyState expectState, IntPtr wndOwner, ConnectionOptions options, SyncCompletedHandler completed, object userState)
        {
            AsyncTaskWorkCallback work = delegate(AsyncTask task, object state)
            {
                if (!DoWaitReady(task, expectState, wndOwner, options))
                {
                    return false;
                }
                ReconnectIfNeeded(wndOwner, options);
                return true;
            };
            return StartTask(work, completed, userState);
        }

        /// <summary>
        /// Asks the device for its authorization again and connects when it is given.
        /// </summary>
        public IAsyncTask RetryAuth(SyncCompletedHandler completed, object userState)
        {
            AsyncTaskWorkCallback work = delegate(AsyncTask task, object state)
            {
                if (!DoRetryAuth(task))
                {
                    return false;
                }
                ReconnectIfNeeded(IntPtr.Zero, ConnectionOptions.None);
                return true;
            };
            return StartTask(work, completed, userState);
        }

        /// <summary>
        /// Closes the link; DisConnected follows.
        /// </summary>
        public IAsyncTask DisConnect(object userState)
        {
            CancelConnect();
            AsyncTaskWorkCallback work = delegate(AsyncTask task, object state)
            {
                bool done = DoDisConnect(task, userState);
                if (status != DeviceConnectionStatus.Offline)
                {
                    status = DeviceConnectionStatus.Offline;
                    OnDisConnected(EventArgs.Empty);
                }
                return done;
            };
            return StartTask(work, null, userState);
        }

        public IAsyncTask Shutdown(DeviceShutdownKind kind, SyncCompletedHandler completed, object userState)
        {
            AsyncTaskWorkCallback work = delegate(AsyncTask task, object state)
            {
                if (!DoShutdown(task, kind))
                {
                    return false;
                }
                status = DeviceConnectionStatus.Offline;
                OnDisConnected(EventArgs.Empty);
                return true;
            };
            return StartTask(work, completed, userState);
        }

        /// <summary>
        /// Waits until the device is in the expected state; true when it got there.
        /// </summary>
        protected virtual bool DoWaitReady(IAsyncTaskExecution task, WaitReadyState expectState, IntPtr wndOwner, ConnectionOptions options)
        {
            return IsOnline;
        }

        protected virtual bool DoRetryAuth(IAsyncTaskExecution task)
        {
            return DoWaitReady(task, WaitReadyState.PairedOrTrust | WaitReadyState.Ready, IntPtr.Zero, ConnectionOptions.None);
        }

        protected virtual bool DoDisConnect(IAsyncTaskExecution task, object userState)
        {
            return true;
        }

        /// <summary>
        /// Shuts the device down or restarts it; a connection that cannot do so returns false.
        /// </summary>
        protected virtual bool DoShutdown(IAsyncTaskExecution task, DeviceShutdownKind kind)
        {
            return false;
        }

        private void ReconnectIfNeeded(IntPtr wndOwner, ConnectionOptions options)
        {
            if (!IsOnline && !IsConnecting)
            {
                BeginConnect(DeviceConnectionToStatus.IsOnline, wndOwner, options, null, null).Wait(-1);
            }
        }

        private static IAsyncTask StartTask(AsyncTaskWorkCallback work, SyncCompletedHandler completed, object userState)
        {
            AsyncTask task = new AsyncTask(work, null, completed, userState);
            task.Start();
            return task;
        }

        #endregion

        #region Services

        public object GetService(Type serviceType)
        {
            return services.GetService(serviceType);
        }

        public void AddService(Type serviceType, object serviceInstance)
        {
            services.AddService(serviceType, serviceInstance);
        }

        public void AddService(Type serviceType, object serviceInstance, bool promote)
        {
            services.AddService(serviceType, serviceInstance, promote);
        }

        public void AddService(Type serviceType, ServiceCreatorCallback callback)
        {
            services.AddService(serviceType, callback);
        }

        public void AddService(Type serviceType, ServiceCreatorCallback callback, bool promote)
        {
            services.AddService(serviceType, callback, promote);
        }

        public void RemoveService(Type serviceType)
        {
            services.RemoveService(serviceType);
        }

        public void RemoveService(Type serviceType, bool promote)
        {
            services.RemoveService(serviceType, promote);
        }

        #endregion

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                CancelConnect();
                services.Dispose();
            }
        }
    }
}
