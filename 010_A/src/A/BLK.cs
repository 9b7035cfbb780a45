using System;
using System.Text;


namespace A
{
    using ZALRELIN.Device;

    /// -------------------------------------------------
    /// <summary>
    /// Provides an intermediate implementation of
    /// IAsyncTaskEvents that collects progress messages.
    /// </summary>
    /// -------------------------------------------------
    public class BLK : RLK, LMK, IAsyncTaskEvents
    {
        /// Simple message log storing
        private bool _cache = true;
        private StringBuilder _messages;

        /// Progress message handlers
        private JMK _evpro;

        /// True while progress handlers are attached
        protected bool hasProgressHandlers;

        /// Raised for each progress message
        public event JMK XD
        {
            add
            {
                // hasProgressHandlers is updated only when a handler is added.
                _evpro = BOK.I(Delegate.Combine(_evpro, value));
                hasProgressHandlers = (object)_evpro != (object)COK.I;
            }
            remove { _evpro = BOK.I(Delegate.Remove(_evpro, value)); }
        }

        // ------------------------------------------------
        /// <summary>
        /// Creates the task and its message cache.
        /// </summary>
        // ------------------------------------------------
        public BLK(BKK I, Object Z) : base(I, Z)
        {
            _messages = new StringBuilder();
        }

        /// <summary>
        /// Appends the cached messages of a merged child task
        /// </summary>
        protected override void WD(PNK completed)
        {
            // After the base merge, the child's cached text is appended. Nothing is added when
            // DOK.I yields null.
            base.WD(completed);
            if (_cache)
            {
                BLK child = DOK.I(completed.FB);
                if (child != null)
                {
                    _messages.Append(child._messages.ToString());
                }
            }
        }

        /// <summary>
        /// Merged result messages
        /// </summary>
        public override Object DB
        {
            get { return _messages.ToString(); }
        }

        /// -------------------------------------------------
        /// <summary>
        /// Called for each progress message,
        /// raises the progress event.
        /// </summary>
        protected void EB(String msg)
        {
            // Null or empty messages are neither cached nor raised.
            if (String.IsNullOrEmpty(msg))
                return;

            // Collect progress messages
            if (_cache)
            {
                // Messages are separated by line breaks, with none before the first.
                if (_messages.Length > 0)
                    _messages.AppendLine();
                _messages.Append(msg);
            }

            KMK e = new KMK(this, null, false, AsyncState, msg);
            EB(e);
        }

        protected virtual void EB(KMK message)
        {
            // A local copy keeps the handler list fixed between the null check and the call.
            JMK evpro = _evpro;
            if (evpro != null)
            {
                evpro(this, message);
            }
        }

        /// <summary>
        /// If true message caching is active for new created child 
        /// downloads. On Merge complete the Result.Data property is a 
        /// string containing all the child messages
        /// </summary>
        public bool UseMessageCache
        {
            get { return _cache; }
            protected set { _cache = value; }
        }

        /// <summary>
        /// Cache progress messages string
        /// </summary>
        public string ProgressMessages
        {
            get { return _messages.ToString(); }
        }
    }
}
