/*
 * Asks the user whether to keep both copies of a file or skip it, and can store the answer in two
 * static fields. Callers check ShouldShow before showing the form and read ShouldOverwrite
 * afterwards; the values last across instances until reset.
 */
using System.Windows.Forms;
using WUL.Core;
using WUL.Ctrls;
using WUL.Localization;

namespace IxtaDor.DeviceRes.Files
{
    public partial class CopyFileConfirmForm : BaseForm
    {
        public static bool ShouldOverwrite;

        /// <summary>
        /// Starts true and becomes false only when the user ticks the check box and closes with Yes
        /// or No.
        /// </summary>
        public static bool ShouldShow = true;

        public CopyFileConfirmForm(string message, bool showCheckBox = true)
        {
            InitializeComponent();
            InitLanguage();

            // Runs after InitLanguage, so the caller's message replaces the localized title text.
            labTitle.Text = message;

            // Each new dialog resets the stored answer to Yes before the user chooses.
            ShouldOverwrite = true;

            ckbAsk.Visible = showCheckBox;
        }

        private void InitLanguage()
        {
            labTitle.Text = ML.GetText("INF_MovingText", "Moving");
            btnNo.Text = ML.GetText("INF_Skip", "No");
            btnYes.Text = ML.GetText("INF_KeepBoth", "Yes");
            ckbAsk.Text = ML.GetText("INF_DonnotAskAgain", "Don't ask me again");
            this.Text = ML.GetText("INF_Information", "Question");
        }

        private void CopyFileConfirmForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Closing without Yes or No leaves DialogResult as Cancel, so the preference is not
            // stored.
            if (ckbAsk.Checked && this.DialogResult != System.Windows.Forms.DialogResult.Cancel)
            {
                ShouldShow = false;
                ShouldOverwrite = this.DialogResult == System.Windows.Forms.DialogResult.Yes;
            }
        }

        public bool ShowCheckBox
        {
            get { return ckbAsk.Visible; }
            set { ckbAsk.Visible = value; }
        }
    }
}
