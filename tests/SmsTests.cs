using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IxtaDor;
using IxtaDor.DeviceRes;
using IxtaDor.DeviceRes.Information;
using IxtaDor.DeviceRes.Information.SMS;
using WUL.Ctrls;
using Xunit;
using static Tests.ProgramHarness;

namespace Tests
{
    // The SMS jobs of the Information page as MainPage opens it (its SMS node -> SMSPage with its SendSMSPage),
    // on a copy of the sample Android phone, as an unregistered user within the "Information" trial.
    public class SmsTests : ProgramTest
    {
        private SMSPage sms;

        private SMSPage OpenSms()
        {
            Start();
            InfoMainPage info = Open<InfoMainPage>(PageType.Information);
            // The page shows its contacts first; once their groups are in the tree, the SMS node is clicked.
            GPageControl pages = Field<GPageControl>(info, "resPages");
            InfoNode node = Field<InfoNode>(info, "smsNode");
            Until(() => pages.ActivePage is IxtaDor.DeviceRes.Information.Contact.ContactPage && Field<InfoNode>(info, "contactNode").Nodes.Count > 0);
            node.IsSelected = true;
            sms = (SMSPage)node.ResPage;
            Until(() => pages.ActivePage == sms && sms.Visible);
            Until(() => Threads.Items.Count == 3);
            return sms;
        }

        private GPhotoView Threads
        {
            get { return Field<GPhotoView>(sms, "smsThreadListView"); }
        }

        private string SmsJson
        {
            get
            {
                // Read under the stand-in phone's lock: it replaces the file when it writes.
                lock (((ZALRELIN.Device.Stubs.FolderSmsManager)Device.SmsManager).Store.SyncRoot)
                    return File.ReadAllText(Path.Combine(Phone("android-1"), "sms.json"));
            }
        }

        // 1: the threads are listed, a thread opened shows its messages, and the search keeps the matching thread.
        [Fact]
        public void BrowseSearchAndRead()
        {
            OpenSms();
            SelectThread(2);
            Until(() => Messages.Items.Count == 3);
            Assert.Contains(Messages.Items.Cast<SMSListItem>(), i => i.SmsItem.Body == "Found one more bug.");
            // A sent message shows its time, not "Delivering...".
            SMSSendListItem sent = Messages.Items.OfType<SMSSendListItem>().Single(i => i.SmsItem.Body == "Great, merging now.");
            Assert.Equal(sent.SmsItem.Time.ToString("g"), Field<GLabel>(sent, "lbDate").Text);

            Field<IxtaDor.Controls.SearchControl>(sms, "searchBar").Text = "bug";
            Until(() => Threads.Items.Cast<SMSThreadListItem>().Count(i => i.Visible) == 1);
            Assert.True(Threads.Items.Cast<SMSThreadListItem>().Single(i => i.Visible).Thread.Id == 2);
        }

        // 2: a new message to a contact picked in the contact chooser is sent: sms.json gains a thread with it.
        [Fact]
        public void SendNew()
        {
            OpenSms();
            Answer("SendSmsForm", f => f.BeginInvoke((Action)(() => Find<GButton>(f, "btnSelectContact").PerformClick())));
            Answer("SearchContactForm", f =>
            {
                GCustomListView contacts = Find<GCustomListView>(f, "lvContact");
                contacts.Items.Cast<GCustomListItem>().Single(i => ((NumberMap)i.Tag).Number == "+44 20 7946 0002").Selected = true;
                Find<GButton>(f, "btnOK").PerformClick();
            });
            Answer("SendSmsForm", f =>
            {
                Find<GTextBox>(f, "ricMessage").Text = "See you at the lab.";
                Find<GButton>(f, "btnSend").PerformClick();
            });
            Call(sms, "btnNewSMS_Click", null, EventArgs.Empty);
            Until(() => SmsJson.Contains("See you at the lab."));
            Assert.Contains("+44 20 7946 0002", SmsJson);
            Until(() => Threads.Items.Count == 4);
            // A reload (its cache refilled) still lists the new thread.
            Call(sms, "btnRefresh_Click", null, EventArgs.Empty);
            Until(() => Field<System.Collections.Generic.List<SMSThreadListItem>>(sms, "allThreadsItems").Count > 0);
            Assert.Equal(4, Threads.Items.Count);
        }

        // 3: a reply typed under the open thread and the resend of a failed message are sent to its number.
        [Fact]
        public void ReplyAndResend()
        {
            string json = Path.Combine(Phone("android-1"), "sms.json");
            File.WriteAllText(json, File.ReadAllText(json).Replace("\"Great, merging now.\",\n          \"time\": \"2026-11-10T09:31:00\",\n          \"type\": \"Send\",\n          \"sendState\": \"Sent\"",
                "\"Great, merging now.\",\n          \"time\": \"2026-11-10T09:31:00\",\n          \"type\": \"Send\",\n          \"sendState\": \"Failed\""));
            Assert.Contains("\"Failed\"", File.ReadAllText(json));
            OpenSms();
            SelectThread(2);
            Until(() => Messages.Items.Count == 3 && Field<GButton>(Conversation, "btnReply").Enabled && Field<GButton>(Conversation, "btnReply").Visible);
            Field<GTextBox>(Conversation, "ricSendContent").Text = "On my way.";
            Field<GButton>(Conversation, "btnReply").PerformClick();
            Until(() => SmsJson.Contains("On my way."));

            Messages.SelectedIndex = Messages.Items.Cast<SMSListItem>().ToList().FindIndex(i => i.SmsItem.Body == "Great, merging now.");
            Call(Conversation, "miResend_Click", null, EventArgs.Empty);
            Until(() => SmsJson.Split(new[] { "Great, merging now." }, StringSplitOptions.None).Length == 3);
        }

        // 3: a message is forwarded to two new numbers, one typed with spaces. The phone sends them until the list the
        // page reloads meanwhile is shown; that list holds both new threads.
        [Fact]
        public void Forward()
        {
            OpenSms();
            SelectThread(3);
            Until(() => Messages.Items.Count == 1);
            Messages.SelectedIndex = 0;
            Answer("SendSmsForm", f => Find<GRichTextBox>(f, "ricContact").Text = "+1 202 555 0199;5559876");
            ClickWhenEnabled("SendSmsForm", "btnSend");
            object listed = Field<object>(sms, "allList");
            Device.SmsManager.SmsNotification += (s, e) => System.Threading.SpinWait.SpinUntil(() => Field<object>(sms, "allList") != listed, 10000);
            Call(Conversation, "miForward_Click", null, EventArgs.Empty);
            Until(() => SmsJson.Contains("+12025550199") && SmsJson.Split(new[] { "\"Sent\"" }, StringSplitOptions.None).Length == 5);
            Assert.Equal(5, Threads.Items.Count);
        }

        // 4: a thread deleted from the list and a message deleted from an open thread leave sms.json.
        [Fact]
        public void DeleteThreadAndMessage()
        {
            OpenSms();
            SelectThread(3);
            Answer("MessageForm", DialogResult.Yes);
            Call(sms, "miDelete_Click", null, EventArgs.Empty);
            Until(() => !SmsJson.Contains("Your code is 4821.") && Threads.Items.Count == 2);

            SelectThread(1);
            Until(() => Messages.Items.Count == 2);
            Messages.SelectedIndex = Messages.Items.Cast<SMSListItem>().ToList().FindIndex(i => i.SmsItem.Body == "Lunch tomorrow?");
            Answer("MessageForm", DialogResult.Yes);
            Call(Conversation, "miDelete_Click", null, EventArgs.Empty);
            Until(() => !SmsJson.Contains("Lunch tomorrow?") && Messages.Items.Count == 1);
            Assert.Contains("Yes, at noon.", SmsJson);
        }

        // Clicks the button of the next such dialog once it is enabled (the last answer queued).
        private void ClickWhenEnabled(string form, string button)
        {
            Answer(form, f =>
            {
                if (Find<GButton>(f, button).Enabled)
                    Find<GButton>(f, button).PerformClick();
                else
                    ClickWhenEnabled(form, button);
            });
        }

        // Opens the thread with this id as a click on its row does.
        private void SelectThread(int id)
        {
            Threads.SelectedIndex = Threads.Items.Cast<SMSThreadListItem>().ToList().FindIndex(i => i.Thread.Id == id);
            Until(() => Conversation.Visible && Conversation.SmsThread.Id == id);
        }

        private SendSMSPage Conversation
        {
            get { return Field<SendSMSPage>(sms, "sendSMSPage"); }
        }

        private GCustomListBox Messages
        {
            get { return Field<GCustomListBox>(Conversation, "listSms"); }
        }

        // 7: a CSV in the export's columns (a tab before number and time, as the export writes) is imported from the menu;
        // the line joins the number's thread. The phone's default SMS app is another app, so the companion is made the
        // default first (the user confirms) and the former one is put back after the import; a line already on the phone
        // is skipped.
        [Fact]
        public void ImportCsv()
        {
            string json = Path.Combine(Phone("android-1"), "sms.json");
            Newtonsoft.Json.Linq.JObject file = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(json));
            file["defaultSmsApp"] = "org.sample.messaging";
            File.WriteAllText(json, file.ToString());
            OpenSms();
            string csv = Path.Combine(ExportFolder(), "in.csv");
            File.WriteAllText(csv, "Number,Name,Time,Subject,Content,SmsState,SmsType,IsRead,ThreadId\n"
                + "\t+1 202 555 0103,Me,\t2026-12-01 10:15:00,,Imported reply.,Sent,Send,True,2\n"
                + "+1 202 555 0103,,2026-11-10 09:30:00,,The build is green.,Received,Receive,True,2\n");
            bool switched = false;
            Answer("MessageForm", DialogResult.OK);
            Answer("DialogForm", f =>
            {
                switched = ((ZALRELIN.Device.IDefaultSMSAppManager)Device.SmsManager).IsDefaultSmsApp;
                OpenFileDialog dialog = Dialog<OpenFileDialog>(f);
                Field<ComboBox>(dialog, "fileNameComboBox").Text = csv;
                Call(dialog, "OnClickOpenSaveButton", dialog, EventArgs.Empty);
            });
            Answer("SetDefaultSMSForm", DialogResult.OK);
            try
            {
                Call(sms, "miImport_Click", null, EventArgs.Empty);
                Until(() => Answered && Threads.Items.Cast<SMSThreadListItem>().Any(i => i.Thread.Snippet == "Imported reply."));
                Newtonsoft.Json.Linq.JObject phone = Newtonsoft.Json.Linq.JObject.Parse(SmsJson);
                Assert.Contains(phone["threads"].Single(t => (int)t["id"] == 2)["items"], i => (string)i["body"] == "Imported reply.");
                Assert.Equal("+1 202 555 0103", (string)phone["threads"].Single(t => (int)t["id"] == 2)["numbers"][0]);
                Assert.Equal(2, SmsJson.Split(new[] { "The build is green." }, StringSplitOptions.None).Length);
                Assert.True(switched);
                Assert.Equal("org.sample.messaging", (string)phone["defaultSmsApp"]);
            }
            finally
            {
                // The page keeps the switch in statics for the process.
                foreach (var flag in new[] { "isDefaultSmsAppChanged", "donotAskSetDefaultSMS" })
                    typeof(SMSPage).GetField(flag, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
            }
        }

        // 5: the selected thread exported to HTML into a folder picked in the folder dialog: the thread gets its folder
        // there, with its messages in Messages.html, made from the program's page template.
        [Fact]
        public void ExportHtml()
        {
            // The template is read beside the running exe: here the test host's.
            string template = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Template");
            if (Directory.Exists(template))
                Directory.Delete(template, true);
            CopyDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Template"), template);
            OpenSms();
            SelectThread(2);
            ZALRELIN.Device.SmsContactName name = Conversation.SmsThread.Names[0];
            string dest = ExportFolder();
            Answer("DialogForm", f =>
            {
                FolderBrowserDialog dialog = Dialog<FolderBrowserDialog>(f);
                dialog.SelectedPath = dest;
                Field<Button>(dialog, "okButton").PerformClick();
            });
            CloseWhenDone("ExpHtmlForm");
            Call(sms, "miExportHtml_Click", null, EventArgs.Empty);
            Assert.True(Answered && exportEnded);
            string folder = Directory.GetDirectories(dest).Single();
            Assert.Contains(Path.GetFileName(folder), new[] { name.ContactName, name.Number });
            Assert.Contains("Found one more bug.", File.ReadAllText(Path.Combine(folder, "Messages.html")));
            Directory.Delete(template, true);
        }

        // 6: the selected thread exported to text and XML from the menu (the save dialog given a file name), and dragged
        // out to a PC folder, which writes CSV.
        [Fact]
        public void ExportTextAndDragOut()
        {
            OpenSms();
            SelectThread(2);
            // The format follows the extension typed: text, then XML.
            foreach (string name in new[] { "sms.txt", "sms.xml" })
            {
                string file = Path.Combine(ExportFolder(), name);
                Answer("DialogForm", f =>
                {
                    SaveFileDialog dialog = Dialog<SaveFileDialog>(f);
                    Field<ComboBox>(dialog, "fileNameComboBox").Text = file;
                    Call(dialog, "OnClickOpenSaveButton", dialog, EventArgs.Empty);
                });
                exportEnded = false;
                CloseWhenDone("ExpSmsForm");
                Call(sms, "miExportText_Click", null, EventArgs.Empty);
                Assert.True(Answered && exportEnded);
                Assert.Contains("Found one more bug.", File.ReadAllText(file));
            }

            string pc = Directory.CreateDirectory(Path.Combine(Home, "pc")).FullName;
            exportEnded = false;
            CloseWhenDone("ExpSmsForm");
            Call(sms, "OnExportToPc", pc);
            Assert.True(Answered && exportEnded);
            string csv = File.ReadAllText(Directory.GetFiles(pc, "*.csv").Single());
            Assert.StartsWith("Number,Name,Time,Subject,Content", csv.TrimStart('\uFEFF'));
            Assert.Contains("Found one more bug.", csv);
            // A received message is named after its sender, a sent one "Me".
            Assert.Contains("+1 202 555 0103", csv.Split('\n').Single(l => l.Contains("Found one more bug.")).Split(',')[1]);
            Assert.Equal("\tMe", csv.Split('\n').Single(l => l.Contains("Great; merging now.")).Split(',')[1]);
        }

        // The folder the export dialogs open in: the setting always reads a fixed folder under ~/Documents (what is set
        // is not read back); a missing one stops Mono's dialog on an error box.
        private string ExportFolder()
        {
            string dir = TGConfig.AppConfig.WorkingDirectory.SMSExportDirectory;
            Directory.CreateDirectory(dir);
            return dir;
        }

        // The file or folder dialog (Mono's own) behind its shown form.
        private static T Dialog<T>(Form form) where T : CommonDialog
        {
            return Field<T>(form, "owner");
        }

        private bool exportEnded;

        // Presses the export window's button once it shows its end (Cancel turned OK, the title no longer "Exporting..."),
        // which closes it without asking; one still exporting after 30 s is closed without asking, and exportEnded stays
        // false.
        private void CloseWhenDone(string form, DateTime? end = null)
        {
            DateTime until = end ?? DateTime.Now.AddSeconds(30);
            Answer(form, f =>
            {
                GButton ok = Field<GButton>(f, "btnCancel");
                exportEnded = ok.Text == "OK" && Field<Control>(f, "lblTitle").Text != "Exporting...";
                if (exportEnded)
                    ok.PerformClick();
                else if (DateTime.Now > until)
                {
                    FindField(typeof(ProgressForm), "quitAskCancel").SetValue(f, false);
                    f.Close();
                }
                else
                    CloseWhenDone(form, until);
            });
        }

        // 8: the sender of a thread that no contact has is added as a contact from the thread's menu; the thread then
        // shows the new name.
        [Fact]
        public void AddSenderAsContact()
        {
            OpenSms();
            SelectThread(3);
            SMSThreadListItem row = Threads.Items.Cast<SMSThreadListItem>().Single(i => i.Thread.Id == 3);
            Answer("CreateNewContactForm", f =>
            {
                Find<GTextBox>(f, "txtGivenName").Text = "Courier";
                Find<GButton>(f, "btnSave").PerformClick();
            });
            Call(sms, "miContatcter_Click", null, EventArgs.Empty);
            Until(() => Answered && !row.IsStrange && row.ContactName == "Courier");
            Newtonsoft.Json.Linq.JObject contacts = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(Phone("android-1"), "contacts.json")));
            Assert.Contains(contacts["contacts"], c => (string)c["givenName"] == "Courier" && (string)c["phoneNumbers"][0]["value"] == "55501");
        }

        // 3 (copy): the text of the message picked is put on the clipboard.
        [Fact]
        public void CopyMessage()
        {
            OpenSms();
            SelectThread(3);
            Until(() => Messages.Items.Count == 1);
            Messages.SelectedIndex = 0;
            Call(Conversation, "miCopy_Click", null, EventArgs.Empty);
            Assert.Equal("Your code is 4821.", Clipboard.GetText());
        }

        // 7: CSV lines of new numbers whose thread column names the phone's threads 1 and 2 become two new threads;
        // the phone's threads keep their messages.
        [Fact]
        public void ImportCsvKeepsThreads()
        {
            OpenSms();
            string csv = Path.Combine(ExportFolder(), "new.csv");
            File.WriteAllText(csv, "Number,Name,Time,Subject,Content,SmsState,SmsType,IsRead,ThreadId\n"
                + "+1 202 555 0150,,2026-12-01 10:15:00,,First new.,Received,Receive,True,1\n"
                + "+1 202 555 0151,,2026-12-01 10:16:00,,Second new.,Received,Receive,True,2\n");
            Answer("DialogForm", f =>
            {
                OpenFileDialog dialog = Dialog<OpenFileDialog>(f);
                Field<ComboBox>(dialog, "fileNameComboBox").Text = csv;
                Call(dialog, "OnClickOpenSaveButton", dialog, EventArgs.Empty);
            });
            Call(sms, "miImport_Click", null, EventArgs.Empty);
            Until(() => Answered && SmsJson.Contains("Second new."));
            Newtonsoft.Json.Linq.JObject phone = Newtonsoft.Json.Linq.JObject.Parse(SmsJson);
            Assert.Equal(5, phone["threads"].Count());
            Assert.Contains("Lunch tomorrow?", SmsJson);
            Assert.Contains("The build is green.", SmsJson);
        }
    }
}
