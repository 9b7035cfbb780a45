/*
 * Trace listener that writes lines to a file, prefixed with the local time when DateTime output is
 * set.
 */
using System;
using System.Diagnostics;

namespace FeedbackOnline
{
    class TimeTextWriterTraceListener : TextWriterTraceListener
    {
        public TimeTextWriterTraceListener(string fileName)
            : base(fileName)
        {

        }
        public override void WriteLine(string message)
        {
            // Null or empty messages write nothing, not even a timestamp.
            if (string.IsNullOrEmpty(message))
                return;
            // Exceptions raised while writing are swallowed here.
            try
            {
                // Lines containing "========" get no timestamp prefix.
                if ((this.TraceOutputOptions & TraceOptions.DateTime) == TraceOptions.DateTime
                    && message.IndexOf("========") == -1)
                {
                    base.Write(DateTime.Now.ToString());
                    base.Write(" ");
                }

                base.WriteLine(message);
            }
            catch (Exception) { }
        }
    }
}
