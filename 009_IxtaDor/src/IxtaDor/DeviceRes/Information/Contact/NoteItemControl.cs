/*
 * One editable note on the contact editor, made of a multi-line text box and a remove button. The
 * constructor shows the existing note's text if one was passed. Save reconciles the box with the
 * device data: it adds a note when text is entered and none exists, deletes the note when the text
 * is cleared, and otherwise updates the value inside BeginEdit/EndEdit. The remove button deletes
 * the note at once and raises ItemRemoved so that the host can drop this control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Localization;

namespace IxtaDor.DeviceRes.Information.Contact {
    /// <summary>
    /// 联系人编辑界面备忘项
    /// </summary>
    public class NoteItemControl : GUserControl, IItemEditor {
        /// <summary>
        /// Null for a newly added, unsaved note; Save sets it once a note is created on the
        /// contact.
        /// </summary>
        private ZALRELIN.Device.IContactStringProperty noteProperty;
        private ZALRELIN.Device.IContact contact;
        private IMobileDevice device;
        private System.ComponentModel.IContainer components;
        private GButton btnDelete;
        private GTextBox txtNote;

        /// <summary>
        /// 是否允许使用 添加新区域 的提示UI
        /// </summary>
        public bool IsAddNewItemAllowed { get { return false; } }
        /// <summary>
        /// 移除事件，当界面上`-`按钮被点击时触发
        /// </summary>
        public event EventHandler ItemRemoved;

        /// <summary>
        /// 实例化 联系人编辑界面备忘项
        /// </summary>
        /// <param name="contact">联系人</param>
        /// <param name="device">设备</param>
        /// <param name="note">编辑的备忘项</param>
        public NoteItemControl( ZALRELIN.Device.IContact contact, IMobileDevice device, ZALRELIN.Device.IContactStringProperty note ) {
            InitializeComponent();
            this.contact = contact;
            this.device = device;
            this.noteProperty = note;
            LoadData( contact );
        }

        /// <summary>
        /// 保存界面上新联系人信息
        /// </summary>
        /// <param name="newContact"></param>
        /// <returns>如果保存成功返回true，否则返回false</returns>
        public bool Save( ZALRELIN.Device.IContact newContact ) {
            // Every path through Save returns true, including the ones that change nothing.
            if ( this.txtNote == null ) {
                return true;
            }
            // For a contact being created, the stored contact is null until the caller passes the
            // new one here; with neither available, nothing is written.
            if ( this.contact == null ) {
                this.contact = newContact;
                if ( this.contact == null ) {
                    return true;
                }
            }
            // Text is trimmed before it is stored or compared, so whitespace-only input counts as
            // empty.
            string text = this.txtNote.Text.Trim();
            if ( this.txtNote.Text.Trim().Length > 0 ) {
                if ( this.noteProperty == null ) {
                    // After Add, the property already holds the text, so the comparison below
                    // finds no change and skips the edit.
                    this.noteProperty = this.contact.Notes.Add( text );
                }
            } else {
                // Clearing the box deletes an existing note and returns at once. Empty text with
                // no existing note writes nothing.
                if ( this.noteProperty != null ) {
                    this.noteProperty.Delete();
                    return true;
                }
            }
            // The value is rewritten only when it changed: a stored "abc" with the box holding "
            // abd " becomes "abd", while " abc " leaves the note untouched.
            if ( this.noteProperty != null && this.noteProperty.Value != text ) {
                this.noteProperty.BeginEdit();
                this.noteProperty.Value = text;
                this.noteProperty.EndEdit();
            }
            return true;
        }

        /// <summary>
        /// 加载联系人信息
        /// </summary>
        /// <param name="contact"></param>
        public void LoadData( ZALRELIN.Device.IContact contact ) {
            // Replaces the stored contact and shows the localized placeholder; the text is filled
            // only when a note property exists.
            this.contact = contact;
            this.txtNote.PlaceHolderText = ContactUtil.Instance.Note;
            if ( this.noteProperty != null ) {
                this.txtNote.Text = this.noteProperty.Value;
            }
        }

        /// <summary>
        /// The delete reaches the device data right away, before any Save, and the event is raised
        /// with null EventArgs.
        /// </summary>
        private void btnDelete_Click( object sender, EventArgs e ) {
            if ( noteProperty != null ) {
                noteProperty.Delete();
            }
            if ( ItemRemoved != null ) {
                ItemRemoved( this, null );
            }
        }

        protected override void Dispose( bool disposing ) {
            if ( disposing && components != null ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent() {
            this.btnDelete = new GButton();
            this.txtNote = new GTextBox();
            this.SuspendLayout();
            // 
            // btnDelete
            // 
            this.btnDelete.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnDelete.BackgroundSkin = "BtnRemoveContactItem";
            this.btnDelete.Location = new Point( 330, 64 );
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new Size( 15, 15 );
            this.btnDelete.TabIndex = 3;
            this.btnDelete.Click += new EventHandler( this.btnDelete_Click );
            // 
            // txtNote
            // 
            this.txtNote.AcceptsReturn = true;
            this.txtNote.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtNote.AutoSize = false;
            this.txtNote.Location = new Point( 0, 1 );
            this.txtNote.MaxLength = 1000;
            this.txtNote.Multiline = true;
            this.txtNote.Name = "txtNote";
            this.txtNote.ScrollBars = RichTextBoxScrollBars.Vertical;
            this.txtNote.Size = new Size( 320, 78 );
            this.txtNote.TabStop = true;
            // 
            // NoteItemControl
            // 
            this.AutoScaleDimensions = new SizeF( 96F, 96F );
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.GControls.Add( this.btnDelete );
            this.GControls.Add( this.txtNote );
            this.Name = "NoteItemControl";
            this.Padding = new Padding( 5, 0, 5, 0 );
            this.Size = new Size( 352, 83 );
            this.ResumeLayout( false );
        }
    }
}
