/*
 * Shows a modal guide that walks the user through installing the companion app, opening it and
 * granting it photo access on the connected device, with wording picked by the TextType given at
 * construction. ShowGuideForm keeps a single static instance: if one is still open it only
 * switches that dialog's page, otherwise it builds, shows and disposes a new one. ShowPage chooses
 * the wizard page, the window size and which of several overlapping labels is visible.
 * OnLanguageChanged fills the titles and tips for the chosen operation. A close started by the
 * user must be confirmed and ends as Cancel; closes started from code detach that prompt first, so
 * they end as OK.
 */
using System;
using System.Windows.Forms;
using Syromex.CBS;
using ZALRELIN.Device;
using WUL.Ctrls;
using IxtaDor.Util;
using WUL.ExceptionSupport;
using WUL.Localization;

namespace IxtaDor.DeviceRes.Photo
{
    public partial class CameraAppGuideForm : GHostForm
    {
        /// <summary>
        /// RequestAccessPhoto and RequestDenied both show requestPage; they differ only in which
        /// title label is visible and which image part is loaded.
        /// </summary>
        public enum PageType
        {
            Install,
            Open,
            RequestAccessPhoto,
            RequestDenied
        }

        /// <summary>
        /// Only Detele, Add and Similar have cases in OnLanguageChanged; if it runs with None it
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public enum TextType
        {
            Detele,
            Add,
            Similar,
            None,
        }

        /// <summary>
        /// Non-null while a dialog created by ShowGuideForm is open; ShowGuideForm sets it back to
        /// null once ShowDialog returns.
        /// </summary>
        static CameraAppGuideForm instance;
        IMobileDevice device;
        PageType curPageType;
        TextType textType;
        /// <summary>
        /// Attaching the closing handler here means every close asks for confirmation unless that
        /// path detaches the handler before calling Close.
        /// </summary>
        public CameraAppGuideForm(TextType textType)
        {
            InitializeComponent();
            Icon = GetAppIcon();

            this.textType = textType;
            curPageType = PageType.Install;

            DialogResult = DialogResult.OK;

            FormClosing += CameraAppGuideForm_FormClosing;
        }

        /// <summary>
        /// Runs the base constructor first, then activates the requested page so the dialog opens
        /// on it.
        /// </summary>
        public CameraAppGuideForm(TextType textType, PageType pageType, int successCount, int failedCount)
            : this(textType)
        {
            curPageType = pageType;
            ShowPage(curPageType);
        }

        /// <summary>
        /// When a dialog is already open, this returns OK at once without waiting, and the open
        /// dialog keeps its own textType; the textType passed here is ignored in that branch.
        /// Otherwise the using block disposes the form after the modal loop ends, and instance is
        /// cleared before returning.
        /// </summary>
        public static DialogResult ShowGuideForm(IWin32Window owner, TextType textType, PageType pageType, int successCount, int failedCount)
        {
            if (instance != null && !instance.IsDisposed)
            {
                instance.ShowPage(pageType);
                return DialogResult.OK;
            }
            
            using (instance = new CameraAppGuideForm(textType, pageType, successCount, failedCount))
            {
                var re = instance.ShowDialog(owner);
                instance = null;
                return re;
            }
        }

        /// <summary>
        /// Does nothing when no guide is open; otherwise closes it through CloseForm, so no
        /// confirmation appears.
        /// </summary>
        public static void CloseEx()
        {
            if (instance != null)
            {
                instance.CloseForm();
            }
        }

        /// <summary>
        /// The handler is removed before Close; with it still attached the user would be asked to
        /// confirm, and the result could become Cancel.
        /// </summary>
        void CloseForm()
        {
            DialogResult = DialogResult.OK;
            FormClosing -= CameraAppGuideForm_FormClosing;
            Hide();
            Close();
        }

        /// <summary>
        /// Both tips labels, one on openAppPage and one on requestPage, get the same
        /// operation-specific string. The step texts and button text do not depend on the
        /// operation.
        /// </summary>
        protected override void OnLanguageChanged(EventArgs args)
        {
            base.OnLanguageChanged(args);
            switch (textType)
            {
                case TextType.Detele:
                    Text = MultiLanUtils.GuideFormDeleteTitle;
                    lbKeepAppRunning1.Text = lbKeepAppRunning2.Text = MultiLanUtils.KeepAppRunningWhenDeletingStr;
                    lbGuideInstallAppTitle.Text = ML.GetText("TG_DeleteCamera_InstallGuide", "To delete photos from Camera Roll, you need to install dr.fone app on your Device first.");
                    break;
                case TextType.Add:
                    Text = MultiLanUtils.GuideFormAddTitle;
                    lbKeepAppRunning1.Text = lbKeepAppRunning2.Text = MultiLanUtils.KeepAppRunningWhenAddingStr;
                    lbGuideInstallAppTitle.Text = ML.GetText("TG_AddCamera_InstallGuide", "To transfer photos to Camera Roll, you need to install dr.fone app on your Device first.");
                    break;
                case TextType.Similar:
                    Text = MultiLanUtils.GuideFormSimilarTitle;
                    lbKeepAppRunning1.Text = lbKeepAppRunning2.Text = MultiLanUtils.KeepAppRunningWhenSimilaringStr;
                    lbGuideInstallAppTitle.Text = ML.GetText("TG_SimilarCamera_InstallGuide", "To load photos from Camera Roll, you need to install Dr.Fone app on your Device first.");
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            lkStep1.Text = ML.GetText("TG_InstallApp_Step1", "1. Turn on the <a>Camera</a> and scan the QR code below.");
            lkStep2.Text = ML.GetText("TG_InstallApp_Step2", "2. Click <a>View in App Store</a>.");
            lbStep3.Text = ML.GetText("TG_InstallApp_Step3", "3. Download dr.fone app.");
            btnInstallOK.Text = ML.GetText("TG_HasInstalled_Str", "Already installed");
        }

        /// <summary>
        /// Unsubscribing before subscribing keeps the disconnect handler attached at most once,
        /// even if OnLoad runs again for the same device.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            device = MainForm.CurrentDevice;
            device.Connection.DisConnected -= Connection_DisConnected;
            device.Connection.DisConnected += Connection_DisConnected;
            // Uses the image for the active language when the skin engine has that part, and
            // otherwise falls back to the English-prefixed part 6.
            if (WUL.Engine.SkinEngine.GetSkinPart(ML.ActiveLanguageId + "AuthorizeAppImgs", 6) == null)
            {
                imgOpenApp.SkinName = "ENGAuthorizeAppImgs(6)";
            }
            else
            {
                imgOpenApp.SkinName = ML.ActiveLanguageId + "AuthorizeAppImgs(6)";
            }
        }

        /// <summary>
        /// Every page except Install uses the smaller 673x331 client size; Install restores the
        /// 740x518 designer size. Callers can use this on an open dialog to move it to a new page.
        /// </summary>
        void ShowPage(PageType type)
        {
            this.ClientSize = new System.Drawing.Size(673, 331);
            switch (type)
            {
                case PageType.Install:
                    this.ClientSize = new System.Drawing.Size(740, 518);
                    wizardControl.ActivePage = guideInstallAppPage;
                    break;
                case PageType.Open:
                    wizardControl.ActivePage = openAppPage;
                    // The two titles sit at the same position, so exactly one is made visible;
                    // with None both keep their previous visibility.
                    switch (textType)
                    {
                        case TextType.Detele:
                        case TextType.Add:
                            lbOpenAppTitle.Visible = true;
                            lbOpenAppSimilarTitle.Visible = false;
                            break;
                        case TextType.Similar:
                            lbOpenAppTitle.Visible = false;
                            lbOpenAppSimilarTitle.Visible = true;
                            break;
                    }
                    break;
                case PageType.RequestAccessPhoto:
                    // Hides all three denied titles so that only the access request title shows in
                    // their shared position.
                    lbRequestAccessPhotoTitle.Visible = true;
                    lbRequestDeniedTitleWhenSimilaring.Visible = lbRequestDeniedTitleWhenDeleting.Visible = lbRequestDeniedTitleWhenAdding.Visible = false;
                    // Picks image part 7 for the active language, falling back to the
                    // English-prefixed part 7 when it is missing.
                    if (WUL.Engine.SkinEngine.LoadSkinPart(ML.ActiveLanguageId + "AuthorizeAppImgs", 7) == null)
                    {
                        imgRequestAccess.SkinName = "ENGAuthorizeAppImgs(7)";
                    }
                    else
                    {
                        imgRequestAccess.SkinName = ML.ActiveLanguageId + "AuthorizeAppImgs(7)";
                    }
                    wizardControl.ActivePage = requestPage;
                    break;
                case PageType.RequestDenied:
                    lbRequestAccessPhotoTitle.Visible = false;
                    // Shows the one denied title that matches the operation; with None the three
                    // keep their previous visibility.
                    switch (textType)
                    {
                        case TextType.Detele:
                            lbRequestDeniedTitleWhenAdding.Visible = false;
                            lbRequestDeniedTitleWhenDeleting.Visible = true;
                            lbRequestDeniedTitleWhenSimilaring.Visible = false;
                            break;
                        case TextType.Add:
                            lbRequestDeniedTitleWhenAdding.Visible = true;
                            lbRequestDeniedTitleWhenDeleting.Visible = false;
                            lbRequestDeniedTitleWhenSimilaring.Visible = false;
                            break;
                        case TextType.Similar:
                            lbRequestDeniedTitleWhenAdding.Visible = false;
                            lbRequestDeniedTitleWhenDeleting.Visible = false;
                            lbRequestDeniedTitleWhenSimilaring.Visible = true;
                            break;
                    }
                    // The denied state uses image part 8, with the same language fallback as
                    // above.
                    if (WUL.Engine.SkinEngine.GetSkinPart(ML.ActiveLanguageId + "AuthorizeAppImgs", 8) == null)
                    {
                        imgRequestAccess.SkinName = "ENGAuthorizeAppImgs(8)";
                    }
                    else
                    {
                        imgRequestAccess.SkinName = ML.ActiveLanguageId + "AuthorizeAppImgs(8)";
                    }
                    wizardControl.ActivePage = requestPage;
                    break;
                default:
                    break;
            }
        }
        
        /// <summary>
        /// The close is queued onto the form through SafeBeginInvoke. It removes the confirmation
        /// handler first, so a lost device closes the dialog as OK without asking.
        /// </summary>
        void Connection_DisConnected(object sender, EventArgs e)
        {
            SafeBeginInvoke(new MethodInvoker(() => 
            {
                FormClosing -= CameraAppGuideForm_FormClosing;
                DialogResult = DialogResult.OK;
                Close(); 
            }));
        }


        /// <summary>
        /// Uses the URL configured in CustomizeClient under this key; when that is null or empty,
        /// it builds one from the application's company name and CustomizeClient.PID. The three
        /// link handlers follow this pattern and differ only in the key and the num value.
        /// </summary>
        private void lkWhyHasAllowed_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
        {
            var url = CustomizeClient.StringInfo("WhyAllowButDeletePhotoFailed");
            if (string.IsNullOrEmpty(url))
            {
                url =
               string.Format("http://cbs.{0}.example/go.php?m=ck&pid={1}&num=18",
                   Application.CompanyName, CustomizeClient.PID);
            }

            Global.OpenUrl(url, false);
        }

        private void lkDeletePhotoFailed_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
        {
            var url = CustomizeClient.StringInfo("OldMethodDeletePhotoFailed");
            if (string.IsNullOrEmpty(url))
            {
                url = string.Format("http://cbs.{0}.example/go.php?m=ck&pid={1}&num=19",
                Application.CompanyName, CustomizeClient.PID);
            }

            Global.OpenUrl(url, false);
        }

        private void lkWhyNeedAuthorize_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
        {
            var url = CustomizeClient.StringInfo("WhyAppNeedAuthorization");
            if (string.IsNullOrEmpty(url))
            {
                url =
               string.Format("http://cbs.{0}.example/go.php?m=ck&pid={1}&num=17",
                   Application.CompanyName, CustomizeClient.PID);
            }

            Global.OpenUrl(url, false);
        }

        /// <summary>
        /// Chooses the cancel-confirmation text for the operation. Answering Yes lets the close go
        /// ahead with a Cancel result; any other answer sets e.Cancel and the dialog stays open.
        /// </summary>
        void CameraAppGuideForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            var text = string.Empty;
            switch (textType)
            {
                case TextType.Detele:
                    text = MultiLanUtils.ConfirmCancelDeleteCameraStr;
                    break;
                case TextType.Add:
                    text = MultiLanUtils.ConfirmCancelAddCameraStr;
                    break;
                case TextType.Similar:
                    text = MultiLanUtils.ConfirmCancelSimilarCameraStr;
                    break;
            }

            if (MsgBox.ShowQuestion(text) == DialogResult.Yes)
            {
                DialogResult = DialogResult.Cancel;
            }
            else
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Closes as OK without the prompt, telling the caller the user reports the app is already
        /// installed.
        /// </summary>
        private void btnInstallOK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK; 
            FormClosing -= CameraAppGuideForm_FormClosing;
            Close();
        }
    }
}
