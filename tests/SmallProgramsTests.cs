/*
 * Runs several small programs in-process and drives them the way a user would. Modal dialogs are
 * answered from a WinForms timer, controls without PerformClick are clicked through reflection,
 * and background work is awaited by pumping messages with WaitFor. Settings, data folders and
 * server addresses are redirected through environment variables to fresh temp folders and local
 * test servers. Those variables are restored in finally blocks or cleared once the awaited work is
 * done. The "UI" collection keeps xUnit from running these tests in parallel with other tests in
 * that collection.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using DraveBex.OnlineRating;
using FeedbackOnline;
using FeedbackServer;
using RatingSwitch;
using Syromex.Common.Register;
using SymeLio;
using WUL.Ctrls;
using ZALRELIN.Common;
using Xunit;

namespace Tests
{
    // The small programs: 012's trial dialog, 003's rating window and switch, 001's chat window, 004's tickets and log upload.
    [Collection("UI")]
    public class SmallProgramsTests
    {
        static string TempDir()
        {
            // Each call makes a new folder under the system temp path. The GUID in "N" form (32
            // hex digits, no dashes) keeps tests and repeated runs from sharing one.
            string dir = Path.Combine(Path.GetTempPath(), "small-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // Pumps window messages until done() holds or 20 s have passed.
        static bool WaitFor(Func<bool> done)
        {
            // 2000 rounds of a 10 ms sleep give the 20 s ceiling, plus the time spent in DoEvents.
            // done() is checked once more on return, so a condition met during the last pump still
            // counts.
            for (int i = 0; i < 2000 && !done(); i++)
            {
                // Timers, BeginInvoke'd work and form events on this thread only run while
                // messages are pumped. Without this, callbacks the test waits for would never
                // fire.
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return done();
        }

        static void Click(Control control)
        {
            // OnClick is protected, so reflection calls it to raise Click on controls such as
            // image boxes that have no PerformClick.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void TrialDialog_ContinueTrialComesBackAsOk()
        {
            bool trialCalled = false;
            // ShowTrialForm blocks until its modal dialog closes. This timer ticks inside that
            // dialog's message loop, so it can find the visible dialog and press the button.
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == "TrialTipForm" && f.Visible);
                if (form == null)
                    return;
                // Stopping before the click keeps a later tick from clicking a second time.
                timer.Stop();
                var button = (GButton)form.Controls.Find("btnContinueTrial", true)[0];
                Assert.True(button.Visible);
                button.PerformClick();
            };
            timer.Start();

            DialogResult result = TrialHelper.ShowTrialForm(null, "Test", "com.syromex.drfonemac.iostransfer",
                null, (s, e) => trialCalled = true, null, null, TransferLimitedType.Medias, 3);

            // Continuing the trial must both close the dialog with OK and run the handler passed
            // as the fifth argument.
            Assert.Equal(DialogResult.OK, result);
            Assert.True(trialCalled);
            Assert.False(TrialHelper.IsPurcharsedDrFone());
        }

        [Fact]
        public void RatingWindow_HelpOpensTheSupportLink()
        {
            // A fresh home for the rating settings and the analytics record.
            string oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            // The old values are kept so the finally block can restore them. Both variables point
            // at the same temp folder, so the rating settings start empty.
            string oldData = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            string home = TempDir();
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
            try
            {
                // These statics are set before the form is built. The help click must then bring
                // OperationStatus from 1 down to 0.
                RatingConfig.RatingIniFileKey = "Test";
                RatingConfig.GetInstance().OperationStatus = 1;
                using (var form = new RatingGuideForm())
                {
                    form.Show();
                    // One pump lets the newly shown form lay out before its panel's visibility is
                    // checked.
                    Application.DoEvents();
                    Assert.True(form.Controls.Find("pnlLeft", true)[0].Visible);

                    // imgRight is an image control, so it is clicked through the reflection
                    // helper.
                    Click(form.Controls.Find("imgRight", true)[0]);

                    Assert.Contains("https://support.app-vendor.example/support/", FileUtils.OpenedUrls);
                    Assert.False(form.Visible);
                    Assert.Equal(0, RatingConfig.GetInstance().OperationStatus);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfig);
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", oldData);
            }
        }

        [Fact]
        public void RatingSwitch_ReadsOneFromTheServer()
        {
            using (var server = new LoopbackRatingSwitch("1"))
            {
                // The server answers "1". The variable is cleared before the assertion, so a
                // failure does not leave the address set for other tests.
                Environment.SetEnvironmentVariable("DRAVEBEX_RATING_SWITCH_URL", server.Url);
                OnlineRatingSwitchHelper.Instance.Start();
                // Start works in the background, so messages are pumped until IsRateOpening turns
                // true or 20 s pass.
                bool opening = WaitFor(() => OnlineRatingSwitchHelper.Instance.IsRateOpening);
                Environment.SetEnvironmentVariable("DRAVEBEX_RATING_SWITCH_URL", null);

                Assert.True(opening);
            }
        }

        [Fact]
        public void ChatWindow_LoadsItsUrlAndAppliesAResetFile()
        {
            // The arguments are "/name value" pairs. /procId is this test's own live process, so
            // the window stays open; the next test shows it closes when that process ends.
            string[] args = { "/userName", "Ann", "/email", "ann@example.org", "/clientSign", "CS1", "/procId",
                System.Diagnostics.Process.GetCurrentProcess().Id.ToString(), "/pid", "42", "/uid", "7" };
            using (var form = new FeedbackForm(args))
            {
                form.Show();
                var browser = (GMBWebBrowser)form.Controls.Find("webView", true)[0];
                // pver and theme were not given and come out empty; clientSign appears as did.
                Assert.EndsWith("&user_name=Ann&email=ann@example.org&pver=&did=CS1&pid=42&theme=&uid=7&langId=1", browser.Url.OriginalString);

                // The reset message carries only a number in wParam. The window reads
                // "<number>.cfg" from the temp folder, and a random six-digit name avoids clashing
                // with leftover files.
                int id = new Random().Next(100000, 999999);
                string cfg = Path.Combine(Path.GetTempPath(), id + ".cfg");
                File.WriteAllText(cfg, "/userName Bob /email bob@example.org /theme light");
                // SendMessage returns after the window has handled the message, so the file can be
                // deleted straight after.
                Win32NativeMethods.SendMessage(new HandleRef(null, form.Handle), FeedbackConst.Fb_Reset_Feedback_Handle, (IntPtr)id, IntPtr.Zero);
                File.Delete(cfg);

                Assert.Contains("&user_name=Bob&email=bob@example.org&", browser.Url.OriginalString);
                Assert.Contains("&theme=light&", browser.Url.OriginalString);
            }
        }

        [Fact]
        public void ChatWindow_ClosesWhenTheLauncherEnds()
        {
            // The launcher is a grandchild (reaped by sh), so only its process id tells that it has gone.
            var sh = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("sh", "-c \"sleep 2 & echo $!; wait\"") { UseShellExecute = false, RedirectStandardOutput = true });
            // sh prints $!, the id of the background sleep, then waits for it. Reading that line
            // gives the launcher id before the form starts watching it.
            string launcher = sh.StandardOutput.ReadLine();
            var form = new FeedbackForm(new[] { "/procId", launcher });
            form.Show();

            // sleep ends after 2 s, and the form must dispose itself within WaitFor's 20 s.
            Assert.True(WaitFor(() => form.IsDisposed));
            // Waiting on sh reaps it, so no process is left behind.
            sh.WaitForExit();
        }

        [Fact]
        public void Feedback_TicketAndLogZipArriveAtTheServer()
        {
            string data = TempDir();
            string logs = TempDir();
            File.WriteAllText(Path.Combine(logs, "a.log"), "log line");
            using (var server = new LoopbackFeedbackServer(data))
            {
                // Both server addresses point at the one test server, which stores everything
                // under data. The Program statics must be set before FeedBackMgr is used.
                Environment.SetEnvironmentVariable("SYMELIO_SERVER_URL", server.BaseUrl);
                Environment.SetEnvironmentVariable("ALIYUN_OSS_URL", server.BaseUrl);
                SymeLio.Program.appKey = "key";
                SymeLio.Program.secrect = "secret";
                SymeLio.Program.pid = 42;
                SymeLio.Program.AppDataPath = TempDir();

                DynamicFormEventArgs form = null;
                // Init reports its form through the callback asynchronously, so the test pumps
                // messages until it arrives.
                FeedBackMgr.Instance.Init((s, e) => form = (DynamicFormEventArgs)e);
                Assert.True(WaitFor(() => form != null));
                Assert.NotNull(form.Form);

                SubmitTicketEventArgs submitted = null;
                FeedBackMgr.Instance.SubmitTicketData(FeedBackMgr.Instance.CreateTicket("No sound", "Songs are silent", "ann@example.org"), (s, e) => submitted = (SubmitTicketEventArgs)e);
                Assert.True(WaitFor(() => submitted != null));
                Assert.True(submitted.SubmitState);
                // Single also checks that exactly one ticket file was written.
                Assert.Contains("No sound", File.ReadAllText(Directory.GetFiles(Path.Combine(data, "tickets")).Single()));

                bool? uploaded = null;
                // The handler is attached before UploadLogs, so a completion that arrives early is
                // not missed.
                FeedBackMgr.Instance.OnUploadCompleted += ok => uploaded = ok;
                FeedBackMgr.Instance.UploadLogs(new FeedbackLogUploaderParams { access_key_id = "key", pid = "42", pver = "1.0", relate_id = "1", attachmentPath = logs });
                Assert.True(WaitFor(() => uploaded != null));
                Environment.SetEnvironmentVariable("SYMELIO_SERVER_URL", null);
                Environment.SetEnvironmentVariable("ALIYUN_OSS_URL", null);

                Assert.True(uploaded.Value);
                // The log folder arrives zipped under the bucket, the "logs" folder and pid 42.
                // Exactly one relation record goes with it.
                string zip = Directory.GetFiles(Path.Combine(data, "objects", "feedback-logs", "logs", "42")).Single();
                using (ZipArchive archive = ZipFile.OpenRead(zip))
                    Assert.Contains(archive.Entries, entry => entry.Name == "a.log");
                Assert.Single(Directory.GetFiles(Path.Combine(data, "relations")));
            }
        }

        // A caller's CreateInstance finds the helper running (its channel, a socket in the temp folder, answers) and does
        // not start another; the upload reaches the server and the helper then ends.
        [Fact]
        public void Feedback_ACallerUploadsThroughTheRunningHelper()
        {
            string data = TempDir();
            string zip = Path.Combine(TempDir(), "log.zip");
            File.WriteAllText(zip, "log line");
            using (var server = new LoopbackFeedbackServer(data))
            {
                // The helper exe is found three folders above the sample folder, in the Debug
                // build output, and runs under mono.
                string exe = Path.Combine(ProgramHarness.SampleDir(), "..", "..", "..", "004_SymeLio", "bin", "Debug", "net48", "FeedBackHelper.exe");
                var start = new System.Diagnostics.ProcessStartInfo("mono", "\"" + exe + "\" /lang ENG /pid 42 /appKey key /secrect secret /AppDataPath " + TempDir()) { UseShellExecute = false };
                start.EnvironmentVariables["SYMELIO_SERVER_URL"] = server.BaseUrl;
                start.EnvironmentVariables["ALIYUN_OSS_URL"] = server.BaseUrl;
                // The start time is taken a second early to allow for coarse file timestamps. A
                // socket file left by an earlier run stays older than this and is not taken as
                // ready.
                DateTime started = DateTime.Now.AddSeconds(-1);
                using (var helper = System.Diagnostics.Process.Start(start))
                {
                    string socket = Path.Combine(Path.GetTempPath(), "FeedBackHelper");
                    Assert.True(WaitFor(() => File.Exists(socket) && File.GetLastWriteTime(socket) > started));
                    // The socket file can appear before the helper accepts connections, so the
                    // test waits a moment longer.
                    Thread.Sleep(500);

                    // The object key "logs/42/log.zip" becomes the path checked below under
                    // objects/feedback-logs.
                    RemoteFeedBackHelper.CreateInstance().UploadAttachment(zip, "feedback-logs", "id", "secret", "token", "logs/42/log.zip");

                    // The helper must end by itself within 20 s once the upload is done.
                    Assert.True(helper.WaitForExit(20000));
                }
                Assert.Equal("log line", File.ReadAllText(Path.Combine(data, "objects", "feedback-logs", "logs", "42", "log.zip")));
            }
        }

        // With no customised PID the rating program's analytics keep the default product id 3360 (not 0).
        [Fact]
        public void RatingProgram_AnalyticsKeepTheDefaultPid()
        {
            string oldData = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            string home = TempDir();
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
            try
            {
                // InitGA is private and static, so it is reached through reflection. Its analytics
                // record is written under XDG_DATA_HOME, which points to the temp home.
                typeof(RatingGuideForm).Assembly.GetType("DraveBex.OnlineRating.Program")
                    .GetMethod("InitGA", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

                Assert.Contains("pid=3360", File.ReadAllText(Path.Combine(home, "stand-ins", "ga.log")));
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", oldData);
            }
        }
    }
}
