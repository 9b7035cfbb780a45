using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using IxtaDor;
using IxtaDor.DeviceRes;
using IxtaDor.DeviceRes.Photo;
using WUL.Ctrls;
using Xunit;
using static Tests.ProgramHarness;
using ZALRELIN.Device;
using ZALRELIN.Device.Management;
using ZALRELIN.Device.Stubs;

namespace Tests
{
    // The photo jobs as MainPage opens them: My Device -> Photos (PhotoMainPage), an album node -> its PhotoPage,
    // on a copy of the sample Android phone (a second one to transfer to; the sample iPhone for its own views), as an
    // unregistered user on a fresh HOME.
    public class PhotoTests : IDisposable
    {

        private readonly string home;
        private readonly string roots;
        private readonly string phone;
        private readonly string iphone;
        private readonly PostedTimer answerer = new PostedTimer();
        private readonly List<string> answered = new List<string>();
        private DialogResult answer = DialogResult.Yes;
        private MainForm form;

        public PhotoTests()
        {
            home = Path.Combine(Path.GetTempPath(), "photo-home-" + Guid.NewGuid().ToString("N"));
            roots = Path.Combine(Path.GetTempPath(), "photo-dev-" + Guid.NewGuid().ToString("N"));
            UseHome(home);
            phone = Path.Combine(roots, "android-1");
            iphone = Path.Combine(roots, "ios-1");
            CopyDirectory(Path.Combine(SampleDir(), "android-1"), phone);
            // Modal windows are answered as a user would: the trial window (shown to an unregistered user before each
            // counted job) with "continue trial" (OK), questions with the test's answer; each answered window is noted.
            answerer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (f.Modal && f.Visible && !(f is MainForm))
                    {
                        answered.Add(f.GetType().Name);
                        f.DialogResult = f.GetType().Name == "TrialTipForm" ? DialogResult.OK : answer;
                    }
                }
            };
        }

        public void Dispose()
        {
            answerer.Dispose();
            if (form != null)
            {
                // Closed as the user closes it, with its last messages handled.
                form.Close();
                WaitFor(() => false, 500);
                form.Dispose();
            }
            // The program keeps its current device in a static; the next test starts with none, as the program does.
            typeof(MainForm).GetField("currentDevice", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            FolderDeviceProvider.Unregister();
            Environment.SetEnvironmentVariable(FolderDeviceProvider.RootsVariable, null);
            try { Directory.Delete(home, true); } catch (IOException) { }
            try { Directory.Delete(roots, true); } catch (IOException) { }
        }

        private string[] DeviceFiles(string relativeDir)
        {
            string dir = Path.Combine(phone, "storage", relativeDir);
            return Directory.Exists(dir) ? Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(n => n).ToArray() : new string[0];
        }

        // Starts the program as TransferMain does, picks Android (or iPhone) on the start panel and opens Photos from the nav bar.
        private PhotoMainPage StartPhotos(bool iPhone = false)
        {
            Type program = typeof(MainForm).Assembly.GetType("IxtaDor.Program");
            RunStartSteps();
            Environment.SetEnvironmentVariable(FolderDeviceProvider.RootsVariable, roots);
            FolderDeviceProvider.Register();
            form = new MainForm();
            // RunApp keeps the main window in Program.mainForm, where dialogs and tasks find it.
            program.GetField("mainForm", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, form);
            form.Show();
            answerer.Start();
            Call(form, iPhone ? "pnlStartiPhone_Click" : "pnlStartAndroid_Click", form, EventArgs.Empty);
            Assert.True(WaitFor(() => MainForm.CurrentDevice != null && MainForm.CurrentDevice.Connection.IsOnline));
            IMobileDevice phoneDevice = MainForm.CurrentDevice;
            Call(form, "btnDevice_Click", Field<GButton>(form, "btnPhoto"), null);
            MainPage mainPage = Field<GPageControl>(form, "mainPages").Pages.OfType<MainPage>().Single(p => p.Device == phoneDevice);
            PhotoMainPage photos = null;
            Assert.True(WaitFor(() => (photos = Field<GPageControl>(mainPage, "naviPages").Pages.OfType<PhotoMainPage>().FirstOrDefault()) != null
                && Tree(photos).Nodes.Count > 0));
            return photos;
        }

        private static GCustomTreeView Tree(PhotoMainPage photos)
        {
            return Field<GCustomTreeView>(photos, "tvRes");
        }

        private static AlbumNode Node(PhotoMainPage photos, string title)
        {
            return Tree(photos).Nodes.OfType<AlbumNode>().Single(n => n.Album != null && n.Album.Title == title);
        }

        // Selects the album's node, which shows its PhotoPage, and waits for the page to list the photos.
        private static PhotoPage OpenAlbum(PhotoMainPage photos, string title, int count)
        {
            AlbumNode node = Node(photos, title);
            Tree(photos).SelectedNode = node;
            PhotoPage page = (PhotoPage)node.ResPage;
            Assert.True(WaitFor(() => Items(page).Count == count && page.Visible));
            return page;
        }

        private static List<GPhotoItem> Items(PhotoPage page)
        {
            return Field<CategoryView>(page, "pvCategory").Items;
        }

        private static void SelectAll(PhotoPage page)
        {
            foreach (GPhotoItem item in Items(page))
                item.Selected = true;
        }

        [Fact]
        public void BrowsingAnAlbumListsItsPhotosByDateAndPreviewsOne()
        {
            PhotoMainPage photos = StartPhotos();
            Assert.Equal(new[] { "Camera", "Holiday" }, Tree(photos).Nodes.OfType<AlbumNode>().Select(n => n.Album.Title).ToArray());
            PhotoPage page = OpenAlbum(photos, "Camera", 2);
            Assert.Equal(new[] { "IMG_0001.jpg", "IMG_0002.jpg" }, Items(page).Cast<PhotoListItem>().Select(i => i.Photo.FileName).OrderBy(n => n).ToArray());
            // Each tile gets its thumbnail, kept in the thumbnail cache.
            Assert.True(WaitFor(() => Items(page).Cast<PhotoListItem>().All(i => File.Exists(i.ThumbnailCacheImagePath))));

            // Grouping by year instead of month keeps every photo.
            Field<GComboBox>(page, "cbDateSelection").SelectedIndex = 0;
            Assert.True(WaitFor(() => Items(page).Count == 2));

            Items(page)[0].Selected = true;
            Call(page, "PreviewSelectedItem");
            PhotoPreviewPage preview = Field<PhotoPreviewPage>(page, "previewPage");
            Assert.True(WaitFor(() => preview.Visible));
        }

        [Fact]
        public void AddingFilesFromThePcPutsThemIntoTheAlbumFolder()
        {
            PhotoMainPage photos = StartPhotos();
            PhotoPage page = OpenAlbum(photos, "Holiday", 2);
            string pc = Path.Combine(home, "pc");
            Directory.CreateDirectory(pc);
            string file = Path.Combine(pc, "sunset.jpg");
            File.Copy(Path.Combine(phone, "storage", "DCIM", "Camera", "IMG_0002.jpg"), file);

            page.AddPhotoFiles(new[] { file }, "Photos_AddFile");

            Assert.True(WaitFor(() => DeviceFiles("Pictures/Holiday").Contains("sunset.jpg") && TransferDone(page)));
            Assert.True(WaitFor(() => Items(page).Count == 3));
        }

        [Fact]
        public void AddingMoreFilesThanTheTrialAllowsAddsOnlyTheAllowedCount()
        {
            PhotoMainPage photos = StartPhotos();
            PhotoPage page = OpenAlbum(photos, "Holiday", 2);
            string pc = Path.Combine(home, "pc");
            Directory.CreateDirectory(pc);
            string[] files = Enumerable.Range(1, 12).Select(i => Path.Combine(pc, "p" + i.ToString("00") + ".jpg")).ToArray();
            foreach (string f in files)
                File.Copy(Path.Combine(phone, "storage", "DCIM", "Camera", "IMG_0001.jpg"), f);

            page.AddPhotoFiles(files, "Photos_AddFile");

            // A fresh trial allows 10 photo operations.
            Assert.True(WaitFor(() => DeviceFiles("Pictures/Holiday").Length == 12 && TransferDone(page)));
            Thread.Sleep(500);
            Assert.Equal(12, DeviceFiles("Pictures/Holiday").Length);
        }

        [Fact]
        public void ExportingSelectedPhotosWritesThemToThePcFolder()
        {
            PhotoMainPage photos = StartPhotos();
            PhotoPage page = OpenAlbum(photos, "Camera", 2);
            SelectAll(page);
            string dest = Path.Combine(home, "export");
            Directory.CreateDirectory(dest);

            // The drag-out path: the selected photos go to the folder they are dropped on.
            Call(page, "OnExportToPc", dest);

            Assert.True(WaitFor(() => Directory.GetFiles(dest).Length == 2 && TransferDone(page), 30000));
            Assert.Equal(new[] { "IMG_0001.jpg", "IMG_0002.jpg" }, Directory.GetFiles(dest).Select(Path.GetFileName).OrderBy(n => n).ToArray());
        }

        [Fact]
        public void ExportingAnAlbumWritesItIntoASubfolderNamedAfterIt()
        {
            PhotoMainPage photos = StartPhotos();
            PhotoPage page = OpenAlbum(photos, "Holiday", 2);
            string dest = Path.Combine(home, "export");
            Directory.CreateDirectory(dest);
            List<IPhoto> album = Items(page).Cast<PhotoListItem>().Select(i => i.Photo).ToList();

            page.AlbumDragToPC(dest, album, Node(photos, "Holiday"));

            string folder = Path.Combine(dest, "Holiday");
            Assert.True(WaitFor(() => Directory.Exists(folder) && Directory.GetFiles(folder).Length == 2 && TransferDone(page), 30000));
        }

        [Fact]
        public void TransferringPhotosToAnotherDeviceAddsThemToItsAlbumOfTheSameName()
        {
            string other = Path.Combine(roots, "android-2");
            CopyDirectory(phone, other);
            string json = File.ReadAllText(Path.Combine(other, "device.json"));
            File.WriteAllText(Path.Combine(other, "device.json"), json.Replace("FD-AND-0001", "FD-AND-0002").Replace("FDA0001", "FDA0002").Replace("Sample Android Phone", "Second Phone"));
            PhotoMainPage photos = StartPhotos();
            PhotoPage page = OpenAlbum(photos, "Camera", 2);
            // The second phone is plugged in and connected.
            IMobileDevice dest = DeviceManager.Devices.Single(d => d.DeviceInfo.SerialNumber == "FDA0002");
            DeviceConnectionHelper.BeginConnect(dest.Connection, null);
            Assert.True(WaitFor(() => dest.Connection.IsOnline));
            SelectAll(page);

            Assert.True(page.AddPhotoToDevice(dest));

            string destAlbum = Path.Combine(other, "storage", "Pictures", "Camera");
            Assert.True(WaitFor(() => Directory.Exists(destAlbum) && Directory.GetFiles(destAlbum).Length == 2 && TransferDone(page), 30000));
            Assert.Equal(2, DeviceFiles("DCIM/Camera").Length);
        }

        [Fact]
        public void CopyingPhotosIntoAnotherAlbumAddsThemThere()
        {
            PhotoMainPage photos = StartPhotos();
            PhotoPage page = OpenAlbum(photos, "Camera", 2);
            Items(page).First(i => ((PhotoListItem)i).Photo.FileName == "IMG_0002.jpg").Selected = true;
            IPhotoAlbum holiday = Node(photos, "Holiday").Album;

            Assert.True(page.AddPhotoToAlbum(MainForm.CurrentDevice, holiday));

            Assert.True(WaitFor(() => DeviceFiles("Pictures/Holiday").Contains("IMG_0002.jpg") && TransferDone(page), 30000));
            Assert.Equal(2, DeviceFiles("DCIM/Camera").Length);
        }

        [Fact]
        public void CreatingAnAlbumMakesItsFolderOnTheDevice()
        {
            PhotoMainPage photos = StartPhotos();
            photos.AddNewAlbum();

            // The new node is in name editing; ending the edit saves the album under its name.
            AlbumNode node = Tree(photos).Nodes.OfType<AlbumNode>().Single(n => n.Album != null && n.Album.Title == "New Album");
            node.EndEdit(false);

            Assert.True(WaitFor(() => Directory.Exists(Path.Combine(phone, "storage", "Pictures", "New Album"))));
        }

        [Fact]
        public void RenamingAnAlbumRenamesItsFolder()
        {
            CopyDirectory(Path.Combine(SampleDir(), "ios-1"), iphone);
            PhotoMainPage photos = StartPhotos(true);
            // On an iPhone the albums sit under the Albums category.
            AlbumNode node = null;
            Assert.True(WaitFor(() => (node = Tree(photos).Nodes.OfType<CategoryNode>().SelectMany(c => c.Nodes.OfType<AlbumNode>()).FirstOrDefault(n => n.Album != null && n.Album.Title == "Holiday")) != null));

            Call(photos, "OnAfterLabelEdit", node, new GCustomTreeNodeLabelEditEventArgs(node, "Trip"));

            Assert.True(WaitFor(() => Directory.Exists(Path.Combine(iphone, "storage", "Pictures", "Trip"))));
            Assert.False(Directory.Exists(Path.Combine(iphone, "storage", "Pictures", "Holiday")));
            Assert.Equal(new[] { "beach.jpg", "hills.png" }, Directory.GetFiles(Path.Combine(iphone, "storage", "Pictures", "Trip")).Select(Path.GetFileName).OrderBy(n => n).ToArray());
        }

        [Fact]
        public void DeletingAnAlbumRemovesItAndItsPhotos()
        {
            PhotoMainPage photos = StartPhotos();
            OpenAlbum(photos, "Holiday", 2);

            Call(photos, "miDelete_Click", null, EventArgs.Empty);

            Assert.Contains("MessageForm", answered);
            Assert.Empty(DeviceFiles("Pictures/Holiday"));
            Assert.True(WaitFor(() => !Tree(photos).Nodes.OfType<AlbumNode>().Any(n => n.Album != null && n.Album.Title == "Holiday")));
        }

        [Fact]
        public void DeletingPhotosRemovesTheirFilesAfterTheQuestion()
        {
            PhotoMainPage photos = StartPhotos();
            PhotoPage page = OpenAlbum(photos, "Camera", 2);
            List<GPhotoItem> one = Items(page).Where(i => ((PhotoListItem)i).Photo.FileName == "IMG_0001.jpg").ToList();

            page.DeletePhotos(one);

            Assert.Contains("MessageForm", answered);
            Assert.True(WaitFor(() => DeviceFiles("DCIM/Camera").SequenceEqual(new[] { "IMG_0002.jpg" }) && TransferDone(page), 30000));
            Assert.True(WaitFor(() => Items(page).Count == 1));
        }

        [Fact]
        public void AnsweringNoToTheDeleteQuestionKeepsThePhotos()
        {
            PhotoMainPage photos = StartPhotos();
            PhotoPage page = OpenAlbum(photos, "Camera", 2);
            answer = DialogResult.No;

            page.DeletePhotos(Items(page).ToList());

            Assert.Contains("MessageForm", answered);
            Thread.Sleep(500);
            Assert.Equal(2, DeviceFiles("DCIM/Camera").Length);
        }

        // iPhone: All Photos -> "Similar Photos" opens the similar-photos view, which searches the phone's pictures.
        private PhotoPage OpenSimilarPhotos(int count)
        {
            PhotoMainPage photos = StartPhotos(true);
            AlbumNode all = Tree(photos).Nodes.OfType<AlbumNode>().Single(n => n.IsAllPhoto);
            Tree(photos).SelectedNode = all;
            PhotoPage allPage = (PhotoPage)all.ResPage;
            Assert.True(WaitFor(() => allPage.Visible && Field<GButton>(allPage, "btnSimilarPhotos").Visible));
            Call(allPage, "btnSimilarPhotos_Click", null, EventArgs.Empty);
            PhotoPage page = (PhotoPage)photos.SimiarPhotoNode.ResPage;
            Assert.True(WaitFor(() => page.Visible && Items(page).Count == count && TransferDone(page)));
            return page;
        }

        private string[] LibraryFiles()
        {
            return Directory.GetFiles(Path.Combine(iphone, "storage", "Photos", "All Photos")).Select(Path.GetFileName).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void SimilarPhotosAreFoundAndTheChosenOneDeleted()
        {
            CopyDirectory(Path.Combine(SampleDir(), "ios-1"), iphone);
            // IMG_0101 and IMG_0102 of the sample iPhone's library look alike; no other two do.
            PhotoPage page = OpenSimilarPhotos(2);
            Assert.Equal(new[] { "IMG_0101.JPG", "IMG_0102.JPG" }, Items(page).Cast<PhotoListItem>().Select(i => i.Photo.FileName).OrderBy(n => n).ToArray());

            page.DeletePhotos(Items(page).Where(i => ((PhotoListItem)i).Photo.FileName == "IMG_0102.JPG").ToList());

            Assert.Contains("MessageForm", answered);
            Assert.True(WaitFor(() => LibraryFiles().SequenceEqual(new[] { "IMG_0101.JPG" }) && TransferDone(page), 30000));
        }

        [Fact]
        public void DeletingMoreSimilarPhotosThanTheTrialAllowsDeletesOnlyTheAllowedCount()
        {
            CopyDirectory(Path.Combine(SampleDir(), "ios-1"), iphone);
            string library = Path.Combine(iphone, "storage", "Photos", "All Photos");
            for (int i = 1; i <= 10; i++)
                File.Copy(Path.Combine(library, "IMG_0101.JPG"), Path.Combine(library, "COPY_" + i.ToString("00") + ".JPG"));
            PhotoPage page = OpenSimilarPhotos(12);

            // A fresh trial allows 10 similar-photo deletions: of 12 selected, 10 go.
            page.DeletePhotos(Items(page).ToList());

            Assert.True(WaitFor(() => LibraryFiles().Length == 2 && TransferDone(page), 30000));
            Thread.Sleep(500);
            Assert.Equal(2, LibraryFiles().Length);
        }

        [Fact]
        public void PropertiesShowThePhotoDetails()
        {
            PhotoMainPage photos = StartPhotos();
            PhotoPage page = OpenAlbum(photos, "Camera", 2);
            Items(page)[0].Selected = true;
            answer = DialogResult.OK;

            Call(page, "miProperty_Click", null, EventArgs.Empty);

            Assert.Contains("PhotoDetailsForm", answered);
        }
    }
}
