using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IxtaDor;
using IxtaDor.DeviceRes.Photo;
using FeedbackServer;
using WUL.Ctrls;
using Xunit;
using ZALRELIN.Common;
using ZALRELIN.UI.Main;
using static Tests.ProgramHarness;

namespace Tests
{
    // The account, purchase, help, preferences, feedback and trial jobs of the main window, through its own
    // buttons and menu items, on the Android sample phone as an unregistered user. The sign-in, licence and
    // purchase stand-ins never authorize and sell nothing; they record what their windows show (waf.log).
    public class AccountTests : ProgramTest
    {
        private string WafLog
        {
            get
            {
                string log = Path.Combine(Home, ".local", "share", "stand-ins", "waf.log");
                return File.Exists(log) ? File.ReadAllText(log) : "";
            }
        }

        private Exception clickError;
        private readonly System.Windows.Forms.Timer watchdog = new System.Windows.Forms.Timer { Interval = 1000 };
        private readonly System.Collections.Generic.Dictionary<Form, DateTime> opened = new System.Collections.Generic.Dictionary<Form, DateTime>();

        // A dialog left unanswered for 20 s is closed (and fails the test), so a click never hangs the run.
        public AccountTests()
        {
            watchdog.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
                {
                    if (!opened.ContainsKey(f))
                        opened[f] = DateTime.Now;
                    else if (DateTime.Now - opened[f] > TimeSpan.FromSeconds(20))
                    {
                        clickError = clickError ?? new Exception("unanswered " + f.GetType().Name);
                        f.DialogResult = DialogResult.Cancel;
                    }
                }
            };
            watchdog.Start();
        }

        public override void Dispose()
        {
            watchdog.Dispose();
            base.Dispose();
            Assert.Null(clickError);
        }

        // Clicks a button or menu item from the message loop, as the user does (a modal window it opens then
        // runs its own loop outside the dialog answerer). An error in the click fails the test.
        private void Click(Action click)
        {
            Form.BeginInvoke((Action)delegate
            {
                try { click(); }
                catch (Exception ex) { clickError = ex; }
            });
        }

        private void UntilClicked(Func<bool> done)
        {
            Until(() => clickError != null || done());
            Assert.Null(clickError);
        }

        // Register (top-bar login button and the Main menu item): nobody is signed in, so the sign-in window opens.
        [Fact]
        public void Login_OpensTheSignInWindow()
        {
            Start();
            Answer("MessageBoxForm", DialogResult.OK);
            Answer("MessageBoxForm", DialogResult.OK);

            Click(() => Field<GButton>(Form, "btnUserLogin").PerformClick());
            Click(() => Field<ToolStripMenuItem>(Form, "mainRegister").PerformClick());

            UntilClicked(() => Answered && WafLog.Split('\n').Count(l => l.Contains("Signing in is not available")) == 2);
        }

        // Buy Now: the purchase window of the host framework opens for the Android licence; nothing is bought.
        [Fact]
        public void BuyNow_OpensThePurchaseForTheAndroidLicenceAndStaysUnpaid()
        {
            Start();
            Answer("MessageBoxForm", DialogResult.OK);

            Click(() => Field<GButton>(Form, "btnBuyNow").PerformClick());

            UntilClicked(() => Answered && WafLog.Contains("Purchasing " + RegisterHelper.AndroidPurchaseId + " is not available"));
            Assert.False(RegisterHelper.Registered);
        }

        // Help > Support Center: the link comes from the host framework's settings and goes to the link stand-in,
        // which writes it to its log for the user to read.
        [Fact]
        public void SupportCenter_OpensTheFrameworksSupportLink()
        {
            string prefs = Path.Combine(Home, "Library", "Preferences");
            Directory.CreateDirectory(prefs);
            File.WriteAllText(Path.Combine(prefs, "com.syromex.mac-drfoneframe.plist"),
                "<plist version=\"1.0\"><dict><key>SupportURL</key><string>https://support.example/transfer</string></dict></plist>");
            Start();

            Click(() => Field<ToolStripMenuItem>(Form, "helpSupportCenter").PerformClick());

            string links = Path.Combine(Home, ".local", "share", "stand-ins", "links.log");
            UntilClicked(() => File.Exists(links) && File.ReadAllText(links).Contains("open https://support.example/transfer"));
        }

        // The settings button opens Preferences; OK saves the Android media folder and the storage choice.
        [Fact]
        public void Preferences_SavesTheAndroidMediaFolderChoice()
        {
            Start();
            Answer("PreferencesForm", f =>
            {
                Find<GTextBox>(f, "txtMusicPath").Text = "Music/Pop";
                Find<GRadioButton>(f, "rbinnerCard").Checked = true;
                Find<GButton>(f, "btnOk").PerformClick();
            });

            Click(() => Field<GButton>(Form, "btnSettings").PerformClick());

            UntilClicked(() => Answered && !Application.OpenForms.OfType<PreferencesForm>().Any());
            Assert.Equal("Music/Pop", TGConfig.AppConfig.DeviceMediaPath.MusicPath);
            Assert.True(TGConfig.AppConfig.DeviceMediaPath.SyncToDeviceCard);
            Assert.False(TGConfig.AppConfig.DeviceMediaPath.SyncToDeviceExtendCard);
            string ini = Directory.GetFiles(Path.Combine(Home, ".config"), "*.ini", SearchOption.AllDirectories)
                .Single(p => File.ReadAllText(p).Contains("DeviceMediaPathSection"));
            Assert.Contains("MusicPath=Music/Pop", File.ReadAllText(ini));
        }

        // The feedback window (its button stays hidden) sends the comment through the mail relay of the
        // loopback feedback server.
        [Fact]
        public void Feedback_TheCommentReachesTheMailRelay()
        {
            string data = TempDir("feedback");
            using (var server = new LoopbackFeedbackServer(data))
            {
                Environment.SetEnvironmentVariable("SYMELIO_SERVER_URL", server.BaseUrl);
                try
                {
                    Start();
                    Answer("FeedBackForm", f =>
                    {
                        Find<GTextBox>(f, "txtEmail").Text = "ann@example.org";
                        Find<GTextBox>(f, "txtContent").Text = "The songs play without sound.";
                        Find<GButton>(f, "btnSend").PerformClick();
                    });

                    Click(() => Call(Form, "btnFeedback_Click", Form, EventArgs.Empty));

                    string mails = Path.Combine(data, "mails");
                    UntilClicked(() => Directory.Exists(mails) && Directory.GetFiles(mails).Any(m => File.ReadAllText(m).Contains("The songs play without sound.")));
                }
                finally
                {
                    Environment.SetEnvironmentVariable("SYMELIO_SERVER_URL", null);
                }
            }
        }

        // An unregistered user starts with the trial counts as coded (10 photo jobs, 40 Wi-Fi transfers, no app
        // exports). With the photo count used up, adding photos shows the trial window without "continue"; its
        // Buy Now opens the purchase window, and nothing is added.
        [Fact]
        public void Trial_UsedUpShowsTheBuyWindowAndTheJobDoesNotRun()
        {
            Start();
            Assert.False(RegisterHelper.Registered);
            Assert.Equal(10, TryUseHelper.ReadLeftTimes("AndroidPhoto"));
            Assert.Equal(40, TryUseHelper.ReadLeftTimes("FileTransfer"));
            Assert.False(TryUseHelper.ContainKey("AndroidApp"));
            TryUseHelper.WriteLeftTimes("AndroidPhoto", 0);

            PhotoMainPage photos = Open<PhotoMainPage>(PageType.Photo);
            GCustomTreeView tree = Field<GCustomTreeView>(photos, "tvRes");
            Until(() => tree.Nodes.OfType<AlbumNode>().Any(n => n.Album != null && n.Album.Title == "Holiday"));
            AlbumNode holiday = tree.Nodes.OfType<AlbumNode>().Single(n => n.Album != null && n.Album.Title == "Holiday");
            tree.SelectedNode = holiday;
            PhotoPage page = (PhotoPage)holiday.ResPage;
            Until(() => page.Visible);
            string photo = Path.Combine(Home, "sunset.jpg");
            File.Copy(Path.Combine(Phone("android-1"), "storage", "DCIM", "Camera", "IMG_0001.jpg"), photo);

            bool? continueShown = null;
            Answer("TrialTipForm", f =>
            {
                continueShown = Find<GButton>(f, "btnContinueTrial").Visible;
                f.BeginInvoke((Action)(() => Find<GButton>(f, "btnBuyNow").PerformClick()));
            });
            Answer("MessageBoxForm", DialogResult.OK);

            page.AddPhotoFiles(new[] { photo }, "Photos_AddFile");

            Until(() => Answered && !Application.OpenForms.Cast<Form>().Any(f => f.GetType().Name == "TrialTipForm"));
            Assert.False(continueShown);
            Assert.Contains("Purchasing " + RegisterHelper.AndroidPurchaseId + " is not available", WafLog);
            WaitFor(() => false, 1000);
            Assert.False(File.Exists(Path.Combine(Phone("android-1"), "storage", "Pictures", "Holiday", "sunset.jpg")));
        }
    }
}
