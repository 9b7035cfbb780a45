using System;
using System.Diagnostics;
using System.IO;
using Xunit;
using ZALRELIN.Common;

namespace Tests
{
    public class CommonTests
    {
        // The programs start with AppMutex.Enter(name) and quit when it returns true (another
        // instance holds the lock); Exit frees it for the next start.
        [Fact]
        public void AppMutexRefusesSecondEnterUntilExit()
        {
            string name = "CommonTests_" + Guid.NewGuid().ToString("N");
            try
            {
                Assert.False(AppMutex.Enter(name));
                Assert.True(AppMutex.Enter(name));
            }
            finally
            {
                AppMutex.Exit();
            }
            Assert.False(AppMutex.Enter(name));
            AppMutex.Exit();
        }

        // The programs send the log to a file by adding a trace listener at start (InitLog);
        // Loger's lines must land in that file.
        [Fact]
        public void LogerWritesToTheProgramsLogFile()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string logFile = Path.Combine(dir, "log", "Program.log");
            Directory.CreateDirectory(Path.GetDirectoryName(logFile));
            var listener = new TextWriterTraceListener(logFile);
            Trace.AutoFlush = true;
            Trace.Listeners.Add(listener);
            try
            {
                Loger.WriteLine("Program.InitApp", LogLevel.Debug);
                Loger.Write(new InvalidOperationException("disk gone"));
            }
            finally
            {
                Trace.Listeners.Remove(listener);
                listener.Close();
            }
            string text = File.ReadAllText(logFile);
            Assert.Contains("Program.InitApp", text);
            Assert.Contains("disk gone", text);
            Directory.Delete(dir, true);
        }
    }
}
