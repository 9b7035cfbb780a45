/*
 * Builds and drives a WinForms panel that edits one contact on a mobile device, or creates one
 * when no contact is given. The constructor always places a name editor beside the photo and
 * phone, email and note editors in the scrolling panel. LoadData then inserts an editor for each
 * optional group the contact already holds and offers the remaining groups through the Add Field
 * menu. Save first asks every editor to write into the contact inside BeginEdit, then stores the
 * photo, calls EndEdit and raises Save. Cancel rolls back the contact and each of its collections
 * before raising Cancel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Localization;

namespace IxtaDor.DeviceRes.Information.Contact
{
    public class ContactEditorPanelControl : GUserControl
    {
        /// <summary>
        /// Kept outside pLayout, so btnSave_Click saves it on its own before looping over the
        /// pLayout editors; the MiddleName option also goes through it.
        /// </summary>
        ContactDetailEditorControl nameEditor;
        ContactDetailEditorControl noteEditor;
        /// <summary>
        /// Null while editing a new contact; btnSave_Click creates the device contact only when the
        /// user saves.
        /// </summary>
        IContact contact;
        IMobileDevice device;

        /// <summary>
        /// Created on first hover over an empty photo and reused after that.
        /// </summary>
        GLabel lblAddPhoto;

        /// <summary>
        /// Discard Changes
        /// </summary>
        public event EventHandler? Cancel;

        /// <summary>
        /// Save Changes
        /// </summary>
        public event EventHandler? Save;

        /// <summary>
        /// Bit set of the optional groups that already had editors when LoadData ran;
        /// AddFieldMenuItem leaves these out of the menu.
        /// </summary>
        ContactEditorPanelControl.FieldPlus addedFields;
        /// <summary>
        /// Index in pLayout.Controls of the website editor, or 0 if none. Real positions start at
        /// 2, so 0 can serve as the "absent" value; IM placement reads it.
        /// </summary>
        int webSiteIndex;
        /// <summary>
        /// Index in pLayout.Controls of the date editor, or 0 if none; address editors go in at
        /// this index so they land just before the date editor.
        /// </summary>
        int dateIndex;

        public ContactEditorPanelControl(IMobileDevice device, IContact? contact, string? phoneOrEmail)
        {
            // Set before anything is inserted: the first optional editor goes in at
            // pLayout.Controls index 2, and the index grows as editors are added.
            insertIndex = 2;
            InitializeComponent();

            this.device = device;
            this.contact = contact;

            // Must run before the name editor is placed, since SetNameEditorBounds reads imgHead's
            // position and width.
            ShowHeadImage();

            nameEditor = new ContactDetailEditorControl(contact, device, EditorType.ContactName);
            nameEditor.TabIndex = 0;
            GControls.Add(nameEditor);
            SetNameEditorBounds();

            // Replaces the designer's solid black with a translucent black (alpha 100), so the
            // photo shows through the Edit/Remove strip.
            pEditImage.BackColor = Color.FromArgb(100, 0, 0, 0);

            var phoneEditor = new ContactDetailEditorControl(contact, device, EditorType.PhoneNumber);
            var emailEditor = new ContactDetailEditorControl(contact, device, EditorType.Email);
            noteEditor = new ContactDetailEditorControl(contact, device, EditorType.Note);

            phoneEditor.Dock = System.Windows.Forms.DockStyle.Top;
            phoneEditor.TabIndex = 1;
            emailEditor.Dock = System.Windows.Forms.DockStyle.Top;
            emailEditor.TabIndex = 2;
            noteEditor.Dock = System.Windows.Forms.DockStyle.Top;
            // TabIndex values set the tab order across all field editors: name 0, phone 1, email
            // 2, website 3, IM 4, address 5, date 6, organization 7, note 8.
            noteEditor.TabIndex = 8;
            pLayout.Controls.Add(phoneEditor);
            pLayout.Controls.Add(emailEditor);

            pLayout.Controls.Add(noteEditor);

            // Done after the three editors are added, so the add-field panel is moved to the front
            // of pLayout's z-order.
            pnlAdd.BringToFront();

            if (phoneOrEmail != null)
            {
                // A value that contains "@" prefills the email editor; anything else prefills the
                // phone editor.
                if (phoneOrEmail.Contains("@"))
                {
                    emailEditor.PhoneOrEmail = phoneOrEmail;
                }
                else
                {
                    phoneEditor.PhoneOrEmail = phoneOrEmail;
                }
            }

            // Runs last, because the indices AddEditor uses assume the fixed editors are already
            // in pLayout.
            LoadData(contact);
        }

        /// <summary>
        /// Next free position in pLayout.Controls for optional editors. Example: adding website
        /// puts it at 2 (insertIndex becomes 3), then date goes in at 3 (dateIndex 3, insertIndex
        /// 4).
        /// </summary>
        int insertIndex;
        /// <summary>
        /// Each menu item carries its FieldPlus value in Tag. The item is removed once used, so a
        /// group can't be added twice, and Add Field is disabled when nothing is left. addedFields
        /// is not updated here.
        /// </summary>
        private void CommonMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menu = sender as ToolStripMenuItem;
            AddEditor((ContactEditorPanelControl.FieldPlus)menu.Tag);
            menuField.Items.Remove(menu);
            btnAddField.Enabled = menuField.Items.Count > 0;
        }

        /// <summary>
        /// Bit values let LoadData combine several groups in addedFields. Note is never offered by
        /// the menu and has no AddEditor case, since the note editor is always created.
        /// </summary>
        [Flags]
        private enum FieldPlus
        {
            None = 0,
            WebSite = 1,
            IM = 2,
            Address = 4,
            Date = 8,
            Organization = 16,
            MiddleName = 32,
            Note = 64
        };

        /// <summary>
        /// Inserts one optional editor at a position that keeps the groups in a fixed order, and
        /// updates the index fields. A value with no case, such as Note or None, does nothing.
        /// </summary>
        private void AddEditor(ContactEditorPanelControl.FieldPlus field)
        {
            switch (field)
            {
                case ContactEditorPanelControl.FieldPlus.WebSite:
                    ContactDetailEditorControl websiteEditor = new ContactDetailEditorControl(contact, device, EditorType.WebSite);

                    websiteEditor.Dock = System.Windows.Forms.DockStyle.Top;
                    websiteEditor.TabIndex = 3;
                    // Website always takes position 2, so any date editor already present moves
                    // down one place, and dateIndex follows it.
                    pLayout.Controls.Insert(2, websiteEditor);
                    webSiteIndex = 2;
                    if (dateIndex > 0)
                        dateIndex++;
                    insertIndex++;
                    break;
                case ContactEditorPanelControl.FieldPlus.IM:
                    ContactDetailEditorControl imEditor = new ContactDetailEditorControl(contact, device, EditorType.IM);
                    imEditor.Dock = System.Windows.Forms.DockStyle.Top;
                    imEditor.TabIndex = 4;
                    // Goes just after the website editor (index 3) when one exists, otherwise at
                    // 2.
                    if (webSiteIndex > 0)
                        pLayout.Controls.Insert(3, imEditor);
                    else
                        pLayout.Controls.Insert(2, imEditor);

                    if (dateIndex > 0)
                        dateIndex++;
                    insertIndex++;
                    break;

                case ContactEditorPanelControl.FieldPlus.Address:
                    ContactDetailEditorControl addressEditor = new ContactDetailEditorControl(contact, device, EditorType.Address);

                    addressEditor.Dock = System.Windows.Forms.DockStyle.Top;
                    addressEditor.TabIndex = 5;
                    // Goes in before the date editor when one exists, pushing it down. Example:
                    // with dateIndex 3, address takes 3 and the date editor moves to 4.
                    if (dateIndex > 0)
                        pLayout.Controls.Insert(dateIndex, addressEditor);
                    else
                        pLayout.Controls.Insert(insertIndex, addressEditor);
                    insertIndex++;
                    break;

                case ContactEditorPanelControl.FieldPlus.Date:
                    ContactDetailEditorControl dateEditor = new ContactDetailEditorControl(contact, device, EditorType.Date);

                    dateEditor.Dock = System.Windows.Forms.DockStyle.Top;
                    dateEditor.TabIndex = 6;
                    pLayout.Controls.Insert(insertIndex, dateEditor);
                    // Remembered so later address editors can go in above it.
                    dateIndex = insertIndex;
                    insertIndex++;
                    break;

                case ContactEditorPanelControl.FieldPlus.Organization:
                    ContactDetailEditorControl works = new ContactDetailEditorControl(contact, device, EditorType.Organization);
                    works.Dock = System.Windows.Forms.DockStyle.Top;
                    works.TabIndex = 7;
                    // Inserted at insertIndex without raising it, so an editor added later at that
                    // index goes above the organization editor.
                    pLayout.Controls.Insert(insertIndex, works);
                    break;

                case ContactEditorPanelControl.FieldPlus.MiddleName:
                    // Middle name is a field inside the name editor, not a separate control in
                    // pLayout.
                    nameEditor.AddMiddleName();
                    break;

            }
        }

        /// <summary>
        /// Puts the name editor 5px right of the photo and 1px above its top, using the width left
        /// over. Example: Width 398 and photo width 104 give 252, starting at x 126.
        /// </summary>
        public void SetNameEditorBounds()
        {
            nameEditor.SetBounds(imgHead.Location.X + imgHead.Width + 5, imgHead.Location.Y - 1, Width - imgHead.Width - 42, nameEditor.Height);

            // Anchoring left, top and right makes later resizes of this control stretch the
            // editor.
            nameEditor.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
        }

        /// <summary>
        /// Clears the designer's placeholder items and adds one item per optional group not in
        /// addedFields, in the same order as LoadData.
        /// </summary>
        private void AddFieldMenuItem()
        {
            menuField.Items.Clear();

            if ((addedFields & ContactEditorPanelControl.FieldPlus.WebSite) == 0)
            {
                ToolStripMenuItem webSite = new ToolStripMenuItem(ContactUtil.Instance.WebSite);
                webSite.Tag = ContactEditorPanelControl.FieldPlus.WebSite;
                webSite.Click += new EventHandler(CommonMenuItem_Click);
                menuField.Items.Add(webSite);
            }

            if ((addedFields & ContactEditorPanelControl.FieldPlus.IM) == 0)
            {
                ToolStripMenuItem im = new ToolStripMenuItem(ContactUtil.Instance.IM);
                im.Tag = ContactEditorPanelControl.FieldPlus.IM;
                im.Click += new EventHandler(CommonMenuItem_Click);
                menuField.Items.Add(im);
            }

            if ((addedFields & ContactEditorPanelControl.FieldPlus.Address) == 0)
            {
                ToolStripMenuItem address = new ToolStripMenuItem(ContactUtil.Instance.Address);
                address.Tag = ContactEditorPanelControl.FieldPlus.Address;
                address.Click += new EventHandler(CommonMenuItem_Click);
                menuField.Items.Add(address);
            }

            if ((addedFields & ContactEditorPanelControl.FieldPlus.Date) == 0)
            {
                ToolStripMenuItem date = new ToolStripMenuItem(ContactUtil.Instance.Date);
                date.Tag = ContactEditorPanelControl.FieldPlus.Date;
                date.Click += new EventHandler(CommonMenuItem_Click);
                menuField.Items.Add(date);
            }

            if ((addedFields & ContactEditorPanelControl.FieldPlus.Organization) == 0)
            {
                ToolStripMenuItem works = new ToolStripMenuItem(ContactUtil.Instance.Organization);
                works.Tag = ContactEditorPanelControl.FieldPlus.Organization;
                works.Click += new EventHandler(CommonMenuItem_Click);
                menuField.Items.Add(works);
            }

            if ((addedFields & ContactEditorPanelControl.FieldPlus.MiddleName) == 0)
            {
                ToolStripMenuItem middleName = new ToolStripMenuItem(ContactUtil.Instance.MiddleName);
                middleName.Tag = ContactEditorPanelControl.FieldPlus.MiddleName;
                middleName.Click += new EventHandler(CommonMenuItem_Click);
                menuField.Items.Add(middleName);
            }
        }

        /// <summary>
        /// Shows the contact's picture bytes or the default skin. Clearing SkinName is what lets
        /// the decoded image display instead of the skin.
        /// </summary>
        private void ShowHeadImage()
        {
            imgHead.Image = null;

            if (contact != null && contact.PictureData != null)
            {
                imgHead.SkinName = "";  //取消皮肤效果
                using var s = new MemoryStream(contact.PictureData);
                try
                {
                    // Image.FromStream throws on data it can't decode; the catch below then falls
                    // back to the default contact skin.
                    imgHead.Image = Image.FromStream(s);
                }
                catch
                {
                    imgHead.SkinName = "ImgDefaultContact";//显示系统未识别的图像格式
                }
            }
            else  //显示皮肤效果
            {
                imgHead.SkinName = "ImgDefaultContact";
            }
        }

        /// <summary>
        /// Starts from no groups, then adds editors in a set order: website, IM, address, date,
        /// organization, middle name. The order matters because IM placement reads webSiteIndex,
        /// and address placement reads dateIndex.
        /// </summary>
        private void LoadData(IContact? contact)
        {
            addedFields = ContactEditorPanelControl.FieldPlus.None;

            if (contact != null)
            {
                if (contact.Websites.Count > 0)
                {
                    addedFields = addedFields | ContactEditorPanelControl.FieldPlus.WebSite;
                    AddEditor(ContactEditorPanelControl.FieldPlus.WebSite);
                }
                if (contact.IMAddresses.Count > 0)
                {
                    addedFields = addedFields | ContactEditorPanelControl.FieldPlus.IM;
                    AddEditor(ContactEditorPanelControl.FieldPlus.IM);
                }
                if (contact.Addresses.Count > 0)
                {
                    addedFields = addedFields | ContactEditorPanelControl.FieldPlus.Address;
                    AddEditor(ContactEditorPanelControl.FieldPlus.Address);
                }
                if (contact.Dates.Count > 0)
                {
                    addedFields = addedFields | ContactEditorPanelControl.FieldPlus.Date;
                    AddEditor(ContactEditorPanelControl.FieldPlus.Date);
                }
                if (contact.Organizations.Count > 0)
                {
                    addedFields = addedFields | ContactEditorPanelControl.FieldPlus.Organization;
                    AddEditor(ContactEditorPanelControl.FieldPlus.Organization);
                }

                // Middle name is a string, not a collection, so an empty or null value counts as
                // absent.
                if (!string.IsNullOrEmpty(contact.MiddleName))
                {
                    addedFields = addedFields | ContactEditorPanelControl.FieldPlus.MiddleName;
                    AddEditor(ContactEditorPanelControl.FieldPlus.MiddleName);
                }
            }

            AddFieldMenuItem();
            btnAddField.Enabled = menuField.Items.Count > 0;
        }

        private void btnAddField_Click(object sender, EventArgs e)
        {
            // Opens the menu at the button's top-left corner in screen coordinates, growing up and
            // to the right.
            menuField.Show(btnAddField.PointToScreen(new Point(0, 0)), ToolStripDropDownDirection.AboveRight);
        }

        /// <summary>
        /// Writes every editor into the contact, then stores the photo and raises Save. It stops
        /// early if any editor's Save returns false or if the contact ends up with nothing in it.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            if (contact == null)
            {
                // A new contact is added to the device's contact list with three empty strings;
                // the editors fill it in below.
                contact = device.ContactManager.Contacts.Add("", "", "");
            }

            // BeginEdit comes before any editor writes, and EndEdit comes only on the success path
            // at the end.
            contact.BeginEdit();
            if (!nameEditor.Save(contact))
            {
                return;
            }

            // Goes over pLayout in Controls order; other children such as the add-field panel are
            // skipped by the type test.
            foreach (var item in pLayout.Controls)
            {
                if (item is ContactDetailEditorControl editor)
                {
                    if (!editor.Save(contact))
                    {
                        return;
                    }
                }
            }
            // An all-empty contact returns here without saving the photo, calling EndEdit or
            // raising Save.
            if (IsAllPropertyEmpty(contact))
            {
                // 如果所有的字段都是空，不需要保存
                return;
            }

            //保存头像或者照片   
            Image image = imgHead.Image;
            if (image != null)
            {
                using var stream = new MemoryStream();
                try
                {
                    // Images with an alpha channel are stored as PNG to keep transparency; all
                    // others are stored as JPEG.
                    if ((image.Flags & (int)ImageFlags.HasAlpha) == (int)ImageFlags.HasAlpha)
                    {
                        image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                    }
                    else
                    {
                        image.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
                    }

                    // If encoding throws, the empty catch leaves PictureData as it was.
                    contact.PictureData = stream.ToArray();
                }
                catch
                {
                }
            }
            else
            {
                contact.PictureData = null;
            }

            // EndEdit and the Save event happen only when a handler is subscribed. The sender
            // passed is the contact, not this control, and the args are null.
            if (Save != null)
            {
                contact.EndEdit();
                Save(contact, null);
            }
        }

        /// <summary>
        /// Returns false as soon as any field counts as having content. Entries in the Deleted or
        /// New state are ignored, except dates, which count if any entry exists.
        /// </summary>
        bool IsAllPropertyEmpty(IContact contact)
        {
            // Family and given names count by length alone.
            if (contact.FamilyName.Length > 0 || contact.GivenName.Length > 0)
            {
                return false;
            }

            // Only the first nickname is checked; notes below follow the same rule.
            if (contact.NickNames.Count > 0 && !string.IsNullOrEmpty(contact.NickNames[0].Value) && contact.NickNames[0].ItemState != DataItemState.Deleted && contact.NickNames[0].ItemState != DataItemState.New)
            {
                return false;
            }

            if (contact.Dates.Count > 0)
            {
                return false;
            }

            foreach (IContactNormalProperty phone in contact.PhoneNumbers)
            {
                if (!string.IsNullOrEmpty(phone.Value) && phone.ItemState != DataItemState.Deleted && phone.ItemState != DataItemState.New)
                {
                    return false;
                }
            }

            foreach (IContactNormalProperty email in contact.Emails)
            {
                if (!string.IsNullOrEmpty(email.Value) && email.ItemState != DataItemState.Deleted && email.ItemState != DataItemState.New)
                {
                    return false;
                }
            }

            foreach (IContactNormalProperty website in contact.Websites)
            {
                if (!string.IsNullOrEmpty(website.Value) && website.ItemState != DataItemState.Deleted && website.ItemState != DataItemState.New)
                {
                    return false;
                }
            }

            foreach (IContactNormalProperty value in contact.IMAddresses)
            {
                if (!string.IsNullOrEmpty(value.Value) && value.ItemState != DataItemState.Deleted && value.ItemState != DataItemState.New)
                {
                    return false;
                }
            }

            foreach (IAddressProperty address in contact.Addresses)
            {
                if (!string.IsNullOrEmpty(address.Address) && address.ItemState != DataItemState.Deleted && address.ItemState != DataItemState.New)
                {
                    return false;
                }
            }

            foreach (IOrganizationProperty org in contact.Organizations)
            {
                // An organization counts if any one of company, department or title has text.
                if (!string.IsNullOrEmpty(org.Company) || !string.IsNullOrEmpty(org.Department) || !string.IsNullOrEmpty(org.Title))
                {
                    if (org.ItemState != DataItemState.Deleted && org.ItemState != DataItemState.New)
                    {
                        return false;
                    }
                }
            }

            if (contact.Notes.Count > 0 && !string.IsNullOrEmpty(contact.Notes[0].Value) && contact.Notes[0].ItemState != DataItemState.Deleted && contact.Notes[0].ItemState != DataItemState.New)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A new contact (null here) has nothing to roll back. Otherwise the contact and each of
        /// its collections are rejected one by one before the owner is told.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (contact != null)
            {
                contact.RejectChanges();
                contact.NickNames.RejectChanges();
                contact.PhoneNumbers.RejectChanges();
                contact.Emails.RejectChanges();
                contact.Dates.RejectChanges();
                contact.IMAddresses.RejectChanges();
                contact.Organizations.RejectChanges();
                contact.Addresses.RejectChanges();
                contact.Websites.RejectChanges();
                contact.Notes.RejectChanges();
            }

            // Unlike Save, Cancel passes this control as the sender.
            Cancel?.Invoke(this, null);
        }

        #region 头像
        /// <summary>
        /// Also wired to the Edit/Remove strip and its buttons, so moving the pointer onto them
        /// keeps the strip shown.
        /// </summary>
        private void imgHead_MouseHover(object sender, EventArgs e)
        {
            if (imgHead.Image != null)//有联系人头像
            {
                pEditImage.Visible = true;
            }
            else
            {
                imgHead.SkinName = "ImgDefaultContact";

                if (lblAddPhoto == null)
                {
                    lblAddPhoto = new GLabel();
                    lblAddPhoto.Text = ML.GetText("INF_AddPhotoTip", "Add Photo");
                    lblAddPhoto.AutoSize = true;
                    lblAddPhoto.ForeColor = Color.Gray;
                    // AutoSize has already set the label's size at this point, so this centers it
                    // over the photo.
                    lblAddPhoto.Location = new Point(
                          imgHead.Left + (imgHead.Width - lblAddPhoto.Width) / 2,
                          imgHead.Top + (imgHead.Height - lblAddPhoto.Height) / 2
                          );
                    lblAddPhoto.Cursor = Cursors.Hand;
                    // Clicking the label works like clicking an empty photo; imgHead_Click checks
                    // for this label as the sender.
                    lblAddPhoto.Click += new EventHandler(imgHead_Click);

                    GControls.Add(lblAddPhoto);
                }

                lblAddPhoto.Show();
                this.Cursor = System.Windows.Forms.Cursors.Hand;
            }
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||. A click on the photo opens the editor only when there
        /// is no image; when there is one, the Edit button or the label must be used.
        /// </summary>
        private void imgHead_Click(object sender, EventArgs e)
        {
            //有联系人头像 编辑联系人头像
            //有头像 编辑头像
            //无头像 新建头像
            if (sender == imgHead && imgHead.Image == null || sender == btnEdit || sender == lblAddPhoto)
            {
                ContactImageEdtForm imgForm = null;
                
                if (imgHead.Image == null)
                {
                    imgForm = new ContactImageEdtForm();
                }
                else
                {
                    imgForm = new ContactImageEdtForm(imgHead.Image);
                }

                // Disposes the dialog whatever the result is; only OK copies its HeadImage into
                // imgHead.
                using (imgForm)
                {
                    if (imgForm.ShowDialog(this) == DialogResult.OK)
                    {
                        // The image stays only on screen until btnSave_Click encodes it into
                        // PictureData.
                        imgHead.Image = imgForm.HeadPicPage.HeadImage;
                        if (imgHead.Image != null)
                        {
                            imgHead.SkinName = string.Empty;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the photo only after the user confirms; PictureData becomes null on the next
        /// save.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (MsgBox.Show(ML.GetText("ContactInfo.DeleteContactImage", "您确定要删除该联系人的头像吗？"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                imgHead.Image = null;
                imgHead.SkinName = "ImgDefaultContact";
            }
        }

        /// <summary>
        /// Undoes the hover state in both cases and restores the arrow cursor.
        /// </summary>
        private void imgHead_MouseLeave(object sender, EventArgs e)
        {
            if (imgHead.Image != null)//有联系人头像
            {
                pEditImage.Visible = false;
            }
            else
            {
                imgHead.SkinName = "ImgDefaultContact";

                if (lblAddPhoto != null)
                {
                    lblAddPhoto.Hide();
                }
            }
            this.Cursor = System.Windows.Forms.Cursors.Arrow;
        }
        #endregion

        #region 自动生成
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // components owns menuField, so disposing it also frees the context menu.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.btnCancel = new WUL.Ctrls.GButton();
            this.btnSave = new WUL.Ctrls.GButton();
            this.pLayout = new WUL.Ctrls.GPanel();
            this.pnlAdd = new WUL.Ctrls.GPanel();
            this.btnAddField = new WUL.Ctrls.GButton();
            this.imgHead = new WUL.Ctrls.GImage();
            this.btnEdit = new WUL.Ctrls.GButton();
            this.btnRemove = new WUL.Ctrls.GButton();
            this.pEditImage = new WUL.Ctrls.GPanel();
            this.menuField = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.pLayout.SuspendLayout();
            this.pnlAdd.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgHead)).BeginInit();
            this.pEditImage.SuspendLayout();
            this.menuField.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.btnCancel.BackgroundSkin = "WhiteButton";
            this.btnCancel.Location = new System.Drawing.Point(292, 539);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.ShadowColor = System.Drawing.Color.Empty;
            this.btnCancel.Size = new System.Drawing.Size(90, 31);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.btnSave.BackgroundSkin = "BlueButton";
            this.btnSave.Location = new System.Drawing.Point(196, 539);
            this.btnSave.Name = "btnSave";
            this.btnSave.ShadowColor = System.Drawing.Color.Empty;
            this.btnSave.Size = new System.Drawing.Size(90, 31);
            this.btnSave.TabIndex = 3;
            this.btnSave.Text = "Save";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // pLayout
            // 
            this.pLayout.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right) 
            | System.Windows.Forms.AnchorStyles.Bottom)));
            this.pLayout.AutoScroll = true;
            this.pLayout.FloatScrollBar = true;
            this.pLayout.GControls.Add(this.pnlAdd);
            this.pLayout.Location = new System.Drawing.Point(0, 137);
            this.pLayout.Name = "pLayout";
            this.pLayout.Padding = new System.Windows.Forms.Padding(16, 0, 20, 30);
            this.pLayout.ScrollBarSize = new System.Drawing.Size(8, 8);
            this.pLayout.Size = new System.Drawing.Size(398, 390);
            this.pLayout.TabIndex = 2;
            this.pLayout.TabStop = true;
            // 
            // pnlAdd
            // 
            this.pnlAdd.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlAdd.GControls.Add(this.btnAddField);
            this.pnlAdd.Location = new System.Drawing.Point(16, 0);
            this.pnlAdd.Name = "pnlAdd";
            this.pnlAdd.Size = new System.Drawing.Size(362, 34);
            // 
            // btnAddField
            // 
            this.btnAddField.Location = new System.Drawing.Point(3, 2);
            this.btnAddField.Name = "btnAddField";
            this.btnAddField.Size = new System.Drawing.Size(102, 30);
            this.btnAddField.Text = "Add Field";
            this.btnAddField.Click += new System.EventHandler(this.btnAddField_Click);
            // 
            // imgHead
            // 
            this.imgHead.Location = new System.Drawing.Point(17, 16);
            this.imgHead.Name = "imgHead";
            this.imgHead.Size = new System.Drawing.Size(104, 103);
            this.imgHead.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.imgHead.SkinName = "ImgContactEdit";
            this.imgHead.TabIndex = 5;
            this.imgHead.Click += new System.EventHandler(this.imgHead_Click);
            this.imgHead.MouseLeave += new System.EventHandler(this.imgHead_MouseLeave);
            this.imgHead.MouseHover += new System.EventHandler(this.imgHead_MouseHover);
            // 
            // btnEdit
            // 
            this.btnEdit.BackgroundSkin = "";
            this.btnEdit.ForeColor = System.Drawing.Color.White;
            this.btnEdit.Location = new System.Drawing.Point(1, 1);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.ShadowColor = System.Drawing.Color.Empty;
            this.btnEdit.Size = new System.Drawing.Size(52, 18);
            this.btnEdit.TabIndex = 1;
            this.btnEdit.Text = "Edit";
            this.btnEdit.UseSysBackground = false;
            this.btnEdit.Click += new System.EventHandler(this.imgHead_Click);
            this.btnEdit.MouseLeave += new System.EventHandler(this.imgHead_MouseLeave);
            this.btnEdit.MouseHover += new System.EventHandler(this.imgHead_MouseHover);
            // 
            // btnRemove
            // 
            this.btnRemove.BackgroundSkin = "";
            this.btnRemove.ForeColor = System.Drawing.Color.White;
            this.btnRemove.Location = new System.Drawing.Point(52, 1);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.ShadowColor = System.Drawing.Color.Empty;
            this.btnRemove.Size = new System.Drawing.Size(52, 18);
            this.btnRemove.TabIndex = 2;
            this.btnRemove.Text = "Remove";
            this.btnRemove.UseSysBackground = false;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            this.btnRemove.MouseLeave += new System.EventHandler(this.imgHead_MouseLeave);
            this.btnRemove.MouseHover += new System.EventHandler(this.imgHead_MouseHover);
            // 
            // pEditImage
            // 
            this.pEditImage.BackColor = System.Drawing.Color.Black;
            this.pEditImage.GControls.Add(this.btnEdit);
            this.pEditImage.GControls.Add(this.btnRemove);
            this.pEditImage.Location = new System.Drawing.Point(17, 98);
            this.pEditImage.Name = "pEditImage";
            this.pEditImage.Size = new System.Drawing.Size(104, 21);
            this.pEditImage.Visible = false;
            this.pEditImage.MouseLeave += new System.EventHandler(this.imgHead_MouseLeave);
            this.pEditImage.MouseHover += new System.EventHandler(this.imgHead_MouseHover);
            // 
            // menuField
            // 
            this.menuField.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1,
            this.toolStripMenuItem2,
            this.toolStripMenuItem3});
            this.menuField.Name = "menuField";
            this.menuField.ShowImageMargin = false;
            this.menuField.Size = new System.Drawing.Size(154, 70);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(153, 22);
            this.toolStripMenuItem1.Text = "toolStripMenuItem1";
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(153, 22);
            this.toolStripMenuItem2.Text = "toolStripMenuItem2";
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(153, 22);
            this.toolStripMenuItem3.Text = "toolStripMenuItem3";
            // 
            // ContactEditorPanelControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.btnSave);
            this.GControls.Add(this.btnCancel);
            this.GControls.Add(this.imgHead);
            this.GControls.Add(this.pLayout);
            this.GControls.Add(this.pEditImage);
            this.Name = "ContactEditorPanelControl";
            this.Size = new System.Drawing.Size(398, 582);
            this.pLayout.ResumeLayout(false);
            this.pnlAdd.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgHead)).EndInit();
            this.pEditImage.ResumeLayout(false);
            this.menuField.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
        #endregion

        private GImage imgHead;
        private GButton btnCancel;
        private GButton btnSave;
        /// <summary>
        /// Holds the phone, email and note editors plus any optional ones; the index fields above
        /// refer to positions in its Controls collection.
        /// </summary>
        private GPanel pLayout;
        private GButton btnEdit;
        private GButton btnRemove;
        private GPanel pEditImage;
        /// <summary>
        /// Its three designer items are placeholders that AddFieldMenuItem clears when LoadData
        /// runs.
        /// </summary>
        private ContextMenuStrip menuField;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripMenuItem toolStripMenuItem2;
        private ToolStripMenuItem toolStripMenuItem3;
        private GPanel pnlAdd;
        private GButton btnAddField;
    }
}
