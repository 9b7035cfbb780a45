/*
 * Holds an operation outcome that pairs an AKK status with the RMK result kept by the ONK base,
 * along with optional data and a progress value. The status-based constructors convert the status
 * with ToResult before calling the base. The task-based constructor converts the base result back
 * with ToStatus, so both views stay in step. IB hides the inherited member of the same name, and
 * a_ reaches the base one.
 */
using System;


namespace A
{
    public class CKK : ONK
    {
        private Object _data;
        private AKK _status;
        private int _progress;

        /// <summary>
        /// Both short constructors default progress to 100 and the value to ZNK.I.
        /// </summary>
        public CKK(Object userState, AKK status, int code, string message)
            : this(userState, null, status, code, message, null, 100, ZNK.I)
        {
        }

        public CKK(Object userState, Object data, AKK status, int code, string message, Exception error)
            : this(userState, data, status, code, message, error, 100, ZNK.I)
        {
        }

        public CKK(Object userState, Object data, AKK status, int code, string message, Exception error, int progress, Object value) : base(null, userState, value,
                ToResult(status), code, message, error)
        {
            this._data = data;
            _status = status;
            _progress = progress;
        }

        /// <summary>
        /// _progress is not assigned here and stays 0.
        /// </summary>
        public CKK(MMK task, Object userState, Object data, Object value, RMK result, int code, string message, Exception error) : base(task, userState, value,
                result, code, message, error)
        {
            _status = ToStatus(result);
            this._data = data;
        }

        /// <summary>
        /// AKK.CB maps to RMK.BB and AKK.DB to RMK.CB, and any status without its own case becomes
        /// RMK.I; ToStatus reverses this for the five named values.
        /// </summary>
        internal static RMK ToResult(AKK status)
        {
            switch (status)
            {
                case AKK.Z:
                    return RMK.Z;
                case AKK.AB:
                    return RMK.AB;
                case AKK.CB:
                    return RMK.BB;
                case AKK.DB:
                    return RMK.CB;
                case AKK.I:
                default:
                    return RMK.I;
            }
        }

        internal static AKK ToStatus(RMK result)
        {
            switch (result)
            {
                case RMK.Z:
                    return AKK.Z;
                case RMK.AB:
                    return AKK.AB;
                case RMK.BB:
                    return AKK.CB;
                case RMK.CB:
                    return AKK.DB;
                case RMK.I:
                default:
                    return AKK.I;
            }
        }

        /// <summary>
        /// Returns a new instance instead of changing this one.
        /// </summary>
        public CKK WB(Object value)
        {
            return new CKK(FB, value, _data, IB, HB, JB, KB, Error);
        }

        public AKK IB
        {
            get { return _status; }
        }

        public Object a_
        {
            get { return base.IB; }
        }

        [Obsolete]
        internal Object Data
        {
            get { return _data; }
            set { _data = value; }
        }

        [Obsolete]
        public int DB
        {
            get { return _progress; }
        }
    }
}
