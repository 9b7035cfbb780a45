/*
 * Shows one SMS conversation as a list of sent and received message bubbles, with a reply box, a
 * context menu for copy, forward, delete and resend, and a header for adding or editing the single
 * recipient as a contact. There are two loading paths. In the normal path, InitSms loads the
 * thread's items, asynchronously if needed, and InitSmsLv fills the list newest-first in pages of
 * perLoad; older pages are added when the thumb is dragged to the top. In the search path, LoadSms
 * with a SearchListItem pages through ListSMSLoadSMS in blocks of MinThreadLoadCount around a
 * target message and tracks matching entries in replaceItems and firstSearchItem. Device callbacks
 * for notifications, loads, sends and contact saves pass through SafeInvoke or SafeBeginInvoke
 * before they touch controls. All paths share the current thread field: ClearContent sets it to
 * null, and most handlers test it first. Deletions, forwards, sends and contact changes are
 * reported to the host through events.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using ZALRELIN.Device;
using WUL.Core;
using WUL.Ctrls;
using WUL.Localization;

namespace IxtaDor.DeviceRes.Information.SMS
{
    /// <summary>
    /// Hosts one conversation view. The host page (Owner) drives it through InitSms, LoadSms,
    /// MarkThreadRead, ClearContent and the scroll helpers, and listens to its events.
    /// </summary>
    [ToolboxItem(true)]
    public class SendSMSPage : GUserControl
    {
        /// <summary>
        /// Device whose SmsManager and ContactManager serve every send, load, delete and contact
        /// lookup here; set by InitSms or by the search-path LoadSms.
        /// </summary>
        private IMobileDevice curDevice;
        /// <summary>
        /// Conversation currently shown; null after ClearContent, which most handlers test before
        /// acting.
        /// </summary>
        private ISmsThread thread;
        /// <summary>
        /// Last non-null item returned by SendSms; SafeOnSendSms compares list entries to it by
        /// reference to refresh the matching bubble when a send completes.
        /// </summary>
        private ISmsItem tempSms;
        /// <summary>
        /// Contact cached for a single-recipient thread; looked up in InitSms and replaced after
        /// the add or edit form is accepted.
        /// </summary>
        private IContact contacter;
        /// <summary>
        /// True when the thread has exactly one recipient without a contact name, which makes the
        /// header button add rather than edit.
        /// </summary>
        private bool isStrange;
        /// <summary>
        /// Search result entry for the thread when it is loaded through the search path; when
        /// non-null, ListSMSLoadSMS checks each newly loaded bubble against it.
        /// </summary>
        private SearchListItem searchListItem;
        /// <summary>
        /// Keys for the custom event accessors below, which store handlers in the control's shared
        /// Events list instead of per-event fields.
        /// </summary>
        private static readonly object EventReadSms = new object();
        private static readonly object EventDelSms = new object();
        private static readonly object EventForwardSms = new object();
        private static readonly object EventContacterChanged = new object();

        /// <summary>
        /// Number of messages LoadMoreSMS adds per call in normal (non-search) mode.
        /// </summary>
        private int perLoad = 50;
        /// <summary>
        /// Index in thread.Items of the next older message LoadMoreSMS will add, counting down. A
        /// value of -1 means nothing older is left, which also stops top-of-list paging in
        /// listSms_Scroll.
        /// </summary>
        private int currentIndex = -1;
        /// <summary>
        /// Block size for search-mode paging in ListSMSLoadSMS. It is reset to 10 by the search
        /// LoadSms, set to the full item count by InitSmsLv, and raised by one per recipient on
        /// each send.
        /// </summary>
        private int MinThreadLoadCount = 10;

        /// <summary>
        /// Vertical position ListSMSLoadSMS scrolls to after a SetPage load that started one item
        /// earlier than the target (isScrollJump).
        /// </summary>
        private readonly int SetPageTopScrollSpace = 15;
        /// <summary>
        /// Bubbles whose labels matched the search, in the order they were loaded; ListSMSLoadSMS
        /// steps through it with an index to pick the next or previous match.
        /// </summary>
        private List<SMSListItem> replaceItems = new List<SMSListItem>();

        private System.ComponentModel.IContainer components;
        private GPanel plBottom;
        private GTextBox ricSendContent;
        private GButton btnReply;
        private GLabel lbWordCount;
        private GCustomListBox listSms;
        private ContextMenuStrip mainMenu;
        private ToolStripMenuItem miCopy;
        private ToolStripMenuItem miForward;
        private ToolStripMenuItem miDelete;
        private ToolStripMenuItem miResend;
        private GPanel gPanel1;
        private GLabel lbNoSms;
        /// <summary>
        /// Its tick handler only switches it off again.
        /// </summary>
        private System.Windows.Forms.Timer timerRead;
        private GSplitter splSend;
        private GPanel PnlContact;
        private GButton btnAddContact;
        private GPanel pnlTop;
        private GLabel lbSend;
        private GLabel lbContacter;
        private GImage ImgContact;
        private GImage gImage1;

        /// <summary>
        /// On iOS the reply panel and the forward, delete and resend menu entries are hidden, which
        /// leaves copy as the only visible menu action.
        /// </summary>
        public SendSMSPage()
        {
            InitializeComponent();
            if (MainForm.CurrentIsIOS)
            {
                plBottom.Visible = false;
                miForward.Visible = false;
                miDelete.Visible = false;
                miResend.Visible = false;
            }  
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The saved reply-panel height is applied only at run time and only when one was
            // stored; splSend_SplitterMoved keeps that value up to date.
            if (!DesignMode && TGConfig.AppConfig.SMS.PanelHeight > 0)
            {
                this.plBottom.Height = TGConfig.AppConfig.SMS.PanelHeight;
            }
            this.listSms.FrameSelectionBorderColor = Global.FrameSelectionBorderColor;
            this.listSms.FrameSelectionFillColor = Global.FrameSelectionFillColor;
        }

        /// <summary>
        /// Resets the view for a new thread and starts loading it. The notification handler is
        /// removed before it is added, so repeated calls do not pile up duplicate subscriptions.
        /// currentIndex goes back to -1 until InitSmsLv sets it from the item count.
        /// </summary>
        public void InitSms(IMobileDevice device, ISmsThread thread)
        {
            curDevice = device;
            this.thread = thread;
            curDevice.SmsManager.SmsNotification -= new SmsNotificationEventHandler(SmsManager_SmsNotification);
            curDevice.SmsManager.SmsNotification += new SmsNotificationEventHandler(SmsManager_SmsNotification);
            currentIndex = -1;
            listSms.Items.Clear();
            this.ricSendContent.Text = string.Empty;
            contacter = null;
            // A contact is resolved only for one-recipient threads; group threads leave contacter
            // null, and btnAddContact_Click ignores them.
            if (thread.Names != null && thread.Names.Length == 1)
            {
                contacter = curDevice.ContactManager.Contacts.Find(thread.Names[0].ContactId);
            }
            LoadSms();
        }

        /// <summary>
        /// Applies a saved contact to a single-recipient thread. It stores the full name on the
        /// thread's name entry and shows it with the number and no space, e.g. "Ann" and 555 give
        /// "Ann(555)"; the button then reads Edit. Threads with several names are left unchanged.
        /// </summary>
        public void UpdateContactInfo(IContact contact)
        {
            if (thread.Names.Length == 1)
            {
                thread.Names[0].ContactName = contact.FullName;
                ContactName = contact.FullName + "(" + thread.Names[0].Number + ")";
                this.btnAddContact.Text = ML.GetText("INF_Edit", "Edit");
            }
        }

        /// <summary>
        /// Compares by reference with the shown thread and hands the update to SafeBeginInvoke;
        /// calls for any other thread are ignored.
        /// </summary>
        public void MarkThreadRead(ISmsThread thread)
        {
            if (this.thread == thread)
            {
                SafeBeginInvoke(new MethodInvoker(OnMarkThreadRead));
            }
        }

        /// <summary>
        /// Marks each received bubble as read; sent bubbles fail the type test and are skipped.
        /// </summary>
        private void OnMarkThreadRead()
        {
            foreach (object item in listSms.Items)
            {
                var smsItem = item as SMSReceiveListItem;
                if (smsItem != null)
                {
                    smsItem.UpdateReadStatus(true);
                }
            }
        }

        /// <summary>
        /// Device notification callback; forwarded through SafeInvoke so that SafeSmsNotification
        /// does the list work.
        /// </summary>
        private void SmsManager_SmsNotification(object sender, SmsNotificationEventArgs e)
        {
            this.SafeInvoke(new SmsNotificationEventHandler(SafeSmsNotification), sender, e);
        }

        private void SafeSmsNotification(object sender, SmsNotificationEventArgs e)
        {
            // Only inbox messages for the thread on screen are appended, and none once that thread
            // is marked deleted; the new bubble goes to the bottom of the list.
            if (thread != null && thread.ItemState != DataItemState.Deleted && thread.Id == e.Thread.Id
                && e.Direction == SmsDirection.Inbox)
            {
                AddRecItem(e.SmsItem, SMSPage.AssetSMSWrite(this.curDevice), false);
            }
        }

        /// <summary>
        /// Starts the normal-mode load. If the items are neither loading nor loaded, it starts an
        /// asynchronous load whose callback ends in InitSmsLv. If they are Busy or Loaded,
        /// InitSmsLv runs at once with whatever the list holds. Threads whose state is not Normal
        /// are not loaded.
        /// </summary>
        private void LoadSms()
        {
            if (this.thread != null && thread.ItemState == DataItemState.Normal)
            {
                if (this.thread.Items.SyncState != SyncState.Busy && this.thread.Items.SyncState !=  SyncState.Loaded)
                {
                    this.thread.Items.Load(OnLoadSms, null);
                }
                else
                { 
                    this.InitSmsLv(this.thread.Items);
                }
            }
        }

        /// <summary>
        /// Load callback; hands the result to SafeOnLoadSms through SafeBeginInvoke.
        /// </summary>
        private void OnLoadSms(object sender, SyncCompletedEventArgs e)
        {
            this.SafeBeginInvoke(new SyncCompletedHandler(SafeOnLoadSms), sender, e);
        }

        /// <summary>
        /// On success it enables the reply controls when there are messages, then goes through the
        /// thread pool (DoInitSmsLv), which queues InitSmsLv back through SafeBeginInvoke. A failed
        /// load leaves the list as it was.
        /// </summary>
        private void SafeOnLoadSms(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == SyncResult.OK && thread != null)
            {
                if (thread.Items.Count > 0)
                {
                    this.ricSendContent.Enabled = true;
                    this.btnReply.Enabled = true;
                }

                ThreadPool.QueueUserWorkItem(DoInitSmsLv, thread.Items);
            }
        }

        /// <summary>
        /// Thread-pool step: queues InitSmsLv with the loaded list; any other state object is
        /// ignored.
        /// </summary>
        private void DoInitSmsLv(object userState)
        {
            ISmsItemList smsList = userState as ISmsItemList;
            if (smsList != null)
            {
                SafeBeginInvoke(new MethodInvoker(delegate { InitSmsLv(smsList); }));
            }
        }

        /// <summary>
        /// Fills the list with the newest page of the thread. It points currentIndex at the last
        /// item and calls LoadMoreSMS, which adds up to perLoad messages ending there; e.g. 120
        /// items gives indexes 119 down to 70 and leaves currentIndex at 69 for the next page. It
        /// then scrolls to the pending search item or to the bottom, shows the header and
        /// recipients, and stops the timer. Exceptions are traced, not rethrown.
        /// </summary>
        private void InitSmsLv(ISmsItemList smsList)
        {
            try
            {
                if (this.thread != null)
                {
                    if (this.thread.ItemState == DataItemState.Normal)
                    {
                        if (this.thread.Items.Count > 0)
                        {
                            this.listSms.Visible = true;
                            this.lbNoSms.Visible = false;
                            this.ricSendContent.Enabled = true;
                            this.btnReply.Enabled = true;
                            // From here on, search-mode paging loads the whole thread in one
                            // block.
                            MinThreadLoadCount = this.thread.Items.Count;
                        }
                        listSms.BeginUpdate();
                        // Reply stays disabled during the fill; UpdateContact enables it again
                        // only if some recipient has a number.
                        btnReply.Enabled = false;
                        try
                        {
                            this.currentIndex = smsList.Count - 1;
                            LoadMoreSMS(); 
                        }
                        finally
                        {
                            listSms.EndUpdate();
                            // One-shot flag set by ScrollSMSItemsToTop: the scroll to the search
                            // item replaces the usual scroll to the newest message, and the flag
                            // is cleared.
                            if (forceScrollToItem)
                            {
                                if (firstSearchItem != null && this.listSms.Items.Contains(firstSearchItem))
                                {
                                    this.listSms.ScrollControlIntoView(firstSearchItem);
                                }
                                forceScrollToItem = false;
                            }
                            else
                            {
                                listSms.ScrollToBottom();
                            } 
                        }
                        this.lbSend.Visible = true;
                        UpdateContact();
                    }
                    else
                    {
                        // A thread that is not in Normal state leaves the view as it was, without
                        // the header, the contact panel or the timer stop below.
                        return;
                    }
                }
                // Called directly, with null arguments, to switch the read timer off.
                timerRead_Tick(null, null);
                this.listSms.BackgroundSkin = "pnlBorder";
                this.PnlContact.Visible = true;
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine("Thread InitSmsLv fail");
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Rebuilds the recipient line from thread.Names through ContactName, which is the label
        /// text. Each entry adds "Name (number);" or "number;", e.g. Ann/555 and a bare 666 give
        /// "Ann (555);666;". For one recipient the trailing semicolon is trimmed, and IsStrange and
        /// the button caption follow whether the name is known. Nothing changes beyond clearing the
        /// label if there are no names.
        /// </summary>
        private void UpdateContact()
        {
            lbContacter.Text = string.Empty;
            if (thread.Names != null && thread.Names.Length != 0)
            {
                foreach (SmsContactName contact in thread.Names)
                {
                    if (!string.IsNullOrEmpty(contact.Number))
                    {
                        // Reply is enabled as soon as any recipient has a number; a thread whose
                        // numbers are all empty keeps it disabled.
                        btnReply.Enabled = true;
                    }
                    if (!string.IsNullOrEmpty(contact.ContactName))
                    {
                        ContactName += string.Format("{0} ({1});", contact.ContactName.Replace("\n", " "), contact.Number);
                    }
                    else
                    {
                        // Line breaks in names and numbers are replaced with spaces before they
                        // are added to the single-line label.
                        ContactName = ContactName + contact.Number.Replace("\n", " ") + ";";
                    }
                }
                if (thread.Names.Length == 1)
                {
                    lbContacter.Text = lbContacter.Text.Trim(new char[] { ';' });
                    if (string.IsNullOrEmpty(thread.Names[0].ContactName))
                    {
                        IsStrange = true;
                        btnAddContact.Text = ML.GetText("INF_Add", "Add");
                    }
                    else
                    {
                        IsStrange = false;
                        btnAddContact.Text = ML.GetText("INF_Edit", "Edit");
                    }
                }
                else
                {
                    IsStrange = false;
                }
                // Resizes the header text area around the Add/Edit button.
                AdjustTopWidth();
            }
        }

        /// <summary>
        /// Only switches the timer off; it is also called with null arguments after each load.
        /// </summary>
        private void timerRead_Tick(object sender, EventArgs e)
        {
            timerRead.Enabled = false;
        }

        /// <summary>
        /// Sets the menu states from the selection each time the menu opens. Delete needs at least
        /// one selected message; copy and forward need exactly one. Resend needs exactly one whose
        /// state is Failed or FailedTooBig, and several selected messages disable it. A single
        /// locked message changes the delete caption to the unlock-and-delete text.
        /// </summary>
        private void mainMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            bool enabled = listSms.SelectedItems != null && listSms.SelectedItems.Count > 0;
            this.miResend.Enabled = enabled;
            if (listSms.SelectedItems != null && listSms.SelectedItems.Count == 1)
            {
                SMSListItem item = listSms.SelectedItem as SMSListItem;
                if (item != null)
                {
                    if (item.SmsLocked)
                    {
                        miDelete.Text = ML.GetText("INF_DelLockSms", "Unlock and Delete");
                    }
                    if (item.State == SmsSendState.Failed || item.State == SmsSendState.FailedTooBig)
                    {
                        this.miResend.Enabled = true;
                    }
                    else
                    {
                        this.miResend.Enabled = false;
                    }
                }
            }
            else if (listSms.SelectedItems != null && listSms.SelectedItems.Count > 1)
            {
                this.miResend.Enabled = false;
            }
            miDelete.Enabled = enabled;
            // When SelectedItems is null, enabled is false and && stops before Count is read.
            miCopy.Enabled = enabled && listSms.SelectedItems.Count == 1;
            miForward.Enabled = enabled && listSms.SelectedItems.Count == 1;
        }

        /// <summary>
        /// Copies the body of the only selected message to the clipboard; empty bodies and multiple
        /// selections copy nothing.
        /// </summary>
        private void miCopy_Click(object sender, EventArgs e)
        {
            SMSListItem item = null;
            if (listSms.SelectedItems != null && listSms.SelectedItems.Count == 1)
            {
                item = listSms.SelectedItem as SMSListItem;
            }
            if (item != null && !string.IsNullOrEmpty(item.SmsItem.Body))
            {
                Global.ClipboardSetText(item.SmsItem.Body);
            }
        }

        /// <summary>
        /// Deletion first needs SMSPage.SetMGAsDefaultSMS to return true; otherwise nothing is
        /// deleted. DelSms then calls RestoreDefaultSmsApp whatever the user answers.
        /// </summary>
        private void miDelete_Click(object sender, EventArgs e)
        {
            if (!SMSPage.SetMGAsDefaultSMS(this.curDevice, this))
            {
                return;
            }
            if (listSms.SelectedItems != null)
            {
                DelSms(listSms.SelectedItems); 
            }
        }

        /// <summary>
        /// Opens the send form prefilled with the selected body and no recipients. On OK it raises
        /// ForwardSms and lists any numbers the form reports as invalid. An empty body shows a
        /// message instead.
        /// </summary>
        private void miForward_Click(object sender, EventArgs e)
        {
            SMSListItem item = null;
            if (listSms.SelectedItems != null && listSms.SelectedItems.Count == 1)
            {
                item = listSms.SelectedItem as SMSListItem;
            }
            if (item != null)
            {
                if (!string.IsNullOrEmpty(item.SmsItem.Body))
                {
                    using (SendSmsForm sendSMSFrm = new SendSmsForm(curDevice))
                    {
                        sendSMSFrm.Init(curDevice, null, null, item.SmsItem.Body);
                        if (sendSMSFrm.ShowDialog(this) == DialogResult.OK)
                        {
                            OnForwardSms(null);
                            if (sendSMSFrm.InvalidNumber.Count > 0)
                            {
                                // The localized text gets the count as its format argument; each
                                // invalid number is then appended in quotes after a line break.
                                string strTips = string.Format(ML.GetText("INF_RecipientNotExists", "Message has sent out, but the following contacts may not receive it because of the invalid phone number:"), sendSMSFrm.InvalidNumber.Count) + "\n";
                                foreach (string tmp in sendSMSFrm.InvalidNumber)
                                {
                                    strTips += "\"" + tmp + "\" ";
                                }
                                MsgBox.ShowWarn(strTips);
                            }
                        }
                    }
                }
                else
                {
                    MsgBox.Show(ML.GetText("INF_SmsEmpty", "Sorry! Can't Send Empty Message"));
                }
            }
        }

        /// <summary>
        /// Resends the body of the single selected message to every number of the thread through
        /// SendSms, but only when its send state is Failed, FailedTooBig or Disposed; an empty body
        /// gives a warning.
        /// </summary>
        private void miResend_Click(object sender, EventArgs e)
        {
            if (listSms.SelectedItems != null && listSms.SelectedItems.Count == 1)
            {
                SMSListItem item = listSms.SelectedItem as SMSListItem;
                if (item != null)
                {
                    if (item.SmsItem.SendState == SmsSendState.FailedTooBig || item.SmsItem.SendState == SmsSendState.Failed || item.SmsItem.SendState == SmsSendState.Disposed)
                    {
                        if (!string.IsNullOrEmpty(item.SmsItem.Body))
                        {
                            SendSms(item.SmsItem.Body);
                        }
                        else
                        {
                            MsgBox.ShowWarn(ML.GetText("INF_SmsEmpty", "Sorry! Can't Send Empty Message"));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Confirms and deletes the given list entries. The prompt uses the plural text with the
        /// count when more than one message is selected, and switches to the unlock-and-delete text
        /// if any entry is locked. On OK from DeleteForm the entries are removed and their SMS
        /// items collected for the DeleteSms event; otherwise the whole thread is reloaded through
        /// InitSms. The event is raised in both cases, with an empty list after a cancel.
        /// </summary>
        private void DelSms(System.Collections.IList items)
        {
            try
            {
                string msg = string.Empty;
                if (listSms.SelectedItems.Count > 1)
                {
                    msg = string.Format(ML.GetText("INF_DeleteItems", "Are you sure you want to delete the selected {0} messages?"), listSms.SelectedItems.Count);
                }
                else
                {
                    msg = ML.GetText("INF_DeleteItem", "Are you sure you want to delete the selected message?");
                }
                foreach (object item in items)
                {
                    // Every entry is cast to SMSListItem; the first locked one decides the
                    // wording.
                    if (((SMSListItem) item).SmsItem.Locked)
                    {
                        msg = ML.GetText("INF_UnlockDeleteItem", "Are you sure you want to unlock and delete the selected message?");
                        break;
                    }
                }
                if (MsgBox.ShowQuestion(msg) == DialogResult.Yes)
                {
                    DeleteSMSItemsEventArgs args = new DeleteSMSItemsEventArgs();
                    using (DeleteForm deleteForm = new DeleteForm(curDevice, thread, items, ML.GetText("INF_DeletingSms", "Deleting Sms ..."), null, null))
                    {
                        if (deleteForm.ShowDialog(this) == DialogResult.OK)
                        {
                            // Walks from the end, removing each entry from the list and recording
                            // its SMS item; an entry that is not a bubble is skipped.
                            for (int i = items.Count - 1; i >= 0; i--)
                            {
                                var item1 = items[i] as SMSListItem;
                                if (item1 != null)
                                {
                                    listSms.Items.Remove(item1);
                                    args.SMSItems.Add(item1.SmsItem);
                                }
                            }
                        }
                        else
                        {
                            InitSms(curDevice, thread);
                        }
                    }
                    OnDeleteSms(args);
                    // Deleting the last message clears the whole view, including the thread
                    // reference.
                    if (listSms.Items.Count == 0)
                    {
                        ClearContent();
                    }
                }
                // Paired with the SetMGAsDefaultSMS call in miDelete_Click; runs even when the
                // user declined the prompt.
                SMSPage.RestoreDefaultSmsApp(this.curDevice, this);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Wraps a sent message in a bubble sized to the list's client width and wires its forward,
        /// delete and resend requests to this page. isInsert puts it at the top, which LoadMoreSMS
        /// uses while walking backwards so that older messages end up above newer ones.
        /// </summary>
        public void AddSendItem(ISmsItem smsRow, bool enabledEdit,bool isInsert=false)
        {
            SMSSendListItem item = new SMSSendListItem(smsRow, this.listSms.ClientSize.Width);
            item.ForwardSms += new EventHandler(item_ForwardSms);
            item.DeleteSms += new EventHandler(item_DeleteSms);
            item.ResendSms += new EventHandler(item_ResendSms);

            if (isInsert)
            {
                listSms.Items.Insert(0, item);
            }
            else
            {
                listSms.Items.Add(item);
            }
        }

        /// <summary>
        /// Appends a just-sent message at the bottom and scrolls to it.
        /// </summary>
        public void AddNewSendItem(ISmsItem smsRow, bool enabledEdit)
        {
            SMSSendListItem item = new SMSSendListItem(smsRow, this.listSms.ClientSize.Width);
            item.ForwardSms += new EventHandler(item_ForwardSms);
            item.DeleteSms += new EventHandler(item_DeleteSms);
            item.ResendSms += new EventHandler(item_ResendSms);

            listSms.Items.Add(item);
            listSms.ScrollToBottom();  
        }

        /// <summary>
        /// Same as AddSendItem for received messages; the third bubble argument is true only on iOS
        /// for threads with more than one number.
        /// </summary>
        public void AddRecItem(ISmsItem smsRow, bool enabledEdit,bool isInsert=false)
        {
            SMSReceiveListItem item = new SMSReceiveListItem(smsRow, this.listSms.ClientSize.Width,MainForm.CurrentIsIOS && thread.Numbers.Length > 1, thread, curDevice);
            item.DeleteSms += new EventHandler(item_DeleteSms);
            item.ForwardSms += new EventHandler(item_ForwardSms);
            item.ResendSms += new EventHandler(item_ResendSms);

            if (isInsert)
            {
                listSms.Items.Insert(0, item);
            }
            else
            {
                listSms.Items.Add(item);
            }
        }

        /// <summary>
        /// Resend request from a bubble; applies the same state and body checks as miResend_Click
        /// to the bubble that raised it.
        /// </summary>
        private void item_ResendSms(object sender, EventArgs e)
        {
            SMSListItem itemSender = sender as SMSListItem;
            if (itemSender != null)
            {
                if (itemSender.SmsItem.SendState == SmsSendState.FailedTooBig || itemSender.SmsItem.SendState == SmsSendState.Failed || itemSender.SmsItem.SendState == SmsSendState.Disposed)
                {
                    if (!string.IsNullOrEmpty(itemSender.SmsItem.Body))
                    {
                        SendSms(itemSender.SmsItem.Body);
                    }
                    else
                    {
                        MsgBox.ShowWarn(ML.GetText("INF_SmsEmpty", "Sorry! Can't Send Empty Message"));
                    }
                }
            }
        }

        /// <summary>
        /// Forward request from a bubble; mirrors miForward_Click for the bubble that raised it,
        /// but warns instead of informing on an empty body.
        /// </summary>
        private void item_ForwardSms(object sender, EventArgs e)
        {
            SMSListItem item = sender as SMSListItem;
            if (item != null)
            {
                if (!string.IsNullOrEmpty(item.SmsItem.Body))
                {
                    using (SendSmsForm sendSMSFrm = new SendSmsForm(curDevice))
                    {
                        sendSMSFrm.Init(curDevice, null, null, item.SmsItem.Body);
                        if (sendSMSFrm.ShowDialog(this) == DialogResult.OK)
                        {
                            OnForwardSms(null);
                            if (sendSMSFrm.InvalidNumber.Count > 0)
                            {
                                string strTips = string.Format(ML.GetText("INF_RecipientNotExists", "Message has sent out, but the following contacts may not receive it because of the invalid phone number:"), sendSMSFrm.InvalidNumber.Count) + "\n";
                                foreach (string tmp in sendSMSFrm.InvalidNumber)
                                {
                                    strTips += "\"" + tmp + "\" ";
                                }
                                MsgBox.ShowWarn(strTips);
                            }
                        }
                    }
                }
                else
                {
                    MsgBox.ShowWarn(ML.GetText("INF_SmsEmpty", "Sorry! Can't Send Empty Message"));
                }
            }
        }

        /// <summary>
        /// Deletes a single bubble with the same flow as DelSms. The differences: SetMGAsDefaultSMS
        /// gets no window, and RestoreDefaultSmsApp is called only after a confirmed delete, with
        /// Owner as the window argument, and not after a declined prompt or a cancelled delete.
        /// </summary>
        private void item_DeleteSms(object sender, EventArgs e)
        {
            if (!SMSPage.SetMGAsDefaultSMS(this.curDevice, null))
            {
                return;
            }
            SMSListItem item = sender as SMSListItem;
            if (item != null)
            {
                try
                {
                    var items = new List<SMSListItem>();
                    items.Add(item);
                    string msg = ML.GetText("INF_DeleteItem", "Are you sure you want to delete the selected message?");
                    if (item.SmsItem.Locked)
                    {
                        msg = ML.GetText("INF_UnlockDeleteItem", "Are you sure you want to unlock and delete the selected message?");
                    }
                    if (MsgBox.ShowQuestion(msg) == DialogResult.Yes)
                    {
                        DeleteSMSItemsEventArgs args = new DeleteSMSItemsEventArgs();
                        using (DeleteForm deleteForm = new DeleteForm(curDevice, thread, items, ML.GetText("INF_DeletingSms", "Deleting Sms ..."), null, null))
                        {
                            if (deleteForm.ShowDialog(this) == DialogResult.OK)
                            {
                                for (int i = items.Count - 1; i >= 0; i--)
                                {
                                    var item1 = items[i];
                                    if (item1 != null)
                                    {
                                        listSms.Items.Remove(item1);
                                        args.SMSItems.Add(item1.SmsItem);
                                    }
                                }
                                SMSPage.RestoreDefaultSmsApp(this.curDevice, this.Owner);
                            }
                            else
                            {
                                InitSms(curDevice, thread);
                            }
                        }
                        OnDeleteSms(args);
                        if (listSms.Items.Count == 0)
                        {
                            ClearContent();
                        }
                    }
                }
                catch (Exception exception)
                {
                    Trace.WriteLine(exception.Message);
                }
            }
        }

        /// <summary>
        /// Sends the text to each number of the thread separately and keeps the last non-null
        /// returned item in tempSms; only that item gets a bubble. E.g. a three-number thread makes
        /// three sends, shows one bubble and adds 3 to MinThreadLoadCount. If tempSms is still null
        /// after the sends, nothing is shown or raised. Completion arrives in OnSendSms.
        /// </summary>
        private void SendSms(string content)
        {
            IAsyncTask task;
            if (curDevice != null && thread != null && thread.Numbers.Length > 0)
            {
                ISmsItem tempItem = null;
                foreach (string number in thread.Numbers)
                {
                    tempItem = curDevice.SmsManager.SendSms(number, content, SmsType.Message, OnSendSms, out task);
                    if (tempItem != null)
                    {
                        this.tempSms = tempItem;
                    }
                }
                this.MinThreadLoadCount += thread.Numbers.Length;
                if (tempSms == null)
                { 
                    return;
                }
                AddNewSendItem(tempSms, SMSPage.AssetSMSWrite(this.curDevice));
                OnSendSMS();
            }
        }

        /// <summary>
        /// Send completion; runs SafeOnSendSms through SafeInvoke.
        /// </summary>
        private void OnSendSms(object sender, SyncCompletedEventArgs e)
        {
            this.SafeInvoke(new SyncCompletedHandler(SafeOnSendSms), sender, e);
        }

        /// <summary>
        /// On success it reloads the bubble whose SMS item is tempSms by reference, so only the
        /// most recent send is refreshed; a failed result changes nothing here.
        /// </summary>
        private void SafeOnSendSms(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == SyncResult.OK)
            {
                listSms.BeginUpdate();
                try
                {
                    foreach (SMSListItem item in listSms.Items)
                    {
                        if (item.SmsItem == this.tempSms)
                        {
                            SMSSendListItem sendItem = item as SMSSendListItem;
                            if (sendItem != null)
                            {
                                sendItem.LoadMessage(this.tempSms);
                            }
                        }
                    }
                }
                finally
                {
                    listSms.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Sends the reply text. It does nothing without a thread, while reply is disabled, or when
        /// the text is empty; whitespace-only text is still sent. Ctrl+Enter reaches here through
        /// SendSMSPage_KeyDown with null arguments.
        /// </summary>
        private void btnSend_Click(object sender,EventArgs e)
        {
            if (this.thread != null && this.btnReply.Enabled)
            {
                if (string.IsNullOrEmpty(ricSendContent.Text))
                    return;
                GACollectHelper.CollectDataByPlatfrom("SMS1", "SMSNewSend", "", curDevice);
                SendSms(ricSendContent.Text);
                this.ricSendContent.Text = string.Empty;
            }
        }

        /// <summary>
        /// Empties the view and drops the thread reference; the work is wrapped in SafeInvoke.
        /// </summary>
        public void ClearContent()
        {
            SafeInvoke(new MethodInvoker(
                delegate
                {
                    listSms.Items.Clear();
                    listSms.Visible = false;
                    this.lbSend.Visible = false;
                    this.lbContacter.Text = string.Empty;
                    this.ricSendContent.Text = string.Empty;
                    this.ricSendContent.Enabled = false;
                    this.btnReply.Enabled = false;
                    this.thread = null;
                    this.PnlContact.Visible = false;
                }));
        }

        /// <summary>
        /// Body of the bottom entry, which is the newest loaded message in normal mode; null when
        /// the list is empty or that entry is not a bubble.
        /// </summary>
        public string GetLastSms()
        {
            string val = null;
            if (listSms.Items.Count > 0) 
            {
                SMSListItem item = listSms.Items[listSms.Items.Count - 1] as SMSListItem;
                if (item != null)
                {
                    val = item.SmsItem.Body;
                }                
            }
            return val;
        }

        /// <summary>
        /// Shows the trimmed length of the reply text, e.g. "  hi " counts 2, using the plural
        /// format for every count. Nothing updates while no thread with a positive Id is shown.
        /// </summary>
        private void ricSendContent_TextChanged(object sender, EventArgs e)
        {
            if (thread == null || thread.Id <= 0)
            {
                return;
            }
            string singleWord = ML.GetText("INF_SingleWord", "{0} Char");
            string multiWord = ML.GetText("INF_Words", "{0} Chars");
            int num = this.ricSendContent.Text.Trim().Length;
            this.lbWordCount.Text = string.Format(multiWord,num);
        }

        /// <summary>
        /// Ctrl+Enter sends; this handler is wired both to the page and to the reply box.
        /// </summary>
        private void SendSMSPage_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.Enter)
            { 
                btnSend_Click(null, null);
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
        /// Group threads are ignored. For a known recipient it opens the contact form on the cached
        /// or looked-up contact; if the form is accepted, it saves the contact list asynchronously
        /// and caches the form's contact. An unknown recipient goes to AddContacter instead.
        /// OnSafeSaveContactCompleted updates the header when the save finishes.
        /// </summary>
        private void btnAddContact_Click(object sender, EventArgs e)
        {
            if (thread == null || thread.Names == null || thread.Names.Length > 1)
            {
                return;
            }
            if (!this.IsStrange && thread.Names.Length == 1)
            {
                IContact editContact = null;
                if (contacter != null)
                {
                    editContact = contacter;
                }
                else
                { 
                    editContact = curDevice.ContactManager.Contacts.Find(thread.Names[0].ContactId);
                }
                // If no contact is found by id, no form opens.
                if (editContact != null)
                {
                    using (IxtaDor.DeviceRes.Information.Contact.CreateNewContactForm newContactForm = new IxtaDor.DeviceRes.Information.Contact.CreateNewContactForm(curDevice, editContact))
                    {
                        newContactForm.Text = ML.GetText("ContactInfo.AddContactDialogText", "Add Contact");
                        if (newContactForm.ShowDialog(this) == DialogResult.OK)
                        {
                            this.curDevice.ContactManager.Contacts.Save(OnSaveContactCompleted, null);
                            this.contacter = newContactForm.CurrentContact;
                        } 
                    }
                }
            }
            else
            {
                AddContacter();
            }
        }

        private void btnAddContact_VisibleChanged(object sender, EventArgs e)
        {
            AdjustTopWidth();
        }

        /// <summary>
        /// With the button visible, the text panel ends six scaled pixels left of it; with the
        /// button hidden, the panel extends to the button's right edge. At the design positions
        /// (button at 308 with width 71, panel at 53) and a scale of 1, that gives 249 or 326.
        /// </summary>
        private void AdjustTopWidth()
        {
            this.pnlTop.Width = btnAddContact.Visible ? btnAddContact.Left - Global.Scale(6) - this.pnlTop.Left : btnAddContact.Left + btnAddContact.Width - this.pnlTop.Left;
        }

        /// <summary>
        /// Opens the contact form prefilled with the recipient text, with semicolons trimmed from
        /// both ends, e.g. "555;" becomes "555". On OK it saves and caches the new contact like the
        /// edit path.
        /// </summary>
        private void AddContacter()
        {
            using (IxtaDor.DeviceRes.Information.Contact.CreateNewContactForm newContactForm = new IxtaDor.DeviceRes.Information.Contact.CreateNewContactForm(curDevice, ContactName.Trim(new char[] { ';' })))
            {
                newContactForm.Text = ML.GetText("ContactInfo.AddContactDialogText", "Add Contact");
                if (newContactForm.ShowDialog(this) == DialogResult.OK)
                {
                    curDevice.ContactManager.Contacts.Save(OnSaveContactCompleted, null);
                    this.contacter = newContactForm.CurrentContact;
                }
            }
        }

        /// <summary>
        /// Save callback; passes the result to OnSafeSaveContactCompleted through SafeInvoke.
        /// </summary>
        private void OnSaveContactCompleted(object sender, SyncCompletedEventArgs e)
        {
            SafeInvoke(new SyncCompletedHandler(OnSafeSaveContactCompleted), sender, e);
        }

        /// <summary>
        /// Refreshes the header after a save. It shows the name and number when the contact is in
        /// Normal state, and the photo from its picture bytes or else the default small skin. It
        /// then raises ContacterChanged. The recipient now counts as known.
        /// </summary>
        private void OnSafeSaveContactCompleted(object sender, SyncCompletedEventArgs e)
        {
            if (contacter != null && contacter.ItemState == DataItemState.Normal)
            {
                UpdateContactInfo(contacter);
            }
            IsStrange = false;
            if (contacter.PictureData != null)
            {
                System.IO.Stream imgStream = new System.IO.MemoryStream(contacter.PictureData);
                ImgContact.Image = Image.FromStream(imgStream);
            }
            else
            {
                ImgContact.Image = null;
                ImgContact.SkinName = "ImgContactSmall";
            }
            OnContacterChanged(new ContacterChangedEventArgs(contacter));
        }

        /// <summary>
        /// The recipient line is the label's text itself; setting a different value also copies it
        /// to the tooltip, and an equal value is skipped.
        /// </summary>
        public string ContactName
        {
            get
            {
                return lbContacter.Text;
            }
            set
            {
                if (value != this.lbContacter.Text)
                {
                    lbContacter.Text = value;
                    lbContacter.ToolTip = lbContacter.Text;
                }
            }
        }

        public bool IsStrange
        {
            get
            {
                return isStrange;
            }
            set
            {
                isStrange = value;
            }  
        }

        public ISmsThread SmsThread
        { 
            get { return thread; }
            set 
            {
                thread = value;
            }  
        }
      
        /// <summary>
        /// Raised after each send that produced a bubble, with null event arguments.
        /// </summary>
        public event EventHandler SendSmsItemEvent;
        private void OnSendSMS()
        {
            if (this.SendSmsItemEvent != null)
            {
                this.SendSmsItemEvent(this, null);
            }
        }

        public event EventHandler ReadSms
        {
            add
            {
                base.Events.AddHandler(EventReadSms, value);
            }
            remove
            {
                base.Events.RemoveHandler(EventReadSms, value);
            }
        } 
        /// <summary>
        /// Passes the thread as the sender instead of this page.
        /// </summary>
        protected virtual void OnReadSms(ISmsThread thread)
        {
            var handler = base.Events[EventReadSms] as EventHandler;
            if (handler != null)
            {
                handler(thread, null);
            }
        }

        public event EventHandler<DeleteSMSItemsEventArgs> DeleteSms
        {
            add
            {
                base.Events.AddHandler(EventDelSms, value);
            }
            remove
            {
                base.Events.RemoveHandler(EventDelSms, value);
            }
        } 
        protected virtual void OnDeleteSms(DeleteSMSItemsEventArgs args)
        {
            var handler = base.Events[EventDelSms] as EventHandler<DeleteSMSItemsEventArgs>;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        public event EventHandler ForwardSms
        {
            add
            {
                base.Events.AddHandler(EventForwardSms, value);
            }
            remove
            {
                base.Events.RemoveHandler(EventForwardSms, value);
            }
        } 
        protected virtual void OnForwardSms(EventArgs args)
        {
            var handler = base.Events[EventForwardSms] as EventHandler;
            if (handler != null)
            {
                handler(this, args);
            }
        }
        public event EventHandler<ContacterChangedEventArgs> ContacterChanged
        {
            add
            {
                base.Events.AddHandler(EventContacterChanged, value);
            }
            remove
            {
                base.Events.RemoveHandler(EventContacterChanged, value);
            }
        }  

        protected virtual void OnContacterChanged(ContacterChangedEventArgs args)
        {
            var handler = base.Events[EventContacterChanged] as EventHandler<ContacterChangedEventArgs>;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>
        /// Setting an image clears the skin so the image is drawn; setting null leaves the current
        /// skin in place.
        /// </summary>
        public Image ContactImage
        {
            set
            {
                this.ImgContact.Image = value;
                if (value != null)
                {
                    this.ImgContact.SkinName = "";
                }
            }
        }

        public string ContactSkin
        {
            set
            {
                this.ImgContact.SkinName = value;
            }
        }

        /// <summary>
        /// Counts the entries in the list, that is, loaded bubbles and not the thread's total.
        /// </summary>
        public int SMSItemsCount
        {
            get
            {
                return this.listSms.Items.Count; 
            }
        }

        /// <summary>
        /// Stores the bottom panel height whenever the splitter moves; OnLoad applies it again.
        /// </summary>
        private void splSend_SplitterMoved(object sender, SplitterEventArgs e)
        {
            TGConfig.AppConfig.SMS.PanelHeight = this.plBottom.Height;
        }

        /// <summary>
        /// Handles two paging modes. Outside search, dropping the thumb at the top while older
        /// messages remain loads one more page with LoadMoreSMS, then scrolls by how much the
        /// scroll range grew so the previous view stays in place; e.g. a maximum of 1000 before and
        /// 2500 after scrolls to 1500. During search, reaching the bottom loads the next block
        /// down, and mouseScroll is set around the call so ListSMSLoadSMS does not jump to a match.
        /// Exceptions are traced.
        /// </summary>
        private void listSms_Scroll(object sender, ScrollEventArgs e)
        {
            try
            {
                if (e.NewValue == 0 && currentIndex >= 0 && e.Type == ScrollEventType.ThumbPosition && Owner.InSearching == false)
                {
                    int beforeLoad = listSms.MaxScrollPosition.Y; 
                    LoadMoreSMS();
                    int afterLoad = listSms.MaxScrollPosition.Y;
                    listSms.ScrollToVerticalPos(afterLoad - beforeLoad);
                }
                if (e.NewValue == listSms.MaxScrollPosition.Y && Owner != null && Owner.InSearching == true)
                {
                    mouseScroll = true;
                    ListSMSLoadSMS(new SearchPageLoadParam(PageLoadType.PageDown, false));
                    mouseScroll = false;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Adds the messages from currentIndex down to start = max(currentIndex - perLoad + 1, 0),
        /// each inserted at the top so the list stays oldest first; e.g. currentIndex 69 adds 69 to
        /// 20 and leaves 19. iOS notification messages and messages already in the list are
        /// skipped. currentIndex ends at start - 1, so it is -1 once the first message has been
        /// reached.
        /// </summary>
        private void LoadMoreSMS()
        {
            var writeable = SMSPage.AssetSMSWrite(this.curDevice);
            int end = currentIndex;
            int start = currentIndex - perLoad + 1 > 0 ? currentIndex - perLoad + 1 : 0;
            listSms.BeginUpdate();
            for (int i = end; i >= start; i--)
            {
                if (thread.Items.Count >= i)
                {
                    var smsItem = thread.Items[i];
                    if (curDevice.DeviceInfo.OSPlatform != MobilePlatformID.iOS || smsItem.SmsType != SmsType.Notification)
                    {
                        if (!SmsItemExit(smsItem))
                        {
                            if (smsItem.SendState == SmsSendState.Received)
                            {
                                AddRecItem(smsItem, writeable, true);
                            }
                            else
                            {
                                AddSendItem(smsItem, writeable, true);
                            }
                        }
                    }
                }
            }
            listSms.EndUpdate();

            this.currentIndex = start - 1;
        }

        /// <summary>
        /// Linear search by reference over all list entries. It is called once per candidate, so
        /// one page costs about list length times page size comparisons.
        /// </summary>
        private bool SmsItemExit(ISmsItem smsItem)
        {
            bool isExsit = false;
            foreach (object item in listSms.Items)
            {
                if ((item as SMSListItem).SmsItem == smsItem)
                {
                    isExsit = true;
                }
            }
            return isExsit;
        }

        /// <summary>
        /// Swaps the reply box background between two skin states on hover.
        /// </summary>
        private void ricSendContent_MouseEnter(object sender, EventArgs e)
        {
            this.gPanel1.BackgroundSkin = "imgSendBG(1)";
        }

        private void ricSendContent_MouseLeave(object sender, EventArgs e)
        {
            this.gPanel1.BackgroundSkin = "imgSendBG(0)";
        }

        /// <summary>
        /// Search-mode paging. FindIdxBy gives the anchor index in thread.Items. PageDown appends
        /// up to MinThreadLoadCount messages after it, PageUp prepends up to that many before it,
        /// and SetPage picks one of these around a given message. Nothing loads once the list holds
        /// as many entries as the thread. Newly loaded bubbles are then checked against the search,
        /// matches are added to replaceItems, and firstSearchItem moves to the next or previous
        /// match and is scrolled into view. Returns whether a match is targeted.
        /// </summary>
        public bool ListSMSLoadSMS(SearchPageLoadParam pageLoad, ISmsItem sms = null)
        {
            if (listSms.Items == null)
            {
                return false;
            } 
            var newLoadedItem = new List<SMSListItem>();
            int i = 0;
            // i++ /i--  只有需要搜索时候 才使用。
            //当page down 和page up 搜索 回到原始显示的第一个item时 用来做列表滚动位置调整。
            if (firstSearchItem != null)
            {
                // i is the position of the previously targeted match in replaceItems, or 0; it is
                // the cursor stepped forward or back below.
                i = replaceItems.IndexOf(firstSearchItem);
            }
            firstSearchItem = null;
            bool isScrollJump = false;
            listSms.BeginUpdate();
            try
            {
                // Once every message of the thread is in the list, no more are loaded, but the
                // search bookkeeping in finally still runs.
                if (thread.Items.Count > listSms.Items.Count)
                { 
                    int beginIdx = 0;
                    var ishaveglo=FindIdxBy(pageLoad, ref beginIdx);
                    var end = pageLoad.LoadType;
                    if (pageLoad.LoadType == PageLoadType.SetPage)
                    {
                    
                        // SetPage goes down from the target unless the target was found and lies
                        // within one block of the end; e.g. with 100 items and block 10, target 95
                        // goes up and target 20 goes down.
                        end = !ishaveglo || !(beginIdx + MinThreadLoadCount > thread.Items.Count) ? PageLoadType.PageDown : PageLoadType.PageUp;
                        // Going down, starting one item earlier, and one more when possible (which
                        // also requests the scroll jump), makes the target load as the second
                        // entry: target 20 gives beginIdx 18 and loads 19 to 28. Going up,
                        // beginIdx is the item after the target.
                        beginIdx = end == PageLoadType.PageDown ? beginIdx - 1 : beginIdx + 1;
                        if (end == PageLoadType.PageDown && beginIdx > 0)
                        {
                            beginIdx--;
                            isScrollJump = true;
                        }
                    }
                    if (end == PageLoadType.PageDown)
                    {
                        // Appends thread indexes from beginIdx+1 up to, but not including, the
                        // smaller of beginIdx+1+MinThreadLoadCount and the item count.
                        for (int j = beginIdx + 1, f = Math.Min(MinThreadLoadCount + beginIdx + 1, thread.Items.Count); j < f; j++)
                        {
                            LoadByIndex(end, newLoadedItem, j);
                        }
                    }
                    else if (end == PageLoadType.PageUp)
                    {
                        // Prepends from beginIdx-1 down to f = max(beginIdx - MinThreadLoadCount,
                        // 0). Within one block of the end, the range is widened to start at the
                        // last item; e.g. target 95 of 100 loads 99 down to 86.
                        int f = Math.Max(beginIdx - MinThreadLoadCount, 0);
                        if (beginIdx + MinThreadLoadCount > thread.Items.Count)
                        {
                            beginIdx = thread.Items.Count; 
                        }
                        System.Diagnostics.Trace.WriteLine("beginIdx = this.thread.Items.Count:" + DateTime.Now.ToString("HH:mm:ss ffff"));
                        for (int j = beginIdx - 1; j >= f; j--)
                        {
                            LoadByIndex(end, newLoadedItem, j);
                        }
                        System.Diagnostics.Trace.WriteLine("end = this.thread.Items.Count:" + DateTime.Now.ToString("HH:mm:ss ffff"));


                        // When f is below the block size, the remaining messages from f-1 down to
                        // 0 are loaded as well, so this call reaches the start of the thread.
                        if (f < MinThreadLoadCount)
                        {
                            for (int j = f - 1; j >= 0; j--)
                            {
                                LoadByIndex(end, newLoadedItem, j);
                            }
                        }
                    } 
                }  
            }
            finally
            {
                this.listSms.Visible = true;
                listSms.EndUpdate();
                if (isScrollJump)
                {
                    listSms.ScrollToVerticalPos(SetPageTopScrollSpace);
                }
                if (searchListItem != null)
                {
                    var isHaveSearchItem = false;
                    foreach (var smsListItem in newLoadedItem)
                    {
                        bool isSearchItem = smsListItem.TrySearchReplaceLabel(searchListItem, smsListItem.SmsItem);
                        isHaveSearchItem |= isSearchItem;
                        // isHaveSearchItem turns true exactly at the first match, so this records
                        // the first matching new bubble.
                        if (isHaveSearchItem && firstSearchItem == null)
                        {
                            firstSearchItem = smsListItem;
                        }
                        if (isSearchItem)
                        {
                            replaceItems.Add(smsListItem);
                        }
                    }
                    if (pageLoad.AutoLoad && newLoadedItem.Count > 0)
                    {
                        searchListItem.Owner.InitSelectHighLightDelayLoad(searchListItem);
                    }

                    // With automatic paging down, the cursor moves to the next match in
                    // replaceItems; if that match exists, it replaces the first new match as the
                    // target.
                    if (pageLoad.LoadType == PageLoadType.PageDown && pageLoad.AutoLoad)//向下翻页 是 i++
                    {
                        i++;
                        if (i < replaceItems.Count)
                        {
                            firstSearchItem = replaceItems[i];
                        }
                    }
                    else if (pageLoad.LoadType == PageLoadType.PageUp)//  想上翻页 是 i--
                    {
                        // Paging up steps the cursor back one match while it stays in range.
                        i--;
                        if (i >= 0 && replaceItems.Count > 0 && i < replaceItems.Count)//加载一页 数据后 计算 后会出界
                        {
                            firstSearchItem = replaceItems[i];
                        }
                    }

                    // This applies when the caller names the current message and the page added
                    // nothing. The next match (going down) or the same match (going up) is found
                    // by message in replaceItems and highlighted directly: its first run when
                    // going down, its last run when going up.
                    if (sms != null && newLoadedItem.Count == 0)//特殊情况：因为下载了足够多 的数据是搜索等结果。所以第一个按钮不会动
                    {
                        if (pageLoad.LoadType == PageLoadType.PageDown && pageLoad.AutoLoad)
                        {
                            for (int k = 0; k < replaceItems.Count; k++)
                            {
                                if (replaceItems[k].SmsItem == sms && k + 1 < replaceItems.Count)
                                {
                                    firstSearchItem = replaceItems[k + 1];
                                    i = k + 1;//特殊情况， 点击了 下一个按钮 i+1表明firstSearchitem 集合的位置
                                    searchListItem.Items[i].Lables[0].SelectHighLight(searchListItem.Items[i].Lables[0].Runs[0], true);
                                    break;
                                }
                            }
                        }
                        else if (pageLoad.LoadType == PageLoadType.PageUp && pageLoad.AutoLoad)
                        {
                            for (int k = 0; k < replaceItems.Count; k++)
                            {
                                if (replaceItems[k].SmsItem == sms)
                                {
                                    firstSearchItem = replaceItems[k];
                                    i = k;//特殊情况， 点击了 上一个按钮
                                    var count = searchListItem.Items[i].Lables[0].Runs.Count;
                                    searchListItem.Items[i].Lables[0].SelectHighLight(searchListItem.Items[i].Lables[0].Runs[count - 1], true);
                                    break;
                                }
                            }
                        }
                    }
                    // A load driven by the mouse never scrolls here. Otherwise the entry for the
                    // named message, if loaded, replaces the cursor's choice before scrolling.
                    if (firstSearchItem != null && !mouseScroll)
                    {
                        if (sms != null)
                        {
                            var temp = replaceItems.Find(p => p.SmsItem == sms);
                            if (temp != null)
                            {
                                firstSearchItem = temp;
                            }
                        }
                        listSms.ScrollControlIntoView(firstSearchItem);
                    }
                }
            }
            return firstSearchItem != null;
        }

        /// <summary>
        /// Finds the anchor index for ListSMSLoadSMS. SetPage needs CompareObj (null throws) and
        /// returns its position in thread.Items, or false when it is not an SMS item. Other types
        /// use the bottom list entry for PageDown and the top one otherwise, found with IndexOf,
        /// which gives -1 when absent. With an empty list the anchor is -1 for PageDown and the
        /// item count otherwise, so loading starts at one end of the thread.
        /// </summary>
        private bool FindIdxBy(SearchPageLoadParam pageLoad, ref int beginIdx)
        {
            if (pageLoad.LoadType == PageLoadType.SetPage && pageLoad.CompareObj == null)
            {
                throw new Exception("pageLoad.CompareObj == null") ;
            }
            if (pageLoad.LoadType == PageLoadType.SetPage)
            {
                ISmsItem loadByObject = pageLoad.CompareObj as ISmsItem;
                if (loadByObject == null)
                {
                    return false;
                }
                var list = new List<ISmsItem>(thread.Items.ToArray());
                beginIdx = list.IndexOf(loadByObject);
                return true;
            }
          
            var listItemIndex = pageLoad.LoadType == PageLoadType.PageDown ? this.listSms.Items.Count - 1 : 0;
            if (this.listSms.Items.Count > 0)
            {
                SMSListItem smsItm = this.listSms.Items[listItemIndex] as SMSListItem;
                var list = new List<ISmsItem>(thread.Items.ToArray());
                beginIdx = list.IndexOf(smsItm.SmsItem);
                return true;
            }
            beginIdx = pageLoad.LoadType == PageLoadType.PageDown ? -1 : thread.Items.Count;
            return true; 
        }

        /// <summary>
        /// Adds one bubble to both the list and newLoadedItem, at the bottom for PageDown and at
        /// the top otherwise, which keeps both in display order.
        /// </summary>
        private void LoadByIndex(PageLoadType loadType,List<SMSListItem> newLoadedItem,int i)
        { 
            var tmp = LoadByIndex(i, false);
            if (loadType == PageLoadType.PageDown)
            {
                listSms.Items.Add(tmp);
                newLoadedItem.Add(tmp);
            }
            else
            {
                listSms.Items.Insert(0, tmp);
                newLoadedItem.Insert(0, tmp);
            }
        }

        /// <summary>
        /// Builds a bubble for thread index i with a fixed width of 100, wires its actions to this
        /// page and enables its delete action. It splits received from sent by SendState like
        /// LoadMoreSMS, but does not filter iOS notification messages.
        /// </summary>
        private SMSListItem LoadByIndex(int i,bool preSearchLoad)
        {
            var smsItem = thread.Items[i];
            SMSListItem item = null;
            if (smsItem.SendState == SmsSendState.Received)
            {
                item = new SMSReceiveListItem(smsItem, 100, MainForm.CurrentIsIOS && thread.Numbers.Length > 1, this.thread, this.curDevice);
            }
            else
            {
                item = new SMSSendListItem(smsItem, 100);  
            }
            item.ForwardSms += new EventHandler(item_ForwardSms);
            item.DeleteSms += new EventHandler(item_DeleteSms);
            item.ResendSms += new EventHandler(item_ResendSms);
            item.DeleteEnabled = true;
            return item;
        }

        /// <summary>
        /// Prepares search data for a thread list entry. It gets the matching search item from the
        /// manager, makes its thread current, and passes each message body with its item to
        /// CheckAddItemData. If the entry or the search item is missing, it returns what was found
        /// without feeding anything. An exception stops the feeding, is traced, and the partial
        /// result is returned.
        /// </summary>
        public SearchListItem LoadSmsInno(SearchManager searchMgr, SMSThreadListItem listItem)
        {
            var threadItem = searchMgr.FindByUINavigate(listItem);
            if (listItem == null || threadItem == null)
            {
                return threadItem;
            }
            thread = listItem.Thread;
            try
            {
                for (int i = 0; i < listItem.Thread.Items.Count; i++)
                {
                    var item = listItem.Thread.Items[i];
                    string body = item.Body;
                    // Only iOS messages that have attachments get this character removed from the
                    // body before it is passed on.
                    if (!string.IsNullOrEmpty(body) && item.Attachments != null && item.Attachments.Count > 0 && MainForm.CurrentIsIOS)
                    {
                        body = item.Body.Replace("￼", "");
                    }
                    //item.Body   iTunes多媒体文件占位符 ￼￼￼￼￼￼  加载搜索前 一个空格一个空格替换掉
                    threadItem.CheckAddItemData(body, item);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
                return threadItem;
            }
            return threadItem;
        }

        /// <summary>
        /// Joins the recipients with ", ". Each appears as "name (number)", or as the name alone
        /// when name and number match ignoring case; e.g. Ann/555 and 666/666 give "Ann (555),
        /// 666". No names, or an empty result, give the localized N/A text.
        /// </summary>
        private string GetTitleString(ISmsThread thread)
        {
            if (thread.Names != null && thread.Names.Length > 0)
            {
                SmsContactName number = thread.Names[0];
                string name = number.ContactName; ;
                if (string.Compare(number.ContactName, number.Number, true) != 0)
                {
                    name = string.Format("{0} ({1})", number.ContactName, number.Number);
                }
                if (thread.Names.Length > 1)
                {
                    for (int i = 1; i < thread.Names.Length; i++)
                    {
                        number = thread.Names[i];
                        if (string.Compare(number.ContactName, number.Number, true) != 0)
                        {
                            name += ", " + string.Format("{0} ({1})", number.ContactName, number.Number);
                        }
                        else
                        {
                            name += ", " + number.ContactName;
                        }
                    }
                } 

                if (string.IsNullOrEmpty(name))
                {
                    return ML.GetText("INF_Unknown_Numbers", "N/A");
                }

                return name;
            }
            else
            {
               return ML.GetText("INF_Unknown_Numbers", "N/A");
            }
        }

        /// <summary>
        /// Formats a time as local text only when it has positive ticks and lies between a fixed
        /// lower bound and one year from now; anything else, such as a default DateTime, yields an
        /// empty string.
        /// </summary>
        private string DataTimeToString(DateTime time)
        {
            DateTime baseTime = new DateTime(2000, 10, 1);
            DateTime maxDate = DateTime.Now.AddYears(1);
            if (time.Ticks > 0)
            {
                if (DateTime.Compare(time, baseTime) >= 0 && DateTime.Compare(time, maxDate) <= 0)
                {
                    return time.ToLocalTime().ToString();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Entry point for the search path. It resets paging (block 10, no recorded matches),
        /// switches to the given thread and device, and clears the list with the scroll handler
        /// detached, so any scroll raised by clearing is not handled. It then lays out the panel,
        /// loads the first block through ListSMSLoadSMS, scrolls to the bottom for InitLoad and
        /// refreshes the recipient header. Exceptions are traced.
        /// </summary>
        public void LoadSms(SMSThreadListItem item, SearchListItem searchItem, SearchPageLoadParam searchParam, IMobileDevice device)
        {
            this.searchListItem = searchItem;
            var thread = item.Thread;
            MinThreadLoadCount = 10;
            replaceItems.Clear();
            curDevice = device;
            this.PnlContact.Visible = true;
            try
            {
                this.thread = thread;
                listSms.Scroll -= this.listSms_Scroll;
                listSms.Items.Clear();
                listSms.Scroll += this.listSms_Scroll;
                PerformDockLayout(true);
                this.listSms.Visible = true;
                ListSMSLoadSMS(searchParam);
                if (searchParam.LoadType == PageLoadType.InitLoad)
                {
                    listSms.ScrollToBottom(); 
                }
                UpdateContact();
                this.lbNoSms.Visible = false;
                timerRead_Tick(null, null);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
            }
        }

         /// <summary>
         /// Set by ScrollSMSItemsToTop so that the next InitSmsLv scrolls to firstSearchItem
         /// instead of the bottom; InitSmsLv clears it.
         /// </summary>
         private bool forceScrollToItem;
        /// <summary>
        /// Scrolls to the current search target if it is in the list, and has the next InitSmsLv do
        /// the same.
        /// </summary>
        public void ScrollSMSItemsToTop()
        {
            if (firstSearchItem != null && this.listSms.Items.Contains(firstSearchItem))
            {
                this.listSms.ScrollControlIntoView(firstSearchItem);
                forceScrollToItem = true;
            }
        }

        /// <summary>
        /// Bubble currently targeted by search navigation, or null; updated by ListSMSLoadSMS.
        /// </summary>
        public SMSListItem firstSearchItem;
        /// <summary>
        /// Host page. listSms_Scroll reads its InSearching flag to choose the paging mode, and
        /// item_DeleteSms passes it to RestoreDefaultSmsApp.
        /// </summary>
        public SMSPage Owner;
        /// <summary>
        /// True while a scroll-triggered search load runs; it stops ListSMSLoadSMS from scrolling
        /// to a match.
        /// </summary>
        private bool mouseScroll;

        /// <summary>
        /// Designer layout. The reply box sits in plBottom, docked at the bottom and 73 to 310
        /// pixels high, and its height is set through the splitter above it. The list fills the
        /// middle and the recipient header is docked at the top. The reply box's KeyDown is wired
        /// to the page's handler, so Ctrl+Enter sends from it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.plBottom = new GPanel();
            this.btnReply = new GButton();
            this.lbWordCount = new GLabel();
            this.gPanel1 = new GPanel();
            this.ricSendContent = new GTextBox();
            this.listSms = new GCustomListBox();
            this.mainMenu = new ContextMenuStrip(this.components);
            this.miCopy = new ToolStripMenuItem();
            this.miForward = new ToolStripMenuItem();
            this.miDelete = new ToolStripMenuItem();
            this.miResend = new ToolStripMenuItem();
            this.lbNoSms = new GLabel();
            this.timerRead = new System.Windows.Forms.Timer(this.components);
            this.splSend = new GSplitter();
            this.PnlContact = new GPanel();
            this.btnAddContact = new GButton();
            this.pnlTop = new GPanel();
            this.lbSend = new GLabel();
            this.lbContacter = new GLabel();
            this.ImgContact = new GImage();
            this.gImage1 = new GImage();
            this.plBottom.SuspendLayout();
            this.gPanel1.SuspendLayout();
            this.mainMenu.SuspendLayout();
            this.PnlContact.SuspendLayout();
            this.pnlTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ImgContact)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).BeginInit();
            this.SuspendLayout();
            // 
            // plBottom
            // 
            this.plBottom.BackColor = Color.FromArgb(242, 244, 247);
            this.plBottom.BackgroundSkin = "pnlSend";
            this.plBottom.BorderColor = Color.FromArgb(204, 220, 233);
            this.plBottom.Dock = DockStyle.Bottom;
            this.plBottom.GControls.Add(this.btnReply);
            this.plBottom.GControls.Add(this.lbWordCount);
            this.plBottom.GControls.Add(this.gPanel1);
            this.plBottom.Location = new Point(0, 367);
            this.plBottom.Margin = new Padding(0);
            this.plBottom.MaximumSize = new Size(0, 310);
            this.plBottom.MinimumSize = new Size(0, 73);
            this.plBottom.Name = "plBottom";
            this.plBottom.Size = new Size(385, 114);
            // 
            // btnReply
            // 
            this.btnReply.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnReply.BackgroundSkin = "BlueButton";
            this.btnReply.Enabled = false;
            this.btnReply.Font = new Font("Tahoma", 8F, FontStyle.Bold);
            this.btnReply.ForeColor = Color.FromArgb(160, 160, 160);
            this.btnReply.Location = new Point(293, 78);
            this.btnReply.Name = "btnReply";
            this.btnReply.Size = new Size(81, 32);
            this.btnReply.Text = "Send";
            this.btnReply.Click += new EventHandler(this.btnSend_Click);
            // 
            // lbWordCount
            // 
            this.lbWordCount.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.lbWordCount.AutoSize = true;
            this.lbWordCount.ForeColor = Color.FromArgb(160, 160, 160);
            this.lbWordCount.Location = new Point(221, 88);
            this.lbWordCount.Name = "lbWordCount";
            this.lbWordCount.Size = new Size(62, 13);
            this.lbWordCount.Text = "115 char(s)";
            // 
            // gPanel1
            // 
            this.gPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.gPanel1.BackgroundSkin = "imgSendBG";
            this.gPanel1.GControls.Add(this.ricSendContent);
            this.gPanel1.Location = new Point(12, 12);
            this.gPanel1.Name = "gPanel1";
            this.gPanel1.Size = new Size(362, 63);
            // 
            // ricSendContent
            // 
            this.ricSendContent.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.ricSendContent.AutoSize = false;
            this.ricSendContent.BackColor = Color.White;
            this.ricSendContent.BorderColor = Color.LightGray;
            this.ricSendContent.BorderStyle = BorderStyle.FixedSingle;
            this.ricSendContent.Dock = DockStyle.Fill;
            this.ricSendContent.Enabled = false;
            this.ricSendContent.Font = new Font("Tahoma", 9F);
            this.ricSendContent.Location = new Point(0, 0);
            this.ricSendContent.Margin = new Padding(0);
            this.ricSendContent.Multiline = true;
            this.ricSendContent.Name = "ricSendContent";
            this.ricSendContent.PlaceHolderText = "Type words here";
            this.ricSendContent.ScrollBars = RichTextBoxScrollBars.Vertical;
            this.ricSendContent.Size = new Size(362, 63);
            this.ricSendContent.SkinName = "";
            this.ricSendContent.TabStop = true;
            this.ricSendContent.TextChanged += new EventHandler(this.ricSendContent_TextChanged);
            this.ricSendContent.MouseEnter += new EventHandler(this.ricSendContent_MouseEnter);
            this.ricSendContent.MouseLeave += new EventHandler(this.ricSendContent_MouseLeave);
            this.ricSendContent.KeyDown += new KeyEventHandler(this.SendSMSPage_KeyDown);
            // 
            // listSms
            // 
            this.listSms.BackColor = Color.White;
            this.listSms.BorderColor = Color.Transparent;
            this.listSms.BorderStyle = BorderStyle.None;
            this.listSms.ContextMenuStrip = this.mainMenu;
            this.listSms.Dock = DockStyle.Fill;
            this.listSms.HighlightBackColor = Color.Transparent;
            this.listSms.HighlightForeColor = SystemColors.WindowText;
            this.listSms.HighlightNoFocusBackColor = Color.Transparent;
            this.listSms.HighlightNoFocusForeColor = SystemColors.WindowText;
            this.listSms.Location = new Point(0, 50);
            this.listSms.Name = "listSms";
            this.listSms.Padding = new Padding(0, 10, 0, 0);
            this.listSms.ScrollBarSize = new Size(8, 8);
            this.listSms.SelectionMode = SelectionMode.MultiExtended;
            this.listSms.Size = new Size(385, 314);
            this.listSms.TabStop = false;
            this.listSms.Visible = false;
            this.listSms.Scroll += new ScrollEventHandler(this.listSms_Scroll);
            // 
            // mainMenu
            // 
            this.mainMenu.Items.AddRange(new ToolStripItem[] {
                this.miCopy,
                this.miForward,
                this.miDelete,
                this.miResend});
            this.mainMenu.Name = "mainMenu";
            this.mainMenu.Size = new Size(125, 92);
            this.mainMenu.Opening += new CancelEventHandler(this.mainMenu_Opening);
            // 
            // miCopy
            // 
            this.miCopy.Name = "miCopy";
            this.miCopy.Size = new Size(124, 22);
            this.miCopy.Text = "Copy";
            this.miCopy.Click += new EventHandler(this.miCopy_Click);
            // 
            // miForward
            // 
            this.miForward.Name = "miForward";
            this.miForward.Size = new Size(124, 22);
            this.miForward.Text = "Forward";
            this.miForward.Click += new EventHandler(this.miForward_Click);
            // 
            // miDelete
            // 
            this.miDelete.Name = "miDelete";
            this.miDelete.Size = new Size(124, 22);
            this.miDelete.Text = "Delete";
            this.miDelete.Click += new EventHandler(this.miDelete_Click);
            // 
            // miResend
            // 
            this.miResend.Name = "miResend";
            this.miResend.Size = new Size(124, 22);
            this.miResend.Text = "Resend";
            this.miResend.Click += new EventHandler(this.miResend_Click);
            // 
            // lbNoSms
            // 
            this.lbNoSms.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lbNoSms.AutoHeight = true;
            this.lbNoSms.AutoSize = true;
            this.lbNoSms.Font = new Font("Tahoma", 12F);
            this.lbNoSms.ForeColor = Color.DarkGray;
            this.lbNoSms.Location = new Point(9, 204);
            this.lbNoSms.Name = "lbNoSms";
            this.lbNoSms.Size = new Size(251, 19);
            this.lbNoSms.Text = "Select a dialog to view details";
            this.lbNoSms.TextAlign = ContentAlignment.TopCenter;
            this.lbNoSms.Visible = false;
            // 
            // timerRead
            // 
            this.timerRead.Interval = 2000;
            this.timerRead.Tick += new EventHandler(this.timerRead_Tick);
            // 
            // splSend
            // 
            this.splSend.Cursor = Cursors.HSplit;
            this.splSend.Dock = DockStyle.Bottom;
            this.splSend.Location = new Point(0, 364);
            this.splSend.Name = "splSend";
            this.splSend.Size = new Size(385, 3);
            this.splSend.SplitterMoved += new SplitterEventHandler(this.splSend_SplitterMoved);
            // 
            // PnlContact
            // 
            this.PnlContact.BorderColor = Color.FromArgb(233, 235, 229);
            this.PnlContact.Dock = DockStyle.Top;
            this.PnlContact.GControls.Add(this.btnAddContact);
            this.PnlContact.GControls.Add(this.pnlTop);
            this.PnlContact.GControls.Add(this.ImgContact);
            this.PnlContact.GControls.Add(this.gImage1);
            this.PnlContact.Location = new Point(0, 0);
            this.PnlContact.Name = "PnlContact";
            this.PnlContact.Size = new Size(385, 50);
            this.PnlContact.TabIndex = 1;
            this.PnlContact.Visible = false;
            // 
            // btnAddContact
            // 
            this.btnAddContact.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnAddContact.Location = new Point(308, 12);
            this.btnAddContact.Name = "btnAddContact";
            this.btnAddContact.Size = new Size(71, 25);
            this.btnAddContact.TabIndex = 3;
            this.btnAddContact.Text = "Add";
            this.btnAddContact.UseSysBackground = false;
            this.btnAddContact.Visible = false;
            this.btnAddContact.Click += new EventHandler(this.btnAddContact_Click);
            this.btnAddContact.VisibleChanged += new EventHandler(this.btnAddContact_VisibleChanged);
            // 
            // pnlTop
            // 
            this.pnlTop.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pnlTop.BackColor = Color.White;
            this.pnlTop.BackgroundSkin = "pnlHeader_NG";
            this.pnlTop.GControls.Add(this.lbSend);
            this.pnlTop.GControls.Add(this.lbContacter);
            this.pnlTop.Location = new Point(53, 14);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Padding = new Padding(0, 0, 8, 0);
            this.pnlTop.Size = new Size(249, 24);
            this.pnlTop.TabIndex = 4;
            // 
            // lbSend
            // 
            this.lbSend.AutoEllipsis = true;
            this.lbSend.AutoSize = true;
            this.lbSend.Dock = DockStyle.Left;
            this.lbSend.DockWithMargin = true;
            this.lbSend.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lbSend.ForeColor = Color.Black;
            this.lbSend.Location = new Point(0, 3);
            this.lbSend.Margin = new Padding(0, 3, 3, 3);
            this.lbSend.MaximumSize = new Size(200, 0);
            this.lbSend.Name = "lbSend";
            this.lbSend.Size = new Size(26, 18);
            this.lbSend.TabIndex = 1;
            this.lbSend.Text = "To:";
            this.lbSend.Visible = false;
            this.lbSend.WordWrap = false;
            // 
            // lbContacter
            // 
            this.lbContacter.AutoEllipsis = true;
            this.lbContacter.Dock = DockStyle.Fill;
            this.lbContacter.DockWithMargin = true;
            this.lbContacter.Font = new Font("Tahoma", 9F);
            this.lbContacter.ForeColor = Color.Black;
            this.lbContacter.Location = new Point(29, 3);
            this.lbContacter.Margin = new Padding(0, 3, 3, 3);
            this.lbContacter.Name = "lbContacter";
            this.lbContacter.Size = new Size(209, 18);
            this.lbContacter.WordWrap = false;
            // 
            // ImgContact
            // 
            this.ImgContact.Location = new Point(8, 7);
            this.ImgContact.Name = "ImgContact";
            this.ImgContact.Size = new Size(36, 36);
            this.ImgContact.SizeMode = PictureBoxSizeMode.StretchImage;
            this.ImgContact.SkinName = "ImgContactSmall";
            this.ImgContact.TabIndex = 5;
            // 
            // gImage1
            // 
            this.gImage1.BackColor = Color.FromArgb(233, 235, 229);
            this.gImage1.Dock = DockStyle.Bottom;
            this.gImage1.Location = new Point(0, 49);
            this.gImage1.Name = "gImage1";
            this.gImage1.Size = new Size(385, 1);
            // 
            // SendSMSPage
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.White;
            this.GControls.Add(this.plBottom);
            this.GControls.Add(this.listSms);
            this.GControls.Add(this.lbNoSms);
            this.GControls.Add(this.splSend);
            this.GControls.Add(this.PnlContact);
            this.Name = "SendSMSPage";
            this.Size = new Size(385, 481);
            this.KeyDown += new KeyEventHandler(this.SendSMSPage_KeyDown);
            this.plBottom.ResumeLayout(false);
            this.plBottom.PerformLayout();
            this.gPanel1.ResumeLayout(false);
            this.mainMenu.ResumeLayout(false);
            this.PnlContact.ResumeLayout(false);
            this.PnlContact.PerformLayout();
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ImgContact)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
