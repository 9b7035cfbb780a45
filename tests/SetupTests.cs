using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Tests
{
    public class SetupTests
    {
        // Plan B (no "link" argument) ends the processes whose names are on the list.
        [Fact]
        public void PlanBStopsListedProcesses()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string exe = Path.Combine(dir, "drfonetoolkit");
            File.Copy("/bin/sleep", exe);
            Process.Start("chmod", "+x " + exe).WaitForExit();
            Process p = Process.Start(new ProcessStartInfo(exe, "60") { UseShellExecute = false });
            try
            {
                Thread.Sleep(300);
                Type.GetType("DraveBex.Setup.Program, DraveBex.Setup", true).GetMethod("Main", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                    .Invoke(null, new object[] { new string[0] });
                Assert.True(p.WaitForExit(5000));
            }
            finally
            {
                if (!p.HasExited) p.Kill();
                Directory.Delete(dir, true);
            }
        }
    }
}
