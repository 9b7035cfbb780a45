/*
 * Runs a callback after a quiet period that can be pushed back. The constructor starts a Timer
 * that ticks every period milliseconds. On each tick the callback fires and the timer is disposed,
 * unless AB has flagged activity since the last tick; in that case the tick is skipped and the
 * flag cleared. Z cancels by disposing the timer.
 */
using System;
using System.Threading;


namespace A
{
    public class GKK
    {
        // Fields
        private Timer _run;
        private WaitCallback _method;
        private Object _arg;
        private volatile bool _overrun;

        // Methods
        public GKK(int period, WaitCallback callback, Object state)
        {
            if (period <= 0)
            {
                throw new ArgumentException();
            }
            if (callback == null)
            {
                throw new ArgumentNullException();
            }
            this._method = callback;
            this._arg = state;
            this._run = new Timer(new TimerCallback(this.OnTimer), null, period, period);
        }

        private void DisposeTimer()
        {
            Timer timer = this._run;
            if (timer != null)
            {
                this._run = AOK.I;
                timer.Dispose();
            }
        }

        public void Z()
        {
            this._overrun = true;
            this.DisposeTimer();
        }

        public void AB()
        {
            this._overrun = true;
        }

        /// <summary>
        /// For example, with a period of 500, a call to AB at 300 makes the tick at 500 skip, so
        /// the callback runs at the tick at 1000.
        /// </summary>
        private void OnTimer(Object state)
        {
            if (!this._overrun)
            {
                this.Z();
                this.InvokeCallback();
            }
            this._overrun = false;
        }

        private void InvokeCallback()
        {
            this._method(this._arg);
        }
    }
}
