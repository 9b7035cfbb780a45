/*
 * Row control for a contact list: a designer-built item holding a checkbox cell, a name cell and a
 * number cell, shown in Details view. The base class obtains its checkbox through InitCheckBox.
 * The two-argument constructor runs the designer setup first, so the cells exist before it fills
 * them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;

namespace IxtaDor.DeviceRes.Information.SMS
{
    public class ContactListItem:GCustomListViewItem
    {
        private IContainer components;
        private GCustomListViewSubItem subItemCheck;
        private GCheckBox chkName;
        private GCustomListViewSubItem NameItem;
        private GCustomListViewSubItem NumberItem;

        public ContactListItem()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Supplies chkName, the checkbox placed inside the first 30-pixel cell, as the item's
        /// checkbox.
        /// </summary>
        protected override GCheckBox InitCheckBox()
        {
            return chkName;
        }

        public ContactListItem(String name, String number) :
            this()
        {
            // Newlines become spaces so that a multi-line contact name stays on the single
            // 27-pixel row.
            NameItem.Text = name.Replace("\n", " ");
            NumberItem.Text = number;
        }

        protected override void Dispose(bool disposing)
        {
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
            this.subItemCheck = new WUL.Ctrls.GCustomListViewSubItem();
            this.chkName = new WUL.Ctrls.GCheckBox();
            this.NameItem = new WUL.Ctrls.GCustomListViewSubItem();
            this.NumberItem = new WUL.Ctrls.GCustomListViewSubItem();
            this.subItemCheck.SuspendLayout();
            this.SuspendLayout();
            // 
            // subItemCheck
            // 
            this.subItemCheck.GControls.Add(this.chkName);
            this.subItemCheck.Name = "subItemCheck";
            this.subItemCheck.TabIndex = 1;
            this.subItemCheck.Width = 30;
            // 
            // chkName
            // 
            this.chkName.ContentLayout = System.Drawing.ContentAlignment.MiddleCenter;
            this.chkName.Location = new System.Drawing.Point(1, 2);
            this.chkName.Name = "chkName";
            this.chkName.Size = new System.Drawing.Size(27, 23);
            this.chkName.Spacing = 0;
            this.chkName.TabStop = true;
            // 
            // NameItem
            // 
            this.NameItem.Name = "NameItem";
            this.NameItem.TabIndex = 2;
            this.NameItem.Width = 200;
            // 
            // NumberItem
            // 
            this.NumberItem.Name = "NumberItem";
            this.NumberItem.TabIndex = 4;
            this.NumberItem.Width = 200;
            // 
            // ContactListItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.subItemCheck);
            this.GControls.Add(this.NameItem);
            this.GControls.Add(this.NumberItem);
            this.Name = "ContactListItem";
            this.Size = new System.Drawing.Size(450, 27);
            this.SubItems.Add(this.subItemCheck);
            this.SubItems.Add(this.NameItem);
            this.SubItems.Add(this.NumberItem);
            this.View = System.Windows.Forms.View.Details;
            this.subItemCheck.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
