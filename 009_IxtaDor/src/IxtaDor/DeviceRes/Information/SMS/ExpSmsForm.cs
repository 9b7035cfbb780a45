/*
 * Exports a device's SMS threads to a .txt or .xml file behind a progress dialog, in one of two
 * modes. The IWin32Window overload of ShowExp wraps the work in an ExportSmsToTxtOrXMLTask, starts
 * it on Load, and mirrors its state text, progress and completion onto the form through
 * SafeInvoke. The GUserControl overload walks the given thread list itself. Shown sets CurThread
 * to the first entry, the setter starts loading that thread's messages, and each load completion
 * writes the thread out and moves CurThread to the next entry. The inherited gl field holds the
 * running task and is nulled on completion, so closing afterwards neither cancels the work nor
 * deletes the file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using WUL.Ctrls;
using WUL.Localization;
using ZALRELIN.UI.Main;
using ZALRELIN.Device;
using ZALRELIN.TaskManagement;
using ZALRELIN.Common;
using WUL.Core;

using IxtaDor.DeviceRes.Information.Sms.Data;

namespace IxtaDor.DeviceRes.Information.SMS
{
	public class ExpSmsForm : ProgressForm
	{
		/// <summary>
		/// Thread list entries for the self-driven mode, read as SMSThreadListItem. This is null in
		/// task mode, so Shown starts nothing there.
		/// </summary>
		System.Collections.IList items;
		string destPath;
		/// <summary>
		/// Index into items of the thread being exported. Reaching items.Count ends the export.
		/// </summary>
		private int expCount;
		ISmsThread curThread;
		/// <summary>
		/// Running total of messages written across all threads, shown in the final title.
		/// </summary>
		int smsCount;
		/// <summary>
		/// Rows for every exported thread and message collect here and are written to the .xml file
		/// once, after the last thread.
		/// </summary>
		SmsDataSet smsData;
		private System.ComponentModel.IContainer components;
		private GButton btnOpen;

		public ExpSmsForm()
		{
			this.InitializeComponent();
		}
		public ExpSmsForm(IMobileDevice device, System.Collections.IList items, string destPath)
			: this()
		{
			this.device = device;
			this.items = items;
			this.destPath = destPath;

			this.quitAskCancel = true;
			this.smsData = new SmsDataSet();
			// An existing file is removed because the .txt export appends to it thread by thread.
			if(System.IO.File.Exists(destPath))
			{
				System.IO.File.Delete(destPath);
			}
		}

		public ExpSmsForm(ExportSmsToTxtOrXMLTask task)
			:this()
		{
			this.device = task.SourceDevice;
			this.destPath = task.ExportFilePath;
			// In this mode gl is the export task itself, which ExpSmsForm_Load recognises by its
			// type and starts.
			this.gl = task;
			task.StateTextChanged += taskItem_StateTextChanged;
			task.Completed += taskItem_Completed;
			task.ProgressChanged += taskItem_ProgressChanged;
			TaskManager.Instance.Tasks.Add(task);
		}

		public static DialogResult ShowExp(IWin32Window owner,
			IMobileDevice device, System.Collections.IList items, string destPath, ExportSMSType exportSmsType)
		{
			using (ExpSmsForm dlg = new ExpSmsForm(new ExportSmsToTxtOrXMLTask(device, items, destPath, exportSmsType)))
			{
				dlg.FormClosed += dlg_FormClosed;
				dlg.ShowDialog(owner);
				return dlg.DialogResult;
			}
		}

		public static DialogResult ShowExp(GUserControl owner, IMobileDevice device, System.Collections.IList items, string destPath)
		{
			using (ExpSmsForm dlg = new ExpSmsForm(device, items, destPath))
			{
				dlg.ShowDialog(owner);
				return dlg.DialogResult;
			}
		}

		void taskItem_StateTextChanged(object sender, TaskEventArgs e)
		{
			this.SafeInvoke(new MethodInvoker(this.UpdateStateText));
		}
		void taskItem_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			this.SafeInvoke(new MethodInvoker(
			delegate()
			{
				// The callback may run after the form has closed, so a disposed form is left
				// untouched.
				if (this.IsDisposed)
					return;

				this.pbProgress.Value = e.ProgressPercentage;
			}));
		}
		void taskItem_Completed(object sender, TaskCompletedEventArgs e)
		{
			this.SafeInvoke(new MethodInvoker(this.OnTaskCompleted));
		}

		private void ExpSmsForm_Load(object sender, EventArgs e)
		{
			this.lblTitle.Text = ML.GetText("INF_Exporting", "Exporting...");
			// Only task mode starts here. In the other mode gl is still null at Load, and the work
			// begins in Shown.
			if (this.gl is ExportSmsToTxtOrXMLTask)
				this.gl.Start();
		}

		private static void dlg_FormClosed(object sender, FormClosedEventArgs e)
		{
		}

		private void btnOpen_Click(object sender, EventArgs e)
		{
			Global.ExplorerFile(destPath);
			this.Close();
		}

		private void ExpSmsForm_Shown(object sender, EventArgs e)
		{
			// Start with the first thread.
			if (items != null)
			{
				// Starts the chain with entry 0. An entry that is not an SMSThreadListItem leaves
				// the export idle.
				SMSThreadListItem obj = items[expCount] as SMSThreadListItem;
				if (obj != null)
				{
					this.CurThread = obj.Thread;
				}
			}
		}

		

		void OnLoadSms(object sender, SyncCompletedEventArgs e)
		{
			try
			{
				// A failed or cancelled load exports nothing for that thread and does not move on
				// to the next one.
				if (e.Result == SyncResult.Ok && !this.isCanceled)
					this.SafeInvoke(new SyncCompletedHandler(SafeOnLoadSms), new object[] { sender, e });
			}
			catch(Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex.Message);
			}
		}

		/// <summary>
		/// SmsThread To SmsThreadRow
		/// </summary>
		void ToSmsThreadRow(ISmsThread smsThread, SmsDataSet smsData)
		{
			var smsThreadRow = smsData.SmsThread.NewSmsThreadRow();
			smsThreadRow.AllRead = smsThread.AllRead;
			smsThreadRow.DisplayName = smsThread.DisplayName;
			smsThreadRow.Id = smsThread.Id;
			smsThreadRow.MessageCount = smsThread.MessageCount.ToString();
			if (smsThread.Numbers != null)
			{
				// Several numbers are stored as one semicolon-joined string, so {"111","222"}
				// becomes "111;222". A null array becomes an empty string.
				smsThreadRow.Numbers = String.Join(";", smsThread.Numbers);
			}
			else
			{
				smsThreadRow.Numbers = String.Empty;
			}
			smsThreadRow.Snippet = smsThread.Snippet;
			smsThreadRow.Time = smsThread.Time;
			smsData.SmsThread.AddSmsThreadRow(smsThreadRow);
		}

		void ToSmsRow(ISmsItem smsItem, SmsDataSet smsData)
		{
			var smsItemRow = smsData.Sms.NewSmsRow();
			smsItemRow.ThreadId = smsItem.ThreadId;
			smsItemRow.Time = smsItem.Time;
			smsItemRow.Body = smsItem.Body;
			if (!String.IsNullOrEmpty(smsItem.ContactId))
				smsItemRow.ContactId = Int32.Parse(smsItem.ContactId);
			smsItemRow.Numbers = smsItem.Number;
			smsItemRow.Status = ToSmsStatus(smsItem);
			smsItemRow.SmsType = (int)smsItem.SmsType;

			smsData.Sms.AddSmsRow(smsItemRow);
		}

		/// <summary>
		/// Maps send state to the numeric status stored in the XML: Draft 0, Failed 3, Pending 4,
		/// Received 5, Unsent 6, and Sent 2 when read or 1 when unread. Any other state also gives
		/// 0.
		/// </summary>
		int ToSmsStatus(ISmsItem smsItem)
		{
			switch (smsItem.SendState)
			{
				case SmsSendState.Draft:
					return 0;
				case SmsSendState.Failed:
					return 3;
				case SmsSendState.Pending:
					return 4;
				case SmsSendState.Received:
					return 5;
				case SmsSendState.Unsent:
					return 6;
				case SmsSendState.Sent:
					return smsItem.Read ? 2 : 1;
				default:
					return 0;
			}
		}

		void SafeOnLoadSms(object sender, SyncCompletedEventArgs e)
		{
			// Picks the writer from the destination extension. Any other extension writes nothing
			// and does not advance, and exceptions from either writer end here.
			string ext = Global.GetExtension(destPath);
			try 
			{
				if (ext == ".txt")
					ExportToTxt();
				else if (ext == ".xml")
					ExportToXml();
			}
			catch 
			{
			}
		}
		void ExportToTxt()
		{
			using (var file = new System.IO.StreamWriter(destPath, true))//向文件写入.true表示追加
			{
				foreach (ISmsItem item in this.curThread.Items)
				{
					if (item.ItemState == DataItemState.Deleted) continue;

					string name = String.Empty;
					string number = String.Empty;

					// Sent messages are headed with each contact of the thread as "Name (number);"
					// or "number;", with line breaks replaced by spaces. Every other state uses
					// the localized name for the user.
					if (item.SendState == SmsSendState.Sent)
					{
						if (this.curThread.Names != null && this.curThread.Names.Length > 0)
						{
							foreach (SmsContactName phone in this.curThread.Names)
							{
								if (!string.IsNullOrEmpty(phone.ContactName))
									name += String.Format("{0} ({1});", phone.ContactName.Replace("\n", " "), phone.Number);
								else
									name += phone.Number.Replace("\n", " ") + ";";
							}
						}
						// With exactly one contact the trailing separator is trimmed, so "Ann
						// (123);" becomes "Ann (123)".
						if (this.curThread.Names != null && this.curThread.Names.Length == 1)
							name = name.Trim(';');
					}
					else
					{
						name = ML.GetText("INF_UserName", "Me");
					}

					file.WriteLine("{0} {1} {2}", name, number, item.Time);
					string smsContent = String.Empty;
					if (item.Body != null)
					{
						smsContent = item.Body;
						// Turns LF into CRLF so multi-line bodies keep their breaks in the text
						// file.
						if (smsContent.Contains("\n"))
							smsContent = smsContent.Replace("\n", "\r\n");
					}
					file.WriteLine("{0}", smsContent);
					file.WriteLine();
					file.Flush();
					++smsCount;
				}
			}
			// After each thread, the last one shows the final count and the Open button and nulls
			// gl so that closing keeps the file. Otherwise the next entry is loaded through
			// CurThread.
			++expCount;
			if (expCount == items.Count)
			{
				string info = ML.GetText("INF_ExportTips", "Exported {0} messages successful!");
				this.gl = null;
				string text = ML.GetText("INF_Messages", "Messages");
				if (smsCount == 1)
					text = ML.GetText("INF_SingleMessage", "Message");
				lblTitle.Text = String.Format(info, smsCount, text);
				btnOpen.Visible = true;
				pbProgress.Value = pbProgress.Maximum;
				btnCancel.Text = ML.GetText("INF_OK", "OK");
			}
			else
			{
				SMSThreadListItem obj = items[expCount] as SMSThreadListItem;
				if (obj != null)
				{
					this.CurThread = obj.Thread;
				}
			}
		}

		void ExportToXml()
		{
			// Deleted items and drafts are left out of the XML. Rows only gather in memory at this
			// point.
			foreach (ISmsItem item in this.curThread.Items)
			{
				if (item.ItemState == DataItemState.Deleted)
					continue;
				if (item.SmsType == SmsType.Draft)
					continue;
				ToSmsRow(item, this.smsData);
				++smsCount;
			}
			++expCount;
			if (expCount == items.Count)
			{
				// The whole data set is written only once every thread is in, so nothing reaches
				// disk if the export stops earlier.
				smsData.WriteXml(destPath);
				string info = ML.GetText("INF_ExportTips", "Exported {0} messages successful!");
				this.gl = null;
				string text = ML.GetText("INF_Messages", "Messages");
				if (smsCount == 1)
					text = ML.GetText("INF_SingleMessage", "Message");
				lblTitle.Text = String.Format(info, smsCount, text);
				btnOpen.Visible = true;
				pbProgress.Value = pbProgress.Maximum;
				btnCancel.Text = ML.GetText("INF_OK", "OK");
			}
			else
			{
				SMSThreadListItem obj = items[expCount] as SMSThreadListItem;
				if (obj != null)
				{
					this.CurThread = obj.Thread;
				}
			}
		}

		void task_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			//如果用户取消，继续执行UpdateProgress会用到已经回收的资源导致错误
			try
			{
				if (!isCanceled)
				{

					this.SafeInvoke(new MethodInvoker(
						delegate()
						{
							// Splits the bar evenly between threads. With 4 threads, expCount 1
							// and the load at 50%, the value is 1*100/4 + 50/4 = 25 + 12 = 37 in
							// integer arithmetic.
							this.pbProgress.Value = (expCount * 100 / items.Count) + (e.ProgressPercentage / items.Count);
						}));
				}
			}
			catch (System.Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex.Message);
			}
		}

		public ISmsThread CurThread
		{
			get { return this.curThread; }
			set
			{
				this.curThread = value;
				// Assigning the property starts the load. OnLoadSms then fires on completion and
				// drives the export, so each assignment is what advances the chain.
				this.gl = this.curThread.Items.Load(OnLoadSms);
				this.gl.ProgressChanged += new ProgressChangedEventHandler(task_ProgressChanged);
				// The thread row is added when its load begins, before any of its messages are
				// exported.
				ToSmsThreadRow(this.curThread, smsData);
			}
		}

		private void ExpSmsForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// A non-null gl means work is still running, so it is cancelled and the partial file
			// is deleted before pending window messages are processed.
			if (gl != null)
			{
				gl.Cancel();
				if (System.IO.File.Exists(destPath))
				{
					System.IO.File.Delete(destPath);
				}

				System.Windows.Forms.Application.DoEvents();
			}

			// Set on every close so that later load and progress callbacks stop touching the form.
			this.isCanceled = true;
		}

		private void UpdateStateText()
		{
			if (IsDisposed)
				return;
			// Keeps the current title when the task reports no state text.
			this.lblTitle.Text = ((ISMSExport)this.gl).StateTextE != null ? ((ISMSExport)this.gl).StateTextE : this.lblTitle.Text;

		}
		private void OnTaskCompleted()
		{
			MultiStepTaskItem<ExportSmsToTxtOrXMLTask, ExportSmsTaskStep> task = this.gl as MultiStepTaskItem<ExportSmsToTxtOrXMLTask, ExportSmsTaskStep>;
			// gl is cleared before the disposed check, so a later close neither cancels the
			// finished task nor deletes its file.
			this.gl = null;
			if (IsDisposed)
				return;

			if (task != null)
			{
				// NoThreads closes after a message and NoRegister closes silently. Every other
				// step ends like a successful export.
				switch (task.TaskStep)
				{
					case ExportSmsTaskStep.NoThreads:
						MsgBox.Show(ML.GetText("INF_NoSMSFound", "No SMS Found!"));
						this.Close();
						return;
					case ExportSmsTaskStep.NoRegister:
						this.Close();
						return;
				}
			}
			btnOpen.Visible = true;
			pbProgress.Value = pbProgress.Maximum;
			btnCancel.Text = ML.GetText("INF_OK", "OK");
		}

		#region Component Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnOpen = new WUL.Ctrls.GButton();
			this.SuspendLayout();
			// 
			// lblProgress
			// 
			this.lblProgress.Visible = false;
			// 
			// btnOpen
			// 
			this.btnOpen.BackgroundSkin = "BlueButton";
			this.btnOpen.Location = new System.Drawing.Point(216, 76);
			this.btnOpen.Name = "btnOpen";
			this.btnOpen.Size = new System.Drawing.Size(95, 31);
			this.btnOpen.TabIndex = 1;
			this.btnOpen.Text = "Open Folder";
			this.btnOpen.Visible = false;
			this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
			// 
			// ExpSmsForm
			// 
			this.AcceptButton = this.btnOpen;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(419, 119);
			this.GControls.Add(this.btnOpen);
			this.Name = "ExpSmsForm";
			this.Text = "Export";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ExpSmsForm_FormClosing);
			this.Load += new System.EventHandler(this.ExpSmsForm_Load);
			this.Shown += new System.EventHandler(this.ExpSmsForm_Shown);
			this.ResumeLayout(false);

		}

		#endregion
		#endregion        
	}
}
