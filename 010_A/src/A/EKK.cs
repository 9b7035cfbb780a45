/*
 * Extends CKK with an FKK reference that WB exposes; the first constructor sets it.
 */
using System;


namespace A
{
    public class EKK : CKK
    {
        private FKK _run;

        public EKK(Object userState, Object data, AKK status, int code, string message, FKK task) : base(userState, data, status, code, message, null, 100, ZNK.I)
        {
            _run = task;
        }

        /// <summary>
        /// Passes the source's members through CKK's task-based constructor, so the status is
        /// recomputed from the argument in the result position.
        /// </summary>
        public EKK(CKK source, FKK task) : base(source.FB, source.UserState, source.Data, source.a_, source.HB, source.JB, source.KB, source.Error)
        {
        }

        public EKK(MMK task, Object userState, Object data, Object value, RMK result, int code, string message, Exception error) : base(task, userState, data,
                value, result, code, message, error)
        {
        }

        public FKK WB
        {
            get { return _run; }
        }
    }
}
