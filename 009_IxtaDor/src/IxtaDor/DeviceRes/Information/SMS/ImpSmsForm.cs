/*
 * Imports SMS messages from a comma-separated file into a device's threads behind a progress
 * dialog. GetSmsFromCsvFile collects the data lines. Execute then takes them in order, finds or
 * creates a thread for each row, waits on every load and save, and adds the message unless an
 * identical one is already there. Each processed row, saved or skipped, advances the bar through
 * OnSafeUpdateProgress. Thread groups newly taken into the import are committed to RegisterHelper
 * and counted against SMSPage.MaxImportCount, which can end the import early.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.IO;
using System.Windows.Forms;

using WUL.Ctrls;
using WUL.Localization;
using ZALRELIN.Device;
using ZALRELIN.Common;
using ZALRELIN.UI.Main;

namespace IxtaDor.DeviceRes.Information.SMS
{
    public class ImpSmsForm : ProgressForm
    {
        string csvPath;

        int totalCount = 0;
        int curIndex = 0;


        /// <summary>
        /// Raw data lines from the file, header excluded. Their count is the progress total.
        /// </summary>
        List<string> smsList = new List<string>();

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Minimum columns per row. Execute takes the number from column 0, the time from 2, the
        /// body from 4 and the send state from 5, with columns 6 to 8 optional.
        /// </summary>
        public static int NeededFieldCount = 6;


        public ImpSmsForm() 
        {
            this.InitializeComponent();
        }

        public ImpSmsForm(IMobileDevice device, string csvPath) : this()
        {
            this.device = device;
            this.csvPath = csvPath;
        }

        public static DialogResult ShowImp(GUserControl owner, IMobileDevice device, string csvPath)
        {
            using (ImpSmsForm dlg = new ImpSmsForm(device, csvPath))
            {
                dlg.ShowDialog(owner);
                return dlg.DialogResult;
            }
        }

        protected override void Execute(object state)
        {             
            GetSmsFromCsvFile();
            // A missing or empty file closes the dialog without touching the device.
            if (this.smsList.Count == 0)
            {
                this.CloseSelf();
                return;
            }

            try
            {
                int maxCount = 1;
                this.totalCount = this.smsList.Count;
                ISmsThreadList threads = this.device.SmsManager.Threads;
                // Seeds the fallback group tag past the current thread count. With 10 threads the
                // first valid row gets tag 11 and the next 12, so rows without a ninth column each
                // get their own tag.
                int i = threads.Count;

                // Holds the thread chosen for each group tag, so later rows with the same tag
                // reuse it without another lookup.
                Dictionary<int, ISmsThread> newThreadDic = new Dictionary<int, ISmsThread>();
                bool addRegister = false;
                foreach (string smsItem in smsList)
                {
                    // Split on every comma with no quoting, so the body in column 4 must hold no
                    // comma.
                    string[] field = smsItem.Split(',');
                    if (field.Length >= NeededFieldCount)
                    {
                        ++i;
                        field[0] = field[0].Trim();
                        string[] numbers = new string[] { field[0] };

                        bool addNew = false;
                        DateTime transTime = DateTime.Now;
                        // TryParse sets transTime even when it fails, leaving DateTime.MinValue
                        // rather than the current time.
                        DateTime.TryParse(field[2], out transTime);

                        // int.Parse throws on a non-numeric ninth column, which sends the whole
                        // import to the catch below.
                        int groupTag = (field.Length >= 9) ? int.Parse(field[8]) : i;
                        ISmsThread smsThread = null;
                        newThreadDic.TryGetValue(groupTag,out smsThread);
                        if (smsThread == null)
                        {
                            // A tag seen for the first time is matched to an existing thread by
                            // its number. A match joins the dictionary and counts as a newly
                            // registered group.
                            smsThread = threads.Find(numbers);
                            if (smsThread != null && !newThreadDic.ContainsKey(groupTag))//如果服务器中存在会话,则添加到字典正在更新的会话字典中
                            {
                                newThreadDic.Add(groupTag, smsThread);
                                addRegister = true;
                            }
                        }

                        if (smsThread != null)//会话对象引用有效
                        {
                            // An existing thread has its messages loaded and waited on first, so
                            // the duplicate check below can see them. Threads already loading or
                            // loaded are not reloaded.
                            if (smsThread.Items.SyncState != SyncState.Syncing && smsThread.Items.SyncState != SyncState.Synced)
                            {
                                var task = smsThread.Items.Load(OnLoadSms);
                                if (task != null)
                                {
                                    task.WaitDone();
                                    task = null;
                                }
                            }
                        }
                        else
                        {
                            // With no match, a thread is created with the tag, number and time,
                            // then saved and waited on. Its messages skip the duplicate check.
                            smsThread = threads.Add(groupTag, numbers, transTime);
                            var task = smsThread.Save();
                            if (task != null)
                            {
                                task.WaitDone();
                                task = null;
                            }
                            addNew = true;
                            if (!newThreadDic.ContainsKey(groupTag))//如果服务器中存在会话,则添加到字典正在更新的会话字典中
                            {
                                newThreadDic.Add(groupTag, smsThread);
                                addRegister = true;
                            }
                        }

                        bool result = false;
                        string smsContent = field[0];
                        string body = field[4];
                        // Enum.Parse ignores case, so "sent" gives SmsSendState.Sent. An unknown
                        // name throws and ends the import, as does a bad value for bool.Parse
                        // below.
                        SmsSendState status = (SmsSendState)Enum.Parse(typeof(SmsSendState), field[5], true);
                        SmsType type = (field.Length >= 7) ? (SmsType)Enum.Parse(typeof(SmsType), field[6], true) : SmsType.SMS;
                        // Type defaults to SMS and read to false when the optional columns are
                        // absent. The read flag is applied only to Sent messages.
                        bool readed = (field.Length >= 8) ? bool.Parse(field[7]) : false;
                        if (addNew)
                        {
                            ISmsItem smsItem_tmp = smsThread.Items.Add(type, smsContent, body);
                            smsItem_tmp.SendState = status;
                            smsItem_tmp.Time = transTime;
                            if (smsItem_tmp.SendState == SmsSendState.Sent)
                            {
                                smsItem_tmp.Read = readed;
                            }
                            // Save reports through OnSafeUpdateProgress, and WaitDone blocks until
                            // it finishes, so messages are saved one at a time.
                            var message = smsItem_tmp.Save(OnSafeUpdateProgress);
                            if (message != null)
                            {
                                result |= message.WaitDone();
                                message = null;
                            }
                        }
                        else
                        {
                            bool itemExsits = false;
                            foreach (var item in smsThread.Items)
                            {
                                // A message counts as already present only when both its body
                                // (null read as empty) and its time match exactly.
                                if (string.Compare((item.Body != null) ? item.Body : string.Empty, body) == 0)//根据时间相同来判断短信相同
                                {
                                    if (item.Time.Equals(transTime))
                                    {
                                        itemExsits = true;
                                        break;
                                    }
                                }
                            }
                            if (!itemExsits)
                            {
                                ISmsItem smsItem_tmp = smsThread.Items.Add(type, smsContent, body);
                                smsItem_tmp.SendState = status;
                                smsItem_tmp.Time = transTime;
                                if (smsItem_tmp.SendState == SmsSendState.Sent)
                                {
                                    smsItem_tmp.Read = readed;
                                }
                                var message = smsItem_tmp.Save(OnSafeUpdateProgress);
                                if (message != null)
                                {
                                    result |= message.WaitDone();
                                    message = null;
                                }
                            }
                            else
                            {
                                // Skipped duplicates still advance progress, so the count can
                                // reach the total.
                                this.OnSafeUpdateProgress(null, null);
                            }
                        }
                        // Runs once per group newly added to the dictionary. With MaxImportCount
                        // 3, maxCount goes 1, 2, 3, and the third new group is imported and
                        // committed before the loop stops. A limit of zero or less means no limit.
                        if (addRegister)//向服务器中插入了会话则更新登记表
                        {
                            addRegister = false;
                            RegisterHelper.Commit(RegisterHelper.GetCurrentKey("Information"), 1);
                            if (SMSPage.MaxImportCount > 0 && maxCount >= SMSPage.MaxImportCount)
                            {
                                TrailCountUsedFinished();
                                break;
                            }
                            else
                            {
                                ++maxCount;
                            }
                        } 
                    }
                }
                this.CloseSelf();
            }
            catch (Exception ex)
            {
                // Any parse or device error stops at that row. Rows already saved stay on the
                // device, and the dialog is cancelled with a warning.
                Loger.WriteLine("ImportSms Exception: ", ex);
                this.SafeInvoke(new MethodInvoker(
                    delegate()
                    {
                        MsgBox.ShowWarn(ML.GetText("INF_NoValidSMSData", "文件中没有有效的短信数据，请重新选择"));
                        this.DialogResult = DialogResult.Cancel;
                    }));
            }
        }

        void GetSmsFromCsvFile()
        {
            if (File.Exists(csvPath) == false)
                return;

            using (StreamReader fileReader = new StreamReader(csvPath, Encoding.UTF8))
            {
                String line;
                while ((line = fileReader.ReadLine()) != null)
                {
                    string[] field = line.Split(',');
                    if (field.Length >= NeededFieldCount)
                    {
                        // Skips the header, recognised by "Number" in the first column. Lines with
                        // too few columns are dropped here and never counted.
                        if(!field[0].Equals("Number"))
                            this.smsList.Add(line);
                    }
                }
            }
        }

        void OnLoadSms(object sender, SyncCompletedEventArgs e)
        {
            // Marshals through SafeInvoke to a handler that does nothing, because Execute waits
            // with WaitDone rather than relying on this callback.
            this.SafeInvoke(new SyncCompletedHandler(SafeOnLoadSms), new object[] { sender, e });
        }

        void SafeOnLoadSms(object sender, SyncCompletedEventArgs e)
        {
        }

        void OnSafeUpdateProgress(object sender, SyncCompletedEventArgs e)
        {
            if (!this.isCanceled)
            {
                ++this.curIndex;
                // The title changes only when the count equals the total, so an import stopped by
                // the limit relies on TrailCountUsedFinished instead.
                if (this.curIndex == this.totalCount)
                {
                    this.lblTitle.Text = ML.GetText("INF_ImportComplete", "Import Complete!");
                }
                // Update progress bar.            
                this.UpdateProgress(this.curIndex, this.totalCount, false);
            }
        }
        private void TrailCountUsedFinished()
        {
            this.SafeInvoke(new MethodInvoker(
                delegate()
                {  
                    this.lblTitle.Text = ML.GetText("INF_ImportComplete", "Import Complete!");
                    // Passing curIndex as both value and total fills the bar, so 4 of 10 rows
                    // shows as 4 of 4.
                    this.UpdateProgress(this.curIndex, this.curIndex, false); 
                }));
        }

        private void ImpSmsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stops OnSafeUpdateProgress from touching the form once closing begins.
            this.isCanceled = true;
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
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(317, 74);
            // 
            // ImpSmsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(419, 119);
            this.Name = "ImpSmsForm";
            this.Text = "Import";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ImpSmsForm_FormClosing);
            this.ResumeLayout(false);

        }

        #endregion
        #endregion
    }
}
