/*
 * Runs DeviceManager against the folder-backed provider on private copies of the android-1 and
 * ios-1 samples. The constructor copies both to a fresh temp root, points the roots variable at
 * it, registers the provider and scans, and Dispose undoes these steps. Tests pick the folder
 * devices out of the shared device list and connect them through DeviceConnectionHelper, checking
 * the status EndConnected reports. They then read or change the device's data or its folder and
 * check the files on disk.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;
using static Tests.ProgramHarness;
using ZALRELIN.Device;
using ZALRELIN.Device.Management;
using ZALRELIN.Device.Stubs;

namespace Tests
{
    // The stand-in phone: device folders under IXTADOR_DEVICE_ROOTS, found and connected through DeviceManager.
    // DeviceManager is process-wide, so tests that use it share one collection and run one at a time.
    [Collection("DeviceManager")]
    public class FolderDeviceTests : IDisposable
    {
        private readonly string root;

        public FolderDeviceTests()
        {
            // A unique root per test instance keeps each test's copies and changes apart from the
            // samples and from other runs.
            root = Path.Combine(Path.GetTempPath(), "folderdev-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            CopyDirectory(Path.Combine(SampleDir(), "android-1"), Path.Combine(root, "android-1"));
            CopyDirectory(Path.Combine(SampleDir(), "ios-1"), Path.Combine(root, "ios-1"));
            // Set before Register and the scan, so that both look under the new root.
            Environment.SetEnvironmentVariable(FolderDeviceProvider.RootsVariable, root);
            FolderDeviceProvider.Register();
            DeviceManager.ScanDevices(true, null, null);
        }

        public void Dispose()
        {
            // The provider is unregistered and the variable cleared before the root is deleted.
            FolderDeviceProvider.Unregister();
            Environment.SetEnvironmentVariable(FolderDeviceProvider.RootsVariable, null);
            Directory.Delete(root, true);
        }

        private static IMobileDevice[] FolderDevices()
        {
            // The list is copied before filtering, and only folder devices are kept, since the
            // process-wide list may hold devices of other providers.
            return DeviceManager.Devices.ToArray().Where(d => d.Connection is FolderDeviceConnection).ToArray();
        }

        private static IMobileDevice Device(MobilePlatformID platform)
        {
            // Single throws unless exactly one folder device has that platform.
            return FolderDevices().Single(d => d.DeviceInfo.OSPlatform == platform);
        }

        private static DeviceConnectionStatus Connect(IMobileDevice device)
        {
            DeviceConnectionStatus status = DeviceConnectionStatus.None;
            using (ManualResetEvent ended = new ManualResetEvent(false))
            {
                // The handler is attached before BeginConnect so the end cannot be missed, and
                // detached afterwards so a later connect cannot set the event after it is
                // disposed.
                DeviceConnectingEventHandler handler = delegate (object sender, DeviceConnectingEventArgs e) { status = e.Status; ended.Set(); };
                device.Connection.EndConnected += handler;
                DeviceConnectionHelper.BeginConnect(device.Connection, null);
                Assert.True(ended.WaitOne(5000));
                device.Connection.EndConnected -= handler;
            }
            // The status EndConnected carried: Online on success, or the status where the connect
            // stopped.
            return status;
        }

        // Both sample devices are found; the Android one connects and its photos, songs, contacts
        // and messages are listed; a song added lands in its Music folder and deleting it removes the file.
        [Fact]
        public void FindsConnectsListsAndChangesAFolderDevice()
        {
            Assert.Equal(2, FolderDevices().Length);
            IMobileDevice device = Device(MobilePlatformID.Android);
            Assert.Equal(DeviceConnectionStatus.Online, Connect(device));
            Assert.True(device.Connection.IsOnline);

            Assert.True(device.PhotoManager.Load(null, null).WaitDone(5000));
            // These counts and names come from the android-1 sample's data.
            Assert.Equal(4, device.PhotoManager.PhotoCount);
            Assert.Equal(new[] { "Camera", "Holiday" }, device.PhotoManager.Folders.Select(f => f.Title).ToArray());
            Assert.True(device.MusicManager.Load(null, null).WaitDone(5000));
            Assert.Contains("Morning Light", device.MusicManager.Musics.Select(m => m.Title));
            Assert.Equal(3, device.MusicManager.Musics.Count);
            Assert.True(device.ContactManager.Load(null, null).WaitDone(5000));
            Assert.Equal(10, device.ContactManager.Contacts.Count);
            Assert.True(device.SmsManager.Threads.Load(null, null).WaitDone(5000));
            Assert.Equal(3, device.SmsManager.Threads.Count);

            string musicDir = Path.Combine(root, "android-1", "storage", "Music");
            // Add takes a path on the phone, and the file check below shows it maps to the
            // folder's storage/Music directory.
            IAudio song = device.MusicManager.Musics.Add("/storage/emulated/0/Music/New_Song.mp3", MediaCategoryType.Music);
            // Put fills the new song from an existing song file, and the title then comes from
            // that content, not from the new file name.
            Assert.True(song.Put(FileProvider.FromFile(Path.Combine(musicDir, "Blue_Hour.mp3")), null, null).WaitDone(5000));
            Assert.True(File.Exists(Path.Combine(musicDir, "New_Song.mp3")));
            Assert.Equal("Blue Hour", song.Title);
            // library.json must list the added song's file.
            Assert.Contains("New_Song.mp3", File.ReadAllText(Path.Combine(root, "android-1", "library.json")));

            // Delete only marks the song. The save removes its file, its list entry and its
            // library.json entry.
            song.Delete();
            Assert.True(song.Save(null, null).WaitDone(5000));
            Assert.False(File.Exists(Path.Combine(musicDir, "New_Song.mp3")));
            Assert.DoesNotContain(song, device.MusicManager.Musics);
            Assert.DoesNotContain("New_Song.mp3", File.ReadAllText(Path.Combine(root, "android-1", "library.json")));
        }

        // The iOS sample (an IOSDevice, as 007's repair needs) stops at NeedAuth; WaitReady releases it and the device comes online.
        [Fact]
        public void NeedAuthIsReleasedByWaitReady()
        {
            IMobileDevice device = Device(MobilePlatformID.iOS);
            Assert.IsAssignableFrom<ZALRELIN.Device.IOS.IOSDevice>(device);
            // The iOS sample's connect ends at NeedAuth rather than Online.
            Assert.Equal(DeviceConnectionStatus.NeedAuth, Connect(device));
            SyncResult result = SyncResult.Failed;
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                // The completion handler records the result and signals, since WaitReady runs
                // asynchronously.
                device.Connection.WaitReady(WaitReadyState.PairedOrTrust | WaitReadyState.Ready, IntPtr.Zero, ConnectionOptions.None,
                    delegate (object sender, SyncCompletedEventArgs e) { result = e.Result; done.Set(); }, null);
                Assert.True(done.WaitOne(5000));
            }
            Assert.Equal(SyncResult.Ready, result);
            Assert.Equal(DeviceConnectionStatus.Online, device.Connection.Status);
        }

        // Copying a device folder in plugs a device in; deleting it unplugs it.
        [Fact]
        public void DeviceFolderAppearingAndGoingRaisesInsertAndRemove()
        {
            IMobileDevice inserted = null;
            IMobileDevice removed = null;
            using (ManualResetEvent insertedEvent = new ManualResetEvent(false))
            using (ManualResetEvent removedEvent = new ManualResetEvent(false))
            {
                // Only folder devices are recorded, because other providers on the shared manager
                // may raise events too.
                DeviceListChangedEventHandler onInsert = delegate (IMobileDevice d) { if (d.Connection is FolderDeviceConnection) { inserted = d; insertedEvent.Set(); } };
                DeviceListChangedEventHandler onRemove = delegate (IMobileDevice d) { if (d.Connection is FolderDeviceConnection) { removed = d; removedEvent.Set(); } };
                DeviceManager.DeviceInserted += onInsert;
                DeviceManager.DeviceRemoved += onRemove;
                try
                {
                    string copy = Path.Combine(root, "android-2");
                    // Copying a device folder into the root plugs a new device without a rescan.
                    CopyDirectory(Path.Combine(root, "android-1"), copy);
                    Assert.True(insertedEvent.WaitOne(5000));
                    Assert.Equal(3, FolderDevices().Length);

                    Directory.Delete(copy, true);
                    Assert.True(removedEvent.WaitOne(5000));
                    // The removed device must be the very instance that was inserted.
                    Assert.Same(inserted, removed);
                    Assert.Equal(2, FolderDevices().Length);
                    // Measuring the unplugged phone's storage makes no folder of it again.
                    Assert.True(removed.StorageInfos.Load().WaitDone(5000));
                    Assert.False(Directory.Exists(copy));
                }
                finally
                {
                    DeviceManager.DeviceInserted -= onInsert;
                    DeviceManager.DeviceRemoved -= onRemove;
                }
            }
        }
    }
}
