/*
 * Shows a trial reminder dialog that lists purchasable functions and suites, and reports which
 * button the user pressed. Construction stores a function guid, a transfer limit type, a used
 * count and optional button callbacks. On a language change, localized button texts are applied
 * and list rows are built from TrialLayoutLoader data. On load, the description text and the
 * Cancel or Continue Trial button are chosen. Each button first runs its callback through
 * NotifyClick and then closes the form, while callers read the checked guids through
 * GetCheckedItems.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Syromex.Common;
using WUL.Ctrls;
using WUL.Ctrls.Html;
using WUL.Localization;

namespace Syromex.Common.Register
{
    internal class TrialTipForm : GHostForm
    {
        /// <summary>
        /// Selects which of the four stored callbacks NotifyClick runs.
        /// </summary>
        private enum ButtonType
        {
            Buy,
            Cancel,
            Register,
            Trial,
        }

        /// <summary>
        /// Set on every language change from TrialHelper.HasEditedCustomXML and passed to each row
        /// built afterwards.
        /// </summary>
        private bool isCustomed;
        /// <summary>
        /// When empty or null, OnLanguageChanged replaces it with a fixed default guid before
        /// building rows.
        /// </summary>
        private string guid;
        /// <summary>
        /// Formatted into the limit description and decides whether Continue Trial or Cancel is
        /// shown.
        /// </summary>
        private int usedCount;
        private TransferLimitedType limitedType;

        /// <summary>
        /// Each of these four may be null, and NotifyClick skips a null one.
        /// </summary>
        private EventHandler buyClick;
        private EventHandler trialClick;
        private EventHandler registerClick;
        private EventHandler cancelClick;

        private IContainer components;
        private GImage imgIcon;
        private GHtmlLabel lbTrialIntroduce;
        private GLabel lbTrialTitle;
        private GPanel pnlBottom;
        private GButton btnBuyNow;
        private GButton btnContinueTrial;
        private GButton btnRegister;
        private GFlowLayoutPanel purchaseListView;
        private GButton btnCancel;

        public TrialTipForm(string guid)
        {
            InitializeComponent();

            // Every other constructor chains here and then overwrites limitedType.
            limitedType = TransferLimitedType.None;
            this.guid = guid;

            purchaseListView.ScrollBars = GScrollBars.None;
        }

        public TrialTipForm(string guid, TransferLimitedType limitedType, int usedCount)
            : this(guid)
        {
            this.limitedType = limitedType;
            this.usedCount = usedCount;
        }

        public TrialTipForm(string guid,
            EventHandler buyClick,
            EventHandler trialClick,
            EventHandler registerClick,
            EventHandler cancelClick,
            TransferLimitedType limitedType = TransferLimitedType.None,
            int usedCount = 0)
            : this(guid)
        {
            this.limitedType = limitedType;
            this.usedCount = usedCount;

            this.buyClick = buyClick;
            this.trialClick = trialClick;
            this.registerClick = registerClick;
            this.cancelClick = cancelClick;
        }

        protected override void OnLanguageChanged(EventArgs args)
        {
            base.OnLanguageChanged(args);

            string oldPath = string.Empty;
            // Rows built below read this flag, so it must be set before AddPurchaseItem runs.
            isCustomed = TrialHelper.HasEditedCustomXML("", ref oldPath);

            if (string.IsNullOrEmpty(guid))
            {
                guid = "com.syromex.drfonewin.iosrecovery";
            }

            // An unlisted guid shows the whole function list. Marking IsAdded before each add,
            // together with AddPurchaseItem marking suite children, keeps an item from being added
            // twice in later passes of this loop.
            if (string.IsNullOrEmpty(guid) || !TrialLayoutLoader.PurchaseGuidList.Contains(guid))
            {
                foreach (var wafItem in TrialLayoutLoader.FunctionList)
                {
                    if (!wafItem.IsAdded)
                    {
                        wafItem.IsAdded = true;
                        AddPurchaseItem(wafItem, false);
                    }
                }
            }
            else
            {
                // A listed guid shows just one item, expanded and checked, and falls back to the
                // default guid if lookup finds nothing.
                var wafItem = TrialLayoutLoader.GetFunctionById(guid);
                if (wafItem == null)
                {
                    wafItem = TrialLayoutLoader.GetFunctionById("com.syromex.drfonewin.iosrecovery");
                }

                AddPurchaseItem(wafItem, true);
            }

            this.lbTrialTitle.Text = TrialLayoutLoader.GetText("INF_TrialTitle");
            // Only Cancel has a hard-coded fallback when the localized text is empty.
            this.btnCancel.Text = string.IsNullOrEmpty(TrialLayoutLoader.GetText("INF_CancelText")) ? "Cancel" : TrialLayoutLoader.GetText("INF_CancelText");
            this.btnRegister.Text = TrialLayoutLoader.GetText("INF_RegisterText");
            this.btnBuyNow.Text = TrialLayoutLoader.GetText("INF_BuyNowText");
            this.btnContinueTrial.Text = TrialLayoutLoader.GetText("INF_ContinueTrialText");
        }

        private void AddPurchaseItem(WafFunctionItem wafItem, bool showSingleItem)
        {
            // An item with no benefits is treated as a suite: a suite row followed by one
            // collapsed row per child that resolves.
            if (wafItem.Benifits.Count == 0)
            {
                bool isWafActive = TrialHelper.CheckWafAuth(wafItem.Guid, wafItem.Children.Count > 0);

                SuitTrialItem suitItem = new SuitTrialItem(wafItem, isCustomed, isWafActive);
                purchaseListView.GControls.Add(suitItem);

                // Starts true, so a suite whose children all fail to resolve counts as purchased
                // here.
                bool suitPurchased = true;

                foreach (var childGuid in wafItem.Children)
                {
                    WafFunctionItem childItem = TrialLayoutLoader.GetFunctionById(childGuid);

                    if (childItem != null)
                    {
                        bool childWafAuth = TrialHelper.CheckWafAuth(childItem.Guid, false);
                        TrialInfoItem childTrialItem = new TrialInfoItem(childItem, isCustomed, childWafAuth, suitItem);
                        childTrialItem.Expanded = false;

                        purchaseListView.GControls.Add(childTrialItem);

                        childItem.IsAdded = true;

                        if (!childWafAuth)
                        {
                            suitPurchased = false;
                        }

                        suitItem.PurchaseItems.Add(childTrialItem);
                    }
                }

                // The suite's flag is overridden only when the children disagree with its own
                // authorization. For example, if the suite is unauthorized but both of its
                // children are authorized, suitPurchased stays true and Purchased becomes true.
                if (isWafActive != suitPurchased)
                {
                    suitItem.Purchased = suitPurchased;
                }

                // A suite with no child rows draws its own shadow. Otherwise the first child takes
                // the parent shadow and the last child takes the closing shadow.
                if (suitItem.PurchaseItems.Count == 0)
                {
                    suitItem.ShadowVisible = true;
                }
                else
                {
                    suitItem.ShadowVisible = false;
                    suitItem.PurchaseItems[0].ParentShadowVisible = true;
                    suitItem.PurchaseItems[suitItem.PurchaseItems.Count - 1].ShadowVisible = true;
                }
            }
            else
            {
                // A single function row is expanded and pre-checked only when it was requested by
                // guid.
                bool isWafActive = TrialHelper.CheckWafAuth(wafItem.Guid, false);

                TrialInfoItem childTrialItem = new TrialInfoItem(wafItem, isCustomed, isWafActive, null);
                childTrialItem.Expanded = showSingleItem;
                childTrialItem.Checked = showSingleItem;
                childTrialItem.ShadowVisible = true;
                
                purchaseListView.GControls.Add(childTrialItem);
            }
        }

        /// <summary>
        /// Returns guids in list order. Suite rows contribute whatever their own GetCheckedItems
        /// yields. A plain row counts only when IsRootNode, Checked and not Purchased all hold.
        /// </summary>
        public string[] GetCheckedItems()
        {
            var purchaseList = new List<string>();
            foreach (var control in purchaseListView.GControls)
            {
                if (control is SuitTrialItem)
                {
                    var suitItem = control as SuitTrialItem;
                    purchaseList.AddRange(suitItem.GetCheckedItems());
                }
                else if (control is TrialInfoItem)
                {
                    var itemItem = control as TrialInfoItem;
                    if (itemItem.IsRootNode && itemItem.Checked && !itemItem.Purchased)
                    {
                        purchaseList.Add(itemItem.WafItem.Guid);
                    }
                }
            }

            return purchaseList.ToArray();
        }

        /// <summary>
        /// The scrollbar shows only while the pointer is over the list, and the constructor starts
        /// it hidden.
        /// </summary>
        private void purchaseListView_MouseEnter(object sender, EventArgs e)
        {
            purchaseListView.ScrollBars = WUL.Ctrls.GScrollBars.Vertical;
        }

        private void purchaseListView_MouseLeave(object sender, EventArgs e)
        {
            purchaseListView.ScrollBars = WUL.Ctrls.GScrollBars.None;
        }

        /// <summary>
        /// No DialogResult is set here, so the form returns the Ignore value assigned to this
        /// button in InitializeComponent.
        /// </summary>
        private void btnRegister_Click(object sender, EventArgs e)
        {
            NotifyClick(ButtonType.Register);

            this.Close();
        }

        private void btnTrial_Click(object sender, EventArgs e)
        {
            NotifyClick(TrialTipForm.ButtonType.Trial);

            // Trial reports OK and Buy reports Yes, so a caller of ShowDialog can tell the two
            // apart.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnBuy_Click(object sender, EventArgs e)
        {
            NotifyClick(TrialTipForm.ButtonType.Buy);

            this.DialogResult = DialogResult.Yes;
            this.Close();
        }

        private void TrialTipForm_Load(object sender, EventArgs e)
        {
            // With no limit type, the default description is used as is, with no formatting.
            string limitedText = TrialLayoutLoader.GetText("INF_Description");
            switch(limitedType)
            {
                case TransferLimitedType.Medias:
                    limitedText = TrialLayoutLoader.GetText("INF_Description1");
                    if (string.IsNullOrEmpty(limitedText))
                    {
                        limitedText = "You can only transfer <font color='#FF0000'>{0}</font> songs for the trial version, buy a license to remove all the limitations.";
                    }
                    // usedCount fills placeholder {0}. For example, the Photos case with usedCount
                    // 20 shows 20 in red before "photos".
                    limitedText = string.Format(limitedText, usedCount);
                    break;
                case TransferLimitedType.Photos:
                    limitedText = TrialLayoutLoader.GetText("INF_Description2");
                    if (string.IsNullOrEmpty(limitedText))
                    {
                        limitedText = "You can only transfer <font color='#FF0000'>{0}</font> photos for the trial version, buy a license to remove all the limitations.";
                    }
                    limitedText = string.Format(limitedText, usedCount);
                    break;
                case TransferLimitedType.Contacts:
                case TransferLimitedType.Informations:
                    limitedText = TrialLayoutLoader.GetText("INF_Description3");
                    if (string.IsNullOrEmpty(limitedText))
                    {
                        limitedText = "You can only transfer <font color='#FF0000'>{0}</font> contacts or messages for the trial version, buy a license to remove all the limitations.";
                    }
                    limitedText = string.Format(limitedText, usedCount);
                    break;
            }

            this.lbTrialIntroduce.Text = limitedText;

            // Exactly one of these two buttons is visible, and they share the same position.
            // Cancel shows when there is no limit or nothing has been used yet. Continue Trial
            // shows only when a limit applies and usedCount is above zero.
            this.btnCancel.Visible = (limitedType == TransferLimitedType.None) || ((limitedType != TransferLimitedType.None) && (usedCount == 0));
            this.btnContinueTrial.Visible = (limitedType != TransferLimitedType.None) && (usedCount > 0);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            NotifyClick(TrialTipForm.ButtonType.Cancel);

            this.Close();
        }

        /// <summary>
        /// Runs the callback for the given button before the caller closes the form.
        /// </summary>
        private void NotifyClick(ButtonType type)
        {
            EventHandler handler = null;

            switch(type)
            {
                case ButtonType.Buy:
                    handler = buyClick;
                    break;
                case ButtonType.Cancel:
                    handler = cancelClick;
                    break;
                case ButtonType.Register:
                    handler = registerClick;
                    break;
                case ButtonType.Trial:
                    handler = trialClick;
                    break;
            }

            // Any exception from a callback is swallowed, so the button handler still sets its
            // result and closes the form.
            try
            {
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Disposes the designer container, then lets the base form dispose its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The form's top padding of 106 pixels matches the list's top edge, keeping the
        /// fill-docked list below the icon, title and description, while the bottom panel is docked
        /// beneath it.
        /// </summary>
        private void InitializeComponent()
        {
            this.imgIcon = new WUL.Ctrls.GImage();
            this.lbTrialIntroduce = new WUL.Ctrls.Html.GHtmlLabel();
            this.lbTrialTitle = new WUL.Ctrls.GLabel();
            this.pnlBottom = new WUL.Ctrls.GPanel();
            this.btnBuyNow = new WUL.Ctrls.GButton();
            this.btnContinueTrial = new WUL.Ctrls.GButton();
            this.btnRegister = new WUL.Ctrls.GButton();
            this.btnCancel = new WUL.Ctrls.GButton();
            this.purchaseListView = new WUL.Ctrls.GFlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).BeginInit();
            this.pnlBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // imgIcon
            // 
            this.imgIcon.Location = new System.Drawing.Point(22, 36);
            this.imgIcon.Name = "imgIcon";
            this.imgIcon.Size = new System.Drawing.Size(40, 40);
            this.imgIcon.SkinName = "TrialIcon";
            // 
            // lbTrialIntroduce
            // 
            this.lbTrialIntroduce.Font = new System.Drawing.Font("Tahoma", 8.5F);
            this.lbTrialIntroduce.ForeColor = System.Drawing.Color.White;
            this.lbTrialIntroduce.Location = new System.Drawing.Point(81, 58);
            this.lbTrialIntroduce.Name = "lbTrialIntroduce";
            this.lbTrialIntroduce.Size = new System.Drawing.Size(427, 44);
            this.lbTrialIntroduce.TabStop = true;
            this.lbTrialIntroduce.Text = "You can continue to evaluate the trial version, or buy a lisence to enjoy all of benifits of the regestered version.";
            // 
            // lbTrialTitle
            // 
            this.lbTrialTitle.Font = new System.Drawing.Font("Open Sans Semibold", 12F);
            this.lbTrialTitle.ForeColor = System.Drawing.Color.White;
            this.lbTrialTitle.Location = new System.Drawing.Point(80, 33);
            this.lbTrialTitle.Name = "lbTrialTitle";
            this.lbTrialTitle.Size = new System.Drawing.Size(428, 22);
            this.lbTrialTitle.Text = "Your Copy of Software is not Registered.";
            this.lbTrialTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlBottom
            // 
            this.pnlBottom.BackgroundSkin = "TrialBottomBkg";
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.GControls.Add(this.btnBuyNow);
            this.pnlBottom.GControls.Add(this.btnContinueTrial);
            this.pnlBottom.GControls.Add(this.btnRegister);
            this.pnlBottom.GControls.Add(this.btnCancel);
            this.pnlBottom.Location = new System.Drawing.Point(0, 477);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(530, 61);
            // 
            // btnBuyNow
            // 
            this.btnBuyNow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBuyNow.AutoSize = true;
            this.btnBuyNow.BackgroundSkin = "TrialBuyButton";
            this.btnBuyNow.Location = new System.Drawing.Point(409, 15);
            this.btnBuyNow.MaximumSize = new System.Drawing.Size(127, 32);
            this.btnBuyNow.MinimumSize = new System.Drawing.Size(100, 32);
            this.btnBuyNow.Name = "btnBuyNow";
            this.btnBuyNow.Size = new System.Drawing.Size(100, 32);
            this.btnBuyNow.Text = "Buy Now";
            this.btnBuyNow.Click += new System.EventHandler(this.btnBuy_Click);
            // 
            // btnContinueTrial
            // 
            this.btnContinueTrial.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnContinueTrial.AutoSize = true;
            this.btnContinueTrial.BackgroundSkin = "TrialButton";
            this.btnContinueTrial.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnContinueTrial.Location = new System.Drawing.Point(282, 15);
            this.btnContinueTrial.MinimumSize = new System.Drawing.Size(100, 32);
            this.btnContinueTrial.Name = "btnContinueTrial";
            this.btnContinueTrial.Size = new System.Drawing.Size(100, 32);
            this.btnContinueTrial.Text = "Trial";
            this.btnContinueTrial.Click += new System.EventHandler(this.btnTrial_Click);
            // 
            // btnRegister
            // 
            this.btnRegister.BackgroundSkin = "TrialBlueButton";
            this.btnRegister.DialogResult = System.Windows.Forms.DialogResult.Ignore;
            this.btnRegister.Location = new System.Drawing.Point(20, 15);
            this.btnRegister.Name = "btnRegister";
            this.btnRegister.Size = new System.Drawing.Size(110, 32);
            this.btnRegister.Text = "Register";
            this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.AutoSize = true;
            this.btnCancel.BackgroundSkin = "TrialButton";
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(282, 15);
            this.btnCancel.MinimumSize = new System.Drawing.Size(100, 32);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 32);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // purchaseListView
            // 
            this.purchaseListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.purchaseListView.FloatScrollBar = true;
            this.purchaseListView.Location = new System.Drawing.Point(0, 106);
            this.purchaseListView.Name = "purchaseListView";
            this.purchaseListView.Size = new System.Drawing.Size(530, 371);
            this.purchaseListView.MouseEnter += new System.EventHandler(this.purchaseListView_MouseEnter);
            this.purchaseListView.MouseLeave += new System.EventHandler(this.purchaseListView_MouseLeave);
            // 
            // TrialTipForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.btnContinueTrial;
            this.ClientSize = new System.Drawing.Size(530, 538);
            this.Font = new System.Drawing.Font("Tahoma", 10F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.GControls.Add(this.imgIcon);
            this.GControls.Add(this.lbTrialIntroduce);
            this.GControls.Add(this.pnlBottom);
            this.GControls.Add(this.lbTrialTitle);
            this.GControls.Add(this.purchaseListView);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TrialTipForm";
            this.Padding = new System.Windows.Forms.Padding(0, 106, 0, 0);
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.SkinName = "TrialTipForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = " ";
            this.Load += new System.EventHandler(this.TrialTipForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).EndInit();
            this.pnlBottom.ResumeLayout(false);
            this.pnlBottom.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
