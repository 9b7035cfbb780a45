using System;
using System.Collections.Generic;
using System.Drawing;
using ZALRELIN.Common;

namespace IxtaDor.DeviceRes
{
    [System.ComponentModel.ToolboxItem(true)]
    public class TextListItem : WUL.Ctrls.GCustomListItem
    {
        /// <summary>
        /// The message text
        /// </summary>
        string messageText;

        /// <summary>
        /// The message date time
        /// </summary>
        DateTime messageDateTime = DateTime.MinValue;

        /// <summary>
        /// The is send failed
        /// </summary>
        bool isSendFailed = false;

        /// <summary>
        /// The is link
        /// </summary>
        bool isLink;

        /// <summary>
        /// 来源Tag
        /// </summary>
        public string sourceTag = null;

        private System.ComponentModel.IContainer components = null;
        private WUL.Ctrls.GPanel pnlDateTime;
        private WUL.Ctrls.GLabel labDateTime;
        private WUL.Ctrls.GFlowLayoutPanel flpInfo;
        private WUL.Ctrls.GImage imgUser;
        private WUL.Ctrls.GPanel pnlMsg;
        private WUL.Ctrls.GLabel labMsg;
        private WUL.Ctrls.GImage imgWarning;
        private WUL.Ctrls.GLinkLabel linkResend;

        /// <summary>
        /// Initializes a new instance of the <see cref="TextListItem"/> class.
        /// </summary>
        public TextListItem() : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handles the Load event of the TextListItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void TextListItem_Load(object sender, EventArgs e)
        {
            if (isLink)
            {
                SafeInvoke(() =>
                {
                    labMsg.Cursor = System.Windows.Forms.Cursors.Hand;
                    labMsg.Font = new Font(labMsg.Font, FontStyle.Underline);
                    labMsg.ForeColor = Color.FromArgb(0,117,255);
                });
            }

            labMsg.Text = messageText;
            labDateTime.Text = messageDateTime.ToString();
            linkResend.Visible = imgWarning.Visible = isSendFailed;
            if (!string.IsNullOrEmpty(this.sourceTag))
            {
                var data = new Dictionary<string, object>();
                data.Add("Send_Contents_Method", this.sourceTag);  //发送方式
                data.Add("Send_Contents_Type", "message");  //类型
                data.Add("Send_Contents_Result", "Success");
                IxtaDor.Util.SensorsHelper.TrackerEvent("FoneM_Send_Contents_From_PC", data);
            }
        }

        /// <summary>
        /// Handles the Click event of the labMsg control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void labMsg_Click(object sender, EventArgs e)
        {
            if (isLink)
            {
                FileUtils.OpenUrl(messageText);
                IxtaDor.Util.SensorsHelper.TrackerEvent("FoneM_Collaborate_Click_Link");
            }
        }

        private void cmsMenu_ItemClicked(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
        {
        }


        /// <summary>
        /// Handles the AutoSizeChanged event of the labMsg control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void labMsg_AutoSizeChanged(object sender, EventArgs e)
        {
            int height = labMsg.Size.Height - 35;
            if(height == 0)
            {
                //针对没有高度变化的情况
                //对每行进行测量
                SizeF sz = labMsg.CreateGraphics().MeasureString(labMsg.Text, labMsg.Font);
                int area = (int)sz.Width;
                //计算出左右高度 各16
                area += 32;
                if (area > 348)
                {
                    area = 348;
                }
                //重新设置框体高度
                pnlMsg.Size = new System.Drawing.Size(area, pnlMsg.Size.Height);
            }
            else
            {
                this.Size = new System.Drawing.Size(this.Size.Width, 84 + height);
                pnlMsg.Size = new System.Drawing.Size(pnlMsg.Size.Width, 48 + height);
            }
            this.Refresh();
        }

        /// <summary>
        /// Handles the SizeChanged event of the labMsg control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void labMsg_SizeChanged(object sender, EventArgs e)
        {
            labMsg_AutoSizeChanged(sender, e);
        }
        #region 属性
        /// <summary>
        /// Gets or sets the message text.
        /// </summary>
        /// <value>The message text.</value>
        public string MessageText
        {
            get { return messageText; }
            set
            {
                messageText = value;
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
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is link.
        /// </summary>
        /// <value><c>true</c> if this instance is link; otherwise, <c>false</c>.</value>
        public bool IsLink
        {
            get { return isLink; }
            set
            {
                isLink = value;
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
            this.flpInfo = new WUL.Ctrls.GFlowLayoutPanel();
            this.imgUser = new WUL.Ctrls.GImage();
            this.pnlMsg = new WUL.Ctrls.GPanel();
            this.labMsg = new WUL.Ctrls.GLabel();
            this.imgWarning = new WUL.Ctrls.GImage();
            this.linkResend = new WUL.Ctrls.GLinkLabel();
            this.pnlDateTime.SuspendLayout();
            this.flpInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgUser)).BeginInit();
            this.pnlMsg.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgWarning)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlDateTime
            // 
            this.pnlDateTime.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlDateTime.GControls.Add(this.labDateTime);
            this.pnlDateTime.Location = new System.Drawing.Point(0, 64);
            this.pnlDateTime.MaximumSize = new System.Drawing.Size(0, 20);
            this.pnlDateTime.MinimumSize = new System.Drawing.Size(0, 20);
            this.pnlDateTime.Name = "pnlDateTime";
            this.pnlDateTime.Size = new System.Drawing.Size(818, 20);
            // 
            // labDateTime
            // 
            this.labDateTime.AutoSize = true;
            this.labDateTime.Dock = System.Windows.Forms.DockStyle.Right;
            this.labDateTime.Font = new System.Drawing.Font("Tahoma", 7.5F);
            this.labDateTime.ForeColor = System.Drawing.Color.FromArgb(174, 174, 178);
            this.labDateTime.Location = new System.Drawing.Point(704, 0);
            this.labDateTime.Name = "labDateTime";
            this.labDateTime.Padding = new System.Windows.Forms.Padding(0, 0, 40, 0);
            this.labDateTime.Size = new System.Drawing.Size(114, 20);
            this.labDateTime.Text = "7/5/22 12:11:12";
            this.labDateTime.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // flpInfo
            // 
            this.flpInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flpInfo.AutoScrollMinSize = new System.Drawing.Size(0, 48);
            this.flpInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flpInfo.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flpInfo.GControls.Add(this.imgUser);
            this.flpInfo.GControls.Add(this.pnlMsg);
            this.flpInfo.GControls.Add(this.imgWarning);
            this.flpInfo.GControls.Add(this.linkResend);
            this.flpInfo.Location = new System.Drawing.Point(0, 16);
            this.flpInfo.Margin = new System.Windows.Forms.Padding(0);
            this.flpInfo.MinimumSize = new System.Drawing.Size(0, 48);
            this.flpInfo.Name = "flpInfo";
            this.flpInfo.Size = new System.Drawing.Size(818, 48);
            // 
            // imgUser
            // 
            this.imgUser.Location = new System.Drawing.Point(786, 8);
            this.imgUser.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
            this.imgUser.Name = "imgUser";
            this.imgUser.Size = new System.Drawing.Size(32, 32);
            this.imgUser.SkinName = "imgAvatarPc";
            this.imgUser.TabIndex = 3;
            // 
            // pnlMsg
            // 
            this.pnlMsg.BackgroundSkin = "imgPopText(PC)";
            this.pnlMsg.GControls.Add(this.labMsg);
            this.pnlMsg.Location = new System.Drawing.Point(430, 0);
            this.pnlMsg.Margin = new System.Windows.Forms.Padding(0, 0, 8, 0);
            this.pnlMsg.MaximumSize = new System.Drawing.Size(348, 0);
            this.pnlMsg.Name = "pnlMsg";
            this.pnlMsg.Size = new System.Drawing.Size(348, 48);
            // 
            // labMsg
            // 
            this.labMsg.AutoHeight = true;
            this.labMsg.Cursor = System.Windows.Forms.Cursors.Default;
            this.labMsg.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.labMsg.Location = new System.Drawing.Point(0, 0);
            this.labMsg.Margin = new System.Windows.Forms.Padding(0);
            this.labMsg.MaximumSize = new System.Drawing.Size(348, 0);
            this.labMsg.Name = "labMsg";
            this.labMsg.Padding = new System.Windows.Forms.Padding(16, 15, 8, 0);
            this.labMsg.Size = new System.Drawing.Size(348, 32);
            this.labMsg.TabIndex = 4;
            this.labMsg.Text = "We went to the mall today to";
            this.labMsg.TextChanged += new System.EventHandler(this.labMsg_AutoSizeChanged);
            this.labMsg.Click += new System.EventHandler(this.labMsg_Click);
            this.labMsg.SizeChanged += new System.EventHandler(this.labMsg_SizeChanged);
            // 
            // imgWarning
            // 
            this.imgWarning.Location = new System.Drawing.Point(394, 12);
            this.imgWarning.Margin = new System.Windows.Forms.Padding(0, 12, 12, 0);
            this.imgWarning.Name = "imgWarning";
            this.imgWarning.Size = new System.Drawing.Size(24, 24);
            this.imgWarning.SkinName = "imgUpFailed";
            this.imgWarning.Visible = false;
            // 
            // linkResend
            // 
            this.linkResend.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 117, 255);
            this.linkResend.AutoSize = true;
            this.linkResend.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkResend.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.linkResend.LinkColor = System.Drawing.Color.FromArgb(0, 117, 255);
            this.linkResend.Location = new System.Drawing.Point(297, 15);
            this.linkResend.Margin = new System.Windows.Forms.Padding(0, 15, 0, 0);
            this.linkResend.Name = "linkResend";
            this.linkResend.Size = new System.Drawing.Size(97, 17);
            this.linkResend.TabStop = true;
            this.linkResend.Text = "Click to resend";
            this.linkResend.Visible = false;
            this.linkResend.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 117, 255);
            // 
            // TextListItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.DockWithMargin = true;
            this.GControls.Add(this.flpInfo);
            this.GControls.Add(this.pnlDateTime);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "TextListItem";
            this.Padding = new System.Windows.Forms.Padding(0, 16, 32, 0);
            this.Selectable = false;
            this.Size = new System.Drawing.Size(850, 84);
            this.Load += new System.EventHandler(this.TextListItem_Load);
            this.pnlDateTime.ResumeLayout(false);
            this.pnlDateTime.PerformLayout();
            this.flpInfo.ResumeLayout(false);
            this.flpInfo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgUser)).EndInit();
            this.pnlMsg.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgWarning)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
