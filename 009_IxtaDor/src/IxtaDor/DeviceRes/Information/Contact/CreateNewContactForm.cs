/*
 * Dialog that hosts a ContactEditorPanelControl either to create a contact (optionally in a group
 * or prefilled with a phone number) or to edit an existing one. All public constructors funnel
 * into one private constructor that builds the editor and subscribes to its Save and Cancel
 * events. A save stores the contact passed as the event sender and sets DialogResult to OK, while
 * a cancel sets it to Cancel. Callers read CurrentContact and GroupID after the dialog closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Localization;

namespace IxtaDor.DeviceRes.Information.Contact {
    /// <summary>
    /// 新建联系人窗体
    /// </summary>
    public class CreateNewContactForm : BaseForm {
        /// <summary>
        /// Null while creating, the edited contact while editing, and replaced by the saved contact
        /// after Save fires.
        /// </summary>
        private ZALRELIN.Device.IContact contact;
        /// <summary>
        /// Only the group constructor sets this; forms created any other way report GroupID 0.
        /// </summary>
        private int groupId;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// 实例化 新建联系人窗体
        /// </summary>
        /// <param name="device">设备</param>
        /// <param name="groupId">分组Id</param>
        public CreateNewContactForm( ZALRELIN.Device.IMobileDevice device, int groupId )
            : this( device, null, string.Empty ) {
            // Assigned after the chained constructor has already built the editor, so the editor
            // itself never receives the group id.
            this.groupId = groupId;
        }

        /// <summary>
        /// 实例化 新建联系人窗体
        /// </summary>
        /// <param name="device">设备</param>
        /// <param name="phoneNumber">电话号码</param>
        public CreateNewContactForm( ZALRELIN.Device.IMobileDevice device, string phoneNumber )
            : this( device, null, phoneNumber ) {
        }

        /// <summary>
        /// 实例化 编辑联系人窗体
        /// </summary>
        /// <param name="device">设备</param>
        /// <param name="contact">待编辑的联系人</param>
        public CreateNewContactForm( ZALRELIN.Device.IMobileDevice device, ZALRELIN.Device.IContact contact )
            : this( device, contact, string.Empty ) {
        }

        /// <summary>
        /// The editor fills the client area. SetNameEditorBounds is called after the editor is
        /// added to GControls, once it has a parent and a docked size.
        /// </summary>
        private CreateNewContactForm( ZALRELIN.Device.IMobileDevice device, ZALRELIN.Device.IContact contact, string phoneNumber ) {
            InitializeComponent();
            this.contact = contact;
            ContactEditorPanelControl editor = new ContactEditorPanelControl( device, contact, phoneNumber );
            editor.Dock = DockStyle.Fill;
            editor.Save += editor_Save;
            editor.Cancel += editor_Cancel;
            this.GControls.Add( editor );
            editor.SetNameEditorBounds();
        }

        /// <summary>
        /// 分组Id
        /// </summary>
        public int GroupID { get { return this.groupId; } }

        /// <summary>
        /// 新建联系人或编辑后的新联系人
        /// </summary>
        public ZALRELIN.Device.IContact CurrentContact { get { return this.contact; } }

        /// <summary>
        /// Setting DialogResult on a form shown with ShowDialog closes it and returns Cancel to the
        /// caller.
        /// </summary>
        private void editor_Cancel( object sender, EventArgs e ) {
            this.DialogResult = DialogResult.Cancel;
        }

        private void editor_Save( object sender, EventArgs e ) {
            // The editor passes the saved contact as the sender; if the sender is not an IContact,
            // CurrentContact becomes null while the result is still OK.
            this.contact = sender as ZALRELIN.Device.IContact;
            this.DialogResult = DialogResult.OK;
        }

        private void CreateNewContactForm_Load( object sender, EventArgs e ) {
            // The title depends on whether a contact was passed in, so it reads "Add Contact" for
            // a new contact and "Editor Contact" when editing.
            this.Text = contact == null ? ML.GetText( "INF_AddContact", "Add Contact" ) : ML.GetText( "INF_EditorContact", "Editor Contact" );
        }

        protected override void Dispose( bool disposing ) {
            if ( disposing && components != null ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent() {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF( 96F, 96F );
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size( 416, 522 );
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.FullSkin = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CreateNewContactForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Add new contact";
            this.Load += new EventHandler( this.CreateNewContactForm_Load );
            this.ResumeLayout( false );
        }
    }
}
