/*
 * A Windows Forms dialog that writes a text message to one or more recipients and sends it through
 * the connected device's SMS manager. Recipients are kept in two places at once: the contact rich
 * text box shows them as hyperlinks or typed text, and numberList holds their name, type and
 * number records, which several methods bring back into line with each other. Typing in the
 * contact box restarts a 200 ms timer. Its tick queues a thread-pool item that marshals DoSearch
 * back to the UI thread, where the unmatched trailing fragment is matched against the pinyin-keyed
 * contact map to fill a drop-down list. One Init overload is meant to run after construction and
 * before the dialog is shown. On send, numbers are normalized, those failing the digit patterns go
 * to InvalidNumber, repeats are skipped, and the dialog result becomes OK.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using ZALRELIN.Common;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Localization;

namespace IxtaDor.DeviceRes.Information.SMS
{
    public class SendSmsForm : BaseForm
    {
        /// <summary>
        /// Decides whether SearchItem matches by pinyin or by name substring. The range A-z also
        /// spans the six ASCII characters between Z and a.
        /// </summary>
        Regex regex = new Regex("^[a-zA-z0-9]+$");
        /// <summary>
        /// Accepts a cleaned number made only of digits.
        /// </summary>
        Regex regexInt = new Regex("^[\\d]+$");
        /// <summary>
        /// Accepts a cleaned number that is a plus sign followed by digits or hyphens, e.g. "+123".
        /// </summary>
        Regex regexExtInt = new Regex("^[+][-\\d-]+$");
        Regex phoneReg = new Regex(@"(\d+-)?(\d{4}-?\d{7}|\d{3}-?\d{8}|^\d{7,8})(-\d+)?");

        /// <summary>
        /// Set by the Init overloads, or by OnLoadData once an asynchronous contact load succeeds.
        /// </summary>
        private IContactList contacts = null;

        /// <summary>
        /// Recipient records behind the contact box. The whole list is replaced by ReReadNumbleList
        /// and by a cancelled contact picker, and it is set to null when the dialog closes without
        /// OK.
        /// </summary>
        private List<NumberMap> numberList;
        /// <summary>
        /// Stays null until contacts are available; while it is null, SearchItem returns without
        /// searching.
        /// </summary>
        private SortedDictionary<string, NumberMap> pinyinContactMap;
        /// <summary>
        /// The trailing part of the contact text that matches no known recipient, as computed by
        /// GetNumber. It is emptied after a suggestion is picked and added as a recipient at send
        /// time.
        /// </summary>
        private string searchValue = null;
        GDropDownHost dropHost;
        private SearchList search;
        private IMobileDevice curDevice;
        /// <summary>
        /// Created lazily by SendSms; it stays null until the first send attempt.
        /// </summary>
        private List<string> invalidNumber;
        /// <summary>
        /// Snapshot of the message text taken in SendSms, so every recipient gets the same content.
        /// </summary>
        string tempContent = string.Empty;
        /// <summary>
        /// Designer gap between the contact box's bottom and the message box's top, reused whenever
        /// the contact box resizes.
        /// </summary>
        private int editSpace = 0;

        private IContainer components;
        private GButton btnSend;
        private GButton btnCancel;
        private GLabel lblAddresser;
        private GLabel lblContent;
        private GRichTextBox ricContact;
        private GTextBox ricMessage;
        private GLabel lbWordCount;
        private System.Windows.Forms.Timer timerSearch;
        private GButton btnSelectContact;

        public SendSmsForm(IMobileDevice device)
        {
            InitializeComponent();

            // Measured before any resizing so that ricContact_SizeChanged keeps the original
            // designer spacing.
            editSpace = ricMessage.Top - ricContact.Bottom;
            curDevice = device;
            numberList = new List<NumberMap>();
            search = new SearchList();
            dropHost = new GDropDownHost();
            dropHost.GControls.Add(search);

            ricContact.AutoHyperLinkSelection = true;
            // Caps the contact box at 100 px; beyond that, SetTxtHeight clamps the height and
            // shows a vertical scrollbar.
            ricContact.MaximumSize = new Size(ricContact.MaximumSize.Width, 100);
            // Load also calls this handler once, so the word count label and the send button start
            // out in the right state.
            ricMessage.TextChanged += new EventHandler(ricMessage_TextChanged);
            // Stays disabled until both the message and the contact text contain non-blank
            // characters.
            btnSend.Enabled = false;
            search.ItemClick += new SearchList.ItemClickHandler(search_ItemClick);
            btnSelectContact.ToolTip = ML.GetText("INF_SelectContact", "Select Contact");
        }

        /// <summary>
        /// Builds the pinyin map at once from an already loaded list. A single recipient is added
        /// when either a name or a number is given.
        /// </summary>
        public void Init(IContactList contacts, string contactName, string number, string content)
        {
            this.contacts = contacts;
            ricMessage.Text = content;
            pinyinContactMap = SMSUtil.InitPinYinMap(contacts, false);
            if (!string.IsNullOrEmpty(contactName) || !string.IsNullOrEmpty(number))
            {
                AddContact(new NumberMap(contactName, string.Empty, number));
            }

            SetTxtHeight();
        }

        /// <summary>
        /// If the device's contacts are not yet loaded, a load is started and OnLoadData builds the
        /// map later. Until then pinyinContactMap keeps its previous value, possibly null, and
        /// typed searches find nothing.
        /// </summary>
        public void Init(IMobileDevice device, string contactName, string number, string content)
        {
            curDevice = device;
            ricMessage.Text = content;
            if (curDevice.ContactManager.SyncState != SyncState.Loaded)
            {
                curDevice.ContactManager.Contacts.Load(new SyncCompletedHandler(OnLoadData), null);
            }
            else
            {
                contacts = curDevice.ContactManager.Contacts;
                pinyinContactMap = SMSUtil.InitPinYinMap(contacts, false);
            }

            if (!string.IsNullOrEmpty(contactName) || !string.IsNullOrEmpty(number))
            {
                AddContact(new NumberMap(contactName, string.Empty, number));
            }

            SetTxtHeight();
        }

        /// <summary>
        /// Only a successful load replaces the contact source and rebuilds the pinyin map. Any
        /// other result leaves both unchanged.
        /// </summary>
        private void OnLoadData(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == SyncResult.Succeed)
            {
                contacts = curDevice.ContactManager.Contacts;
                pinyinContactMap = SMSUtil.InitPinYinMap(contacts, false);
            }
        }

        /// <summary>
        /// Adds several recipients, skipping entries whose name and number are both empty.
        /// </summary>
        public void Init(IContactList contacts, List<NumberMap> numberList, string content)
        {
            this.contacts = contacts;
            ricMessage.Text = content;
            pinyinContactMap = SMSUtil.InitPinYinMap(contacts, false);
            foreach (NumberMap number in numberList)
            {
                if (!string.IsNullOrEmpty(number.Name) || !string.IsNullOrEmpty(number.Number))
                {
                    AddContact(number);
                }
            }
            SetTxtHeight();
        }

        private void SetRicTextFocus()
        {
            // Trailing CR, space and tab characters do not count as content. Focus goes to the
            // contact box while it is empty, and otherwise to the message.
            string rt_str = ricContact.Text.TrimEnd('\r', ' ', '\t');
            if (string.IsNullOrEmpty(rt_str))
            {
                ricContact.Focus();
            }
            else { ricMessage.Focus(); }
        }

        /// <summary>
        /// The record joins numberList unless an entry with the same name and number is already
        /// there, or its number is a lone CR. Only named entries are appended to the contact box,
        /// as a hyperlink built from the name and number. Number-only entries are expected to be in
        /// the text already.
        /// </summary>
        private void AddContact(NumberMap map)
        {
            bool isAdd = true;
            if (numberList != null && numberList.Count > 0)
            {
                foreach (NumberMap number in numberList)
                {
                    if (number.Number == map.Number && map.Name == number.Name)
                    {
                        isAdd = false;
                        break;
                    }
                }
            }
            if (isAdd)
            {
                if (map.Number != "\r")
                {
                    // Trailing CRs are removed so that later number comparisons and cleaning see
                    // only the number.
                    numberList.Add(new NumberMap(map.Name, map.Type, map.Number.TrimEnd('\r')));
                }
            }


            if (string.IsNullOrEmpty(map.Name) && string.IsNullOrEmpty(map.Number))
            {
                return;
            }
            else if (!string.IsNullOrEmpty(map.Name))
            {
                // The name is trimmed and stripped of CRLF pairs before the link text is built.
                ricContact.AppendHyperLink(SMSUtil.GetValue(map.Name.Trim().Replace("\r\n", ""), map.Number), "");
            }
            else
            {
                ricContact.DeselectAll();
            }
        }

        /// <summary>
        /// Opens the contact picker. numberList is first rebuilt from the box text. The pending
        /// typed fragment is then added as a nameless entry, unless an identical nameless, typeless
        /// entry already exists.
        /// </summary>
        private void AddContact()
        {
            ReReadNumbleList();

            if (!string.IsNullOrEmpty(searchValue))
            {
                bool isAdd = true;
                if (numberList != null && numberList.Count > 0)
                {
                    foreach (NumberMap number2 in numberList)
                    {
                        if (string.IsNullOrEmpty(number2.Name) && string.IsNullOrEmpty(number2.Type) && number2.Number == searchValue)
                        {
                            isAdd = false;
                            break;
                        }
                    }
                }
                if (isAdd)
                {
                    if (searchValue != "\r")
                    {
                        numberList.Add(new NumberMap(string.Empty, string.Empty, searchValue.TrimEnd('\r')));
                    }
                }
            }

            // The picker receives the same list reference as numberList.
            var list = numberList;
            SearchContactForm contactForm = new SearchContactForm(curDevice, list, pinyinContactMap);
            contactForm.ShowDialog(this);
            if (contactForm.DialogResult == DialogResult.OK)
            {
                // The box and the list are emptied first, so each selected entry is added exactly
                // once through AddContact(map).
                ricContact.Text = string.Empty;
                numberList.Clear();
                foreach (NumberMap number in contactForm.SmsNumberList)
                {
                    AddContact(number);
                }
                SetTxtHeight();
            }
            else
            {
                // On cancel, numberList takes whatever list object the picker exposes.
                numberList = contactForm.SmsNumberList;
            }

            ricMessage.Focus();
        }

        /// <summary>
        /// Sizes the contact box to its preferred height for the current width, plus the scaled
        /// extra space, and moves the form by the same amount. Example: a box of 24 px with a
        /// preferred height of 60 grows the form by 36; a preferred height of 130 is clamped to
        /// 100, shows a scrollbar and grows the form by 76.
        /// </summary>
        private void SetTxtHeight(int space = 0)
        {
            int height = ricContact.GetPreferredSize(new Size(ricContact.Size.Width, 0)).Height + Global.Scale(space);
            if (height > ricContact.MaximumSize.Height)
            {
                height = ricContact.MaximumSize.Height;
                ricContact.ScrollBars = RichTextBoxScrollBars.Vertical;
            }
            else
            {
                ricContact.ScrollBars = RichTextBoxScrollBars.None;
            }
            // The form is resized before the box, so the difference is taken from the box's old
            // height.
            Size = new Size(Size.Width, Size.Height - ricContact.Height + height);
            ricContact.Size = new Size(ricContact.Width, height);
        }

        /// <summary>
        /// Does nothing when the map is null or the input is empty. Letter and digit input is
        /// converted to pinyin and searched for inside each key with spaces removed; any other
        /// input is searched for in the contact's name. Each hit adds a suggestion and grows the
        /// list by 5 px.
        /// </summary>
        private void SearchItem(string str)
        {
            if (pinyinContactMap == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(str))
            {
                Trace.WriteLine(ricContact.Text);
                search.Clear();

                string value = SMSUtil.ToDBC(str);
                foreach (KeyValuePair<string, NumberMap> pair in pinyinContactMap)
                {
                    bool isKeyExist = false;

                    if (regex.IsMatch(value))
                    {
                        string key = PinyinConverter.Convert(value, PinyinStyles.SpaceSeparated);
                        // Only the query is lowercased; the stored key is compared as it is, apart
                        // from its spaces.
                        if (pair.Key.Replace(" ", "").Contains(key.Replace(" ", "").ToLower()))
                        {
                            isKeyExist = true;
                        }
                    }
                    else
                    {
                        if (pair.Value.Name.Contains(value))
                        {
                            isKeyExist = true;
                        }
                    }

                    if (isKeyExist)
                    {
                        search.AddItem(pair.Value.Name, pair.Value.Number);
                        search.Height += 5;
                    }
                }
                if (search.Items.Count > 0)
                {
                    dropHost.FocusedControl = search;
                    if (!dropHost.Visible)
                    {
                        // The drop-down opens at the contact box's bottom-left corner, converted
                        // to screen coordinates.
                        dropHost.Show(ricContact, PointToScreen(new Point(ricContact.Left, ricContact.Bottom)), ToolStripDropDownDirection.BelowRight);
                    }
                }
                else if (dropHost != null && dropHost.Visible)
                {
                    dropHost.Hide();
                }
            }
        }

        /// <summary>
        /// Removes each known recipient's display form from the box text. For nameless recipients
        /// it also removes "number," after turning fullwidth commas into ASCII ones. What remains
        /// is the untyped fragment. Example: a remainder of "123;456;78" adds 123 and 456 as
        /// nameless recipients and returns "78", while "123;" adds 123 and returns "".
        /// </summary>
        private string GetNumber()
        {
            string number = ricContact.Text.TrimEnd(' ', '\r', '\t');
             
            foreach (NumberMap map in numberList)
            {
                // Each recipient is removed by its display form, so named hyperlinks vanish from
                // the remainder even when their number is not typed anywhere.
                number = number.Replace(SMSUtil.GetCommonValue(map.Name, map.Number), "");

                if (string.IsNullOrEmpty(map.Name))
                {
                    number = number.Replace("，", ",");
                    number = number.Replace(map.Number + ",", "");
                }
            }

            if (number.Length > 0)
            {
                number = number.Replace(" ", string.Empty);
                number = number.Replace("，", ",");
                number = number.Replace("；", ";");
                string[] results = number.Split(';');

                //使用";"对收件人进行分隔，如果不可分，则继续使用","
                if (results.Length == 1)
                {
                    results = number.Split(',');
                }

                // Every piece other than the last, or equal to it, is treated as a finished
                // recipient. The last piece is still being typed and becomes the search text.
                if (results.Length > 1)
                {
                    number = results[results.Length - 1];
                    foreach (string num in results)
                    {
                        if (num != number && !string.IsNullOrEmpty(num) && num != "\r")
                        {
                            numberList.Add(new NumberMap(string.Empty, string.Empty, num.TrimEnd('\r')));
                        }
                    }
                }
            }

            return number;
        }

        private void RefershList()
        {
        }

        /// <summary>
        /// The pending fragment counts as a recipient. Each number is stripped of hyphens,
        /// parentheses, spaces and "&lt;&gt;" and must then pass one of the digit patterns; the
        /// name, or the number when there is no name, of each failure goes to InvalidNumber.
        /// Example: "(012) 345-67" cleans to "01234567" and passes.
        /// </summary>
        private void SendSms()
        {
            GACollectHelper.CollectDataByPlatfrom("SMS1", "SMSNewSend", string.Empty, curDevice);
                        
            if (!string.IsNullOrEmpty(searchValue) && searchValue != "\r") 
            {
                numberList.Add(new NumberMap(string.Empty, string.Empty, searchValue.TrimEnd('\r')));
            }
            if (invalidNumber == null)
            {
                invalidNumber = new List<string>();
            }
            tempContent = Content;
            // Iterating backward lets entries be removed without shifting the indexes still to be
            // visited.
            for (int i = numberList.Count - 1; i >= 0; i--)
            {
                string number = numberList[i].Number.Replace("-", string.Empty);
                number = number.Replace("(",string.Empty);
                number = number.Replace(")",string.Empty);
                number = number.Replace(" ",string.Empty);
                number = number.Replace("<>", string.Empty);
                bool isRemove = false;

                if (!regexInt.IsMatch(number) && !regexExtInt.IsMatch(number))
                {
                    string invalidStr = string.IsNullOrEmpty(numberList[i].Name) ? numberList[i].Number : numberList[i].Name;
                    invalidNumber.Add(invalidStr);
                    numberList.Remove(numberList[i]);
                    isRemove = true;
                }

                // Guarded by isRemove because numberList[i] no longer refers to this entry after a
                // removal. Survivors whose number is not found in the box text, ignoring spaces,
                // are dropped, so recipients deleted from the box are not sent to.
                if (!isRemove && !ricContact.Text.Replace(" ", string.Empty).Contains(numberList[i].Number.Replace(" ", string.Empty)))
                {
                    numberList.Remove(numberList[i]);
                }
            }
            SendSMSWork();
            // Setting an OK result ends the modal dialog right after the sends are queued, without
            // waiting for them to finish.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Builds a semicolon-joined list of numbers already handled. A number equal to one of
        /// them, or judged equal by PhoneNumberUtils.compare, is skipped, and empty numbers are
        /// ignored. Each send is asynchronous, and its task handle is not kept.
        /// </summary>
        private void SendSMSWork()
        {
            var SmsMana = curDevice.SmsManager;

            string sentNumbers = string.Empty;

            foreach (NumberMap map in numberList)
            {
                bool isNeedSend = true;

                if (!string.IsNullOrEmpty(map.Number))
                {
                    foreach (var sentNum in sentNumbers.Split(';'))
                    {
                        if (sentNum == map.Number || PhoneNumberUtils.compare(sentNum, map.Number))
                        {
                            isNeedSend = false;
                            break;
                        }
                    }

                    if (isNeedSend)
                    {
                        IAsyncTask task = null;
                        SmsMana.SendSms(Global.SBCToDBC(map.Number), tempContent, SmsType.Default, new SyncCompletedHandler(OnSendSms), ref task);
                    }
                    // Recorded whether or not it was sent, so later repeats compare against every
                    // earlier number.
                    sentNumbers = sentNumbers + map.Number + ";";
                }
            }
        }

        /// <summary>
        /// Runs when a send completes; only a success marshals RecordTrack onto the UI thread.
        /// </summary>
        private void OnSendSms(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == SyncResult.Succeed)
            {
                SafeInvoke(new MethodInvoker(RecordTrack));
            }
        }

        private void RecordTrack()
        {
        }

        private void ricMessage_Click(object sender, EventArgs e)
        {
            if (dropHost != null)
            {
                dropHost.Hide();
            }
        }

        private void ricContact_Click(object sender, EventArgs e)
        {
            ricContact.Focus();
        }

        private void ricContact_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
        }

        private void SendSmsForm_Shown(object sender, EventArgs e)
        {
            SetRicTextFocus();
        }
        
        /// <summary>
        /// Escape closes the form only when there are no suggestions. Otherwise it hides a visible
        /// drop-down and clears the list, and it does nothing while suggestions exist but the
        /// drop-down is hidden. Ctrl+Enter calls the send handler whether or not the send button is
        /// enabled.
        /// </summary>
        private void SendSmsForm_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                if (search == null || search.Items.Count == 0)
                {
                    Close();
                }
                else if(dropHost != null && dropHost.Visible)
                {
                    dropHost.Hide();
                    search.Clear();
                }
            }
            if (e.KeyCode == Keys.Enter && btnSend.Enabled && search == null)
            {
                SendSms();
            }

            if (e.Control && e.KeyCode == Keys.Enter)
            {
                btnSend_Click(null, null);
            }
        }

        private void ricContact_KeyUp(object sender, KeyEventArgs e)
        {
        }

        public string SearchValue
        {
            set
            {
                if (value != searchValue)
                {
                    searchValue = value;
                }
            }
            get
            {
                return searchValue;
            }
        }

        public string Content
        {
            set
            {
                if (value != ricMessage.Text)
                {
                    ricMessage.Text = value;
                }
            }
            get
            {
                return ricMessage.Text;
            }
        }

        /// <summary>
        /// Exposes the live list itself. It reads null after the dialog closes without an OK
        /// result.
        /// </summary>
        public List<NumberMap> NumberList
        {
            set
            {
                if (value != numberList)
                {
                    numberList = value;
                }
            }
            get
            {
                return numberList;
            }
        }

        /// <summary>
        /// Filled by SendSms with the display text of every recipient rejected by the digit
        /// patterns.
        /// </summary>
        public List<string> InvalidNumber
        {
            get { return invalidNumber; }
            set { invalidNumber = value; }
        }

        private void btnAddContact_Click(object sender, EventArgs e)
        {
            AddContact();
        }

        private void ricContact_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        /// <summary>
        /// Removes the typed fragment by selecting searchValue.Length characters ending at the
        /// caret, then adds the chosen contact. Any exception, such as a null fragment or a
        /// selection start below zero, is written to Trace, and the click otherwise has no effect.
        /// </summary>
        private void search_ItemClick(NumberMap obj)
        {
            try
            {
                ricContact.Select(ricContact.SelectionStart - searchValue.Length, searchValue.Length);
                ricContact.SelectedText = string.Empty;
                searchValue = string.Empty;

                AddContact(obj);
                ricContact.Focus();
                if (dropHost != null && dropHost.Visible)
                {
                    dropHost.Hide();
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.StackTrace + "\r\n" + ex.Message);
                Trace.Flush();
            }
        }

        /// <summary>
        /// Restarting the timer on each change makes the search run only 200 ms after the last
        /// keystroke.
        /// </summary>
        private void ricContact_TextChanged(object sender, EventArgs e)
        {
            if (timerSearch.Enabled)
            {
                timerSearch.Stop();
            }
            timerSearch.Start();
        }

        /// <summary>
        /// Runs on a thread-pool thread; DoSearch touches controls, so it is marshaled to the UI
        /// thread.
        /// </summary>
        private void Search(object userState)
        {
            SafeInvoke(new MethodInvoker(DoSearch));
        }

        /// <summary>
        /// The first GetNumber call can add finished separated numbers to numberList. The second
        /// call then runs against the updated list before its result is searched.
        /// </summary>
        private void DoSearch()
        {
            btnSend.Enabled = ricMessage.Text.Trim().Length > 0 && ricContact.Text.Trim().Length > 0;

            searchValue = GetNumber();
            if (!string.IsNullOrEmpty(searchValue))
            {
                this.SearchItem(GetNumber());
            }
            else if (this.dropHost != null && this.dropHost.Visible)
            {
                dropHost.Hide();
            }
        }

        /// <summary>
        /// Rebuilds numberList from the box text, which is split into segments ending in ";" or
        /// ";&lt;&gt;". Existing records that match exactly are reused, so their type is kept.
        /// Empty text simply empties the list.
        /// </summary>
        private void ReReadNumbleList()
        {
            if (string.IsNullOrEmpty(ricContact.Text))
            {
                numberList.Clear();
                return;
            }
            List<NumberMap> nmapList = new List<NumberMap>();

            Regex reg = new Regex("[^;]*;<>|[^;]*;");
            MatchCollection mc = reg.Matches(ricContact.Text);
            ArrayList al = new ArrayList();
            foreach (Match mt in mc)
            {
                al.Add(new StringBuilder(mt.ToString().Trim()));
            }
            foreach (StringBuilder item in al)
            {
                // A segment ending in a bare ";" after trimming is a typed number without a name.
                if (item[item.Length - 1].ToString() == ";")
                {
                    item.Remove(item.Length - 1, 1);
                    NumberMap nm = FindNumberMap(string.Empty, item.ToString());
                    if (nm == null)
                    {
                        nmapList.Add(new NumberMap(string.Empty, string.Empty, item.ToString()));
                    }
                    else
                    {
                        nmapList.Add(nm);
                    }
                }
                else
                {
                    // Otherwise the segment is read as "Name"<number>;<>. Example: "Ann"<555>;<>
                    // has "< at index 4, so cutting from there and dropping the leading quote
                    // gives Ann, and removing the first six and the last four characters gives
                    // 555.
                    StringBuilder sb1 = new StringBuilder(item.ToString());
                    int suoyii = sb1.ToString().LastIndexOf("\"<");
                    string Name1 = sb1.Remove(suoyii, sb1.Length - suoyii).Remove(0, 1).ToString();
                    StringBuilder sb2 = new StringBuilder(item.ToString());

                    string Number1 = sb2.Remove(0, suoyii + 2).Remove(sb2.Length - 4, 4).ToString();
                    NumberMap nm = FindNumberMap(Name1, Number1);
                    if (nm == null)
                    {
                        nmapList.Add(new NumberMap(Name1, string.Empty, Number1));
                    }
                    else
                    {
                        nmapList.Add(nm);
                    }
                    string temp = item.ToString();
                    if (temp != "\r") 
                    {
                        numberList.Add(new NumberMap(Name1, Number1, temp.TrimEnd('\r')));
                    }
                }
            }
            // Clear empties the old list object before the reference moves to the rebuilt list, so
            // any other holder of the old list sees it emptied.
            numberList.Clear();
            numberList = nmapList;
        }

        /// <summary>
        /// Returns the first record whose name and number both match exactly, or null when none
        /// does.
        /// </summary>
        private NumberMap FindNumberMap(string Name, string Number)
        {
            NumberMap nMap = null;
            foreach (NumberMap map in numberList)
            {
                if (map.Number == Number && map.Name == Name)
                {
                    nMap = map;
                    break;
                }
            }
            return nMap;
        }

        /// <summary>
        /// Hides the suggestions while the message is being edited. The count uses the trimmed
        /// text, with the singular format only for a length of 1. Example: "hi " counts 2 and uses
        /// the plural text.
        /// </summary>
        private void ricMessage_TextChanged(object sender, EventArgs e)
        {
            if (dropHost != null && dropHost.Visible)
            {
                dropHost.Hide();
            }

            int length = ricMessage.Text.Trim().Length;
            btnSend.Enabled = length > 0 && ricContact.Text.Trim().Length > 0;
            string single = ML.GetText("INF_SingleWord", "{0} Char");
            if (length > 0)
            {
                if (length == 1)
                {
                    lbWordCount.Text = string.Format(ML.GetText("INF_SingleWord", "{0} Char"), length, single);
                }
                else
                {
                    lbWordCount.Text = string.Format(ML.GetText("INF_Words", "{0} Chars"), length, single);
                }
            }
            else
            {
                lbWordCount.Text = string.Format(ML.GetText("INF_Words", "{0} Chars"), 0, single);
            }
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            SendSms();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Clearing the list on any result other than OK means callers reading NumberList after a
        /// cancel get null.
        /// </summary>
        private void SendSmsForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (DialogResult != DialogResult.OK)
            {
                numberList = null;
            }
            Close();
        }

        private void SendSmsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (dropHost.Visible)
            {
                dropHost.Hide();
            }
        }

        private void timerSearch_Tick(object sender, EventArgs e)
        {
            // Stopping the timer after queueing makes each tick a one-shot search until the next
            // text change.
            ThreadPool.QueueUserWorkItem(new WaitCallback(Search));
            timerSearch.Stop();
        }

        private void SendSmsForm_Load(object sender, EventArgs e)
        {
            ricMessage_TextChanged(null, null);
        }

        /// <summary>
        /// Triggered when SetTxtHeight resizes the contact box. The message box is placed below it
        /// using the saved gap plus 6 scaled px and stretched to 6 scaled px above the send button,
        /// and its label follows it.
        /// </summary>
        private void ricContact_SizeChanged(object sender, EventArgs e)
        {
            int altBottom = ricContact.Bottom + editSpace + Global.Scale(6);
            ricMessage.SetBounds(ricMessage.Left, altBottom, ricMessage.Width, this.btnSend.Top - Global.Scale(6) - altBottom);
            lblContent.Top = ricMessage.Top;
        }

        /// <summary>
        /// While a suggestion is selected, Up and Down move the selection in the list without
        /// leaving the contact box. Up stops at the first item.
        /// </summary>
        private void ricContact_KeyDown(object sender, KeyEventArgs e)
        {
            if (search.Visible && search.SelectedItem != null)
            {
                int index = search.SelectedItem.Index;

                if (e.KeyCode == Keys.Down)
                {
                    if (index < search.Items.Count)
                    {
                        search.SelectedIndex = index + 1;
                    }
                }
                else if (e.KeyCode == Keys.Up)
                {
                    if (index > 0)
                    {
                        search.SelectedIndex = index - 1;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the open drop-down under the contact box as the form moves.
        /// </summary>
        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            if (dropHost != null && search != null && search.Visible)
            {
                dropHost.Location = PointToScreen(new Point(ricContact.Left, ricContact.Bottom));
                dropHost.Refresh();
            }
        }

        /// <summary>
        /// Hiding the form also hides the drop-down and the suggestion list.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            if (!this.Visible)
            {
                dropHost.Visible = false;
                search.Visible = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the contact box sits above the message box. The 200 ms timer drives the
        /// debounced search, and the send and cancel buttons serve as the form's accept and cancel
        /// buttons.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            timerSearch = new System.Windows.Forms.Timer(components);
            btnSend = new GButton();
            btnCancel = new GButton();
            lblAddresser = new GLabel();
            lblContent = new GLabel();
            ricMessage = new GTextBox();
            ricContact = new GRichTextBox();
            lbWordCount = new GLabel();
            btnSelectContact = new GButton();
            SuspendLayout();
            // 
            // timerSearch
            // 
            timerSearch.Interval = 200;
            timerSearch.Tick += new EventHandler(timerSearch_Tick);
            // 
            // btnSend
            // 
            btnSend.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnSend.BackgroundSkin = "BlueButton";
            btnSend.Location = new Point(280, 264);
            btnSend.Name = "btnSend";
            btnSend.Size = new Size(90, 31);
            btnSend.TabIndex = 4;
            btnSend.Text = "Send";
            btnSend.Click += new EventHandler(btnSend_Click);
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(376, 264);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(90, 31);
            btnCancel.TabIndex = 5;
            btnCancel.Text = "Cancel";
            btnCancel.Click += new EventHandler(btnCancel_Click);
            // 
            // lblAddresser
            // 
            lblAddresser.AutoSize = true;
            lblAddresser.Location = new Point(12, 16);
            lblAddresser.Name = "lblAddresser";
            lblAddresser.Size = new Size(58, 14);
            lblAddresser.TabIndex = 1;
            lblAddresser.Text = "Contact :";
            lblAddresser.TextAlign = ContentAlignment.TopRight;
            // 
            // lblContent
            // 
            lblContent.AutoSize = true;
            lblContent.Location = new Point(10, 48);
            lblContent.Name = "lblContent";
            lblContent.Size = new Size(60, 14);
            lblContent.Text = "Content :";
            lblContent.TextAlign = ContentAlignment.TopRight;
            // 
            // ricMessage
            // 
            ricMessage.AcceptsReturn = true;
            ricMessage.AutoSize = false;
            ricMessage.Location = new Point(76, 45);
            ricMessage.Multiline = true;
            ricMessage.Name = "ricMessage";
            ricMessage.ScrollBars = RichTextBoxScrollBars.Both;
            ricMessage.Size = new Size(390, 213);
            ricMessage.TabIndex = 3;
            ricMessage.TabStop = true;
            ricMessage.Click += new EventHandler(ricMessage_Click);
            // 
            // ricContact
            // 
            ricContact.AcceptsReturn = false;
            ricContact.AutoHyperLinkSelection = true;
            ricContact.Location = new Point(76, 12);
            ricContact.Name = "ricContact";
            ricContact.ScrollBars = RichTextBoxScrollBars.Vertical;
            ricContact.Size = new Size(390, 24);
            ricContact.TabStop = true;
            ricContact.TextChanged += new EventHandler(ricContact_TextChanged);
            ricContact.KeyDown += new KeyEventHandler(ricContact_KeyDown);
            ricContact.SizeChanged += new EventHandler(ricContact_SizeChanged);
            // 
            // lbWordCount
            // 
            lbWordCount.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            lbWordCount.AutoSize = true;
            lbWordCount.ForeColor = Color.FromArgb(160, 160, 160);
            lbWordCount.Location = new Point(73, 272);
            lbWordCount.Name = "lbWordCount";
            lbWordCount.Size = new Size(46, 14);
            lbWordCount.TabIndex = 6;
            lbWordCount.Text = "0 word";
            // 
            // btnSelectContact
            // 
            btnSelectContact.BackgroundSkin = "";
            btnSelectContact.GlyphSkin = "BtnSelectContact";
            btnSelectContact.Location = new Point(473, 13);
            btnSelectContact.Name = "btnSelectContact";
            btnSelectContact.Size = new Size(21, 21);
            btnSelectContact.UseSysBackground = false;
            btnSelectContact.Click += new EventHandler(btnAddContact_Click);
            // 
            // SendSmsForm
            // 
            AcceptButton = btnSend;
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            CancelButton = btnCancel;
            ClientSize = new Size(515, 305);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            GControls.Add(btnSend);
            GControls.Add(btnCancel);
            GControls.Add(lblAddresser);
            GControls.Add(lblContent);
            GControls.Add(ricMessage);
            GControls.Add(ricContact);
            GControls.Add(lbWordCount);
            GControls.Add(btnSelectContact);
            Name = "SendSmsForm";
            SkinName = "SkinForm";
            Text = "Send Message";
            FormClosing += new FormClosingEventHandler(SendSmsForm_FormClosing);
            FormClosed += new FormClosedEventHandler(SendSmsForm_FormClosed);
            Load += new EventHandler(SendSmsForm_Load);
            Shown += new EventHandler(SendSmsForm_Shown);
            PreviewKeyDown += new PreviewKeyDownEventHandler(SendSmsForm_PreviewKeyDown);
            ResumeLayout(false);
        }
    }
}
