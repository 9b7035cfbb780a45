using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IxtaDor;
using IxtaDor.DeviceRes.Information;
using IxtaDor.DeviceRes.Information.Contact;
using Newtonsoft.Json.Linq;
using WUL.Ctrls;
using Xunit;
using static Tests.ProgramHarness;
using ZALRELIN.Device;
using ZALRELIN.Device.Management;

namespace Tests
{
    // The Information page (contacts) as MainPage creates it, on a temp copy of the sample Android
    // phone, in a fresh HOME as an unregistered user within the "Information" trial. Each dialog the
    // job opens is answered as a user would (trial "Continue", OK, Yes...).
    public class InformationTests : ProgramTest
    {
        private string phone;
        private InfoMainPage info;
        private string backup;
        private IMobileDevice second;

        public InformationTests()
        {
            string iosJson = Path.Combine(Phone("ios-1"), "device.json");
            File.WriteAllText(iosJson, File.ReadAllText(iosJson).Replace("\"NeedAuth\",", string.Empty));
            phone = Phone("android-1");
            Start();
            info = Open<InfoMainPage>(PageType.Information);
            Until(() => Field<object>(info, "contactNode") != null && ContactList.Items.Count == 10);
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

            ((IxtaDor.Controls.SearchControl)Field<object>(Contacts, "searchBar")).Text = "Turing";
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
                f.Controls.Find("txtValue", true).Single(t => t.Text == "+44 20 7946 0001").Text = "+44 20 7946 0999";
                Find<GButton>(f, "btnSave").PerformClick();
            });
            Call(Contacts, "miEditContact_Click", null, EventArgs.Empty);
            Until(() => ContactsJson.Contains("\"King\"") && !ContactsJson.Contains("Lovelace") && ContactsJson.Contains("+44 20 7946 0999"));
        }

        // 3 (photo): a picture chosen in the editor's photo window is saved with the contact.
        [Fact]
        public void Contacts_EditPhoto()
        {
            string png = Path.Combine(Home, "face.png");
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(40, 40))
            {
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap))
                    g.Clear(System.Drawing.Color.Red);
                bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
            }
            Select("Lovelace");
            // The browse opens in the folder last used, else in the user's Pictures folder, which Mono takes from
            // the process's first HOME, where it does not exist: Mono's file dialog then stops on an unanswered
            // "does not exist" box. The user last chose a picture from the test's HOME.
            typeof(ContactImageEdtForm).GetField("lastFileDir", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Home);
            // Answers that open a modal dialog run on a timer of their own (Later).
            Answer("CreateNewContactForm", f => Later(() => true, () =>
            {
                GButton edit = Find<GButton>(f, "btnEdit");
                Control editor = edit;
                while (!(editor is ContactEditorPanelControl))
                    editor = editor.Parent;
                Call(editor, "imgHead_Click", edit, EventArgs.Empty);
                Find<GButton>(f, "btnSave").PerformClick();
            }));
            Answer("ContactImageEdtForm", f => Later(() => true, () =>
            {
                Call(f, "btnBrowse_Click", null, EventArgs.Empty);
                Find<GButton>(f, "btnOK").PerformClick();
            }));
            AnswerFileDialog(png);
            Call(Contacts, "miEditContact_Click", null, EventArgs.Empty);
            Until(() => Answered && Saved("Lovelace")["pictureData"] != null);
        }

        // With two contacts ticked, ticking a third shows the third in the editor; unticking one shows the first
        // still ticked.
        [Fact]
        public void Contacts_EditorShowsTheContactJustTicked()
        {
            for (int i = 0; i < 3; i++)
                ContactList.SetSelected(i, true);
            Assert.Same(((ContactListItem)ContactList.Items[2]).Contact, Field<ContactEditorControl>(Contacts, "contactEditor").Contact);

            ContactList.SetSelected(0, false);
            Assert.Same(((ContactListItem)ContactList.Items[1]).Contact, Field<ContactEditorControl>(Contacts, "contactEditor").Contact);
        }

        // 5: a CSV file (first name, last name, group, phone, e-mail, address, birthday) is
        // imported, counting against the trial.
        [Fact]
        public void Contacts_ImportCsv()
        {
            ImportCsv();
            // The new row is listed without a refresh.
            Until(() => ContactList.Items.Cast<ContactListItem>().Any(i => i.Contact.FamilyName == "Babbage"));
        }

        private void ImportCsv()
        {
            string csv = Path.Combine(Home, "in.csv");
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
            string vcf = Path.Combine(Home, "in.vcf");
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
            string dir = Path.Combine(Home, "cards");
            ContinueTrial();
            Call(Contacts, "ExportToVCard", dir);
            Until(() => Directory.Exists(dir) && Directory.GetFiles(dir, "*.vcf").Length == 1);
            string card = File.ReadAllText(Directory.GetFiles(dir, "*.vcf")[0]);
            Assert.Contains("Hopper", card);
            Assert.Contains("+1 202 555 0103", card);
        }

        // 4: the selected contact is deleted from the phone after the question is answered Yes.
        [Fact]
        public void Contacts_Delete()
        {
            Select("Hopper");
            Answer("MessageForm", DialogResult.Yes);
            Call(Contacts, "miDeleteContact_Click", null, EventArgs.Empty);
            Until(() => Saved("Hopper") == null && Answered);
            Assert.NotNull(Saved("Turing"));
            // The row leaves the list without a refresh.
            Until(() => ContactList.Items.Count == 9);
            Assert.DoesNotContain(ContactList.Items.Cast<ContactListItem>(), i => i.Contact.FamilyName == "Hopper");
        }

        // 8: the selected contacts are written to the CSV file chosen in the save dialog.
        [Fact]
        public void Contacts_ExportCsv()
        {
            Select("Hopper");
            string csv = Path.Combine(Home, "out.csv");
            AnswerFileDialog(csv);
            Call(Contacts, "miExportCSV_Click", null, EventArgs.Empty);
            Until(() => File.Exists(csv) && Answered);
            Until(() => File.ReadAllText(csv).Contains("Hopper"));
            Assert.Contains("+1 202 555 0103", File.ReadAllText(csv));
        }

        // 11: the selected contact is copied to a second phone picked in the export menu.
        [Fact]
        public void Contacts_CopyToAnotherDevice()
        {
            string other = Path.Combine(Home, "android-2");
            CopyAsSecondPhone(phone, other);
            JObject list = JObject.Parse(File.ReadAllText(Path.Combine(other, "contacts.json")));
            list["contacts"] = new JArray();
            File.WriteAllText(Path.Combine(other, "contacts.json"), list.ToString());
            Directory.Move(other, Phone("android-2"));
            second = null;
            Until(() => DeviceManager.ScanDevices(true, null, null) != null
                && (second = DeviceManager.Devices.ToArray().FirstOrDefault(d => d.DeviceInfo.SerialNumber == "FDA0002")) != null);
            // The second phone is connected, as after the user plugged it in.
            DeviceConnectionHelper.BeginConnect(second.Connection, null).WaitDone();

            Select("Hopper");
            // The user presses OK once the copy has finished; the window closes without asking.
            PressOkWhenDone("ExportToDeviceForm");
            Call(Contacts, "exportMenu_Opening", null, new System.ComponentModel.CancelEventArgs());
            Field<ToolStripMenuItem>(Contacts, "miExportDevice").DropDownItems.OfType<ToolStripMenuItem>()
                .Single(i => ((IMobileDevice)i.Tag).DeviceInfo.SerialNumber == "FDA0002").PerformClick();
            Until(() => Saved("Hopper", Phone("android-2")) != null && Answered);
            JObject copy = Saved("Hopper", Phone("android-2"));
            Assert.Equal("+1 202 555 0103", (string)copy["phoneNumbers"][0]["value"]);
            Assert.Equal("Phone", (string)copy["accountName"]);
        }

        // 12: two cards of one person are merged into one, after a vCard backup of the phone's contacts.
        [Fact]
        public void Contacts_MergeDuplicates()
        {
            MergeDuplicateLovelace();
            Assert.Single(Lovelaces());
            Assert.Equal(11, Directory.GetFiles(backup, "*.vcf").Length);
        }

        // 13: the merge backup is restored from the merge window's history link.
        [Fact]
        public void Contacts_RestoreMergeBackup()
        {
            RestoreMergeBackup(false);
            Until(() => Answered && Lovelaces().Length >= 2);
        }

        // 13: with "Clear all current Contacts" ticked, the backup (the 11 contacts before the merge) replaces them. They
        // take new ids, so none of the deleted contacts that were ticked comes back ticked.
        [Fact]
        public void Contacts_RestoreMergeBackupClearingTheContacts()
        {
            RestoreMergeBackup(true);
            Until(() => Answered && JObject.Parse(ContactsJson)["contacts"].Count() == 11);
            Assert.Equal(2, Lovelaces().Length);
            Assert.All(JObject.Parse(ContactsJson)["contacts"], c => Assert.True((int)c["id"] > 11));
            Until(() => ContactList.Items.Count == 11);
            Assert.Empty(ContactList.SelectedItems);
            // A restored contact, imported with no account, is the phone's own and is deleted like the others.
            Select("Hopper");
            Answer("MessageForm", DialogResult.Yes);
            Call(Contacts, "miDeleteContact_Click", null, EventArgs.Empty);
            Until(() => Answered && Saved("Hopper") == null);
        }

        // 13: a contact imported from a CSV file (it has an empty nickname) is backed up whole and restored.
        [Fact]
        public void Contacts_RestoreBringsBackACsvImportedContact()
        {
            ImportCsv();
            RestoreMergeBackup(true);
            Until(() => Answered && JObject.Parse(ContactsJson)["contacts"].Count() == 12);
            Assert.Equal("+44 20 7946 0999", (string)Saved("Babbage")["phoneNumbers"][0]["value"]);
        }

        private void RestoreMergeBackup(bool clear)
        {
            MergeDuplicateLovelace();
            Field<GCheckBox>(Contacts, "cbSelect").Checked = true;
            Call(Contacts, "cbSelect_Click", null, EventArgs.Empty);
            Answer("ContactsMergeForm", f => Later(() => Field<GButton>(f, "btnMerge").Enabled, () =>
                Call(f, "lkHistory2_LinkClicked", null, null)));
            Answer("MergeRestoreForm", f => Later(() => true, () =>
            {
                // The only backup listed is selected, so ticked, as the window opens.
                Field<GCheckBox>(f, "ckbClear").Checked = clear;
                Field<GButton>(f, "btnRestore").PerformClick();
            }));
            PressOkWhenDone("MergeRestoreProgressForm");
            Answer("MergeRestoreForm", f => f.Close());
            Answer("ContactsMergeForm", f => Later(() => Field<GButton>(f, "btnMerge").Enabled, f.Close));
            Call(Contacts, "btnMerge_Click", null, EventArgs.Empty);
        }

        // 14: a new group is named in the tree and saved on the phone; a contact moved into it is taken out again in its
        // view.
        [Fact]
        public void Groups_Create()
        {
            GroupNode("Work");
            Call(info, "miNewGroup_Click", null, EventArgs.Empty);
            TypeLabel(GroupNode("New Group"), "Friends");
            Until(() => GroupNames().Contains("Friends"));

            Field<GCustomTreeNode>(info, "contactNode").IsSelected = true;
            Until(() => ContactList.Items.Count == 10);
            Select("Turing");
            ClickContactMenu("addToGroup", "Phone", "Friends");
            Until(() => SavedGroups("Turing").Contains(3));
            GroupNode("Friends").IsSelected = true;
            Until(() => ContactList.Items.Count == 1);
            Select("Turing");
            Call(Contacts, "tsmRemoveFromGroup_Click", null, EventArgs.Empty);
            Until(() => !SavedGroups("Turing").Contains(3));
        }

        // 15: a group double-clicked in the tree is renamed and saved under its new name.
        [Fact]
        public void Groups_Rename()
        {
            GroupNode work = GroupNode("Work");
            work.IsSelected = true;
            Call(work, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, 5, 5, 0));
            TypeLabel(work, "Office");
            Until(() => GroupNames().Contains("Office") && !GroupNames().Contains("Work"));
        }

        // 16: a deleted group leaves the phone and its members.
        [Fact]
        public void Groups_Delete()
        {
            GroupNode("Family").IsSelected = true;
            Answer("MessageForm", DialogResult.Yes);
            Call(info, "miDeleteGroup_Click", null, EventArgs.Empty);
            Until(() => !GroupNames().Contains("Family") && SavedGroups("Lovelace").Length == 0);
            // The tree drops the node and selects the next group.
            Until(() => GroupNode("Work").IsSelected && !Field<GCustomTreeView>(info, "tvRes").Controls.OfType<GroupNode>().Any(n => n.Text == "Family"));
        }

        // 17: a contact is added to a group from the contact menu.
        [Fact]
        public void Groups_AddContactByMenu()
        {
            Select("Turing");
            ClickContactMenu("addToGroup", "Phone", "Family");
            Until(() => SavedGroups("Turing").Contains(1) && SavedGroups("Turing").Contains(2));
        }

        // 18: "remove from group" in a group's view, and "Ungrouped" in the menu, take contacts out of their groups.
        [Fact]
        public void Groups_RemoveContactAndUngroup()
        {
            GroupNode("Work").IsSelected = true;
            Until(() => ContactList.Items.Count == 5);
            Select("Turing");
            Call(Contacts, "tsmRemoveFromGroup_Click", null, EventArgs.Empty);
            Until(() => SavedGroups("Turing").Length == 0);

            Select("Hopper");
            ClickContactMenu("addToGroup", "Phone", "Ungrouped");
            Until(() => SavedGroups("Hopper").Length == 0);
        }

        // 19: a contact is marked as favourite from the contact menu (Android).
        [Fact]
        public void Contacts_MarkFavourite()
        {
            Select("Turing");
            ClickContactMenu("addToGroup", "Phone", "Favorites");
            Until(() => (bool?)Saved("Turing")["favorited"] == true);
        }

        // ---- helpers ----

        private IEnumerable<GCustomTreeNode> ContactNodes()
        {
            return All(Field<GCustomTreeNode>(info, "contactNode").Nodes.Cast<GCustomTreeNode>());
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

        private GroupNode GroupNode(string name)
        {
            GroupNode node = null;
            Until(() => (node = ContactNodes().OfType<GroupNode>().FirstOrDefault(n => n.Text == name)) != null);
            return node;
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

        private void ContinueTrial()
        {
            Answer("TrialTipForm", f => Find<GButton>(f, "btnContinueTrial").PerformClick());
        }

        // The file dialog (Mono's own) is given a full path and its Save/Open button pressed.
        private void AnswerFileDialog(string path)
        {
            Answer("DialogForm", f =>
            {
                FileDialog dialog = (FileDialog)f.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                    .First(x => typeof(CommonDialog).IsAssignableFrom(x.FieldType)).GetValue(f);
                Field<ComboBox>(dialog, "fileNameComboBox").Text = path;
                Call(dialog, "OnClickOpenSaveButton", dialog, EventArgs.Empty);
            });
        }

        // A second card of Ada Lovelace is put on the phone and the list refreshed; the merge window finds the two, the user
        // merges them with the backup offered, presses OK when done and closes the window.
        private void MergeDuplicateLovelace()
        {
            JObject json = JObject.Parse(ContactsJson);
            JObject copy = (JObject)Saved("Lovelace").DeepClone();
            copy["id"] = json["contacts"].Max(c => (int)c["id"]) + 1;
            json["contacts"].Value<JArray>().Add(copy);
            File.WriteAllText(Path.Combine(phone, "contacts.json"), json.ToString());
            Call(Contacts, "btnRefresh_Click", null, EventArgs.Empty);
            Until(() => ContactList.Items.Count == json["contacts"].Count());
            // Once the search has ended, the button merges what it found (with nothing found, it closes the window).
            Answer("ContactsMergeForm", f => Later(() => Field<GButton>(f, "btnMerge").Enabled && Field<GWizardControl>(f, "wcMerge").ActivePage == Field<GWizardPage>(f, "wpMain"),
                () => Field<GButton>(f, "btnMerge").PerformClick()));
            Answer("MergeConfirmForm", DialogResult.Yes);
            PressOkWhenDone("MergeProgressForm");
            Answer("ContactsMergeForm", f => Later(() => Field<GButton>(f, "btnMerge").Enabled, f.Close));
            Call(Contacts, "btnMerge_Click", null, EventArgs.Empty);
            Until(() => Answered && Lovelaces().Length == 1);
            // The backup folder is the one the merge history (in the program's data folder) names.
            string history = Directory.GetFiles(Home, "MergeBackupHistory.xml", SearchOption.AllDirectories).Single();
            backup = System.Xml.Linq.XDocument.Load(history).Descendants("FilePath").Single().Value;
        }

        // The merge backup goes to the user's documents folder, which Mono takes from the process's first HOME.
        public override void Dispose()
        {
            if (backup != null && Directory.Exists(backup))
                Directory.Delete(backup, true);
            // The second phone is unplugged, so the next test starts on the sample phone.
            if (second != null)
                DeviceManager.Devices.Remove(second);
            base.Dispose();
        }

        private JToken[] Lovelaces()
        {
            return JObject.Parse(ContactsJson)["contacts"].Where(c => (string)c["familyName"] == "Lovelace").ToArray();
        }

        // Runs the action once the condition holds, on a timer of its own (an answer that opens a
        // modal dialog must not hold up the answering timer).
        private static void Later(Func<bool> condition, Action action)
        {
            PostedTimer timer = new PostedTimer();
            timer.Tick += delegate
            {
                if (!condition())
                    return;
                timer.Dispose();
                action();
            };
            timer.Start();
        }

        // A progress dialog's button is pressed once it reads OK (the work has finished).
        private void PressOkWhenDone(string formTypeName)
        {
            Answer(formTypeName, f => Later(() => Field<GButton>(f, "btnCancel").Text == "OK", Field<GButton>(f, "btnCancel").PerformClick));
        }

        // The contact menu as it opens on the selection, then the item at this path clicked.
        private void ClickContactMenu(params string[] path)
        {
            Call(Contacts, "contactMenu_Opening", Field<ContextMenuStrip>(Contacts, "contactMenu"), new System.ComponentModel.CancelEventArgs());
            ToolStripMenuItem item = Field<ToolStripMenuItem>(Contacts, path[0]);
            foreach (string text in path.Skip(1))
                item = item.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == text);
            item.PerformClick();
        }

        // The tree node's in-place editor gets the text and is left with Enter.
        private static void TypeLabel(GCustomTreeNode node, string text)
        {
            GTextBox editor = null;
            Until(() => (editor = node.Controls.OfType<GTextBox>().FirstOrDefault()) != null);
            editor.Text = text;
            node.EndEdit(false);
        }

        private ContactPage Contacts
        {
            get { return (ContactPage)Field<InfoNode>(info, "contactNode").ResPage; }
        }

        private GCustomListView ContactList
        {
            get { return Field<GCustomListView>(Contacts, "lvContacts"); }
        }

        private string ContactsJson
        {
            get { return File.ReadAllText(Path.Combine(phone, "contacts.json")); }
        }

        private JObject Saved(string familyName, string dir = null)
        {
            return (JObject)JObject.Parse(File.ReadAllText(Path.Combine(dir ?? phone, "contacts.json")))["contacts"].FirstOrDefault(c => (string)c["familyName"] == familyName);
        }

        private int[] SavedGroups(string familyName)
        {
            return Saved(familyName)["groups"].Select(g => (int)g).ToArray();
        }

        private string[] GroupNames()
        {
            return JObject.Parse(ContactsJson)["groups"].Select(g => (string)g["name"]).ToArray();
        }

        // The user switches to the iPhone in the device list and opens its contacts.
        private void OpenIPhoneContacts()
        {
            IMobileDevice iPhone = DeviceManager.Devices.Single(d => d != Device);
            Call(Form, "btnChangeDevice_Click", Form, EventArgs.Empty);
            Field<IxtaDor.Controls.DeviceTootips>(Form, "dtDevices").Controls.OfType<GButton>().Single(b => b.Tag == iPhone).PerformClick();
            Until(() => (Page = Field<GPageControl>(Form, "mainPages").ActivePage as MainPage)?.Device == iPhone && !IxtaDor.DeviceInfo.DeviceMainPage.IsConnecting);
            phone = Phone("ios-1");
            info = Open<InfoMainPage>(PageType.Information);
            Until(() => Field<object>(info, "contactNode") != null && ContactList.Items.Count == 10);
        }

        // 13 (iPhone): the merge backs up the phone's own contacts, and a restore with clearing brings them back into
        // its "Local" account.
        [Fact]
        public void Contacts_RestoreMergeBackupClearingTheIPhoneContacts()
        {
            OpenIPhoneContacts();
            RestoreMergeBackup(true);
            Until(() => Answered && JObject.Parse(ContactsJson)["contacts"].Count() == 11);
            Assert.All(JObject.Parse(ContactsJson)["contacts"], c => Assert.Equal("Local", (string)c["accountName"]));
        }

        // 3 (iPhone): a contact of the iPhone's own account ("Local", of the type the program takes for the phone's own)
        // is edited and saved on the phone.
        [Fact]
        public void Contacts_EditAnIPhoneOwnContact()
        {
            OpenIPhoneContacts();
            Select("Lovelace");
            Answer("CreateNewContactForm", f =>
            {
                Find<GTextBox>(f, "txtFamilyName").Text = "King";
                Find<GButton>(f, "btnSave").PerformClick();
            });
            Call(Contacts, "miEditContact_Click", null, EventArgs.Empty);
            Until(() => Answered && Saved("King") != null && Saved("Lovelace") == null);
        }

        // 6 (iPhone): a dropped .vcf goes to the iPhone's own account, its category joining that account's group of the name.
        [Fact]
        public void Contacts_ImportVCardOnIPhoneJoinsItsGroup()
        {
            OpenIPhoneContacts();
            string vcf = Path.Combine(Home, "in.vcf");
            File.WriteAllText(vcf, "BEGIN:VCARD\r\nVERSION:3.0\r\nN:Babbage;Charles;;;\r\nFN:Charles Babbage\r\nCATEGORIES:Family\r\nEND:VCARD\r\n");
            ContinueTrial();
            Answer("vCardImportForm", f => Find<GButton>(f, "btnOK").PerformClick());
            Call(Contacts, "lvContacts_DragDrop", ContactList, Drop(vcf));
            Until(() => Saved("Babbage") != null);
            Assert.Equal(new[] { "Family", "Work" }, GroupNames());
            Assert.Equal(new[] { 1 }, SavedGroups("Babbage"));
        }

        // Issue 50: ticked contacts dragged out by a row (a press on a cell, a move past the drag size); the drop's placeholder,
        // moved from the temp folder into a folder of the user's home as a file manager does, gets a vCard per ticked contact
        // there. No mouse here: Escape, posted once the drag runs, ends Mono's drag loop.
        [Fact]
        public void Contacts_DragOutWritesVCards()
        {
            Select("Lovelace");
            Func<string, ContactListItem> row = name => ContactList.Items.OfType<ContactListItem>().Single(i => i.Contact.FamilyName == name);
            row("Knuth").Selected = true;
            string cards = Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Cards" + Guid.NewGuid().ToString("N"))).FullName;
            string[] earlier = Directory.GetFiles(Path.GetTempPath(), "Drag*.mobilego");
            Func<string> placeholder = () => Directory.GetFiles(Path.GetTempPath(), "Drag*.mobilego").Except(earlier).FirstOrDefault();
            Type xplat = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI"), msg = xplat.Assembly.GetType("System.Windows.Forms.Msg");
            Later(() => placeholder() != null, () => xplat.GetMethod("PostMessage", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public, null,
                new[] { typeof(IntPtr), msg, typeof(IntPtr), typeof(IntPtr) }, null).Invoke(null, new object[] { Form.Handle, Enum.ToObject(msg, 0x100), (IntPtr)0x1b, IntPtr.Zero }));
            Control cell = row("Lovelace").SubItems[1];
            Call(cell, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            Call(cell, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 5, 6 + SystemInformation.DragSize.Height, 0));
            File.Move(placeholder(), Path.Combine(cards, Path.GetFileName(placeholder())));
            try
            {
                Until(() => Directory.GetFiles(cards, "*.vcf").Length == 2);
                Assert.Contains("+44 20 7946 0001", File.ReadAllText(Path.Combine(cards, "Ada Lovelace.vcf")));
                Assert.Contains("+1 650 555 0106", File.ReadAllText(Path.Combine(cards, "Donald Knuth.vcf")));
            }
            finally
            {
                Directory.Delete(cards, true);
            }
        }
    }
}
