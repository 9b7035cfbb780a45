// Stand-in for the maker's ZALRELIN.Common library (not in the repo): the program log.
using System;
using System.Diagnostics;

namespace ZALRELIN.Common
{
    /// <summary>
    /// Level of a log line. The callers come from several generations of the library and spell
    /// the levels differently, so every spelling they use is here.
    /// </summary>
    public enum LogLevel
    {
        Verbose,
        Detail,
        Trace,
        TRACE,
        System_Trace,
        MinorEvents,
        Debug,
        DEBUG,
        LOG_DEBUG,
        Log,
        Normal,
        Info,
        Information,
        LOG_INFO,
        Warning,
        Warn,
        WARN,
        Error,
        ERROR,
        LOG_ERROR,
        Exception,
        Critical,
        ForceLog,
    }

    /// <summary>
    /// Writes log lines through System.Diagnostics.Trace, so they land in the log file of the
    /// trace listener the program adds at start (see the programs' InitLog).
    /// </summary>
    public static class Loger
    {
        public static void WriteLine(string message)
        {
            WriteLine(message, LogLevel.Normal);
        }

        public static void WriteLine(string message, LogLevel level)
        {
            System.Diagnostics.Trace.WriteLine(string.Format("[{0}] {1}", level, message));
        }

        public static void WriteLine(string message, Exception ex)
        {
            WriteLine(message + " " + ex, LogLevel.Error);
        }

        public static void Write(Exception ex)
        {
            WriteLine(ex == null ? "(null exception)" : ex.ToString(), LogLevel.Error);
        }

        public static void Write(string message)
        {
            WriteLine(message, LogLevel.Normal);
        }

        public static void Write(string message, Exception ex)
        {
            WriteLine(message, ex);
        }

        public static void Info(string message)
        {
            WriteLine(message, LogLevel.Info);
        }

        public static void Trace(string message)
        {
            WriteLine(message, LogLevel.Trace);
        }
    }
}
