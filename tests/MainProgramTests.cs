using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using IxtaDor;
using IxtaDor.Connection;
using IxtaDor.DeviceInfo;
using WUL.Ctrls;
using Xunit;
using static Tests.ProgramHarness;
using ZALRELIN.Device.Stubs;

namespace Tests
{
    // The main program as TransferMain starts it: Program.RunApp's start steps, then MainForm with the stand-in phone.
    public class MainProgramTests : IDisposable
    {

        private readonly string home;
        private readonly string roots;

        public MainProgramTests()
        {
            home = Path.Combine(Path.GetTempPath(), "ixtador-home-" + Guid.NewGuid().ToString("N"));
            roots = Path.Combine(Path.GetTempPath(), "ixtador-dev-" + Guid.NewGuid().ToString("N"));
            UseHome(home);
            CopyDirectory(Path.Combine(SampleDir(), "android-1"), Path.Combine(roots, "android-1"));
        }

        public void Dispose()
        {
            FolderDeviceProvider.Unregister();
            Environment.SetEnvironmentVariable(FolderDeviceProvider.RootsVariable, null);
            try { Directory.Delete(home, true); } catch (IOException) { }
            try { Directory.Delete(roots, true); } catch (IOException) { }
        }

        // The start steps in the current AppDomain.
        private static void RunStartStepsHere()
        {
            RunStartSteps();
            AppDomain.CurrentDomain.SetData("configured", TGConfig.AppConfig != null);
        }

        // Starts the program as TransferMain does, on the stand-in phone, and picks Android on the start panel.
        private MainForm StartWithAndroidPhone()
        {
            RunStartSteps();
            Environment.SetEnvironmentVariable(FolderDeviceProvider.RootsVariable, roots);
            FolderDeviceProvider.Register();
            MainForm form = new MainForm();
            form.Show();
            Call(form, "pnlStartAndroid_Click", form, EventArgs.Empty);
            return form;
        }

        // Closes the main window as the user does and lets its last messages pass before it is disposed.
        private static void Close(MainForm form)
        {
            form.Close();
            WaitFor(() => false, 500);
            form.Dispose();
        }

        private static DeviceMainPage DevicePage(MainForm form)
        {
            MainPage mainPage = Field<GPageControl>(form, "mainPages").Pages.OfType<MainPage>().SingleOrDefault();
            return mainPage == null ? null : Field<GPageControl>(mainPage, "naviPages").Pages.OfType<DeviceMainPage>().SingleOrDefault();
        }

        // Waits until the device is online and the connecting page plays its "connected" animation; no skin art
        // ships, so the animation's last frame (which ends the connection UI) is raised here. Returns the info page.
        private static DeviceInfoPageForNoiTunes WaitForInfoPage(MainForm form)
        {
            DeviceMainPage deviceMainPage = null;
            Assert.True(WaitFor(() => (deviceMainPage = DevicePage(form)) != null && MainForm.CurrentDevice.Connection.IsOnline));
            ConnectPage connectPage = Field<ConnectPage>(deviceMainPage, "connectPage");
            ConnectingPage connectingPage = Field<ConnectingPage>(connectPage, "connectingPage");
            // ShowConnectedUI (on the connection's end) hides the progress bar and starts the animation.
            Assert.True(WaitFor(() => !Field<GProgressBar>(connectingPage, "pbProgress").Visible && Field<GImage>(connectingPage, "imgConnecting").Animated));
            Call(connectingPage, "DoConnectedEvent");
            DeviceInfoPageForNoiTunes page = Field<DeviceInfoPageForNoiTunes>(deviceMainPage, "deviceInfoPageForNoiTunes");
            GPageControl devicePages = Field<GPageControl>(deviceMainPage, "devicePages");
            Assert.True(WaitFor(() => devicePages.ActivePage == page));
            return page;
        }

        [Fact]
        public void StartStepsRunOnAFreshHome()
        {
            // An AppDomain of its own gives the steps fresh static state, whatever ran before in this process.
            AppDomain domain = AppDomain.CreateDomain("start", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(RunStartStepsHere);
                Assert.True((bool)domain.GetData("configured"));
            }
            finally
            {
                try { AppDomain.Unload(domain); } catch (CannotUnloadAppDomainException) { }
            }

            string exe = Path.GetFileNameWithoutExtension(Application.ExecutablePath);
            Assert.True(File.Exists(Path.Combine(home, ".local", "share", "SyroMex", "DrFoneTransfer", "TryUsePrinciple", "TryUsePrinciple.xml")));
            Assert.True(File.Exists(Path.Combine(home, ".config", "Syromex", "dr.fone", "Transfer", exe + ".ini")));
            Assert.True(File.Exists(Path.Combine(home, ".config", "Syromex", "dr.fone", "log", exe + ".log")));
        }

        [Fact]
        public void TheDeviceConnectsAndItsInfoPageShowsNameVersionAndStorage()
        {
            MainForm form = StartWithAndroidPhone();
            try
            {
                DeviceInfoPageForNoiTunes page = WaitForInfoPage(form);

                Assert.Equal("Sample Android Phone", Field<GLabel>(page, "lblDeviceName").Text);
                Assert.Equal("Android 12", Field<GLabel>(page, "lblDeviceVersion").Text);
                // The sample phone's storage card (8 GB) is shown as used/total.
                Assert.True(WaitFor(() => Field<GLabel>(page, "lblSdInfo").Text.EndsWith("/8.00GB")));
            }
            finally
            {
                Close(form);
            }
        }

        // The "back up photos" button of the info page: the photos load, the trial window (an unregistered user) is
        // answered "continue trial", the folder window is answered OK on the folder it proposes (the last export
        // folder), and the photos are written there.
        [Fact]
        public void PhotoBackupWritesTheDevicePhotosToAFolder()
        {
            MainForm form = StartWithAndroidPhone();
            List<string> answered = new List<string>();
            PostedTimer answerer = new PostedTimer();
            answerer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    // The photo loading window closes by itself once the photos are loaded.
                    if (f.Modal && f.Visible && !(f is MainForm) && f.GetType().Name != "PhotoLoadForm")
                    {
                        answered.Add(f.GetType().Name);
                        f.DialogResult = DialogResult.OK;
                    }
                }
            };
            try
            {
                DeviceInfoPageForNoiTunes page = WaitForInfoPage(form);
                string dest = Path.Combine(home, "backup");
                Directory.CreateDirectory(dest);
                TGConfig.AppConfig.WorkingDirectory.ExportImageDiretory = dest;
                answerer.Start();

                Call(page, "btnTransferPhotoClickHandle", null, EventArgs.Empty);

                string[] photos = { "IMG_0001.jpg", "IMG_0002.jpg", "beach.jpg", "hills.png" };
                Assert.True(WaitFor(() => photos.All(photo => Directory.GetFiles(dest, photo, SearchOption.AllDirectories).Length == 1), 30000),
                    "answered: " + string.Join(", ", answered));
                Assert.Contains("TrialTipForm", answered);
            }
            finally
            {
                answerer.Dispose();
                Close(form);
            }
        }
    }
}
