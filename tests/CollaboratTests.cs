using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using IxtaDor;
using IxtaDor.DeviceRes;
using IxtaDor.DeviceRes.Collaborat;
using SocketPhonePeer;
using WUL.Ctrls;
using Xunit;
using static Tests.ProgramHarness;
using ZALRELIN.Device;
using ZALRELIN.Device.SocketDevice;

namespace Tests
{
    // The Collaborate jobs (Wi-Fi transfer and notifications) from the main window's Collaborate button, after the
    // Android choice, against the loopback phone app (stubs/SocketPhonePeer) whose storage is a temp folder.
    public class CollaboratTests : ProgramTest
    {
        // Peers stay up until the process ends: 008 reopens its WebSocket after every close.
        private static readonly List<PhonePeer> peers = new List<PhonePeer>();
        private readonly string phoneDir = TempDir("wifi-phone");
        private readonly PhonePeer peer;

        public CollaboratTests()
        {
            Directory.CreateDirectory(Path.Combine(phoneDir, "DCIM"));
            peer = new PhonePeer(phoneDir, "Test phone");
            peers.Add(peer);
        }

        public override void Dispose()
        {
            // The Wi-Fi device is a static of the page; the next test starts without one, as the program does.
            CollaboratMainForm.SocketDevice = null;
            try { Directory.Delete(phoneDir, true); } catch (IOException) { }
            base.Dispose();
        }

        // Start with the Android choice; 008's statics (history.db path, cached tables) start afresh under this HOME,
        // as in a new run of the program.
        private void StartAndroid()
        {
            Start();
            typeof(SocketDeviceManager).Assembly.GetType("ZALRELIN.Device.SocketDevice.DBHelper").TypeInitializer.Invoke(null, null);
            foreach (string name in new[] { "appList", "historyDevices", "historyRecords" })
                typeof(SocketDeviceManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        // The main window's Collaborate button.
        private CollaboratMainForm OpenCollaborat()
        {
            Call(Form, "btnDevice_Click", Field<GButton>(Form, "btnCollaborat"), EventArgs.Empty);
            CollaboratMainForm page = null;
            Until(() => (page = Field<GPageControl>(Page, "naviPages").Pages.OfType<CollaboratMainForm>().FirstOrDefault()) != null && page.Visible);
            return page;
        }

        // The phone scans the PC's QR code: it sends its pairing message to the port the PC listens on.
        private void ScanQRCode()
        {
            int port = SocketDeviceManager.PortList.Last();
            new Thread(() => peer.Pair(port, 10000)) { IsBackground = true }.Start();
        }

        // A phone paired in an earlier run: the Collaborate page pairs again by itself, showing its QR code in the
        // pairing box, which the phone scans; returns the page's function panel, online.
        private CollaboratFunctionMainForm Paired()
        {
            StartAndroid();
            TGConfig.AppConfig.System.IsFirstConnection = false;
            Answer("CPairingBox", f =>
            {
                Assert.NotNull(Find<GImage>(f, "imgImage").Image);
                ScanQRCode();
            });
            CollaboratFunctionMainForm panel = Field<CollaboratFunctionMainForm>(OpenCollaborat(), "functionMainForm");
            Until(() => Answered && panel.IsDeviceOnline);
            // The pairing connect ends once its listener sees the phone online (within half a second).
            Until(() => !Field<bool>(CollaboratMainForm.SocketDevice.Connection, "connectPending"));
            return panel;
        }

        private static List<T> Items<T>(Control list) where T : Control
        {
            return list.Controls.Cast<Control>().SelectMany(c => c is T ? new[] { c } : c.Controls.Cast<Control>()).OfType<T>().ToList();
        }

        private GCustomListBox TransferList(CollaboratFunctionMainForm panel)
        {
            return Find<GCustomListBox>(Field<CTransferForm>(panel, "transferForm"), "clbMsgList");
        }

        // The notification panel after the user lets the phone mirror notifications (the phone opens its settings
        // page, where the person turns it on).
        private NMsgListPage Authorized(CollaboratFunctionMainForm panel)
        {
            Call(Field<NAuthorizePage>(panel, "msgAuthorizePage"), "btnSet_Click", null, EventArgs.Empty);
            NMsgListPage list = null;
            Until(() => (list = Field<NMsgListPage>(panel, "msgListPage")) != null && Field<GPageControl>(panel, "pcMsg").ActivePage == list);
            Assert.Contains("android.settings.ACTION_NOTIFICATION_LISTENER_SETTINGS", peer.Actions);
            return list;
        }

        private List<MsgListItem> Notices(NMsgListPage list)
        {
            return Find<GCustomListBox>(list, "clbMsg").GControls.Cast<Control>().OfType<MsgListItem>().ToList();
        }

        private MsgListItem Pushed(NMsgListPage list, string package, string title, string text)
        {
            peer.PushNotification(package, title, text);
            MsgListItem item = null;
            Until(() => (item = Notices(list).FirstOrDefault(i => i.NoticeItem.Text == text)) != null);
            return item;
        }

        [Fact]
        public void PairsThroughTheGuide()
        {
            StartAndroid();
            CollaboratMainForm page = OpenCollaborat();
            CollaboratGuideMainForm guide = Field<CollaboratGuideMainForm>(page, "guideMainForm");
            Until(() => guide.Visible && Field<CollaboratSteps1>(guide, "collaboratSteps1") != null);
            Call(Field<CollaboratSteps1>(guide, "collaboratSteps1"), "btnStart_Click", null, EventArgs.Empty);
            Call(Field<CollaboratSteps2>(guide, "collaboratSteps2"), "btnInstall_Click", null, EventArgs.Empty);
            Call(Field<CollaboratSteps3>(guide, "collaboratSteps3"), "btnContinue_Click", null, EventArgs.Empty);

            // Step 4 draws the QR code; the phone scans it; step 5 sees the storage permission and the guide ends.
            CollaboratSteps4 step4 = null;
            Until(() => (step4 = Field<CollaboratSteps4>(guide, "collaboratSteps4")) != null && step4.Visible && Find<GImage>(step4, "imgImage").Image != null);
            ScanQRCode();
            CollaboratFunctionMainForm panel = null;
            Until(() => (panel = Field<CollaboratFunctionMainForm>(page, "functionMainForm")) != null && panel.Visible && panel.IsDeviceOnline);

            Assert.Equal(peer.UUID, CollaboratMainForm.SocketDevice.Connection.DeviceInfo.PSN);
            Assert.Equal("Test phone", Find<GLabel>(panel, "labDeviceName").Text);
            Assert.False(TGConfig.AppConfig.System.IsFirstConnection);
        }

        [Fact]
        public void RepairsTheConnection()
        {
            CollaboratFunctionMainForm panel = Paired();
            GButton repair = Find<GButton>(panel, "btnRepair");

            Call(panel, "btnRepair_Click", repair, EventArgs.Empty);
            Assert.False(repair.Enabled);
            Until(() => repair.Enabled);

            Assert.True(CollaboratMainForm.SocketDevice.Connection.IsOnline);
            Assert.Equal("Connected", Find<GLabel>(panel, "labDeviceState").Text);
            Assert.Equal("Test phone", Find<GLabel>(panel, "labDeviceName").Text);
        }

        [Fact]
        public void RepairsWithANewPhoneAfterThePairedOneHasGone()
        {
            CollaboratFunctionMainForm panel = Paired();
            peer.Dispose();
            Until(() => !CollaboratMainForm.SocketDevice.Connection.IsOnline);
            PhonePeer second = new PhonePeer(phoneDir, "New phone");
            peers.Add(second);

            Answer("CPairingBox", f => new Thread(() => second.Pair(SocketDeviceManager.PortList.Last(), 10000)) { IsBackground = true }.Start());
            Call(panel, "btnRepair_Click", Find<GButton>(panel, "btnRepair"), EventArgs.Empty);

            Until(() => Answered && panel.IsDeviceOnline && CollaboratMainForm.SocketDevice.Connection.DeviceInfo.PSN == second.UUID, 60000);
            Assert.Equal("New phone", Find<GLabel>(panel, "labDeviceName").Text);
        }

        [Fact]
        public void SendsALink()
        {
            CollaboratFunctionMainForm panel = Paired();
            CTransferForm transfer = Field<CTransferForm>(panel, "transferForm");
            Find<GTextBox>(transfer, "tbMsg").Text = "https://example.org/page";

            Call(transfer, "btnSend_Click", null, EventArgs.Empty);

            Until(() => peer.Received.Any(m => m.Contains("\"HTTPLink\"") && m.Contains("https://example.org/page")));
            TextListItem row = Items<TextListItem>(TransferList(panel)).Single();
            Assert.True(row.IsLink);
            Assert.Equal("", Find<GTextBox>(transfer, "tbMsg").Text);
        }

        [Fact]
        public void SendsADroppedFile()
        {
            CollaboratFunctionMainForm panel = Paired();
            CTransferForm transfer = Field<CTransferForm>(panel, "transferForm");
            string file = Path.Combine(Home, "report.txt");
            File.WriteAllText(file, "quarterly figures");

            Call(transfer, "pnlAddFile_DragDrop", transfer, new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { file }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));

            string landed = Path.Combine(phoneDir, "Download", "report.txt");
            Until(() => File.Exists(landed) && peer.Received.Any(m => m.Contains("report.txt")));
            Assert.Equal("quarterly figures", File.ReadAllText(landed));
            Assert.Single(Items<DocuListItem>(TransferList(panel)));
        }

        [Fact]
        public void ReceivesAMessageAndAFileAndResendsOne()
        {
            CollaboratFunctionMainForm panel = Paired();
            CTransferForm transfer = Field<CTransferForm>(panel, "transferForm");
            File.WriteAllText(Path.Combine(phoneDir, "DCIM", "note.txt"), "from the phone");

            peer.PushText("see you at one");
            peer.PushFiles("DCIM/note.txt");

            string exported = Path.Combine(Home, ".config", "Syromex", "DrFone", "PhoneManager", "note.txt");
            Until(() => File.Exists(exported) && Items<DocuPListItem>(TransferList(panel)).Count == 1);
            Assert.Equal("from the phone", File.ReadAllText(exported));
            Assert.Contains(Items<TextPListItem>(TransferList(panel)), i => i.MessageText == "see you at one");
            // The phone's file is on the phone's side: its avatar left of the file.
            DocuPListItem doc = Items<DocuPListItem>(TransferList(panel)).Single();
            Assert.True(Find<GImage>(doc, "imgUser").Left < Find<GPanel>(doc, "pnlDocu").Left);

            // Resend of a sent file sends it again.
            string file = Path.Combine(Home, "plan.txt");
            File.WriteAllText(file, "first");
            Call(transfer, "pnlAddFile_DragDrop", transfer, new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { file }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
            string landed = Path.Combine(phoneDir, "Download", "plan.txt");
            Until(() => peer.Received.Count(m => m.Contains("plan.txt")) == 1);
            File.WriteAllText(file, "second");
            Call(Items<DocuListItem>(TransferList(panel)).Single(), "linkResend_LinkClicked", null, null);
            Until(() => peer.Received.Count(m => m.Contains("plan.txt")) == 2);
            Assert.Equal("second", File.ReadAllText(landed));
        }

        [Fact]
        public void MirrorsNotificationsOnceAuthorized()
        {
            CollaboratFunctionMainForm panel = Paired();
            NMsgListPage list = Authorized(panel);
            peer.AppNames["com.example.chat"] = "Chat";

            MsgListItem item = Pushed(list, "com.example.chat", "Ann", "Lunch at one?");

            Assert.Equal("Chat", Find<GLabel>(item, "labAppName").Text);
            Assert.Equal("Ann", Find<GLabel>(item, "labMsgTitle").Text);
            Assert.NotNull(Find<GImage>(item, "imgAppIcon").Image);
            // Refresh has no listener in the panel: the list stays as it is.
            Call(list, "btnRefresh_Click", null, EventArgs.Empty);
            Assert.Single(Notices(list));
        }

        [Fact]
        public void SetsUpNotificationsAgainAfterRepair()
        {
            CollaboratFunctionMainForm panel = Paired();
            Authorized(panel);
            // Mirroring turned off on the phone: after Re-pair the panel asks for it again, and the set-up asks the phone again.
            peer.NotifyPermission = false;
            Call(panel, "btnRepair_Click", Find<GButton>(panel, "btnRepair"), EventArgs.Empty);
            Until(() => Field<GPageControl>(panel, "pcMsg").ActivePage == Field<NAuthorizePage>(panel, "msgAuthorizePage"));
            Authorized(panel);
            Assert.Equal(2, peer.Actions.Count(a => a == "android.settings.ACTION_NOTIFICATION_LISTENER_SETTINGS"));
        }

        [Fact]
        public void DismissesOneNotification()
        {
            CollaboratFunctionMainForm panel = Paired();
            NMsgListPage list = Authorized(panel);
            MsgListItem first = Pushed(list, "com.example.chat", "Ann", "first");
            Pushed(list, "com.example.chat", "Ann", "second");

            Call(first, "btnClose_Click", null, EventArgs.Empty);

            Assert.Equal(new[] { "second" }, Notices(list).Select(i => i.NoticeItem.Text));
            // Stays dismissed: the stored notices no longer hold it.
            Assert.Equal(new[] { "second" }, SocketDeviceManager.GetNoticeRecords(peer.UUID)[peer.UUID].Select(n => n.Text));
        }

        [Fact]
        public void MutesAnApp()
        {
            CollaboratFunctionMainForm panel = Paired();
            NMsgListPage list = Authorized(panel);
            Pushed(list, "com.example.games", "Games", "new level");
            MsgListItem chat = Pushed(list, "com.example.chat", "Ann", "hello");
            MsgListItem games = Pushed(list, "com.example.games", "Games", "bonus");

            Call(games, "btnNotification_Click", null, EventArgs.Empty);

            Assert.Equal(new[] { "hello" }, Notices(list).Select(i => i.NoticeItem.Text));
            // Notifications of the muted app no longer come; the next one of another app does.
            peer.PushNotification("com.example.games", "Games", "muted");
            Pushed(list, "com.example.chat", "Ann", "after");
            Assert.DoesNotContain(Notices(list), i => i.NoticeItem.Text == "muted");
            // The app stays muted in the next run, which reads the stored app list afresh.
            typeof(SocketDeviceManager).GetField("appList", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Assert.True(SocketDeviceManager.AppList[peer.UUID].Single(a => a.PackageName == "com.example.games").MuteFlg);
        }

        [Fact]
        public void UnmutesAppsInTheMuteList()
        {
            CollaboratFunctionMainForm panel = Paired();
            NMsgListPage list = Authorized(panel);
            Call(Pushed(list, "com.example.games", "Games", "new level"), "btnNotification_Click", null, EventArgs.Empty);
            Call(Pushed(list, "com.example.mail", "Mail", "inbox"), "btnNotification_Click", null, EventArgs.Empty);

            // The mute list shows both apps; the user turns Games back on and saves.
            List<string> listed = null;
            Answer("CNotificationBox", f =>
            {
                List<NotificationListItem> apps = Find<GCustomListBox>(f, "clbAppListItmes").GControls.Cast<Control>().OfType<NotificationListItem>().ToList();
                listed = apps.Select(a => a.PackageName).OrderBy(p => p).ToList();
                Call(Find<GCheckBox>(apps.Single(a => a.PackageName == "com.example.games"), "cbSwitch"), "OnClick", EventArgs.Empty);
                Call(f, "btnSave_Click", null, EventArgs.Empty);
            });
            Call(list, "btnBlackList_Click", null, EventArgs.Empty);
            Assert.Equal(new[] { "com.example.games", "com.example.mail" }, listed);

            // The mute list now holds Mail only, and Games' notifications show again.
            Answer("CNotificationBox", f =>
            {
                listed = Find<GCustomListBox>(f, "clbAppListItmes").GControls.Cast<Control>().OfType<NotificationListItem>().Select(a => a.PackageName).ToList();
                f.Close();
            });
            Call(list, "btnBlackList_Click", null, EventArgs.Empty);
            Assert.Equal(new[] { "com.example.mail" }, listed);
            Pushed(list, "com.example.games", "Games", "back");
        }
    }
}
