namespace ZALRELIN.Device
{
    /// <summary>
    /// Names 009's media tasks use: the outcome of a finished task, and the state its work receives.
    /// </summary>
    public partial class AsyncTask
    {
        /// <summary>True when the task ended without failure or cancellation.</summary>
        public bool IsSuccess
        {
            get { return Succeeded; }
        }

        /// <summary>The state OnWork receives; a task made without one may set it before it starts.</summary>
        protected object workUserState
        {
            get { return userState; }
            set { userState = value; }
        }
    }
}
