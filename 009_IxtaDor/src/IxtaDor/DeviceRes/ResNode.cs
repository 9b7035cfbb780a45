/*
 * Tree node control that shows an icon, a text label and an optional count badge. It supports
 * renaming in place: the label is hidden while editing, an empty entry falls back to the old text,
 * and subscribers to onAfterLabelEdit are called first. Hover and selection switch the background
 * skin and the icon state.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALRELIN.Common;
using WUL.Ctrls;

namespace IxtaDor.DeviceRes
{
	public class ResNode : GCustomTreeNode, IResNode
	{
		public delegate void AfterLabelEditEventHandler(IResNode resNode, GCustomTreeNodeLabelEditEventArgs e);

		protected ResNode.AfterLabelEditEventHandler onAfterLabelEdit;
		private string text;
		private string oldText;
		private IContainer components;
		protected GImage imgIcon;
		protected GLabel lblText;
		protected GSkinLabel lblCount;
		public string Text
		{
			get
			{
				return this.lblText.Text;
			}
			set
			{
				this.lblText.Text = value;
			}
		}
		public string IconSkinName
		{
			get
			{
				return this.imgIcon.SkinName;
			}
			set
			{
				this.imgIcon.SkinName = value;
			}
		}
		public int Count
		{
			get
			{
				// Parses the badge text, which starts as "0". Text that is not a number throws.
				return int.Parse(this.lblCount.Text);
			}
			set
			{
				this.lblCount.Visible = true;
				this.lblCount.Text = value.ToString();
			}
		}
		public virtual IResPage ResPage
		{
			get;
			set;
		}
		public ResNode()
		{
			this.InitializeComponent();
		}
		/// <summary>
		/// The text is kept in a field and applied in OnLoad, after the child controls exist.
		/// </summary>
		public ResNode(string text, string iconSkinName) : this()
		{
			this.text = text;
			this.IconSkinName = iconSkinName;
			this.lblCount.Visible = false;
		}
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			this.Text = this.text;
		}
		protected override void InitLabelEditor(GTextBox editor)
		{
			try
			{
				base.InitLabelEditor(editor);
				editor.Font = this.lblText.Font;
				int num = Global.Scale(2);
				editor.Bounds = new Rectangle(this.lblText.Left, this.lblText.Top + (this.lblText.Height - editor.Height) / 2, base.ClientRectangle.Right - this.lblText.Left - Global.Scale(8), editor.Height + num);
				editor.MaximumSize = new Size(editor.Bounds.Width, editor.Bounds.Height + num);
				editor.AutoSize = false;
				editor.Text = this.oldText;
			}
			catch (Exception ex)
			{
				Loger.WriteLine(ex.ToString(), LogLevel.WARN);
			}
		}
		protected override void OnBeforeLabelEdit(GCustomTreeNodeLabelEditEventArgs e)
		{
			base.OnBeforeLabelEdit(e);
			// Saved so the editor opens with the current name and an empty entry can fall back to
			// it.
			this.oldText = this.Text;
			this.lblText.Visible = false;
		}
		protected override void OnAfterLabelEdit(GCustomTreeNodeLabelEditEventArgs e)
		{
			ResNode.AfterLabelEditEventHandler afterLabelEditEventHandler = this.onAfterLabelEdit;
			if (afterLabelEditEventHandler != null)
			{
				afterLabelEditEventHandler(this, e);
			}
			// The label shows again only when the edit was accepted.
			this.lblText.Visible = !e.CancelEdit;
			if (e.Label != null)
			{
				if (!string.IsNullOrEmpty(e.Label))
				{
					this.Text = e.Label;
				}
				else
				{
					// An empty entry is replaced by the old name, so later handlers see the old
					// name rather than an empty one.
					e.Label = this.oldText;
				}
			}
			base.OnAfterLabelEdit(e);
		}
		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			// The base Text is cleared on every change, so only lblText shows the caption.
			base.Text = string.Empty;
		}
		private void lblCount_VisibleChanged(object sender, EventArgs e)
		{
			// When the badge is visible, the label stops at the badge's left edge. When the badge
			// is hidden, the label also takes over the badge's space.
			this.lblText.Width = (this.lblCount.Visible ? (this.lblCount.Left - this.lblText.Left) : (this.lblCount.Left + this.lblCount.Width - this.lblText.Left));
		}
		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			base.BackgroundSkin = "pnlResNodeBk";
			this.imgIcon.StateIndex = 1;
		}
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			if (!base.IsSelected)
			{
				base.BackgroundSkin = string.Empty;
			}
			// The highlight and the active icon stay while the node is selected.
			this.imgIcon.StateIndex = (base.IsSelected ? 1 : 0);
		}
		protected override void OnSelectedChanged(EventArgs e)
		{
			base.BackgroundSkin = (base.IsSelected ? "pnlResNodeBk" : string.Empty);
			this.imgIcon.StateIndex = (base.IsSelected ? 1 : 0);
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
			this.imgIcon = new GImage();
			this.lblText = new GLabel();
			this.lblCount = new GSkinLabel();
			((ISupportInitialize)this.imgIcon).BeginInit();
			base.SuspendLayout();
			this.imgIcon.ForeColor = Color.FromArgb(59, 59, 59);
			this.imgIcon.Location = new Point(15, 8);
			this.imgIcon.Name = "imgIcon";
			this.imgIcon.Size = new Size(23, 23);
			this.imgIcon.SizeMode = PictureBoxSizeMode.AutoSize;
			this.imgIcon.SkinName = "imgSmallMusicIcon";
			this.imgIcon.TabIndex = 5;
			this.lblText.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
			this.lblText.AutoEllipsis = true;
			this.lblText.Font = new Font("Tahoma", 10.5f);
			this.lblText.ForeColor = Color.FromArgb(59, 59, 59);
			this.lblText.Location = new Point(44, 9);
			this.lblText.Name = "lblText";
			this.lblText.Size = new Size(126, 21);
			this.lblText.TabIndex = 6;
			this.lblText.Text = "ALL";
			this.lblText.TextAlign = ContentAlignment.MiddleLeft;
			this.lblText.WordWrap = false;
			this.lblCount.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.lblCount.AutoSize = true;
			this.lblCount.Location = new Point(170, 4);
			this.lblCount.MaximumSize = new Size(52, 30);
			this.lblCount.MinimumSize = new Size(0, 30);
			this.lblCount.Name = "lblCount";
			this.lblCount.Padding = new Padding(2, 0, 0, 1);
			this.lblCount.Size = new Size(18, 30);
			this.lblCount.TabIndex = 7;
			this.lblCount.Text = "0";
			this.lblCount.TextAlign = ContentAlignment.MiddleRight;
			this.lblCount.VisibleChanged += new EventHandler(this.lblCount_VisibleChanged);
			base.AutoScaleDimensions = new SizeF(0f, 0f);
			base.AutoScaleMode = AutoScaleMode.Font;
			this.Font = new Font("Tahoma", 10.5f);
			this.ForeColor = Color.FromArgb(59, 59, 59);
			base.GControls.Add(this.lblText);
			base.GControls.Add(this.imgIcon);
			base.GControls.Add(this.lblCount);
			base.Name = "ResNode";
			base.Size = new Size(198, 38);
			((ISupportInitialize)this.imgIcon).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}
		void IResNode.EndEdit(bool isCancel)
		{
			base.EndEdit(isCancel);
		}
	}
}
