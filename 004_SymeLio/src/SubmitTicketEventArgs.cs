/*
 * Event payload that reports whether a ticket submission succeeded, exposed read-only through
 * SubmitState.
 */
using System;
using System.Reflection;

namespace SymeLio
{
    [Obfuscation]
    public class SubmitTicketEventArgs : EventArgs
    {
        private bool submitState;
        public SubmitTicketEventArgs(bool submitState) 
        {
            this.submitState = submitState;
        }
        public bool SubmitState
        {
            get { return this.submitState; }
        }
    }
}
