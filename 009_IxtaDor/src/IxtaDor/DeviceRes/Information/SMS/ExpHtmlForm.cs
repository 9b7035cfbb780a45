/*
 * Runs an export task behind a modal progress dialog and shows its state text, percentage and
 * outcome. ExportSmsToHtml wraps the SMS-to-HTML task in this form and shows it modally. The
 * constructor subscribes to the task's events and adds the task to TaskManager, and the Load
 * handler starts it. Task events are passed through SafeInvoke to handlers that update the title,
 * the progress bar and the buttons. A Finished result switches the cancel button to OK and may
 * reveal "Open Folder"; any other outcome closes the dialog.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Diagnostics;

using ZALRELIN.Device;
using IxtaDor.DeviceRes.MediaCommon;
using ZALRELIN.UI.Main;
using ZALRELIN.Common;
using ZALRELIN.TaskManagement;
using ZALRELIN.Conversion;

using WUL.Ctrls;
using WUL.Localization;

namespace IxtaDor.DeviceRes.Information.SMS
{
    public class ExpHtmlForm : ProgressForm
    {
        #region Events

		/// <summary>
		/// The form is disposed as soon as ShowDialog returns, so the caller gets only the
		/// DialogResult and never the form or task.
		/// </summary>
		public static DialogResult ExportSmsToHtml(IWin32Window owner, IMobileDevice device, Dictionary<ISmsThread, SmsExportHtmlFolerInfor> exportHtmlFolerInforDic, string exportFolder)
		{
			Trace.WriteLine("<TG_SMS> export sms dict count: " + exportHtmlFolerInforDic.Count.ToString());
            using (ExpHtmlForm form = new ExpHtmlForm(new ExportSmsToHtmlTask(owner, device, exportHtmlFolerInforDic, exportFolder)))
            {
                return form.ShowDialog(owner);
            }
		}

        public ExpHtmlForm(TaskItem task)
        {
            InitializeComponent();
            // quitAskCancel comes from ProgressForm; it is true while the task runs and is cleared
            // in OnTaskCompleted once any completion arrives.
            quitAskCancel = true;
            this.task = task;
            // Handlers are attached here, before Load calls task.Start(), so no early state,
            // progress or completion event is missed.
            task.StateTextChanged += new TaskEventHandler(task_StateTextChanged);
            task.Completed += new TaskCompletedEventHandler(task_Completed);
            task.ProgressChanged += new ProgressChangedEventHandler(task_ProgressChanged);
            TaskManager.Instance.Tasks.Add(task);
        }
		
        private void MediaOperationForm_Load(object sender, EventArgs e)
        {
            // With DialogResult.None, clicking this button does not by itself close the modal
            // dialog.
            btnCancel.DialogResult = DialogResult.None;
            lblTitle.Text = ML.GetText("INF_Exporting", "Exporting...");
            task.Start();
        }

        /// <summary>
        /// Each task event is handed to SafeInvoke with the matching On... method, and only those
        /// methods touch the controls.
        /// </summary>
        private void task_StateTextChanged(object sender, TaskEventArgs e)
        {
            SafeInvoke(new TaskEventHandler(OnStateTextChanged), sender, e);
        }

        private void task_Completed(object sender, TaskCompletedEventArgs e)
        {
            SafeInvoke(new TaskCompletedEventHandler(OnTaskCompleted), sender, e);
        }

        private void task_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            SafeInvoke(new ProgressChangedEventHandler(OnTaskProgress), sender, e);
        }

        private void OnStateTextChanged(object sender, TaskEventArgs e)
        {
            lblTitle.Text = e.TaskItem.StateText;
        }

        private void OnTaskCompleted(object sender, TaskCompletedEventArgs e)
        {
            this.quitAskCancel = false;
            // Only TaskState.Finished keeps the dialog open with a success message; any other
            // completed state closes it at once.
            if (e.CompletedState == TaskState.Finished)
            {
                lblTitle.Text = ML.GetText("INF_ExportSuccess", "Export Successful!");
                btnCancel.Enabled = true;
                btnCancel.Text = ML.GetText("INF_OK", "OK");
                btnCancel.Tag = 1;
                // The bar is filled here because the task's own reports stop short of 100: with 4
                // threads its last report is (4-1)*100/4 = 75.
                this.pbProgress.Value = pbProgress.Maximum;
                quitAskCancel = false;
                if (task is IExportToPC)
                {
                    btnOpen.Visible = true;
                }
                // This removes the task from the shared list it joined in the constructor; this
                // happens only on the Finished path.
                TaskManager.Instance.Tasks.Remove(task);
            }
            else
            {
                this.Close();
            }
        }
		
		private void OnTaskProgress(object sender, ProgressChangedEventArgs e)
        {
            pbProgress.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// ExportFilePath is the export folder; if a file exists at that path its directory is
        /// opened, otherwise the path itself is opened as a folder.
        /// </summary>
        private void btnOpen_Click(object sender, EventArgs e)
        {
            if (task is IExportToPC)
            {
                string filePath = ((IExportToPC)task).ExportFilePath;
                if (File.Exists(filePath))
                {
                    Global.ExplorerFolder(Global.GetDirectoryName(filePath), false);
                }
                else
                {
                    Global.ExplorerFolder(filePath, false);
                }
            }
            this.Close();
        }

        #endregion

        #region IDisposable Members

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.btnOpen = new GButton();
            this.SuspendLayout();
            // 
            // lblProgress
            // 
            this.lblProgress.Visible = false;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(317, 73);
            // 
            // btnOpen
            // 
            this.btnOpen.BackgroundSkin = "BlueButton";
            this.btnOpen.Location = new System.Drawing.Point(216, 73);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(95, 31);
            this.btnOpen.TabIndex = 2;
            this.btnOpen.Text = "Open Folder";
            this.btnOpen.Visible = false;
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // ExpHtmlForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(419, 118);
            this.GControls.Add(this.btnOpen);
            this.Name = "ExpHtmlForm";
            this.Text = "Export";
            this.Load += new System.EventHandler(this.MediaOperationForm_Load);
            this.ResumeLayout(false);

        }

        #endregion
		
        #region Fields and Properties

        private TaskItem task;
        private System.ComponentModel.IContainer components;
        private GButton btnOpen;

        #endregion
    }
}
