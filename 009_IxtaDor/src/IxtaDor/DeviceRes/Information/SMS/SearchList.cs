/*
 * A list box of search suggestions, each row showing a contact as "name"<number>. The control
 * grows by one 25-pixel row per added item up to its 390 by 250 maximum size, and Clear collapses
 * it to zero height. Clicking a row, or pressing Space or Enter on the selected row, raises
 * ItemClick with the NumberMap stored in that row's Tag.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace IxtaDor.DeviceRes.Information.SMS
{
	public class SearchList : WUL.Ctrls.GCustomListBox
	{
		public delegate void ItemClickHandler(NumberMap obj);

		private ItemClickHandler itemClick;
		private System.ComponentModel.IContainer components = null;
		string format = "\"{0}\"<{1}>";
		public SearchList()
		{
			InitializeComponent();
			this.BorderStyle = BorderStyle.FixedSingle;
			this.MouseClick += new MouseEventHandler(SearchList_MouseClick);
			this.KeyDown += new KeyEventHandler(SearchList_KeyDown);
			this.SelectedIndexChanged += new EventHandler(SearchList_SelectedIndexChanged);
			this.HotlightIndexChanged += new EventHandler(SearchList_HotlightIndexChanged);
		}

		/// <summary>
		/// Hot-light and selection are mirrored in both directions so mouse hover and keyboard
		/// navigation act on the same row.
		/// </summary>
		private void SearchList_HotlightIndexChanged(object sender, EventArgs e)
		{
			this.SelectedIndex = this.HotLightIndex;
		}

		private void SearchList_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.HotLightIndex = this.SelectedIndex;
		}

		private void SearchList_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Space || e.KeyCode == Keys.Enter)
			{
				// Nothing is reported when no row is selected.
				if (this.SelectedIndex != -1 && this.SelectedIndex < this.Items.Count)
				{ 
					NumberMap number = (NumberMap)this.Items[this.SelectedIndex].Tag;
					if (itemClick != null)
					{
						itemClick(number);
					}
				}
			}
		}

		private void SearchList_MouseClick(object sender, MouseEventArgs e)
		{
			int index = this.IndexFromPoint(e.Location);
			if (index != -1 && index < this.Items.Count)
			{
				NumberMap number = (NumberMap)this.Items[index].Tag;
				if (itemClick != null)
				{
					itemClick(number);
				}
			}
		}

		public void Clear()
		{
			this.Items.Clear();
			this.Height = 0;
		}

		public void AddItem( string name, string number)
		{
			SearchSMSListItem item = new SearchSMSListItem();

			item.MaximumSize=new Size(this.ClientRectangle.Width,25);
			// Example: name "Ann\nLee" and number "123" show as "Ann Lee"<123>; the Tag keeps the
			// unaltered name.
			item.ItemName = string.Format(format, name.Replace("\n"," "), number);
			item.Padding = new Padding(0);
			item.Tag = new NumberMap(name, string.Empty, number);
			this.Items.Add(item);
			item.Height = 25;
			// The height tracks the item count, e.g. four items give 100 pixels, capped by
			// MaximumSize.
			this.Height += item.Height;
		}
	
	

		/// <summary>
		/// Handlers are stored in itemClick, which the click and key handlers call only when at
		/// least one is attached.
		/// </summary>
		public event ItemClickHandler ItemClick
		{
			add { itemClick += value; }
			remove { itemClick -= value; }
		}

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


		#region Designer generated code

		/// <summary>
		/// 设计器支持所需的方法 - 不要
		/// 使用代码编辑器修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.BackColor = Color.White;
			this.MaximumSize = new System.Drawing.Size(390, 250);
			this.Size = new System.Drawing.Size(390, 0);
			this.ResumeLayout(false);

		}

		#endregion
	}
}
