/*
 * A combo box whose drop-down list mixes account header entries with checkable group entries.
 * Account entries are drawn as grey captions with a silver line along their top edge. The check
 * handler enforces selection rules based on each group's GroupID. Negative-ID entries are
 * exclusive and cannot be unchecked directly. Non-negative groups can be combined only within one
 * account, and unchecking the last one rechecks that account's negative-ID entry. While the
 * handler changes checks itself, it unsubscribes through ItemCheckControlEnabled so that those
 * changes do not re-enter it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using ZALRELIN.Device;
using WUL.GDI;
using WUL.Ctrls;

namespace IxtaDor.DeviceRes.Information.Contact
{
    public class GAccountComboBox : GComboBox
    {
        #region Constructors
        public GAccountComboBox()
        {
            // Subscribed here; ItemCheckControlEnabled later removes and re-adds this handler.
            DropDownListBox.ItemCheck += DropDownListBox_ItemCheck;
            DropDownListBox.ContentMargin = new Point(15, 0);
            DropDownListBox.AutoEllipsis = true;
            DropDownListBox.BackColor = Color.White;
        }
        #endregion

        #region Override Members
        protected override void OnDrawItem(SkinDrawItemEventArgs e)
        {
            // Account items get custom text drawing and turn default drawing off. The colours
            // below are then set for every item before the base drawing runs.
            AccountItem accountItem = e.Item as AccountItem;
            if(accountItem != null)
            {
                OnDrawAccountItem(e, accountItem);
            }
            e.BackColor = Global.HighlightNoFocusBackColor;
            e.ForeColor = this.ForeColor;
            base.OnDrawItem(e);
        }

        #endregion

        #region Draw Member
        private void OnDrawAccountItem(SkinDrawItemEventArgs e, AccountItem accountItem)
        {
            // The text is inset 2 pixels from the left and 1 from the top, drawn on a single line
            // and ellipsized at the end.
            Rectangle b = e.Bounds;
            e.ForeColor = SystemColors.GrayText;
            using (WindowsPen bPen = new WindowsPen(e.DC, Color.Silver))
            {
                e.WinGraphics.DrawLine(bPen, b.Location, new Point(b.Right, b.Top));
            }
            string text = accountItem.ToString();
            Rectangle bounds=Rectangle.FromLTRB(b.Left+2,b.Top+1,b.Right,b.Bottom);
            TextRenderer.DrawText(e.WinGraphics, text, e.Font, bounds, e.ForeColor, Color.Empty, TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.TextBoxControl | TextFormatFlags.EndEllipsis);
            e.DrawDefault = false;
        }
        #endregion

        #region Events Handling
        private void DropDownListBox_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // A non-group entry (an account header) cannot be checked. The check moves to the item
            // at index + 1, so a header must be followed by another item.
            GroupItem item = Items[e.Index] as GroupItem;
            if(item == null)
            {
                e.NewValue = CheckState.Unchecked;
                DropDownListBox.SetItemChecked(e.Index + 1, true);
                return;
            }

            // Turning this off detaches the handler, so the SetItemChecked calls below do not
            // re-enter it; it is reattached at the end.
            ItemCheckControlEnabled = false;
            if(e.NewValue == CheckState.Checked)
            {
                //Normal group or All contact
                if(item.ContactNodeData.GroupID < 0)
                {
                    // Checking a negative-ID entry unchecks every other item.
                    for(int i = 0; i < Items.Count; i++)
                    {
                        if(i != e.Index)
                        {
                            DropDownListBox.SetItemChecked(i, false);
                        }
                    }
                }
                else
                {//Exchange group
                    // Checking a non-negative group unchecks all negative-ID entries and any group
                    // of another account. For example, checking Work in account A keeps Home of A
                    // but unchecks B's groups.
                    for(int i = 0; i < Items.Count; i++)
                    {
                        GroupItem groupItem = Items[i] as GroupItem;
                        if(groupItem != null && i != e.Index)
                        {
                            if(groupItem.ContactNodeData.GroupID < 0 || 
                                groupItem.ContactNodeData.AccountName != item.ContactNodeData.AccountName)
                            {
                                DropDownListBox.SetItemChecked(i, false);
                            }
                        }
                    }
                }
            }
            else
            {
                // Unchecking a negative-ID entry is refused by restoring its current value.
                if(item.ContactNodeData.GroupID < 0)	//Normal group or All Contact
                {
                    e.NewValue = e.CurrentValue;
                }
                else
                {
                    // When only one item is checked, i.e. the one being unchecked, the negative-ID
                    // entry whose account name matches is checked, so the selection never ends up
                    // empty.
                    if(DropDownListBox.CheckedItems.Count == 1)
                    {
                        for(int i = 0; i < Items.Count; i++)
                        {
                            GroupItem groupItem = Items[i] as GroupItem;
                            if(groupItem != null && groupItem.AccountItem != null && 
                                groupItem.AccountItem.Name == item.AccountItem.Name && groupItem.ContactNodeData.GroupID < 0)
                            {
                                DropDownListBox.SetItemChecked(i, true);	//Uncheck a Exchange group
                                break;
                            }
                        }
                    }
                }
            }
            ItemCheckControlEnabled = true;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The setter always removes the handler first, so setting true repeatedly never subscribes
        /// it twice.
        /// </summary>
        public bool ItemCheckControlEnabled
        {
            get
            {
                return itemCheckControlEnabled;
            }
            set
            {
                itemCheckControlEnabled = value;
                DropDownListBox.ItemCheck -= DropDownListBox_ItemCheck;
                if(value)
                {
                    DropDownListBox.ItemCheck += DropDownListBox_ItemCheck;
                }
            }
        }
        #endregion

        #region Variables
        private bool itemCheckControlEnabled = true;
        #endregion

        /// <summary>
        /// Holds an account name and type. The display text comes from ContactUtil on the first
        /// ToString and is cached; an empty result is looked up again on each call.
        /// </summary>
        public class AccountItem
        {
            public AccountItem(string name, string type)
            {
                this.name = name;
                this.type = type;
            }

            public string Name
            {
                get
                {
                    return name;
                }
            }

            public string Type
            {
                get
                {
                    return type;
                }
            }

            public override string ToString()
            {
                if(string.IsNullOrEmpty(displayName))
                {
                    displayName = ContactUtil.Instance.GetAccountTypeDisplayName(type, name);
                }
                return displayName;
            }

            private string name;
            private string type;
            private String displayName;
        }

        /// <summary>
        /// A group entry. Its ContactNodeData supplies the GroupID and AccountName used by the
        /// check rules, and AccountItem is null when the two-argument constructor is used. It
        /// displays as its name.
        /// </summary>
        public class GroupItem
        {
            public GroupItem(string name, ContactNodeData data) : this(name, null, data)
            {
            }

            public GroupItem(string name, AccountItem accountItem, ContactNodeData data)
            {
                this.name = name;
                this.contactNodeData = data;
                this.accountItem = accountItem;
            }

            public string Name
            {
                get
                {
                    return name;
                }
            }

            public ContactNodeData ContactNodeData
            {
                get
                {
                    return contactNodeData;
                }
            }

            public AccountItem AccountItem
            {
                get
                {
                    return accountItem;
                }
            }

            public override string ToString()
            {
                return Name;
            }

            private string name;
            private ContactNodeData contactNodeData;
            private AccountItem accountItem;
        }
    }
}
