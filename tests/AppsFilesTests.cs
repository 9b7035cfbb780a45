using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IxtaDor;
using IxtaDor.Controls;
using IxtaDor.DeviceRes.App;
using IxtaDor.DeviceRes.App.Export;
using IxtaDor.DeviceRes.Files;
using Newtonsoft.Json.Linq;
using WUL.Ctrls;
using Xunit;
using static Tests.ProgramHarness;
using ZALRELIN.Device;
using ZALRELIN.Device.Management;

namespace Tests
{
    // The Apps and Explorer jobs as MainPage opens them (nav bar -> AppMainPage / FilesMainPage), on a copy of the
    // sample Android phone (and a second phone to copy apps to), as an unregistered user on a fresh HOME.
    public class AppsFilesTests : ProgramTest
    {
        /// <summary>
        /// The folder that acts as the computer's side: files are imported from here and exported
        /// to here. xUnit makes a new instance for each test, so each test gets this folder anew
        /// under its Home.
        /// </summary>
        private readonly string pc;

        public AppsFilesTests()
        {
            // CreateDirectory does nothing if the folder already exists, and FullName gives the
            // absolute path that the export calls take.
            pc = Directory.CreateDirectory(Path.Combine(Home, "pc")).FullName;
        }

        // The app export dialog is answered OK once it shows its end.
        private void AnswerExportWhenDone()
        {
            // The handler waits until the dialog's cancel button reads "OK", which marks the end
            // of the export, and then closes the dialog with OK. If WaitFor gives false instead,
            // the dialog is cancelled and the file checks that follow fail. Call this before the
            // call that opens the dialog.
            Answer("ExportForm", f => f.DialogResult = WaitFor(() => Field<GButton>(f, "btnCancel").Text == "OK") ? DialogResult.OK : DialogResult.Cancel);
        }

        // ---- Apps ----

        private AppMainPage OpenApps()
        {
            Start();
            AppMainPage apps = Open<AppMainPage>(PageType.App);
            // The sample phone has five apps. Later counts build on this number: 6 after an
            // install and 4 after an uninstall.
            Until(() => Rows(apps).Length == 5);
            return apps;
        }

        private static AppListItem[] Rows(AppMainPage apps)
        {
            // OfType skips any list item that is not an app row. ToArray takes a snapshot, so a
            // later refresh of the list does not change an array the test already holds.
            return Field<GCustomListView>(apps, "lvApps").Items.OfType<AppListItem>().ToArray();
        }

        private static AppListItem Row(AppMainPage apps, string packageName)
        {
            // Single throws when the package is missing or listed twice, and that fails the test.
            return Rows(apps).Single(r => r.PackageName == packageName);
        }

        private static string[] Packages(string device)
        {
            // Reads the package names from the phone's own apps.json, shaped as
            // {"apps":[{"packageName":...}]}, so the device side is checked apart from the page.
            return JObject.Parse(File.ReadAllText(Path.Combine(device, "apps.json")))["apps"].Select(a => (string)a["packageName"]).ToArray();
        }

        [Fact]
        public void ListingAppsShowsEveryAppOfTheDevice()
        {
            AppMainPage apps = OpenApps();

            // The names are sorted before comparing, so the order of the list does not matter.
            Assert.Equal(new[] { "Camera", "Chess Sample", "Clock", "Notes Sample", "Weather Sample" }, Rows(apps).Select(r => r.AppName).OrderBy(n => n).ToArray());
            Assert.Equal("3.0.1", Row(apps, "org.sample.weather").AppVersion);
        }

        // A row asks for its icon at the phone's own size (an empty size) and shows it.
        [Fact]
        public void EachAppRowShowsItsIconAtItsStoredSize()
        {
            AppMainPage apps = OpenApps();

            // Waits until each row's image control points at that row's icon file, which shows
            // that every icon has been loaded into its row.
            Until(() => Rows(apps).All(r => Field<GImage>(r, "imIcon").ImageLocation == r.IconImagePath));
            // The using block disposes the image, which lets go of the icon file.
            using (System.Drawing.Image icon = System.Drawing.Image.FromFile(Row(apps, "org.sample.notes").IconImagePath))
                Assert.Equal(new System.Drawing.Size(16, 16), icon.Size);
        }

        [Fact]
        public void InstallingAPackageFromThePcAddsTheAppToTheDevice()
        {
            AppMainPage apps = OpenApps();
            string package = Path.Combine(pc, "org.pc.game.apk");
            // The bytes are the chess package under a new file name, and the test expects the
            // installed package to be named org.pc.game.
            File.Copy(Path.Combine(Phone("android-1"), "apps", "org.sample.chess.apk"), package);

            // The install is not taken as finished when this call returns; the next line waits for
            // both the device record and a row in the Normal state.
            apps.InstallApps(new[] { package });

            Until(() => Packages(Phone("android-1")).Contains("org.pc.game") && Rows(apps).Any(r => r.PackageName == "org.pc.game" && r.AppState == AppStates.Normal));
            Assert.Equal(File.ReadAllBytes(package), File.ReadAllBytes(Path.Combine(Phone("android-1"), "apps", "org.pc.game.apk")));
            // Five sample apps plus the installed one.
            Assert.Equal(6, Rows(apps).Length);
        }

        [Fact]
        public void UninstallingAnAppRemovesItFromTheDeviceAfterTheQuestion()
        {
            AppMainPage apps = OpenApps();
            // The uninstall asks a Yes/No question first; answering Yes lets it go ahead.
            Answer("MessageForm", DialogResult.Yes);

            Row(apps, "org.sample.notes").ActionUninstall();

            // Waits until the package has left apps.json and the list has dropped to four rows.
            Until(() => !Packages(Phone("android-1")).Contains("org.sample.notes") && Rows(apps).Length == 4);
            Assert.False(File.Exists(Path.Combine(Phone("android-1"), "apps", "org.sample.notes.apk")));
            Assert.True(Answered);
        }

        // The row's Export asks the trial gate first; the "App" trial has no uses, so the trial offer shows and,
        // cancelled, nothing is written. The export dialog the page opens past the gate writes the package.
        [Fact]
        public void ExportingAnAppIsGatedByTheTrialAndTheExportDialogWritesThePackageToThePc()
        {
            AppMainPage apps = OpenApps();
            AppListItem notes = Row(apps, "org.sample.notes");
            Answer("TrialTipForm", DialogResult.Cancel);

            // Calls the row's private click handler with no sender, as a click on its Export
            // button does.
            Call(notes, "btnExport_Click", null, EventArgs.Empty);

            // Answered shows that the trial window did appear. The empty pc folder shows that
            // Cancel stopped the export.
            Assert.True(Answered);
            Assert.Empty(Directory.GetFiles(pc));

            AnswerExportWhenDone();
            // Opens the export dialog directly, past the trial gate. The checks after it do not
            // wait, so they rely on this call returning only once the dialog is closed.
            ExportForm.ShowExportToPcForm(apps, apps.Device, new List<IDeviceAppItem> { notes.AppData }, pc);

            // The exported file is named after the app's display name, not its package name.
            string exported = Path.Combine(pc, "Notes Sample.apk");
            Assert.True(File.Exists(exported));
            Assert.Equal(File.ReadAllBytes(Path.Combine(Phone("android-1"), "apps", "org.sample.notes.apk")), File.ReadAllBytes(exported));
        }

        // A second Android phone, made by prepare from a copy of the first, is plugged in.
        private IMobileDevice PlugSecondPhone(Action<string> prepare)
        {
            string other = Path.Combine(Home, "android-2");
            // The copy is built under Home first and only then moved to the second phone's place.
            // The folder therefore appears there only once prepare has finished with it.
            CopyAsSecondPhone(Phone("android-1"), other);
            prepare(other);
            Directory.Move(other, Phone("android-2"));
            IMobileDevice second = null;
            // Rescans until a device with the serial FDA0002 shows up. Devices is copied with
            // ToArray before the search, and the match is kept in second.
            Until(() => DeviceManager.ScanDevices(true, null, null) != null
                && (second = DeviceManager.Devices.ToArray().FirstOrDefault(d => d.DeviceInfo.SerialNumber == "FDA0002")) != null);
            return second;
        }

        [Fact]
        public void CopyingAnAppToAnotherDeviceInstallsItThere()
        {
            AppMainPage apps = OpenApps();
            // The second phone has no notes app.
            IMobileDevice second = PlugSecondPhone(delegate (string other)
            {
                JObject list = JObject.Parse(File.ReadAllText(Path.Combine(other, "apps.json")));
                list["apps"].Single(a => (string)a["packageName"] == "org.sample.notes").Remove();
                File.WriteAllText(Path.Combine(other, "apps.json"), list.ToString());
                File.Delete(Path.Combine(other, "apps", "org.sample.notes.apk"));
            });
            string other = Phone("android-2");

            // Checking the row selects the app that ExportAppsToDevice copies.
            Row(apps, "org.sample.notes").Checked = true;
            AnswerExportWhenDone();
            apps.ExportAppsToDevice(second);

            // Checked straight away, without Until, so this relies on the export call returning
            // only after its dialog has closed.
            Assert.Contains("org.sample.notes", Packages(other));
            Assert.Equal(File.ReadAllBytes(Path.Combine(Phone("android-1"), "apps", "org.sample.notes.apk")), File.ReadAllBytes(Path.Combine(other, "apps", "org.sample.notes.apk")));
            Assert.True(Answered);
        }

        // The copy offers the phones of the app's platform only: the second Android phone, not the iPhone.
        [Fact]
        public void CopyingAnAppToAnotherDeviceOffersPhonesOfItsPlatform()
        {
            AppMainPage apps = OpenApps();
            PlugSecondPhone(delegate { });
            // Three devices: the first Android phone, the second one and the iPhone.
            Until(() => DeviceManager.Devices.Count == 3);
            Row(apps, "org.sample.notes").Checked = true;

            Call(apps, "btnExportToDevice_Click", null, EventArgs.Empty);

            ContextMenuStrip menu = Field<ContextMenuStrip>(apps, "deviceMenu");
            // The device menu lists only the second Android phone, by its name.
            Assert.Equal(new[] { "Second Android Phone" }, menu.Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray());
            // Closes the menu so it does not stay open after the test.
            menu.Close();
        }

        // An iPhone of iOS 9 or later gives no app out: the copy is refused as Export refuses it.
        [Fact]
        public void CopyingAnAppFromAnIPhoneOfIos9IsRefused()
        {
            File.WriteAllText(Path.Combine(Phone("ios-1"), "authorize"), "");
            Start(iPhone: true);
            AppMainPage apps = Open<AppMainPage>(PageType.App);
            Until(() => Rows(apps).Length == 5);
            Rows(apps)[0].Checked = true;
            // The refusal is shown as a message, answered OK.
            Answer("MessageForm", DialogResult.OK);

            Call(apps, "btnExportToDevice_Click", null, EventArgs.Empty);

            Assert.True(Answered);
            // An empty device menu means no target phone was offered.
            Assert.Empty(Field<ContextMenuStrip>(apps, "deviceMenu").Items);
        }

        // ---- Explorer ----

        private FilesMainPage OpenFiles()
        {
            Start();
            FilesMainPage files = Open<FilesMainPage>(PageType.Explorer);
            // The page is ready once the phone's root lists its Documents folder.
            Until(() => Names(files).Contains("Documents"));
            return files;
        }

        private static GPhotoView List(FilesMainPage files)
        {
            return Field<GPhotoView>(files, "lvFiles");
        }

        private static DirOrFileItem[] Items(FilesMainPage files)
        {
            return List(files).Items.OfType<DirOrFileItem>().ToArray();
        }

        private static string[] Names(FilesMainPage files)
        {
            return Items(files).Select(i => i.Text).ToArray();
        }

        private static string Location(FilesMainPage files)
        {
            return Field<GEdit>(files, "edtLocation").Text;
        }

        private static void Select(FilesMainPage files, params string[] names)
        {
            // Each item is set, so anything selected before but not named here is deselected.
            foreach (DirOrFileItem item in Items(files))
                item.Selected = names.Contains(item.Text);
        }

        // Opens a folder of the list as a double click on it does.
        private static void OpenFolder(FilesMainPage files, string name)
        {
            Select(files, name);
            Call(files, "tsmOpen_Click", null, EventArgs.Empty);
            // Waits until the path ends with the folder's name and that name has left the list,
            // which means the list now shows the folder's contents.
            Until(() => Location(files).EndsWith("/" + name) && !Names(files).Contains(name));
        }

        private static bool Idle(FilesMainPage files)
        {
            GControl mask = Field<GControl>(files, "transferingMask");
            // A mask that has not been made yet counts as idle, as does one that is hidden.
            return mask == null || !mask.Visible;
        }

        private string Storage(string relative)
        {
            return Path.Combine(Phone("android-1"), "storage", relative);
        }

        private static string[] Roots(FilesMainPage files)
        {
            // Leaves out nodes with no text and the Marks node, so only storage roots remain.
            return Field<GTreeView>(files, "tvFolders").Nodes.Select(n => n.Text).Where(t => t != "" && t != "Marks").ToArray();
        }

        // The Android phone's memory card (device.json's card size, the folder sdcard/) is its own SD Card node.
        [Fact]
        public void TheSdCardNodeListsTheCardsOwnFolders()
        {
            FilesMainPage files = OpenFiles();
            // Waits for both roots to load before checking their order.
            Until(() => Roots(files).Length == 2);
            Assert.Equal(new[] { "Phone", "SD Card" }, Roots(files));

            GTreeView tree = Field<GTreeView>(files, "tvFolders");
            tree.SelectedNode = tree.Nodes.Single(n => n.Text == "SD Card");
            // Selecting the SD Card node shows only the card's own top folder.
            Until(() => Location(files) == "SD Card" && Names(files).SequenceEqual(new[] { "Documents" }));
            OpenFolder(files, "Documents");
            Until(() => Names(files).SequenceEqual(new[] { "card.txt" }));
        }

        [Fact]
        public void AnIPhoneShowsOnePhoneNode()
        {
            Start(iPhone: true);
            FilesMainPage files = Open<FilesMainPage>(PageType.Explorer);
            Until(() => Names(files).Contains("Documents"));

            // An iPhone gives one Phone root and a UDISK root.
            Assert.Equal(new[] { "Phone", "UDISK" }, Roots(files));
        }

        [Fact]
        public void BrowsingGoesIntoAFolderAndBackAndForward()
        {
            FilesMainPage files = OpenFiles();
            OpenFolder(files, "Documents");
            // Sorted, since the order of the list is not checked.
            Assert.Equal(new[] { "list.csv", "readme.txt" }, Names(files).OrderBy(n => n).ToArray());

            // Back returns to the root and Forward goes into Documents again. Each step is waited
            // for by the names it shows.
            Call(files, "btnBack_Click", null, EventArgs.Empty);
            Until(() => Names(files).Contains("Documents"));
            Call(files, "btnForward_Click", null, EventArgs.Empty);
            Until(() => Names(files).Contains("readme.txt"));
        }

        [Fact]
        public void ImportingAPcFilePutsItIntoTheOpenFolder()
        {
            FilesMainPage files = OpenFiles();
            OpenFolder(files, "Download");
            string file = Path.Combine(pc, "report.txt");
            File.WriteAllText(file, "from the pc");

            Call(files, "ImportFiles", new[] { file }, false);

            // Waits for three things: the file on the phone, the transfer mask gone and the new
            // row in the list.
            Until(() => File.Exists(Storage("Download/report.txt")) && Idle(files) && Names(files).Contains("report.txt"));
            Assert.Equal("from the pc", File.ReadAllText(Storage("Download/report.txt")));
        }

        // The row the page makes for a file imported in this run is a normal file: Export takes it.
        [Fact]
        public void AFileImportedInThisRunCanBeExportedBack()
        {
            FilesMainPage files = OpenFiles();
            OpenFolder(files, "Download");
            File.WriteAllText(Path.Combine(pc, "report.txt"), "from the pc");
            Call(files, "ImportFiles", new[] { Path.Combine(pc, "report.txt") }, false);
            Until(() => Idle(files) && Names(files).Contains("report.txt"));
            Select(files, "report.txt");
            string back = Directory.CreateDirectory(Path.Combine(Home, "back")).FullName;

            // Exports the selected file to a separate folder, so it cannot be mistaken for the
            // source in pc.
            Call(files, "ExportFiles", back, false, ExportType.Normal);

            Until(() => File.Exists(Path.Combine(back, "report.txt")));
        }

        [Fact]
        public void ExportingSelectedFilesWritesThemToThePcFolder()
        {
            FilesMainPage files = OpenFiles();
            OpenFolder(files, "Documents");
            Select(files, "readme.txt", "list.csv");

            Call(files, "ExportFiles", pc, false, ExportType.Normal);

            // The progress mask stays with its end message and an Open Folder button.
            Until(() => File.Exists(Path.Combine(pc, "readme.txt")) && File.Exists(Path.Combine(pc, "list.csv"))
                && Field<TransferProgressControl>(files, "transferingMask").ProgressInfo == "Export Successful!");
            Assert.Equal(File.ReadAllBytes(Storage("Documents/readme.txt")), File.ReadAllBytes(Path.Combine(pc, "readme.txt")));
        }

        [Fact]
        public void OpeningADeviceFileCopiesItToTheOpenFolderOfThePc()
        {
            FilesMainPage files = OpenFiles();
            OpenFolder(files, "Documents");
            Select(files, "readme.txt");

            Call(files, "tsmOpen_Click", null, EventArgs.Empty);

            // The opened file lands in the configured temporary open folder.
            string opened = Path.Combine(TGConfig.AppConfig.WorkingDirectory.FileOpenTempPath, "readme.txt");
            Until(() => File.Exists(opened) && Idle(files));
            Assert.Equal(File.ReadAllBytes(Storage("Documents/readme.txt")), File.ReadAllBytes(opened));
        }

        private static bool CanAdd(FilesMainPage files)
        {
            // Both buttons must be enabled before adding counts as offered.
            return Field<GButton>(files, "btnNewFolder").Enabled && Field<GButton>(files, "btnImport").Enabled;
        }

        // New Folder and Import are offered in a phone folder that takes new entries, not in a read-only one; on a
        // phone with no card, every folder is storage/'s.
        [Fact]
        public void NewFolderMakesAFolderInAWritableOpenFolderOnly()
        {
            string device = Path.Combine(Phone("android-1"), "device.json");
            JObject info = JObject.Parse(File.ReadAllText(device));
            // The value of "card" is a JSON object, and its Parent is the "card" property.
            // Removing that property removes the card entry from device.json.
            info["capacity"]["card"].Parent.Remove();
            File.WriteAllText(device, info.ToString());
            // The card folder is deleted as well, so neither the record nor the folder shows a
            // card.
            Directory.Delete(Path.Combine(Phone("android-1"), "sdcard"), true);
            // CreateDirectory returns the folder, and setting ReadOnly on its attributes makes
            // Locked a folder that takes no new entries.
            Directory.CreateDirectory(Storage("Documents/Locked")).Attributes |= FileAttributes.ReadOnly;
            FilesMainPage files = OpenFiles();
            Assert.Equal(new[] { "Phone" }, Roots(files));
            OpenFolder(files, "Documents");
            // The buttons depend on the open folder's rights, which can arrive after the folder
            // opens, so this waits for them.
            Until(() => CanAdd(files));

            Call(files, "btnNewFolder_Click", null, EventArgs.Empty);

            // Checked without waiting, so the folder exists once the handler returns. Its default
            // name is "New folder".
            Assert.True(Directory.Exists(Storage("Documents/New folder")));
            Assert.Contains("New folder", Names(files));
            // The new folder opens with its rights (no "No Right" panel) and takes an import.
            OpenFolder(files, "New folder");
            Assert.False(Field<GControl>(files, "pnlNoRight").Visible);
            Assert.True(CanAdd(files));
            File.WriteAllText(Path.Combine(pc, "report.txt"), "from the pc");
            Call(files, "ImportFiles", new[] { Path.Combine(pc, "report.txt") }, false);
            Until(() => File.Exists(Storage("Documents/New folder/report.txt")) && Idle(files));
            Call(files, "btnBack_Click", null, EventArgs.Empty);
            Until(() => Names(files).Contains("Locked"));
            OpenFolder(files, "Locked");
            // Both buttons are disabled in the read-only folder.
            Assert.False(Field<GButton>(files, "btnNewFolder").Enabled || Field<GButton>(files, "btnImport").Enabled);
        }

        [Fact]
        public void RenamingAFileRenamesItOnTheDevice()
        {
            FilesMainPage files = OpenFiles();
            OpenFolder(files, "Documents");
            Select(files, "readme.txt");
            Call(files, "tsmRename_Click", null, EventArgs.Empty);

            // The index counts every item of the list control, not only file rows. This is the
            // index the label-edit event carries.
            int index = List(files).Items.IndexOf(Items(files).Single(i => i.Text == "readme.txt"));
            // Passes the new name through the page's own after-edit handler, as ending the edit in
            // place does.
            Call(files, "clvFiles_AfterLabelEdit", List(files), new LabelEditEventArgs(index, "notes-old.txt"));

            Assert.True(File.Exists(Storage("Documents/notes-old.txt")));
            Assert.False(File.Exists(Storage("Documents/readme.txt")));
            // The row's FullPath follows the new name.
            Assert.Contains(Items(files), i => i.FullPath.EndsWith("/Documents/notes-old.txt"));
        }

        [Fact]
        public void DeletingSelectedFilesRemovesThemFromTheDeviceAfterTheQuestion()
        {
            FilesMainPage files = OpenFiles();
            OpenFolder(files, "Documents");
            Select(files, "list.csv");
            // Delete becomes enabled only after the selection is taken in.
            Until(() => Field<GButton>(files, "btnDelete").Enabled);

            Answer("MessageForm", DialogResult.Yes);
            Call(files, "btnDelete_Click", null, EventArgs.Empty);

            // Yes to the question lets the delete run. The other file in the folder must stay.
            Until(() => !File.Exists(Storage("Documents/list.csv")) && Idle(files) && !Names(files).Contains("list.csv"));
            Assert.True(File.Exists(Storage("Documents/readme.txt")));
            Assert.True(Answered);
        }

        [Fact]
        public void CopyAndCutThenPasteCopyAndMoveFilesToAnotherFolder()
        {
            FilesMainPage files = OpenFiles();
            OpenFolder(files, "Documents");
            Select(files, "readme.txt");
            Call(files, "tsmCopy_Click", null, EventArgs.Empty);
            Call(files, "btnBack_Click", null, EventArgs.Empty);
            Until(() => Names(files).Contains("Download"));
            OpenFolder(files, "Download");
            Call(files, "tsmPaste_Click", null, EventArgs.Empty);
            Until(() => File.Exists(Storage("Download/readme.txt")) && Idle(files) && Names(files).Contains("readme.txt"));
            // Copy leaves the source in place.
            Assert.True(File.Exists(Storage("Documents/readme.txt")));
            // The pasted row is made on the window's thread (a row made on the worker stays blank).
            Assert.False(Items(files).Single(i => i.Text == "readme.txt").InvokeRequired);

            // notes.txt comes from the sample Download folder. Cut followed by Paste must move it,
            // leaving no file behind in Download.
            Select(files, "notes.txt");
            Call(files, "tsmCut_Click", null, EventArgs.Empty);
            Call(files, "btnBack_Click", null, EventArgs.Empty);
            Until(() => Names(files).Contains("Documents"));
            OpenFolder(files, "Documents");
            Call(files, "tsmPaste_Click", null, EventArgs.Empty);
            Until(() => File.Exists(Storage("Documents/notes.txt")) && !File.Exists(Storage("Download/notes.txt")) && Idle(files));
        }

        // A folder of the list is copied as a file is (the stand-in's folders lacked the File mark Copy asks for).
        [Fact]
        public void CopyingAFolderOfTheListPastesItWithItsFiles()
        {
            FilesMainPage files = OpenFiles();
            // The folder is selected at the root and copied, then pasted into Download together
            // with its files.
            Select(files, "Documents");
            Call(files, "tsmCopy_Click", null, EventArgs.Empty);
            OpenFolder(files, "Download");
            Call(files, "tsmPaste_Click", null, EventArgs.Empty);
            Until(() => File.Exists(Storage("Download/Documents/readme.txt")) && Idle(files) && Names(files).Contains("Documents"));
            Assert.True(File.Exists(Storage("Documents/readme.txt")));
        }

        [Fact]
        public void SearchingListsTheMatchingFilesOfTheFolderTree()
        {
            FilesMainPage files = OpenFiles();

            // Setting the text starts the search.
            Field<SearchControl>(files, "searchText").Text = "readme";

            Until(() => Names(files).Contains("readme.txt"));
            // Every listed name must contain the search word.
            Assert.All(Names(files), n => Assert.Contains("readme", n));
        }

        [Fact]
        public void BookmarkingAFolderAddsItUnderMarksAndDeletingTheBookmarkRemovesIt()
        {
            FilesMainPage files = OpenFiles();
            OpenFolder(files, "Documents");
            GTreeNode marks = Field<GTreeNode>(files, "marksNode");

            Call(files, "btnMark_Click", null, EventArgs.Empty);

            Assert.Equal(new[] { "Documents" }, marks.Nodes.Cast<GTreeNode>().Select(n => n.Text).ToArray());
            Assert.True(marks.HasChildren);
            string marksFile = TGConfig.AppConfig.FileManager.MarksFilePath;
            // The bookmark is saved to the marks file as well as shown in the tree.
            Assert.Contains("Documents", File.ReadAllText(marksFile));

            // The delete acts on the mark under the mouse, so the test sets that private field to
            // the first mark, as hovering over it does.
            FindField(files.GetType(), "mouseOverMarkNode").SetValue(files, marks.Nodes[0]);
            Call(files, "tsmDeleteMark_Click", null, EventArgs.Empty);

            Assert.Empty(marks.Nodes);
            // Deleting the mark takes it out of the tree and out of the saved file.
            Assert.DoesNotContain("Documents", File.ReadAllText(marksFile));
        }
    }
}
