#pragma warning disable 1591

namespace IxtaDor.ToolBox.Repair
{
	partial class RepairBound
	{
		/// <summary> 
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// 清理所有正在使用的资源。
		/// </summary>
		/// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region 组件设计器生成的代码

		/// <summary> 
		/// 设计器支持所需的方法 - 不要
		/// 使用代码编辑器修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.imgTop = new WUL.Ctrls.GImage();
			this.imgBottom = new WUL.Ctrls.GImage();
            this.imgLeft = new WUL.Ctrls.GImage();
			this.imgRight = new WUL.Ctrls.GImage();
			((System.ComponentModel.ISupportInitialize)(this.imgTop)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imgBottom)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imgLeft)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imgRight)).BeginInit();
			this.SuspendLayout();
			// 
			// imgTop
			// 
			this.imgTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.imgTop.DockWithMargin = true;
			this.imgTop.Location = new System.Drawing.Point(9, 0);
			this.imgTop.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
			this.imgTop.Name = "imgTop";
			this.imgTop.Size = new System.Drawing.Size(487, 3);
			this.imgTop.SkinName = "ImgRepairTop";
			this.imgTop.TabIndex = 7;
			// 
			// imgBottom
			// 
			this.imgBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.imgBottom.DockWithMargin = true;
			this.imgBottom.Location = new System.Drawing.Point(9, 115);
			this.imgBottom.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
			this.imgBottom.Name = "imgBottom";
			this.imgBottom.Size = new System.Drawing.Size(487, 3);
			this.imgBottom.SkinName = "ImgRepairBottom";
			this.imgBottom.TabIndex = 8;
            // 
            // imgLeft
            // 
            this.imgLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this.imgLeft.Location = new System.Drawing.Point(0, 0);
			this.imgLeft.Name = "imgLeft";
			this.imgLeft.Size = new System.Drawing.Size(9, 118);
			this.imgLeft.SkinName = "ImgRepairLeft";
			this.imgLeft.TabIndex = 5;
			// 
			// imgRight
			// 
			this.imgRight.Dock = System.Windows.Forms.DockStyle.Right;
			this.imgRight.Location = new System.Drawing.Point(499, 0);
			this.imgRight.Name = "imgRight";
			this.imgRight.Size = new System.Drawing.Size(18, 118);
			this.imgRight.SkinName = "ImgRepairRight";
			this.imgRight.TabIndex = 6;
			// 
			// RepairBound
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackgroundSkin = "ImgReparieItemBackground";
			this.GControls.Add(this.imgRight);
			this.GControls.Add(this.imgLeft);
			this.GControls.Add(this.imgTop);
			this.GControls.Add(this.imgBottom);
			this.Name = "RepairBound";
			this.Size = new System.Drawing.Size(517, 118);
			((System.ComponentModel.ISupportInitialize)(this.imgTop)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imgBottom)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imgLeft)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imgRight)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		private WUL.Ctrls.GImage imgTop;
		private WUL.Ctrls.GImage imgBottom;
		private WUL.Ctrls.GImage imgLeft;
		private WUL.Ctrls.GImage imgRight;
	}
}

#pragma warning restore 1591
