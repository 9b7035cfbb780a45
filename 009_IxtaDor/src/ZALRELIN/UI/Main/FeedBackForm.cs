/*
 * Shows a modal feedback dialog that checks the user's email and comment. It then gathers the
 * application's log folders into a temp directory on a background worker, zips them, and passes
 * the email, comment and archive path to FeedBackToCBS.SendMailToCBS. The constructor fixes an
 * archive path for each instance, and btnSend_Click validates the input before it starts the
 * worker and closes the dialog. The worker calls DealWithAffixUpLoad and then sends.
 * feedBack_SendEmailComplete removes the temp folder and, unless the config says to keep it, the
 * archive. The static temp directory and LogZipFilePath are shared by every instance.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.IO;
using ZALRELIN.Device;
using IxtaDor;
using Syromex.Common.Register;
using WUL.Ctrls;
using Syromex.AppFramework.Foundation;
using System.Diagnostics;
using ZALRELIN.Common;
using System.Runtime.InteropServices;
using System.Text;
using Syromex.Common;
using FeedBackToCBS = SymeLio.FeedBackToCBS;
using Syromex.AppFramework.UI.Model.Authentication;
using WUL.Localization;



namespace ZALRELIN.UI.Main
{
    public class FeedBackForm : GHostForm
    {
        /// <summary>
        /// feedback log zip directory
        /// </summary>
        private static string tempLogDiretory = Path.Combine(Path.GetTempPath(), "tempLog");
        /// <summary>
        /// File name of the archive, built once in InitLogPath; logZipFilePath is the same name
        /// under the system temp path.
        /// </summary>
        private string logShortFileName;

        private string logZipFilePath;

        /// <summary>
        /// feedback state
        /// </summary>
        private FeedBackToCBS.FeedbackState feedbackState;

        /// <summary>
        /// log zip name ,send log need used.
        /// </summary>
        public static string LogZipFilePath = null;

        private const int CharLength = 20;

        /// <summary>
        /// Data handed to the worker thread; subject is filled with the user's trimmed email
        /// address, not a title.
        /// </summary>
        private struct EmailInfo
        {
            /// <summary>
            /// email owner
            /// </summary>
            public string subject;

            /// <summary>
            /// email content
            /// </summary>
            public string content;

            /// <summary>
            /// email affix
            /// </summary>
            public string affixPath;
        }
        private static string supportEmail = "support@vendor.example";

        /// <summary>
        /// Raised on the worker thread just before log folders are copied, so subscribers can write
        /// their log files first.
        /// </summary>
        public static event EventHandler DoLogFilesGenerate;

        public static void ShowFeedBack(IWin32Window owner)
        {
            using (FeedBackForm feedBack = new FeedBackForm())
            {
                feedBack.ShowDialog(owner);
            }
        }

        public FeedBackForm()
        {
            InitializeComponent();
            InitLogPath();
        }

        private void InitLogPath()
        {
            // The current time's separators are replaced so the result is a valid file name, e.g.
            // "10:05:00" becomes "10_05_00"; the exact text depends on the current culture's date
            // format.
            logShortFileName = Path.GetFileNameWithoutExtension(Application.ExecutablePath) + DateTime.Now.ToString().Replace(':', '_').Replace('/', '_') + ".rar";
            logZipFilePath = Path.Combine(Path.GetTempPath(), logShortFileName);
            // Each new form overwrites this static copy, so it holds the path of the most recently
            // created form.
            LogZipFilePath = logZipFilePath;
        }

        /// <summary>
        /// 日志文件目录
        /// </summary>
        public static string TempLogDiretory
        {
            get
            {
                return tempLogDiretory;
            }
        }

        public FeedBackToCBS.FeedbackState FeedbackState
        {
            get
            {
                return feedbackState;
            }
            set
            {
                // Only a real change is stored; switching to ProductError also ticks the log
                // checkbox.
                if (value != feedbackState)
                {
                    feedbackState = value;
                    if (feedbackState == FeedBackToCBS.FeedbackState.ProductError)
                        chkLogSend.Checked = true;
                }
            }
        }

        /// <summary>
        /// Email address
        /// </summary>
        public string Email { get { return txtEmail.Text; } }

        /// <summary>
        /// 发送日志给客服
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">发送事件</param>
        private void btnSend_Click(object sender, EventArgs e)
        {
            // An empty or whitespace-only address stops the send and shows the tip.
            if (txtEmail.Text.Trim().Length == 0)
            {
                    txtEmail.Focus();
                    lbEmailTip.Visible = true;
                    return;
            }
            if (txtEmail.Text.Trim().Length > 0 && !Regex.IsMatch(txtEmail.Text, @"\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*"))
            {
                lbEmailTip.Visible = true;
                txtEmail.Focus();
                txtEmail.SelectAll();
                // Pink background marks the failed field; txtEmail_TextChanged resets it to white
                // on the next edit.
                txtEmail.BackColor = Color.FromArgb(255, 182, 193);
                return;
            }
            else
            {
                lbEmailTip.Visible = false;
            }
            if (txtContent.Text.Trim().Length == 0)
            {
                lbContentEmptyTip.Visible = true;
                lbContentEmptyTip.Focus();
                return;
            }
            // Comments of one to nine trimmed characters close the dialog as OK without sending
            // anything.
            if (txtContent.Text.Trim().Length < 10)
            {
                this.DialogResult = DialogResult.OK;
                return;
            }
            BackgroundWorker backThread = new BackgroundWorker();
            backThread.DoWork += new DoWorkEventHandler(backThread_DoWork);
            EmailInfo emailInfo = new EmailInfo();
            // Both values stay empty, so the Phone Model and Phone Systems fields of the content
            // are blank.
            string modal = string.Empty;
            string systemVersion = string.Empty;
            emailInfo.subject = txtEmail.Text.Trim();
            emailInfo.content = string.Format("Content: {0}; Phone Model: {1}; Phone Systems: {2}", txtContent.Text.Trim(), modal, systemVersion);
            // The struct is passed as the worker argument; the dialog closes with OK right after,
            // while the send continues on the worker thread.
            backThread.RunWorkerAsync(emailInfo);
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// 处理附件上传
        /// </summary>
        private void DealWithAffixUpLoad(ref EmailInfo emailInfo)
        {
            // All sources lie under TGConfig.MyAppDataPath; the DBCache/FeedBack folder replaces
            // DBCache/Resource as the backup source when it exists.
            string logPath = Path.Combine(TGConfig.MyAppDataPath, "log");
            string exeLogPath = Path.Combine(TGConfig.MyAppDataPath, "DBCache/FeedBack");


            string backUpLogPath = Path.Combine(TGConfig.MyAppDataPath, "DBCache/Resource");
            string logsPath = Path.Combine(TGConfig.MyAppDataPath, "logs");

            if (DoLogFilesGenerate != null)
                DoLogFilesGenerate(this, EventArgs.Empty);
            if (Directory.Exists(exeLogPath))
                backUpLogPath = exeLogPath;
            // If neither the log folder nor the backup folder exists, nothing is copied and
            // affixPath keeps its default null.
            if (Directory.Exists(logPath) || Directory.Exists(backUpLogPath))
            {
                try
                {
                    // Copy Backup and log to temp dierctory and Zip
                    IDirectoryInfoHelper.Copy(backUpLogPath, Path.Combine(tempLogDiretory, "DBCache"), true);
                    IDirectoryInfoHelper.Copy(logPath, Path.Combine(tempLogDiretory, "log"), true);
                    IDirectoryInfoHelper.Copy(logsPath, Path.Combine(tempLogDiretory, "logs"), true);
                    // The three copies land in DBCache, log and logs subfolders of the shared temp
                    // directory, which is then zipped to this instance's archive path.
                    ZipHelper.ZipDirectory(tempLogDiretory, logZipFilePath);
                    if (File.Exists(logZipFilePath))
                    {
                        emailInfo.affixPath = logZipFilePath;
                    }
                    else
                    {
                        emailInfo.affixPath = string.Empty;
                    }
                }
                catch (Exception ex)
                {
                    // On any copy or zip error the exception is only traced and affixPath keeps
                    // whatever it held before.
                    Trace.WriteLine("[FeedBackForm] - DealWithAffixUpLoad FeedBack copy File Error Expetion: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// 发送邮件线程
        /// </summary>
        /// <param name="sender">线程</param>
        /// <param name="e">线程参数</param>
        private void backThread_DoWork(object sender, DoWorkEventArgs e)
        {
            FeedBackToCBS fbtoc = new FeedBackToCBS();
            // The completion handler is attached before sending so cleanup runs when FeedBackToCBS
            // reports a result.
            fbtoc.SendEmailComplete += new FeedBackToCBS.SendEmailHandler(feedBack_SendEmailComplete);
            if (e.Argument is EmailInfo)
            {
                EmailInfo emailInfo = (EmailInfo)e.Argument;
                //处理附件上传部分
                DealWithAffixUpLoad(ref emailInfo);
                // The recipient depends on TrialHelper.IsPurcharsedDrFone: false sends to the
                // feedback address, true sends to supportEmail; both pass the same feedback state.
                if (!TrialHelper.IsPurcharsedDrFone())
                {
                    fbtoc.SendMailToCBS(emailInfo.subject, "feedback@vendor.example", TGConfig.AppConfig.System.ProductId, emailInfo.content, emailInfo.affixPath, feedbackState, ZALRELIN.Domain.SendType.Log);
                }
                else
                {
                    fbtoc.SendMailToCBS(emailInfo.subject, supportEmail, TGConfig.AppConfig.System.ProductId, emailInfo.content, emailInfo.affixPath, FeedbackState, ZALRELIN.Domain.SendType.Log);
                }
            }

        }

        /// <summary>
        /// May run on a non-UI thread, which is why the page methods check InvokeRequired.
        /// </summary>
        private void feedBack_SendEmailComplete(bool success)
        {
            try
            {
                if (Directory.Exists(tempLogDiretory))
                {
                    Directory.Delete(tempLogDiretory, true);
                    // The archive is kept when TGConfig's WorkingDirectory.SendLog is set.
                    if (File.Exists(logZipFilePath) && !TGConfig.AppConfig.WorkingDirectory.SendLog)
                    {
                        File.Delete(logZipFilePath);
                    }
                    // The success or error route is taken only when the temp directory existed at
                    // this point.
                    if (success)
                        ToSucceedPage(null, null);
                    else
                        ToErrorPage(null, null);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("[FeedBackForm] - feedBack_SendEmailComplete Expetion: " + ex.Message);
            }
        }

        private void ToSucceedPage(object sender, EventArgs args)
        {
            // Re-enters itself on the UI thread through Invoke when called from another thread.
            if (InvokeRequired)
                Invoke(new EventHandler(ToSucceedPage));
        }

        private void ToErrorPage(object sender, EventArgs args)
        {
            if (InvokeRequired)
                Invoke(new EventHandler(ToErrorPage));
        }

        private void FeedBackForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
                Close();
         }

        private void FeedBackForm_Load(object sender, EventArgs e)
        {
            // A top-level form is centred on the screen instead of on the parent set in
            // InitializeComponent.
            if (Parent == null)
            {
                StartPosition = FormStartPosition.CenterScreen;
            }
            if (WAF.LogonMember != null)
            {
                txtEmail.Text = WAF.LogonMember.Email;
            }
            // With a prefilled address, focus moves straight to the comment box.
            if (txtEmail.Text !="")
            {
                txtContent.Focus();
            }
        }

        private void txtEmail_TextChanged(object sender, EventArgs e)
        {
            txtEmail.BackColor = Color.White;
            // Clearing the field shows the tip immediately; any other edit hides it until the next
            // check.
            if (string.IsNullOrEmpty(txtEmail.Text))
            {
                lbEmailTip.Visible = true;
                return;
            }
            lbEmailTip.Visible = false;
        }

        private void txtContent_TextChanged(object sender, EventArgs e)
        {
        }

        private void txtContent_MouseDown(object sender, MouseEventArgs e)
        {
            // Clicking into the comment box re-checks the address with the same pattern used by
            // btnSend_Click.
            if (string.IsNullOrEmpty(txtEmail.Text))
            {
                lbEmailTip.Visible = true;
                return;
            }
            if (!Regex.IsMatch(txtEmail.Text, @"\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*"))
            {
                lbEmailTip.Visible = true;
                return;
            }
            lbEmailTip.Visible = false;
        }

        private void txtEmail_MouseLeave(object sender, EventArgs e)
        {
            // Unlike txtEmail_TextChanged, an empty field hides the tip here; only non-empty,
            // non-matching text shows it.
            if (!string.IsNullOrEmpty(txtEmail.Text) && !Regex.IsMatch(txtEmail.Text, @"\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*"))
            {
                lbEmailTip.Visible = true;
                return;
            }
            lbEmailTip.Visible = false;
        }

        private System.ComponentModel.IContainer components = null;
        private GImage gImage1;
        private GLabel lbEmail;
        private GTextBox txtEmail;
        private GLabel lbContent;
        private GTextBox txtContent;
        private GButton btnSend;
        private GLabel lbEmailTip;
        private GLabel lbStar;
        private GLabel lbContentTitle;
        private GLabel lbContentTip;
        private GLabel lbContentEmptyTip;
        private GLabel gLabel3;
        private GCheckBox chkDbSend;
        private GCheckBox chkLogSend;

        /// <summary>
        /// Disposes the designer container when disposing, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout; both attachment checkboxes start checked and StartPosition starts as
        /// CenterParent, which FeedBackForm_Load may change.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FeedBackForm));
            this.gImage1 = new GImage();
            this.lbEmail = new GLabel();
            this.txtEmail = new GTextBox();
            this.lbContent = new GLabel();
            this.txtContent = new GTextBox();
            this.btnSend = new GButton();
            this.lbEmailTip = new GLabel();
            this.lbStar = new GLabel();
            this.lbContentTitle = new GLabel();
            this.lbContentTip = new GLabel();
            this.lbContentEmptyTip = new GLabel();
            this.gLabel3 = new GLabel();
            this.chkDbSend = new GCheckBox();
            this.chkLogSend = new GCheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).BeginInit();
            this.SuspendLayout();
            // 
            // gImage1
            // 
            this.gImage1.Location = new Point(47, 47);
            this.gImage1.Name = "gImage1";
            this.gImage1.Size = new Size(36, 36);
            this.gImage1.SizeMode = PictureBoxSizeMode.CenterImage;
            this.gImage1.SkinName = "WarningIcon";
            // 
            // lbEmail
            // 
            this.lbEmail.AutoSize = true;
            this.lbEmail.Font = new Font("Tahoma", 10F);
            this.lbEmail.ForeColor = Color.FromArgb(77, 77, 77);
            this.lbEmail.Location = new Point(117, 116);
            this.lbEmail.Name = "lbEmail";
            this.lbEmail.Size = new Size(49, 17);
            this.lbEmail.Text = "E-mail:";
            // 
            // txtEmail
            // 
            this.txtEmail.Location = new Point(117, 138);
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.Padding = new Padding(0, 2, 0, 0);
            this.txtEmail.PlaceHolderText = "Enter your email address here";
            this.txtEmail.Size = new Size(430, 28);
            this.txtEmail.TabStop = true;
            this.txtEmail.TextChanged += new EventHandler(this.txtEmail_TextChanged);
            this.txtEmail.MouseLeave += new EventHandler(this.txtEmail_MouseLeave);
            // 
            // lbContent
            // 
            this.lbContent.AutoSize = true;
            this.lbContent.Font = new Font("Tahoma", 10F);
            this.lbContent.ForeColor = Color.FromArgb(77, 77, 77);
            this.lbContent.Location = new Point(117, 191);
            this.lbContent.Name = "lbContent";
            this.lbContent.Size = new Size(90, 17);
            this.lbContent.Text = "Comentários:";
            // 
            // txtContent
            // 
            this.txtContent.AutoSize = false;
            this.txtContent.Location = new Point(117, 216);
            this.txtContent.Multiline = true;
            this.txtContent.Name = "txtContent";
            this.txtContent.PlaceHolderText = resources.GetString("txtContent.PlaceHolderText");
            this.txtContent.ScrollBars = RichTextBoxScrollBars.Vertical;
            this.txtContent.Size = new Size(431, 130);
            this.txtContent.SmoothScroll = true;
            this.txtContent.TabIndex = 1;
            this.txtContent.TabStop = true;
            this.txtContent.TextChanged += new EventHandler(this.txtContent_TextChanged);
            this.txtContent.MouseDown += new MouseEventHandler(this.txtContent_MouseDown);
            // 
            // btnSend
            // 
            this.btnSend.BackgroundSkin = "BlueButton";
            this.btnSend.ForeColor = Color.FromArgb(0, 163, 227);
            this.btnSend.Location = new Point(440, 416);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new Size(107, 32);
            this.btnSend.Spacing = 5;
            this.btnSend.TabIndex = 4;
            this.btnSend.Text = "Submit";
            this.btnSend.Click += new EventHandler(this.btnSend_Click);
            // 
            // lbEmailTip
            // 
            this.lbEmailTip.ForeColor = Color.Red;
            this.lbEmailTip.Location = new Point(117, 167);
            this.lbEmailTip.Name = "lbEmailTip";
            this.lbEmailTip.Size = new Size(480, 18);
            this.lbEmailTip.Text = "Email format is incorrect!";
            this.lbEmailTip.Visible = false;
            // 
            // lbStar
            // 
            this.lbStar.AutoSize = true;
            this.lbStar.ForeColor = Color.Red;
            this.lbStar.Location = new Point(554, 149);
            this.lbStar.Name = "lbStar";
            this.lbStar.Size = new Size(14, 14);
            this.lbStar.Text = "*";
            // 
            // lbContentTitle
            // 
            this.lbContentTitle.AutoHeight = true;
            this.lbContentTitle.AutoSize = true;
            this.lbContentTitle.Font = new Font("Tahoma", 13F, FontStyle.Bold);
            this.lbContentTitle.ForeColor = Color.FromArgb(77, 77, 77);
            this.lbContentTitle.Location = new Point(117, 40);
            this.lbContentTitle.Name = "lbContentTitle";
            this.lbContentTitle.Size = new Size(496, 22);
            this.lbContentTitle.Text = "Thank you for contacting us!";
            // 
            // lbContentTip
            // 
            this.lbContentTip.AutoHeight = true;
            this.lbContentTip.Font = new Font("Tahoma", 10F);
            this.lbContentTip.ForeColor = Color.FromArgb(77, 77, 77);
            this.lbContentTip.Location = new Point(117, 68);
            this.lbContentTip.Name = "lbContentTip";
            this.lbContentTip.Size = new Size(494, 17);
            this.lbContentTip.Text = "Give us your comment about the program, or contact us for technical support. ";
            // 
            // lbContentEmptyTip
            // 
            this.lbContentEmptyTip.ForeColor = Color.Red;
            this.lbContentEmptyTip.Location = new Point(219, 193);
            this.lbContentEmptyTip.Name = "lbContentEmptyTip";
            this.lbContentEmptyTip.Size = new Size(391, 18);
            this.lbContentEmptyTip.Text = "Please input your comment or suggestion.";
            this.lbContentEmptyTip.Visible = false;
            // 
            // gLabel3
            // 
            this.gLabel3.AutoSize = true;
            this.gLabel3.ForeColor = Color.Red;
            this.gLabel3.Location = new Point(554, 219);
            this.gLabel3.Name = "gLabel3";
            this.gLabel3.Size = new Size(14, 14);
            this.gLabel3.Text = "*";
            // 
            // chkDbSend
            // 
            this.chkDbSend.Checked = true;
            this.chkDbSend.CheckState = CheckState.Checked;
            this.chkDbSend.ForeColor = Color.FromArgb(77, 77, 77);
            this.chkDbSend.Location = new Point(117, 375);
            this.chkDbSend.Name = "chkDbSend";
            this.chkDbSend.Size = new Size(480, 20);
            this.chkDbSend.Spacing = 5;
            this.chkDbSend.TabIndex = 3;
            this.chkDbSend.TabStop = true;
            this.chkDbSend.Text = "Fija el archivo de base de datos";
            // 
            // chkLogSend
            // 
            this.chkLogSend.Checked = true;
            this.chkLogSend.CheckState = CheckState.Checked;
            this.chkLogSend.ForeColor = Color.FromArgb(77, 77, 77);
            this.chkLogSend.Location = new Point(117, 351);
            this.chkLogSend.Name = "chkLogSend";
            this.chkLogSend.Size = new Size(480, 20);
            this.chkLogSend.Spacing = 5;
            this.chkLogSend.TabIndex = 2;
            this.chkLogSend.TabStop = true;
            this.chkLogSend.Text = "Adjuntar archivo de registro";
            // 
            // FeedBackForm
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.AutoScroll = true;
            this.BackColor = Color.FromArgb(236, 243, 245);
            this.ClientSize = new Size(633, 471);
            this.Font = new Font("Tahoma", 9F);
            this.ForeColor = Color.Black;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.FullSkin = true;
            this.GControls.Add(this.gImage1);
            this.GControls.Add(this.lbEmail);
            this.GControls.Add(this.txtEmail);
            this.GControls.Add(this.lbContent);
            this.GControls.Add(this.txtContent);
            this.GControls.Add(this.btnSend);
            this.GControls.Add(this.lbEmailTip);
            this.GControls.Add(this.lbStar);
            this.GControls.Add(this.lbContentTitle);
            this.GControls.Add(this.lbContentTip);
            this.GControls.Add(this.lbContentEmptyTip);
            this.GControls.Add(this.gLabel3);
            this.GControls.Add(this.chkDbSend);
            this.GControls.Add(this.chkLogSend);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FeedBackForm";
            this.ShowInTaskbar = false;
            this.SmoothScroll = true;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Feedback";
            this.Load += new EventHandler(this.FeedBackForm_Load);
            this.KeyDown += new KeyEventHandler(this.FeedBackForm_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
