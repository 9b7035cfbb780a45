using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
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
using ZALRELIN.Device.Stubs;

namespace Tests
{
    // The Apps and Explorer jobs as MainPage opens them (nav bar -> AppMainPage / FilesMainPage), on a copy of the
    // sample Android phone (and a second phone to copy apps to), as an unregistered user on a fresh HOME.
    // All window work runs on one thread for the whole process, as the program has one UI thread.
    public class AppsFilesTests : IDisposable
    {

        private static readonly BlockingCollection<Action> uiWork = new BlockingCollection<Action>();
        private static Thread uiThread;

        private readonly string home;
        private readonly string roots;
        private readonly string phone;
        private readonly string pc;
        private readonly List<string> answered = new List<string>();
        private PostedTimer answerer;
        private MainForm form;

        public AppsFilesTests()
        {
            home = Path.Combine(Path.GetTempPath(), "appsfiles-home-" + Guid.NewGuid().ToString("N"));
            roots = Path.Combine(Path.GetTempPath(), "appsfiles-dev-" + Guid.NewGuid().ToString("N"));
            UseHome(home);
            phone = Path.Combine(roots, "android-1");
            CopyDirectory(Path.Combine(SampleDir(), "android-1"), phone);
            pc = Path.Combine(home, "pc");
            Directory.CreateDirectory(pc);
        }

        public void Dispose()
        {
            OnUi(delegate
            {
                if (answerer != null)
                    answerer.Dispose();
                // Calls the device threads still make into the windows are let through before they close.
                WaitFor(() => false, 1500);
                if (form != null)
                    form.Dispose();
                WaitFor(() => false, 300);
            });
            FolderDeviceProvider.Unregister();
            Environment.SetEnvironmentVariable(FolderDeviceProvider.RootsVariable, null);
            try { Directory.Delete(home, true); } catch (IOException) { }
            try { Directory.Delete(roots, true); } catch (IOException) { }
        }

        // Runs the work on the one UI thread and passes its failure on.
        private static void OnUi(Action work)
        {
            lock (uiWork)
            {
                if (uiThread == null)
                {
                    uiThread = new Thread(delegate ()
                    {
                        foreach (Action item in uiWork.GetConsumingEnumerable())
                            item();
                    });
                    uiThread.IsBackground = true;
                    uiThread.SetApartmentState(ApartmentState.STA);
                    uiThread.Start();
                }
            }
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                uiWork.Add(delegate
                {
                    try { work(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        private static void Wait(Func<bool> done, [CallerLineNumber] int line = 0)
        {
            Assert.True(WaitFor(done), "waited in vain at line " + line);
        }

        // Modal dialogs are answered as a user would: a question with Yes, the trial offer with Cancel, the app
        // export dialog with OK once it shows its end; each answered form is noted.
        private void StartAnswerer()
        {
            answerer = new PostedTimer();
            answerer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!f.Modal || !f.Visible || f is MainForm)
                        continue;
                    string name = f.GetType().Name;
                    if (f is ExportForm)
                    {
                        if (Field<GButton>(f, "btnCancel").Text != "OK")
                            continue;
                        f.DialogResult = DialogResult.OK;
                    }
                    else if (name == "TrialTipForm")
                    {
                        f.DialogResult = DialogResult.Cancel;
                    }
                    else
                    {
                        GButton yes = AllControls(f).OfType<GButton>().FirstOrDefault(b => b.Visible && (b.DialogResult == DialogResult.Yes || b.DialogResult == DialogResult.OK));
                        if (yes != null)
                            yes.PerformClick();
                        else
                            f.DialogResult = DialogResult.Yes;
                    }
                    answered.Add(name);
                }
            };
            answerer.Start();
        }

        private static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control d in AllControls(c))
                    yield return d;
            }
        }

        // Starts the program as TransferMain does, picks Android on the
        // start panel and opens the page of the nav button.
        private T Open<T>(string button) where T : GControl
        {
            RunStartSteps();
            Environment.SetEnvironmentVariable(FolderDeviceProvider.RootsVariable, roots);
            FolderDeviceProvider.Register();
            StartAnswerer();
            // A device of an earlier test in this process is no longer the current one.
            typeof(MainForm).GetField("currentDevice", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            form = new MainForm();
            form.Show();
            Call(form, "pnlStartAndroid_Click", form, EventArgs.Empty);
            Wait(() => MainForm.CurrentDevice is FolderMobileDevice && MainForm.CurrentDevice.Connection.IsOnline
                && ((FolderMobileDevice)MainForm.CurrentDevice).Store.Root == phone);
            IMobileDevice device = MainForm.CurrentDevice;
            Call(form, "btnDevice_Click", Field<GButton>(form, button), null);
            MainPage mainPage = Field<GPageControl>(form, "mainPages").Pages.OfType<MainPage>().Single(p => p.Device == device);
            T page = null;
            Wait(() => (page = Field<GPageControl>(mainPage, "naviPages").Pages.OfType<T>().FirstOrDefault()) != null);
            return page;
        }

        // ---- Apps ----

        private AppMainPage OpenApps()
        {
            AppMainPage apps = Open<AppMainPage>("btnApps");
            Wait(() => Rows(apps).Length == 5);
            return apps;
        }

        private static AppListItem[] Rows(AppMainPage apps)
        {
            return Field<GCustomListView>(apps, "lvApps").Items.OfType<AppListItem>().ToArray();
        }

        private static AppListItem Row(AppMainPage apps, string packageName)
        {
            return Rows(apps).Single(r => r.PackageName == packageName);
        }

        private static string[] Packages(string device)
        {
            return JObject.Parse(File.ReadAllText(Path.Combine(device, "apps.json")))["apps"].Select(a => (string)a["packageName"]).ToArray();
        }

        [Fact]
        public void ListingAppsShowsEveryAppOfTheDevice()
        {
            OnUi(delegate
            {
                AppMainPage apps = OpenApps();

                Assert.Equal(new[] { "Camera", "Chess Sample", "Clock", "Notes Sample", "Weather Sample" }, Rows(apps).Select(r => r.AppName).OrderBy(n => n).ToArray());
                Assert.Equal("3.0.1", Row(apps, "org.sample.weather").AppVersion);
            });
        }

        [Fact]
        public void InstallingAPackageFromThePcAddsTheAppToTheDevice()
        {
            OnUi(delegate
            {
                AppMainPage apps = OpenApps();
                string package = Path.Combine(pc, "org.pc.game.apk");
                File.Copy(Path.Combine(phone, "apps", "org.sample.chess.apk"), package);

                apps.InstallApps(new[] { package });

                Wait(() => Packages(phone).Contains("org.pc.game") && Rows(apps).Any(r => r.PackageName == "org.pc.game" && r.AppState == AppStates.Normal));
                Assert.Equal(File.ReadAllBytes(package), File.ReadAllBytes(Path.Combine(phone, "apps", "org.pc.game.apk")));
                Assert.Equal(6, Rows(apps).Length);
            });
        }

        [Fact]
        public void UninstallingAnAppRemovesItFromTheDeviceAfterTheQuestion()
        {
            OnUi(delegate
            {
                AppMainPage apps = OpenApps();

                Row(apps, "org.sample.notes").ActionUninstall();

                Wait(() => !Packages(phone).Contains("org.sample.notes") && Rows(apps).Length == 4);

                Assert.False(File.Exists(Path.Combine(phone, "apps", "org.sample.notes.apk")));
                Assert.Contains("MessageForm", answered);
            });
        }

        // The row's Export asks the trial gate first; the "App" trial has no uses, so the trial offer shows and,
        // cancelled, nothing is written. The export dialog the page opens past the gate writes the package.
        [Fact]
        public void ExportingAnAppIsGatedByTheTrialAndTheExportDialogWritesThePackageToThePc()
        {
            OnUi(delegate
            {
                AppMainPage apps = OpenApps();
                AppListItem notes = Row(apps, "org.sample.notes");

                Call(notes, "btnExport_Click", null, EventArgs.Empty);

                Assert.Contains("TrialTipForm", answered);
                Assert.Empty(Directory.GetFiles(pc));

                ExportForm.ShowExportToPcForm(apps, apps.Device, new List<IDeviceAppItem> { notes.AppData }, pc);

                string exported = Path.Combine(pc, "Notes Sample.apk");
                Assert.True(File.Exists(exported));
                Assert.Equal(File.ReadAllBytes(Path.Combine(phone, "apps", "org.sample.notes.apk")), File.ReadAllBytes(exported));
            });
        }

        [Fact]
        public void CopyingAnAppToAnotherDeviceInstallsItThere()
        {
            OnUi(delegate
            {
                AppMainPage apps = OpenApps();
                // A second phone without the notes app is plugged in.
                string other = Path.Combine(home, "android-2");
                CopyAsSecondPhone(phone, other);
                JObject list = JObject.Parse(File.ReadAllText(Path.Combine(other, "apps.json")));
                list["apps"].Single(a => (string)a["packageName"] == "org.sample.notes").Remove();
                File.WriteAllText(Path.Combine(other, "apps.json"), list.ToString());
                File.Delete(Path.Combine(other, "apps", "org.sample.notes.apk"));
                Directory.Move(other, Path.Combine(roots, "android-2"));
                other = Path.Combine(roots, "android-2");
                IMobileDevice second = null;
                Wait(() => DeviceManager.ScanDevices(true, null, null) != null
                    && (second = DeviceManager.Devices.ToArray().FirstOrDefault(d => d.DeviceInfo.SerialNumber == "FDA0002")) != null);

                Row(apps, "org.sample.notes").Checked = true;
                apps.ExportAppsToDevice(second);

                Assert.Contains("org.sample.notes", Packages(other));
                Assert.Equal(File.ReadAllBytes(Path.Combine(phone, "apps", "org.sample.notes.apk")), File.ReadAllBytes(Path.Combine(other, "apps", "org.sample.notes.apk")));
                Assert.Contains("ExportForm", answered);
            });
        }

        // ---- Explorer ----

        private FilesMainPage OpenFiles()
        {
            FilesMainPage files = Open<FilesMainPage>("btnFileSystem");
            Wait(() => Names(files).Contains("Documents"));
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
            foreach (DirOrFileItem item in Items(files))
                item.Selected = names.Contains(item.Text);
        }

        // Opens a folder of the list as a double click on it does.
        private static void OpenFolder(FilesMainPage files, string name)
        {
            Select(files, name);
            Call(files, "tsmOpen_Click", null, EventArgs.Empty);
            Wait(() => Location(files).EndsWith("/" + name) && !Names(files).Contains(name));
        }

        private static bool Idle(FilesMainPage files)
        {
            GControl mask = Field<GControl>(files, "transferingMask");
            return mask == null || !mask.Visible;
        }

        private string Storage(string relative)
        {
            return Path.Combine(phone, "storage", relative);
        }

        [Fact]
        public void BrowsingGoesIntoAFolderAndBackAndForward()
        {
            OnUi(delegate
            {
                FilesMainPage files = OpenFiles();
                OpenFolder(files, "Documents");
                Assert.Equal(new[] { "list.csv", "readme.txt" }, Names(files).OrderBy(n => n).ToArray());

                Call(files, "btnBack_Click", null, EventArgs.Empty);
                Wait(() => Names(files).Contains("Documents"));
                Call(files, "btnForward_Click", null, EventArgs.Empty);
                Wait(() => Names(files).Contains("readme.txt"));
            });
        }

        [Fact]
        public void ImportingAPcFilePutsItIntoTheOpenFolder()
        {
            OnUi(delegate
            {
                FilesMainPage files = OpenFiles();
                OpenFolder(files, "Download");
                string file = Path.Combine(pc, "report.txt");
                File.WriteAllText(file, "from the pc");

                Call(files, "ImportFiles", new[] { file }, false);

                Wait(() => File.Exists(Storage("Download/report.txt")) && Idle(files) && Names(files).Contains("report.txt"));
                Assert.Equal("from the pc", File.ReadAllText(Storage("Download/report.txt")));
            });
        }

        [Fact]
        public void ExportingSelectedFilesWritesThemToThePcFolder()
        {
            OnUi(delegate
            {
                FilesMainPage files = OpenFiles();
                OpenFolder(files, "Documents");
                Select(files, "readme.txt", "list.csv");

                Call(files, "ExportFiles", pc, false, ExportType.Normal);

                // The progress mask stays with its end message and an Open Folder button.
                Wait(() => File.Exists(Path.Combine(pc, "readme.txt")) && File.Exists(Path.Combine(pc, "list.csv"))
                    && Field<TransferProgressControl>(files, "transferingMask").ProgressInfo == "Export Successful!");
                Assert.Equal(File.ReadAllBytes(Storage("Documents/readme.txt")), File.ReadAllBytes(Path.Combine(pc, "readme.txt")));
            });
        }

        [Fact]
        public void OpeningADeviceFileCopiesItToTheOpenFolderOfThePc()
        {
            OnUi(delegate
            {
                FilesMainPage files = OpenFiles();
                OpenFolder(files, "Documents");
                Select(files, "readme.txt");

                Call(files, "tsmOpen_Click", null, EventArgs.Empty);

                string opened = Path.Combine(TGConfig.AppConfig.WorkingDirectory.FileOpenTempPath, "readme.txt");
                Wait(() => File.Exists(opened) && Idle(files));
                Assert.Equal(File.ReadAllBytes(Storage("Documents/readme.txt")), File.ReadAllBytes(opened));
            });
        }

        [Fact]
        public void NewFolderMakesAFolderInTheOpenFolder()
        {
            OnUi(delegate
            {
                FilesMainPage files = OpenFiles();
                OpenFolder(files, "Documents");

                Call(files, "btnNewFolder_Click", null, EventArgs.Empty);

                Assert.True(Directory.Exists(Storage("Documents/New folder")));
                Assert.Contains("New folder", Names(files));
            });
        }

        [Fact]
        public void RenamingAFileRenamesItOnTheDevice()
        {
            OnUi(delegate
            {
                FilesMainPage files = OpenFiles();
                OpenFolder(files, "Documents");
                Select(files, "readme.txt");
                Call(files, "tsmRename_Click", null, EventArgs.Empty);

                int index = List(files).Items.IndexOf(Items(files).Single(i => i.Text == "readme.txt"));
                Call(files, "clvFiles_AfterLabelEdit", List(files), new LabelEditEventArgs(index, "notes-old.txt"));

                Assert.True(File.Exists(Storage("Documents/notes-old.txt")));
                Assert.False(File.Exists(Storage("Documents/readme.txt")));
                Assert.Contains(Items(files), i => i.FullPath.EndsWith("/Documents/notes-old.txt"));
            });
        }

        [Fact]
        public void DeletingSelectedFilesRemovesThemFromTheDeviceAfterTheQuestion()
        {
            OnUi(delegate
            {
                FilesMainPage files = OpenFiles();
                OpenFolder(files, "Documents");
                Select(files, "list.csv");
                Wait(() => Field<GButton>(files, "btnDelete").Enabled);

                Call(files, "btnDelete_Click", null, EventArgs.Empty);

                Wait(() => !File.Exists(Storage("Documents/list.csv")) && Idle(files) && !Names(files).Contains("list.csv"));
                Assert.True(File.Exists(Storage("Documents/readme.txt")));
                Assert.Contains("MessageForm", answered);
            });
        }

        [Fact]
        public void CopyAndCutThenPasteCopyAndMoveFilesToAnotherFolder()
        {
            OnUi(delegate
            {
                FilesMainPage files = OpenFiles();
                OpenFolder(files, "Documents");
                Select(files, "readme.txt");
                Call(files, "tsmCopy_Click", null, EventArgs.Empty);
                Call(files, "btnBack_Click", null, EventArgs.Empty);
                Wait(() => Names(files).Contains("Download"));
                OpenFolder(files, "Download");
                Call(files, "tsmPaste_Click", null, EventArgs.Empty);
                Wait(() => File.Exists(Storage("Download/readme.txt")) && Idle(files));
                Assert.True(File.Exists(Storage("Documents/readme.txt")));

                Select(files, "notes.txt");
                Call(files, "tsmCut_Click", null, EventArgs.Empty);
                Call(files, "btnBack_Click", null, EventArgs.Empty);
                Wait(() => Names(files).Contains("Documents"));
                OpenFolder(files, "Documents");
                Call(files, "tsmPaste_Click", null, EventArgs.Empty);
                Wait(() => File.Exists(Storage("Documents/notes.txt")) && !File.Exists(Storage("Download/notes.txt")) && Idle(files));
            });
        }

        [Fact]
        public void SearchingListsTheMatchingFilesOfTheFolderTree()
        {
            OnUi(delegate
            {
                FilesMainPage files = OpenFiles();

                Field<SearchControl>(files, "searchText").Text = "readme";

                Wait(() => Names(files).Contains("readme.txt"));
                Assert.All(Names(files), n => Assert.Contains("readme", n));
            });
        }

        [Fact]
        public void BookmarkingAFolderAddsItUnderMarksAndDeletingTheBookmarkRemovesIt()
        {
            OnUi(delegate
            {
                FilesMainPage files = OpenFiles();
                OpenFolder(files, "Documents");
                GTreeNode marks = Field<GTreeNode>(files, "marksNode");

                Call(files, "btnMark_Click", null, EventArgs.Empty);

                Assert.Equal(new[] { "Documents" }, marks.Nodes.Cast<GTreeNode>().Select(n => n.Text).ToArray());
                string marksFile = TGConfig.AppConfig.FileManager.MarksFilePath;
                Assert.Contains("Documents", File.ReadAllText(marksFile));

                FindField(files.GetType(), "mouseOverMarkNode").SetValue(files, marks.Nodes[0]);
                Call(files, "tsmDeleteMark_Click", null, EventArgs.Empty);

                Assert.Empty(marks.Nodes);
                Assert.DoesNotContain("Documents", File.ReadAllText(marksFile));
            });
        }
    }
}
