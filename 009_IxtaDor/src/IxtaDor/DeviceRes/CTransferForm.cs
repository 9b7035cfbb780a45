/*
 * Shows a file and message transfer panel for a connected mobile device, and sends text or files
 * to it. InitData gets the current socket device, subscribes to its incoming data and loads saved
 * history for that device ID on a background task. Sent and received entries become list rows:
 * sent entries use the non-P item classes and received ones use the P classes. Images are told
 * apart from other documents by file extension. The IsOnline setter enables or disables the send
 * controls and reloads data when the device or online state changes. Attachments come from the
 * picker button or from dropping one file onto the overlay, and both paths go through SendFile.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using ZALRELIN.Device;
using ZALRELIN.Device.SocketDevice;
using WUL.Ctrls;
using WUL.Core;
using ZALRELIN.UI.Main;
using Syromex.Common.Register;

namespace IxtaDor.DeviceRes
{
    /// <summary>
    /// Lets the control appear in the Windows Forms designer toolbox.
    /// </summary>
    [System.ComponentModel.ToolboxItem(true)]
    public class CTransferForm : GUserControl {

        /// <summary>
        /// Set by InitData from the main form's socket device, and stays null until a device
        /// exists. The send, file and resend paths use it without checking it first.
        /// </summary>
        private IMobileSocketDevice device;

        /// <summary>
        /// Backing field for IsOnline. SendFile and the Return key only act when it is true.
        /// </summary>
        private bool isOnline;

        /// <summary>
        /// Records how the current files were chosen. The picker sets "Click_Attachmen" and a drop
        /// sets "Drag_And_Drop". SendFile copies it onto each sent row, and history loading copies
        /// it onto sent document rows.
        /// </summary>
        private string sourceTag;

        private System.ComponentModel.IContainer components;
        private GPanel pnlInfo;
        private GButton btnAppendix;
        private GButton btnSend;
        private GPanel pnlGetStarted;
        private GImage imgIcon;
        private GLabel labTips;
        private GLabel labText;
        private GLabel labInfo;
        private GPanel pnlNoFile;
        private GImage imgNoFile;
        private GLabel labNoFile;
        private GCustomListBox clbMsgList;
        private GTextBox tbMsg;
        private GPanel pnlAddFile;
        private GImage imgAddFileIcon;

        public CTransferForm() {
            this.InitializeComponent();

            // The get-started panel appears only while the first-connection flag is set. The flag
            // is cleared right after, so later instances show the no-file panel instead. Both
            // panels share the same bounds, so only one is shown.
            if (TGConfig.AppConfig.System.IsFirstConnection) {
                this.pnlGetStarted.Visible = true;
                this.pnlNoFile.Visible = false;
            } else {
                this.pnlGetStarted.Visible = false;
                this.pnlNoFile.Visible = true;
            }
            TGConfig.AppConfig.System.IsFirstConnection = false;
        }

        private void CTransferForm_Load(object sender, EventArgs e) {
            this.InitData();
        }

        /// <summary>
        /// Can run more than once, from Load and from the IsOnline setter. Removing the handler
        /// before adding it keeps one subscription, so a received item is not added twice.
        /// </summary>
        public void InitData() {
            if (CollaboratMainForm.SocketDevice != null) {
                this.device = CollaboratMainForm.SocketDevice as IMobileSocketDevice;
                this.device.FileTransferManager.ReceiveData -= FileTransferManager_ReceiveData;
                this.device.FileTransferManager.ReceiveData += FileTransferManager_ReceiveData;
            }

            // With no device, history is keyed by the last stored device ID. With a device, its
            // PSN becomes the key and is saved with its custom name for later sessions.
            string deviceId = string.Empty;
            if (CollaboratMainForm.SocketDevice == null) {
                deviceId = TGConfig.AppConfig.System.DeviceId;
            } else {
                deviceId =CollaboratMainForm.SocketDevice.Connection.DeviceInfo.PSN;
                TGConfig.AppConfig.System.DeviceId = deviceId;
                TGConfig.AppConfig.System.DeviceName = CollaboratMainForm.SocketDevice.DeviceInfo.CustomName;
            }
            // History loading runs off the calling thread. AsyncLoadDataAndControls passes the row
            // building to the UI thread.
            AsyncTask.NewTask<string>("AsyncLoadDataAndControls", AsyncLoadDataAndControls, deviceId).Start();
        }

        /// <summary>
        /// Looks up this device's history by ID and does nothing if there is none, so the default
        /// panels stay as the constructor left them. The method always returns true.
        /// </summary>
        private bool AsyncLoadDataAndControls(AsyncTask task, string deviceId) {
            Dictionary<string, List<IFileItem>> dic = SocketDeviceManager.HistoryRecords;
            if (dic.ContainsKey(deviceId)) {
                this.pnlGetStarted.Visible = false;
                this.pnlNoFile.Visible = false;
                List<IFileItem> items = dic[deviceId];
                List<GCustomListItem> controls = new List<GCustomListItem>();
                // The controls are built inside SafeInvoke because list rows are UI objects. All
                // rows are built before the list is cleared, then added in history order and
                // scrolled to the bottom.
                SafeInvoke(new MethodInvoker(delegate {
                    
                    foreach (IFileItem item in items) {
                        switch (item.Type) {
                            case ItemType.TEXT:
                                if (item.IsSender) {
                                    TextListItem I = new TextListItem();
                                    I.MessageText = item.Content;
                                    // Only sent text rows get a failure flag, and it is set for
                                    // any status other than the exact string "Succeeded". Link
                                    // rows never set it.
                                    I.IsSendFailed = item.Status != "Succeeded";
                                    I.MessageDateTime = item.ModifyTime;
                                    controls.Add(I);
                                } else {
                                    TextPListItem I = new TextPListItem();
                                    I.MessageText = item.Content;
                                    I.MessageDateTime = item.ModifyTime;
                                    controls.Add(I);
                                }
                                break;
                            case ItemType.LINK:
                                if (item.IsSender) {
                                    TextListItem I = new TextListItem();
                                    I.MessageText = item.Content;
                                    I.MessageDateTime = item.ModifyTime;
                                    I.IsLink = true;
                                    controls.Add(I);
                                } else {
                                    TextPListItem I = new TextPListItem();
                                    I.MessageText = item.Content;
                                    I.MessageDateTime = item.ModifyTime;
                                    I.IsLink = true;
                                    controls.Add(I);
                                }
                                break;
                            case ItemType.FILE:
                                if (item.IsSender) {
                                    FileInfo fInfo = new System.IO.FileInfo(item.LocalPath);
                                    // The extension is lowercased, so "photo.JPG" becomes ".jpg"
                                    // and matches. Only these six image extensions get a media
                                    // row, and every other file, such as ".mp4", gets a document
                                    // row.
                                    string ext = fInfo.Extension.ToLower();
                                    if (ext == ".jpg" || ext == ".jpeg" || ext == ".bmp" || ext == ".png" || ext == ".gif" || ext == ".tif") {
                                        MediaListItem I = new MediaListItem();
                                        I.LoadFile = item.LocalPath;
                                        I.MessageDateTime = item.ModifyTime;
                                        I.IsVideo = false;
                                        
                                        controls.Add(I);
                                    } else {
                                        DocuListItem I = new DocuListItem();
                                        I.sourceTag = sourceTag;
                                        I.LoadFileInfo = new FileInfo(item.LocalPath);
                                        I.MessageDateTime = item.ModifyTime;
                                        I.FileSize = item.Size;
                                        controls.Add(I);
                                    }
                                } else {
                                    FileInfo fInfo = new System.IO.FileInfo(item.LocalPath);
                                    string ext = fInfo.Extension.ToLower();
                                    if (ext == ".jpg" || ext == ".jpeg" || ext == ".bmp" || ext == ".png" || ext == ".gif" || ext == ".tif") {
                                        MediaPListItem I = new MediaPListItem();
                                        I.LoadFile = item.LocalPath;
                                        I.MessageDateTime = item.ModifyTime;
                                        I.IsSendFailed = false;
                                        I.IsVideo = false;
                                        controls.Add(I);
                                    } else {
                                        DocuPListItem I = new DocuPListItem();
                                        I.LoadFileInfo = new FileInfo(item.LocalPath);
                                        I.MessageDateTime = item.ModifyTime;
                                        I.FileSize = item.Size;
                                        controls.Add(I);
                                    }
                                }
                                break;
                        }
                    }

                    this.clbMsgList.Controls.Clear();

                    foreach (GCustomListItem item in controls) {
                        this.clbMsgList.GControls.Add(item);
                    }
                    this.clbMsgList.ScrollToBottom();

                    if (this.GControls.Count != 0) {
                        this.pnlGetStarted.Visible = false;
                        this.pnlNoFile.Visible = false;
                    }
                }));
            }
            return true;


        }

        /// <summary>
        /// Empty text is never sent; the box is cleared and a trace line is written. Otherwise, one
        /// unit is checked against the "FileTransfer" limit first, and nothing is sent if the check
        /// fails.
        /// </summary>
        private void btnSend_Click(object sender, EventArgs e) {
            if (!string.IsNullOrEmpty(this.tbMsg.Text)) {
                try {
                    int limited;
                    if (!RegisterHelper.TryOperation("FileTransfer", 1, out limited, this, MobilePlatformID.iOS, "Collaborate_Wireless_Send_Msg", TransferLimitedType.WifiSendMessageAndAttachment)) {
                        return;
                    }
                    // The row's failure flag and link style come from the returned item. The
                    // device decides whether the text counts as a link.
                    IFileItem device_SendMessage = device.FileTransferManager.SendMessage(this.tbMsg.Text);
                    TextListItem item = new TextListItem() {
                        MessageText = this.tbMsg.Text,
                        MessageDateTime = System.DateTime.Now,
                        IsSendFailed = device_SendMessage.Status != "Succeeded",
                        sourceTag = "Other"
                    };
                    if (device_SendMessage.Type == ItemType.LINK) {
                        item.IsLink = true;
                    }
                    AddMsgForm(item);

                    this.tbMsg.Text = "";

                    // The operation is committed only after the send, the new row and clearing the
                    // box all succeed. Any exception skips the commit and is only traced.
                    RegisterHelper.Commit("FileTransfer", 1);
                } catch (Exception ex) {
                    Trace.Write("Send Message Error : " + ex.ToString());
                }
            } else {
                this.tbMsg.Text = "";
                Trace.Write("Send Message Error! Message text is Null");
            }
        }

        private void btnAppendix_Click(object sender, EventArgs e) {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            openFileDialog1.Multiselect = true;
            openFileDialog1.Title = "Please select file";
            openFileDialog1.Filter = "所有文件(*.*)|*.*";
            // Any number of files can be picked. All of them go to SendFile, which may send fewer
            // because of the limit check.
            if (openFileDialog1.ShowDialog() == DialogResult.OK) {
                string[] fileNames = openFileDialog1.FileNames;
                this.sourceTag = "Click_Attachmen";
                SendFile(fileNames);
            }
        }

        /// <summary>
        /// Can be raised off the UI thread, so all row creation goes through SafeInvoke. Received
        /// rows take their time from the item and keep its transfer task. Item types not listed
        /// here are ignored.
        /// </summary>
        private void FileTransferManager_ReceiveData(ItemType type, IFileItem info) {
            SafeInvoke(new MethodInvoker(delegate {
                switch (type) {
                    case ZALRELIN.Device.ItemType.TEXT: {
                            TextPListItem item = new TextPListItem();
                            item.MessageText = info.Content;
                            item.MessageDateTime = info.ModifyTime;
                            AddMsgForm(item);
                            break;
                        }
                    case ZALRELIN.Device.ItemType.LINK: {
                            TextPListItem item = new TextPListItem();
                            item.MessageText = info.Content;
                            item.MessageDateTime = info.ModifyTime;
                            item.IsLink = true;
                            AddMsgForm(item);
                            break;
                        }
                    case ZALRELIN.Device.ItemType.FILE: {
                            // A received file with no local path adds no row.
                            if (string.IsNullOrEmpty(info.LocalPath)) return;
                            FileInfo fInfo = new System.IO.FileInfo(info.LocalPath);
                            string ext = fInfo.Extension.ToLower();
                            if (ext == ".jpg" || ext == ".jpeg" || ext == ".bmp" || ext == ".png" || ext == ".gif" || ext == ".tif") {
                                MediaPListItem item = new MediaPListItem();
                                item.LoadFile = info.LocalPath;
                                item.IsVideo = false;
                                item.FileTransferTask = info.GetFileTask();
                                item.MessageDateTime = info.ModifyTime;
                                AddMsgForm(item);
                            } else {
                                DocuPListItem item = new DocuPListItem();
                                item.LoadFileInfo = new FileInfo(info.LocalPath);
                                item.FileTransferTask = info.GetFileTask();
                                item.MessageDateTime = info.ModifyTime;
                                item.FileSize = info.Size;
                                AddMsgForm(item);
                            }
                            break;
                        }
                    default:
                        break;
                }
            }));
        }

        /// <summary>
        /// Shared by sending and receiving: appends one row and scrolls so the newest entry stays
        /// visible.
        /// </summary>
        private void AddMsgForm(GCustomListItem item) {
            this.clbMsgList.GControls.Add(item);
            this.clbMsgList.ScrollToBottom();
            if (this.GControls.Count != 0) {
                this.pnlGetStarted.Visible = false;
                this.pnlNoFile.Visible = false;
            }
        }

        /// <summary>
        /// Does nothing while offline. The limit check gets the number of paths and sends back how
        /// many are allowed in "limited". Only the first "limited" paths are kept. For example, 5
        /// picked files with limited = 3 send the first 3. If limited is 0, nothing is sent.
        /// </summary>
        private void SendFile(string[] filePaths) {
            if (this.isOnline) {
                

                int limited;
                List<string> list = new List<string>();
                if (RegisterHelper.TryOperation("FileTransfer", filePaths.Length, out limited, this, MobilePlatformID.iOS, "Collaborate_Wireless_Send_Files", TransferLimitedType.WifiSendMessageAndAttachment)) {
                    int count = 0;
                    foreach (string item in filePaths) {
                        if (count >= limited) {
                            break;
                        } else {
                            list.Add(item);
                            count++;
                        }
                    }
                } else {
                    return;
                }

                if (list.Count == 0) {
                    return;
                }
                // Rows are built from the items the manager returns, not from the input paths. An
                // item with an empty local path ends the loop, so items after it get no row.
                List<IFileItem> items = device.FileTransferManager.SendFiles(list.ToArray());
                foreach (IFileItem item in items) {
                    if (string.IsNullOrEmpty(item.LocalPath)) {
                        return;
                    }
                    FileInfo fInfo = new System.IO.FileInfo(item.LocalPath);
                    string ext = fInfo.Extension.ToLower();
                    if (ext == ".jpg" || ext == ".jpeg" || ext == ".bmp" || ext == ".png" || ext == ".gif" || ext == ".tif") {
                        MediaListItem img_item = new MediaListItem();
                        img_item.sourceTag = this.sourceTag;
                        img_item.LoadFile = item.LocalPath;
                        img_item.IsVideo = false;
                        img_item.FileTransferTask = item.GetFileTask();
                        img_item.MessageDateTime = System.DateTime.Now;
                        // Only sent rows are wired for resend. Item_EventResend sends the row's
                        // file again and swaps in the new transfer task.
                        img_item.EventResend += Item_EventResend;
                        AddMsgForm(img_item);
                    } else {
                        DocuListItem doc_item = new DocuListItem();
                        doc_item.sourceTag = this.sourceTag;
                        doc_item.LoadFileInfo = new FileInfo(item.LocalPath);
                        doc_item.FileTransferTask = item.GetFileTask();
                        // Image rows are stamped with the current time, while document rows use
                        // the item's ModifyTime.
                        doc_item.MessageDateTime = item.ModifyTime;
                        doc_item.FileSize = item.Size;
                        doc_item.EventResend += Item_EventResend;
                        AddMsgForm(doc_item);
                    }
                }
            }
        }

        /// <summary>
        /// Resends one file by full path and takes the task of the first returned item, so a row
        /// keeps its place and shows the new transfer. Other sender types are ignored, and failures
        /// are only traced.
        /// </summary>
        private void Item_EventResend(object sender, EventArgs e) {
            try {
                if (sender is DocuListItem) {
                    DocuListItem doc_item = sender as DocuListItem;
                    string[] arr = { doc_item.LoadFileInfo.FullName };
                    var task = device.FileTransferManager.SendFiles(arr);
                    doc_item.FileTransferTask = task[0].GetFileTask();
                } else if (sender is MediaListItem) {
                    MediaListItem img_item = sender as MediaListItem;
                    string[] arr = { img_item.LoadFile };
                    var task = device.FileTransferManager.SendFiles(arr);
                    img_item.FileTransferTask = task[0].GetFileTask();
                }
            } catch (Exception ex) {
                Trace.Write("Item_EventResend Error : " + ex.ToString());
            }
        }

        public Boolean IsOnline {
            get {
                return isOnline;
            }
            // "changed" uses the && before the ||. It is true when a connected device's PSN
            // differs from the stored ID, or when the online value itself changes. For example,
            // going from false to true with the same device gives changed = true and a reload.
            // Setting true again with no device change does not reload.
            set {
                Trace.WriteLine("Connected 5 :" + value.ToString());
                bool changed = false;
                if (CollaboratMainForm.SocketDevice != null && CollaboratMainForm.SocketDevice.Connection.DeviceInfo.PSN != TGConfig.AppConfig.System.DeviceId || isOnline != value) {
                    changed = true;
                }
                this.isOnline = value;
                this.btnSend.Enabled = value;
                this.btnAppendix.Enabled = value;
                // Data only reloads on a change to online. Going offline just disables the send
                // and attachment buttons.
                if (changed && value) {
                    InitData();
                }
            }
        }

        /// <summary>
        /// Keeps the tips icon 21 pixels left of the label at the same height. A label at (202,
        /// 187) puts the icon at (181, 187).
        /// </summary>
        private void labTips_LocationChanged(object sender, EventArgs e) {
            Point labLocation = this.labTips.Location;
            this.imgIcon.Location = new Point((labLocation.X - 21), labLocation.Y);
        }

        /// <summary>
        /// Return sends only while online, so offline key presses leave the text in the box.
        /// </summary>
        private void tbMsg_KeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.Return) {
                if (this.isOnline) {
                    this.btnSend_Click(sender, e);
                }
            }
        }

        /// <summary>
        /// Shared by the form, the list and the overlay. Exactly one existing file is accepted.
        /// Folders, several items, missing paths or non-file data all give DragDropEffects.None.
        /// Showing the overlay lets it receive the drop, since only the overlay handles DragDrop.
        /// </summary>
        private void pnlAddFile_DragEnter(object sender, DragEventArgs e) {
            IDataObject iData = e.Data;
            if (iData.GetDataPresent(DataFormats.FileDrop)) {
                string[] fileName = (string[])iData.GetData(DataFormats.FileDrop);
                if (fileName.Length == 1) {
                    string path = fileName[0];
                    if(Directory.Exists(path)){
                        e.Effect = DragDropEffects.None;
                        return;
                    }
                    if (File.Exists(path)) {
                        this.pnlAddFile.Visible = true;
                        e.Effect = DragDropEffects.Copy;
                    } else {
                        e.Effect = DragDropEffects.None;
                    }
                } else {
                    e.Effect = DragDropEffects.None;
                }
            } else {
                e.Effect = DragDropEffects.None;
            }
        }

        private void pnlAddFile_DragLeave(object sender, EventArgs e) {
            this.pnlAddFile.Visible = false;
        }

        /// <summary>
        /// Hides the overlay first, so it is gone whether or not the drop is accepted. It then
        /// repeats the single-file checks from DragEnter before sending.
        /// </summary>
        private void pnlAddFile_DragDrop(object sender, DragEventArgs e) {
            this.pnlAddFile.Visible = false;
            IDataObject iData = e.Data;
            if (iData.GetDataPresent(DataFormats.FileDrop)) {
                string[] fileName = (string[])iData.GetData(DataFormats.FileDrop);
                if (fileName.Length == 1) {
                    string filePath = fileName[0];
                    if(Directory.Exists(filePath)){
                        e.Effect = DragDropEffects.None;
                        return;
                    }
                    if (File.Exists(filePath)) {
                        this.sourceTag = "Drag_And_Drop";
                        // The whole one-element array is passed on, so dropped files follow the
                        // same online and limit checks as picked files.
                        SendFile(fileName);
                    } else {
                        e.Effect = DragDropEffects.None;
                    }
                } else {
                    e.Effect = DragDropEffects.None;
                }
            }
        }

        /// <summary>
        /// Disposes the designer container only when called from Dispose and when it exists, and
        /// then lets the base class clean up.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout: the 96-pixel input bar is docked to the bottom, and the message list fills the
        /// other 399 pixels. The get-started and no-file panels overlap at the same bounds, and
        /// visibility decides which one shows. The black overlay, at 0.3 opacity, covers the whole
        /// 850 by 495 control and starts hidden until a valid drag enters.
        /// </summary>
        private void InitializeComponent() {
            this.pnlInfo = new GPanel();
            this.tbMsg = new GTextBox();
            this.btnAppendix = new GButton();
            this.btnSend = new GButton();
            this.pnlGetStarted = new GPanel();
            this.imgIcon = new GImage();
            this.labTips = new GLabel();
            this.labText = new GLabel();
            this.labInfo = new GLabel();
            this.pnlNoFile = new GPanel();
            this.imgNoFile = new GImage();
            this.labNoFile = new GLabel();
            this.clbMsgList = new GCustomListBox();
            this.pnlAddFile = new GPanel();
            this.imgAddFileIcon = new GImage();
            this.pnlInfo.SuspendLayout();
            this.pnlGetStarted.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).BeginInit();
            this.pnlNoFile.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgNoFile)).BeginInit();
            this.pnlAddFile.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgAddFileIcon)).BeginInit();
            this.SuspendLayout();

            this.pnlInfo.Dock = DockStyle.Bottom;
            this.pnlInfo.GControls.Add(this.tbMsg);
            this.pnlInfo.GControls.Add(this.btnAppendix);
            this.pnlInfo.GControls.Add(this.btnSend);
            this.pnlInfo.Location = new Point(0, 399);
            this.pnlInfo.Name = "pnlInfo";
            this.pnlInfo.Size = new Size(850, 96);

            this.tbMsg.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tbMsg.BackColor = SystemColors.Window;
            this.tbMsg.Font = new Font("Tahoma", 10.5F);
            this.tbMsg.Location = new Point(32, 8);
            this.tbMsg.MaximumSize = new Size(0, 64);
            this.tbMsg.MinimumSize = new Size(0, 64);
            this.tbMsg.Name = "tbMsg";
            this.tbMsg.Padding = new Padding(24, 20, 110, 0);
            this.tbMsg.PlaceHolderText = "123456789123456789123456789123456789";
            this.tbMsg.Size = new Size(786, 64);
            this.tbMsg.SkinName = "editMessage";
            this.tbMsg.TabStop = true;
            this.tbMsg.KeyDown += new KeyEventHandler(this.tbMsg_KeyDown);

            this.btnAppendix.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnAppendix.BackgroundSkin = "btnAddAttachments";
            this.btnAppendix.Cursor = Cursors.Hand;
            this.btnAppendix.Location = new Point(716, 25);
            this.btnAppendix.Name = "btnAppendix";
            this.btnAppendix.Size = new Size(32, 32);
            this.btnAppendix.ToolTip = "Add attachments";
            this.btnAppendix.Click += new EventHandler(this.btnAppendix_Click);

            this.btnSend.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnSend.BackgroundSkin = "btnSendMessage";
            this.btnSend.Cursor = Cursors.Hand;
            this.btnSend.Location = new Point(762, 25);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new Size(32, 32);
            this.btnSend.TabIndex = 1;
            this.btnSend.Text = "       ";
            this.btnSend.ToolTip = "Send";
            this.btnSend.Click += new EventHandler(this.btnSend_Click);

            this.pnlGetStarted.GControls.Add(this.imgIcon);
            this.pnlGetStarted.GControls.Add(this.labTips);
            this.pnlGetStarted.GControls.Add(this.labText);
            this.pnlGetStarted.GControls.Add(this.labInfo);
            this.pnlGetStarted.Location = new Point(89, 46);
            this.pnlGetStarted.Name = "pnlGetStarted";
            this.pnlGetStarted.Size = new Size(664, 298);
            this.pnlGetStarted.Visible = false;

            this.imgIcon.Location = new Point(180, 187);
            this.imgIcon.Name = "imgIcon";
            this.imgIcon.Size = new Size(16, 16);
            this.imgIcon.SkinName = "ImgTipsIcon";
            this.imgIcon.TabIndex = 48;

            this.labTips.AutoEllipsis = true;
            this.labTips.AutoSize = true;
            this.labTips.Font = new Font("Tahoma", 9.5F);
            this.labTips.ForeColor = Color.FromArgb(102, 102, 102);
            this.labTips.Location = new Point(202, 187);
            this.labTips.Name = "labTips";
            this.labTips.Size = new Size(288, 16);
            this.labTips.TabIndex = 49;
            this.labTips.Text = "We'll show you the last 30 days of transfers here";
            this.labTips.TextAlign = ContentAlignment.MiddleCenter;
            this.labTips.LocationChanged += new EventHandler(this.labTips_LocationChanged);

            this.labText.Font = new Font("Tahoma", 13.5F, FontStyle.Bold);
            this.labText.ForeColor = Color.FromArgb(35, 35, 38);
            this.labText.Location = new Point(54, 80);
            this.labText.Name = "labText";
            this.labText.Size = new Size(560, 25);
            this.labText.TabIndex = 46;
            this.labText.Text = "Well done! Let's get started";
            this.labText.TextAlign = ContentAlignment.MiddleCenter;

            this.labInfo.Font = new Font("Tahoma", 10.5F);
            this.labInfo.Location = new Point(25, 112);
            this.labInfo.Name = "labInfo";
            this.labInfo.Padding = new Padding(24, 0, 24, 0);
            this.labInfo.Size = new Size(612, 58);
            this.labInfo.TabIndex = 47;
            this.labInfo.TabStop = true;
            this.labInfo.Text = "Drag and drop any files you want to transfer to your Phone\r\nOpen your Dr.Fone app -> Transfer page to receive your files quickly";
            this.labInfo.TextAlign = ContentAlignment.TopCenter;

            this.pnlNoFile.GControls.Add(this.imgNoFile);
            this.pnlNoFile.GControls.Add(this.labNoFile);
            this.pnlNoFile.Location = new Point(89, 46);
            this.pnlNoFile.Name = "pnlNoFile";
            this.pnlNoFile.Size = new Size(664, 298);
            this.pnlNoFile.Visible = false;

            this.imgNoFile.Location = new Point(251, 43);
            this.imgNoFile.Name = "imgNoFile";
            this.imgNoFile.Size = new Size(160, 160);
            this.imgNoFile.SkinName = "ImgNoFile";

            this.labNoFile.AutoSize = true;
            this.labNoFile.BackColor = Color.Transparent;
            this.labNoFile.Font = new Font("Tahoma", 10.5F);
            this.labNoFile.ForeColor = Color.FromArgb(100, 100, 110);
            this.labNoFile.Location = new Point(248, 210);
            this.labNoFile.Name = "labNoFile";
            this.labNoFile.Size = new Size(165, 17);
            this.labNoFile.Text = "No file transfer history yet";
            this.labNoFile.TextAlign = ContentAlignment.MiddleCenter;

            this.clbMsgList.AllowDrop = true;
            this.clbMsgList.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.clbMsgList.Dock = DockStyle.Fill;
            this.clbMsgList.InsertMarkColor = Color.Transparent;
            this.clbMsgList.Location = new Point(0, 0);
            this.clbMsgList.Name = "clbMsgList";
            this.clbMsgList.ScrollBars = GScrollBars.Vertical;
            this.clbMsgList.Size = new Size(850, 399);
            this.clbMsgList.TabStop = true;
            this.clbMsgList.DragEnter += new DragEventHandler(this.pnlAddFile_DragEnter);

            this.pnlAddFile.AllowDrop = true;
            this.pnlAddFile.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pnlAddFile.BackColor = Color.Black;
            this.pnlAddFile.GControls.Add(this.imgAddFileIcon);
            this.pnlAddFile.Location = new Point(0, 0);
            this.pnlAddFile.Name = "pnlAddFile";
            this.pnlAddFile.Opacity = 0.3D;
            this.pnlAddFile.Size = new Size(850, 495);
            this.pnlAddFile.Visible = false;
            this.pnlAddFile.DragDrop += new DragEventHandler(this.pnlAddFile_DragDrop);
            this.pnlAddFile.DragEnter += new DragEventHandler(this.pnlAddFile_DragEnter);
            this.pnlAddFile.DragLeave += new EventHandler(this.pnlAddFile_DragLeave);

            this.imgAddFileIcon.Anchor = AnchorStyles.None;
            this.imgAddFileIcon.Location = new Point(369, 209);
            this.imgAddFileIcon.MaximumSize = new Size(101, 76);
            this.imgAddFileIcon.MinimumSize = new Size(101, 76);
            this.imgAddFileIcon.Name = "imgAddFileIcon";
            this.imgAddFileIcon.Size = new Size(101, 76);
            this.imgAddFileIcon.SkinName = "ImgAddFileIcon";
            this.imgAddFileIcon.TabIndex = 1;

            this.AllowDrop = true;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.GControls.Add(this.pnlInfo);
            this.GControls.Add(this.clbMsgList);
            this.GControls.Add(this.pnlNoFile);
            this.GControls.Add(this.pnlGetStarted);
            this.GControls.Add(this.pnlAddFile);
            this.Name = "CTransferForm";
            this.Size = new Size(850, 495);
            this.Load += new EventHandler(this.CTransferForm_Load);
            this.DragEnter += new DragEventHandler(this.pnlAddFile_DragEnter);
            this.pnlInfo.ResumeLayout(false);
            this.pnlInfo.PerformLayout();
            this.pnlGetStarted.ResumeLayout(false);
            this.pnlGetStarted.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).EndInit();
            this.pnlNoFile.ResumeLayout(false);
            this.pnlNoFile.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgNoFile)).EndInit();
            this.pnlAddFile.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgAddFileIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
