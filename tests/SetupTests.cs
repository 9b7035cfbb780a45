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
            // started through a shell, so that the stopped process is not left to this one to reap
            var sh = Process.Start(new ProcessStartInfo("sh", "-c \"chmod +x " + exe + "; " + exe + " 60 >/dev/null & echo $!\"") { UseShellExecute = false, RedirectStandardOutput = true });
            string pid = sh.StandardOutput.ReadLine();
            try
            {
                Thread.Sleep(300);
                Assert.True(Directory.Exists("/proc/" + pid));
                string setup = Path.Combine(Path.GetDirectoryName(new Uri(typeof(SetupTests).Assembly.CodeBase).LocalPath), "DraveBex.Setup.exe");
                Process.Start(new ProcessStartInfo("mono", "\"" + setup + "\"") { UseShellExecute = false }).WaitForExit(30000);
                for (int i = 0; i < 50 && Directory.Exists("/proc/" + pid); i++)
                    Thread.Sleep(100);
                Assert.False(Directory.Exists("/proc/" + pid));
            }
            finally
            {
                Process.Start("kill", pid).WaitForExit();
                Directory.Delete(dir, true);
            }
        }
    }
}
