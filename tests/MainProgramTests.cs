using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IxtaDor;
using IxtaDor.Connection;
using IxtaDor.DeviceInfo;
using WUL.Ctrls;
using Xunit;
using static Tests.ProgramHarness;

namespace Tests
{
    // The main program as TransferMain starts it: Program.RunApp's start steps, then MainForm with the stand-in phone.
    public class MainProgramTests : ProgramTest
    {
        // The start steps in the current AppDomain.
        private static void RunStartStepsHere()
        {
            RunStartSteps();
            AppDomain.CurrentDomain.SetData("configured", TGConfig.AppConfig != null);
        }

        // Starts the program on the Android phone and waits until the connecting page plays its "connected" animation;
        // no skin art ships, so the animation's last frame (which ends the connection UI) is raised here. Returns the
        // info page.
        private DeviceInfoPageForNoiTunes StartAndWaitForInfoPage(bool iPhone = false)
        {
            Start(iPhone);
            DeviceMainPage deviceMainPage = null;
            Until(() => (deviceMainPage = Field<GPageControl>(Page, "naviPages").Pages.OfType<DeviceMainPage>().SingleOrDefault()) != null);
            ConnectPage connectPage = Field<ConnectPage>(deviceMainPage, "connectPage");
            ConnectingPage connectingPage = Field<ConnectingPage>(connectPage, "connectingPage");
            // ShowConnectedUI (on the connection's end) hides the progress bar and starts the animation.
            Until(() => !Field<GProgressBar>(connectingPage, "pbProgress").Visible && Field<GImage>(connectingPage, "imgConnecting").Animated);
            Call(connectingPage, "DoConnectedEvent");
            DeviceInfoPageForNoiTunes page = Field<DeviceInfoPageForNoiTunes>(deviceMainPage, "deviceInfoPageForNoiTunes");
            GPageControl devicePages = Field<GPageControl>(deviceMainPage, "devicePages");
            Until(() => devicePages.ActivePage == page);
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
            Assert.True(File.Exists(Path.Combine(Home, ".local", "share", "SyroMex", "DrFoneTransfer", "TryUsePrinciple", "TryUsePrinciple.xml")));
            Assert.True(File.Exists(Path.Combine(Home, ".config", "Syromex", "dr.fone", "Transfer", exe + ".ini")));
            Assert.True(File.Exists(Path.Combine(Home, ".config", "Syromex", "dr.fone", "log", exe + ".log")));
        }

        [Fact]
        public void TheDeviceConnectsAndItsInfoPageShowsNameVersionAndStorage()
        {
            DeviceInfoPageForNoiTunes page = StartAndWaitForInfoPage();

            Assert.Equal("Sample Android Phone", Field<GLabel>(page, "lblDeviceName").Text);
            Assert.Equal("Android 12", Field<GLabel>(page, "lblDeviceVersion").Text);
            // The sample phone's storage card (8 GB) is shown as used/total.
            Until(() => Field<GLabel>(page, "lblSdInfo").Text.EndsWith("/8.00GB"));
        }

        [Fact]
        public void TheIPhonesInfoPageNamesItsSystemIOS()
        {
            DeviceInfoPageForNoiTunes page = StartAndWaitForInfoPage(true);

            Assert.Equal("iOS 16.1", Field<GLabel>(page, "lblDeviceVersion").Text);
        }

        // The "back up photos" button of the info page: the photos load, the trial window (an unregistered user) is
        // answered "continue trial", the folder window is answered OK on the folder it proposes (the last export
        // folder), and the photos are written there.
        [Fact]
        public void PhotoBackupWritesTheDevicePhotosToAFolder()
        {
            DeviceInfoPageForNoiTunes page = StartAndWaitForInfoPage();
            string dest = Directory.CreateDirectory(Path.Combine(Home, "backup")).FullName;
            TGConfig.AppConfig.WorkingDirectory.ExportImageDiretory = dest;
            Answer("TrialTipForm", DialogResult.OK);
            Answer("DialogForm", DialogResult.OK);   // the folder dialog

            Call(page, "btnTransferPhotoClickHandle", null, EventArgs.Empty);

            string[] photos = { "IMG_0001.jpg", "IMG_0002.jpg", "beach.jpg", "hills.png" };
            Until(() => photos.All(photo => Directory.GetFiles(dest, photo, SearchOption.AllDirectories).Length == 1));
            Assert.True(Answered);
        }
    }
}
