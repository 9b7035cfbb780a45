/*
 * Provides an abstract base for a unit of work that reports progress and steps, can be canceled,
 * and completes, notifying listeners and releasing waiters. Derived or outside code reports
 * through ReportProgress and OnStepChanged, then ends the task through Complete or Stop. Stop
 * snapshots the current state with CreateResult and passes it to Finish, which sets r under the
 * base.I lock, raises the completion events only if IsCompleted was false, and signals the wait
 * handle q. Cancel marks the task as canceling, signals waiters and may queue Stop on the thread
 * pool. The same lock guards r, q and the completed-listener dictionary.
 */
using System;
using System.Threading;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace A
{
    using ZALRELIN.Device;

    [ComSourceInterfaces(typeof(ZALRELIN.Device.IAsyncTaskHandlers))]
    public abstract class AsyncTask : CLK, MMK, IAsyncResult, IAsyncTaskEvents, NMK, IDisposable
    {
        private string name;
        private object tag;
        private object result;
        private bool isCanceling;
        /// <summary>
        /// Starts as RMK.Z, the value Succeeded treats as success, so a task that finishes without
        /// ever setting a state reports Succeeded as true.
        /// </summary>
        internal RMK state = RMK.Z;
        /// <summary>
        /// Last percentage stored by OnAsyncProgressChanged; Progress returns it and it is replayed
        /// to late subscribers.
        /// </summary>
        internal int progress;
        internal int errorCode;
        internal string message;
        internal Exception error;
        internal NNK asyncCompleted;
        private ProgressChangedEventHandler progressChanged;
        private LNK asyncProgressChanged;
        private QNK stepChanged;
        private BKK completed;
        private QMK syncMode;
        /// <summary>
        /// Last step delivered to StepChanged handlers; OnStepChanged compares by reference against
        /// it to skip repeats, and Reset and disposal clear it to XOK.I.
        /// </summary>
        private RNK lastStep;
        private EventHandler canceling;
        private EventHandler waiting;
        private EventHandler stateChanged;
        /// <summary>
        /// Maps each handler to the userState given to AddCompletedHandler; because it is keyed by
        /// delegate, adding the same handler twice keeps the first userState.
        /// </summary>
        private Dictionary<BKK, object> completedListeners = new Dictionary<BKK, object>();
        public AsyncTask()
        {
        }
        public AsyncTask(BKK completedHandler, object asyncState)
            : this(string.Empty, completedHandler, asyncState)
        {
        }
        /// <summary>
        /// asyncState goes to t, which ReportProgress(int) later uses as its default user state;
        /// completedHandler becomes the initial Completed delegate.
        /// </summary>
        public AsyncTask(string taskName, BKK completedHandler, object asyncState)
        {
            this.name = taskName;
            completed = completedHandler;
            t = asyncState;
        }
        /// <summary>
        /// Clears lastStep, and when disposing while r is not set, cancels first so waiters are
        /// released before base disposal runs.
        /// </summary>
        protected override void Z(bool disposing)
        {
            lastStep = XOK.I;
            if (disposing)
            {
                if (!r)
                {
                    Cancel();
                }
            }
            base.Z(disposing);
        }
        /// <summary>
        /// Returns every per-run field to its initial value under the lock and sets q back to
        /// nonsignaled so later Wait calls block again; handlers and completedListeners are kept.
        /// </summary>
        protected virtual void Reset()
        {
            lock (base.I)
            {
                lastStep = XOK.I;
                r = false;
                isCanceling = false;
                state = RMK.Z;
                progress = 0;
                errorCode = 0;
                message = APK.I;
                error = BPK.I;
                ManualResetEvent waitHandle = q;
                if (waitHandle != null)
                {
                    waitHandle.Reset();
                }
            }
        }
        /// <summary>
        /// Cancels the task unless it is already completed or canceling.</summary>
        public virtual void Cancel()
        {
            // The order matters: isCanceling is set before OnCanceling, so a handler that calls
            // Cancel again returns at once. The wait handle is signaled next so blocked Wait calls
            // return. Only when syncMode is default or QMK.Z is Stop queued on the thread pool,
            // producing a result in state RMK.CB; otherwise completion is left to a later Complete
            // or Stop call.
            if (IsCompleted)
                return;
            // no need
            if (isCanceling)
                return;
            // already canceling
            isCanceling = true;
            // raise event only when this is the first canceling
            state = RMK.CB;
            // change the state
            OnCanceling(EventArgs.Empty);
            // raise event
            SignalWaitHandle();
            // signal canceling handle
            if (syncMode == default(QMK) || syncMode == QMK.Z)
                ThreadPool.QueueUserWorkItem(CompleteCallback);
        }
        /// <summary>
        /// Thread-pool adapter; the callback state is ignored and Stop builds the result from the
        /// current state.
        /// </summary>
        private void CompleteCallback(object callbackState)
        {
            Stop();
        }
        /// <summary>
        /// Waits until the task is completed or canceled, at most for the given time.</summary>
        public void WaitPolling(int timeout)
        {
            // Timeouts up to 500 ms, including -1 for no limit, wait once. Longer ones poll in 200
            // ms slices until the task is canceling, completed or out of time; for example, 1000
            // ms takes up to about five slices. Waiting handlers are not raised here because
            // WaitCore is called directly.
            if (timeout <= 500)
            {
                WaitCore(timeout);
                return;
            }
            // wait only for the specified time span
            int start = Environment.TickCount;
            while (!IsCanceling && !IsCompleted && (Environment.TickCount - start < timeout))
            {
                WaitCore(200);
            }
        }
        /// <summary>
        /// Waits forever until the task is completed.</summary>
        public bool Wait()
        {
            // -1 makes WaitOne block without a time limit.
            return Wait(-1);
        }
        /// <summary>
        /// Waits until the task is completed or times out.
        /// </summary>
        /// <returns>A boolean value that indicates whether the task has completed successfully or not.</returns>
        public virtual bool Wait(int timeout)
        {
            // Waiting handlers run before blocking. The return value is CompletedSuccessfully, so
            // it is false both on timeout and on completion with failure or cancel.
            OnWaiting(EventArgs.Empty);
            return WaitCore(timeout);
        }
        /// <summary>
        /// Waits to finish.</summary>
        public PNK WaitForResult(int timeout)
        {
            // A task that is not completed after the wait gets an ONK in state RMK.BB, the same
            // state GetResult(true) uses for a timeout.
            bool waited = Wait(timeout);
            if (IsCompleted)
                return GetResult();
            return new ONK(this, ((IAsyncResult)this).AsyncState, Result, RMK.BB, ErrorCode, Message, Error);
        }
        private bool WaitCore(int timeout)
        {
            // IsCompleted and IsCanceling are checked under the same lock Finish and
            // SignalWaitHandle use. Only a task that is neither gets AsyncWaitHandle; otherwise
            // the ZOK.I handle stays, and no wait happens if it is null.
            WaitHandle waitHandle = ZOK.I;
            lock (base.I)
            {
                if (!IsCompleted && !IsCanceling)
                    waitHandle = ((IAsyncResult)this).AsyncWaitHandle;
            }
            // The wait runs outside the lock, so the completing thread can take it to set r and
            // signal q.
            if (waitHandle != null)
                waitHandle.WaitOne(timeout, false);
            return CompletedSuccessfully;
        }
        protected virtual void OnCanceling(EventArgs e)
        {
            EventHandler handler = canceling;
            if (handler != null)
                handler(this, e);
        }
        protected virtual void OnStateChanged(EventArgs e)
        {
            EventHandler handler = stateChanged;
            if (handler != null)
                handler(this, e);
        }
        public void ReportProgress(ProgressChangedEventArgs e)
        {
            OnProgressChanged(e);
        }
        public void ReportProgress(int percentage)
        {
            ReportProgress(percentage, t);
        }
        public void ReportProgress(int percentage, object userState)
        {
            // Caps values above 100, but negative values pass through unchanged.
            percentage = Math.Min(percentage, 100);
            TaskProgressChangedEventArgs args = new TaskProgressChangedEventArgs(percentage, userState);
            OnProgressChanged(args);
            if (args.I)
            {
                Cancel();
            }
        }
        protected virtual void OnAsyncProgressChanged(MNK e)
        {
            // Stored before the handlers run, so Progress and replays to new subscribers show this
            // value.
            progress = e.DB;
            LNK handler = asyncProgressChanged;
            if (handler != null) handler(this, e);
        }
        protected virtual void OnProgressChanged(ProgressChangedEventArgs e)
        {
            // Plain ProgressChangedEventArgs are wrapped so the async path always receives an MNK,
            // while ProgressChanged handlers still get the original e.
            MNK args = (e as MNK);
            if (args == null)
                args = new TaskProgressChangedEventArgs(e.ProgressPercentage, e.UserState);
            OnAsyncProgressChanged(args);
            ProgressChangedEventHandler handler = progressChanged;
            if (handler != null) handler(this, e);
        }
        protected virtual void OnAsyncCompleted(PNK e)
        {
            // AsyncCompleted handlers run first, then the registered listeners. An exception from
            // either is caught and logged through OUK.Z, and one thrown by an AsyncCompleted
            // handler means RaiseCompletedHandlers is not reached.
            try
            {
                NNK handler = asyncCompleted;
                if (handler != null)
                {
                    handler(this, e);
                }
                RaiseCompletedHandlers();
            }
            catch (Exception ex)
            {
                OUK.Z(YNK.I(122), ex);
            }
        }

        protected virtual void OnCompleted(CKK e)
        {
            // Completed handlers run last, after both the async handlers and the registered
            // listeners, and outside the try in OnAsyncCompleted.
            OnAsyncCompleted(e);
            BKK handler = completed;
            if (handler != null) handler(this, e);
        }
        protected virtual void OnWaiting(EventArgs e)
        {
            EventHandler handler = waiting;
            if (handler != null)
                handler(this, e);
        }
        protected virtual void OnStepChanged(RNK step)
        {
            QNK handler = stepChanged;
            if (handler != null)
                if (!object.ReferenceEquals(step, lastStep))
                {
                    handler(this, step);
                    lastStep = step;
                }
            if (step.I)
            {
                Cancel();
            }
        }
        protected virtual void OnHandlerAdded(Delegate handler)
        {
        }
        /// <summary>
        /// Replays the current Progress, with ZNK.I as user state, to one new handler, only while
        /// not completed and only in QMK.BB mode.
        /// </summary>
        private void RaiseCurrentProgress(ProgressChangedEventHandler handler)
        {
            if (!IsCompleted)
            {
                if (handler != null)
                {
                    if (SyncMode == QMK.BB)
                    {
                        handler(this, new TaskProgressChangedEventArgs(Progress, ZNK.I));
                    }
                }
            }
        }
        /// <summary>
        /// lastStep is set to XOK.I for the call so the reference check in OnStepChanged lets the
        /// same step through to all handlers again, then restored.
        /// </summary>
        public void RaiseCurrentStep()
        {
            RNK step = lastStep;
            if (!IsCompleted)
            {
                if (step != null)
                {
                    if (SyncMode == QMK.BB)
                    {
                        lastStep = XOK.I;
                        OnStepChanged(step);
                        lastStep = step;
                    }
                }
            }
        }
        /// <summary>
        /// Delivers the last step to a single handler directly, bypassing both the repeat check and
        /// the step.I cancel in OnStepChanged.
        /// </summary>
        public void RaiseCurrentStep(QNK handler)
        {
            RNK step = lastStep;
            if (!IsCompleted)
            {
                if (handler != null)
                {
                    if (step != null)
                    {
                        if (SyncMode == QMK.BB)
                        {
                            handler(this, step);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Passing the current Succeeded keeps the state: from RMK.Z it sets RMK.Z again, and from
        /// RMK.CB false leaves RMK.CB in place.
        /// </summary>
        public void Complete()
        {
            Complete(Succeeded);
        }
        public void Complete(bool success)
        {
            Stop(success);
        }
        public void Complete(Exception exception)
        {
            Stop(false, exception);
        }
        /// <summary>
        /// Ignored once r is set. The State setter also sets isCanceling when the copied state is
        /// RMK.CB.
        /// </summary>
        public void Complete(PNK taskResult)
        {
            if (!r)
            {
                State = taskResult.HB;
                error = taskResult.PB;
                errorCode = taskResult.JB;
                message = taskResult.KB;
                Stop();
            }
        }
        /// <summary>
        /// Stops the task.</summary>
        protected void Stop(bool success)
        {
            // true always writes RMK.Z; false writes RMK.AB only from RMK.Z or the default, so an
            // earlier RMK.CB from Cancel survives.
            Succeeded = success;
            Stop();
        }
        /// <summary>
        /// Stops the task on Error.</summary>
        protected void Stop(bool success, Exception exception)
        {
            // A non-null exception overwrites Message with its text and becomes Error; a null one
            // keeps the current message and error.
            Succeeded = success;
            if (exception != null)
            {
                Message = exception.Message;
                error = exception;
            }
            Stop();
        }
        protected virtual void Finish(CKK taskResult)
        {
            bool wasCompleted;
            lock (base.I)
            {
                wasCompleted = IsCompleted;
                this.r = true;
            }
            if (!wasCompleted)
                OnCompleted(taskResult);
            // Signaled after the completion handlers, so waiters released here see them already
            // run, unless Cancel signaled earlier.
            SignalWaitHandle();
        }
        private void SignalWaitHandle()
        {
            lock (base.I)
            {
                // q is set only when it exists; Reset checks for null the same way.
                if (q != null) q.Set();
            }
        }
        protected void Finish()
        {
            Stop();
        }
        /// <summary>
        /// Stops the task.</summary>
        protected void Stop()
        {
            // The snapshot uses the state field at this moment, so Succeeded, State or error
            // changes must come before Stop.
            CKK taskResult = CreateResult(state);
            Finish(taskResult);
        }

        public CKK GetResult()
        {
            return CreateResult(State);
        }
        /// <summary>
        /// Cancel beats timeout, which beats the current State: isCanceling true with timedOut true
        /// still yields RMK.CB.
        /// </summary>
        public CKK GetResult(bool timedOut)
        {
            RMK resultState = isCanceling ? RMK.CB :
                     timedOut ? RMK.BB : State;
            return CreateResult(resultState);
        }
        public CKK CreateResult(RMK resultState)
        {
            // Result is virtual and may throw. The exception is logged and copied into message and
            // error before the snapshot is built, so the CKK carries it, with result left as
            // ZNK.I.
            object currentResult = ZNK.I;
            try
            {
                currentResult = Result;
            }
            catch (Exception ex)
            {
                OUK.Z(YNK.I(177), ex);
                message = ex.Message;
                error = ex;
            }
            return new CKK(this, ((IAsyncResult)this).AsyncState, tag, currentResult, resultState, ErrorCode, Message, Error);
        }
        /// <summary>
        /// Registration happens under the lock, and duplicate handlers are ignored. If r is already
        /// set, the handler is also invoked asynchronously with a fresh snapshot carrying this
        /// call's userState, even when it was a duplicate.
        /// </summary>
        public void AddCompletedHandler(BKK handler, object userState)
        {
            if (handler != null)
            {
                lock (base.I)
                {
                    if (!completedListeners.ContainsKey(handler))
                    {
                        completedListeners.Add(handler, userState);
                    }
                }
                if (r)
                    handler.BeginInvoke(this, new CKK(this, userState, Tag, Result, State, errorCode, message, error), null, ZNK.I);
                OnHandlerAdded(handler);
            }
        }
        public void RemoveCompletedHandler(BKK handler)
        {
            if (handler != null)
            {
                lock (base.I)
                {
                    // Removes the handler from both the Completed event and the listener
                    // dictionary, covering handlers added either way.
                    Completed -= handler;
                    completedListeners.Remove(handler);
                }
            }
        }
        public void RaiseCompletedHandlers()
        {
            Dictionary<BKK, object> listeners;
            lock (base.I)
            {
                // Copied under the lock and invoked outside it, so handlers can add or remove
                // listeners without changing the collection being enumerated. Each handler gets
                // its own CKK with its own userState.
                listeners = new Dictionary<BKK, object>(completedListeners);
            }
            foreach (KeyValuePair<BKK, object> listener in listeners)
            {
                if (listener.Key != null)
                    listener.Key(this, new CKK(this, listener.Value, Tag, Result, State, errorCode, message, error));
            }
        }

        public RMK State
        {
            get { 
                return state; 
            }
            // RMK.CB also sets isCanceling, so a state copied in by Complete(PNK) reads as
            // canceling; other values leave the flag as it is.
            private set
            {
                state = value;
                if (value == RMK.CB)
                {
                    isCanceling = true; // support Cancel
                }
            }
        }
        /// <summary>
        /// Converts to and from state through CKK.XB and CKK.WB; unlike State, the setter never
        /// touches isCanceling.
        /// </summary>
        public AKK Status
        {
            get
            {
                return CKK.XB(state);
            }
            set
            {
                state = CKK.WB(value);
            }
        }
        /// <summary>
        /// True whenever state is RMK.Z, its initial value, so it is already true before
        /// completion; CompletedSuccessfully additionally requires r.
        /// </summary>
        public bool Succeeded
        {
            get { 
                return state == RMK.Z; 
            }
            protected set
            {
                if (value)
                {
                    state = RMK.Z;
                }
                else if (state == RMK.Z || state == default(RMK))
                {
                    state = RMK.AB;
                }
            }
        }
        public bool CompletedSuccessfully
        {
            get { 
                return r && state == RMK.Z; 
            }
        }
        public int Progress
        {
            get { 
                return progress; 
            }
        }
        public bool IsRunning
        {
            get
            {
                return !IsCanceling && !IsCompleted;
            }
        }
        public bool IsCanceling
        {
            get { 
                return isCanceling; 
            }
            protected set 
            { 
                isCanceling = value; 
            }
        }
        protected internal object Tag
        {
            get { 
                return tag; 
            }
            set
            {
                tag = value;
            }
        }
        /// <summary>
        /// Reads the field directly, bypassing any override of Result.
        /// </summary>
        public object Output
        {
            get
            {
                return result;
            }
        }
        public virtual object Result
        {
            get { 
                return result; 
            }
            set { 
                result = value; 
            }
        }
        /// <summary>
        /// Never returns null; a null message reads as an empty string.
        /// </summary>
        public virtual string Message
        {
            get { 
                if (message == null)
                    return string.Empty;
                return message; 
            }
            set {
                message = value;
            }
        }
        public int ErrorCode
        {
            get { 
                return errorCode; 
            }
            set {
                errorCode = value;
            }
        }
        /// <summary>
        /// Fills message from the exception only when message is empty, unlike Stop(bool,
        /// Exception), which overwrites it.
        /// </summary>
        public Exception Error
        {
            get { 
                return error; 
            }
            protected set
            {
                error = value;
                if (value != null)
                {
                    if (string.IsNullOrEmpty(message))
                    {
                        message = value.Message;
                    }
                }
            }
        }
        public string Name
        {
            get
            {
                return name;
            }
            protected set
            {
                name = value;
            }
        }
        public QMK SyncMode
        {
            get { 
                return syncMode; 
            }
            protected set { 
                syncMode = value; 
            }
        }
        /// <summary>
        /// A new handler also gets the current progress at once, in QMK.BB mode and only while not
        /// completed, the same rule as RaiseCurrentProgress.
        /// </summary>
        public event LNK AsyncProgressChanged
        {
            add
            {
                asyncProgressChanged = (LNK)LNK.Combine(asyncProgressChanged, value);
                if (!IsCompleted)
                {
                    if (value != null)
                    {
                        if (SyncMode == QMK.BB)
                        {
                            value(this, new TaskProgressChangedEventArgs(Progress, ZNK.I));
                        }
                    }
                }
            }
            remove
            {
                asyncProgressChanged = (LNK)LNK.Remove(asyncProgressChanged, value);
            }
        }
        /// <summary>
        /// The handler is combined in both branches. When r is already set, only the new handler is
        /// also invoked asynchronously with a GetResult snapshot, so late subscribers still hear of
        /// completion.
        /// </summary>
        public event NNK AsyncCompleted
        {
            add
            {
                lock (base.I)
                {
                    if (!r)
                    {
                        asyncCompleted = (NNK)NNK.Combine(asyncCompleted, value);
                    }
                    else
                    {
                        asyncCompleted = (NNK)NNK.Combine(asyncCompleted, value);
                        // pure raise propery for late addition notification support
                        if (value != null)
                        {
                            // only one per call
                            value.BeginInvoke(this, GetResult(), null, ZNK.I);
                        }
                    }
                }
                OnHandlerAdded(value);
            }
            remove
            {
                asyncCompleted = (NNK)NNK.Remove(asyncCompleted, value);
            }
        }
        public event ProgressChangedEventHandler ProgressChanged
        {
            add
            {
                progressChanged = (ProgressChangedEventHandler)ProgressChangedEventHandler.Combine(progressChanged, value);
                RaiseCurrentProgress(value);
            }
            remove
            {
                progressChanged = (ProgressChangedEventHandler)ProgressChangedEventHandler.Remove(progressChanged, value);
            }
        }
        /// <summary>
        /// Adding here does not replay a finished result; AddCompletedHandler gives late
        /// notification.
        /// </summary>
        public event BKK Completed
        {
            add
            {
                completed = (BKK)BKK.Combine(completed, value);
                OnHandlerAdded(value);
            }
            remove
            {
                completed = (BKK)BKK.Remove(completed, value);
            }
        }
        /// <summary>
        /// Lock-free add: the compare-exchange retries whenever another thread changed canceling
        /// between the read and the swap, so no concurrent add or remove is lost.
        /// </summary>
        public event EventHandler Canceling
        {
            add
            {
                EventHandler current = canceling;
                EventHandler previous;
                do
                {
                    previous = current;
                    current = Interlocked.CompareExchange<EventHandler>(ref canceling, (EventHandler)EventHandler.Combine(previous, value), current);
                }
                while (current != previous);
            }
            remove
            {
                EventHandler current = canceling;
                EventHandler previous;
                do
                {
                    previous = current;
                    current = Interlocked.CompareExchange<EventHandler>(ref canceling, (EventHandler)EventHandler.Remove(previous, value), current);
                }
                while (current != previous);
            }
        }
        /// <summary>
        /// Same compare-exchange retry loop as Canceling, applied to waiting.
        /// </summary>
        public event EventHandler Waiting
        {
            add
            {
                EventHandler current = waiting;
                EventHandler previous;
                do
                {
                    previous = current;
                    current = Interlocked.CompareExchange<EventHandler>(ref waiting, (EventHandler)EventHandler.Combine(previous, value), current);
                }
                while (current != previous);
            }
            remove
            {
                EventHandler current = waiting;
                EventHandler previous;
                do
                {
                    previous = current;
                    current = Interlocked.CompareExchange<EventHandler>(ref waiting, (EventHandler)EventHandler.Remove(previous, value), current);
                }
                while (current != previous);
            }
        }
        /// <summary>
        /// Same compare-exchange retry loop as Canceling, applied to stateChanged.
        /// </summary>
        public event EventHandler StateChanged
        {
            add
            {
                EventHandler current = stateChanged;
                EventHandler previous;
                do
                {
                    previous = current;
                    current = Interlocked.CompareExchange<EventHandler>(ref stateChanged, (EventHandler)EventHandler.Combine(previous, value), current);
                }
                while (current != previous);
            }
            remove
            {
                EventHandler current = stateChanged;
                EventHandler previous;
                do
                {
                    previous = current;
                    current = Interlocked.CompareExchange<EventHandler>(ref stateChanged, (EventHandler)EventHandler.Remove(previous, value), current);
                }
                while (current != previous);
            }
        }
        /// <summary>
        /// A new handler immediately receives the last step through RaiseCurrentStep(QNK).
        /// </summary>
        public event QNK StepChanged
        { 
            add
            {
                stepChanged = (QNK)QNK.Combine(stepChanged, value);
                RaiseCurrentStep(value);
            }
            remove
            {
                stepChanged = (QNK)QNK.Remove(stepChanged, value);
            }
        }
    }
    /// <summary>
    /// Concrete subclass with nothing added; it starts with no name and no completed handler and is
    /// ended from outside through the public Complete overloads.
    /// </summary>
    public class SimpleTask : AsyncTask
    {
        public SimpleTask()
        {
        }
    }
    /// <summary>
    /// Exposes CancelEventArgs.Cancel through the XLK.I interface property.
    /// </summary>
    public class TaskCancelEventArgs : CancelEventArgs, XLK
    {
        bool XLK.I
        {
            get
            {
                return Cancel;
            }
            set
            {
                Cancel = value;
            }
        }
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    public class TaskProgressChangedEventArgs : ProgressChangedEventArgs, MNK, XLK
    {
        private bool cancel;
        private bool handled;
        public TaskProgressChangedEventArgs(int progressPercentage, object userState)
            : base(progressPercentage, userState)
        {
        }
        public bool I
        {
            get
            {
                return cancel;
            }
            set
            {
                cancel = value;
            }
        }
        public bool Handled
        {
            get
            {
                return handled;
            }
            set
            {
                handled = value;
            }
        }
        int MNK.DB
        {
            get
            {
                return ProgressPercentage;
            }
        }
        object MNK.EB
        {
            get
            {
                return UserState;
            }
        }
    }
}
