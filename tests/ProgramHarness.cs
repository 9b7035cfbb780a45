using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using IxtaDor;
using WUL.Ctrls;
using Xunit;
using static Tests.ProgramHarness;
using ZALRELIN.Device;
using ZALRELIN.Device.Stubs;

namespace Tests
{
    // What the tests of the main program share: its start steps, the sample phones, and reflection on its pages.
    internal static class ProgramHarness
    {
        private static readonly string[] StartSteps =
        {
            "InitConfigFile", "InitLog", "InitTryUse", "InitDeviceConnectDataCollect", "InitCustomize",
            "updateLanWithSystem", "InitApp", "InitGA", "InitSensors", "StartDataCollection",
        };

        private static bool sensorsStarted;

        // Program.RunApp's start steps on the current HOME; the analytics library starts once a process, as in one
        // run of the program (a second InitSensors fails).
        public static void RunStartSteps()
        {
            Type program = typeof(MainForm).Assembly.GetType("IxtaDor.Program");
            lock (StartSteps)
            {
                foreach (string step in StartSteps)
                {
                    if (step != "InitSensors" || !sensorsStarted)
                        program.GetMethod(step, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
                }
                sensorsStarted = true;
            }
        }

        public static void UseHome(string dir)
        {
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("HOME", dir);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(dir, ".config"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(dir, ".local", "share"));
        }

        public static string SampleDir([CallerFilePath] string thisFile = null)
        {
            return Path.Combine(Path.GetDirectoryName(thisFile), "..", "stubs", "FolderDevice", "sample");
        }

        public static void CopyDirectory(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string dir in Directory.GetDirectories(from))
                CopyDirectory(dir, Path.Combine(to, Path.GetFileName(dir)));
        }

        // A copy of a sample Android phone made into a second phone (serial FDA0002, "Second Android Phone").
        public static void CopyAsSecondPhone(string phone, string to)
        {
            CopyDirectory(phone, to);
            string path = Path.Combine(to, "device.json");
            Newtonsoft.Json.Linq.JObject info = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(path));
            info["id"] = "FD-AND-0002";
            info["serial"] = "FDA0002";
            info["psn"] = "FDA0002PSN";
            info["name"] = "Second Android Phone";
            File.WriteAllText(path, info.ToString());
        }

        public static FieldInfo FindField(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (field != null)
                    return field;
            }
            throw new MissingFieldException(name);
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)FindField(owner.GetType(), name).GetValue(owner);
        }

        public static object Call(object owner, string name, params object[] args)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethods(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                if (method != null)
                {
                    try
                    {
                        return method.Invoke(owner, args);
                    }
                    catch (TargetInvocationException ex)
                    {
                        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                    }
                }
            }
            throw new MissingMethodException(name);
        }

        // Pumps the window messages until done() holds or the time is up.
        public static bool WaitFor(Func<bool> done, int milliseconds = 30000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!done())
            {
                if (DateTime.Now > end)
                    return false;
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        // A page's progress overlay is gone, or shows its end, whose OK the user clicks.
        public static bool TransferDone(Control page)
        {
            GControl mask = Field<GControl>(page, "transferingMask");
            if (mask == null || !mask.Visible)
                return true;
            if (!Field<GButton>(mask, "btnOk").Visible)
                return false;
            Call(mask, "btnOk_Click", mask, EventArgs.Empty);
            return true;
        }

        // A file the program may be writing at that moment: read as empty until it is free.
        public static string ReadWhenFree(string path)
        {
            try
            {
                return File.ReadAllText(path);
            }
            catch (IOException)
            {
                return string.Empty;
            }
        }

        public static string TempDir(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), name + "-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }

    // A timer whose ticks are calls posted to the thread that made it. Mono's form timers all stop while one tick
    // (the program's or a test's) runs a nested modal loop; posted calls are handled by every loop.
    public sealed class PostedTimer : IDisposable
    {
        private readonly Control target = new Control();
        private System.Threading.Timer timer;
        private int posted;

        public PostedTimer()
        {
            target.CreateControl();
        }

        public int Interval { get; set; } = 100;

        public event EventHandler Tick;

        public void Start()
        {
            if (timer == null)
                timer = new System.Threading.Timer(delegate { Post(); }, null, Interval, Interval);
        }

        private void Post()
        {
            if (Interlocked.Exchange(ref posted, 1) == 1)
                return;
            try
            {
                target.BeginInvoke((MethodInvoker)delegate
                {
                    posted = 0;
                    if (Tick != null)
                        Tick(this, EventArgs.Empty);
                });
            }
            catch (Exception)
            {
                posted = 0;   // the thread's window is gone
            }
        }

        public void Stop()
        {
            if (timer != null)
                timer.Dispose();
            timer = null;
        }

        public void Dispose()
        {
            Stop();
            target.Dispose();
        }
    }

    // A test of the main program: a fresh HOME, copies of the sample phones under a roots folder, the program's start
    // steps and its main window, on which Start() picks the phone type on the start panel as the user does. Dialogs
    // are answered in the order the test queues them (Answer); the trial window shown to an unregistered user is
    // answered "continue trial" unless the test queues another answer. Errors on the UI thread fail the test.
    public abstract class ProgramTest : IDisposable
    {
        protected readonly string Home = TempDir("home");
        protected readonly string Roots = TempDir("phones");
        protected MainForm Form;
        protected MainPage Page;
        protected IMobileDevice Device;
        private readonly List<KeyValuePair<string, Action<Form>>> answers = new List<KeyValuePair<string, Action<Form>>>();
        // A thread timer posting to the window: a WinForms timer under Mono stops ticking while one of its ticks (or a
        // program timer's) runs a nested modal loop, while posted calls are handled by every loop.
        private System.Threading.Timer answerTimer;
        private Form seen;
        private static readonly List<Exception> uiErrors = new List<Exception>();
        // xunit does not dispose a test whose constructor failed; the next test disposes it first.
        private static ProgramTest undisposed;

        protected ProgramTest()
        {
            try { undisposed?.Dispose(); } catch (Exception) { }
            undisposed = this;
            UseHome(Home);
            CopyDirectory(Path.Combine(SampleDir(), "android-1"), Phone("android-1"));
            CopyDirectory(Path.Combine(SampleDir(), "ios-1"), Phone("ios-1"));
        }

        // The folder of a sample phone (android-1, ios-1).
        protected string Phone(string name)
        {
            return Path.Combine(Roots, name);
        }

        // Program.RunApp without its message loop, then the start panel's iPhone or Android choice; waits until that
        // phone is online (or, with online false, only chosen) and its MainPage is shown.
        protected MainPage Start(bool iPhone = false, bool online = true)
        {
            RunStartSteps();
            Environment.SetEnvironmentVariable(FolderDeviceProvider.RootsVariable, Roots);
            FolderDeviceProvider.Register();
            Application.ThreadException -= OnUiException;
            Application.ThreadException += OnUiException;
            uiErrors.Clear();
            Form = new MainForm();
            typeof(MainForm).Assembly.GetType("IxtaDor.Program").GetField("mainForm", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Form);
            Form.Show();
            answerTimer = new System.Threading.Timer(delegate
            {
                try
                {
                    if (Form.IsHandleCreated && !Form.IsDisposed)
                        Form.BeginInvoke((MethodInvoker)AnswerDialogs);
                }
                catch (Exception)
                {
                    // The window went away in between.
                }
            }, null, 100, 100);
            Call(Form, iPhone ? "pnlStartiPhone_Click" : "pnlStartAndroid_Click", Form, EventArgs.Empty);
            Until(() => MainForm.CurrentDevice != null && (MainForm.CurrentDevice.Connection.IsOnline || !online));
            Device = MainForm.CurrentDevice;
            Until(() => (Page = Field<GPageControl>(Form, "mainPages").Pages.OfType<MainPage>().SingleOrDefault(p => p.Device == Device)) != null);
            // As a user does, the job starts once the program's own connect has ended: the device page is shown and the
            // counts it loads (the last of them the SMS threads) are read.
            if (online)
                Until(() => !IxtaDor.DeviceInfo.DeviceMainPage.IsConnecting && Device.SmsManager.Threads.SyncState == SyncState.Loaded);
            return Page;
        }

        // Opens a function page of the current phone as its navigation button does, and returns it.
        protected T Open<T>(PageType type) where T : Control
        {
            Page.ShowPage(type);
            T page = null;
            Until(() => (page = Field<GPageControl>(Page, "naviPages").Pages.OfType<T>().FirstOrDefault()) != null);
            return page;
        }

        protected void Answer(string formTypeName, Action<Form> action)
        {
            answers.Add(new KeyValuePair<string, Action<Form>>(formTypeName, action));
        }

        // Answers the next dialog of that type with a dialog result.
        protected void Answer(string formTypeName, DialogResult result)
        {
            Answer(formTypeName, f => f.DialogResult = result);
        }

        // Whether every queued answer has been given.
        protected bool Answered
        {
            get { return answers.Count == 0; }
        }

        protected static void Until(Func<bool> condition, int milliseconds = 30000, [CallerLineNumber] int line = 0)
        {
            Assert.True(WaitFor(condition, milliseconds), "condition at line " + line + " not met");
        }

        private static void OnUiException(object sender, ThreadExceptionEventArgs e)
        {
            // Messages still queued for an earlier test's disposed window are dropped.
            if (!(e.Exception is ObjectDisposedException))
                uiErrors.Add(e.Exception);
        }

        // A dialog is answered on the tick after it is first seen, once it has finished loading.
        private void AnswerDialogs()
        {
            string next = answers.Count > 0 ? answers[0].Key : null;
            Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && (f.GetType().Name == next
                || (f.GetType().Name == "TrialTipForm" && f.Modal)));
            if (form == null || form != seen)
            {
                seen = form;
                return;
            }
            seen = null;
            if (form.GetType().Name == next)
            {
                Action<Form> action = answers[0].Value;
                answers.RemoveAt(0);
                action(form);
            }
            else if (Find<GButton>(form, "btnContinueTrial").Visible)
                Find<GButton>(form, "btnContinueTrial").PerformClick();
            else
                form.DialogResult = DialogResult.Cancel;   // no trial left: the user closes the window
        }

        public virtual void Dispose()
        {
            undisposed = null;
            if (answerTimer != null)
                answerTimer.Dispose();
            if (Form != null)
            {
                // The last messages of the test's job are handled first: a test ended right after its click can
                // leave them to hang the next test's modal loop.
                WaitFor(() => false, 500);
                Form.Dispose();
            }
            // The program keeps its current device in a static; the next test starts with none, as the program does.
            typeof(MainForm).GetField("currentDevice", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            FolderDeviceProvider.Unregister();
            Environment.SetEnvironmentVariable(FolderDeviceProvider.RootsVariable, null);
            try { Directory.Delete(Roots, true); } catch (IOException) { }
            try { Directory.Delete(Home, true); } catch (IOException) { }
            Assert.Empty(uiErrors);
        }
    }
}
