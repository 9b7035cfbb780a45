/*
 * Shows one outgoing media message as a row: a thumbnail made once on Load from the file set
 * through LoadFile, a progress animation driven by the task assigned to FileTransferTask, and,
 * after the task completes, a warning image and resend link if it failed. Task events are
 * marshalled to the UI thread through SafeInvoke. The resend link only raises EventResend, so the
 * owner must do the resend. LoadFile has to be set before the control loads, or no thumbnail is
 * made.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using WUL.Ctrls;
using ZALRELIN.Device;
using ZALRELIN.UI.Main;

namespace IxtaDor.DeviceRes
{
    /// <summary>
    /// A picture sent from the computer to the phone in the transfer chat: its thumbnail on the right, the send
    /// progress, and a resend link when the send failed (the counterpart of MediaPListItem and of DocuListItem).
    /// </summary>
    [ToolboxItem(true)]
    public class MediaListItem : GCustomListItem
    {
        private bool isVideo;
        private IAsyncTask fileTransferTask;
        private FileInfo loadFileInfo;
        private DateTime messageDateTime;
        public string sourceTag;
        private GFlowLayoutPanel flpInfo;
        private GPanel pnlDateTime;
        private GLabel labDateTime;
        private GImage imgUser;
        private GPanel pnlMedia;
        private GImage imgMedia;
        private GImage imgVideo;
        private GImage imgWarning;
        private GLinkLabel linkResend;
        private GImage imgLoading;

        public event EventHandler EventResend;

        public MediaListItem()
        {
            InitializeComponent();
        }

        public IAsyncTask FileTransferTask
        {
            get { return fileTransferTask; }
            // The value must not be null, since its events are touched at once. Removing the
            // handlers before adding them keeps a repeated assignment of the same task from
            // attaching them twice.
            set
            {
                fileTransferTask = value;
                fileTransferTask.Completed -= FileTransferTask_Completed;
                fileTransferTask.ProgressChanged -= FileTransferTask_ProgressChanged;
                fileTransferTask.Completed += FileTransferTask_Completed;
                fileTransferTask.ProgressChanged += FileTransferTask_ProgressChanged;
            }
        }

        public string LoadFile
        {
            // loadFileInfo stays null until LoadFile is set, so this getter may only be read after
            // that.
            get { return loadFileInfo.FullName; }
            set { loadFileInfo = new FileInfo(value); }
        }

        public DateTime MessageDateTime
        {
            get { return messageDateTime; }
            set
            {
                messageDateTime = value;
                // Marshalled to the UI thread, so the setter may be called from a worker.
                SafeInvoke(new MethodInvoker(delegate { labDateTime.Text = value.ToString(); }));
            }
        }

        public bool IsVideo
        {
            get { return isVideo; }
            set
            {
                isVideo = value;
                imgVideo.Visible = value;
            }
        }

        private void MediaListItem_Load(object sender, EventArgs e)
        {
            // With no file, or a missing one, imgMedia keeps its default "imgMediaImage" skin.
            if (loadFileInfo == null || !loadFileInfo.Exists)
                return;
            try
            {
                // Disposing the full-size image releases the file, which Image.FromFile keeps
                // open; the 96x96 thumbnail is a separate image that fills imgMedia.
                using (Image original = Image.FromFile(loadFileInfo.FullName))
                {
                    imgMedia.Image = original.GetThumbnailImage(96, 96, () => false, IntPtr.Zero);
                }
            }
            catch (Exception ex)
            {
                // Files that cannot be decoded as images only get a trace entry and keep the
                // default skin.
                Trace.Write("MediaListItem thumbnail error : " + ex);
            }
        }

        private void imgMedia_Click(object sender, EventArgs e)
        {
            if (loadFileInfo != null && loadFileInfo.Exists)
                Global.ExplorerFile(loadFileInfo.FullName);
        }

        private void linkResend_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
        {
            // A local copy means a handler removed between the check and the call cannot leave a
            // null delegate.
            EventHandler handler = EventResend;
            if (handler != null)
                handler(this, e);
        }

        private void FileTransferTask_Completed(object sender, SyncCompletedEventArgs e)
        {
            SafeInvoke(new MethodInvoker(delegate
            {
                imgLoading.Visible = false;
                // On failure the warning and resend link both appear; a success hides them.
                imgWarning.Visible = linkResend.Visible = !e.IsSuccessCompleted;
                // A picture counts against the trial like a document does (DocuListItem).
                if (e.IsSuccessCompleted)
                    RegisterHelper.Commit("FileTransfer", 1);
            }));
        }

        private void FileTransferTask_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            SafeInvoke(new MethodInvoker(delegate
            {
                int progress = e.ProgressPercentage;
                // Maps percent to a frame as (p+1)/2 using integer division: 1 gives frame 1, 50
                // gives 25, 99 and 100 give 50; 0 or less gives frame 0.
                imgLoading.SkinName = progress > 0 ? string.Format("imgUpLoading({0})", (progress + 1) / 2) : "imgUpLoading(0)";
                imgLoading.Visible = progress != 100;
            }));
        }

        private void InitializeComponent()
        {
            flpInfo = new GFlowLayoutPanel();
            pnlDateTime = new GPanel();
            labDateTime = new GLabel();
            imgUser = new GImage();
            pnlMedia = new GPanel();
            imgMedia = new GImage();
            imgVideo = new GImage();
            imgWarning = new GImage();
            linkResend = new GLinkLabel();
            imgLoading = new GImage();
            SuspendLayout();
            flpInfo.Dock = DockStyle.Fill;
            flpInfo.FlowDirection = FlowDirection.RightToLeft;
            flpInfo.GControls.AddRange(new GControl[] { imgUser, pnlMedia, imgWarning, linkResend, imgLoading });
            flpInfo.Name = "flpInfo";
            flpInfo.Size = new Size(818, 96);
            imgUser.Margin = new Padding(0, 32, 0, 0);
            imgUser.Name = "imgUser";
            imgUser.Size = new Size(32, 32);
            imgUser.SkinName = "imgAvatarPc";
            pnlMedia.GControls.AddRange(new GControl[] { imgVideo, imgMedia });
            pnlMedia.Margin = new Padding(0, 0, 8, 0);
            pnlMedia.Name = "pnlMedia";
            pnlMedia.Size = new Size(96, 96);
            imgMedia.Cursor = Cursors.Hand;
            imgMedia.Name = "imgMedia";
            imgMedia.Size = new Size(96, 96);
            imgMedia.SkinName = "imgMediaImage";
            imgMedia.Click += imgMedia_Click;
            imgVideo.Location = new Point(28, 28);
            imgVideo.Name = "imgVideo";
            imgVideo.Size = new Size(40, 40);
            imgVideo.SkinName = "imgPlayBtn";
            imgVideo.Visible = false;
            imgWarning.Margin = new Padding(0, 37, 12, 0);
            imgWarning.Name = "imgWarning";
            imgWarning.Size = new Size(24, 24);
            imgWarning.SkinName = "imgUpFailed";
            imgWarning.Visible = false;
            linkResend.AutoSize = true;
            linkResend.Margin = new Padding(0, 40, 0, 0);
            linkResend.Name = "linkResend";
            linkResend.Text = "Click to resend";
            linkResend.Visible = false;
            linkResend.LinkClicked += linkResend_LinkClicked;
            imgLoading.Margin = new Padding(0, 32, 12, 0);
            imgLoading.Name = "imgLoading";
            imgLoading.Size = new Size(32, 32);
            imgLoading.SkinName = "imgUpLoading(0)";
            imgLoading.Visible = false;
            pnlDateTime.Dock = DockStyle.Bottom;
            pnlDateTime.GControls.Add(labDateTime);
            pnlDateTime.Name = "pnlDateTime";
            pnlDateTime.Size = new Size(818, 20);
            labDateTime.AutoSize = true;
            labDateTime.Dock = DockStyle.Right;
            labDateTime.Font = new Font("Tahoma", 7.5f);
            labDateTime.ForeColor = Color.FromArgb(174, 174, 178);
            labDateTime.Name = "labDateTime";
            labDateTime.Padding = new Padding(0, 0, 40, 0);
            GControls.AddRange(new GControl[] { flpInfo, pnlDateTime });
            Margin = new Padding(0);
            Name = "MediaListItem";
            Padding = new Padding(0, 16, 32, 0);
            Selectable = false;
            Size = new Size(850, 132);
            Load += MediaListItem_Load;
            ResumeLayout(false);
        }
    }
}
