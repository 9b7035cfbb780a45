using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using IxtaDor;
using IxtaDor.DeviceRes.Information;
using IxtaDor.DeviceRes.Information.Contact;
using WUL.Ctrls;
using Xunit;
using static Tests.ProgramHarness;
using ZALRELIN.Device;
using ZALRELIN.Device.Management;
using ZALRELIN.Device.Stubs;

namespace Tests
{
    // The Information page (contacts and SMS) as MainPage creates it, on a temp copy of the sample
    // Android phone, in a fresh HOME as an unregistered user within the "Information" trial. Each
    // dialog the job opens is answered as a user would (trial "Continue", OK, Yes...).
    public class InformationTests : IDisposable
    {
        private readonly string home;
        private readonly string root;
        private readonly string phone;
        private IMobileDevice device;
        private readonly MainForm mainForm;
        private InfoMainPage info;
        private readonly List<KeyValuePair<string, Action<Form>>> answers = new List<KeyValuePair<string, Action<Form>>>();
        private readonly System.Windows.Forms.Timer answerTimer;
        private Form seen;

        // Errors on the UI thread fail the test. Messages still queued for an earlier test's
        // disposed window are dropped (with no handler, WinForms would end the message loop).
        private static readonly List<Exception> uiErrors = new List<Exception>();

        private static void OnUiException(object sender, ThreadExceptionEventArgs e)
        {
            if (!(e.Exception is ObjectDisposedException))
                uiErrors.Add(e.Exception);
        }


        public InformationTests()
        {
            home = TempDir();
            UseHome(home);
            root = TempDir();
            CopyDirectory(Path.Combine(SampleDir(), "android-1"), Path.Combine(root, "android-1"));
            CopyDirectory(Path.Combine(SampleDir(), "ios-1"), Path.Combine(root, "ios-1"));
            string iosJson = Path.Combine(root, "ios-1", "device.json");
            File.WriteAllText(iosJson, File.ReadAllText(iosJson).Replace("\"NeedAuth\",", string.Empty));
            phone = Path.Combine(root, "android-1");

            // The program's start (Program.RunApp without its message loop) on the Android phone,
            // then the Information page opened as its navigation button does.
            RunStartSteps();
            Environment.SetEnvironmentVariable(FolderDeviceProvider.RootsVariable, root);
            FolderDeviceProvider.Register();
            ForgetCurrentDevice();
            Application.ThreadException -= OnUiException;
            Application.ThreadException += OnUiException;
            uiErrors.Clear();
            mainForm = new MainForm();
            typeof(MainForm).Assembly.GetType("IxtaDor.Program").GetField("mainForm", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, mainForm);
            mainForm.Show();

            answerTimer = new System.Windows.Forms.Timer { Interval = 100 };
            answerTimer.Tick += AnswerDialogs;
            answerTimer.Start();

            Call(mainForm, "pnlStartAndroid_Click", mainForm, EventArgs.Empty);
            Until(() => MainForm.CurrentDevice != null && MainForm.CurrentDevice.Connection.IsOnline, 30000);
            device = MainForm.CurrentDevice;
            MainPage mainPage = null;
            Until(() => (mainPage = ((GPageControl)Get(mainForm, "mainPages")).Pages.OfType<MainPage>().SingleOrDefault()) != null);
            mainPage.ShowPage(PageType.Information);
            InfoMainPage page = null;
            Until(() => (page = ((GPageControl)Get(mainPage, "naviPages")).Pages.OfType<InfoMainPage>().SingleOrDefault()) != null);
            info = page;
            Until(() => Get(info, "contactNode") != null && ContactList.Items.Count == 10);
        }

        public void Dispose()
        {
            answerTimer.Stop();
            mainForm.Dispose();
            ForgetCurrentDevice();
            FolderDeviceProvider.Unregister();
            Environment.SetEnvironmentVariable(FolderDeviceProvider.RootsVariable, null);
            Directory.Delete(root, true);
            Directory.Delete(home, true);
            Assert.Empty(uiErrors);
        }


        // ---- contacts (jobs-009 section 6) ----

        // 1: the contacts are listed by group, and the search narrows the list.
        [Fact]
        public void Contacts_BrowseByGroupAndSearch()
        {
            Until(() => ContactNodes().OfType<GroupNode>().Any(n => n.Text == "Work"));
            GroupNode work = ContactNodes().OfType<GroupNode>().Single(n => n.Text == "Work");
            work.IsSelected = true;
            Until(() => ContactList.Items.Count == 5);

            ((IxtaDor.Controls.SearchControl)Get(Contacts, "searchBar")).Text = "Turing";
            Until(() => ContactList.Items.Cast<Control>().Count(i => i.Visible) == 1);
        }

        // 2: a new contact typed into the editor is saved on the phone.
        [Fact]
        public void Contacts_Create()
        {
            Answer("CreateNewContactForm", f =>
            {
                Find<GTextBox>(f, "txtGivenName").Text = "Charles";
                Find<GTextBox>(f, "txtFamilyName").Text = "Babbage";
                Find<GButton>(f, "btnSave").PerformClick();
            });
            Call(Contacts, "btnNew_Click", null, EventArgs.Empty);
            Until(() => ContactsJson.Contains("Babbage"));
        }

        // 3: an edited name is saved on the phone.
        [Fact]
        public void Contacts_Edit()
        {
            Select("Lovelace");
            Answer("CreateNewContactForm", f =>
            {
                Find<GTextBox>(f, "txtFamilyName").Text = "King";
                Find<GButton>(f, "btnSave").PerformClick();
            });
            Call(Contacts, "miEditContact_Click", null, EventArgs.Empty);
            Until(() => ContactsJson.Contains("\"King\"") && !ContactsJson.Contains("Lovelace"));
        }

        // 5: a CSV file (first name, last name, group, phone, e-mail, address, birthday) is
        // imported, counting against the trial.
        [Fact]
        public void Contacts_ImportCsv()
        {
            string csv = Path.Combine(home, "in.csv");
            File.WriteAllText(csv, "firstname,lastname,group,mobile,email,address,birthday\nCharles,Babbage,Work,+44 20 7946 0999,charles@example.com,London,1791-12-26\n");
            ContinueTrial();
            Answer("CsvImportForm", f => Find<GButton>(f, "btnOK").PerformClick());
            Call(Contacts, "ImportFromCSV", csv);
            Until(() => ContactsJson.Contains("Babbage") && ContactsJson.Contains("charles@example.com"));
        }

        // 6: a .vcf file dropped on the list is imported.
        [Fact]
        public void Contacts_ImportVCardByDrop()
        {
            string vcf = Path.Combine(home, "in.vcf");
            File.WriteAllText(vcf, "BEGIN:VCARD\r\nVERSION:3.0\r\nN:Babbage;Charles;;;\r\nFN:Charles Babbage\r\nTEL;TYPE=CELL:+44 20 7946 0999\r\nEND:VCARD\r\n");
            ContinueTrial();
            Answer("vCardImportForm", f => Find<GButton>(f, "btnOK").PerformClick());
            Call(Contacts, "lvContacts_DragDrop", ContactList, Drop(vcf));
            Until(() => ContactsJson.Contains("Babbage") && ContactsJson.Contains("+44 20 7946 0999"));
        }



        // 9: contacts dragged out of the list become one .vcf file each in the drop folder.
        [Fact]
        public void Contacts_ExportVCardByDrag()
        {
            Select("Hopper");
            string dir = Path.Combine(home, "cards");
            ContinueTrial();
            Call(Contacts, "ExportToVCard", dir);
            Until(() => Directory.Exists(dir) && Directory.GetFiles(dir, "*.vcf").Length == 1);
            string card = File.ReadAllText(Directory.GetFiles(dir, "*.vcf")[0]);
            Assert.Contains("Hopper", card);
            Assert.Contains("+1 202 555 0103", card);
        }

        // ---- helpers ----

        // The main window's current phone is process-wide: each test starts without one.
        private static void ForgetCurrentDevice()
        {
            typeof(MainForm).GetField("currentDevice", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        private IEnumerable<GCustomTreeNode> ContactNodes()
        {
            return All(((GCustomTreeNode)Get(info, "contactNode")).Nodes.Cast<GCustomTreeNode>());
        }

        private static IEnumerable<GCustomTreeNode> All(IEnumerable<GCustomTreeNode> nodes)
        {
            foreach (GCustomTreeNode n in nodes)
            {
                yield return n;
                foreach (GCustomTreeNode c in All(n.Nodes.Cast<GCustomTreeNode>()))
                    yield return c;
            }
        }

        // Selects the listed contact with this family name (only it).
        private void Select(string familyName)
        {
            ContactList.ClearSelected();
            int index = ContactList.Items.Cast<IxtaDor.DeviceRes.Information.Contact.ContactListItem>().ToList().FindIndex(i => i.Contact.FamilyName == familyName);
            ContactList.SetSelected(index, true);
            Application.DoEvents();
        }

        private static DragEventArgs Drop(params string[] files)
        {
            return new DragEventArgs(new DataObject(DataFormats.FileDrop, files), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
        }


        private static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "info-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // Runs the message loop until the condition holds (20 s at most).
        private static void Until(Func<bool> condition, int ms = 20000, [CallerLineNumber] int line = 0)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out waiting at line " + line);
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        // The next visible form whose type is typeName gets action (in the order asked).
        private void Answer(string typeName, Action<Form> action)
        {
            answers.Add(new KeyValuePair<string, Action<Form>>(typeName, action));
        }

        // A form is answered on the tick after it is first seen, once it has finished loading.
        private void AnswerDialogs(object sender, EventArgs e)
        {
            if (answers.Count == 0)
                return;
            KeyValuePair<string, Action<Form>> next = answers[0];
            Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == next.Key);
            if (form == null || form != seen)
            {
                seen = form;
                return;
            }
            seen = null;
            answers.RemoveAt(0);
            next.Value(form);
        }

        private void ContinueTrial()
        {
            Answer("TrialTipForm", f => Find<GButton>(f, "btnContinueTrial").PerformClick());
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        private static object Get(object obj, string field)
        {
            for (Type t = obj.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (f != null)
                    return f.GetValue(obj);
            }
            throw new MissingFieldException(obj.GetType().Name, field);
        }

        private static object Call(object obj, string method, params object[] args)
        {
            MethodInfo m = obj.GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public)
                .First(x => x.Name == method && x.GetParameters().Length == args.Length);
            try
            {
                return m.Invoke(obj, args);
            }
            catch (TargetInvocationException ex)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        private ContactPage Contacts
        {
            get { return (ContactPage)((InfoNode)Get(info, "contactNode")).ResPage; }
        }

        private GCustomListView ContactList
        {
            get { return (GCustomListView)Get(Contacts, "lvContacts"); }
        }

        private string ContactsJson
        {
            get { return File.ReadAllText(Path.Combine(phone, "contacts.json")); }
        }
    }
}
