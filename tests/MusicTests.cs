using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IxtaDor;
using IxtaDor.DeviceRes.Music;
using WUL.Ctrls;
using Xunit;
using static Tests.ProgramHarness;
using ZALRELIN.Device;

namespace Tests
{
    // The music jobs as the Music nav button opens them: MusicMainPage's tree of categories and playlists, the
    // MusicPage of the selected node, on copies of the sample phones, as an unregistered user on a fresh HOME.
    public class MusicTests : ProgramTest
    {
        private MusicMainPage music;

        // Starts the program on a phone (the iPhone trusted beforehand) and opens Music.
        private MusicMainPage StartMusic(bool iPhone = false)
        {
            if (iPhone)
                File.WriteAllText(Path.Combine(Phone("ios-1"), "authorize"), "");
            Start(iPhone);
            music = Open<MusicMainPage>(PageType.Music);
            return music;
        }

        private GCustomTreeView Tree
        {
            get { return Field<GCustomTreeView>(music, "tvRes"); }
        }

        // The node of a playlist, else of a category ("Music"), by its title.
        private MusicResNode Node(string title)
        {
            MediaCategoryType category;
            return Tree.Nodes.OfType<MusicResNode>().OrderBy(n => n.Playlist == null).FirstOrDefault(n => !n.IsDisposed && (n.Playlist != null ? n.Playlist.Title == title
                : Enum.TryParse(title, out category) && n.MusicPLType == category));
        }

        // Selects the node (the tree is rebuilt when a load ends, so it is looked up again) and waits for its page
        // to list that many songs.
        private MusicPage Select(string title, int count)
        {
            MusicPage page = null;
            Until(delegate
            {
                MusicResNode node = Node(title);
                if (node == null || Field<bool>(music, "isLoading"))
                    return false;
                if (!node.IsSelected)
                    node.IsSelected = true;
                page = node.ResPage as MusicPage;
                return page != null && page.Visible && page.Items.Count == count;
            });
            return page;
        }

        private static List<MusicListItem> Items(MusicPage page)
        {
            return page.Items.Cast<MusicListItem>().ToList();
        }

        // Presses on a song's row, which (the list being in check-box select mode) ticks and selects it.
        private static MusicListItem Check(MusicPage page, string title)
        {
            MusicListItem item = Items(page).Single(i => i.Music.Title == title);
            Call(item, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            return item;
        }

        // The page's progress overlay is gone.
        private static bool Idle(MusicPage page)
        {
            GControl mask = Field<GControl>(page, "transferingMask");
            return mask == null || !mask.Visible;
        }

        // Works an open dialog from a posted timer: each step runs on a tick until it returns true, then the next. A
        // dialog that never gets there is closed after 30 s (the test then fails on its result).
        private static void Drive(Form form, params Func<bool>[] steps)
        {
            int next = 0;
            DateTime end = DateTime.Now.AddSeconds(30);
            PostedTimer timer = new PostedTimer();
            timer.Tick += delegate
            {
                timer.Stop();
                if (DateTime.Now > end && !form.IsDisposed)
                    form.Close();
                else if (!form.IsDisposed && steps[next]())
                    next++;
                if (next < steps.Length && !form.IsDisposed)
                    timer.Start();
                else
                    timer.Dispose();
            };
            timer.Start();
        }

        // Clicks a button of a dialog once the current message is handled (a click may open a modal window).
        private static bool Click(Form form, string button)
        {
            form.BeginInvoke(new MethodInvoker(() => Field<GButton>(form, button).PerformClick()));
            return true;
        }

        // Types a new name into the open label editor of a list item or tree node and commits it.
        private static void TypeName(Control owner, string name)
        {
            object editor = null;
            Until(() => (editor = Field<object>(owner, "labelEditor")) != null);
            ((GTextBox)editor.GetType().GetProperty("Editor").GetValue(editor)).Text = name;
            Call(owner, "EndEdit", false);
        }

        private void WritePlaylist(string phone, string title, params int[] ids)
        {
            File.WriteAllText(Path.Combine(Phone(phone), "playlists.json"), "{ \"playlists\": [ { \"id\": \"pl1\", \"title\": \"" + title
                + "\", \"kind\": \"Generic\", \"items\": [" + string.Join(",", ids.Select(i => "\"" + i + "\"")) + "] } ] }");
        }

        private string Playlists(string phone)
        {
            return Read(Path.Combine(Phone(phone), "playlists.json"));
        }

        private string Library(string phone)
        {
            return Read(Path.Combine(Phone(phone), "library.json"));
        }

        // A phone file, read again while the phone is replacing it.
        private static string Read(string file)
        {
            string text = null;
            Until(delegate
            {
                try { text = File.ReadAllText(file); }
                catch (IOException) { }
                return text != null;
            });
            return text;
        }

        [Fact]
        public void BrowseListsTheSongsAndRefreshReloadsThem()
        {
            StartMusic();
            MusicPage page = Select("Music", 3);
            Assert.Equal(new[] { "Blue Hour", "Morning Light", "Quiet Road" }, Items(page).Select(i => i.Music.Title).OrderBy(t => t).ToArray());

            // A song copied onto the phone meanwhile shows after Refresh.
            string json = Path.Combine(Phone("android-1"), "library.json");
            File.Copy(Path.Combine(Phone("android-1"), "storage", "Music", "Blue_Hour.mp3"), Path.Combine(Phone("android-1"), "storage", "Music", "Late.mp3"));
            File.WriteAllText(json, Library("android-1").Replace("\"medias\": [", "\"medias\": [ { \"id\": 9, \"path\": \"/storage/emulated/0/Music/Late.mp3\", \"category\": \"Music\", \"title\": \"Late\", \"size\": 4144 },"));
            Call(page, "btnRefresh_Click", page, EventArgs.Empty);
            page = Select("Music", 4);
        }

        [Fact]
        public void AddingASongFileFromThePcPutsItOnThePhone()
        {
            StartMusic();
            MusicPage page = Select("Music", 3);
            string file = Path.Combine(Home, "Evening Song.mp3");
            // A song of its own (not the same size and title as one on the phone, which the add would skip).
            File.WriteAllBytes(file, File.ReadAllBytes(Path.Combine(Phone("android-1"), "storage", "Music", "Quiet_Road.mp3")).Concat(new byte[100]).ToArray());

            // The Add menu's "Add File" hands the chosen files on so.
            Call(page, "AddFiles", new[] { file }, "Music_AddFile");

            Until(() => File.Exists(Path.Combine(Phone("android-1"), "storage", "Music", "Evening Song.mp3")) && Idle(page));
            Assert.Contains("Evening Song.mp3", Library("android-1"));
            Until(() => page.Items.Count == 4);
        }

        // Songs added while a playlist is open go into it once their batch is committed.
        [Fact]
        public void SongsAddedFromThePcWhileAnIPhonePlaylistIsOpenGoIntoIt()
        {
            WritePlaylist("ios-1", "Gym");
            StartMusic(true);
            MusicPage page = Select("Gym", 0);
            string[] files = { Path.Combine(Home, "Warm Up.mp3"), Path.Combine(Home, "Cool Down.mp3") };
            byte[] song = File.ReadAllBytes(Path.Combine(SampleDir(), "ios-1", "storage", "iTunes_Control", "Music", "F00", "SMPL2.mp3"));
            for (int i = 0; i < files.Length; i++)
                File.WriteAllBytes(files[i], song.Concat(new byte[100 + i]).ToArray());

            Call(page, "AddFiles", files, "Music_AddFile");

            Until(() => page.Items.Count == 2 && Idle(page));
            Assert.Equal(2, Newtonsoft.Json.Linq.JObject.Parse(Playlists("ios-1"))["playlists"][0]["items"].Count());
        }

        [Fact]
        public void ExportingAPlaylistFromTheTreeWritesItsSongsToThePc()
        {
            WritePlaylist("android-1", "Road Trip", 1, 3);
            StartMusic();
            Select("Road Trip", 2);
            string pc = Path.Combine(Home, "export");
            Directory.CreateDirectory(pc);

            // Dropping the tree node on a PC folder (the drag's drop callback) exports the selected node.
            Call(music, "OnExportToPc", Path.Combine(pc, "drop"));

            // A playlist goes into a folder of its name, each song named by its title.
            string folder = Path.Combine(pc, "drop", "Road Trip");
            Until(() => Directory.Exists(folder) && Directory.GetFiles(folder).Length == 2);
            Assert.Equal(new[] { "Blue Hour.mp3", "Quiet Road.mp3" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n).ToArray());
            Assert.Equal(File.ReadAllBytes(Path.Combine(Phone("android-1"), "storage", "Music", "Blue_Hour.mp3")), File.ReadAllBytes(Path.Combine(folder, "Blue Hour.mp3")));
        }

        // The "Export to iTunes" menu copies the song into the stand-in library (<Music>/iTunes/iTunes Library.itl);
        // iTunes counts as installed through stubs/iTunes/install-marker.sh.
        [Fact]
        public void ExportingASongToITunesCopiesItIntoTheLibrary()
        {
            Assert.True(Global.CheckitunesInstall(), "no iTunes marker: run stubs/iTunes/install-marker.sh");
            string library = Path.Combine(Home, "Music", "iTunes", "iTunes Library.itl");
            Directory.CreateDirectory(Path.GetDirectoryName(library));
            File.WriteAllText(library, string.Empty);
            ToolBoxTests.ForgetLibrary();
            StartMusic();
            MusicPage page = Select("Music", 3);
            Check(page, "Blue Hour");
            Call(page, "OnExportToiTunes", null, EventArgs.Empty);
            Until(() => ReadWhenFree(library).Contains("Blue Hour") && TransferDone(page));
            Assert.Single(Directory.GetFiles(Path.GetDirectoryName(library), "*.mp3", SearchOption.AllDirectories));
        }

        [Fact]
        public void DeletingASongRemovesItFromThePhoneAndItsPlaylists()
        {
            WritePlaylist("android-1", "Road Trip", 1, 3);
            StartMusic();
            MusicPage page = Select("Music", 3);
            Check(page, "Blue Hour");
            Answer("MessageForm", DialogResult.Yes);

            Call(page, "miDelete_Click", page, EventArgs.Empty);

            Until(() => !File.Exists(Path.Combine(Phone("android-1"), "storage", "Music", "Blue_Hour.mp3")) && Idle(page));
            Assert.DoesNotContain("Blue_Hour.mp3", Library("android-1"));
            Assert.DoesNotContain("\"1\"", Playlists("android-1"));
            Until(() => page.Items.Count == 2);
        }

        [Fact]
        public void RenamingASongSavesItsNewTitle()
        {
            StartMusic();
            MusicPage page = Select("Music", 3);
            MusicListItem item = Check(page, "Quiet Road");

            Call(page, "miRename_Click", page, EventArgs.Empty);
            TypeName(item, "Loud Road");

            Until(() => Library("android-1").Contains("\"Loud Road\""));
            Assert.DoesNotContain("\"Quiet Road\"", Library("android-1"));
        }

        [Fact]
        public void CreatingRenamingAndDeletingAPlaylist()
        {
            StartMusic();
            Select("Music", 3);

            // The header's add button (inside its node, not pushed out by font scaling) adds a node in edit mode; the
            // typed name is saved as the playlist.
            PlayListFixNodeEx header = Tree.Nodes.OfType<PlayListFixNodeEx>().Single();
            GButton add = Field<GButton>(header, "btnAddPlaylist");
            Assert.True(header.ClientRectangle.Contains(add.Bounds), add.Bounds.ToString());
            add.PerformClick();
            MusicResNode node = Tree.Nodes.OfType<MusicResNode>().Last();
            TypeName(node, "Road Trip");
            Until(() => Playlists("android-1").Contains("Road Trip"));

            // A right press on the node makes the tree's menu offer Rename for it.
            Select("Road Trip", 0);
            Call(Node("Road Trip"), "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0));
            Call(music, "mainMenu_Opening", music, new System.ComponentModel.CancelEventArgs());
            Assert.Contains(Field<ToolStripMenuItem>(music, "miRename"), Field<ContextMenuStrip>(music, "mainMenu").Items.Cast<ToolStripItem>());
            Call(music, "miRename_Click", music, EventArgs.Empty);
            TypeName(Node("Road Trip"), "Night Drive");
            Until(() => Playlists("android-1").Contains("Night Drive") && !Playlists("android-1").Contains("Road Trip"));

            Select("Night Drive", 0);
            Answer("MessageForm", DialogResult.Yes);
            Call(music, "miDelete_Click", music, EventArgs.Empty);
            Until(() => !Playlists("android-1").Contains("Night Drive") && Node("Night Drive") == null);
        }

        [Fact]
        public void AddingSongsToAPlaylistAndRemovingOne()
        {
            WritePlaylist("android-1", "Road Trip", 1);
            StartMusic();
            MusicPage page = Select("Music", 3);
            Check(page, "Blue Hour");
            Check(page, "Quiet Road");

            // The context menu lists the playlists under "Add to Playlist"; a song already in it is not added twice.
            Call(page, "mainMenu_Opening", page, new System.ComponentModel.CancelEventArgs());
            ToolStripMenuItem roadTrip = Field<ToolStripMenuItem>(page, "miAddToPlaylist").DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == "Road Trip");
            Call(page, "item_DropDownItemClicked", roadTrip, EventArgs.Empty);
            Until(() => Playlists("android-1").Replace(" ", "").Replace("\n", "").Replace("\r", "").Contains("[\"1\",\"3\"]"));

            // On the playlist's page the Delete button removes the checked song from the playlist only.
            MusicPage list = Select("Road Trip", 2);
            Check(list, "Blue Hour");
            Answer("MessageForm", DialogResult.Yes);
            Call(list, "btnDelete_Click", list, EventArgs.Empty);
            Until(() => Playlists("android-1").Replace(" ", "").Replace("\n", "").Replace("\r", "").Contains("[\"3\"]") && Idle(list));
            Assert.True(File.Exists(Path.Combine(Phone("android-1"), "storage", "Music", "Blue_Hour.mp3")));
            Until(() => list.Items.Count == 1);
        }

        [Fact]
        public void EditingTheTagsAndArtworkOfAnIPhoneSongSavesThem()
        {
            StartMusic(iPhone: true);
            MusicPage page = Select("Music", 3);
            MusicListItem item = Check(page, "Blue Hour");
            Call(page, "mainMenu_Opening", page, new System.ComponentModel.CancelEventArgs());
            Assert.True(Field<ToolStripMenuItem>(page, "miFixMusix").Available);

            Call(page, "miFixMusix_Click", page, EventArgs.Empty);
            Assert.Equal("Folder Trio", Field<Control>(page, "txtArtist").Text);
            Field<Control>(page, "txtArtist").Text = "Night Trio";
            Field<Control>(page, "txtYear").Text = "2024";
            Field<GImage>(page, "imgCover").Image = new System.Drawing.Bitmap(40, 40);
            Call(page, "btnSave_Click", page, EventArgs.Empty);

            Until(() => Library("ios-1").Contains("Night Trio") && Field<Control>(page, "lbProgressInfo").Text == "save sucessfully.");
            Assert.Contains("2024", Library("ios-1"));
            Until(() => ((ZALRELIN.Device.IOS.IIOSMedia)item.Music).HasArtwork);
        }

        [Fact]
        public void PlayingASongHandsTheFetchedSongToThePlayer()
        {
            Opened opened = new Opened();
            System.Diagnostics.Trace.Listeners.Add(opened);
            try
            {
                StartMusic();
                MusicPage page = Select("Music", 3);
                Check(page, "Morning Light");
                Call(page, "pvMedia_SelectedIndexChanged", Field<Control>(page, "pvMedia"), EventArgs.Empty);

                Call(page, "miPlay_Click", page, EventArgs.Empty);

                // The song is fetched into the music cache, then opened with the system player.
                Until(() => opened.Files.Count > 0);
                Assert.Equal(File.ReadAllBytes(Path.Combine(Phone("android-1"), "storage", "Music", "Morning_Light.mp3")), File.ReadAllBytes(opened.Files[0]));
            }
            finally
            {
                System.Diagnostics.Trace.Listeners.Remove(opened);
                IxtaDor.MediaPlay.AVPlayForm.GetInstance().Dispose();
            }
        }

        // Notes the files the system player was asked to open (the stand-in writes each request to the trace).
        private class Opened : System.Diagnostics.TraceListener
        {
            public readonly List<string> Files = new List<string>();
            public override void Write(string message) { }
            public override void WriteLine(string message)
            {
                const string head = "NSWorkspace.OpenFile ";
                if (message != null && message.StartsWith(head) && message.Contains(" with "))
                    Files.Add(message.Substring(head.Length, message.IndexOf(" with ") - head.Length));
            }
        }

        [Fact]
        public void PropertiesShowTheSongsDetails()
        {
            StartMusic();
            MusicPage page = Select("Music", 3);
            Check(page, "Quiet Road");
            Call(page, "pvMedia_SelectedIndexChanged", Field<Control>(page, "pvMedia"), EventArgs.Empty);
            List<string> shown = null;
            Answer("MediaDetailsForm", f => Drive(f, delegate
            {
                // Filled once the song file has been read from the phone.
                if (Field<GImage>(f, "imgWait").Visible || Field<GListView>(f, "detailList").Items.Count == 0)
                    return false;
                shown = Field<GListView>(f, "detailList").Items.Cast<ListViewItem>().Select(i => i.Text + "=" + i.SubItems[1].Text).ToList();
                f.DialogResult = DialogResult.OK;
                return true;
            }));

            Call(page, "miProperty_Click", page, EventArgs.Empty);

            Assert.Contains("Path=/storage/emulated/0/Music/Quiet_Road.mp3", shown);
            Assert.Contains("File Size=" + IxtaDor.Global.GetFileSizeStr(4148), shown);
            // The stream details, read from the song the form has open (4148 bytes over 1.008 s).
            Assert.Contains("Bitrate=32 kbps", shown);
            Assert.Contains("Sample Rate=32 KHz", shown);
        }

        [Fact]
        public void RemovingDuplicateSongsDeletesTheSecondCopy()
        {
            // A second copy of "Blue Hour" under another file name.
            string phone = Phone("android-1");
            File.Copy(Path.Combine(phone, "storage", "Music", "Blue_Hour.mp3"), Path.Combine(phone, "storage", "Music", "Blue_Hour (2).mp3"));
            File.WriteAllText(Path.Combine(phone, "library.json"), Library("android-1").Replace("\"medias\": [", "\"medias\": [ { \"id\": 9, \"path\": \"/storage/emulated/0/Music/Blue_Hour (2).mp3\", \"category\": \"Music\", \"title\": \"Blue Hour\", \"artist\": \"Folder Trio\", \"album\": \"Evening\", \"duration\": 1.008, \"size\": 4144 },"));
            StartMusic();
            MusicPage page = Select("Music", 4);
            Answer("DevDuplicateMediasForm", f => Drive(f,
                delegate
                {
                    // Once scanned, the copies listed under each group head start ticked; the user clicks Delete Duplicates.
                    GButton operate = Field<GButton>(f, "btnOperate");
                    if (operate.Text != "Delete Duplicates")
                        return false;
                    return Field<GPhotoView>(f, "lvMedias").Items.OfType<DevDuplicateListItem>().Where(r => !r.IsGroupHeader).All(r => r.Checked)
                        && operate.Enabled && Click(f, "btnOperate");
                },
                () => Field<GButton>(f, "btnOperate").Text == "Rescan" && (f.DialogResult = DialogResult.OK) == DialogResult.OK));
            Answer("MessageForm", DialogResult.Yes);

            Call(page, "btnDeDuplicate_Click", page, EventArgs.Empty);

            Until(() => Directory.GetFiles(Path.Combine(phone, "storage", "Music"), "Blue_Hour*").Length == 1);
            Until(() => page.Items.Count == 3);
        }

        [Fact]
        public void MakingARingtoneCutsTheSongAndPutsTheRingtoneOnThePhone()
        {
            StartMusic();
            MusicPage page = Select("Music", 3);
            Check(page, "Morning Light");
            Answer("RingtoneMakerForm", f => Drive(f, delegate
            {
                return Field<GButton>(f, "btnSaveToDevice").Enabled && Click(f, "btnSaveToDevice");
            }));
            Answer("MakerProgressForm", f => Drive(f, delegate
            {
                if (Field<GButton>(f, "btnCancel").Text != "Close")
                    return false;
                f.DialogResult = DialogResult.OK;
                return true;
            }));
            Answer("RingtoneMakerForm", DialogResult.OK);

            Call(page, "btnRingtoneMaker_Click", page, EventArgs.Empty);

            string[] tones = Directory.GetFiles(Path.Combine(Phone("android-1"), "storage"), "Morning Light_Ringtone*", SearchOption.AllDirectories);
            Assert.Single(tones);
            Assert.Contains(Path.GetFileName(tones[0]), Library("android-1"));
            Assert.Contains("Ringtones", Playlists("android-1"));
            // Android has no ringtone list: the ringtone is a song in the music folder that the "Ringtones" playlist
            // lists, and no (iPhone) Ringtones category node appears.
            Assert.Equal("Music", Path.GetFileName(Path.GetDirectoryName(tones[0])));
            Select("Ringtones", 1);
            Assert.Equal(new[] { "Music", "Ringtones" }, Tree.Nodes.OfType<MusicResNode>().Select(n => n.Text).ToArray());
            Assert.NotNull(Node("Ringtones").Playlist);
        }

        // On the iPhone the ringtone is an M4R, which the conversion stand-in has ffmpeg encode.
        [Fact]
        public void MakingAnIPhoneRingtoneEncodesAnM4rOnThePhone()
        {
            StartMusic(true);
            MusicPage page = Select("Music", 3);
            Check(page, "Morning Light");
            Answer("RingtoneMakerForm", f => Drive(f, () => Field<GButton>(f, "btnSaveToDevice").Enabled && Click(f, "btnSaveToDevice")));
            Answer("MakerProgressForm", f => Drive(f, () => Field<GButton>(f, "btnCancel").Text == "Close" && (f.DialogResult = DialogResult.OK) == DialogResult.OK));
            Answer("RingtoneMakerForm", DialogResult.OK);

            Call(page, "btnRingtoneMaker_Click", page, EventArgs.Empty);

            string tone = Directory.GetFiles(Path.Combine(Phone("ios-1"), "storage"), "Morning Light_Ringtone.m4r", SearchOption.AllDirectories).Single();
            Assert.Equal("ftyp", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(tone), 4, 4));
            Assert.Contains("\"category\": \"Ringtone\"", Library("ios-1"));
            // The phone reads the M4R's length as MPEG-4 audio.
            Assert.True((double)Newtonsoft.Json.Linq.JObject.Parse(Library("ios-1"))["medias"].Single(m => (string)m["category"] == "Ringtone")["duration"] > 0);
        }

        // A song in a format the phone does not play (Sun AU) is converted to MP3 on the way.
        [Fact]
        public void AddingASongThePhoneCannotPlayConvertsItToMp3()
        {
            StartMusic();
            MusicPage page = Select("Music", 3);
            string file = Path.Combine(Home, "Tone.au");
            using (BinaryWriter w = new BinaryWriter(File.Create(file)))
            {
                // The header (big-endian): magic, data offset, data size, 16-bit linear PCM, 8000 Hz, mono; then 1 s of a square wave.
                foreach (int value in new[] { 0x2E736E64, 24, 16000, 3, 8000, 1 })
                    w.Write(BitConverter.GetBytes(value).Reverse().ToArray());
                for (int i = 0; i < 8000; i++)
                    w.Write(i / 20 % 2 == 0 ? (short)0x40 : (short)0xC0);
            }
            // "Convert before upload?" Yes; a failed add would then be reported by a second message.
            Answer("MessageForm", DialogResult.Yes);
            Answer("MessageForm", DialogResult.OK);

            Call(page, "AddFiles", new[] { file }, "Music_AddFile");

            string song = Path.Combine(Phone("android-1"), "storage", "Music", "Tone.mp3");
            Until(() => File.Exists(song) && Idle(page));
            Assert.Equal("ID3", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(song), 0, 3));
            Until(() => page.Items.Count == 4);
        }

        [Fact]
        public void RingtoneMakerOpensFromThePageButtonAndMenuAndRenameFromTheMenu()
        {
            StartMusic();
            MusicPage page = Select("Music", 3);
            MusicListItem song = Check(page, "Morning Light");
            GButton button = Field<GButton>(page, "btnRingtoneMaker");
            ContextMenuStrip menu = Field<ContextMenuStrip>(page, "mainMenu");
            // The maker closes by its Cancel button, and by Esc.
            Answer("RingtoneMakerForm", f => Field<GButton>(f, "btnCancel").PerformClick());
            Answer("RingtoneMakerForm", f => Call(f, "ProcessDialogKey", Keys.Escape));

            Assert.Same(Form, button.TopLevelControl);
            button.PerformClick();
            menu.Items.Cast<ToolStripItem>().Single(i => i.Name == "miRingtoneMaker").PerformClick();
            Assert.True(Answered);

            menu.Items.Cast<ToolStripItem>().Single(i => i.Name == "miRename").PerformClick();
            Assert.True(song.Editing);
        }

        // An iPod touch whose media database is no database: its music can't be read (-20); the fix dialog's "Go to Fix"
        // opens the repair, whose scan finds the damage, and Start Repair asks the trial gate, which has no uses for it.
        [Fact]
        public void AnIPodTouchWhoseMusicCantBeReadIsOfferedTheRepair()
        {
            string json = Path.Combine(Phone("ios-1"), "device.json");
            File.WriteAllText(json, File.ReadAllText(json).Replace("\"iOS\"", "\"iPodTouch\""));
            string itunes = Directory.CreateDirectory(Path.Combine(Phone("ios-1"), "storage", "iTunes_Control", "iTunes")).FullName;
            File.WriteAllText(Path.Combine(itunes, "MediaLibrary.sqlitedb"), "not a database");
            MediaDBCheckResult found = 0;
            bool gated = false;
            Answer("MessageForm", DialogResult.Yes);
            Answer("RepairForm", f => Drive(f, () => Click(f, "btnRepair"), delegate
            {
                if (Field<GWizardControl>(f, "repairPages").ActivePage != Field<GWizardPage>(f, "wpReady"))
                    return false;
                found = Field<MediaDBCheckResult>(f, "checkResult");
                return Click(f, "btnRepair");
            }, () => Answered, delegate
            {
                gated = Field<GWizardControl>(f, "repairPages").ActivePage == Field<GWizardPage>(f, "wpReady");
                f.DialogResult = DialogResult.Cancel;
                return true;
            }));
            Answer("TrialTipForm", DialogResult.Cancel);

            // Its counts on the Device page stop at the music, so the start waits for the connection alone.
            File.WriteAllText(Path.Combine(Phone("ios-1"), "authorize"), "");
            Start(iPhone: true, online: false);
            Until(() => Device.Connection.IsOnline);
            music = Open<MusicMainPage>(PageType.Music);

            Until(() => Answered && gated);
            Assert.Equal(MediaDBCheckResult.NoDBFile | MediaDBCheckResult.NoCDBFile, found);
        }
    }
}
