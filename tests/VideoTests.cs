/*
 * Drives the video pages of the running program through their private members and checks each
 * result in the phone's folder, in library.json and under storage. OpenMovies starts the program,
 * opens Video and selects the Movies node. Select then ticks the first tile and waits until the
 * page records it as its selected item. Most tests then call a handler by name with Call and poll
 * with Until or WaitFor until the files and the page's transfer state show the outcome. Tests that
 * need more videos, a second phone or a library file change those files before OpenMovies, or
 * change them later and call the refresh handler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IxtaDor;
using IxtaDor.DeviceRes.MediaCommon;
using IxtaDor.DeviceRes.Video;
using IxtaDor.MediaPlay;
using WUL.Ctrls;
using Xunit;
using static Tests.ProgramHarness;
using ZALRELIN.Device;

namespace Tests
{
    // The video jobs as MainPage opens them: nav bar -> Video (VideoMainPage), a category node -> its VideoPage,
    // on copies of the sample phones (the Android one, the iPhone as a second phone), as an unregistered user
    // within the trial counts.
    public class VideoTests : ProgramTest
    {
        // Starts on the phone, opens Video and the Movies node; waits until its page lists the videos.
        private VideoPage OpenMovies()
        {
            Start();
            VideoMainPage videos = Open<VideoMainPage>(PageType.Video);
            VideoPage page = null;
            // The Movies node may not exist yet when the page opens, so the lookup runs again on
            // each poll, and nodes already disposed are passed over.
            bool ok = WaitFor(delegate
            {
                VideoResNode node = Field<GCustomTreeView>(videos, "tvRes").Nodes.OfType<VideoResNode>()
                    .FirstOrDefault(n => n.MediaCategoryType == MediaCategoryType.Movies && !n.IsDisposed);
                if (node == null)
                    return false;
                // The check keeps repeated polls from setting IsSelected again on a node that is
                // already selected.
                if (!node.IsSelected)
                    node.IsSelected = true;
                page = node.ResPage as VideoPage;
                // The page counts only once it is visible and has at least one tile; until then
                // WaitFor keeps polling, and a timeout fails the assert below.
                return page.Visible && Items(page).Count > 0;
            });
            Assert.True(ok, "the Movies page never listed its videos");
            return page;
        }

        private static List<VideoListItem> Items(VideoPage page)
        {
            // Only the VideoListItem tiles in pvMedia are counted; any other items in the view are
            // left out.
            return Field<GPhotoView>(page, "pvMedia").Items.OfType<VideoListItem>().ToList();
        }

        // The first video selected (and checked), as a click on it does.
        private static VideoListItem Select(VideoPage page)
        {
            VideoListItem item = Items(page)[0];
            // Both flags are set, as a click sets them, and the wait on the page's private
            // selectedItem means callers go on only once the page has caught up.
            item.Selected = true;
            item.Checked = true;
            Until(() => Field<VideoListItem>(page, "selectedItem") == item);
            return item;
        }

        private string Library(string phone)
        {
            // The file is read fresh on each call, so polling loops see each rewrite of the
            // phone's index.
            return File.ReadAllText(Path.Combine(Phone(phone), "library.json"));
        }

        [Fact]
        public void BrowseByCategoryAndRefresh()
        {
            VideoPage page = OpenMovies();
            VideoMainPage videos = Field<VideoMainPage>(page, "videoMainPage");
            // Exactly two categories are expected, Movies first.
            Assert.Equal(new[] { MediaCategoryType.Movies, MediaCategoryType.PhotoVideos },
                Field<GCustomTreeView>(videos, "tvRes").Nodes.OfType<VideoResNode>().Select(n => n.MediaCategoryType).ToArray());
            Assert.Equal(new[] { "clip" }, Items(page).Select(i => i.Media.Title).ToArray());

            // A video put on the phone meanwhile (its index rebuilt from the folders) shows after a refresh.
            File.Copy(Path.Combine(Phone("android-1"), "storage", "Movies", "clip.mp4"), Path.Combine(Phone("android-1"), "storage", "Movies", "surf.mp4"));
            File.Delete(Path.Combine(Phone("android-1"), "library.json"));
            // A video the camera took meanwhile (storage/DCIM/Camera) is listed under Photo Videos, not Movies.
            File.Copy(Path.Combine(Phone("android-1"), "storage", "Movies", "clip.mp4"), Path.Combine(Phone("android-1"), "storage", "DCIM", "Camera", "VID_0001.mp4"));
            Call(page, "btnRefresh_Click", null, EventArgs.Empty);
            // Two tiles, clip and surf, are expected, so the camera's video must not count under
            // Movies.
            Until(() => Items(page).Count == 2);
            // The Photo Videos node is found and selected the same way as in OpenMovies; its page
            // must list only VID_0001, the file name without its extension.
            Assert.True(WaitFor(delegate
            {
                VideoResNode node = Field<GCustomTreeView>(videos, "tvRes").Nodes.OfType<VideoResNode>()
                    .FirstOrDefault(n => n.MediaCategoryType == MediaCategoryType.PhotoVideos && !n.IsDisposed);
                if (node != null && !node.IsSelected)
                    node.IsSelected = true;
                VideoPage camera = node == null ? null : node.ResPage as VideoPage;
                return camera != null && camera.Visible && Items(camera).Select(i => i.Media.Title).SequenceEqual(new[] { "VID_0001" });
            }), "Photo Videos never listed the camera's video");
        }

        [Fact]
        public void AddVideoFromPcByDrop()
        {
            VideoPage page = OpenMovies();
            string file = Path.Combine(Home, "trip.mp4");
            File.Copy(Path.Combine(Phone("android-1"), "storage", "Movies", "clip.mp4"), file);
            // The FileDrop data holds an array of paths, as a drag of files from the desktop
            // carries.
            DataObject data = new DataObject(DataFormats.FileDrop, new[] { file });

            // The page itself is passed as the sender, with key state 0 at point 0,0.
            Call(page, "VideoPage_DragDrop", page, new DragEventArgs(data, 0, 0, 0, DragDropEffects.All, DragDropEffects.All));

            // The test also waits for TransferDone, so the copy job has finished before storage is
            // searched.
            Until(() => Library("android-1").Contains("trip.mp4") && TransferDone(page));
            // The dropped file must land exactly once anywhere under the phone's storage.
            Assert.Single(Directory.GetFiles(Path.Combine(Phone("android-1"), "storage"), "trip.mp4", SearchOption.AllDirectories));
            Until(() => Items(page).Count == 2);
        }

        [Fact]
        public void ExportToPcByDrop()
        {
            VideoPage page = OpenMovies();
            Select(page);
            string folder = Path.Combine(Home, "exported");
            Directory.CreateDirectory(folder);

            // The handler takes the target folder as its argument.
            Call(page, "OnExportToPc", folder);

            Until(() => File.Exists(Path.Combine(folder, "clip.mp4")) && TransferDone(page));
            // The exported file must have the expected length, the same 572 bytes that the play
            // test expects of the cached copy.
            Assert.Equal(572, new FileInfo(Path.Combine(folder, "clip.mp4")).Length);
        }

        [Fact]
        public void ExportToITunesLibrary()
        {
            // The stand-in library: <Music>/iTunes/iTunes Library.itl.
            string library = Path.Combine(Home, "Music", "iTunes", "iTunes Library.itl");
            Directory.CreateDirectory(Path.GetDirectoryName(library));
            File.WriteAllText(library, string.Empty);
            // ForgetLibrary clears what the library helper kept from an earlier test, so the
            // export uses this empty file in this HOME.
            ToolBoxTests.ForgetLibrary();
            VideoPage page = OpenMovies();
            Select(page);

            // The export menu first checks that the iTunes app is installed (the stand-in's marker).
            Call(page, "OnExportToiTunes", null, EventArgs.Empty);

            Until(() => ReadWhenFree(library).Contains("clip") && TransferDone(page));
            // Any mp4 anywhere under the library's folder counts, since no subfolder is fixed
            // here.
            Assert.NotEmpty(Directory.GetFiles(Path.GetDirectoryName(library), "*.mp4", SearchOption.AllDirectories));
        }

        [Fact]
        public void ExportToOtherDevice()
        {
            // The iPhone is plugged in, not connected, and connects without its "trust" step: the export's Connect
            // dialog connects it first.
            string json = Path.Combine(Phone("ios-1"), "device.json");
            File.WriteAllText(json, File.ReadAllText(json).Replace("\"NeedAuth\",", string.Empty));
            VideoPage page = OpenMovies();
            IMobileDevice iphone = null;
            // The second phone is the first device in DeviceManager.Devices other than Device; the
            // lookup repeats until it appears.
            Until(() => (iphone = ZALRELIN.Device.Management.DeviceManager.Devices.FirstOrDefault(d => d != Device)) != null);
            Select(page);

            // The target device is passed in the Tag of a new menu item.
            Call(page, "OnExportToDevice", new ToolStripMenuItem { Tag = iphone }, EventArgs.Empty);

            // This is checked right after the handler returns, so the connect step must finish
            // within that call.
            Assert.True(iphone.Connection.IsOnline);
            Until(() => Library("ios-1").Contains("clip") && TransferDone(page));
            // The pattern clip*.mp4 also matches a name changed on the other phone.
            Assert.NotEmpty(Directory.GetFiles(Path.Combine(Phone("ios-1"), "storage"), "clip*.mp4", SearchOption.AllDirectories));
        }

        [Fact]
        public void DeleteVideo()
        {
            VideoPage page = OpenMovies();
            Select(page);
            // The Yes reply is registered before the delete handler shows its confirmation.
            Answer("MessageForm", DialogResult.Yes);

            Call(page, "btnDelete_Click", null, EventArgs.Empty);

            Until(() => !File.Exists(Path.Combine(Phone("android-1"), "storage", "Movies", "clip.mp4")) && TransferDone(page));
            // The index entry and the tile must both go, not only the file.
            Until(() => !Library("android-1").Contains("clip.mp4") && Items(page).Count == 0);
        }

        [Fact]
        public void RenameVideo()
        {
            VideoPage page = OpenMovies();
            VideoListItem item = Select(page);

            // Rename from the tile's context menu.
            Call(page, "mainMenu_Opening", page, new System.ComponentModel.CancelEventArgs());
            Field<ContextMenuStrip>(page, "mainMenu").Items.Cast<ToolStripItem>().Single(i => i.Name == "miRename").PerformClick();
            Assert.True(item.Editing);
            // The text box is reached through the tile's private labelEditor field and that
            // object's Editor property.
            GTextBox editor = (GTextBox)Field<object>(item, "labelEditor").GetType().GetProperty("Editor").GetValue(Field<object>(item, "labelEditor"));
            editor.Text = "Beach day";
            // The test then waits for the new title to show in the phone's library.json.
            item.EndEdit(false);

            Until(() => Library("android-1").Contains("Beach day"));
        }

        // Trace lines, where the stand-in system (NSWorkspace) notes the files it is asked to open.
        private class TraceLines : System.Diagnostics.TraceListener
        {
            /// <summary>
            /// Lines may be added from any thread that traces, so access locks on the list itself,
            /// here and in PlayVideo's wait.
            /// </summary>
            public readonly List<string> Lines = new List<string>();
            /// <summary>
            /// Partial writes are dropped; only whole lines are kept.
            /// </summary>
            public override void Write(string message) { }
            public override void WriteLine(string message) { lock (Lines) Lines.Add(message); }
        }

        [Fact]
        public void PlayVideo()
        {
            VideoPage page = OpenMovies();
            VideoListItem item = Select(page);
            TraceLines trace = new TraceLines();
            System.Diagnostics.Trace.Listeners.Add(trace);
            try
            {
                Call(page, "pvMedia_DoubleClick", item, EventArgs.Empty);

                // The player copies the video to its cache and hands the copy to the system's video player.
                AVPlayForm player = AVPlayForm.GetInstance();
                string cached = Field<string>(player, "filePath");
                // The expected line contains the cache path read from the player's private
                // filePath field.
                Until(() => { lock (trace.Lines) return trace.Lines.Contains("NSWorkspace.OpenFile " + cached + " with QuickTime Player (not opened)"); });
                Assert.Equal(572, new FileInfo(cached).Length);
                player.Close();
            }
            finally
            {
                // Removing the listener in finally keeps a failing test from leaving it on the
                // process-wide Trace.Listeners.
                System.Diagnostics.Trace.Listeners.Remove(trace);
            }
        }

        // A double-click on a tile while another tile is ticked plays the tile double-clicked.
        [Fact]
        public void PlayVideoWhileAnotherIsTicked()
        {
            string movies = Path.Combine(Phone("android-1"), "storage", "Movies");
            File.Copy(Path.Combine(movies, "clip.mp4"), Path.Combine(movies, "surf.mp4"));
            // With the index deleted, both files are listed, which the wait for two tiles below
            // checks.
            File.Delete(Path.Combine(Phone("android-1"), "library.json"));
            VideoPage page = OpenMovies();
            Until(() => Items(page).Count == 2);
            Select(page);
            VideoListItem other = Items(page)[1];

            // A mouse press on the second tile comes before the double-click, as with a real one,
            // while the first tile stays ticked.
            Call(other, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            Call(page, "pvMedia_DoubleClick", other, EventArgs.Empty);

            AVPlayForm player = AVPlayForm.GetInstance();
            // Assert.Same requires the player to hold the second tile's own media object, not the
            // ticked first one.
            Assert.Same(other.Media, Field<IPlayableMedia>(player, "media"));
            player.Close();
        }

        [Fact]
        public void VideoProperties()
        {
            VideoPage page = OpenMovies();
            Select(page);
            string shown = null;
            // If the dialog never appears, shown stays null and the final assert fails.
            Answer("MediaDetailsForm", f => { shown = Find<GLabel>(f, "labDeviceName").Text; f.DialogResult = DialogResult.OK; });

            Call(page, "miProperty_Click", null, EventArgs.Empty);

            // The label shows the file name with its extension.
            Assert.Equal("clip.mp4", shown);
        }
    }
}
