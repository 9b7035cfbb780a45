/*
 * Shows one SMS conversation as a row in a custom list, with the recipients, the unread and total
 * counts, the latest text, the date and a contact thumbnail. Init fills the row from an ISmsThread
 * and takes the drafts path when the thread id is 0 or the thread has no names. ReLoadThread
 * reloads a synced thread and runs Init again on the UI thread. AddContacter and ViewContacter
 * open a contact form, keep the chosen contact and start an asynchronous save of the device
 * contact list. The save callbacks write the contact back into a single-name thread, update the
 * row through SafeInvoke and raise the static ContactChanged event.
 */
using System;
using System.Collections.Generic;
using WUL.Ctrls;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using ZALRELIN.Device;
using IxtaDor.DeviceRes.Information.Contact;
using WUL.Localization;

namespace IxtaDor.DeviceRes.Information.SMS
{
    public class SMSThreadListItem : GPhotoItem, ISearchUINavigate
    {
        private IMobileDevice curDevice;
        private int msgCount;
        private ISmsThread thread;
        private string newContactName = null;
        /// <summary>
        /// Contact chosen in the last Add/View dialog; the save callbacks and later ViewContacter
        /// calls read it.
        /// </summary>
        private IContact contacter = null;
        /// <summary>
        /// Backing field for IsStrange; set it through the property so the thumbnail skin is reset
        /// as well.
        /// </summary>
        private bool isStrange=false;

        /// <summary>
        /// Static, so one subscription receives contact changes from every row.
        /// </summary>
        public static event EventHandler<ContacterChangedEventArgs> ContactChanged;

        public SMSThreadListItem()
        {
            InitializeComponent();
        }
        public SMSThreadListItem(IMobileDevice device, ISmsThread thread)
            : this(device, thread, true)
        { }

        /// <summary>
        /// Stores device and thread and then lets Init fill every visible field from them.
        /// </summary>
        public SMSThreadListItem(IMobileDevice device, ISmsThread thread, bool canEdit)
            :this()
        {
            this.curDevice = device;
            this.thread = thread;

            Init(curDevice, thread);
        }

        /// <summary>
        /// Expects a non-null thread, and for non-draft threads a non-null Items collection. It can
        /// be called again to refresh the row, as ReLoadThread does.
        /// </summary>
        public void Init(IMobileDevice device, ISmsThread thread)
        {
            this.curDevice = device;
            this.thread = thread;

            // A thread id of 0 is shown as the drafts row.
            if (thread.Id == 0)
            {
                InitDraftThread();
            }
            else
            {
                // Names are appended with += below, so the label is cleared first; without this a
                // reload would repeat every name.
                ContactName = string.Empty;
                if (thread.UnReadCount > 0)
                {
                    DoRead(false);
                    // The subItemPeople Tag holds the unread count, and 0 when everything is read.
                    this.subItemPeople.Tag = thread.UnReadCount;
                }
                else
                {
                    DoRead(true);
                    this.subItemPeople.Tag = 0;
                }

                if (thread.Names != null && thread.Names.Length > 0)
                {
                    bool isNullC = false;
                    // Each participant adds its name, or its number if there is no name, with
                    // newlines turned into spaces and a ';' after it. For example "Ann" and a
                    // nameless "555" give "Ann;555;".
                    foreach (SmsContactName smsC in thread.Names)
                    {
                        if (!string.IsNullOrEmpty(smsC.ContactName))
                        {
                            this.ContactName += smsC.ContactName.Replace("\n", " ") + ";";
                        }
                        else
                        {
                            this.ContactName += smsC.Number.Replace("\n", " ") + ";";
                            // Set when any participant has no name and so shows only a number.
                            isNullC = true;
                        }
                    }

                    // A lone participant loses its trailing separator, so "Ann;" becomes "Ann".
                    if (thread.Names.Length == 1)
                    {
                        this.ContactName = this.ContactName.Trim(';');
                    }

                    // A contact picture is looked up only for a single named participant, by the
                    // stored ContactId.
                    if (!isNullC && thread.Names.Length == 1)
                    {
                        IsStrange = false;
                        IContact contact = curDevice.ContactManager.Contacts.Find(thread.Names[0].ContactId);
                        if (contact != null && contact.PictureData != null)
                        {
                            try
                            {
                                // The stream is left open because Image.FromStream needs it for
                                // the lifetime of the image; decode errors are only traced.
                                Stream memStream = new MemoryStream(contact.PictureData);
                                imgThumb.Image = Image.FromStream(memStream);
                            }
                            catch (Exception e)
                            {
                                Trace.WriteLine(e.Message);
                            }
                        }
                    }
                    else if (thread.Names.Length > 1)
                    {
                        IsStrange = false;
                    }
                    else
                    {
                        // Reached for a single participant known only by number, which marks the
                        // row as an unknown contact.
                        IsStrange = true;
                    }
                }
                else
                {
                    // After the drafts setup, the item loop below still runs and replaces the
                    // count, content and date it wrote.
                    InitDraftThread();
                }

                // On BlackBerry only incoming items are counted, and on other platforms every item
                // is. temp keeps the last body that is not blank, so the bodies "hi", "  " and
                // "ok" leave "ok".
                int c = 0;
                string temp = "";
                foreach (ISmsItem item in thread.Items)
                {
                    if (device.DeviceInfo.OSPlatform == MobilePlatformID.BlackBerry)
                    {
                        if (item.SmsType == SmsType.In)
                        {
                            c++;
                        }
                    }
                    else
                    {
                        c++;
                    }

                    if (!string.IsNullOrEmpty(item.Body) && !string.IsNullOrEmpty(item.Body.Trim()))
                    {
                        temp = item.Body;
                    }
                }

                // The Count setter refreshes lbCount only when the value changes.
                this.Count = Convert.ToInt32(c);

                // The thread snippet wins, and the last non-blank body is the fallback.
                if (!string.IsNullOrEmpty(thread.Snippet))
                {
                    lbContent.Text = thread.Snippet;
                }
                else
                {
                    lbContent.Text = temp;
                }

                this.labDate.Text = CheckDate(thread.Time);
                // The Tag keeps the raw DateTime next to its formatted text.
                this.labDate.Tag = thread.Time;

            }
        }

        /// <summary>
        /// Reloads only threads in the Sync state. The load callback runs Init on the UI thread,
        /// and WaitDone then blocks the caller until the load ends; a null task means there is
        /// nothing to wait for.
        /// </summary>
        public void ReLoadThread()
        {
            if (thread != null && thread.ItemState == DataItemState.Sync)
            {
                IAsyncTask task = this.thread.Load(
                        (sender, e) =>
                        {
                            this.SafeInvoke((MethodInvoker)delegate
                                {
                                    this.Init(this.curDevice, this.thread);
                                });
                        },
                        null);
                if (task != null)
                {
                    task.WaitDone();
                }

            }
        }

        /// <summary>
        /// After a successful save the row is reloaded and Read is raised, in that order, so
        /// listeners see the refreshed counts.
        /// </summary>
        private void OnSMSItemSave(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == SyncResult.Success)
            {
                this.ReLoadThread();
                this.OnRead(EventArgs.Empty);
            }
      
        }

        /// <summary>
        /// Makes the tooltip exactly as wide as the content label and lines it up with the label's
        /// left screen edge, keeping the height and vertical position it was given.
        /// </summary>
        private void lbContent_GetToolTip(object sender, GControlToolTipEventArgs e)
        {
            e.Size = new Size(this.lbContent.Width, e.Size.Height);
            e.Position = new Point(this.lbContent.PointToScreen(Point.Empty).X, e.Position.Y);
        }

        /// <summary>
        /// A null contact is ignored. For a single-name thread the contact's id and name are
        /// written back into the thread. An empty FullName leaves ContactName unchanged and marks
        /// the row as unknown.
        /// </summary>
        public void LoadContact(IContact contact)
        {
            if (contact != null)
            {
                if (thread.Names.Length == 1)
                {
                    thread.Names[0].ContactId = contact.Id;
                    thread.Names[0].ContactName = contact.FullName;
                }
                if (!string.IsNullOrEmpty(contact.FullName))
                {
                    this.ContactName = contact.FullName;
                    this.IsStrange = false;
                }
                else
                {
                    this.IsStrange = true;
                }

                if (contact.PictureData != null)
                {
                    try
                    {
                        System.IO.Stream memStream = new System.IO.MemoryStream(contact.PictureData);
                        this.imgThumb.Image = Image.FromStream(memStream);
                    }
                    catch (Exception e)
                    {
                        System.Diagnostics.Trace.WriteLine(e.Message);
                    }
                }
                else
                {
                    // Clearing the image lets the default contact skin show.
                    this.imgThumb.Image = null;
                    this.imgThumb.SkinName = "ImgContactSmall";
                }
            }
        }

        /// <summary>
        /// Sets the content, date, receiver and count labels to regular style on the UI thread,
        /// building each new Font from the current one.
        /// </summary>
        public void DoRead(bool read)
        {
            this.SafeInvoke((MethodInvoker)delegate
            {
                {
                    lbContent.Font = new Font(lbContent.Font, FontStyle.Regular);
                    labDate.Font = new Font(labDate.Font, FontStyle.Regular);
                    lbRecevier.Font = new Font(lbRecevier.Font, FontStyle.Regular);
                    lbCount.Font = new Font(lbCount.Font, FontStyle.Regular);
                }
            });
        }

        /// <summary>
        /// The drafts row gets a localized label and skin, uses MessageCount as its count and has
        /// an unread Tag of 0.
        /// </summary>
        private void InitDraftThread()
        {
            ContactName = ML.GetText("INF_Drafts", "Drafts");
            this.imgThumb.SkinName = "imgDrafts";
            imgThumb.ToolTip = ML.GetText("INF_Drafts", "Drafts");
            this.Count = Convert.ToInt32(thread.MessageCount);

            this.lbContent.Text = thread.Snippet;
            this.labDate.Text = CheckDate(thread.Time);
            this.labDate.Tag = thread.Time;
            this.subItemPeople.Tag = 0;
        }

        /// <summary>
        /// A time from today shows as a short clock time, one from earlier this year as month and
        /// day (the "m" pattern), and any other as a short date, all in the current culture.
        /// </summary>
        private string CheckDate(DateTime time)
        {
            if (time.Date == DateTime.Now.Date)
            {
                return time.ToShortTimeString();
            }
            else if (time.Year == DateTime.Now.Year)
            {
                return time.ToString("m");
            }

            return time.ToShortDateString();
        }

        /// <summary>
        /// The click changes IsSelected only while the row is selected.
        /// </summary>
        private void chkName_Click(object sender, EventArgs e)
        {
            if (Selected)
            {
                this.IsSelected = chkName.Checked;
            }
        }

        /// <summary>
        /// Forwards every checkbox change to CheckChanged listeners with null arguments.
        /// </summary>
        private void chkName_CheckedChanged(object sender, EventArgs e)
        {
            OnCheckChanged(null);
        }


        /// <summary>
        /// The save callback first stores the new contact in a single-name thread and then moves
        /// the UI work to the control's thread.
        /// </summary>
        private void OnSaveContactCompleted(object sender, SyncCompletedEventArgs e)
        {
            if (contacter != null && thread.Names.Length == 1)
            {
                thread.Names[0].ContactId = contacter.Id;
                thread.Names[0].ContactName = contacter.FullName;
            }
            this.SafeInvoke(new SyncCompletedHandler(OnSafeSaveContactCompleted), new object[] { sender, e });
        }

        /// <summary>
        /// The name and picture are updated only when the saved contact is in the Sync state. The
        /// row is still marked known, and listeners are told about the contact in every case where
        /// one exists.
        /// </summary>
        private void OnSafeSaveContactCompleted(object sender, SyncCompletedEventArgs e)
        {
            if (contacter != null && contacter.ItemState == DataItemState.Sync)
            {
                if (!string.IsNullOrEmpty(this.newContactName))
                {
                    this.ContactName = this.newContactName;
                }

                if (contacter.PictureData != null)
                {
                    try
                    {
                        System.IO.Stream memStream = new System.IO.MemoryStream(contacter.PictureData);
                        this.imgThumb.Image = Image.FromStream(memStream);
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine(ex.Message);
                    }
                }
            }
            IsStrange = false;
            if (ContactChanged != null && contacter != null)
            {
                ContactChanged(this, new ContacterChangedEventArgs(contacter));
            }
        }

        /// <summary>
        /// Deletion is left to DeleteItem subscribers; the row does not remove itself here.
        /// </summary>
        private void btnDel_Click(object sender, EventArgs e)
        {
            OnDeleateItem(null);
        }

        /// <summary>
        /// The dialog starts from the displayed name without separators. On OK the name and contact
        /// are kept and the whole device contact list is saved asynchronously, with
        /// OnSaveContactCompleted as the callback.
        /// </summary>
        public void AddContacter()
        {
            using (CreateNewContactForm newContact = new CreateNewContactForm(curDevice, ContactName.Trim(';')))
            {
                newContact.Text = ML.GetText("ContactInfo.AddContactDialogText", "Add Contact");
                if (newContact.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    newContactName = newContact.CurrentContact.FullName;
                    this.contacter = newContact.CurrentContact;
                    this.curDevice.ContactManager.Contacts.Save(OnSaveContactCompleted, null);
                }
            }
        }

        /// <summary>
        /// Group threads and unknown single contacts open no dialog. The contact kept from an
        /// earlier dialog is preferred to a fresh lookup by id.
        /// </summary>
        public void ViewContacter()
        {
            if (Thread.Names.Length > 1)
            {
                return;
            }
            if (!IsStrange && this.Thread.Names.Length == 1)
            {
                IContact cont = null;
                if (this.contacter != null)
                {
                    cont = this.contacter;
                }
                else
                {
                    cont = this.curDevice.ContactManager.Contacts.Find(thread.Names[0].ContactId);
                }

                if (cont != null)
                {
                    using (CreateNewContactForm newContact = new CreateNewContactForm(curDevice, cont))
                    {
                        newContact.Text = ML.GetText("ContactInfo.AddContactDialogText", "Add Contact");

                        if (newContact.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                        {
                            newContactName = newContact.CurrentContact.FullName;
                            this.contacter = newContact.CurrentContact;
                            this.curDevice.ContactManager.Contacts.Save(OnSaveContactCompleted, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// After a successful delete the row takes itself out of its owning list on the UI thread.
        /// </summary>
        private void OnDeleteConversationSMS(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == SyncResult.Success)
            {
                this.SafeInvoke((MethodInvoker)delegate
                {
                    this.Owner.Items.Remove(this);
                });
            }
        }

        /// <summary>
        /// Hands the row's checkbox to the base list item.
        /// </summary>
        protected override GCheckBox InitCheckBox()
        {
            return chkName;
        }

        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Passes whether the row is both selected and in a focused list.
        /// </summary>
        protected override void OnSelectedChanged(GCustomListSelectItemEventArgs e)
        {
            base.OnSelectedChanged(e);
            UpdateButtonsSkin(e.NewState && this.Owner.Focused);
        }

        private void UpdateButtonsSkin(bool newState)
        {
        }

        protected override void OnOwnerFocusChanged(GCustomListSelectItemEventArgs e)
        {
            base.OnOwnerFocusChanged(e);
            UpdateButtonsSkin(e.NewState && Selected);
        }

        #region IItemEvents 成员

        /// <summary>
        /// Mirrors the checkbox. The setter assigns only on a real change, so no redundant
        /// assignment reaches the checkbox.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return chkName.Checked;
            }
            set
            {
                if (chkName.Checked != value)
                {
                    chkName.Checked = value;
                }
            }
        }

        public string NewContactName
        {
            get { return newContactName; }
            set { this.newContactName = value; }
        }

        #endregion

        public ISmsThread Thread
        {
            get { return thread; }
            set { thread = value; }
        }

        /// <summary>
        /// The display name lives in the receiver label's text and is not kept in a separate field.
        /// </summary>
        public string ContactName
        {
            get
            {
                return this.lbRecevier.Text;
            }
            set
            {
                if (value != this.lbRecevier.Text)
                {
                    this.lbRecevier.Text = value;
                }
            }
        }
        /// <summary>
        /// The label reads "(unread/total)", so 2 unread of 10 shows "(2/10)". The thread must be
        /// set first. Because msgCount starts at 0, setting 0 on a new row leaves the designer text
        /// "0" in place.
        /// </summary>
        public int Count
        {
            get
            {
                return this.msgCount;
            }
            set
            {
                if (value != this.msgCount)
                {
                    this.msgCount = value;
                    this.lbCount.Text = string.Format("({0}/{1})", thread.UnReadCount, value);
                }
            }
        }

        /// <summary>
        /// Every assignment also resets the thumbnail skin to the small contact skin.
        /// </summary>
        public bool IsStrange
        {
            get { return isStrange; }
            set {
                this.isStrange = value;
                this.imgThumb.SkinName = "ImgContactSmall";
            }
        }

        /// <summary>
        /// Any assigned value applies the same grey text colours.
        /// </summary>
        public int imagegMaskStateIndex
        {
            set
            {
                lbRecevier.ForeColor =
                    lbCount.ForeColor = Color.FromArgb(153, 153, 153);
                lbContent.ForeColor = Color.FromArgb(100, 100, 100);
                labDate.ForeColor = Color.FromArgb(153, 153, 153);
            }
        }

        public Image ContactImage
        {
            get
            {
                return imgThumb.Image;
            }
        }

        public String ContactSkin
        {
            get
            {
                return imgThumb.SkinName;
            }
        }

        /// <summary>
        /// Key objects under which handlers are stored in the control's Events list, one key per
        /// event.
        /// </summary>
        private static readonly Object EventCheckChanged = new object();
        public event EventHandler CheckChanged
        {
            add { base.Events.AddHandler(EventCheckChanged, value); }
            remove { base.Events.RemoveHandler(EventCheckChanged, value); }
        }
        protected virtual void OnCheckChanged(EventArgs args)
        {
            EventHandler handler = (EventHandler)(base.Events[EventCheckChanged]);

            if (handler != null)
                handler(this, args);
        }

        private static readonly Object EventDeleteItem = new Object();
        public event EventHandler DeleteItem
        {
            add { base.Events.AddHandler(EventDeleteItem, value); }
            remove { base.Events.RemoveHandler(EventDeleteItem, value); }
        }
        protected virtual void OnDeleateItem(EventArgs args)
        {
            EventHandler handler = base.Events[EventDeleteItem] as EventHandler;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>
        /// Read is a plain field event, unlike CheckChanged and DeleteItem.
        /// </summary>
        public event EventHandler Read;
        protected virtual void OnRead(EventArgs e)
        {
            EventHandler handler = Read;
            if (handler != null)
            {
                handler(this, e);
            }
        }



        private static readonly Object EventAddContacter = new Object();

        #region ISearchUINavigate 成员

        /// <summary>
        /// Scrolls the owning list so this row is visible, if the row has an owner.
        /// </summary>
        public void ScrollToContainerView(object sender)
        {
            if (this.Owner != null)
            {
                this.Owner.ScrollControlIntoView(this);
            }
        }

        /// <summary>
        /// Reports success without changing any highlight.
        /// </summary>
        public bool SelectHighLight(object sender, bool enable)
        {
            return true;
        }

        public void Next(object sender, NavigateType type)
        {
        }

        public void Preview(object sender, NavigateType type)
        {
        }
        #endregion

        #region Designer
        private System.ComponentModel.IContainer components = null;
        private WUL.Ctrls.GCheckBox chkName;
        private WUL.Ctrls.GLabel lbCount;
        private WUL.Ctrls.GLabel lbRecevier;
        private WUL.Ctrls.GPanel plHead;
        private WUL.Ctrls.GPanel plImage;
        private WUL.Ctrls.GLabel lbContent;
        private WUL.Ctrls.GImage imgThumb;
        private WUL.Ctrls.GCustomListViewSubItem subItemCheck;
        private WUL.Ctrls.GLabel labDate;
        private WUL.Ctrls.GCustomListViewSubItem subItemDate;
        private WUL.Ctrls.GCustomListViewSubItem subItemPeople;
        private WUL.Ctrls.GImage ImgUnreadThread;

        /// <summary>
        /// Disposes the designer components and then lets the base class release the child
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out three sub-items, left to right: the checkbox, the people block (thumbnail,
        /// header with name, count and unread icon, content line) and the date. The label triggers
        /// switch fonts between bold and regular when the item is highlighted.
        /// </summary>
        private void InitializeComponent()
        {
            this.plImage = new WUL.Ctrls.GPanel();
            this.imgThumb = new WUL.Ctrls.GImage();
            this.plHead = new WUL.Ctrls.GPanel();
            this.lbRecevier = new WUL.Ctrls.GLabel();
            this.lbCount = new WUL.Ctrls.GLabel();
            this.ImgUnreadThread = new WUL.Ctrls.GImage();
            this.lbContent = new WUL.Ctrls.GLabel();
            this.chkName = new WUL.Ctrls.GCheckBox();
            this.subItemCheck = new WUL.Ctrls.GCustomListViewSubItem();
            this.labDate = new WUL.Ctrls.GLabel();
            this.subItemDate = new WUL.Ctrls.GCustomListViewSubItem();
            this.subItemPeople = new WUL.Ctrls.GCustomListViewSubItem();
            this.plImage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgThumb)).BeginInit();
            this.plHead.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ImgUnreadThread)).BeginInit();
            this.subItemCheck.SuspendLayout();
            this.subItemDate.SuspendLayout();
            this.subItemPeople.SuspendLayout();
            this.SuspendLayout();
            // 
            // plImage
            // 
            this.plImage.GControls.Add(this.imgThumb);
            this.plImage.Location = new System.Drawing.Point(0, 0);
            this.plImage.Name = "plImage";
            this.plImage.Size = new System.Drawing.Size(44, 49);
            // 
            // imgThumb
            // 
            this.imgThumb.Location = new System.Drawing.Point(3, 6);
            this.imgThumb.Name = "imgThumb";
            this.imgThumb.Size = new System.Drawing.Size(36, 36);
            this.imgThumb.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.imgThumb.SkinName = "ImgContactSmall";
            // 
            // plHead
            // 
            this.plHead.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.plHead.DockWithMargin = true;
            this.plHead.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.plHead.GControls.Add(this.lbRecevier);
            this.plHead.GControls.Add(this.lbCount);
            this.plHead.GControls.Add(this.ImgUnreadThread);
            this.plHead.Location = new System.Drawing.Point(52, 1);
            this.plHead.Margin = new System.Windows.Forms.Padding(1, 2, 0, 2);
            this.plHead.Name = "plHead";
            this.plHead.Size = new System.Drawing.Size(268, 20);
            // 
            // lbRecevier
            // 
            this.lbRecevier.AutoEllipsis = true;
            this.lbRecevier.AutoSize = true;
            this.lbRecevier.Dock = System.Windows.Forms.DockStyle.Left;
            this.lbRecevier.DockWithMargin = true;
            this.lbRecevier.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.lbRecevier.Location = new System.Drawing.Point(1, 3);
            this.lbRecevier.Margin = new System.Windows.Forms.Padding(1, 3, 3, 0);
            this.lbRecevier.MaximumSize = new System.Drawing.Size(300, 17);
            this.lbRecevier.Name = "lbRecevier";
            this.lbRecevier.Size = new System.Drawing.Size(22, 17);
            this.lbRecevier.Text = "rec";
            this.lbRecevier.Triggers.AddRange(new WUL.Ctrls.Trigger[] {
            new WUL.Ctrls.Trigger(WUL.Ctrls.TriggerKind.Set, "{Object}", "(this.Parent as {GPanel}).Owner.ItemHightLighted.Font=new System.Drawing.Font(" +
                        "({1} as {GLabel}).Font,System.Drawing.FontStyle.Bold);"),
            new WUL.Ctrls.Trigger((WUL.Ctrls.TriggerKind)((WUL.Ctrls.TriggerKind.Set | WUL.Ctrls.TriggerKind.Reverse)), "{Object}", "(this.Parent as {GPanel}).Owner.ItemHightLighted.Font=new System.Drawing.Font(" +
                        "({1} as {GLabel}).Font,System.Drawing.FontStyle.Regular);")});
            this.lbRecevier.WordWrap = false;
            // 
            // lbCount
            // 
            this.lbCount.AutoEllipsis = true;
            this.lbCount.AutoSize = true;
            this.lbCount.Dock = System.Windows.Forms.DockStyle.Left;
            this.lbCount.DockWithMargin = true;
            this.lbCount.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.lbCount.Location = new System.Drawing.Point(27, 3);
            this.lbCount.Margin = new System.Windows.Forms.Padding(1, 3, 3, 0);
            this.lbCount.Name = "lbCount";
            this.lbCount.Size = new System.Drawing.Size(13, 17);
            this.lbCount.Text = "0";
            this.lbCount.Triggers.AddRange(new WUL.Ctrls.Trigger[] {
            new WUL.Ctrls.Trigger(WUL.Ctrls.TriggerKind.Set, "{Object}", "((this.Parent as {GPanel}).Owner.ItemHightLighted as {ThreadListItem}).Grandson" +
                        ".Font=new System.Drawing.Font((this.Parent as {GPanel}).Grandson.Font,System.Dr" +
                        "awing.FontStyle.Bold);"),
            new WUL.Ctrls.Trigger((WUL.Ctrls.TriggerKind)((WUL.Ctrls.TriggerKind.Set | WUL.Ctrls.TriggerKind.Reverse)), "{Object}", "((this.Parent as {GPanel}).Owner.ItemHightLighted as {ThreadListItem}).Grandson" +
                        ".Font=new System.Drawing.Font((this.Parent as {GPanel}).Grandson.Font,System.Dr" +
                        "awing.FontStyle.Regular);")});
            this.lbCount.WordWrap = false;
            // 
            // ImgUnreadThread
            // 
            this.ImgUnreadThread.Dock = System.Windows.Forms.DockStyle.Left;
            this.ImgUnreadThread.DockWithMargin = true;
            this.ImgUnreadThread.Location = new System.Drawing.Point(46, 4);
            this.ImgUnreadThread.Margin = new System.Windows.Forms.Padding(3, 4, 3, 3);
            this.ImgUnreadThread.MaximumSize = new System.Drawing.Size(12, 12);
            this.ImgUnreadThread.Name = "ImgUnreadThread";
            this.ImgUnreadThread.Size = new System.Drawing.Size(12, 12);
            this.ImgUnreadThread.SkinName = "ImgUnreadThread";
            this.ImgUnreadThread.Visible = false;
            // 
            // lbContent
            // 
            this.lbContent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbContent.AutoEllipsis = true;
            this.lbContent.DockWithMargin = true;
            this.lbContent.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(100)))), ((int)(((byte)(100)))));
            this.lbContent.Location = new System.Drawing.Point(52, 24);
            this.lbContent.Margin = new System.Windows.Forms.Padding(1, 0, 0, 2);
            this.lbContent.Name = "lbContent";
            this.lbContent.Size = new System.Drawing.Size(267, 16);
            this.lbContent.TabIndex = 1;
            this.lbContent.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbContent.Triggers.AddRange(new WUL.Ctrls.Trigger[] {
            new WUL.Ctrls.Trigger(WUL.Ctrls.TriggerKind.Set, "{Object}", "(this.Parent as {GPanel}).Grandson.Font=new System.Drawing.Font((this.Parent as " +
                        "{GPanel}).Grandson.Font,System.Drawing.FontStyle.Bold);"),
            new WUL.Ctrls.Trigger((WUL.Ctrls.TriggerKind)((WUL.Ctrls.TriggerKind.Set | WUL.Ctrls.TriggerKind.Reverse)), "{Object}", "(this.Parent as {GPanel}).Grandson.Font=new System.Drawing.Font((this.Parent as " +
                        "{GPanel}).Grandson.Font,System.Drawing.FontStyle.Regular);")});
            this.lbContent.WordWrap = false;
            this.lbContent.GetToolTip += new WUL.Ctrls.GControlToolTipHandler(this.lbContent_GetToolTip);
            // 
            // chkName
            // 
            this.chkName.ContentLayout = System.Drawing.ContentAlignment.MiddleCenter;
            this.chkName.Cursor = System.Windows.Forms.Cursors.Default;
            this.chkName.ItemIndexInGroup = -1;
            this.chkName.Location = new System.Drawing.Point(3, 15);
            this.chkName.Name = "chkName";
            this.chkName.Size = new System.Drawing.Size(21, 21);
            this.chkName.Spacing = 0;
            this.chkName.TabStop = true;
            this.chkName.CheckedChanged += new System.EventHandler(this.chkName_CheckedChanged);
            this.chkName.Click += new System.EventHandler(this.chkName_Click);
            // 
            // subItemCheck
            // 
            this.subItemCheck.GControls.Add(this.chkName);
            this.subItemCheck.Name = "subItemCheck";
            this.subItemCheck.Width = 39;
            // 
            // labDate
            // 
            this.labDate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labDate.AutoEllipsis = true;
            this.labDate.DockWithMargin = true;
            this.labDate.Font = new System.Drawing.Font("Tahoma", 7F);
            this.labDate.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.labDate.Location = new System.Drawing.Point(5, 12);
            this.labDate.Margin = new System.Windows.Forms.Padding(1, 0, 0, 2);
            this.labDate.Name = "labDate";
            this.labDate.Size = new System.Drawing.Size(62, 16);
            this.labDate.TabIndex = 3;
            this.labDate.Text = "2002-02-28";
            this.labDate.Triggers.AddRange(new WUL.Ctrls.Trigger[] {
            new WUL.Ctrls.Trigger(WUL.Ctrls.TriggerKind.Set, "{Object}", "(this.Parent as {GPanel}).Owner.ItemHightLighted.Font=new System.Drawing.Font(" +
                        "({1} as {GLabel}).Font,System.Drawing.FontStyle.Bold);"),
            new WUL.Ctrls.Trigger((WUL.Ctrls.TriggerKind)((WUL.Ctrls.TriggerKind.Set | WUL.Ctrls.TriggerKind.Reverse)), "{Object}", "(this.Parent as {GPanel}).Owner.ItemHightLighted.Font=new System.Drawing.Font(" +
                        "({1} as {GLabel}).Font,System.Drawing.FontStyle.Regular);")});
            this.labDate.WordWrap = false;
            // 
            // subItemDate
            // 
            this.subItemDate.GControls.Add(this.labDate);
            this.subItemDate.Name = "subItemDate";
            this.subItemDate.Width = 98;
            // 
            // subItemPeople
            // 
            this.subItemPeople.GControls.Add(this.plImage);
            this.subItemPeople.GControls.Add(this.lbContent);
            this.subItemPeople.GControls.Add(this.plHead);
            this.subItemPeople.Name = "subItemPeople";
            this.subItemPeople.Padding = new System.Windows.Forms.Padding(30, 0, 0, 0);
            this.subItemPeople.Width = 327;
            // 
            // SMSThreadListItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.subItemCheck);
            this.GControls.Add(this.subItemPeople);
            this.GControls.Add(this.subItemDate);
            this.Name = "SMSThreadListItem";
            this.Size = new System.Drawing.Size(489, 49);
            this.SubItems.Add(this.subItemCheck);
            this.SubItems.Add(this.subItemPeople);
            this.SubItems.Add(this.subItemDate);
            this.View = System.Windows.Forms.View.Details;
            this.plImage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgThumb)).EndInit();
            this.plHead.ResumeLayout(false);
            this.plHead.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ImgUnreadThread)).EndInit();
            this.subItemCheck.ResumeLayout(false);
            this.subItemDate.ResumeLayout(false);
            this.subItemPeople.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
