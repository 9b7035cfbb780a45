using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using ZALRELIN.Device;

namespace IxtaDor.DeviceRes
{
    /// <summary>
    /// 显示媒体进度列表项
    /// </summary>
    [System.ComponentModel.ToolboxItem(true)]
    public class MediaPListItem : WUL.Ctrls.GCustomListItem
    {
        /// <summary>
        /// 是否是视频
        /// </summary>
        bool isVideo = false;

        /// <summary>
        /// The file transfer task
        /// </summary>
        ZALRELIN.Device.IAsyncTask fileTransferTask;

        /// <summary>
        /// The load file information
        /// </summary>
        FileInfo loadFileInfo;

        /// <summary>
        /// The message date time
        /// </summary>
        DateTime messageDateTime = DateTime.MinValue;

        /// <summary>
        /// The is send failed
        /// </summary>
        bool isSendFailed = false;

        /// <summary>
        /// The is retry
        /// </summary>
        bool isRetry = false;

        /// <summary>
        /// 来源Tag
        /// </summary>
        public string sourceTag = null;

        private System.ComponentModel.IContainer components = null;
        private WUL.Ctrls.GPanel pnlDateTime;
        private WUL.Ctrls.GImage imgUser;
        private WUL.Ctrls.GFlowLayoutPanel flpInfo;
        private WUL.Ctrls.GPanel pnlMedia;
        private WUL.Ctrls.GLabel labDateTime;
        private WUL.Ctrls.GImage imgMedia;
        private WUL.Ctrls.GImage imgVideo;
        private WUL.Ctrls.GImage imgLoading;
        private WUL.Ctrls.GImage imgBg;

        /// <summary>
        /// Initializes a new instance of the <see cref="MediaPListItem"/> class.
        /// </summary>
        public MediaPListItem() : base()
        {
            InitializeComponent();
            //缩略图设置为系统中绘制
            imgMedia.SkinName = "imgMediaImage";
        }

        /// <summary>
        /// Handles the Load event of the MediaPListItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void MediaPListItem_Load(object sender, EventArgs e)
        {
            LoadLocalImage();
        }

        /// <summary>
        /// Handles the Click event of the imgMedia control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void imgMedia_Click(object sender, EventArgs e)
        {
            if(loadFileInfo == null || !loadFileInfo.Exists)
            {
                Trace.Write("imgMedia_Click Warning ：The local image is empty.");
                return;
            }

            Global.ExplorerFile(loadFileInfo.FullName);
        }

        /// <summary>
        /// Handles the Completed event of the FileTransferTask control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="SyncCompletedEventArgs"/> instance containing the event data.</param>
        private void FileTransferTask_Completed(object sender, SyncCompletedEventArgs e)
        {
            SafeInvoke(() =>
            {
                loadFileInfo.Refresh();
                if (((AsyncTaskCompletedEventArgs)e).IsSuccessCompleted)
                {
                    IsSendFailed = false;
                    LoadLocalImage();
                }
                else
                {
                    IsSendFailed = true;
                }
            });
        }

        /// <summary>
        /// Handles the ProgressChanged event of the FileTransferTask control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ProgressChangedEventArgs"/> instance containing the event data.</param>
        private void FileTransferTask_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            SafeInvoke(() =>
            {
                UpdateProgress(e.ProgressPercentage);
            });
        }

        /// <summary>
        /// Updates the progress.
        /// </summary>
        /// <param name="progress">The progress.</param>
        private void UpdateProgress(int progress)
        {
            string loadingSkin = string.Empty;
            if (progress > 0)
            {
                loadingSkin = string.Format("imgUpLoading({0})", Convert.ToInt32((progress + 1) / 2));
            }
            else
            {
                loadingSkin = "imgUpLoading(0)";
            }
            imgLoading.SkinName = loadingSkin;
            imgLoading.Visible = (progress != 100);
        }

        /// <summary>
        /// Loads the local image.
        /// </summary>
        private void LoadLocalImage()
        {
            if(!string.IsNullOrEmpty(this.sourceTag))
            {
                return;
            }
            if (loadFileInfo != null && loadFileInfo.Exists)
            {
                var task = AsyncTask.NewTask("AsyncLoadThumb", AsyncLoadThumb);
                task.Start();
                return;
            }

            SafeInvoke(() => {
                imgBg.Cursor = System.Windows.Forms.Cursors.Default;
            });
            Trace.Write("LoadLocalImage Error : The image file does not exist!");
        }

        /// <summary>
        /// Asyncs the load thumb.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <returns>AsyncTaskResult.</returns>
        private bool AsyncLoadThumb(AsyncTask task)
        {
            try
            {
                using (var original = Image.FromFile(loadFileInfo.FullName))
                {
                    var img = GetReducedImage(original, 96, 96);
                    SafeInvoke(() =>
                    {
                        imgMedia.Image = img;
                    });
                }
            }
            catch (Exception ex)
            {
                Trace.Write("LoadLocalImage Error : " + ex?.ToString());
            }

            return true;
        }

        /// <summary>
        /// Gets the reduced image.
        /// </summary>
        /// <param name="resourceImage">The resource image.</param>
        /// <param name="Width">The width.</param>
        /// <param name="Height">The height.</param>
        /// <returns>Image.</returns>
        private Image GetReducedImage(Image resourceImage, int Width, int Height)
        {
            try
            {
                System.Drawing.Image.GetThumbnailImageAbort callb = new System.Drawing.Image.GetThumbnailImageAbort(ThumbnailCallback);
                Image reducedImage = resourceImage.GetThumbnailImage(Width, Height, callb, IntPtr.Zero);
                return reducedImage;
            }
            catch(Exception e)
            {
                Trace.Write("GetReducedImage Error : ", e.Message);
                return null;
            }
        }

        /// <summary>
        /// Thumbnails the callback.
        /// </summary>
        /// <returns>Always <c>false</c>.</returns>
        private bool ThumbnailCallback()
        {
            return false;
        }

        #region 属性
        /// <summary>
        /// Gets or sets the file transfer task.
        /// </summary>
        /// <value>The file transfer task.</value>
        public IAsyncTask FileTransferTask
        {
            get { return fileTransferTask; }
            set
            {
                fileTransferTask = value;
                fileTransferTask.Completed -= FileTransferTask_Completed;
                fileTransferTask.ProgressChanged -= FileTransferTask_ProgressChanged;
                fileTransferTask.Completed += FileTransferTask_Completed;
                fileTransferTask.ProgressChanged += FileTransferTask_ProgressChanged;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is send failed.
        /// </summary>
        /// <value><c>true</c> if this instance is send failed; otherwise, <c>false</c>.</value>
        public bool IsSendFailed
        {
            get { return isSendFailed; }
            set
            {
                isSendFailed = value;
                SafeInvoke(() =>
                {
                    imgLoading.Visible = false;
                    imgBg.Cursor = value ? System.Windows.Forms.Cursors.Default : System.Windows.Forms.Cursors.Hand;
                });
            }
        }

        /// <summary>
        /// Gets or sets the message date time.
        /// </summary>
        /// <value>The message date time.</value>
        public DateTime MessageDateTime
        {
            get { return messageDateTime; }
            set
            {
                messageDateTime = value;
                SafeInvoke(() =>
                {
                    labDateTime.Text = value.ToString();
                });
            }
        }

        /// <summary>
        /// Gets or sets the load file.
        /// </summary>
        /// <value>The load file.</value>
        public string LoadFile
        {
            get { return loadFileInfo.FullName; }
            set
            {
                loadFileInfo = new FileInfo(value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is video.
        /// </summary>
        /// <value><c>true</c> if this instance is video; otherwise, <c>false</c>.</value>
        public bool IsVideo {
            get { return isVideo; }
            set
            {
                isVideo = value;
                imgVideo.Visible = this.isVideo;
            }
        }

        #endregion

        /// <summary>
        /// Releases the resources used by the control.
        /// </summary>
        /// <param name="disposing">true to release managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pnlDateTime = new WUL.Ctrls.GPanel();
            this.labDateTime = new WUL.Ctrls.GLabel();
            this.imgUser = new WUL.Ctrls.GImage();
            this.flpInfo = new WUL.Ctrls.GFlowLayoutPanel();
            this.pnlMedia = new WUL.Ctrls.GPanel();
            this.imgMedia = new WUL.Ctrls.GImage();
            this.imgVideo = new WUL.Ctrls.GImage();
            this.imgBg = new WUL.Ctrls.GImage();
            this.imgLoading = new WUL.Ctrls.GImage();
            this.pnlDateTime.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgUser)).BeginInit();
            this.flpInfo.SuspendLayout();
            this.pnlMedia.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgMedia)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgVideo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgBg)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgLoading)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlDateTime
            // 
            this.pnlDateTime.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlDateTime.GControls.Add(this.labDateTime);
            this.pnlDateTime.Location = new System.Drawing.Point(32, 112);
            this.pnlDateTime.MaximumSize = new System.Drawing.Size(0, 20);
            this.pnlDateTime.MinimumSize = new System.Drawing.Size(0, 20);
            this.pnlDateTime.Name = "pnlDateTime";
            this.pnlDateTime.Padding = new System.Windows.Forms.Padding(40, 0, 0, 0);
            this.pnlDateTime.Size = new System.Drawing.Size(818, 20);
            this.pnlDateTime.TabIndex = 1;
            // 
            // labDateTime
            // 
            this.labDateTime.AutoSize = true;
            this.labDateTime.Dock = System.Windows.Forms.DockStyle.Left;
            this.labDateTime.Font = new System.Drawing.Font("Tahoma", 7.5F);
            this.labDateTime.ForeColor = System.Drawing.Color.FromArgb(174, 174, 178);
            this.labDateTime.Location = new System.Drawing.Point(40, 0);
            this.labDateTime.Name = "labDateTime";
            this.labDateTime.Size = new System.Drawing.Size(74, 20);
            this.labDateTime.TabIndex = 1;
            this.labDateTime.Text = "7/5/22 12:11:12";
            this.labDateTime.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // imgUser
            // 
            this.imgUser.Location = new System.Drawing.Point(0, 32);
            this.imgUser.Margin = new System.Windows.Forms.Padding(0, 32, 0, 0);
            this.imgUser.MaximumSize = new System.Drawing.Size(32, 32);
            this.imgUser.MinimumSize = new System.Drawing.Size(32, 32);
            this.imgUser.Name = "imgUser";
            this.imgUser.Size = new System.Drawing.Size(32, 32);
            this.imgUser.SkinName = "imgAvatarPhone";
            this.imgUser.TabIndex = 4;
            // 
            // flpInfo
            // 
            this.flpInfo.AutoScrollMinSize = new System.Drawing.Size(0, 96);
            this.flpInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flpInfo.GControls.Add(this.imgUser);
            this.flpInfo.GControls.Add(this.pnlMedia);
            this.flpInfo.GControls.Add(this.imgLoading);
            this.flpInfo.Location = new System.Drawing.Point(32, 16);
            this.flpInfo.Name = "flpInfo";
            this.flpInfo.Size = new System.Drawing.Size(818, 96);
            // 
            // pnlMedia
            // 
            this.pnlMedia.GControls.Add(this.imgMedia);
            this.pnlMedia.GControls.Add(this.imgVideo);
            this.pnlMedia.GControls.Add(this.imgBg);
            this.pnlMedia.Location = new System.Drawing.Point(40, 0);
            this.pnlMedia.Margin = new System.Windows.Forms.Padding(8, 0, 0, 0);
            this.pnlMedia.Name = "pnlMedia";
            this.pnlMedia.Size = new System.Drawing.Size(96, 96);
            // 
            // imgMedia
            // 
            this.imgMedia.Location = new System.Drawing.Point(0, 0);
            this.imgMedia.Margin = new System.Windows.Forms.Padding(0);
            this.imgMedia.Name = "imgMedia";
            this.imgMedia.Size = new System.Drawing.Size(96, 96);
            this.imgMedia.Click += new System.EventHandler(this.imgMedia_Click);
            // 
            // imgVideo
            // 
            this.imgVideo.Location = new System.Drawing.Point(28, 28);
            this.imgVideo.Name = "imgVideo";
            this.imgVideo.Size = new System.Drawing.Size(40, 40);
            this.imgVideo.SkinName = "imgPlayBtn";
            // 
            // imgBg
            // 
            this.imgBg.Cursor = System.Windows.Forms.Cursors.Default;
            this.imgBg.Location = new System.Drawing.Point(0, 0);
            this.imgBg.Margin = new System.Windows.Forms.Padding(0);
            this.imgBg.Name = "imgBg";
            this.imgBg.Size = new System.Drawing.Size(96, 96);
            this.imgBg.SkinName = "imgMsgBg";
            this.imgBg.TabIndex = 2;
            this.imgBg.Click += new System.EventHandler(this.imgMedia_Click);
            // 
            // imgLoading
            // 
            this.imgLoading.Location = new System.Drawing.Point(168, 32);
            this.imgLoading.Margin = new System.Windows.Forms.Padding(32, 32, 12, 0);
            this.imgLoading.MaximumSize = new System.Drawing.Size(32, 32);
            this.imgLoading.MinimumSize = new System.Drawing.Size(32, 32);
            this.imgLoading.Name = "imgLoading";
            this.imgLoading.Size = new System.Drawing.Size(32, 32);
            this.imgLoading.SkinName = "imgUpLoading(0)";
            this.imgLoading.TabIndex = 8;
            this.imgLoading.Visible = false;
            // 
            // MediaPListItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.DockWithMargin = true;
            this.GControls.Add(this.pnlDateTime);
            this.GControls.Add(this.flpInfo);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "MediaPListItem";
            this.Padding = new System.Windows.Forms.Padding(32, 16, 0, 0);
            this.Selectable = false;
            this.Size = new System.Drawing.Size(850, 132);
            this.Load += new System.EventHandler(this.MediaPListItem_Load);
            this.pnlDateTime.ResumeLayout(false);
            this.pnlDateTime.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgUser)).EndInit();
            this.flpInfo.ResumeLayout(false);
            this.flpInfo.PerformLayout();
            this.pnlMedia.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgMedia)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgVideo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgBg)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgLoading)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
