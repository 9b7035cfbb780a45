/*
 * Shows one category of a contact's data as a read-only stack of rows, chosen by the EditorType
 * given at construction: phone numbers, emails, IM addresses, websites, dates, addresses,
 * organizations or notes. The constructor only stores the contact, device and type, and the rows
 * are built when the control loads. Short values go into ViewItemControl rows and combined or long
 * text goes into NoteViewItemControl rows, with labels taken from ContactUtil for the device and
 * label type. After the rows are added, the control's own height is set to fit them, or to zero
 * when nothing is shown.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Localization;

namespace IxtaDor.DeviceRes.Information.Contact {
    /// <summary>
    /// 联系人信息查看器控制器
    /// </summary>
    public class ContactDetailViewerControl : GUserControl {
        /// <summary>
        /// Device passed to every row and to ContactUtil, so that labels can be resolved for this
        /// device.
        /// </summary>
        private IMobileDevice device;
        private IContact contact;
        /// <summary>
        /// Selects which of the contact's collections CreateViewItem reads; it is set once and
        /// never changed.
        /// </summary>
        private EditorType editorType;
        private System.ComponentModel.IContainer components;
        private GImage imgSplit;

        /// <summary>
        /// 实例化 联系人信息查看器控制器
        /// </summary>
        /// <param name="contact">联系人</param>
        /// <param name="device">设备</param>
        /// <param name="editorType">联系人信息类型</param>
        public ContactDetailViewerControl( IContact contact, IMobileDevice device, EditorType editorType ) {
            InitializeComponent();
            this.device = device;
            this.contact = contact;
            this.editorType = editorType;
        }

        /// <summary>
        /// Rows are built here rather than in the constructor, so contact and editorType must be
        /// assigned before the control is loaded.
        /// </summary>
        protected override void OnLoad( EventArgs e ) {
            base.OnLoad( e );
            CreateViewItem( contact, editorType );
        }

        /// <summary>
        /// Each case walks one collection, adds one docked row per visible item and adds that row's
        /// height to a running total; the total then sets this control's height. An EditorType with
        /// no case adds nothing and leaves height at 0.
        /// </summary>
        private void CreateViewItem( IContact contact, EditorType editorType ) {
            int height = 0;
            switch ( editorType ) {
            case EditorType.PhoneNumber:
                foreach ( var item in contact.PhoneNumbers ) {
                    // Items marked Deleted or NotLoaded are skipped, so they neither get a row nor
                    // add to the height.
                    if ( item.ItemState == DataItemState.Deleted || item.ItemState == DataItemState.NotLoaded ) {
                        continue;
                    } else {
                        // The label is resolved from the item's raw name together with the device
                        // and the Phone label type; the value is shown as stored.
                        ViewItemControl control = new ViewItemControl( ContactUtil.Instance.GetContactPropertyName( item.Name, device, PropertyLabelType.Phone ), item.Value, device, contact, editorType );
                        control.Dock = DockStyle.Top;
                        this.GControls.Add( control );
                        height += control.Height;
                    }
                }
                break;
            case EditorType.Email:
                foreach ( var item in contact.Emails ) {
                    if ( item.ItemState == DataItemState.Deleted || item.ItemState == DataItemState.NotLoaded ) {
                        continue;
                    } else {
                        ViewItemControl control = new ViewItemControl( ContactUtil.Instance.GetContactPropertyName( item.Name, device, PropertyLabelType.Email ), item.Value, device, contact, editorType );
                        control.Dock = DockStyle.Top;
                        this.GControls.Add( control );
                        height += control.Height;

                    }
                }
                break;
            case EditorType.IM:
                foreach ( var item in contact.IMAddresses ) {
                    if ( item.ItemState == DataItemState.Deleted || item.ItemState == DataItemState.NotLoaded ) {
                        continue;
                    } else {
                        // The IM service provider is used as the label, unless it parses as an
                        // integer. In that case the item's name is resolved through ContactUtil
                        // instead, so "5" becomes a localized label while "Skype" is shown as is.
                        string name = item.ServiceProvider;
                        int value;
                        if ( Int32.TryParse( name, out value ) ) {
                            name = ContactUtil.Instance.GetContactPropertyName( item.Name, device, PropertyLabelType.IM );
                        }
                        ViewItemControl control = new ViewItemControl( name, item.Value, device, contact, editorType );
                        control.Dock = DockStyle.Top;
                        this.GControls.Add( control );
                        height += control.Height;
                    }
                }
                break;
            case EditorType.WebSite:
                foreach ( var item in contact.Websites ) {
                    if ( item.ItemState == DataItemState.Deleted || item.ItemState == DataItemState.NotLoaded ) {
                        continue;
                    } else {
                        // An empty or null website name falls back to the localized "Web site"
                        // text before the lookup, so the row never gets a blank key.
                        string key = item.Name;
                        if ( string.IsNullOrEmpty( key ) ) {
                            key = ML.GetText( "INF_Website", "Web site" );
                        }
                        ViewItemControl control = new ViewItemControl( ContactUtil.Instance.GetContactPropertyName( key, device, PropertyLabelType.Website ), item.Value, device, contact, editorType );
                        control.Dock = DockStyle.Top;
                        this.GControls.Add( control );
                        height += control.Height;
                    }
                }
                break;
            case EditorType.Date:
                foreach ( var item in contact.Dates ) {
                    if ( item.ItemState == DataItemState.Deleted || item.ItemState == DataItemState.NotLoaded ) {
                        continue;
                    } else {
                        string dateTime = string.Empty;
                        // A date whose year is 1604 is shown as month and day only. Other dates
                        // use the fixed invariant-culture "yyyy-MM-dd" format.
                        if ( item.Value.Year == 1604 ) {
                            dateTime = item.Value.ToString( "MM-dd" );
                        } else if ( item.Value >= DateTime.MinValue ) {
                            dateTime = item.Value.ToString( "yyyy-MM-dd", CultureInfo.InvariantCulture );
                        }
                        // The row is always created with EditorType.Date here, whatever editorType
                        // holds.
                        ViewItemControl control = new ViewItemControl( ContactUtil.Instance.GetContactPropertyName( item.Name, device, PropertyLabelType.Date ), dateTime, device, contact, EditorType.Date );
                        control.Dock = DockStyle.Top;
                        this.GControls.Add( control );
                        height += control.Height;
                    }
                }
                break;
            case EditorType.Address:
                foreach ( var item in contact.Addresses ) {
                    if ( item.ItemState == DataItemState.Deleted || item.ItemState == DataItemState.NotLoaded ) {
                        continue;
                    } else {
                        // Parts are joined with single spaces and only the outer ends are trimmed.
                        // Empty middle parts therefore leave double spaces, so street "A", an
                        // empty city, province "B" and country "C" become "A  B C".
                        string address = item.Street + " " + item.City + " " + item.Province + " " + item.Country;
                        NoteViewItemControl control = new NoteViewItemControl( ContactUtil.Instance.GetContactPropertyName( item.Name, device, PropertyLabelType.Address ), address.Trim() );
                        control.Dock = DockStyle.Top;
                        this.GControls.Add( control );
                        height += control.Height;
                    }
                }
                break;
            case EditorType.Organization:
                foreach ( var item in contact.Organizations ) {
                    if ( item.ItemState == DataItemState.Deleted || item.ItemState == DataItemState.NotLoaded ) {
                        continue;
                    } else {
                        // Company, department and title are joined the same way as address parts,
                        // and the result is shown in a multi-line note row.
                        string address = item.Company + " " + item.Department + " " + item.Title;
                        NoteViewItemControl control = new NoteViewItemControl( ContactUtil.Instance.GetContactPropertyName( item.Name, device, PropertyLabelType.Organization ), address.Trim() );
                        control.Dock = DockStyle.Top;
                        this.GControls.Add( control );
                        height += control.Height;
                    }
                }
                break;
            case EditorType.Note:
                foreach ( var item in contact.Notes ) {
                    if ( item.ItemState == DataItemState.Deleted || item.ItemState == DataItemState.NotLoaded ) {
                        continue;
                    } else {
                        // Notes carry no per-item label; every row gets the localized "Note" text.
                        NoteViewItemControl control = new NoteViewItemControl( ML.GetText( "INF_Note", "Note" ), item.Value );
                        control.Dock = DockStyle.Top;
                        this.GControls.Add( control );
                        height += control.Height;
                    }
                }
                break;
            }

            // Ten pixels plus the top padding are added below the rows. With two 30-pixel rows and
            // Padding.Top 0 the height is 70; with no visible rows it collapses to 0.
            if ( height > 0 ) {
                this.Height = height + this.Padding.Top + 10;
            } else {
                this.Height = 0;
            }
        }

        /// <summary>
        /// Disposes the designer container only when called from Dispose(), then lets the base
        /// control release the child rows.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            if ( disposing && components != null ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Creates the thin separator image across the top, anchored left and right so that it
        /// stretches with the control's width.
        /// </summary>
        private void InitializeComponent() {
            this.imgSplit = new GImage();
            ( ( System.ComponentModel.ISupportInitialize )this.imgSplit ).BeginInit();
            this.SuspendLayout();
            // 
            // imgSplit
            // 
            this.imgSplit.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.imgSplit.Location = new Point( 6, 0 );
            this.imgSplit.Name = "imgSplit";
            this.imgSplit.Size = new Size( 246, 2 );
            this.imgSplit.SkinName = "ContactInfoSplitImage";
            this.imgSplit.TabIndex = 1;
            // 
            // ContactDetailViewerControl
            // 
            this.AutoScaleDimensions = new SizeF( 96F, 96F );
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.GControls.Add( this.imgSplit );
            this.Margin = new Padding( 0 );
            this.Name = "ContactDetailViewerControl";
            this.Size = new Size( 259, 33 );
            ( ( System.ComponentModel.ISupportInitialize )this.imgSplit ).EndInit();
            this.ResumeLayout( false );
        }
    }
}
