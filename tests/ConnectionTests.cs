/*
 * Drives the running program through its connect flow and checks which connection page and status
 * each scripted step leads to. Before Start, Script rewrites a phone's device.json connect steps,
 * and Until polls until the expected page or status appears. Authorize plays the user's action on
 * the phone. Step and InfoPage read the device main page's nested page controls to see which page
 * is on show. Private handlers are reached by name through Field and Call, and modal windows get
 * their answers from Answer before the click that opens them.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IxtaDor;
using IxtaDor.Connection;
using IxtaDor.DeviceInfo;
using Newtonsoft.Json.Linq;
using WUL.Ctrls;
using Xunit;
using static Tests.ProgramHarness;
using ZALRELIN.Device;
using ZALRELIN.Device.Management;

namespace Tests
{
    // The start panel, the connection steps as ConnectPage shows them (scripted by device.json "connect") and the
    // "My Device" info page, on copies of the sample phones.
    public class ConnectionTests : ProgramTest
    {
        /// <summary>
        /// The device main page sits among the form's navigation pages, and FirstOrDefault gives
        /// null until the program has added it, so a polling predicate sees null rather than an
        /// exception.
        /// </summary>
        private DeviceMainPage DeviceMain
        {
            get { return Field<GPageControl>(Page, "naviPages").Pages.OfType<DeviceMainPage>().FirstOrDefault(); }
        }

        private ConnectPage Connect
        {
            // ConnectPage is read from DeviceMain, so it can only be used once that page exists,
            // which Step checks first.
            get { return Field<ConnectPage>(DeviceMain, "connectPage"); }
        }

        // The connection step page on show.
        private Control Step
        {
            // Null before the device main page exists, so an Until predicate comparing Step stays
            // false early on instead of failing.
            get { return DeviceMain == null ? null : Field<GPageControl>(Connect, "devicePages").ActivePage; }
        }


        // Sets the connect script of a phone's device.json.
        private void Script(string phone, params string[] steps)
        {
            string path = Path.Combine(Phone(phone), "device.json");
            JObject json = JObject.Parse(File.ReadAllText(path));
            // Only the connect array is replaced; the file's other keys are written back as they
            // were parsed.
            json["connect"] = new JArray(steps);
            // RetryConnectsAgainAfterAFailure rewrites the script between two attempts and expects
            // the retry to follow the new steps, so the connection reads this file again on each
            // connect.
            File.WriteAllText(path, json.ToString());
        }

        // The user does on the phone what the step asks (allow, trust, unlock...).
        private void Authorize(string phone)
        {
            // The authorize file in the phone's folder lets a held trust, unlock or helper-app
            // step move on.
            File.WriteAllText(Path.Combine(Phone(phone), "authorize"), "");
        }

        // The connecting page's "connected" animation has no art here: its end is raised as the last frame does.
        private DeviceInfoPageForNoiTunes InfoPage()
        {
            ConnectingPage connecting = Field<ConnectingPage>(Connect, "connectingPage");
            // The end is raised only once the connecting image is animating, which is the point
            // where its last frame would raise it.
            Until(() => Field<GImage>(connecting, "imgConnecting").Animated);
            Call(connecting, "DoConnectedEvent");
            DeviceInfoPageForNoiTunes page = Field<DeviceInfoPageForNoiTunes>(DeviceMain, "deviceInfoPageForNoiTunes");
            // The info page counts as shown once it is the active page of DeviceMain's
            // devicePages, a different page control from the ConnectPage devicePages that Step
            // reads.
            Until(() => Field<GPageControl>(DeviceMain, "devicePages").ActivePage == page);
            return page;
        }

        [Fact]
        public void TheIPhoneChoiceConnectsTheIPhoneThoughAnAndroidPhoneIsPlugged()
        {
            // Start with iPhone set makes the iOS sample the current Device, and the count of two
            // confirms that the Android sample is still plugged.
            Start(iPhone: true);

            Assert.Equal(MobilePlatformID.iOS, Device.DeviceInfo.OSPlatform);
            Assert.Equal(2, DeviceManager.Devices.Count);
            // The start panel with the phone choice is hidden once a phone is picked.
            Assert.False(Find<GPanel>(Form, "pnlStart").Visible);
            Assert.False(Field<GButton>(Form, "btnCollaborat").Visible);   // Wi-Fi transfer is for Android only
        }

        [Fact]
        public void TheDeviceListSwitchesToTheOtherPhone()
        {
            Start();
            // With both samples plugged, Single picks the one that is not the current Device, and
            // it throws if there is any other count.
            IMobileDevice iPhone = DeviceManager.Devices.Single(d => d != Device);

            // The handler opens the device list, whose rows are GButtons tagged with their device.
            Call(Form, "btnChangeDevice_Click", Form, EventArgs.Empty);
            IxtaDor.Controls.DeviceTootips list = Field<IxtaDor.Controls.DeviceTootips>(Form, "dtDevices");
            Assert.True(list.Visible);
            GButton row = list.Controls.OfType<GButton>().Single(b => b.Tag == iPhone);
            row.PerformClick();

            // Both the form's current device and the iPhone's connection must change, so picking
            // the row connects the iPhone and does not only select it.
            Until(() => MainForm.CurrentDevice == iPhone && iPhone.Connection.IsOnline);
            // The main pages hold one MainPage per device, and the active one must be the
            // iPhone's.
            Until(() => Field<GPageControl>(Form, "mainPages").ActivePage is MainPage p && p.Device == iPhone);
            Assert.True(Device.Connection.IsOnline);   // the first phone stays connected
        }

        [Fact]
        public void CancelStopsTheConnectAndShowsTheErrorPage()
        {
            // The ":wait" on Wait holds the connect at its first step, so the connecting page is
            // still up and IsConnecting is still true when Cancel is clicked.
            Script("android-1", "Wait:wait", "Online");
            Start(online: false);
            ConnectingPage connecting = Field<ConnectingPage>(Connect, "connectingPage");
            Until(() => Step == connecting && Device.Connection.IsConnecting);

            Call(connecting, "btnCancel_Click", connecting, EventArgs.Empty);

            // Cancel leads to the error page rather than back to the start, and leaves the
            // connection neither connecting nor online.
            Until(() => Step is ConnectErrorPage && !Device.Connection.IsConnecting);
            Assert.False(Device.Connection.IsOnline);
        }

        [Fact]
        public void RetryConnectsAgainAfterAFailure()
        {
            // Wait then Fail ends the first connect with status Failed, which ConnectPage shows as
            // its error page with the USB try button visible.
            Script("android-1", "Wait", "Fail");
            Start(online: false);
            Until(() => Step is ConnectErrorPage);
            Assert.Equal(DeviceConnectionStatus.Failed, Device.Connection.Status);
            Assert.True(Find<GButton>(Step, "btnUSBTry").Visible);

            // The new script takes effect on the retry below, and its Wait step brings the
            // connecting page back before the phone comes online.
            Script("android-1", "Wait", "Online");   // the phone's trouble is gone
            Call(Step, "btnRetry_Click", Step, EventArgs.Empty);

            Until(() => Device.Connection.IsOnline);
            Assert.IsType<ConnectingPage>(Step);
        }

        [Fact]
        public void ForgettingANonPhoneDeviceDropsItAndKeepsItsId()
        {
            // As in the cancel test, the held Wait step keeps the connecting page up, and the
            // not-a-phone link shows there.
            Script("android-1", "Wait:wait", "Online");
            Start(online: false);
            ConnectingPage connecting = Field<ConnectingPage>(Connect, "connectingPage");
            Until(() => Step == connecting && Find<GLinkLabel>(connecting, "lklabNotPhone").Visible);
            // The link asks for confirmation in a MessageForm, so the Yes answer is registered
            // before the click that opens it.
            Answer("MessageForm", DialogResult.Yes);

            Call(connecting, "lklabNotPhone_LinkClicked", connecting, null);

            // Confirming stores the sample's device id as the non-phone device id in the app
            // config.
            Assert.Equal("FD-AND-0001", TGConfig.AppConfig.System.NonPhoneDeviceID);
            // The device leaves DeviceManager's list, and the form moves its current device away,
            // drops that device's MainPage and stops counting it as a phone.
            Assert.DoesNotContain(Device, DeviceManager.Devices);
            Until(() => MainForm.CurrentDevice != Device);
            Assert.DoesNotContain(Field<GPageControl>(Form, "mainPages").Pages.OfType<MainPage>(), p => p.Device == Device);
            Assert.False(Form.CheckIsPhoneDevice(Device));
            // The dropped device's connect is still held at Wait, so it is cancelled here to end
            // with the test.
            Device.Connection.CancelConnect();
        }

        [Fact]
        public void AndroidAuthorizationIsAskedAgainFromTheAuthPage()
        {
            // NeedAuth stops the connect on the Android auth page, and the page's retry button
            // leads on to the Online step.
            Script("android-1", "Wait", "NeedAuth", "Online");
            Start(online: false);
            Until(() => Step is SetupAuthPage);
            Assert.False(Device.Connection.IsOnline);

            Call(Step, "btnRetry_Click", Step, EventArgs.Empty);

            Until(() => Device.Connection.IsOnline);
        }

        [Fact]
        public void IPhoneTrustPageWaitsUntilThePhoneTrustsThePC()
        {
            // The trust step is held with ":wait" until Authorize, so the trust page stays on show
            // without any retry click.
            Script("ios-1", "Wait", "NeedAuth:wait", "Online");
            Start(iPhone: true, online: false);
            Until(() => Step is iOSSetupAuthPage);
            // The condition never holds, so this waits out the 500 ms before checking that the
            // held trust step has kept the phone offline.
            WaitFor(() => false, 500);
            Assert.False(Device.Connection.IsOnline);

            Authorize("ios-1");

            Until(() => Device.Connection.IsOnline);
        }

        [Fact]
        public void IPhonePasscodePageRetriesOnceThePhoneIsUnlocked()
        {
            // Unlike the trust step, NeedPassword is not held with ":wait". The test unlocks with
            // Authorize and then presses the page's retry, in that order.
            Script("ios-1", "Wait", "NeedPassword", "Online");
            Start(iPhone: true, online: false);
            Until(() => Step is iOSNeedPasswordPage);
            Assert.Equal(DeviceConnectionStatus.NeedPassword, Device.Connection.Status);

            Authorize("ios-1");
            Call(Step, "btnRetry_Click", Step, EventArgs.Empty);

            Until(() => Device.Connection.IsOnline);
        }

        [Fact]
        public void UsbDebuggingStepShowsTheGuideForThePhonesMaker()
        {
            Syromex.DraveBex.USBDebugGuide.USBDebugMainPage guide = OpenUsbDebugGuide();
            // The guide is chosen for the sample phone's maker, whose name shows in one of its
            // labels.
            Assert.Contains(guide.Controls.OfType<GLabel>(), l => l.Text.Contains("Sample Maker"));
            Assert.Equal(DeviceConnectionStatus.NeedDebugMode, Device.Connection.Status);
        }

        // A phone that asks for USB debugging: the connection step's guide, once it shows.
        Syromex.DraveBex.USBDebugGuide.USBDebugMainPage OpenUsbDebugGuide()
        {
            // The script ends at NeedDebugMode, so the connection stays at that status with the
            // USB debugging page on show.
            Script("android-1", "Wait", "NeedDebugMode");
            Start(online: false);
            Until(() => Step is USBDebugPage);
            Syromex.DraveBex.USBDebugGuide.USBDebugMainPage guide = null;
            // The guide inside the page is filled in after the page shows, and the assignment
            // inside the predicate keeps the value that ended the wait.
            Until(() => (guide = Field<Syromex.DraveBex.USBDebugGuide.USBDebugMainPage>(Step, "usbPage")) != null);
            return guide;
        }

        // With no preferences file (a fresh HOME), the link is the host framework's own setting.
        [Fact]
        public void UsbDebuggingGuidesStillCantConnectOpensTheFrameworksConnectHelp()
        {
            Syromex.DraveBex.USBDebugGuide.USBDebugMainPage guide = OpenUsbDebugGuide();

            // The link's click is raised through its OnClick method, as a user click would raise
            // it.
            Call(Field<GLinkLabel>(guide, "lklConnectFailed"), "OnClick", EventArgs.Empty);

            // The host's open requests are written to links.log under the test's HOME, and the
            // framework's connect-help address must be among them.
            string links = Path.Combine(Home, ".local", "share", "stand-ins", "links.log");
            Assert.Contains("open https://support.example.com/connect-device-failed", File.ReadAllText(links));
        }

        [Fact]
        public void HelperAppInstallStepShowsItsPageUntilThePhoneAllowsIt()
        {
            // The confirm step is held with ":wait" until Authorize, as with the iPhone trust
            // step.
            Script("android-1", "Wait", "InstallDeamon_Confirm:wait", "Online");
            Start(online: false);
            Until(() => Step is DeamonConfirmPage);
            // The helper-app guide appears inside the page after the page itself, so both are
            // awaited before the phone allows the install.
            Until(() => Field<Syromex.DraveBex.USBDebugGuide.InstallDeamonMainPage>(Step, "deamonPage") != null);

            Authorize("android-1");

            Until(() => Device.Connection.IsOnline);
        }

        // Nothing in the program asks ConnectPage for this page (no connect result leads to it); it is shown as
        // ConnectPage.ShowPage does, and its Fix button reboots the phone out of recovery.
        [Fact]
        public void RecoveryPageFixRebootsTheIPhone()
        {
            Start(iPhone: true);
            Connect.ShowPage(DevicePageType.Recovery);
            Until(() => Step is iOSRecoveryPage);

            // The Fix button's click handler is named btnRepaire_Click.
            Call(Step, "btnRepaire_Click", Step, EventArgs.Empty);

            // Rebooting out of recovery takes the connection to Offline.
            Until(() => Device.Connection.Status == DeviceConnectionStatus.Offline);
        }

        [Fact]
        public void DetailsWindowCopiesTheDeviceDetailsToTheClipboard()
        {
            Start();
            DeviceInfoPageForNoiTunes page = InfoPage();
            // The handler runs when the DeviceDetailForm opens. It copies the details, then closes
            // the form with OK so that the link handler can return.
            Answer("DeviceDetailForm", f =>
            {
                Call(f, "miCopy_Click", null, EventArgs.Empty);
                f.DialogResult = DialogResult.OK;
            });

            Call(page, "labDetails_LinkClicked", null, null);

            // Answered confirms that the details window did open and that the handler above ran.
            Assert.True(Answered);
            string text = Clipboard.GetText();
            // The copied text must include a value from the sample phone's details.
            Assert.Contains("FDA0001PSN", text);
        }

        [Fact]
        public void ScreenPreviewShowsThePhoneScreenAndSavesIt()
        {
            Start();
            DeviceInfoPageForNoiTunes page = InfoPage();
            GButton save = Field<GButton>(page, "btnSaveScreen");
            // Refresh takes a screenshot from the phone, and the save button is enabled only once
            // that screenshot has arrived.
            Call(page, "btnRefresh_Click", null, EventArgs.Empty);
            Until(() => save.Enabled);

            // The save window opens in the user's Pictures folder (a missing one makes Mono's dialog stop on an error
            // box) and proposes a name; the user saves it into a folder of the test's HOME.
            string pictures = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            // made records whether this test created the Pictures folder, so the finally below
            // deletes only a folder it made and leaves one the user already had.
            bool made = !Directory.Exists(pictures);
            Directory.CreateDirectory(pictures);
            string dest = Path.Combine(Home, "shots");
            Directory.CreateDirectory(dest);
            Answer("DialogForm", f =>
            {
                // The proposed name sits in the dialog's file-name combo box, and prefixing the
                // shots folder turns it into a full path so that the file is saved there.
                ComboBox name = Controls(f).OfType<ComboBox>().Single(c => c.Text.StartsWith("screenshot_"));
                name.Text = Path.Combine(dest, name.Text);
                Controls(f).OfType<Button>().Single(b => b.Text == "Save").PerformClick();
            });
            try
            {
                // The save click opens the dialog modally, and the Answer above fills it in and
                // confirms it.
                Call(page, "btnSaveScreen_Click", null, EventArgs.Empty);
            }
            finally
            {
                if (made)
                    Directory.Delete(pictures, true);
            }

            // Exactly one screenshot file must result, the same size as the phone's screenshot.png
            // it was taken from.
            string[] saved = Directory.GetFiles(dest, "screenshot_*.png");
            Assert.Single(saved);
            using (var shot = new System.Drawing.Bitmap(saved[0]))
            using (var screen = new System.Drawing.Bitmap(Path.Combine(Phone("android-1"), "screenshot.png")))
                Assert.Equal(screen.Size, shot.Size);
        }

        // "Device not recognised?" on the welcome page, then its link to the Repair module: the host is asked to launch
        // that module (not installed here), then to download it.
        [Fact]
        public void NotRecognisedHelpAsksTheHostForTheRepairModule()
        {
            Start();
            // The welcome page's link makes the no-device help page the active page of the device
            // main page.
            Call(Field<WelcomePage>(DeviceMain, "welcomePage"), "lblUnDevice_LinkClicked", null, null);
            NoDeviceDetectedPage help = Field<NoDeviceDetectedPage>(DeviceMain, "noDevicePage");
            Assert.Same(help, Field<GPageControl>(DeviceMain, "devicePages").ActivePage);

            Call(help, "lkRepairiOS_LinkClicked", null, null);

            string log = File.ReadAllText(Path.Combine(Home, ".local", "share", "stand-ins", "modules.log"));
            // The module id is logged as its integer value followed by a colon, hence the cast.
            int repair = (int)SyroMex.DrFoneBackpMac.FunctionModuleID.kFunctionModuleID_Repair;
            Assert.Contains("launch " + repair + ":", log);
            Assert.Contains("download " + repair + ":", log);
        }

        /// <summary>
        /// Yields every control beneath parent, depth first, each control before its own children,
        /// but never parent itself. This finds the save dialog's controls however deeply they are
        /// nested.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<Control> Controls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control inner in Controls(child))
                    yield return inner;
            }
        }
    }
}
