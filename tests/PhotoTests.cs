/*
 * Drives the photo pages of the running program end to end and checks the results on the sample
 * phones' storage folders and in the page controls. Each test starts Photos through StartPhotos
 * and finds album nodes in the page's tree. Most tests then open an album's PhotoPage through
 * OpenAlbum and act on its tiles, either through public page methods or by calling private
 * handlers by name. Dialogs are answered in advance with Answer, and the test checks Answered
 * after the action. Work that runs in the background is awaited with Until, usually together with
 * TransferDone, before the test inspects files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using IxtaDor;
using IxtaDor.DeviceRes;
using IxtaDor.DeviceRes.Photo;
using Newtonsoft.Json.Linq;
using WUL.Ctrls;
using Xunit;
using static Tests.ProgramHarness;
using ZALRELIN.Device;
using ZALRELIN.Device.Management;

namespace Tests
{
    // The photo jobs as MainPage opens them: My Device -> Photos (PhotoMainPage), an album node -> its PhotoPage,
    // on a copy of the sample Android phone (a second one to transfer to; the sample iPhone for its own views), as an
    // unregistered user on a fresh HOME.
    public class PhotoTests : ProgramTest
    {
        private string[] DeviceFiles(string relativeDir)
        {
            // Maps a storage-relative folder such as "Pictures/Holiday" to the first Android
            // phone's copy. It returns the sorted file names only, without subfolders. A missing
            // folder yields an empty array, so a check on a deleted album's folder sees no files
            // and does not throw.
            string dir = Path.Combine(Phone("android-1"), "storage", relativeDir);
            return Directory.Exists(dir) ? Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(n => n).ToArray() : new string[0];
        }

        // Starts the program on the Android phone (or the iPhone) and opens Photos from the nav bar.
        private PhotoMainPage StartPhotos(bool iPhone = false)
        {
            // The tree fills after the page opens, so this waits until it has at least one node.
            // Without the wait, Node and OpenAlbum could run against an empty tree and fail in
            // Single.
            Start(iPhone);
            PhotoMainPage photos = Open<PhotoMainPage>(PageType.Photo);
            Until(() => Tree(photos).Nodes.Count > 0);
            return photos;
        }

        private static GCustomTreeView Tree(PhotoMainPage photos)
        {
            return Field<GCustomTreeView>(photos, "tvRes");
        }

        private static AlbumNode Node(PhotoMainPage photos, string title)
        {
            // Searches only the top-level nodes and skips nodes with no Album. Single throws
            // unless exactly one album has the title. On the iPhone, albums sit under category
            // nodes, so IPhoneAlbum is used there instead.
            return Tree(photos).Nodes.OfType<AlbumNode>().Single(n => n.Album != null && n.Album.Title == title);
        }

        // Selects the album's node, which shows its PhotoPage, and waits for the page to list the photos.
        private static PhotoPage OpenAlbum(PhotoMainPage photos, string title, int count)
        {
            AlbumNode node = Node(photos, title);
            Tree(photos).SelectedNode = node;
            // Selecting the node is what shows the page. The count must match exactly, and the
            // page must be visible, before the helper returns.
            PhotoPage page = (PhotoPage)node.ResPage;
            Until(() => Items(page).Count == count && page.Visible);
            return page;
        }

        private static List<GPhotoItem> Items(PhotoPage page)
        {
            // The tiles are the Items list of the page's pvCategory view. Tests cast them to
            // PhotoListItem to reach the photo behind each tile.
            return Field<CategoryView>(page, "pvCategory").Items;
        }

        private static void SelectAll(PhotoPage page)
        {
            // Ticks every tile the view currently lists, so callers must first wait for the
            // expected count, as OpenAlbum does.
            foreach (GPhotoItem item in Items(page))
                item.Selected = true;
        }

        /// <summary>
        /// Both camera files are overwritten with 32x16 bitmaps. The preview must keep that size;
        /// an image rotated to portrait would come back as 16x32.
        /// </summary>
        [Fact]
        public void BrowsingAnAlbumListsItsPhotosByDateAndPreviewsOneUpright()
        {
            // Wide pictures, which the phone reports as upright.
            foreach (string name in new[] { "IMG_0001.jpg", "IMG_0002.jpg" })
                using (System.Drawing.Bitmap wide = new System.Drawing.Bitmap(32, 16))
                    wide.Save(Path.Combine(Phone("android-1"), "storage", "DCIM", "Camera", name), System.Drawing.Imaging.ImageFormat.Jpeg);
            PhotoMainPage photos = StartPhotos();
            // The album titles are compared in tree order, which is Camera then Holiday on the
            // sample phone.
            Assert.Equal(new[] { "Camera", "Holiday" }, Tree(photos).Nodes.OfType<AlbumNode>().Select(n => n.Album.Title).ToArray());
            PhotoPage page = OpenAlbum(photos, "Camera", 2);
            // Tile order follows the date grouping, so the names are sorted before they are
            // compared.
            Assert.Equal(new[] { "IMG_0001.jpg", "IMG_0002.jpg" }, Items(page).Cast<PhotoListItem>().Select(i => i.Photo.FileName).OrderBy(n => n).ToArray());
            // Each tile gets its thumbnail, kept in the thumbnail cache.
            Until(() => Items(page).Cast<PhotoListItem>().All(i => File.Exists(i.ThumbnailCacheImagePath)));

            // Grouping by year instead of month keeps every photo.
            Field<GComboBox>(page, "cbDateSelection").SelectedIndex = 0;
            // The regrouping rebuilds the list, so the test waits for the count to settle at 2
            // again.
            Until(() => Items(page).Count == 2);

            // A double-click on a tile previews it.
            DoubleClick(Items(page)[0]);
            PhotoPreviewPage preview = Field<PhotoPreviewPage>(page, "previewPage");
            GImage shown = Field<GImage>(preview, "imgPhoto");
            // Waits for both the page and its image. The assertion below reads shown.Image.Size,
            // which would throw while the image is still null.
            Until(() => preview.Visible && shown.Image != null);
            Assert.Equal(new System.Drawing.Size(32, 16), shown.Image.Size);
        }

        // A double-click as the mouse makes it: press, release, double-click press, release.
        private static void DoubleClick(GPhotoItem tile)
        {
            // These are the standard Windows mouse messages: left button down (0x201), up (0x202),
            // and double-click (0x203). Each press carries MK_LBUTTON (1) in wParam, and each
            // release carries 0. lParam 0x50005 packs the client point x=5, y=5. The messages go
            // straight to the tile's WndProc, and reading tile.Handle creates the handle if it
            // does not exist yet.
            foreach (int msg in new[] { 0x201, 0x202, 0x203, 0x202 })
                Call(tile, "WndProc", Message.Create(tile.Handle, msg, (IntPtr)(msg == 0x202 ? 0 : 1), (IntPtr)0x50005));
        }

        // The page previews the tile its list's MouseDown was pressed on, not the first one ticked.
        [Fact]
        public void DoubleClickingATileWhileAnotherIsTickedPreviewsTheOneClicked()
        {
            // Tile 0 is ticked before tile 1 is double-clicked. This way the preview must follow
            // the clicked tile and not the first selected one.
            PhotoPage page = OpenAlbum(StartPhotos(), "Camera", 2);
            Items(page)[0].Selected = true;

            DoubleClick(Items(page)[1]);

            PhotoPreviewPage preview = Field<PhotoPreviewPage>(page, "previewPage");
            Until(() => preview.Visible);
            // Assert.Same requires the very tile object that was double-clicked, not just an equal
            // photo.
            Assert.Same(Items(page)[1], Field<PhotoListItem>(preview, "currItem"));
        }

        [Fact]
        public void AddingFilesFromThePcPutsThemIntoTheAlbumFolder()
        {
            PhotoMainPage photos = StartPhotos();
            PhotoPage page = OpenAlbum(photos, "Holiday", 2);
            // The PC source file is a copy of a real camera JPEG, so the add sees a valid image.
            string pc = Directory.CreateDirectory(Path.Combine(Home, "pc")).FullName;
            string file = Path.Combine(pc, "sunset.jpg");
            File.Copy(Path.Combine(Phone("android-1"), "storage", "DCIM", "Camera", "IMG_0002.jpg"), file);

            page.AddPhotoFiles(new[] { file }, "Photos_AddFile");

            // Two waits are needed. The file must land in the album's folder and the transfer must
            // finish before the list is expected to reach 3, which is Holiday's 2 photos plus the
            // new one.
            Until(() => DeviceFiles("Pictures/Holiday").Contains("sunset.jpg") && TransferDone(page));
            Until(() => Items(page).Count == 3);
        }

        [Fact]
        public void AddingMoreFilesThanTheTrialAllowsAddsOnlyTheAllowedCount()
        {
            PhotoMainPage photos = StartPhotos();
            PhotoPage page = OpenAlbum(photos, "Holiday", 2);
            string pc = Directory.CreateDirectory(Path.Combine(Home, "pc")).FullName;
            // Builds names p01.jpg through p12.jpg; the "00" format pads them to two digits.
            string[] files = Enumerable.Range(1, 12).Select(i => Path.Combine(pc, "p" + i.ToString("00") + ".jpg")).ToArray();
            foreach (string f in files)
                File.Copy(Path.Combine(Phone("android-1"), "storage", "DCIM", "Camera", "IMG_0001.jpg"), f);

            page.AddPhotoFiles(files, "Photos_AddFile");

            // A fresh trial allows 10 photo operations.
            Until(() => DeviceFiles("Pictures/Holiday").Length == 12 && TransferDone(page));
            // The count is read again after half a second, so a late write of the remaining files
            // would show up as more than 12.
            Thread.Sleep(500);
            Assert.Equal(12, DeviceFiles("Pictures/Holiday").Length);
        }

        [Fact]
        public void ExportingSelectedPhotosWritesThemToThePcFolder()
        {
            PhotoMainPage photos = StartPhotos();
            PhotoPage page = OpenAlbum(photos, "Camera", 2);
            // Both Camera photos are ticked, so the export should write exactly those two files.
            SelectAll(page);
            string dest = Directory.CreateDirectory(Path.Combine(Home, "export")).FullName;

            // The drag-out path: the selected photos go to the folder they are dropped on.
            Call(page, "OnExportToPc", dest);

            Until(() => Directory.GetFiles(dest).Length == 2 && TransferDone(page));
            Assert.Equal(new[] { "IMG_0001.jpg", "IMG_0002.jpg" }, Directory.GetFiles(dest).Select(Path.GetFileName).OrderBy(n => n).ToArray());
        }

        [Fact]
        public void ExportingAnAlbumWritesItIntoASubfolderNamedAfterIt()
        {
            PhotoMainPage photos = StartPhotos();
            PhotoPage page = OpenAlbum(photos, "Holiday", 2);
            string dest = Directory.CreateDirectory(Path.Combine(Home, "export")).FullName;
            // The photos are passed in tile order, as the album's whole content.
            List<IPhoto> album = Items(page).Cast<PhotoListItem>().Select(i => i.Photo).ToList();

            page.AlbumDragToPC(dest, album, Node(photos, "Holiday"));

            string folder = Path.Combine(dest, "Holiday");
            // The album goes into a subfolder named after it, so the files are counted there and
            // not in dest itself.
            Until(() => Directory.Exists(folder) && Directory.GetFiles(folder).Length == 2 && TransferDone(page));
        }

        [Fact]
        public void TransferringPhotosToAnotherDeviceAddsThemToItsAlbumOfTheSameName()
        {
            // Copies the first Android phone's sample as a second phone before the program starts,
            // so the device list includes it.
            CopyAsSecondPhone(Phone("android-1"), Phone("android-2"));
            PhotoMainPage photos = StartPhotos();
            PhotoPage page = OpenAlbum(photos, "Camera", 2);
            // The second phone is plugged in and connected.
            IMobileDevice dest = DeviceManager.Devices.Single(d => d.DeviceInfo.SerialNumber == "FDA0002");
            // The transfer needs the destination connection online, so the test connects it and
            // waits before selecting anything.
            DeviceConnectionHelper.BeginConnect(dest.Connection, null);
            Until(() => dest.Connection.IsOnline);
            SelectAll(page);
            // A "photo(s) add fail!" warning is closed and fails the test (left unanswered, it would block it).
            bool warned = false;
            // The handler records the warning and closes the form with OK, so the add is not left
            // blocked on an open dialog.
            Answer("MessageForm", f => { warned = true; f.DialogResult = DialogResult.OK; });

            Assert.True(page.AddPhotoToDevice(dest));

            // On the second phone, the photos go to Pictures/Camera, an album of the same name,
            // and not to the DCIM folder they came from.
            string destAlbum = Path.Combine(Phone("android-2"), "storage", "Pictures", "Camera");
            Until(() => Directory.Exists(destAlbum) && Directory.GetFiles(destAlbum).Length == 2 && TransferDone(page));
            // The source still holds both files, so the transfer copies them and does not move
            // them.
            Assert.Equal(2, DeviceFiles("DCIM/Camera").Length);
            Assert.False(warned);
        }

        [Fact]
        public void CopyingPhotosIntoAnotherAlbumAddsThemThere()
        {
            PhotoMainPage photos = StartPhotos();
            PhotoPage page = OpenAlbum(photos, "Camera", 2);
            // Only IMG_0002 is ticked, so only that file should reach Holiday.
            Items(page).First(i => ((PhotoListItem)i).Photo.FileName == "IMG_0002.jpg").Selected = true;
            IPhotoAlbum holiday = Node(photos, "Holiday").Album;
            bool warned = false;
            Answer("MessageForm", f => { warned = true; f.DialogResult = DialogResult.OK; });   // no "add fail!" warning, as above

            Assert.True(page.AddPhotoToAlbum(Device, holiday));

            Until(() => DeviceFiles("Pictures/Holiday").Contains("IMG_0002.jpg") && TransferDone(page));
            // Camera keeps both of its files after the copy.
            Assert.Equal(2, DeviceFiles("DCIM/Camera").Length);
            Assert.False(warned);
        }

        [Fact]
        public void CreatingAnAlbumMakesItsFolderOnTheDevice()
        {
            PhotoMainPage photos = StartPhotos();
            // The new node starts with the title "New Album" and its name editor open.
            photos.AddNewAlbum();

            // The new node is in name editing; the name typed and the edit ended, the album is saved under that name.
            AlbumNode node = Tree(photos).Nodes.OfType<AlbumNode>().Single(n => n.Album != null && n.Album.Title == "New Album");
            // The node's single GTextBox is the name editor. Its text is replaced, and the edit is
            // then ended with false.
            node.Controls.OfType<GTextBox>().Single().Text = "Trips";
            node.EndEdit(false);

            Until(() => Directory.Exists(Path.Combine(Phone("android-1"), "storage", "Pictures", "Trips")));
            // No folder under the default name is left behind, only the one under the typed name.
            Assert.False(Directory.Exists(Path.Combine(Phone("android-1"), "storage", "Pictures", "New Album")));
        }

        // Add to Album > New Album: the new album is named as the user ends its edit, then the selected photos go in.
        [Fact]
        public void AddingPhotosToANewAlbumPutsThemInIt()
        {
            PhotoMainPage photos = StartPhotos();
            PhotoPage page = OpenAlbum(photos, "Camera", 2);
            SelectAll(page);

            // The handler is the "New Album" entry of the Add to Album menu, called directly by
            // name.
            Call(page, "miNewAlbum_Click", null, EventArgs.Empty);
            // The edit is ended without changing the name, so the album keeps "New Album" and the
            // photos are expected in that folder.
            Node(photos, "New Album").EndEdit(false);

            Until(() => DeviceFiles("Pictures/New Album").Length == 2 && TransferDone(page));
            // Camera keeps both of its files, so the photos are copied into the new album and not
            // moved.
            Assert.Equal(2, DeviceFiles("DCIM/Camera").Length);
        }

        // An album that takes photos shows Add, and the other such albums are offered by "Add to Album".
        [Fact]
        public void AnAlbumThatTakesPhotosOffersAddAndTheOtherAlbumsAsTargets()
        {
            PhotoMainPage photos = StartPhotos();
            PhotoPage page = OpenAlbum(photos, "Camera", 2);
            // Waits for the Add button, which shows once the page knows the album takes photos.
            Until(() => Field<GButton>(page, "btnAdd").Visible);

            // Rebuilds the Add to Album submenu from the albums in the tree.
            Call(page, "AddAlbumToMenu");

            // The open album, Camera, is not among its own targets; the other two albums are
            // listed in tree order.
            Assert.Equal(new[] { "Holiday", "New Album" }, Field<ToolStripMenuItem>(page, "miToAlbum").DropDownItems.OfType<ToolStripMenuItem>().Select(i => i.Text).ToArray());
        }

        [Fact]
        public void RenamingAnAlbumRenamesItsFolder()
        {
            PhotoMainPage photos = StartPhotos(true);
            // On an iPhone the albums sit under the Albums category.
            AlbumNode node = null;
            // On the iPhone the search goes one level down, through every category node, and
            // retries until the album appears.
            Until(() => (node = Tree(photos).Nodes.OfType<CategoryNode>().SelectMany(c => c.Nodes.OfType<AlbumNode>()).FirstOrDefault(n => n.Album != null && n.Album.Title == "Holiday")) != null);

            // Calls the label-edit handler as the tree would when an edit ends with the new label
            // "Trip".
            Call(photos, "OnAfterLabelEdit", node, new GCustomTreeNodeLabelEditEventArgs(node, "Trip"));

            Until(() => Directory.Exists(Path.Combine(Phone("ios-1"), "storage", "Pictures", "Trip")));
            Assert.False(Directory.Exists(Path.Combine(Phone("ios-1"), "storage", "Pictures", "Holiday")));
            // Both of Holiday's files move into the renamed folder.
            Assert.Equal(new[] { "beach.jpg", "hills.png" }, Directory.GetFiles(Path.Combine(Phone("ios-1"), "storage", "Pictures", "Trip")).Select(Path.GetFileName).OrderBy(n => n).ToArray());
        }

        [Fact]
        public void EndingAnAlbumRenameUnchangedOrWithARefusedDuplicateKeepsItsFolderAndPhotos()
        {
            PhotoMainPage photos = StartPhotos();
            AlbumNode node = Node(photos, "Holiday");
            // Any MessageForm that opens is closed with OK.
            Answer("MessageForm", DialogResult.OK);

            // Return with no change, then a name another album has: the warning is answered and the name put back.
            node.BeginEdit();
            // Begins and ends an edit with no change, which must leave the album as it is.
            node.EndEdit(false);
            // "Camera" is taken by another album, so this rename is refused with a warning, which
            // the registered answer closes.
            Call(photos, "OnAfterLabelEdit", node, new GCustomTreeNodeLabelEditEventArgs(node, "Camera"));

            Assert.True(Answered);
            // The condition is never true, so this always waits the full 500 ms. That gives any
            // background rename time to show in the files before they are checked.
            WaitFor(() => false, 500);
            Assert.Equal(new[] { "beach.jpg", "hills.png" }, DeviceFiles("Pictures/Holiday"));
        }

        [Fact]
        public void DeletingAnAlbumRemovesItAndItsPhotos()
        {
            PhotoMainPage photos = StartPhotos();
            OpenAlbum(photos, "Holiday", 2);
            // The delete question is answered with Yes.
            Answer("MessageForm", DialogResult.Yes);

            Call(photos, "miDelete_Click", null, EventArgs.Empty);

            Assert.True(Answered);
            // DeviceFiles is read right after the click returns, without Until. The folder must
            // therefore already be empty or gone by then, while the tree node may go later.
            Assert.Empty(DeviceFiles("Pictures/Holiday"));
            Until(() => !Tree(photos).Nodes.OfType<AlbumNode>().Any(n => n.Album != null && n.Album.Title == "Holiday"));
        }

        private static AlbumNode IPhoneAlbum(PhotoMainPage photos, string title)
        {
            AlbumNode node = null;
            // Retries until the album appears under any category node, then returns it.
            Until(() => (node = Tree(photos).Nodes.OfType<CategoryNode>().SelectMany(c => c.Nodes.OfType<AlbumNode>()).FirstOrDefault(n => n.Album != null && n.Album.Title == title)) != null);
            return node;
        }

        // iPhone: a favorite album lists its photos, kept in other folders; deleting one takes it out of favorites.json.
        [Fact]
        public void AFavoriteAlbumOpensAndDeletingOneIsSaved()
        {
            // favorites.json is changed before the program starts, so the added "Trips" folder is
            // loaded with the others.
            string favorites = Path.Combine(Phone("ios-1"), "favorites.json");
            JObject json = JObject.Parse(File.ReadAllText(favorites));
            ((JArray)json["folders"]).Add(JObject.FromObject(new { id = "t1", title = "Trips", subClass = "PhotoFavorite" }));
            File.WriteAllText(favorites, json.ToString());
            PhotoMainPage photos = StartPhotos(true);
            AlbumNode node = IPhoneAlbum(photos, "Favorites");
            Tree(photos).SelectedNode = node;
            PhotoPage page = (PhotoPage)node.ResPage;
            Until(() => Items(page).Count == 2 && page.Visible);
            // An ordinal sort puts "IMG_0001.JPG" before "beach.jpg" because 'I' (0x49) sorts
            // below 'b' (0x62). A culture-aware sort would put beach first.
            Assert.Equal(new[] { "IMG_0001.JPG", "beach.jpg" }, Items(page).Cast<PhotoListItem>().Select(i => i.Photo.FileName).OrderBy(n => n, StringComparer.Ordinal).ToArray());
            Tree(photos).SelectedNode = IPhoneAlbum(photos, "Trips");
            Answer("MessageForm", DialogResult.Yes);

            Call(photos, "miDelete_Click", null, EventArgs.Empty);

            Assert.True(Answered);
            // The deletion is awaited in the file itself: the test waits until "Trips" no longer
            // appears anywhere in its text.
            Until(() => !File.ReadAllText(favorites).Contains("Trips"));
        }

        [Fact]
        public void DeletingPhotosRemovesTheirFilesAfterTheQuestion()
        {
            PhotoMainPage photos = StartPhotos();
            PhotoPage page = OpenAlbum(photos, "Camera", 2);
            // Only IMG_0001's tile is passed to DeletePhotos; the selection is left untouched.
            List<GPhotoItem> one = Items(page).Where(i => ((PhotoListItem)i).Photo.FileName == "IMG_0001.jpg").ToList();
            Answer("MessageForm", DialogResult.Yes);

            page.DeletePhotos(one);

            Assert.True(Answered);
            // The file is checked first, then the tile list, which must drop to the single
            // remaining photo.
            Until(() => DeviceFiles("DCIM/Camera").SequenceEqual(new[] { "IMG_0002.jpg" }) && TransferDone(page));
            Until(() => Items(page).Count == 1);
        }

        [Fact]
        public void AnsweringNoToTheDeleteQuestionKeepsThePhotos()
        {
            PhotoMainPage photos = StartPhotos();
            PhotoPage page = OpenAlbum(photos, "Camera", 2);
            Answer("MessageForm", DialogResult.No);

            // Every tile is passed, but the No answer must keep both files.
            page.DeletePhotos(Items(page).ToList());

            Assert.True(Answered);
            // The files are checked half a second later, so a late deletion would show up.
            Thread.Sleep(500);
            Assert.Equal(2, DeviceFiles("DCIM/Camera").Length);
        }

        // iPhone: All Photos -> "Similar Photos" opens the similar-photos view, which searches the phone's pictures.
        private PhotoPage OpenSimilarPhotos(int count)
        {
            PhotoMainPage photos = StartPhotos(true);
            // Exactly one top-level node is marked as the all-photos node; Single throws
            // otherwise.
            AlbumNode all = Tree(photos).Nodes.OfType<AlbumNode>().Single(n => n.IsAllPhoto);
            Tree(photos).SelectedNode = all;
            PhotoPage allPage = (PhotoPage)all.ResPage;
            // The button is clicked only once the All Photos page is visible and has shown it.
            Until(() => allPage.Visible && Field<GButton>(allPage, "btnSimilarPhotos").Visible);
            Call(allPage, "btnSimilarPhotos_Click", null, EventArgs.Empty);
            PhotoPage page = (PhotoPage)photos.SimiarPhotoNode.ResPage;
            // Waits until the search has filled the similar-photos page with the expected number
            // of tiles and its background work is done.
            Until(() => page.Visible && Items(page).Count == count && TransferDone(page));
            return page;
        }

        private string[] LibraryFiles()
        {
            // Lists the iPhone library folder that the similar-photo search draws from, sorted by
            // name.
            return Directory.GetFiles(Path.Combine(Phone("ios-1"), "storage", "Photos", "All Photos")).Select(Path.GetFileName).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void SimilarPhotosAreFoundAndTheChosenOneDeleted()
        {
            // IMG_0101 and IMG_0102 of the sample iPhone's library look alike; no other two do.
            PhotoPage page = OpenSimilarPhotos(2);
            // The sample library holds only these two files, so they are the whole result.
            Assert.Equal(new[] { "IMG_0101.JPG", "IMG_0102.JPG" }, Items(page).Cast<PhotoListItem>().Select(i => i.Photo.FileName).OrderBy(n => n).ToArray());
            Answer("MessageForm", DialogResult.Yes);

            page.DeletePhotos(Items(page).Where(i => ((PhotoListItem)i).Photo.FileName == "IMG_0102.JPG").ToList());

            Assert.True(Answered);
            // After IMG_0102 is deleted, IMG_0101 is the only file left in the library.
            Until(() => LibraryFiles().SequenceEqual(new[] { "IMG_0101.JPG" }) && TransferDone(page));
        }

        [Fact]
        public void DeletingMoreSimilarPhotosThanTheTrialAllowsDeletesOnlyTheAllowedCount()
        {
            string library = Path.Combine(Phone("ios-1"), "storage", "Photos", "All Photos");
            // Ten copies of IMG_0101 are added, named COPY_01 through COPY_10. With IMG_0101 and
            // IMG_0102 that makes 12 look-alike files, which is the count OpenSimilarPhotos waits
            // for.
            for (int i = 1; i <= 10; i++)
                File.Copy(Path.Combine(library, "IMG_0101.JPG"), Path.Combine(library, "COPY_" + i.ToString("00") + ".JPG"));
            PhotoPage page = OpenSimilarPhotos(12);
            Answer("MessageForm", DialogResult.Yes);

            // A fresh trial allows 10 similar-photo deletions: of 12 selected, 10 go.
            page.DeletePhotos(Items(page).ToList());

            // Of 12 files, 10 deletions leave 2; the count is read again half a second later so a
            // late deletion would show up.
            Until(() => LibraryFiles().Length == 2 && TransferDone(page));
            Thread.Sleep(500);
            Assert.Equal(2, LibraryFiles().Length);
        }

        // The similar photos' start-date button opens the month picker: its months and Cancel/Confirm show inside it,
        // and Confirm closes it.
        [Fact]
        public void TheDatePickerShowsItsMonthsAndButtons()
        {
            PhotoPage page = OpenSimilarPhotos(2);
            bool shown = false;
            Answer("DateSelectForm", f =>
            {
                // Checks the first and last month buttons and both action buttons. Each must be
                // shown, as Shown defines, inside the open form.
                shown = new[] { "btn1", "btn12", "btnCancel", "btnConfirm" }.All(b => Shown(Field<GButton>(f, b), f));
                // Confirming closes the picker, which lets the start-date handler return.
                Field<GButton>(f, "btnConfirm").PerformClick();
            });

            Call(page, "btnStartDate_Click", null, EventArgs.Empty);

            Assert.True(Answered);
            Assert.True(shown);
        }

        // Visible and inside each of its parents up to the form.
        private static bool Shown(Control control, Form form)
        {
            // Walks up the parent chain until it reaches the form, so the control must be inside
            // that form; otherwise Parent eventually becomes null and throws. Bounds are in the
            // parent's client coordinates, which is why they are compared with the parent's
            // ClientRectangle.
            for (; control != form; control = control.Parent)
            {
                if (!control.Visible || !control.Parent.ClientRectangle.Contains(control.Bounds))
                    return false;
            }
            return true;
        }

        [Fact]
        public void PropertiesShowThePhotoDetails()
        {
            PhotoMainPage photos = StartPhotos();
            PhotoPage page = OpenAlbum(photos, "Camera", 2);
            // One tile is ticked, so the details form has a photo to show.
            Items(page)[0].Selected = true;
            Answer("PhotoDetailsForm", DialogResult.OK);

            // Calls the Properties menu handler directly by name. The details form that it opens
            // is closed with OK.
            Call(page, "miProperty_Click", null, EventArgs.Empty);

            Assert.True(Answered);
        }

        // Android: the album shown, renamed, then deleted goes from the phone under its new name.
        [Fact]
        public void DeletingARenamedAlbumRemovesItsFolderAndPhotos()
        {
            PhotoMainPage photos = StartPhotos();
            OpenAlbum(photos, "Holiday", 2);
            AlbumNode node = Node(photos, "Holiday");
            // Renames Holiday to Trip through the label-edit handler.
            Call(photos, "OnAfterLabelEdit", node, new GCustomTreeNodeLabelEditEventArgs(node, "Trip"));
            // Waits until both photos are in the renamed folder before deleting, so the delete
            // acts on the album under its new name.
            Until(() => DeviceFiles("Pictures/Trip").Length == 2);
            Answer("MessageForm", DialogResult.Yes);

            Call(photos, "miDelete_Click", null, EventArgs.Empty);

            Assert.True(Answered);
            // The whole renamed folder must go, not just its files.
            Until(() => !Directory.Exists(Path.Combine(Phone("android-1"), "storage", "Pictures", "Trip")));
        }
    }
}
