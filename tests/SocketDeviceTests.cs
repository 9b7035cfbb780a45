/*
 * Pairs one Wi-Fi socket device with an in-process phone peer and lets every test in the class
 * share that live link. The tests check files sent each way, links, notifications and the mute
 * list. The fixture's constructor must run its steps in order: config, peer, BeginConnect, waiting
 * for the QR step, pairing, then waiting for the connect task. Tests poll with WaitUntil because
 * the peer and device answer on their own threads. Each test removes its event handlers so the
 * shared device does not carry them into later tests.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using SocketPhonePeer;
using Xunit;
using ZALRELIN.Configuration;
using ZALRELIN.Device;
using ZALRELIN.Device.SocketDevice;

namespace Tests
{
    /// <summary>
    /// Pairs part 008's Wi-Fi device with the loopback phone peer once, as the Collaborat pages
    /// do: a new device from SocketDeviceManager, BeginConnect, the QR code step, the phone's
    /// pairing message. Settings, history.db and the export folder live in a temp folder.
    /// </summary>
    public class SocketDeviceFixture : IDisposable
    {
        /// <summary>
        /// A unique root per run keeps the phone folder, config and export folder apart from other
        /// runs.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "SocketDeviceTests_" + Guid.NewGuid().ToString("N"));
        public readonly PhonePeer Peer;
        public readonly IMobileDevice Device;
        public readonly IAsyncTask ConnectTask;
        public Bitmap QRCode;

        public SocketDeviceFixture()
        {
            Directory.CreateDirectory(Path.Combine(Root, "phone", "DCIM"));
            Directory.CreateDirectory(Path.Combine(Root, "export"));
            // The config must exist before BaseConfig.Instance is read on the next line to set the
            // export folder.
            new BaseConfig(Path.Combine(Root, "config", "IxtaDor.ini"), 1, "IxtaDor", "IxtaDor");
            BaseConfig.Instance.WorkingDirectory.ExportFileDirectory = Path.Combine(Root, "export");
            Peer = new PhonePeer(Path.Combine(Root, "phone"), "Test phone");

            // The constructor blocks on this event until the step handler, which runs on another
            // thread, sees the QR step.
            ManualResetEvent qrShown = new ManualResetEvent(false);
            Device = SocketDeviceManager.NewSocketDevice();
            ConnectTask = Device.Connection.BeginConnect(DeviceConnectionToStatus.IsOnline, IntPtr.Zero, ConnectionOptions.None, null, Device);
            ConnectTask.StepChanged += (sender, e) =>
            {
                if ((ConnectionStep)e.Value == ConnectionStep.ScanQRCode)
                {
                    // UserValue is expected to hold the QR bitmap. If it does not, "as" leaves
                    // null, which the first test catches.
                    QRCode = e.UserValue as Bitmap;
                    qrShown.Set();
                }
            };
            // After 20 s the constructor goes on even without the QR step, and the tests then fail
            // on their asserts instead of hanging.
            qrShown.WaitOne(20000);
            // The peer pairs on the last port in PortList, giving up after 10 s.
            Peer.Pair(SocketDeviceManager.PortList[SocketDeviceManager.PortList.Count - 1], 10000);
            ConnectTask.WaitDone(20000);
        }

        /// <summary>
        /// The link stays up: 008 reopens its WebSocket after every close, so closing either side
        /// here would only start it retrying. The peer's threads end with the test process.
        /// </summary>
        public void Dispose()
        {
            Directory.Delete(Root, true);
        }
    }

    [Collection("BaseConfig")]
    public class SocketDeviceTests : IClassFixture<SocketDeviceFixture>
    {
        /// <summary>
        /// xUnit hands every test in the class the same fixture instance. History and the peer's
        /// received messages build up across tests, so checks look for an entry rather than a
        /// count.
        /// </summary>
        private readonly SocketDeviceFixture f;

        public SocketDeviceTests(SocketDeviceFixture fixture)
        {
            f = fixture;
        }

        private IMobileSocketDevice Socket
        {
            get { return (IMobileSocketDevice)f.Device; }
        }

        private static bool WaitUntil(Func<bool> condition, int timeout)
        {
            // The condition is checked before the deadline, so one already true returns at once.
            // With a 5000 ms timeout and 50 ms sleeps, it polls about 100 times before returning
            // false.
            DateTime end = DateTime.Now.AddMilliseconds(timeout);
            while (!condition())
            {
                if (DateTime.Now > end)
                    return false;
                Thread.Sleep(50);
            }
            return true;
        }

        [Fact]
        public void PairsThroughTheQRCodeAndComesOnline()
        {
            Assert.NotNull(f.QRCode);
            Assert.True(f.Device.Connection.IsOnline);
            Assert.True(f.ConnectTask.IsCompleted);
            // The device takes the peer's UUID as its PSN. Later tests use that UUID as the key
            // for history and notice records.
            Assert.Equal(f.Peer.UUID, f.Device.Connection.DeviceInfo.PSN);
            Assert.True(f.Peer.ChannelOpen);
            Assert.True(Socket.HasFilePermission);
        }

        [Fact]
        public void SentFileLandsInThePhonesFolder()
        {
            string file = Path.Combine(f.Root, "report.txt");
            File.WriteAllText(file, "quarterly figures");

            List<IFileItem> items = Socket.FileTransferManager.SendFiles(new string[] { file });

            Assert.True(items[0].GetFileTask().WaitDone(10000));
            // A file sent to the phone lands in the peer's Download folder.
            Assert.Equal("quarterly figures", File.ReadAllText(Path.Combine(f.Root, "phone", "Download", "report.txt")));
            Assert.True(WaitUntil(() => Array.Exists(f.Peer.Received, m => m.Contains("report.txt")), 5000));
            Assert.True(WaitUntil(() => SocketDeviceManager.HistoryRecords[f.Peer.UUID].Exists(i => i.Name == "report.txt" && i.Status == "Succeeded"), 5000));
        }

        [Fact]
        public void LinkIsSentAsALink()
        {
            // A URL sent as a message becomes a LINK item that is already Succeeded when
            // SendMessage returns.
            IFileItem item = Socket.FileTransferManager.SendMessage("https://example.org/page");

            Assert.Equal(ItemType.LINK, item.Type);
            Assert.Equal("Succeeded", item.Status);
            Assert.True(WaitUntil(() => Array.Exists(f.Peer.Received, m => m.Contains("\"HTTPLink\"") && m.Contains("https://example.org/page")), 5000));
        }

        [Fact]
        public void FileOfferedByThePhoneIsDownloadedToTheExportFolder()
        {
            File.WriteAllText(Path.Combine(f.Root, "phone", "DCIM", "note.txt"), "from the phone");
            IFileItem received = null;
            // Only FILE items are kept, so other data the device reports does not end the wait
            // early.
            ReceiveDateEventHandler handler = delegate(ItemType type, IFileItem item)
            {
                if (type == ItemType.FILE)
                    received = item;
            };
            Socket.FileTransferManager.ReceiveData += handler;
            try
            {
                f.Peer.PushFiles("DCIM/note.txt");
                Assert.True(WaitUntil(() => received != null, 5000));
                Assert.True(received.GetFileTask().WaitDone(10000));
            }
            finally
            {
                // The handler is removed even on failure, so the shared device does not call it in
                // later tests.
                Socket.FileTransferManager.ReceiveData -= handler;
            }
            // The received file lands in the export folder set in the fixture.
            Assert.Equal("from the phone", File.ReadAllText(Path.Combine(f.Root, "export", "note.txt")));
        }

        [Fact]
        public void PushedNotificationIsListedAndStored()
        {
            INoticeItem received = null;
            ReceiveNoticeEventHandler handler = delegate(INoticeItem item) { received = item; };
            Socket.NoticeManager.ReceiveNotice += handler;
            try
            {
                // The peer reports this display name for the package, and the device passes it on
                // as AppName.
                f.Peer.AppNames["com.example.chat"] = "Chat";
                f.Peer.PushNotification("com.example.chat", "Ann", "Lunch at one?");
                Assert.True(WaitUntil(() => received != null, 5000));
            }
            finally
            {
                Socket.NoticeManager.ReceiveNotice -= handler;
            }
            Assert.Equal("Chat", received.AppName);
            Assert.Equal("Lunch at one?", received.Text);
            // Notice records are returned keyed by device UUID.
            List<INoticeItem> stored = SocketDeviceManager.GetNoticeRecords(f.Peer.UUID)[f.Peer.UUID];
            Assert.Contains(stored, n => n.Title == "Ann" && n.Text == "Lunch at one?");
        }

        // A muted app's notifications are dropped; notifications arrive in order, so the one
        // after it shows the muted one was not passed on.
        [Fact]
        public void MutedAppsNotificationsAreDropped()
        {
            List<string> texts = new List<string>();
            // The handler runs on the device's receive thread, so the list is locked on every
            // access.
            ReceiveNoticeEventHandler handler = delegate(INoticeItem item) { lock (texts) texts.Add(item.Text); };
            Socket.NoticeManager.ReceiveNotice += handler;
            try
            {
                f.Peer.PushNotification("com.example.games", "Games", "first");
                // Waiting for "first" shows the app's notifications come through before it is
                // muted.
                Assert.True(WaitUntil(() => { lock (texts) return texts.Contains("first"); }, 5000));
                Socket.NoticeManager.AddToBlackList("com.example.games");

                f.Peer.PushNotification("com.example.games", "Games", "muted");
                f.Peer.PushNotification("com.example.mail", "Mail", "after");
                Assert.True(WaitUntil(() => { lock (texts) return texts.Contains("after"); }, 5000));
                Assert.DoesNotContain("muted", texts);

                // The app is taken off the list again, which shows unmuting works and leaves it
                // unmuted for later tests.
                Socket.NoticeManager.RemoveFromBlackList("com.example.games");
                f.Peer.PushNotification("com.example.games", "Games", "unmuted");
                Assert.True(WaitUntil(() => { lock (texts) return texts.Contains("unmuted"); }, 5000));
            }
            finally
            {
                Socket.NoticeManager.ReceiveNotice -= handler;
            }
        }
    }
}
