/*
 * Tree node for an SMS category that records, through SMSShowType, which messages it shows. It has
 * no page of its own: ResPage is taken from the parent node when that parent is an IResNode, and
 * is null otherwise. The text constructor passes the node's icon skin name to the base class and
 * defaults the filter to all messages.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Localization;
using WUL.Core;
using WUL.Core.IO;

namespace IxtaDor.DeviceRes.Information.SMS
{
	public class SMSNode : ResNode, ISMSNode
	{
		/// <summary>
		/// The designer constructor leaves smsShowType at its enum default.
		/// </summary>
		public SMSNode()
		{
			InitializeComponent();
		}

		public SMSNode(string text, SMSShowType smsShowType = SMSShowType.AllSMS)
			: base(text, "NodeState(Item)")
		{
			InitializeComponent();
			this.smsShowType = smsShowType;
		}

		#region Props

		public override IResPage ResPage
		{
			get
			{
				return ParentNode is IResNode ? (ParentNode as IResNode).ResPage : null;
			}
		}

		public SMSShowType SMSShowType
		{
			get
			{
				return smsShowType;
			}
			set
			{
				smsShowType = value;
			}
		} SMSShowType smsShowType;

		#endregion

		private System.ComponentModel.IContainer components = null;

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
			((System.ComponentModel.ISupportInitialize)(this.imgIcon)).BeginInit();
			this.SuspendLayout();
			// 
			// imgIcon
			// 
			this.imgIcon.Location = new System.Drawing.Point(46, 16);
			this.imgIcon.Size = new System.Drawing.Size(7, 7);
			this.imgIcon.SkinName = "NodeState(Item)";
			// 
			// lblText
			// 
			this.lblText.Location = new System.Drawing.Point(59, 9);
			this.lblText.Text = "All";
			// 
			// SMSNode
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(0F, 0F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.IconSkinName = "NodeState(Item)";
			this.Name = "SMSNode";
			((System.ComponentModel.ISupportInitialize)(this.imgIcon)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
