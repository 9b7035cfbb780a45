/*
 * Shows one local contact as a three-column row: a selection checkbox, a name column with photo,
 * favorite star and cloud icon, and a phone column. The constructor builds the controls, fills
 * them through RefreshContactInfo and then hides controls by device platform. RefreshContactInfo
 * is the single place that copies contact data into the labels and into the cached ContactName,
 * PhoneNumber, Email and GroupName strings. Ticking the star writes Favorited back to the contact
 * and raises the static FavorChecked callback, which all rows share.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using WUL.Ctrls;
using ZALRELIN.Device;
using WUL.Tools;
using IxtaDor.DeviceRes.Information.Contact;
namespace IxtaDor.DeviceRes.Information.Contact
{
    /// <summary>
    /// ListViewItem class of local contacts
    /// </summary>
    public class ContactListItem : GCustomListViewItem
    {
        /// <summary>
        /// When the favorite checkbox state is changed.
        /// </summary>
        public static Action<IContact> FavorChecked;
        private IContact contact;
        private GCheckBox cbSelect;
        private GCustomListViewSubItem checkBoxItem;
        private GCheckBox cbFavor;
        private GCustomListViewSubItem nameItem;
        private GImage imgPhoto;
        private GLabel lblContactName;
        private GLabel lblPhoneNumber;
        /// <summary>
        /// Overlay drawn at the same location and size as imgPhoto; it is shown only while a real
        /// photo is displayed.
        /// </summary>
        private GImage imgMask;
        private GCustomListViewSubItem phoneItem;
        private GImage imgCloudType;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="contact"></param>
        public ContactListItem(IContact contact, bool isiCloudAccount)
        {
            // Controls must exist before RefreshContactInfo writes to them, and contact must be
            // set before it is read.
            InitializeComponent();
            this.contact = contact;
            this.RefreshContactInfo();
            // On non-Android devices the star is hidden and the name slides left by the star's
            // width (57 - 15 = 42), so no gap is left.
            if (MainForm.CurrentDevice.DeviceInfo.OSPlatform != MobilePlatformID.Android)
            {
                this.cbFavor.Visible = false;
                this.lblContactName.Left = this.lblContactName.Left - this.cbFavor.Width;
                this.imgCloudType.Visible = isiCloudAccount;
            }
            else
            {
                // On Android the cloud icon is never shown, whatever isiCloudAccount says.
                this.imgCloudType.Visible = false;
            }
        }

        /// <summary>
        /// Get the contact contained in this list item.
        /// </summary>
        public IContact Contact
        {
            get
            {
                return this.contact;
            }
        }

        /// <summary>
        /// Snapshot taken by RefreshContactInfo, so it is stale until that method runs again after
        /// the contact changes.
        /// </summary>
        public string PhoneNumber
        {
            get;
            private set;
        }

        public string Email
        {
            get;
            private set;
        }

        public string ContactName
        {
            get;
            private set;
        }

        public string AccountTag
        {
            get;
            private set;
        }

        /// <summary>
        /// get the contact's Favorited info,two value, true and false
        /// </summary>
        public bool Favorited
        {
            // Read live from the contact, unlike the cached string properties.
            get
            {
                return this.contact.Favorited;
            }
        }

        public string GroupName
        {
            get;
            private set;
        }

        /// <summary>
        /// Return the checkbox control to support item-selection.
        /// </summary>
        /// <returns></returns>
        protected override GCheckBox InitCheckBox()
        {
            // Gives the base list item the checkbox that drives row selection.
            return cbSelect;
        }

        /// <summary>
        /// Get or set whether contact's info is changed.
        /// </summary>
        public bool ContactInfoChanged
        {
            get;
            set;
        }

        /// <summary>
        /// Get or set imgMask's StateIndex
        /// </summary>
        public int MaskStateIndex
        {
            get
            {
                return imgMask.StateIndex;
            }
            set
            {
                imgMask.StateIndex = value;
            }
        }

        /// <summary>
        /// set imgMask's stateindex property
        /// </summary>
        public int imagegMaskStateIndex
        {
            // Write-only setter for the same imgMask.StateIndex that MaskStateIndex exposes.
            set
            {
                imgMask.StateIndex = value;
            }
        }

        /// <summary>
        /// Get the first phone number of the contact.
        /// </summary>
        /// <returns></returns>
        private string GetDisplayPhoneNumber()
        {
            // Among numbers with at least one digit, the lowest Primary value wins, and ties keep
            // the earlier one. Example: "abc"(0), "555"(2), "123"(1) skips "abc", takes "555",
            // then replaces it with "123".
            IContactNormalProperty firstPhone = null;
            foreach (IContactNormalProperty phone in contact.PhoneNumbers)
            {
                if (firstPhone == null && StringContainDigit(phone.Value))
                {
                    firstPhone = phone;
                }
                else if (StringContainDigit(phone.Value) && firstPhone.Primary > phone.Primary)
                {
                    firstPhone = phone;
                }
            }
            // If no number contains a digit, the first entry is used as is; with no numbers the
            // result is an empty string.
            if (firstPhone == null && contact.PhoneNumbers.Count > 0)
            {
                firstPhone = contact.PhoneNumbers[0];
            }
            if (firstPhone != null)
            {
                return firstPhone.Value;
            }
            return string.Empty;
        }

        /// <summary>
        /// Determine a string if contains number
        /// </summary>
        /// <param name="value">String to be determine</param>
        /// <returns>return true if the string contains number</returns>
        private static bool StringContainDigit(string value)
        {
            // Null or empty gives false; otherwise it returns true on the first char.IsDigit
            // match, which covers any Unicode decimal digit.
            if (!string.IsNullOrEmpty(value))
            {
                foreach (char chPhone in value)
                {
                    try
                    {
                        if(char.IsDigit(chPhone))
                        {
                            return true;
                        }
                    }
                    catch(Exception e)
                    {
                        Trace.WriteLine(e);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Get the first email of the contact.
        /// </summary>
        /// <returns></returns>
        private string GetDisplayEmail()
        {
            // Same lowest-Primary choice as for phones, but without the digit filter, so the first
            // email wins ties.
            IContactNormalProperty firstEmail = null;
            foreach (IContactNormalProperty email in contact.Emails)
            {
                if (firstEmail == null)
                {
                    firstEmail = email;
                }
                else if (firstEmail.Primary > email.Primary)
                {
                    firstEmail = email;
                }
            }
            if (firstEmail != null)
            {
                return firstEmail.Value;
            }
            return string.Empty;
        }

        /// <summary>
        /// Get the group strings of the contact.
        /// </summary>
        /// <returns></returns>
        private string[] GetGroups()
        {
            if (contact.Groups.Count > 0)
            {
                List<string> groupList = new List<string>();
                foreach (IContactGroupProperty group in contact.Groups)
                {
                    groupList.Add(group.Name);
                }
                return groupList.ToArray();
            }
            // Returns null, not an empty array, when there are no groups; FormatGroup turns that
            // into an empty string.
            return null;
        }

        /// <summary>
        /// Format an array of group into a string
        /// </summary>
        /// <param name="groupArray"></param>
        /// <returns></returns>
        private string FormatGroup(string[] groupArray)
        {
            if (groupArray != null && groupArray.Length > 0)
            {
                StringBuilder sb = new StringBuilder();
                // Joins names with ", " and none after the last, so ["Family", "Work"] gives
                // "Family, Work".
                for (int i = 0; i < groupArray.Length; i++)
                {
                    sb.Append(groupArray[i]);
                    if (i < groupArray.Length - 1)
                    {
                        sb.Append(", ");
                    }
                }
                return sb.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Refresh the contents of the contact item.
        /// </summary>
        public void RefreshContactInfo()
        {
            // The handler is detached while Checked is set from the contact, so a refresh doesn't
            // edit the contact or raise FavorChecked. Re-adding it leaves the one subscription
            // made in InitializeComponent.
            cbFavor.CheckStateChanged -= ckbFavor_CheckStateChanged;

            cbFavor.Checked = contact.Favorited;
            cbFavor.CheckStateChanged += ckbFavor_CheckStateChanged;

            lblContactName.Text = ContactUtil.Instance.GetDisplayName(contact, true);
            lblPhoneNumber.Text = this.GetDisplayPhoneNumber();
            this.DisplayHeadImage();

            //Can not use the Text property of those labels.
            ContactName = ContactUtil.Instance.GetDisplayName(contact, true);
            PhoneNumber = GetDisplayPhoneNumber();
            Email = GetDisplayEmail();
            GroupName = FormatGroup(GetGroups());

        }

        /// <summary>
        /// Show contact's head picture
        /// if the picture is broken,show the default picture
        /// </summary>
        private void DisplayHeadImage()
        {
            // The previous image is cleared first, so a failed decode never leaves another photo
            // showing.
            this.imgPhoto.Image = null;
            if (contact != null && contact.PictureData != null)
            {
                // An empty skin lets the decoded bitmap show in place of the default skin image.
                this.imgPhoto.SkinName = "";
                MemoryStream ms = new MemoryStream(this.contact.PictureData);
                try
                {
                    this.imgPhoto.Image = Image.FromStream(ms);
                    this.imgMask.Visible = true;
                }
                catch
                {
                    // Picture data that can't be decoded falls back to the default contact skin,
                    // and the mask is hidden, as when there is no picture.
                    imgPhoto.SkinName = "ImgContactSmall";
                    imgMask.Visible = false;
                }
                finally
                {
                    ms.Dispose();
                }
            }
            else
            {
                imgPhoto.SkinName = "ImgContactSmall";
                imgMask.Visible = false;
            }
        }

        /// <summary>
        ///  change the state of favorite checkbox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ckbFavor_CheckStateChanged(object sender, CheckStateChangedEventArgs e)
        {
            // The new state is written inside a BeginEdit/EndEdit pair, and only then are
            // listeners told.
            contact.BeginEdit();
            contact.Favorited = cbFavor.Checked;
            contact.EndEdit();
            if (FavorChecked != null)
            {
                FavorChecked(contact);
            }
        }
        /// <summary>
        /// Builds the 32-wide checkbox column, the 275-wide name column and the 254-wide phone
        /// column, and adds them as sub-items in that order.
        /// </summary>
        private void InitializeComponent()
        {
            this.cbSelect = new WUL.Ctrls.GCheckBox();
            this.checkBoxItem = new WUL.Ctrls.GCustomListViewSubItem();
            this.cbFavor = new WUL.Ctrls.GCheckBox();
            this.nameItem = new WUL.Ctrls.GCustomListViewSubItem();
            this.imgPhoto = new WUL.Ctrls.GImage();
            this.lblContactName = new WUL.Ctrls.GLabel();
            this.imgMask = new WUL.Ctrls.GImage();
            this.imgCloudType = new WUL.Ctrls.GImage();
            this.lblPhoneNumber = new WUL.Ctrls.GLabel();
            this.phoneItem = new WUL.Ctrls.GCustomListViewSubItem();
            this.checkBoxItem.SuspendLayout();
            this.nameItem.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgPhoto)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgMask)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgCloudType)).BeginInit();
            this.phoneItem.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbSelect
            // 
            this.cbSelect.AutoSize = true;
            this.cbSelect.ContentLayout = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbSelect.Cursor = System.Windows.Forms.Cursors.Default;
            this.cbSelect.Location = new System.Drawing.Point(3, 8);
            this.cbSelect.Name = "cbSelect";
            this.cbSelect.Size = new System.Drawing.Size(21, 21);
            this.cbSelect.Spacing = 0;
            this.cbSelect.TabStop = true;
            // 
            // checkBoxItem
            // 
            this.checkBoxItem.GControls.Add(this.cbSelect);
            this.checkBoxItem.Name = "checkBoxItem";
            this.checkBoxItem.Padding = new System.Windows.Forms.Padding(0);
            this.checkBoxItem.Width = 32;
            // 
            // cbFavor
            // 
            this.cbFavor.AutoSize = true;
            this.cbFavor.Cursor = System.Windows.Forms.Cursors.Default;
            this.cbFavor.Location = new System.Drawing.Point(36, 11);
            this.cbFavor.Name = "cbFavor";
            this.cbFavor.Size = new System.Drawing.Size(15, 15);
            this.cbFavor.SkinName = "FavorCheckbox";
            this.cbFavor.TabStop = true;
            this.cbFavor.CheckStateChanged += new WUL.Ctrls.CheckStateChangedEventHandler(this.ckbFavor_CheckStateChanged);
            // 
            // nameItem
            // 
            this.nameItem.BackColor = System.Drawing.Color.Transparent;
            this.nameItem.GControls.Add(this.imgPhoto);
            this.nameItem.GControls.Add(this.cbFavor);
            this.nameItem.GControls.Add(this.lblContactName);
            this.nameItem.GControls.Add(this.imgMask);
            this.nameItem.GControls.Add(this.imgCloudType);
            this.nameItem.Name = "nameItem";
            this.nameItem.Width = 275;
            // 
            // imgPhoto
            // 
            this.imgPhoto.BackColor = System.Drawing.Color.Transparent;
            this.imgPhoto.Location = new System.Drawing.Point(6, 5);
            this.imgPhoto.Name = "imgPhoto";
            this.imgPhoto.Size = new System.Drawing.Size(26, 26);
            this.imgPhoto.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.imgPhoto.SkinName = "ImgContactTiny";
            // 
            // lblContactName
            // 
            this.lblContactName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblContactName.AutoEllipsis = true;
            this.lblContactName.Location = new System.Drawing.Point(57, 8);
            this.lblContactName.Name = "lblContactName";
            this.lblContactName.Size = new System.Drawing.Size(201, 21);
            this.lblContactName.Text = "ContactName";
            this.lblContactName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblContactName.WordWrap = false;
            // 
            // imgMask
            // 
            this.imgMask.BackColor = System.Drawing.Color.Transparent;
            this.imgMask.Location = new System.Drawing.Point(6, 5);
            this.imgMask.Name = "imgMask";
            this.imgMask.Size = new System.Drawing.Size(26, 26);
            this.imgMask.SkinName = "MaskThumb";
            this.imgMask.TabIndex = 1;
            // 
            // imgCloudType
            // 
            this.imgCloudType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.imgCloudType.Location = new System.Drawing.Point(256, 10);
            this.imgCloudType.Name = "imgCloudType";
            this.imgCloudType.Size = new System.Drawing.Size(16, 16);
            this.imgCloudType.SkinName = "imgCloud";
            this.imgCloudType.TabIndex = 2;
            // 
            // lblPhoneNumber
            // 
            this.lblPhoneNumber.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblPhoneNumber.AutoEllipsis = true;
            this.lblPhoneNumber.Location = new System.Drawing.Point(7, 8);
            this.lblPhoneNumber.Name = "lblPhoneNumber";
            this.lblPhoneNumber.Size = new System.Drawing.Size(244, 21);
            this.lblPhoneNumber.Text = "PhoneNumber";
            this.lblPhoneNumber.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // phoneItem
            // 
            this.phoneItem.GControls.Add(this.lblPhoneNumber);
            this.phoneItem.Name = "phoneItem";
            this.phoneItem.Width = 254;
            // 
            // ContactListItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.phoneItem);
            this.GControls.Add(this.checkBoxItem);
            this.GControls.Add(this.nameItem);
            this.Name = "ContactListItem";
            this.Size = new System.Drawing.Size(567, 36);
            this.SubItems.Add(this.checkBoxItem);
            this.SubItems.Add(this.nameItem);
            this.SubItems.Add(this.phoneItem);
            this.View = System.Windows.Forms.View.Details;
            this.checkBoxItem.ResumeLayout(false);
            this.checkBoxItem.PerformLayout();
            this.nameItem.ResumeLayout(false);
            this.nameItem.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgPhoto)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgMask)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgCloudType)).EndInit();
            this.phoneItem.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
