/*
 * A message-list item that shows one transferred document: its name, an icon chosen from the file
 * extension, a readable size, a timestamp and an upload progress image. Callers set LoadFileInfo,
 * FileSize and MessageDateTime, and may attach an IAsyncTask through FileTransferTask. The task's
 * progress and completion events are wrapped in SafeInvoke and drive the loading image and the
 * open-file button. Clicking the name or icon starts the file with its default program, while the
 * button passes the path to Global.ExplorerFile. The button appears only when the file exists at
 * load time or after a successful transfer.
 */
namespace IxtaDor.DeviceRes
{
    using WUL.Ctrls;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using ZALRELIN.Device;

    [ToolboxItem(true)]
    public class DocuPListItem : GCustomListItem
    {
        private DateTime messageDateTime;

        /// <summary>
        /// Document categories used only to pick the icon skin; Other is the fallback for any
        /// extension GetDoucType does not list.
        /// </summary>
        private enum DoucType
        {
            Excel,
            Music,
            Video,
            Other,
            PDF,
            PPT,
            Txt,
            Word,
            Zip
        }

        private bool isSendFailed;
        /// <summary>
        /// Raw byte count; -1 makes GetSize return null, which leaves the size label with no text.
        /// </summary>
        private long fileSize;
        private FileInfo loadFileInfo;
        private IAsyncTask fileTransferTask;

        private System.ComponentModel.IContainer components;
        private GFlowLayoutPanel flpInfo;
        private GPanel pnlDateTime;
        private GImage imgUser;
        private GLabel labDateTime;
        private GPanel pnlDocu;
        private GImage imgDocuIcon;
        private GLabel labDocuSize;
        private GLabel labDocuName;
        private GButton btnOpenFile;
        private GImage imgLoading;

        /// <summary>
        /// Initializes a new instance of the DocuPListItem class.
        /// </summary>
        public DocuPListItem()
        {
            InitializeComponent();
            // Kept hidden until DocuPListItem_Load finds an existing file or a transfer completes
            // successfully.
            btnOpenFile.Visible = false;
           
        }

        private void DocuPListItem_Load(object sender, EventArgs e)
        {
            // Existence is checked once, when the control loads. A file that appears later gets
            // the button from the completion handler, but the hand cursors are set only here.
            if (loadFileInfo != null && loadFileInfo.Exists)
            {
                labDocuName.Cursor = Cursors.Hand;
                imgDocuIcon.Cursor = Cursors.Hand;
                btnOpenFile.Visible = true;
            }
        }

        private void btnOpenFile_Click(object sender, EventArgs e)
        {
            // Without a file path there is nothing to pass on, so the click is ignored.
            if (loadFileInfo == null || string.IsNullOrEmpty(loadFileInfo.FullName))
            {
                return;
            }
            Global.ExplorerFile(loadFileInfo.FullName);
        }

        private void labDocuName_Click(object sender, EventArgs e)
        {
            // Also wired to the icon's Click, so both controls open the file the same way.
            // Failures such as a missing file association are only traced, never shown to the
            // user.
            if (loadFileInfo != null && loadFileInfo.Exists)
            {
                try
                {
                    Process.Start(loadFileInfo.FullName);
                }
                catch (Exception ex)
                {
                    Trace.Write("The default program failed to open ：" + ex);
                }
            }
        }

        private void FileTransferTask_Completed(object sender, SyncCompletedEventArgs e)
        {
            SafeInvoke(new MethodInvoker(() =>
            {
                // Refresh makes Exists reflect the file the transfer has just written, since the
                // Load and click handlers test Exists. LoadFileInfo must already be set, because
                // it is dereferenced here.
                loadFileInfo.Refresh();
                if (e.IsSuccessCompleted)
                {
                    btnOpenFile.Visible = true;
                    imgLoading.Visible = false;
                }
                else
                {
                    // On failure the loading image stays visible and keeps the last progress frame
                    // that was set.
                    imgLoading.Visible = true;
                }
            }));
        }

        private void FileTransferTask_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            SafeInvoke(new MethodInvoker(() =>
            {
                UpdateProgress(e.ProgressPercentage);
            }));
        }

        public IAsyncTask FileTransferTask
        {
            get { return fileTransferTask; }
            // The value must not be null. Removing the handlers before adding them keeps one
            // subscription each when the same task is assigned again.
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
        /// 更新进度信息，0-200阶段
        /// </summary>
        /// <param name="progress"></param>
        private void UpdateProgress(int progress)
        {
            string skinName = string.Empty;
            if (progress > 0)
            {
                // Maps a percentage to a frame index with (progress + 1) / 2. For example, 1 gives
                // frame 1, 37 gives 19 and 100 gives 50.
                skinName = string.Format("imgUpLoading({0})", (progress + 1) / 2);
            }
            else
            {
                // Zero and negative progress both show frame 0.
                skinName = "imgUpLoading(0)";
            }
            imgLoading.SkinName = skinName;
            // The image is hidden only at exactly 100; any other value, including above 100, keeps
            // it shown.
            imgLoading.Visible = progress != 100;
        }

        public FileInfo LoadFileInfo
        {
            get
            {
                return loadFileInfo;
            }
            set
            {
                // The value must not be null. Only the name and icon are refreshed here; the open
                // button and cursors depend on Load or on transfer completion.
                loadFileInfo = value;
                SafeInvoke(new MethodInvoker(() =>
                {
                    labDocuName.Text = loadFileInfo.Name;
                    imgDocuIcon.SkinName = GetDoucSkinName(GetDoucType(loadFileInfo));
                }));
            }
        }

        public long FileSize
        {
            get
            {
                return fileSize;
            }
            set
            {
                fileSize = value;
                SafeInvoke(new MethodInvoker(() =>
                {
                    // GetSize is given the stored field, so the label matches FileSize even if the
                    // invoke runs later.
                    labDocuSize.Text = GetSize(fileSize);
                }));
            }
        }

        public DateTime MessageDateTime
        {
            get
            {
                return messageDateTime;
            }
            set
            {
                messageDateTime = value;
                // Unlike the other setters, this writes the label directly without SafeInvoke, so
                // it must be called on the UI thread.
                labDateTime.Text = value.ToString();
            }
        }

        /// <summary>
        /// 获取文件大小
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        private string GetSize(long size)
        {
            double result = size;
            if (size != -1)
            {
                string unit;
                int num = 0;
                // Small sizes are shown unscaled, for example 500 gives "500.00Byte". Negative
                // sizes other than -1 also land here.
                if (size < 1024)
                {
                    num = 0;
                }
                else if (size < 1048576)
                {
                    num = 1;
                    // For example, 1536 bytes gives 1.50 and the unit KB.
                    result = (size / 1024.0);
                }
                else
                {
                    num = 2;
                    // Each pass divides by 1024 with integer division and stops once one more
                    // division would fall below 1024. For 5,242,880 bytes, size becomes 5120, and
                    // 5120 / 1024 = 5, so the result is 5.00MB. For 3,221,225,472 bytes, the first
                    // check gives 3072, so num rises to 3. The next pass gives size 3072, and the
                    // result is 3.00GB.
                    while (size >= 1048576)
                    {
                        size /= 1024;
                        if (size / 1024 < 1024)
                        {
                            result = (size / 1024.0);
                            break;
                        }
                        else
                        {
                            num += 1;
                        }
                    }
                }
                switch (num)
                {
                    case 0:
                        unit = "Byte";
                        break;
                    case 1:
                        unit = "KB";
                        break;
                    case 2:
                        unit = "MB";
                        break;
                    case 3:
                        unit = "GB";
                        break;
                    case 4:
                        unit = "TB";
                        break;
                    default:
                        // Reached only when more than four scalings happened, which would be
                        // beyond TB.
                        unit = "ER";
                        break;
                }
                // N2 gives two decimals with the current culture's separators, and the unit
                // follows with no space.
                return (string.Format("{0:N2}", result) + unit);
            }
            return null;
        }

        /// <summary>
        /// 获取文档类型的图片名称
        /// </summary>
        /// <param name="doucType"></param>
        /// <returns></returns>
        private string GetDoucSkinName(DoucType doucType)
        {
            // An enum value with no case would return an empty skin name.
            string imgDouc = string.Empty;
            switch (doucType)
            {
                case DoucType.Excel:
                    imgDouc = "imgDocuIcon(Excel)";
                    break;
                case DoucType.Music:
                    imgDouc = "imgDocuIcon(music)";
                    break;
                case DoucType.Video:
                    imgDouc = "imgDocuIcon(video)";
                    break;
                case DoucType.Other:
                    imgDouc = "imgDocuIcon(other)";
                    break;
                case DoucType.PDF:
                    imgDouc = "imgDocuIcon(pdf)";
                    break;
                case DoucType.PPT:
                    imgDouc = "imgDocuIcon(ppt)";
                    break;
                case DoucType.Txt:
                    imgDouc = "imgDocuIcon(txt)";
                    break;
                case DoucType.Word:
                    imgDouc = "imgDocuIcon(word)";
                    break;
                case DoucType.Zip:
                    imgDouc = "imgDocuIcon(zip)";
                    break;
                default:
                    break;
            }
            return imgDouc;
        }

        /// <summary>
        /// 根据文档是扩展名获取类型
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <returns></returns>
        private DoucType GetDoucType(FileInfo fileInfo)
        {
            string fileExt = fileInfo.Extension;
            DoucType doucType = DoucType.Other;
            // Matching is exact and case-sensitive on the dotted extension, so ".PDF" or a file
            // with no extension maps to Other.
            switch (fileExt)
            {
                case ".xlsx":
                case ".xls":
                    doucType = DoucType.Excel;
                    break;
                case ".mp3":
                case ".wav":
                case ".wma":
                case ".flac":
                case ".aac":
                case ".m4a":
                    doucType = DoucType.Music;
                    break;
                case ".mp4":
                case ".mov":
                case ".avi":
                case ".mkv":
                case ".wmv":
                    doucType = DoucType.Video;
                    break;
                case ".pdf":
                    doucType = DoucType.PDF;
                    break;
                case ".ppt":
                case ".pptx":
                    doucType = DoucType.PPT;
                    break;
                case ".txt":
                    doucType = DoucType.Txt;
                    break;
                case ".doc":
                case ".docx":
                    doucType = DoucType.Word;
                    break;
                case ".zip":
                case ".rar":
                case ".7z":
                case ".gz":
                    doucType = DoucType.Zip;
                    break;
                default:
                    break;
            }
            return doucType;
        }

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            this.flpInfo = new WUL.Ctrls.GFlowLayoutPanel();
            this.imgUser = new WUL.Ctrls.GImage();
            this.pnlDocu = new WUL.Ctrls.GPanel();
            this.imgDocuIcon = new WUL.Ctrls.GImage();
            this.labDocuSize = new WUL.Ctrls.GLabel();
            this.labDocuName = new WUL.Ctrls.GLabel();
            this.btnOpenFile = new WUL.Ctrls.GButton();
            this.imgLoading = new WUL.Ctrls.GImage();
            this.pnlDateTime = new WUL.Ctrls.GPanel();
            this.labDateTime = new WUL.Ctrls.GLabel();
            this.flpInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgUser)).BeginInit();
            this.pnlDocu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgDocuIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgLoading)).BeginInit();
            this.pnlDateTime.SuspendLayout();
            this.SuspendLayout();
            // 
            // flpInfo
            // 
            this.flpInfo.AutoScrollMinSize = new System.Drawing.Size(416, 0);
            this.flpInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.flpInfo.FlowDirection = System.Windows.Forms.FlowDirection.LeftToRight;
            this.flpInfo.GControls.Add(this.imgUser);
            this.flpInfo.GControls.Add(this.pnlDocu);
            this.flpInfo.GControls.Add(this.imgLoading);
            this.flpInfo.Location = new System.Drawing.Point(32, 16);
            this.flpInfo.Name = "flpInfo";
            this.flpInfo.Size = new System.Drawing.Size(818, 96);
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
            this.imgUser.TabIndex = 5;
            // 
            // pnlDocu
            // 
            this.pnlDocu.BackgroundSkin = "imgPopPhoneDoc";
            this.pnlDocu.GControls.Add(this.imgDocuIcon);
            this.pnlDocu.GControls.Add(this.labDocuSize);
            this.pnlDocu.GControls.Add(this.labDocuName);
            this.pnlDocu.GControls.Add(this.btnOpenFile);
            this.pnlDocu.Location = new System.Drawing.Point(40, 0);
            this.pnlDocu.Margin = new System.Windows.Forms.Padding(8, 0, 0, 0);
            this.pnlDocu.MaximumSize = new System.Drawing.Size(300, 96);
            this.pnlDocu.MinimumSize = new System.Drawing.Size(300, 96);
            this.pnlDocu.Name = "pnlDocu";
            this.pnlDocu.Size = new System.Drawing.Size(300, 96);
            // 
            // imgDocuIcon
            // 
            this.imgDocuIcon.Location = new System.Drawing.Point(12, 16);
            this.imgDocuIcon.Name = "imgDocuIcon";
            this.imgDocuIcon.Size = new System.Drawing.Size(40, 40);
            this.imgDocuIcon.SkinName = "imgDocuIcon(other)";
            this.imgDocuIcon.Click += new System.EventHandler(this.labDocuName_Click);
            // 
            // labDocuSize
            // 
            this.labDocuSize.AutoSize = true;
            this.labDocuSize.Font = new System.Drawing.Font("Tahoma", 7.5F);
            this.labDocuSize.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(35)))), ((int)(((byte)(38)))));
            this.labDocuSize.Location = new System.Drawing.Point(16, 76);
            this.labDocuSize.Name = "labDocuSize";
            this.labDocuSize.Size = new System.Drawing.Size(35, 12);
            this.labDocuSize.Text = "607 KB";
            // 
            // labDocuName
            // 
            this.labDocuName.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.labDocuName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(35)))), ((int)(((byte)(38)))));
            this.labDocuName.Location = new System.Drawing.Point(56, 16);
            this.labDocuName.MaximumSize = new System.Drawing.Size(230, 40);
            this.labDocuName.MinimumSize = new System.Drawing.Size(230, 40);
            this.labDocuName.Name = "labDocuName";
            this.labDocuName.Size = new System.Drawing.Size(230, 40);
            this.labDocuName.TabIndex = 1;
            this.labDocuName.Text = "111222000.xlc";
            this.labDocuName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labDocuName.Click += new System.EventHandler(this.labDocuName_Click);
            // 
            // btnOpenFile
            // 
            this.btnOpenFile.BackgroundSkin = "btnOpenLoadFile";
            this.btnOpenFile.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnOpenFile.Location = new System.Drawing.Point(268, 74);
            this.btnOpenFile.Name = "btnOpenFile";
            this.btnOpenFile.Size = new System.Drawing.Size(16, 16);
            this.btnOpenFile.Click += new System.EventHandler(this.btnOpenFile_Click);
            // 
            // imgLoading
            // 
            this.imgLoading.Location = new System.Drawing.Point(372, 32);
            this.imgLoading.Margin = new System.Windows.Forms.Padding(32, 32, 12, 0);
            this.imgLoading.MaximumSize = new System.Drawing.Size(32, 32);
            this.imgLoading.MinimumSize = new System.Drawing.Size(32, 32);
            this.imgLoading.Name = "imgLoading";
            this.imgLoading.Size = new System.Drawing.Size(32, 32);
            this.imgLoading.SkinName = "imgUpLoading(0)";
            this.imgLoading.TabIndex = 8;
            this.imgLoading.Visible = false;
            // 
            // pnlDateTime
            // 
            this.pnlDateTime.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlDateTime.GControls.Add(this.labDateTime);
            this.pnlDateTime.Location = new System.Drawing.Point(32, 112);
            this.pnlDateTime.Margin = new System.Windows.Forms.Padding(0);
            this.pnlDateTime.MaximumSize = new System.Drawing.Size(0, 20);
            this.pnlDateTime.MinimumSize = new System.Drawing.Size(0, 20);
            this.pnlDateTime.Name = "pnlDateTime";
            this.pnlDateTime.Padding = new System.Windows.Forms.Padding(40, 0, 0, 0);
            this.pnlDateTime.Size = new System.Drawing.Size(818, 20);
            // 
            // labDateTime
            // 
            this.labDateTime.AutoSize = true;
            this.labDateTime.Dock = System.Windows.Forms.DockStyle.Left;
            this.labDateTime.Font = new System.Drawing.Font("Tahoma", 7.5F);
            this.labDateTime.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(174)))), ((int)(((byte)(174)))), ((int)(((byte)(178)))));
            this.labDateTime.Location = new System.Drawing.Point(40, 0);
            this.labDateTime.Name = "labDateTime";
            this.labDateTime.Size = new System.Drawing.Size(74, 20);
            this.labDateTime.TabIndex = 1;
            this.labDateTime.Text = "7/5/22 12:11:12";
            this.labDateTime.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // DocuPListItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.DockWithMargin = true;
            this.GControls.Add(this.flpInfo);
            this.GControls.Add(this.pnlDateTime);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "DocuPListItem";
            this.Padding = new System.Windows.Forms.Padding(32, 16, 0, 0);
            this.Selectable = false;
            this.Size = new System.Drawing.Size(850, 132);
            this.Load += new System.EventHandler(this.DocuPListItem_Load);
            this.flpInfo.ResumeLayout(false);
            this.flpInfo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgUser)).EndInit();
            this.pnlDocu.ResumeLayout(false);
            this.pnlDocu.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgDocuIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgLoading)).EndInit();
            this.pnlDateTime.ResumeLayout(false);
            this.pnlDateTime.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
