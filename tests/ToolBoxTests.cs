using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IxtaDor;
using IxtaDor.DeviceRes.MediaCommon;
using IxtaDor.ToolBox;
using IxtaDor.ToolBox.RingtoneMaker;
using Newtonsoft.Json.Linq;
using Syromex.iTunes;
using WUL.Ctrls;
using Xunit;
using static Tests.ProgramHarness;
using ZALRELIN.UI.DeviceResources.Medias.CopyToTunes;

namespace Tests
{
    // The ToolBox jobs between the phone and the iTunes library (the stand-in: <Music>/iTunes/iTunes Library.itl
    // with the files beside it; iTunes counts as installed through stubs/iTunes/install-marker.sh), as the Device page
    // tiles start them, on a copy of the sample Android phone.
    public class ToolBoxTests : ProgramTest
    {
        private readonly string libraryFile;

        public ToolBoxTests()
        {
            libraryFile = Path.Combine(Home, "Music", "iTunes", "iTunes Library.itl");
            Directory.CreateDirectory(Path.GetDirectoryName(libraryFile));
            ForgetLibrary();
        }

        // The library helper keeps the library it found in statics; each test is a fresh run on its own HOME.
        internal static void ForgetLibrary()
        {
            foreach (string name in new[] { "curiTunesLibraryPath", "iTunesLibCopyPath", "_ItunesMediaPath", "library", "readStream" })
                typeof(iTunesLibraryHelper).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(iTunesLibraryHelper).GetField("libraryLoadState", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, LoadState.Unknown);
        }

        private string LibraryText()
        {
            return ReadWhenFree(libraryFile);
        }

        // Runs the steps once the dialog is up, from the message loop (so the trial window can still be answered);
        // whatever happens, the dialog is closed at the end.
        private void InDialog(string formType, Action<Form> steps)
        {
            Answer(formType, f => f.BeginInvoke((MethodInvoker)delegate
            {
                try { steps(f); }
                finally { if (!f.IsDisposed && f.Visible) f.DialogResult = DialogResult.Cancel; }
            }));
        }

        [Fact]
        public void CopyDeviceMediaToITunes()
        {
            File.WriteAllText(libraryFile, string.Empty);
            // A smart playlist of the phone (plain ones are never offered for copy, MatchCopyControl.RefreshUI).
            File.WriteAllText(Path.Combine(Phone("android-1"), "playlists.json"),
                "{\"playlists\": [{\"id\": \"p1\", \"title\": \"Road Trip\", \"kind\": \"Smart\", \"isSmart\": true, \"items\": [\"1\"]}]}");
            Start();
            string failed = "dialog never shown";
            InDialog("SmartExportToItunesForm", delegate (Form f)
            {
                failed = "no match";
                MatchCopyControl match = Field<MatchCopyControl>(f, "matchCopyControl");
                Call(f, "startControl_OkClick", null, EventArgs.Empty);
                if (!WaitFor(() => Field<object>(match, "state").ToString() == "Matched"))
                    return;
                failed = "not copied";
                Call(match, "btnOperate_Click", null, EventArgs.Empty);
                if (!WaitFor(() => Field<object>(match, "state").ToString().StartsWith("Copyed")))
                    return;
                failed = "library not saved";
                if (!WaitFor(() => new[] { "Blue Hour", "Morning Light", "Quiet Road", "Road Trip" }.All(LibraryText().Contains)))
                    return;
                failed = null;
                Call(match, "btnOperate_Click", null, EventArgs.Empty);
            });

            // What the tile of DeviceInfoPage runs (that page is shown on macOS 10.15 and later only).
            SmartExportToItunesForm.ShowCopy2iTunesForm(Device);

            Assert.Null(failed);
            Assert.Equal(3, Directory.GetFiles(Path.GetDirectoryName(libraryFile), "*.mp3", SearchOption.AllDirectories).Length);
        }

        // The ringtone maker on a 10 s MP3 of the phone: its waveform is read (the markers hold the middle 5 s), and
        // each click on End's down arrow moves the end of the cut back by 0.1 s.
        [Fact]
        public void RingtoneMakerCutsAnMp3ByTheArrows()
        {
            string song = Path.Combine(Phone("android-1"), "storage", "Music", "Morning_Light.mp3");
            Process.Start(new ProcessStartInfo("ffmpeg", "-v quiet -y -f lavfi -i sine=duration=10 \"" + song + "\"") { UseShellExecute = false }).WaitForExit();
            string libraryJson = Path.Combine(Phone("android-1"), "library.json");
            JObject phoneLibrary = JObject.Parse(File.ReadAllText(libraryJson));
            phoneLibrary["medias"][1]["duration"] = 10.0;
            File.WriteAllText(libraryJson, phoneLibrary.ToString());
            Start();
            Assert.True(Device.MusicManager.Load(null, null).WaitDone());

            using (RingtoneMakerForm maker = new RingtoneMakerForm(Device, null))
            {
                maker.Show(Form);
                Assert.True(maker.SetMedia(Device.MusicManager.Musics.Single(m => m.Title == "Morning Light")));
                Until(() => Field<GButton>(maker, "btnSaveToPC").Enabled);
                Assert.Equal(5, maker.Waveform.RingtoneDuration, 1);
                DoubleSpinEdit end = Field<DoubleSpinEdit>(maker, "spinEnd");
                for (int i = 0; i < 20; i++)
                    Call(end, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, end.Width - 4, end.Height - 4, 0));
                Assert.Equal(3, maker.Waveform.RingtoneDuration, 1);
                Assert.Equal(maker.Waveform.EndTime, end.DoubleValue, 1);
            }
        }

        // A library of one song (a copy of the file, named after the title), in the Music list and in the given playlists.
        private void WriteLibrary(string file, string title, params string[] playlists)
        {
            string song = Path.Combine(Path.GetDirectoryName(libraryFile), title.Replace(' ', '_') + ".mp3");
            File.Copy(file, song);
            iTunesLibrary library;
            using (MemoryStream empty = new MemoryStream())
                library = iTunesLibrary.FromStream(empty, libraryFile);
            Track track = library.Tracks.Add(title, song, (int)new FileInfo(song).Length, 1008, 128, 44100, 2020, EMediaKind.kITTrackKindMusic);
            library.Playlists.Master.Items.Add(track.Id);
            library.Playlists.Music.Items.Add(track.Id);
            foreach (string playlist in playlists)
                library.Playlists.Add(playlist).Items.Add(track.Id);
            using (FileStream stream = File.Create(libraryFile))
                library.Save(stream);
        }

        // The transfer dialog as the "transfer music" tile of the Device page opens it, every list ticked; null when
        // it ran to its end, else where it stopped.
        private string TransferLibrary(int lists)
        {
            string failed = "dialog never shown";
            InDialog("TransferiTunesToDeviceForm", delegate (Form f)
            {
                failed = "no playlists";
                TransferiTunesMediasToDevicePage page = Field<TransferiTunesMediasToDevicePage>(f, "transferPage");
                GCustomListView items = Field<GCustomListView>(page, "lvPlayList");
                if (!WaitFor(() => items.Items.Count == lists && Field<GButton>(page, "btnSync").Enabled))
                    return;
                failed = "not transferred";
                Call(page, "btnSync_Click", null, EventArgs.Empty);
                if (!WaitFor(() => Field<GButton>(page, "BtnOk").Visible))
                    return;
                failed = null;
            });
            TransferiTunesToDeviceForm.ShowiTunes2DeviceForm(Device);
            return failed;
        }

        [Fact]
        public void TransferITunesLibraryToDevice()
        {
            WriteLibrary(Path.Combine(Phone("android-1"), "storage", "Music", "Blue_Hour.mp3"), "Sea Breeze", "Beach");
            Start();

            Assert.Null(TransferLibrary(2));
            string deviceLibrary = File.ReadAllText(Path.Combine(Phone("android-1"), "library.json"));
            Assert.Contains("Sea_Breeze.mp3", deviceLibrary);
            Assert.Single(Directory.GetFiles(Path.Combine(Phone("android-1"), "storage"), "Sea_Breeze.mp3", SearchOption.AllDirectories));
            Assert.Contains("Beach", File.ReadAllText(Path.Combine(Phone("android-1"), "playlists.json")));
        }

        // A song of the library that the iPhone already holds (same title and size) is not copied a second time.
        [Fact]
        public void TransferITunesLibraryToIPhoneSkipsASongItHolds()
        {
            string songs = Path.Combine(Phone("ios-1"), "storage", "iTunes_Control", "Music", "F00");
            WriteLibrary(Path.Combine(songs, "SMPL3.mp3"), "Blue Hour");
            File.WriteAllText(Path.Combine(Phone("ios-1"), "authorize"), "");
            Start(iPhone: true);

            Assert.Null(TransferLibrary(1));

            Assert.Equal(3, Directory.GetFiles(songs).Length);
            Assert.Single(JObject.Parse(File.ReadAllText(Path.Combine(Phone("ios-1"), "library.json")))["medias"], m => (string)m["title"] == "Blue Hour");
        }

        // A song of the Music list that is in a playlist too is copied to the iPhone's media library once, and the
        // playlist is made there.
        [Fact]
        public void TransferITunesLibraryToIPhoneCopiesASongOfTwoListsOnce()
        {
            // Known by its title as the phone reads it from the file's tag.
            string song = Path.Combine(Home, "song.mp3");
            File.Copy(Path.Combine(Phone("android-1"), "storage", "Music", "Blue_Hour.mp3"), song);
            using (TagLib.File tags = TagLib.File.Create(song))
            {
                tags.Tag.Title = "Sea Breeze";
                tags.Save();
            }
            WriteLibrary(song, "Sea Breeze", "Beach");
            File.WriteAllText(Path.Combine(Phone("ios-1"), "authorize"), "");
            Start(iPhone: true);

            Assert.Null(TransferLibrary(2));

            Assert.Single(Directory.GetFiles(Path.Combine(Phone("ios-1"), "storage"), "Sea?Breeze*", SearchOption.AllDirectories));
            // In the iPhone's media library, and in the playlist made there.
            JToken media = Assert.Single(JObject.Parse(File.ReadAllText(Path.Combine(Phone("ios-1"), "library.json")))["medias"], m => (string)m["title"] == "Sea Breeze");
            Assert.StartsWith("/iTunes_Control/Music/", (string)media["path"]);
            JToken beach = JObject.Parse(File.ReadAllText(Path.Combine(Phone("ios-1"), "playlists.json")))["playlists"].Single(p => (string)p["title"] == "Beach");
            Assert.Equal((string)media["id"], (string)Assert.Single(beach["items"]));
        }
    }
}
