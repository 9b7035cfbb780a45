/*
 * Renders one message row: an avatar, a text bubble and a timestamp below it. MessageText,
 * MessageDateTime and IsLink must be set before the control loads, because their setters only
 * store fields and the Load handler copies them into the labels once. Text and size changes on the
 * message label resize both the bubble and the row.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IxtaDor.DeviceRes
{
    [ToolboxItem(true)]
    public class TextPListItem : WUL.Ctrls.GCustomListItem
    {
        private string messageText;
        private DateTime messageDateTime;
        private bool isLink;

        public TextPListItem()
        {
            InitializeComponent();
        }

        private void TextPListItem_Load(object sender, EventArgs e)
        {
		   // Link messages are drawn underlined in blue with a hand cursor, and clicking one opens
		   // messageText as a URL.
		   if (isLink)
		   {
		        labMsg.Cursor = Cursors.Hand;
                labMsg.Font = new Font(labMsg.Font, FontStyle.Underline);
                labMsg.ForeColor = Color.FromArgb(0, 117, 255);
		   }

		   labMsg.Text = messageText;
		   // Uses DateTime.ToString(), so the format follows the current culture.
		   labDateTime.Text = messageDateTime.ToString();
           labMsg_AutoSizeChanged(null, null);
        }

        private void labMsg_Click(object sender, EventArgs e)
        {
            if (isLink)
            {
                ZALRELIN.Common.FileUtils.OpenUrl(messageText, false);
                Util.SensorsHelper.TrackerEvent("FoneM_Collaborate_Click_Link");
            }
        }
        private void labMsg_AutoSizeChanged(object sender, EventArgs e)
        {
            // When the label height is exactly 35 (num 0), the bubble width is fitted to the
            // measured text width plus 32 and capped at 348, the same as pnlMsg.MaximumSize; a
            // measured width of 120 gives 152. Otherwise the row and the bubble grow by num from
            // 84 and 48: a 51-high label gives 100 and 64.
            int num = labMsg.Size.Height - 35;
            if (num == 0)
            {
                SizeF size = labMsg.CreateGraphics().MeasureString(labMsg.Text, labMsg.Font);
                int width = (int)size.Width;
                width += 32;

                if (width > 348)
                {
                    width = 348;
                }

                pnlMsg.Size = new Size(width, pnlMsg.Size.Height);
            }
            else
            {
                this.Size = new Size(this.Size.Width, (84 + num));
                pnlMsg.Size = new Size(pnlMsg.Size.Width, (48 + num));
            }

            this.Refresh();
        }

        private void labMsg_SizeChanged(object sender, EventArgs e)
        {
            labMsg_AutoSizeChanged(sender, e);
        }

        public string MessageText
        {
            get { return messageText; }
            set { messageText = value; }
        }

        public DateTime MessageDateTime
        {
            get { return messageDateTime; }
            set { messageDateTime = value; }
        }

        public bool IsLink
        {
            get { return isLink; }
            set { isLink = value; }
        }

        private IContainer components;
        private WUL.Ctrls.GPanel pnlDateTime;
        private WUL.Ctrls.GLabel labDateTime;
        private WUL.Ctrls.GFlowLayoutPanel flpInfo;
        private WUL.Ctrls.GImage imgUser;
        private WUL.Ctrls.GPanel pnlMsg;
        private WUL.Ctrls.GLabel labMsg;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            this.pnlDateTime.SuspendLayout();
            this.flpInfo.SuspendLayout();
            ((ISupportInitialize)(this.imgUser)).BeginInit();
            this.pnlMsg.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlDateTime
            // 
            this.pnlDateTime.Dock = DockStyle.Bottom;
            this.pnlDateTime.GControls.Add(this.labDateTime);
            this.pnlDateTime.Location = new Point(32, 64);
            this.pnlDateTime.MaximumSize = new Size(0, 20);
            this.pnlDateTime.MinimumSize = new Size(0, 20);
            this.pnlDateTime.Name = "pnlDateTime";
            this.pnlDateTime.Padding = new Padding(40, 0, 0, 0);
            this.pnlDateTime.Size = new Size(818, 20);
            // 
            // labDateTime
            // 
            this.labDateTime.AutoSize = true;
            this.labDateTime.Dock = DockStyle.Left;
            this.labDateTime.Font = new Font("Tahoma", 7.5F);
            this.labDateTime.ForeColor = Color.FromArgb(174, 174, 178);
            this.labDateTime.Location = new Point(40, 0);
            this.labDateTime.Name = "labDateTime";
            this.labDateTime.Size = new Size(74, 20);
            this.labDateTime.Text = "7/5/22 12:11:12";
            this.labDateTime.TextAlign = ContentAlignment.BottomCenter;
            // 
            // flpInfo
            // 
            this.flpInfo.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.flpInfo.AutoScrollMinSize = new Size(0, 48);
            this.flpInfo.Dock = DockStyle.Fill;
            this.flpInfo.GControls.Add(this.imgUser);
            this.flpInfo.GControls.Add(this.pnlMsg);
            this.flpInfo.Location = new Point(32, 16);
            this.flpInfo.Margin = new Padding(0);
            this.flpInfo.MinimumSize = new Size(0, 48);
            this.flpInfo.Name = "flpInfo";
            this.flpInfo.Size = new Size(818, 48);
            // 
            // imgUser
            // 
            this.imgUser.Location = new Point(0, 8);
            this.imgUser.Margin = new Padding(0, 8, 0, 0);
            this.imgUser.Name = "imgUser";
            this.imgUser.Size = new Size(32, 32);
            this.imgUser.SkinName = "imgAvatarPhone";
            this.imgUser.TabIndex = 3;
            // 
            // pnlMsg
            // 
            this.pnlMsg.BackgroundSkin = "imgPopText(Phone)";
            this.pnlMsg.GControls.Add(this.labMsg);
            this.pnlMsg.Location = new Point(40, 0);
            this.pnlMsg.Margin = new Padding(8, 0, 0, 0);
            this.pnlMsg.MaximumSize = new Size(348, 0);
            this.pnlMsg.Name = "pnlMsg";
            this.pnlMsg.Size = new Size(348, 48);
            // 
            // labMsg
            // 
            this.labMsg.AutoHeight = true;
            this.labMsg.AutoToolTip = false;
            this.labMsg.Font = new Font("Tahoma", 10.5F);
            this.labMsg.Location = new Point(0, 0);
            this.labMsg.Margin = new Padding(0);
            this.labMsg.MaximumSize = new Size(348, 0);
            this.labMsg.Name = "labMsg";
            this.labMsg.Padding = new Padding(16, 15, 8, 0);
            this.labMsg.Size = new Size(348, 32);
            this.labMsg.TabIndex = 4;
            this.labMsg.Text = "We went to the mall today to buy food";
            this.labMsg.TextChanged += new EventHandler(this.labMsg_AutoSizeChanged);
            this.labMsg.Click += new EventHandler(this.labMsg_Click);
            this.labMsg.SizeChanged += new EventHandler(this.labMsg_SizeChanged);
            // 
            // TextPListItem
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.DockWithMargin = true;
            this.GControls.Add(this.flpInfo);
            this.GControls.Add(this.pnlDateTime);
            this.Margin = new Padding(0);
            this.Name = "TextPListItem";
            this.Padding = new Padding(32, 16, 0, 0);
            this.Selectable = false;
            this.Size = new Size(850, 84);
            this.Load += new EventHandler(this.TextPListItem_Load);
            this.pnlDateTime.ResumeLayout(false);
            this.pnlDateTime.PerformLayout();
            this.flpInfo.ResumeLayout(false);
            ((ISupportInitialize)(this.imgUser)).EndInit();
            this.pnlMsg.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
