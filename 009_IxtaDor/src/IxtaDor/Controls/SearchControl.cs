/*
 * Provides a search box made of a text field, a search or cancel icon, and optional up and down
 * arrow buttons. Each text change swaps the icons, re-enables both arrows, shows the arrows only
 * when there is text and ShowUpAndDownArrow is set, and then raises SearchTextChanged. Key presses
 * are relayed through KeyDownEventHandler, and the arrows raise SearchUp and SearchDown, all with
 * this control as sender. The background skin turns to its pressed look when the field is clicked
 * and back to normal when the field loses focus.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;

namespace IxtaDor.Controls
{
    [ToolboxItem(true)]
    [System.ComponentModel.DefaultEvent("SearchTextChanged")]
    public class SearchControl : BasePage
    {
        private IContainer components;
        private GEdit txtSearch;
        private GPanel pnlArrow;
        private GPanel pnlSearchControl;
        private GImage ImgCancelSearch;
        private GImage ImgSearchIcon;
        private GButton btnSearchUp;
        private GButton btnSearchDown;

        public SearchControl()
        {
           

            InitializeComponent();

            // An auto-property bool starts false, and DefaultValue only informs the designer, so
            // setting it here makes the runtime default match the declared true.
            ShowUpAndDownArrow = true;
            // Losing focus undoes the pressed skin that a click in the field applies.
            txtSearch.LostFocus+=tbpSearchSeting_LostFocus;


     

        }
        private void tbpSearchSeting_LostFocus(object sender, EventArgs e)
        {
 
           

            BackgroundSkin = "PnlSearchNormal";

        }

        private void txtSearch_TextChanged(object sender, EventArgs e)
        {

            // Every text change re-enables both arrows, so a caller that disabled one, for example
            // at the last match, must disable it again afterwards.
            btnSearchDown.Enabled = btnSearchUp.Enabled = true;
            // The cancel icon replaces the search icon whenever the field has text, and the search
            // icon returns once the field is empty.
            this.ImgCancelSearch.Visible = !string.IsNullOrEmpty(this.txtSearch.Text);
            this.ImgSearchIcon.Visible = !this.ImgCancelSearch.Visible;

            // Arrow visibility is recalculated only here, so changing ShowUpAndDownArrow takes
            // effect at the next text change.
            this.pnlArrow.Visible = !string.IsNullOrEmpty(this.txtSearch.Text) && ShowUpAndDownArrow; ;
            if (SearchTextChanged != null)
            {
                SearchTextChanged(this, e);
            }
        }

        private void txtSearch_MouseClick(object sender, MouseEventArgs e)
        {
            BackgroundSkin = "PnlSearchPress";
        }

        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {


            if (KeyDownEventHandler != null)  
            {  
                // Passes the edit's own KeyEventArgs on, with this control as sender.
                KeyDownEventHandler(this, e);  
            } 
 
        }

        private void ImgCancelSearch_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // Only the left button clears the field. Clearing runs txtSearch_TextChanged,
                // which hides the arrows, restores the search icon and raises SearchTextChanged.
                txtSearch.Text = string.Empty;
            }
        }
        public event EventHandler SearchTextChanged;   
        /// <summary>
        /// Reads and writes the inner field, so setting it runs the same text-change path as
        /// typing.
        /// </summary>
        public string Text
        {
            get
            {
                return txtSearch.Text;
            }
            set
            {
                txtSearch.Text = value;
            }
        }

        public string PlaceHolderText
        {
            get
            {
                return this.txtSearch.PlaceHolderText;
            }
            set
            {
                this.txtSearch.PlaceHolderText = value;
            }
        }

        [System.ComponentModel.DefaultValue(true)]
        public bool ShowUpAndDownArrow
        {
            get;
            set;
        }

        [System.ComponentModel.DefaultValue(true)]
        public bool UpArrowEnable
        {
            get
            {
                return btnSearchUp.Enabled;
            }
            set
            {
                btnSearchUp.Enabled = value;
            }
        }

        [System.ComponentModel.DefaultValue(true)]
        public bool DownArrowEnable
        {
            get
            {
                return btnSearchDown.Enabled;
            }
            set
            { 
                btnSearchDown.Enabled = value;
            }
        }

        public event EventHandler<KeyEventArgs> KeyDownEventHandler;
       

        public event EventHandler SearchUp;

        public event EventHandler SearchDown;

        /// <summary>
        /// Raises SearchDown, or does nothing when it has no subscribers.
        /// </summary>
        private void btnSearchDown_Click(object sender, EventArgs e)
        {
            if (SearchDown != null)
            {
                SearchDown.Invoke(this, e);
            }
        }

        private void btnSearchUp_Click(object sender, EventArgs e)
        {
            if (SearchUp != null)
            {
                SearchUp.Invoke(this, e);
            }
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
            this.pnlArrow = new GPanel();
            this.btnSearchUp = new GButton();
            this.btnSearchDown = new GButton();
            this.pnlSearchControl = new GPanel();
            this.ImgCancelSearch = new GImage();
            this.ImgSearchIcon = new GImage();
            this.txtSearch = new GEdit();
            this.pnlArrow.SuspendLayout();
            this.pnlSearchControl.SuspendLayout();
            ((ISupportInitialize)(this.ImgCancelSearch)).BeginInit();
            ((ISupportInitialize)(this.ImgSearchIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlArrow
            // 
            this.pnlArrow.Dock = DockStyle.Right;
            this.pnlArrow.GControls.Add(this.btnSearchUp);
            this.pnlArrow.GControls.Add(this.btnSearchDown);
            this.pnlArrow.Location = new Point(166, 0);
            this.pnlArrow.Name = "pnlArrow";
            this.pnlArrow.Size = new Size(14, 29);
            this.pnlArrow.TabIndex = 1;
            this.pnlArrow.Visible = false;
            // 
            // btnSearchUp
            // 
            this.btnSearchUp.BackgroundSkin = "";
            this.btnSearchUp.GlyphSkin = "btnSearchUp";
            this.btnSearchUp.Location = new Point(1, 7);
            this.btnSearchUp.Name = "btnSearchUp";
            this.btnSearchUp.Size = new Size(12, 8);
            this.btnSearchUp.TabIndex = 5;
            this.btnSearchUp.UseSysBackground = false;
            this.btnSearchUp.Click += new EventHandler(this.btnSearchUp_Click);
            // 
            // btnSearchDown
            // 
            this.btnSearchDown.BackgroundSkin = "";
            this.btnSearchDown.GlyphSkin = "btnSearchDown";
            this.btnSearchDown.Location = new Point(1, 16);
            this.btnSearchDown.Name = "btnSearchDown";
            this.btnSearchDown.Size = new Size(12, 8);
            this.btnSearchDown.UseSysBackground = false;
            this.btnSearchDown.Click += new EventHandler(this.btnSearchDown_Click);
            // 
            // pnlSearchControl
            // 
            this.pnlSearchControl.Dock = DockStyle.Right;
            this.pnlSearchControl.GControls.Add(this.ImgCancelSearch);
            this.pnlSearchControl.GControls.Add(this.ImgSearchIcon);
            this.pnlSearchControl.Location = new Point(180, 0);
            this.pnlSearchControl.Name = "pnlSearchControl";
            this.pnlSearchControl.Size = new Size(21, 29);
            // 
            // ImgCancelSearch
            // 
            this.ImgCancelSearch.Dock = DockStyle.Right;
            this.ImgCancelSearch.DockWithMargin = true;
            this.ImgCancelSearch.Location = new Point(0, 7);
            this.ImgCancelSearch.Margin = new Padding(3, 7, 5, 6);
            this.ImgCancelSearch.Name = "ImgCancelSearch";
            this.ImgCancelSearch.Size = new Size(16, 16);
            this.ImgCancelSearch.SkinName = "ImgCancelSearch";
            this.ImgCancelSearch.TabIndex = 1;
            this.ImgCancelSearch.Visible = false;
            this.ImgCancelSearch.MouseClick += new MouseEventHandler(this.ImgCancelSearch_MouseClick);
            // 
            // ImgSearchIcon
            // 
            this.ImgSearchIcon.Dock = DockStyle.Right;
            this.ImgSearchIcon.DockWithMargin = true;
            this.ImgSearchIcon.Location = new Point(-23, 7);
            this.ImgSearchIcon.Margin = new Padding(0, 7, 5, 7);
            this.ImgSearchIcon.Name = "ImgSearchIcon";
            this.ImgSearchIcon.Size = new Size(15, 15);
            this.ImgSearchIcon.SkinName = "ImgSearchIcon";
            this.ImgSearchIcon.TabIndex = 2;
            // 
            // txtSearch
            // 
            this.txtSearch.BackColor = Color.White;
            this.txtSearch.BorderColor = Color.Transparent;
            this.txtSearch.BorderStyle = BorderStyle.None;
            this.txtSearch.Dock = DockStyle.Fill;
            this.txtSearch.DockWithMargin = true;
            this.txtSearch.Font = new Font("Tahoma", 9F);
            this.txtSearch.Location = new Point(3, 3);
            this.txtSearch.MinimumSize = new Size(0, 23);
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Padding = new Padding(4, 3, 0, 0);
            this.txtSearch.PlaceHolderText = "Search";
            this.txtSearch.ShowBorder = false;
            this.txtSearch.Size = new Size(160, 23);
            this.txtSearch.SkinName = "";
            this.txtSearch.TabStop = true;
            this.txtSearch.TextChanged += new EventHandler(this.txtSearch_TextChanged);
            this.txtSearch.MouseClick += new MouseEventHandler(this.txtSearch_MouseClick);
            this.txtSearch.KeyDown += new KeyEventHandler(this.txtSearch_KeyDown);
            // 
            // SearchControl
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackgroundSkin = "PnlSearchNormal";
            this.GControls.Add(this.txtSearch);
            this.GControls.Add(this.pnlSearchControl);
            this.GControls.Add(this.pnlArrow);
            this.Name = "SearchControl";
            this.Size = new Size(201, 29);
            this.pnlArrow.ResumeLayout(false);
            this.pnlSearchControl.ResumeLayout(false);
            this.pnlSearchControl.PerformLayout();
            ((ISupportInitialize)(this.ImgCancelSearch)).EndInit();
            ((ISupportInitialize)(this.ImgSearchIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
