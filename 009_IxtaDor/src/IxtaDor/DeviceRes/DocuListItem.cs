/*
 * A chat-style list row for a file sent from the PC, showing its name, type icon, size, timestamp
 * and upload state. Callers fill LoadFileInfo, FileSize and MessageDateTime, then assign
 * FileTransferTask. The task's progress and completion events are marshalled onto the UI thread
 * through SafeInvoke, where they drive the loading image, the warning icon and the resend link.
 * Clicking resend raises EventResend for the owner to handle and sets isRetry, which selects the
 * tracking event sent on the next completion.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ZALRELIN.Device;
using ZALRELIN.UI.Main;
using WUL.Ctrls;
using System.ComponentModel;
using System.Collections.Generic;
using IxtaDor.Util;
namespace IxtaDor.DeviceRes
{
	[ToolboxItem(true)]
	public class DocuListItem : GCustomListItem
	{
		/// <summary>
		/// Other is the fallback that GetDoucType returns for any extension it does not list.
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
		private DateTime messageDateTime;
		private bool isSendFailed;
		private long fileSize;
		private FileInfo loadFileInfo;
		private IAsyncTask fileTransferTask;
		/// <summary>
		/// Set by the resend link and cleared only after a completion in the resend branch, so the
		/// first send and a retry report different tracking events.
		/// </summary>
		private bool isRetry;
		/// <summary>
		/// Reported as Send_Contents_Method in the first-send tracking event.
		/// </summary>
		public string sourceTag;
		private System.ComponentModel.IContainer components = null;
		private GFlowLayoutPanel flpInfo;
		private GPanel pnlDateTime;
		private GImage imgUser;
		private GLabel labDateTime;
		private GPanel pnlDocu;
		private GImage imgDocuIcon;
		private GLabel labDocuSize;
		private GLabel labDocuName;
		private GImage imgWarning;
		private GLinkLabel linkResend;
		private GButton btnOpenFile;
		private GImage imgLoading;
		public event EventHandler EventResend;
		public DocuListItem()
		{
			this.InitializeComponent();
		}
		/// <summary>
		/// Uses the hand cursor on the name and icon only for an existing file; otherwise the open
		/// button is disabled, since btnOpenFile_Click itself does not check existence.
		/// </summary>
		private void DocuListItem_Load(object sender, EventArgs e)
		{
			if (this.loadFileInfo != null && this.LoadFileInfo.Exists)
			{
				this.labDocuName.Cursor = Cursors.Hand;
				this.imgDocuIcon.Cursor = Cursors.Hand;
			}
			else
			{
				this.btnOpenFile.Enabled = false;
			}
		}
		private void btnOpenFile_Click(object sender, EventArgs e)
		{
			if (this.loadFileInfo != null && !string.IsNullOrEmpty(this.loadFileInfo.FullName))
			{
				Global.ExplorerFile(this.loadFileInfo.FullName);
			}
		}
		/// <summary>
		/// Also wired to labDocuName's Click, so clicking the name or the icon opens the file in
		/// its default program; a launch failure is only traced.
		/// </summary>
		private void imgDocuIcon_Click(object sender, EventArgs e)
		{
			if (this.loadFileInfo != null && this.loadFileInfo.Exists)
			{
				try
				{
					System.Diagnostics.Process.Start(this.loadFileInfo.FullName);
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.Write("The default program failed to open ：" + ex);
				}
			}
		}
		private void linkResend_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
		{
			// Must be set before the event is raised so the completion that follows is reported as
			// a resend.
			this.isRetry = true;
			this.OnEventResend(this, e);
		}
		/// <summary>
		/// Success clears the failure flag and commits a FileTransfer counter; failure shows the
		/// warning and link. The first-send branch reads loadFileInfo.Extension, so LoadFileInfo
		/// must be set before the task completes.
		/// </summary>
		private void FileTransferTask_Completed(object sender, SyncCompletedEventArgs e)
		{
			this.SafeInvoke(new MethodInvoker(delegate
			{
				if (e.IsSuccessCompleted)
				{
					this.IsSendFailed = false;
					RegisterHelper.Commit("FileTransfer", 1);
				}
				else
				{
					this.IsSendFailed = true;
				}
				if (!this.isRetry)
				{
					Dictionary<string, object> dictionary = new Dictionary<string, object>();
					dictionary.Add("Send_Contents_Method", this.sourceTag);
					dictionary.Add("Send_Contents_Type", this.loadFileInfo.Extension);
					if (e.IsSuccessCompleted)
					{
						dictionary.Add("Send_Contents_Result", "Success");
					}
					else
					{
						dictionary.Add("Send_Contents_Result", "Failed");
						dictionary.Add("Send_Contents_Failed_Reason", e.ErrorText);
					}
					SensorsHelper.TrackerEvent("FoneM_Send_Contents_From_PC", dictionary);
					return;
				}
				Dictionary<string, object> dictionary2 = new Dictionary<string, object>();
				if (e.IsSuccessCompleted)
				{
					dictionary2.Add("Resend_Result", "Success");
				}
				else
				{
					dictionary2.Add("Resend_Result", "Failed");
					dictionary2.Add("Resend_Failed_Reason", e.ErrorText);
				}
				SensorsHelper.TrackerEvent("FoneM_Contents_Click_Resend", dictionary2);
				this.isRetry = false;
			}));
		}
		private void FileTransferTask_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
		{
			this.SafeInvoke(new MethodInvoker(delegate
			{
				this.UpdateProgress(e.ProgressPercentage);
			}));
		}
		/// <summary>
		/// Maps 0 to 100 percent onto frame numbers with (progress + 1) / 2, for example 37 gives
		/// frame 19 and 100 gives frame 50; zero or negative progress uses frame 0. The image hides
		/// only at exactly 100.
		/// </summary>
		private void UpdateProgress(int progress)
		{
			string text = string.Empty;
			if (progress > 0)
			{
				text = string.Format("imgUpLoading({0})", (progress + 1) / 2);
			}
			else
			{
				text = "imgUpLoading(0)";
			}
			this.imgLoading.SkinName = text;
			this.imgLoading.Visible = (progress != 100);
		}
		public IAsyncTask FileTransferTask
		{
			get
			{
				return this.fileTransferTask;
			}
			set
			{
				// Removing before adding keeps reassignment of the same task from subscribing
				// twice; value must not be null, since it is dereferenced at once.
				this.fileTransferTask = value;
				this.fileTransferTask.Completed -= new SyncCompletedHandler(this.FileTransferTask_Completed);
				this.fileTransferTask.ProgressChanged -= new ProgressChangedEventHandler(this.FileTransferTask_ProgressChanged);
				this.fileTransferTask.Completed += new SyncCompletedHandler(this.FileTransferTask_Completed);
				this.fileTransferTask.ProgressChanged += new ProgressChangedEventHandler(this.FileTransferTask_ProgressChanged);
			}
		}
		public FileInfo LoadFileInfo
		{
			get
			{
				return this.loadFileInfo;
			}
			set
			{
				this.loadFileInfo = value;
				// The name and icon are filled inside the UI-thread delegate, which reads the
				// field, so a null value fails there.
				this.SafeInvoke(new MethodInvoker(delegate
				{
					this.labDocuName.Text = this.loadFileInfo.Name;
					this.imgDocuIcon.SkinName = this.GetDoucSkinName(this.GetDoucType(this.loadFileInfo));
				}));
			}
		}
		public long FileSize
		{
			get
			{
				return this.fileSize;
			}
			set
			{
				this.fileSize = value;
				this.SafeInvoke(new MethodInvoker(delegate
				{
					this.labDocuSize.Text = this.getSize(this.fileSize);
				}));
			}
		}
		public DateTime MessageDateTime
		{
			get
			{
				return this.messageDateTime;
			}
			set
			{
				this.messageDateTime = value;
				this.SafeInvoke(new MethodInvoker(delegate
				{
					// Uses DateTime.ToString with the current culture's default format.
					this.labDateTime.Text = value.ToString();
				}));
			}
		}
		public bool IsSendFailed
		{
			get
			{
				return this.isSendFailed;
			}
			private set
			{
				this.isSendFailed = value;
				this.SafeInvoke(new MethodInvoker(delegate
				{
					// The warning icon and resend link are always shown or hidden together, and
					// the loading image is hidden in either case.
					this.imgWarning.Visible = (this.linkResend.Visible = value);
					this.imgLoading.Visible = false;
				}));
			}
		}
		/// <summary>
		/// -1 yields null. Below 1024 bytes the raw count is shown, below 1 MiB it is divided by
		/// 1024. Larger sizes are divided by 1024 with integer division until the next division is
		/// under 1024: 5 GiB (5368709120) becomes 5242880, then 5120, so the result is 5.00GB. From
		/// 1 PiB the unit index passes 4 and "ER" is used.
		/// </summary>
		private string getSize(long size)
		{
			double num = (double)size;
			if (size == -1L)
			{
				return null;
			}
			int num2;
			if (size < 1024L)
			{
				num2 = 0;
			}
			else if (size < 1048576L)
			{
				num2 = 1;
				num = (double)size / 1024.0;
			}
			else
			{
				num2 = 2;
				while (size >= 1048576L)
				{
					size /= 1024L;
					if (size / 1024L < 1024L)
					{
						num = (double)size / 1024.0;
						break;
					}
					num2++;
				}
			}
			string text;
			switch (num2)
			{
			case 0:
				text = "Byte";
				break;
			case 1:
				text = "KB";
				break;
			case 2:
				text = "MB";
				break;
			case 3:
				text = "GB";
				break;
			case 4:
				text = "TB";
				break;
			default:
				text = "ER";
				break;
			}
			// N2 uses the current culture's separators, and no space separates the number from the
			// unit.
			return string.Format("{0:N2}", num) + text;
		}
		private string GetDoucSkinName(DocuListItem.DoucType doucType)
		{
			string result = string.Empty;
			switch (doucType)
			{
			case DocuListItem.DoucType.Music:
				result = "imgDocuIcon(music)";
				break;
			case DocuListItem.DoucType.Excel:
				result = "imgDocuIcon(Excel)";
				break;
			case DocuListItem.DoucType.Video:
				result = "imgDocuIcon(video)";
				break;
			case DocuListItem.DoucType.Other:
				result = "imgDocuIcon(other)";
				break;
			case DocuListItem.DoucType.PDF:
				result = "imgDocuIcon(pdf)";
				break;
			case DocuListItem.DoucType.PPT:
				result = "imgDocuIcon(ppt)";
				break;
			case DocuListItem.DoucType.Txt:
				result = "imgDocuIcon(txt)";
				break;
			case DocuListItem.DoucType.Word:
				result = "imgDocuIcon(word)";
				break;
			case DocuListItem.DoucType.Zip:
				result = "imgDocuIcon(zip)";
				break;
			}
			return result;
		}
		/// <summary>
		/// Extension includes the dot and the switch is case-sensitive, so ".PDF" or a file with no
		/// extension maps to Other.
		/// </summary>
		private DocuListItem.DoucType GetDoucType(FileInfo fileInfo)
		{
			string extension = fileInfo.Extension;
			DocuListItem.DoucType result = DocuListItem.DoucType.Other;
			string text = extension;
			switch (text)
			{
			case ".xlsx":
			case ".xls":
				result = DocuListItem.DoucType.Excel;
				break;
			case ".mp3":
			case ".wav":
			case ".wma":
			case ".flac":
			case ".aac":
			case ".m4a":
				result = DocuListItem.DoucType.Music;
				break;
			case ".mp4":
			case ".mov":
			case ".avi":
			case ".mkv":
			case ".wmv":
				result = DocuListItem.DoucType.Video;
				break;
			case ".pdf":
				result = DocuListItem.DoucType.PDF;
				break;
			case ".ppt":
			case ".pptx":
				result = DocuListItem.DoucType.PPT;
				break;
			case ".txt":
				result = DocuListItem.DoucType.Txt;
				break;
			case ".doc":
			case ".docx":
				result = DocuListItem.DoucType.Word;
				break;
			case ".zip":
			case ".rar":
			case ".7z":
			case ".gz":
				result = DocuListItem.DoucType.Zip;
				break;
			}
			return result;
		}
		private void OnEventResend(object sender, EventArgs e)
		{
			// Copying the delegate first keeps a handler removed between the check and the call
			// from causing a null invocation.
			EventHandler eventResend = this.EventResend;
			if (eventResend != null)
			{
				eventResend(sender, e);
			}
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// flpInfo flows right to left, so the avatar sits at the right edge and the bubble,
		/// warning, resend link and loading image follow leftward in that order.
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
			this.imgWarning = new WUL.Ctrls.GImage();
			this.linkResend = new WUL.Ctrls.GLinkLabel();
			this.imgLoading = new WUL.Ctrls.GImage();
			this.pnlDateTime = new WUL.Ctrls.GPanel();
			this.labDateTime = new WUL.Ctrls.GLabel();
			this.flpInfo.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.imgUser).BeginInit();
			this.pnlDocu.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.imgDocuIcon).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.imgWarning).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.imgLoading).BeginInit();
			this.pnlDateTime.SuspendLayout();
			base.SuspendLayout();
			this.flpInfo.AutoScrollMinSize = new System.Drawing.Size(0, 96);
			this.flpInfo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.flpInfo.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this.flpInfo.GControls.AddRange(new WUL.Ctrls.GControl[]
			{
				this.imgUser,
				this.pnlDocu,
				this.imgWarning,
				this.linkResend,
				this.imgLoading
			});
			this.flpInfo.Location = new System.Drawing.Point(0, 16);
			this.flpInfo.Name = "flpInfo";
			this.flpInfo.Size = new System.Drawing.Size(818, 96);
			this.imgUser.Location = new System.Drawing.Point(786, 32);
			this.imgUser.Margin = new System.Windows.Forms.Padding(0, 32, 0, 0);
			this.imgUser.MaximumSize = new System.Drawing.Size(32, 32);
			this.imgUser.MinimumSize = new System.Drawing.Size(32, 32);
			this.imgUser.Name = "imgUser";
			this.imgUser.Size = new System.Drawing.Size(32, 32);
			this.imgUser.SkinName = "imgAvatarPc";
			this.imgUser.TabIndex = 5;
			this.pnlDocu.BackgroundSkin = "imgPopPcDoc";
			this.pnlDocu.GControls.AddRange(new WUL.Ctrls.GControl[]
			{
				this.imgDocuIcon,
				this.labDocuSize,
				this.labDocuName,
				this.btnOpenFile
			});
			this.pnlDocu.Location = new System.Drawing.Point(478, 0);
			this.pnlDocu.Margin = new System.Windows.Forms.Padding(0, 0, 8, 0);
			this.pnlDocu.MaximumSize = new System.Drawing.Size(300, 96);
			this.pnlDocu.MinimumSize = new System.Drawing.Size(300, 96);
			this.pnlDocu.Name = "pnlDocu";
			this.pnlDocu.Size = new System.Drawing.Size(300, 96);
			this.imgDocuIcon.Location = new System.Drawing.Point(12, 16);
			this.imgDocuIcon.Name = "imgDocuIcon";
			this.imgDocuIcon.Size = new System.Drawing.Size(40, 40);
			this.imgDocuIcon.SkinName = "imgDocuIcon(other)";
			this.imgDocuIcon.Click += new System.EventHandler(this.imgDocuIcon_Click);
			this.labDocuSize.AutoSize = true;
			this.labDocuSize.Font = new System.Drawing.Font("Tahoma", 7.5f);
			this.labDocuSize.ForeColor = System.Drawing.Color.FromArgb(35, 35, 38);
			this.labDocuSize.Location = new System.Drawing.Point(16, 76);
			this.labDocuSize.Name = "labDocuSize";
			this.labDocuSize.Size = new System.Drawing.Size(35, 12);
			this.labDocuSize.Text = "607 KB";
			this.labDocuName.Font = new System.Drawing.Font("Tahoma", 10.5f);
			this.labDocuName.ForeColor = System.Drawing.Color.FromArgb(35, 35, 38);
			this.labDocuName.Location = new System.Drawing.Point(56, 16);
			this.labDocuName.MaximumSize = new System.Drawing.Size(230, 40);
			this.labDocuName.MinimumSize = new System.Drawing.Size(230, 40);
			this.labDocuName.Name = "labDocuName";
			this.labDocuName.Size = new System.Drawing.Size(230, 40);
			this.labDocuName.TabIndex = 1;
			this.labDocuName.Text = "111222000.xlc";
			this.labDocuName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.labDocuName.Click += new System.EventHandler(this.imgDocuIcon_Click);
			this.btnOpenFile.BackgroundSkin = "btnOpenLoadFile";
			this.btnOpenFile.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnOpenFile.Location = new System.Drawing.Point(268, 74);
			this.btnOpenFile.Name = "btnOpenFile";
			this.btnOpenFile.Size = new System.Drawing.Size(16, 16);
			this.btnOpenFile.TabIndex = 2;
			this.btnOpenFile.Click += new System.EventHandler(this.btnOpenFile_Click);
			this.imgWarning.Location = new System.Drawing.Point(442, 37);
			this.imgWarning.Margin = new System.Windows.Forms.Padding(0, 37, 12, 0);
			this.imgWarning.Name = "imgWarning";
			this.imgWarning.Size = new System.Drawing.Size(24, 24);
			this.imgWarning.SkinName = "imgUpFailed";
			this.imgWarning.TabIndex = 6;
			this.imgWarning.Visible = false;
			this.linkResend.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 117, 255);
			this.linkResend.AutoSize = true;
			this.linkResend.Cursor = System.Windows.Forms.Cursors.Hand;
			this.linkResend.Font = new System.Drawing.Font("Tahoma", 10.5f);
			this.linkResend.LinkColor = System.Drawing.Color.FromArgb(0, 117, 255);
			this.linkResend.Location = new System.Drawing.Point(345, 40);
			this.linkResend.Margin = new System.Windows.Forms.Padding(0, 40, 0, 0);
			this.linkResend.Name = "linkResend";
			this.linkResend.Size = new System.Drawing.Size(97, 17);
			this.linkResend.TabIndex = 7;
			this.linkResend.TabStop = true;
			this.linkResend.Text = "Click to resend";
			this.linkResend.Visible = false;
			this.linkResend.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 117, 255);
			this.linkResend.LinkClicked += new WUL.Ctrls.GLinkLabelLinkClickedEventHandler(this.linkResend_LinkClicked);
			this.imgLoading.Location = new System.Drawing.Point(301, 32);
			this.imgLoading.Margin = new System.Windows.Forms.Padding(0, 32, 12, 0);
			this.imgLoading.MaximumSize = new System.Drawing.Size(32, 32);
			this.imgLoading.MinimumSize = new System.Drawing.Size(32, 32);
			this.imgLoading.Name = "imgLoading";
			this.imgLoading.Size = new System.Drawing.Size(32, 32);
			this.imgLoading.SkinName = "imgUpLoading(0)";
			this.imgLoading.Visible = false;
			this.imgLoading.WaitOnLoad = true;
			this.pnlDateTime.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlDateTime.GControls.AddRange(new WUL.Ctrls.GControl[]
			{
				this.labDateTime
			});
			this.pnlDateTime.Location = new System.Drawing.Point(0, 112);
			this.pnlDateTime.Margin = new System.Windows.Forms.Padding(0);
			this.pnlDateTime.MaximumSize = new System.Drawing.Size(0, 20);
			this.pnlDateTime.MinimumSize = new System.Drawing.Size(0, 20);
			this.pnlDateTime.Name = "pnlDateTime";
			this.pnlDateTime.Size = new System.Drawing.Size(818, 20);
			this.labDateTime.AutoSize = true;
			this.labDateTime.Dock = System.Windows.Forms.DockStyle.Right;
			this.labDateTime.Font = new System.Drawing.Font("Tahoma", 7.5f);
			this.labDateTime.ForeColor = System.Drawing.Color.FromArgb(174, 174, 178);
			this.labDateTime.Location = new System.Drawing.Point(704, 0);
			this.labDateTime.Name = "labDateTime";
			this.labDateTime.Padding = new System.Windows.Forms.Padding(0, 0, 40, 0);
			this.labDateTime.Size = new System.Drawing.Size(114, 20);
			this.labDateTime.TabIndex = 1;
			this.labDateTime.Text = "7/5/22 12:11:12";
			this.labDateTime.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			base.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			base.GControls.AddRange(new WUL.Ctrls.GControl[]
			{
				this.flpInfo,
				this.pnlDateTime
			});
			base.Margin = new System.Windows.Forms.Padding(0);
			base.Name = "DocuListItem";
			base.Padding = new System.Windows.Forms.Padding(0, 16, 32, 0);
			base.Selectable = false;
			base.Size = new System.Drawing.Size(850, 132);
			base.Load += new System.EventHandler(this.DocuListItem_Load);
			this.flpInfo.ResumeLayout(false);
			this.flpInfo.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.imgUser).EndInit();
			this.pnlDocu.ResumeLayout(false);
			this.pnlDocu.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.imgDocuIcon).EndInit();
			((System.ComponentModel.ISupportInitialize)this.imgWarning).EndInit();
			((System.ComponentModel.ISupportInitialize)this.imgLoading).EndInit();
			this.pnlDateTime.ResumeLayout(false);
			this.pnlDateTime.PerformLayout();
			base.ResumeLayout(false);
		}
	}
}
