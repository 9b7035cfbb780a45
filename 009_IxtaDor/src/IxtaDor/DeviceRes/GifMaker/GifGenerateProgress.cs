/*
 * Semi-transparent overlay with a centred panel that holds a progress bar, a status label and a
 * hidden cancel button. UpdateProgress goes through SafeInvoke, so worker threads can report
 * progress to it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;

namespace IxtaDor.DeviceRes.GifMaker
{
	[ToolboxItem(true)]
	public class GifGenerateProgress : GUserControl
	{
		private IContainer components;
		private GProgressBar ProgressBar;
		private GLabel lblTips;
		private GPanel pnl;
		public GButton btnCancel;
		public GifGenerateProgress()
		{
			this.InitializeComponent();
			this.BackColor = Color.FromArgb(200, 255, 255, 255);
		}

		public void UpdateProgress(int nProgress, string text)
		{
			base.SafeInvoke(new MethodInvoker(delegate
			{
				this.ProgressBar.Value = nProgress;
				this.lblTips.Text = text;
			}));
		}

		private void GifGenerateProgress_Resize(object sender, EventArgs e)
		{
			// Keeps the panel centred whenever the overlay is resized.
			this.pnl.Top = (base.Height - this.pnl.Height) / 2;
			this.pnl.Left = (base.Width - this.pnl.Width) / 2;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.ProgressBar = new GProgressBar();
			this.lblTips = new GLabel();
			this.pnl = new GPanel();
			this.btnCancel = new GButton();
			this.pnl.SuspendLayout();
			base.SuspendLayout();
			this.ProgressBar.Location = new Point(64, 89);
			this.ProgressBar.Name = "ProgressBar";
			this.ProgressBar.ShowPercent = false;
			this.ProgressBar.Size = new Size(283, 13);
			this.ProgressBar.TabStop = false;
			this.lblTips.Font = new Font("Tahoma", 20f, FontStyle.Regular, GraphicsUnit.Pixel);
			this.lblTips.ForeColor = Color.FromArgb(158, 158, 158);
			this.lblTips.Location = new Point(25, 39);
			this.lblTips.Name = "lblTips";
			this.lblTips.Size = new Size(354, 44);
			this.lblTips.Text = "Make GIF: %s";
			this.lblTips.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.pnl.BackgroundSkin = "GifProgressBackground";
			this.pnl.GControls.Add(this.lblTips);
			this.pnl.GControls.Add(this.ProgressBar);
			this.pnl.GControls.Add(this.btnCancel);
			this.pnl.Location = new Point(161, 134);
			this.pnl.Name = "pnl";
			this.pnl.Size = new Size(407, 158);
			this.btnCancel.BackgroundSkin = "GIFCancelTaskButton";
			this.btnCancel.Location = new Point(375, 14);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(13, 12);
			this.btnCancel.Visible = false;
			base.AutoScaleDimensions = new SizeF(96f, 96f);
			base.AutoScaleMode = AutoScaleMode.Dpi;
			base.GControls.Add(this.pnl);
			base.Name = "GifGenerateProgress";
			base.Size = new Size(722, 450);
			base.Resize += new EventHandler(this.GifGenerateProgress_Resize);
			this.pnl.ResumeLayout(false);
			this.pnl.PerformLayout();
			base.ResumeLayout(false);
		}
	}
}
