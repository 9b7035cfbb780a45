using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Forms;

namespace Syromex.Common.Register
{
    /// <summary>
    /// A row of the trial dialog's list: a check box with the function's name ("Purchased" when
    /// licensed, then not checkable) and, when expanded, its benefit lines. A child row of a suit
    /// is indented. ShadowVisible draws a line under the row, ParentShadowVisible one above it.
    /// </summary>
    public class TrialInfoItem : GControl
    {
        const int RowHeight = 32;
        const int BenifitHeight = 20;

        readonly GCheckBox checkBox = new GCheckBox();
        readonly SuitTrialItem parentItem;
        bool expanded;
        bool shadowVisible;
        bool parentShadowVisible;

        public TrialInfoItem(WafFunctionItem item, bool isCustomed, bool auth, SuitTrialItem parentItem)
        {
            WafItem = item;
            Purchased = auth;
            this.parentItem = parentItem;
            int indent = parentItem == null ? 10 : 30;
            checkBox.Text = auth ? item.Name + " (Purchased)" : item.Name;
            checkBox.Enabled = !auth;
            checkBox.Location = new Point(indent, 6);
            checkBox.Size = new Size(480 - indent, 20);
            Controls.Add(checkBox);
            for (int i = 0; i < item.Benifits.Count; i++)
            {
                Controls.Add(new GLabel
                {
                    Text = item.Benifits[i],
                    Location = new Point(indent + 20, RowHeight + i * BenifitHeight),
                    Size = new Size(460 - indent, BenifitHeight),
                });
            }
            Size = new Size(510, RowHeight);
        }

        public WafFunctionItem WafItem { get; private set; }

        public bool Purchased { get; set; }

        /// <summary>True for a row of its own, false for a child row of a suit.</summary>
        public bool IsRootNode
        {
            get { return parentItem == null; }
        }

        public bool Checked
        {
            get { return checkBox.Checked; }
            set { checkBox.Checked = value; }
        }

        public bool Expanded
        {
            get { return expanded; }
            set
            {
                expanded = value;
                Height = RowHeight + (value ? WafItem.Benifits.Count * BenifitHeight : 0);
            }
        }

        public bool ShadowVisible
        {
            get { return shadowVisible; }
            set { shadowVisible = value; Invalidate(); }
        }

        public bool ParentShadowVisible
        {
            get { return parentShadowVisible; }
            set { parentShadowVisible = value; Invalidate(); }
        }

        protected override void OnPaintBorder(SkinPaintEventArgs e)
        {
            base.OnPaintBorder(e);
            if (parentShadowVisible)
                e.Graphics.DrawLine(SystemPens.ControlDark, 0, 0, Width, 0);
            if (shadowVisible)
                e.Graphics.DrawLine(SystemPens.ControlDark, 0, Height - 1, Width, Height - 1);
        }
    }

    /// <summary>
    /// The header row of a suit (a function that holds others): checking it buys the suit,
    /// otherwise the checked child rows are bought.
    /// </summary>
    public class SuitTrialItem : GControl
    {
        readonly GCheckBox checkBox = new GCheckBox();
        readonly WafFunctionItem item;
        bool purchased;
        bool shadowVisible;

        public SuitTrialItem(WafFunctionItem item, bool isCustomed, bool isActive)
        {
            this.item = item;
            checkBox.Location = new Point(10, 6);
            checkBox.Size = new Size(470, 20);
            Controls.Add(checkBox);
            Size = new Size(510, 32);
            Purchased = isActive;
        }

        public List<TrialInfoItem> PurchaseItems { get; } = new List<TrialInfoItem>();

        public bool Purchased
        {
            get { return purchased; }
            set
            {
                purchased = value;
                checkBox.Text = value ? item.Name + " (Purchased)" : item.Name;
                checkBox.Enabled = !value;
            }
        }

        public bool ShadowVisible
        {
            get { return shadowVisible; }
            set { shadowVisible = value; Invalidate(); }
        }

        public string[] GetCheckedItems()
        {
            if (purchased)
                return new string[0];
            if (checkBox.Checked)
                return new[] { item.Guid };
            var guids = new List<string>();
            foreach (TrialInfoItem child in PurchaseItems)
            {
                if (child.Checked && !child.Purchased)
                    guids.Add(child.WafItem.Guid);
            }
            return guids.ToArray();
        }

        protected override void OnPaintBorder(SkinPaintEventArgs e)
        {
            base.OnPaintBorder(e);
            if (shadowVisible)
                e.Graphics.DrawLine(SystemPens.ControlDark, 0, Height - 1, Width, Height - 1);
        }
    }
}
