/*
 * Tests the device core without the UI: DeviceManager with a provider the test plugs and unplugs,
 * the connect state machine over a connection scripted in code, AsyncTask cancel and failure
 * results, and DownloadFileTask against a local HTTP server. StepConnection and TestDevice give
 * the manager a device whose only working part is its connection. TestProvider's Plug and Unplug
 * raise the manager's insert and remove events. Connect events may come from another thread, so
 * handlers record into locked lists or set wait handles that the test waits on with a timeout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;
using ZALRELIN.Device;
using ZALRELIN.Device.Connection;
using ZALRELIN.Device.Management;
using ZALRELIN.Tasks.Download;

namespace Tests
{
    public class DeviceCoreTests
    {
        /// <summary>
        /// A connection whose connect reports one step and then comes online, or, while NeedAuth
        /// is set, stops at NeedAuth until WaitReady clears it.
        /// </summary>
        private class StepConnection : DeviceConnection
        {
            /// <summary>
            /// Set on the test thread and read inside the connect task, which may run on another
            /// thread, hence volatile.
            /// </summary>
            public volatile bool NeedAuth;

            public StepConnection(DeviceBaseInfo info)
                : base(info, DeviceConnectionMode.Cable)
            {
            }

            /// <summary>
            /// The task reports one step, NeedAuth or Wait, and returns true either way, so the
            /// connect always completes. Only a set NeedAuth leaves Status at NeedAuth; otherwise
            /// the connection ends Online, as the first test expects.
            /// </summary>
            public override AsyncTask GetBeginConnectTask(DeviceConnectionToStatus toStatus, IntPtr wndOwner, ConnectionOptions options, SyncCompletedHandler completed, object userState)
            {
                return new AsyncTask(delegate(AsyncTask task, object state)
                {
                    OnConnectStepChanged(NeedAuth ? ConnectionStep.NeedAuth : ConnectionStep.Wait);
                    if (NeedAuth)
                    {
                        Status = DeviceConnectionStatus.NeedAuth;
                    }
                    return true;
                }, null, completed, userState);
            }

            /// <summary>
            /// WaitReady ends here. Clearing NeedAuth and returning true lets the second test see
            /// the device come online.
            /// </summary>
            protected override bool DoWaitReady(ZALRELIN.Tasks.IAsyncTaskExecution task, WaitReadyState expectState, IntPtr wndOwner, ConnectionOptions options)
            {
                NeedAuth = false;
                return true;
            }
        }

        private class TestDevice : IMobileDevice
        {
            private readonly StepConnection connection;

            public TestDevice(string id)
            {
                connection = new StepConnection(new DeviceBaseInfo(id, "Test phone", "T1", "Brand", "Maker", id, MobilePlatformID.Android, "9", id, true));
            }

            public IDeviceConnection Connection { get { return connection; } }
            /// <summary>
            /// A new DeviceInfo is built from the connection's base info on each read.
            /// </summary>
            public IDeviceInfo DeviceInfo { get { return new DeviceInfo(connection.DeviceInfo); } }
            public DeviceCapacitabilities Capacitabilities { get { return DeviceCapacitabilities.Apps; } }
            public bool IsStorageExists { get { return false; } }
            /// <summary>
            /// This and the other managers are null, and the tests here use only the connection and
            /// its info.
            /// </summary>
            public IStorageSpaceInfos StorageInfos { get { return null; } }
            public IContactManager ContactManager { get { return null; } }
            public IMediaLibManager MediaManager { get { return null; } }
            public IMusicManager MusicManager { get { return null; } }
            public IVideoManager VideoManager { get { return null; } }
            public IRingtoneManager RingtoneManager { get { return null; } }
            public IPhotoManager PhotoManager { get { return null; } }
            public IFileManager FileManager { get { return null; } }
            public ISmsManager SmsManager { get { return null; } }
            public IAppManager AppManager { get { return null; } }
            public IAppDocumentManager AppDocumentManager { get { return null; } }
            public IDeviceSettings Settings { get { return null; } }
            public IDataStatistics Statistics { get { return null; } }
            public IDaemonManager DaemonManager { get { return null; } }
            public Bitmap GetScreenshot() { return null; }
            public void Dispose() { }
        }

        private class TestProvider : IDeviceProvider
        {
            /// <summary>
            /// Tests either change Present directly, so that only a scan finds the change, or call
            /// Plug and Unplug to raise the events.
            /// </summary>
            public readonly List<IMobileDevice> Present = new List<IMobileDevice>();

            public event DeviceListChangedEventHandler DeviceInserted;
            public event DeviceListChangedEventHandler DeviceRemoved;

            public IEnumerable<IMobileDevice> GetDevices()
            {
                // Returns a copy, so a later change to Present does not alter what a scan already
                // received.
                return Present.ToArray();
            }

            public void Plug(IMobileDevice device)
            {
                Present.Add(device);
                // Plug and Unplug raise the events directly and so need a handler attached; the
                // tests call them only after RegisterProvider.
                DeviceInserted(device);
            }

            public void Unplug(IMobileDevice device)
            {
                Present.Remove(device);
                DeviceRemoved(device);
            }
        }

        [Fact]
        public void PluggedDeviceConnectsThroughTheStateMachineAndLeavesOnUnplug()
        {
            TestProvider provider = new TestProvider();
            TestDevice device = new TestDevice("core-test-1");
            List<string> seen = new List<string>();
            // Only the test's own device is recorded, since DeviceManager is process-wide and may
            // report others.
            DeviceListChangedEventHandler inserted = d => { if (d == device) lock (seen) seen.Add("inserted"); };
            DeviceListChangedEventHandler removed = d => { if (d == device) lock (seen) seen.Add("removed"); };
            ManualResetEvent ended = new ManualResetEvent(false);
            DeviceConnectionStatus endStatus = DeviceConnectionStatus.None;
            // All four connection events are subscribed before the connect starts so that none is
            // missed, and the lock guards seen against the connect thread.
            device.Connection.BeginConnected += (s, e) => { lock (seen) seen.Add("begin"); };
            device.Connection.ConnectStepChanged += (s, e) => { lock (seen) seen.Add("step " + e.Step); };
            device.Connection.EndConnected += (s, e) => { endStatus = e.Status; lock (seen) seen.Add("end"); };
            // Connected is the last event of a successful connect, so its signal marks the end of
            // the sequence.
            device.Connection.Connected += (s, e) => { lock (seen) seen.Add("connected"); ended.Set(); };
            DeviceManager.DeviceInserted += inserted;
            DeviceManager.DeviceRemoved += removed;
            DeviceManager.RegisterProvider(provider);
            try
            {
                // The manager adds the device to Devices by the time Plug returns.
                provider.Plug(device);
                Assert.Contains(device, DeviceManager.Devices);

                DeviceConnectionHelper.BeginConnect(device.Connection, null);
                Assert.True(ended.WaitOne(5000));
                Assert.Equal(DeviceConnectionStatus.Online, endStatus);
                Assert.Equal(DeviceConnectionStatus.Success, endStatus);
                Assert.True(device.Connection.IsOnline);

                provider.Unplug(device);
                Assert.DoesNotContain(device, DeviceManager.Devices);
                // Expected order: inserted, begin, the single Wait step, end, then connected, and
                // removed only after the unplug.
                Assert.Equal(new[] { "inserted", "begin", "step Wait", "end", "connected", "removed" }, seen.ToArray());
            }
            finally
            {
                DeviceManager.DeviceInserted -= inserted;
                DeviceManager.DeviceRemoved -= removed;
                // The finally removes the handlers and provider, so a failed assertion does not
                // leave them on the shared manager.
                DeviceManager.UnregisterProvider(provider);
            }
        }

        [Fact]
        public void NeedAuthEndsTheConnectAndWaitReadyBringsTheDeviceOnline()
        {
            TestDevice device = new TestDevice("core-test-3");
            ((StepConnection)device.Connection).NeedAuth = true;
            List<DeviceConnectionStatus> ends = new List<DeviceConnectionStatus>();
            int connected = 0;
            device.Connection.EndConnected += (s, e) => { lock (ends) ends.Add(e.Status); };
            device.Connection.Connected += (s, e) => Interlocked.Increment(ref connected);

            // The connect task succeeds although the device stops at NeedAuth, because
            // StepConnection's body returns true either way.
            Assert.True(DeviceConnectionHelper.BeginConnect(device.Connection, null).WaitDone(5000));
            Assert.Equal(DeviceConnectionStatus.NeedAuth, device.Connection.Status);
            Assert.False(device.Connection.IsOnline);

            SyncCompletedEventArgs ready = null;
            // WaitReady runs DoWaitReady, which clears NeedAuth so that the connection reaches
            // Online.
            IAsyncTask wait = device.Connection.WaitReady(WaitReadyState.PairedOrTrust | WaitReadyState.Ready, IntPtr.Zero, ConnectionOptions.None, (s, e) => ready = e, null);
            Assert.True(wait.WaitDone(5000));
            Assert.Equal(SyncResult.Ready, ready.Result);
            Assert.True(device.Connection.IsOnline);
            // EndConnected fires twice, once for the connect stopped at NeedAuth and once when
            // WaitReady completes it. Connected fires only once, for the Online end.
            Assert.Equal(new[] { DeviceConnectionStatus.NeedAuth, DeviceConnectionStatus.Online }, ends.ToArray());
            Assert.Equal(1, connected);
        }

        [Fact]
        public void ScanFindsAProvidersDevicesAndDropsGoneOnes()
        {
            TestProvider provider = new TestProvider();
            TestDevice device = new TestDevice("core-test-2");
            DeviceManager.RegisterProvider(provider);
            try
            {
                // Added without an insert event, so only the scan below can find it.
                provider.Present.Add(device);
                Assert.True(DeviceManager.ScanDevices(true, null, null).WaitDone(5000));
                Assert.Contains(device, DeviceManager.Devices);
                provider.Present.Clear();
                // After Present is cleared, the second scan drops the device it no longer gets
                // from GetDevices.
                Assert.True(DeviceManager.ScanDevices(true, null, null).WaitDone(5000));
                Assert.DoesNotContain(device, DeviceManager.Devices);
            }
            finally
            {
                DeviceManager.UnregisterProvider(provider);
            }
        }

        [Fact]
        public void CancelledTaskCompletesWithCancelAndFailedWorkWithFailed()
        {
            ManualResetEvent running = new ManualResetEvent(false);
            SyncCompletedEventArgs cancelArgs = null;
            AsyncTask task = new AsyncTask(delegate(AsyncTask t, object s)
            {
                running.Set();
                // Sleep returns true while the task runs and false once it is cancelled, so this
                // loop keeps the task busy until Cancel.
                while (t.Sleep(20))
                {
                }
                return true;
            }, null, (s, e) => cancelArgs = e, "state");
            task.Start();
            Assert.True(running.WaitOne(5000));
            task.Cancel();
            // Wait reports that the task has finished, while WaitDone reports false because it
            // ended by cancel and not by success.
            Assert.True(task.Wait(5000));
            Assert.False(task.WaitDone());
            // The completion handler receives Cancelled as its result, with the user state "state"
            // passed through.
            Assert.Equal(SyncResult.Cancelled, cancelArgs.Result);
            Assert.True(cancelArgs.Cancelled);
            Assert.Equal("state", cancelArgs.UserState);

            SyncCompletedEventArgs failArgs = null;
            // The exception does not escape Run, which returns false. Its message reaches the
            // handler as ErrorText, with result Failed.
            AsyncTask failing = new AsyncTask(delegate(AsyncTask t, object s) { throw new InvalidOperationException("boom"); }, null, (s, e) => failArgs = e, null);
            Assert.False(failing.Run());
            Assert.Equal(SyncResult.Failed, failArgs.Result);
            Assert.Equal("boom", failArgs.ErrorText);
        }
    
        [Fact]
        public void DownloadTaskWritesTheServedFileAndReportsFullProgress()
        {
            // Binding to port 0 lets the system pick a free loopback port, which is read, released
            // and reused for the HTTP server.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            byte[] body = new byte[200000];
            // A fixed seed gives the same 200000 bytes on every run.
            new Random(7).NextBytes(body);
            HttpListener server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            // The server answers a single request on a pool thread and sets the content length, so
            // the download knows the total size.
            ThreadPool.QueueUserWorkItem(delegate
            {
                HttpListenerContext context = server.GetContext();
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            });
            // A fresh folder name for each run. The test never creates this folder and only
            // deletes it afterwards if it exists.
            string dir = Path.Combine(Path.GetTempPath(), "devcore-" + Guid.NewGuid().ToString("N"));
            try
            {
                double last = 0;
                DownloadFileTask task = new DownloadFileTask(Path.Combine(dir, "a.bin"), "http://127.0.0.1:" + port + "/a.bin", string.Empty, DownloadFileExistBehavior.Overwrite, null);
                // Only the last progress value is kept, and the download must end at 100 percent.
                task.AsyncProgressChanged += (s, e) => last = e.HiProgressPercentage;
                task.Start();
                Assert.True(task.WaitDone(10000));
                Assert.Equal(body, File.ReadAllBytes(task.DestFileName));
                Assert.Equal(100d, last);
            }
            finally
            {
                // The server is closed and the folder removed even when an assertion fails.
                server.Close();
                if (Directory.Exists(dir))
                {
                    Directory.Delete(dir, true);
                }
            }
        }
    }
}
