/*
 * Runs the media jobs two ways: straight on the device library's objects in MediaTests, and
 * through the running program's music page in MediaPageTests. In MediaTests, IPhone wraps the
 * ios-1 folder as an IOSDevice that is never connected, Connected brings a folder phone online
 * first, and Run turns a job that reports through a completion callback into a blocking call.
 * MediaPageTests go through OpenMusic, which starts the program and waits until the songs page
 * lists the loaded songs. Results are read back from the phone folders' storage, library.json and
 * playlists.json, and from BASS's decoded levels.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Collections;
using IxtaDor;
using IxtaDor.DeviceRes.MediaCommon;
using IxtaDor.DeviceRes.Music;
using WUL.Ctrls;
using Un4seen.Bass;
using Xunit;
using static Tests.ProgramHarness;
using ZALRELIN.Device;
using ZALRELIN.Device.IOS;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Device.Management;
using ZALRELIN.Device.MediaRepair;
using ZALRELIN.Device.Stubs;

namespace Tests
{
    // Music and video jobs: the iOS media database check and repair (part 007) on the stand-in iPhone, and the
    // audio decoding the ringtone maker's waveform rests on.
    public class MediaTests : ProgramTest
    {
        // The stand-in iPhone as an IOSDevice: its folder's managers and the Apple link over its storage/.
        private IOSDevice IPhone()
        {
            // No connect step runs here, so the repair tests work on the folder's files without a
            // connection.
            FolderMobileDevice device = new FolderMobileDevice(Phone("ios-1"));
            AMDevice link = new AMDevice(device.Store.StorageDir, "FD-IOS-0001", "FolderPhone1,1", new Version(16, 1), "Sample iOS Phone");
            return new IOSDevice(device, link);
        }

        /// <summary>
        /// The caller's start lambda must hand the given handler to the job; if the handler is
        /// never called within 60 s the assert fails the test, otherwise the last reported
        /// arguments are returned.
        /// </summary>
        private static SyncCompletedEventArgs Run(Func<SyncCompletedHandler, IAsyncTask> start)
        {
            SyncCompletedEventArgs result = null;
            using (System.Threading.ManualResetEvent ended = new System.Threading.ManualResetEvent(false))
            {
                // The result is stored before the event is set, so it is in place once WaitOne
                // returns.
                start(delegate (object sender, SyncCompletedEventArgs e) { result = e; ended.Set(); });
                Assert.True(ended.WaitOne(60000));
            }
            return result;
        }

        // A folder device connected as the program connects it (the iPhone without its "trust" step).
        private FolderMobileDevice Connected(string name)
        {
            string dir = Phone(name);
            string json = Path.Combine(dir, "device.json");
            // Deleting the "NeedAuth" entry from the phone's device.json lets the connection
            // finish without the trust step.
            File.WriteAllText(json, File.ReadAllText(json).Replace("\"NeedAuth\",", string.Empty));
            FolderMobileDevice device = new FolderMobileDevice(dir);
            using (ManualResetEvent ended = new ManualResetEvent(false))
            {
                // The handler is attached before BeginConnect so an early end of the connection is
                // not missed.
                device.Connection.EndConnected += delegate { ended.Set(); };
                DeviceConnectionHelper.BeginConnect(device.Connection, null);
                Assert.True(ended.WaitOne(10000));
            }
            Assert.True(device.Connection.IsOnline);
            return device;
        }

        [Fact]
        public void ExportToOtherDevice_SongsOfAPlaylistLandOnTheOtherDevice()
        {
            FolderMobileDevice android = Connected("android-1");
            FolderMobileDevice iphone = Connected("ios-1");
            Assert.True(android.MusicManager.Load(null, null).WaitDone(10000));
            // Wrapped with their playlist, as the music pages hand them; a song listed twice is copied once.
            List<IAudio> picked = android.MusicManager.Musics.Where(m => m.Title != "Quiet Road").ToList();
            // The first song is wrapped a second time, so three entries go in for two distinct
            // songs.
            List<ExportPlaylistMedia> songs = picked.Concat(picked.Take(1)).Select(m => new ExportPlaylistMedia(m, null)).ToList();

            ExportToOtherDeviceTask task = new ExportToOtherDeviceTask(android, iphone, songs, "Road Trip", false, true);
            List<string> states = new List<string>();
            task.StatusTextChangedEventHandler += states.Add;
            task.Start();
            Assert.True(task.WaitDone(30000));

            // Two finished from three entries shows that the repeated song was copied once.
            Assert.Equal(2, task.FinishedCount);
            Assert.Equal(0, task.FailedCount);
            // Exactly two status texts are expected over the whole copy.
            Assert.Equal(2, states.Count);
            string music = Path.Combine(Phone("ios-1"), "storage", "iTunes_Control", "Music", "F00");
            Assert.True(File.Exists(Path.Combine(music, "Blue_Hour.mp3")));
            Assert.True(File.Exists(Path.Combine(music, "Morning_Light.mp3")));
            Assert.Contains("Blue_Hour.mp3", File.ReadAllText(Path.Combine(Phone("ios-1"), "library.json")));
            Assert.Contains("Road Trip", File.ReadAllText(Path.Combine(Phone("ios-1"), "playlists.json")));
        }

        [Fact]
        public void ExportToOtherDevice_DisconnectedTargetStopsTheCopy()
        {
            FolderMobileDevice android = Connected("android-1");
            // This iPhone is never passed to Connected, so it stays offline as the export target.
            FolderMobileDevice iphone = new FolderMobileDevice(Phone("ios-1"));
            ExportToOtherDeviceTask task = new ExportToOtherDeviceTask(null, android, iphone, MediaCategoryType.All);
            task.Start();
            task.WaitDone(30000);
            // The wait's result is ignored; the step the task ended on is what is checked.
            Assert.Equal(MediaExportImportTaskStep.DeviceDisconnected, task.TaskStep);
            Assert.Equal(0, task.FinishedCount);
        }

        [Fact]
        public void RepairMediaDatabase_CheckFindsBrokenDatabaseAndRepairLeavesConsistentOne()
        {
            IOSDevice iphone = IPhone();
            // The media files live under the device path, in the iTunes_Control folder that the
            // repair manager reads.
            string itunes = Path.Combine(iphone.BaseDevice.DevicePath, "iTunes_Control", "iTunes");
            Directory.CreateDirectory(itunes);
            // Text in place of a database and in place of the CDB gives the check two separate
            // findings to report together.
            File.WriteAllText(Path.Combine(itunes, "MediaLibrary.sqlitedb"), "not a database");
            File.WriteAllText(Path.Combine(itunes, "iTunesCDB"), "garbage");

            IMediaDBRepairManager manager = iphone.GetMediaDBRepairManager();
            SyncCompletedEventArgs check = Run(done => manager.Check(done, null));
            MediaDBCheckResult found = (MediaDBCheckResult)check.ErrorCode;
            // The check reports its findings as flags in ErrorCode, so the cast value can be
            // compared as a combination.
            Assert.Equal(MediaDBCheckResult.NoDBFile | MediaDBCheckResult.CDBProgram, found);

            SyncCompletedEventArgs repair = Run(done => manager.Repair(found, done, null));
            Assert.Equal(SyncResult.Success, repair.Result);
            // After the repair the database has a write-ahead log beside it, and the CDB file
            // begins with the four ASCII bytes "mhbd".
            Assert.True(File.Exists(Path.Combine(itunes, "MediaLibrary.sqlitedb-wal")));
            Assert.Equal("mhbd", Encoding.ASCII.GetString(File.ReadAllBytes(Path.Combine(itunes, "iTunesCDB")), 0, 4));

            // A second check on the repaired files returns zero, meaning nothing is left to
            // repair.
            Assert.Equal(0, Run(done => manager.Check(done, null)).ErrorCode);
        }

        [Fact]
        public void RepairMediaDatabase_NeverSetUpDeviceNeedsInit()
        {
            // No iTunes folder is created here, so the check reports NeedInit and a repair asked
            // for that result does not succeed.
            IMediaDBRepairManager manager = IPhone().GetMediaDBRepairManager();
            Assert.Equal((int)MediaDBCheckResult.NeedInit, Run(done => manager.Check(done, null)).ErrorCode);
            Assert.NotEqual(SyncResult.Success, Run(done => manager.Repair(MediaDBCheckResult.NeedInit, done, null)).Result);
        }

        [Fact]
        public void RepairMediaDatabase_SongFileMissingIsFoundAndItsEntryRemoved()
        {
            IOSDevice iphone = IPhone();
            IMediaDBRepairManager manager = iphone.GetMediaDBRepairManager();
            // A repair for a missing database builds one from the phone's songs first; its result
            // is not checked.
            Run(done => manager.Repair(MediaDBCheckResult.NoDBFile, done, null));
            // The song file is removed after the database lists it, so only its entry remains.
            File.Delete(Path.Combine(iphone.BaseDevice.DevicePath, "iTunes_Control", "Music", "F00", "SMPL1.mp3"));

            // The check ORs the CDB result (OK, 0x2) with the database result.
            MediaDBCheckResult found = (MediaDBCheckResult)Run(done => manager.Check(done, null)).ErrorCode;
            Assert.Equal(MediaDBCheckResult.NoMusicFile | MediaDBCheckResult.OK, found);
            Assert.Equal(SyncResult.Success, Run(done => manager.Repair(found, done, null)).Result);
            Assert.DoesNotContain("SMPL1.mp3", File.ReadAllText(Path.Combine(Phone("ios-1"), "library.json")));
            Assert.Equal(0, Run(done => manager.Check(done, null)).ErrorCode);
        }

        [Fact]
        public void RingtoneWaveform_WavIsDecodedToPeakLevels()
        {
            // One second of 8 kHz stereo: left a half-scale square wave, right silent for the first half.
            string wav = Path.Combine(Home, "tone.wav");
            // Two interleaved 16-bit values per frame, left then right, for 8000 frames.
            short[] samples = new short[8000 * 2];
            for (int i = 0; i < 8000; i++)
            {
                // The sign flips every 20 samples, a 40-sample period or 200 Hz at 8 kHz, always
                // at a level of 16384.
                samples[2 * i] = (short)((i / 20) % 2 == 0 ? 16384 : -16384);
                // Frames 0 to 3999 (the first 0.5 s) are silent on the right; from frame 4000 on
                // it is at full scale, 32767.
                samples[2 * i + 1] = (short)(i < 4000 ? 0 : 32767);
            }
            using (BinaryWriter w = new BinaryWriter(File.Create(wav)))
            {
                // The RIFF size counts everything after its own field: 36 header bytes plus 32000
                // data bytes gives 32036.
                w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + samples.Length * 2); w.Write(Encoding.ASCII.GetBytes("WAVE"));
                // PCM (format 1), 2 channels, 8000 Hz, 32000 bytes a second (8000 frames of 4
                // bytes), 4-byte frames, 16 bits a sample.
                w.Write(Encoding.ASCII.GetBytes("fmt ")); w.Write(16); w.Write((short)1); w.Write((short)2); w.Write(8000); w.Write(8000 * 4); w.Write((short)4); w.Write((short)16);
                w.Write(Encoding.ASCII.GetBytes("data")); w.Write(samples.Length * 2);
                foreach (short s in samples)
                    w.Write(s);
            }

            // A decode-only stream lets the test read levels and move the position without any
            // playback.
            int stream = Bass.BASS_StreamCreateFile(wav, 0, 0, BASSFlag.BASS_STREAM_DECODE | BASSFlag.BASS_SAMPLE_FLOAT);
            Assert.NotEqual(0, stream);
            // The decoded length is compared with one second in BASS's own bytes, so the float
            // sample format does not change the comparison.
            Assert.Equal(Bass.BASS_ChannelSeconds2Bytes(stream, 1.0), Bass.BASS_ChannelGetLength(stream));
            // The level's low word is the left peak and the high word the right one; at the start
            // the right is still silent.
            int first = Bass.BASS_ChannelGetLevel(stream);
            Assert.Equal(16384, Utils.LowWord32(first));
            Assert.Equal(0, Utils.HighWord32(first));
            // 0.75 s falls in the second half, where the right channel is at full scale.
            Bass.BASS_ChannelSetPosition(stream, Bass.BASS_ChannelSeconds2Bytes(stream, 0.75));
            Assert.Equal(32767, Utils.HighWord32(Bass.BASS_ChannelGetLevel(stream)));
            Bass.BASS_StreamFree(stream);

            // The same path now holds text, so stream creation returns 0 and BASS reports a file
            // format error.
            File.WriteAllText(wav, "not audio");
            Assert.Equal(0, Bass.BASS_StreamCreateFile(wav, 0, 0, BASSFlag.BASS_STREAM_DECODE));
            Assert.Equal(BASSError.BASS_ERROR_FILEFORM, Bass.BASS_ErrorGetCode());
        }
    }

    // The music page jobs as the main window runs them: the program's start steps, the stand-in Android phone's MainPage
    // with its Music tab open, the trial dialog answered "continue trial" (fresh HOME, so uses are left).
    public class MediaPageTests : ProgramTest
    {
        // The program started on the stand-in Android phone with its Music tab open; the page of the songs node.
        private MusicPage OpenMusic()
        {
            Start();
            MusicMainPage music = Open<MusicMainPage>(PageType.Music);
            // The songs node clicked, once the device's songs are loaded; its page lists them. The tree is rebuilt when a
            // load ends, so the node is looked up again until its page is the live one.
            MusicPage page = null;
            Until(delegate
            {
                MusicResNode node = Field<GCustomTreeView>(music, "tvRes").Nodes.OfType<MusicResNode>()
                    .FirstOrDefault(n => n.MusicPLType == MediaCategoryType.Music && !n.IsDisposed);
                // The page is taken only after the device's music is synced, because a load still
                // running rebuilds the tree.
                if (node == null || Device.MusicManager.SyncState != SyncState.Synced)
                    return false;
                if (!node.IsSelected)
                    node.IsSelected = true;
                page = node.ResPage as MusicPage;
                return page != null && !page.IsDisposed && page.Items.Count > 0;
            });
            return page;
        }

        [Fact]
        public void MusicExportToAnotherDevice_SongsLandOnTheIPhone()
        {
            // An empty "authorize" file in the iPhone folder marks the computer as trusted before
            // the program starts.
            File.WriteAllText(Path.Combine(Phone("ios-1"), "authorize"), "");   // the iPhone trusts this computer
            MusicPage page = OpenMusic();
            // Exactly one connected phone must report iOS; the Android phone is the program's
            // Device.
            IMobileDevice iphone = DeviceManager.Devices.Single(d => d.DeviceInfo.OSPlatform == MobilePlatformID.iOS);
            if (!iphone.Connection.IsOnline)
                DeviceConnectionHelper.BeginConnect(iphone.Connection, null);
            // The export needs the target online, whether the program or the call above connected
            // it.
            Until(() => iphone.Connection.IsOnline);
            // The songs are loaded again so the list handed to the page is current.
            Assert.True(Device.MusicManager.Load(null, null).WaitDone(20000));
            IList songs = Device.MusicManager.Musics.Cast<IPlayableMedia>().ToList();

            page.ExportMediaToOtherDevice(Device, iphone, songs, null);

            string music = Path.Combine(Phone("ios-1"), "storage", "iTunes_Control", "Music", "F00");
            // All three Android songs go over, Quiet Road included, each written into the iPhone's
            // F00 music folder.
            Until(() => File.Exists(Path.Combine(music, "Quiet_Road.mp3")) && File.Exists(Path.Combine(music, "Blue_Hour.mp3")));
            Until(() => File.ReadAllText(Path.Combine(Phone("ios-1"), "library.json")).Contains("Morning_Light.mp3"));
        }

        [Fact]
        public void MusicExportToPC_SongFilesAreWritten()
        {
            MusicPage page = OpenMusic();
            Assert.True(Device.MusicManager.Load(null, null).WaitDone(20000));
            string folder = Directory.CreateDirectory(Path.Combine(Home, "exported")).FullName;

            page.ExportMediaToPC(Form, Device.MusicManager.Musics.Cast<IPlayableMedia>().ToList(), folder, false);

            // The Android sample phone holds three songs, so three MP3 files are expected in the
            // folder.
            Until(() => Directory.GetFiles(folder, "*.mp3").Length == 3);
        }

        [Fact]
        public void MusicExportToITunes_TheLibraryFolderGainsTheSongs()
        {
            string library = Path.Combine(Home, "Music", "iTunes", "iTunes Library.itl");
            Directory.CreateDirectory(Path.GetDirectoryName(library));
            // An empty library file at the usual iTunes path gives the export a library to write
            // into.
            File.WriteAllText(library, string.Empty);
            MusicPage page = OpenMusic();
            Assert.True(Device.MusicManager.Load(null, null).WaitDone(20000));
            List<MediaExportItem> items = Device.MusicManager.Musics.Select(m => new MediaExportItem(m)).ToList();

            page.ExportMediaToItuns(Device, items);

            // ReadWhenFree reads the library even while the export still has it open; the title
            // shows up once the song is listed.
            Until(() => ReadWhenFree(library).Contains("Quiet Road"));
            Assert.NotEmpty(Directory.GetFiles(Path.Combine(Home, "Music", "iTunes"), "*.mp3", SearchOption.AllDirectories));
        }
    }
}
