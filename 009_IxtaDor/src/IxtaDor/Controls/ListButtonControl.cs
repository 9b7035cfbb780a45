/*
 * Builds a clickable list entry with an icon and a title. Its background skin changes as the mouse
 * enters, presses, releases and leaves, and it raises ListButtonClick when the title label, the
 * icon or the control itself is clicked. MainTitle, ICONSkinName and TitleFont read and write the
 * child label and image directly. The constructor runs the designer layout first, so the
 * SizeChanged handler it wires is already attached when the constructor resizes the control
 * through Global.Adjust.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using WUL.Localization;
using WUL.Paths;
using WUL.Ctrls;
using WUL.TaskManager;
using WUL.Config;
using WUL.Utilities;
using WUL.Controls;
using WUL.Reporting;

namespace IxtaDor.Controls
{
	[ToolboxItem(true)]
	public class ListButtonControl : GUserControl
	{
		private IContainer components;
		private GImage ImgIocn;
		private GPanel pnkBk;
		private GLabel labTitle;

		public ListButtonControl()
		{
			InitializeComponent();

			this.Size = new Size(Global.Adjust(390), Global.Adjust(70));

            labTitle.Click += OnLBClick;
            ImgIocn.Click += OnLBClick;
            this.Click += OnLBClick;
		}
		/// <summary>
		/// When Global.hasBeyond1015System is set, hides the icon and stretches the title panel
		/// over the whole control from the origin, so the centred title takes the icon's place.
		/// </summary>
		private void adjustBeyondMacOS1015()
		{
			if (Global.hasBeyond1015System)
			{
				this.ImgIocn.Visible = false;

				pnkBk.Size = this.Size;

				pnkBk.Location = new Point(0, 0);

				this.labTitle.TextAlign = ContentAlignment.MiddleCenter;

			}
		}
        /// <summary>
        /// Forwards the original sender, which may be the label, the image or this control, so
        /// handlers must not assume the sender is the ListButtonControl.
        /// </summary>
        protected void OnLBClick(object sender, EventArgs args)
        {
            if (ListButtonClick != null)
                ListButtonClick(sender, args);
        }

        [System.ComponentModel.Browsable(true)]
		public string MainTitle 
        { 
            get 
            { 
                return labTitle.Text; 
            } 

            set 
            {
                labTitle.Text = value; 
            } 
        }

        [System.ComponentModel.Browsable(true)]
        public string ICONSkinName 
        { 
            get

            { 
                return ImgIocn.SkinName; 
            } 

            set 
            { 
                ImgIocn.SkinName = value; 
            } 
        }

        [System.ComponentModel.Browsable(true)]
        public Font TitleFont 
        { 
            get 
            { 
              return labTitle.Font;
            } 
            set 
            {
                labTitle.Font = value; 
            } 
        }

        [System.ComponentModel.Browsable(true)]
        public event EventHandler ListButtonClick;

        /// <summary>
        /// Three skins show the state: "(1)" while hovered and again after release, "(2)" while
        /// pressed, and the plain name once the pointer leaves.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			BackgroundSkin = "ImgListButtonBK(1)";
		}
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			BackgroundSkin = "ImgListButtonBK";
		}
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			BackgroundSkin = "ImgListButtonBK(2)";
		}
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			BackgroundSkin = "ImgListButtonBK(1)";
		}

		private void ListButtonControl_SizeChanged(object sender, EventArgs e)
		{
		     // Centres the icon vertically. With the designer height of 128 and the 56-pixel icon,
		     // Top = (128 - 56) / 2 = 36, which matches its designer location.
		     ImgIocn.Top = (this.Height - ImgIocn.Height) / 2;
		}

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
			this.ImgIocn = new GImage();
			this.pnkBk = new GPanel();
			this.labTitle = new GLabel();
			((ISupportInitialize)(this.ImgIocn)).BeginInit();
			this.pnkBk.SuspendLayout();
			this.SuspendLayout();
			// 
			// ImgIocn
			// 
			this.ImgIocn.Location = new Point(32, 36);
			this.ImgIocn.Name = "ImgIocn";
			this.ImgIocn.Size = new Size(56, 56);
			this.ImgIocn.SkinName = "btnCopytoDevice";
			this.ImgIocn.TabIndex = 1;
			// 
			// pnkBk
			// 
			this.pnkBk.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.pnkBk.GControls.Add(this.labTitle);
			this.pnkBk.Location = new Point(96, 16);
			this.pnkBk.Name = "pnkBk";
			this.pnkBk.Size = new Size(242, 94);
			// 
			// labTitle
			// 
			this.labTitle.AutoSize = true;
			this.labTitle.Dock = DockStyle.Fill;
			this.labTitle.DockWithMargin = true;
			this.labTitle.Font = new Font("Tahoma", 11.5F);
			this.labTitle.ForeColor = Color.FromArgb(59, 59, 59);
			this.labTitle.Location = new Point(0, 0);
			this.labTitle.Margin = new Padding(0);
			this.labTitle.Name = "labTitle";
			this.labTitle.Size = new Size(242, 94);
			this.labTitle.Text = "Copy Music from Device to iTunes";
			this.labTitle.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// ListButtonControl
			// 
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.BackgroundSkin = "ImgListButtonBK";
			this.GControls.Add(this.ImgIocn);
			this.GControls.Add(this.pnkBk);
			this.MaximumSize = new Size(360, 128);
			this.MinimumSize = new Size(360, 128);
			this.Name = "ListButtonControl";
			this.Size = new Size(360, 128);
			this.SizeChanged += new EventHandler(this.ListButtonControl_SizeChanged);
			((ISupportInitialize)(this.ImgIocn)).EndInit();
			this.pnkBk.ResumeLayout(false);
			this.pnkBk.PerformLayout();
			this.ResumeLayout(false);
		}
    }
}
