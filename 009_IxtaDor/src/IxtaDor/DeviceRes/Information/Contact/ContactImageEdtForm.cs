/*
 * Lets the user pick a photo and frame it for a contact. An image arrives through a constructor or
 * the Re-Select button and becomes the head picture page's SourceImage. The page's HeadImage is
 * then shown in the preview box on load, after each new image and after each drag of the dashed
 * box. The last folder and the last chosen file are kept in static fields, shared by every
 * instance and by the static browse helpers.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using WUL.Ctrls;

namespace IxtaDor.DeviceRes.Information.Contact {
    public partial class ContactImageEdtForm : BaseForm {
        /// <summary>
        /// Static, so the browse dialog reopens in the last used folder even from a new form. It is
        /// set only when the dialog returns OK.
        /// </summary>
        private static string lastFileDir = null;
        /// <summary>
        /// Shared by all instances. It holds the last non-empty file name BrowseImageFile saw, so
        /// SourceFileName can report a file picked from another form.
        /// </summary>
        private static string sourceFileName = null;
        private static string imageFileFilter = "Images (*.BMP;*.JPG;*.JPEG;*PNG;*.GIF)|*.BMP;*.JPG;*.JPEG;*PNG;*GIF";
        // 图象文件过滤器

        public ContactImageEdtForm() {
            InitializeComponent();
        }

        public ContactImageEdtForm(Image image)
            : this() {
            // A new Bitmap is built from the passed image, and that new bitmap is what the page
            // receives.
            Bitmap resourceImage = new Bitmap(image);

            InitwsHeadPicPageSourceImage(resourceImage);
        }
        public ContactImageEdtForm(string imageFile)
            : this(imageFile, null) {
        }
        public ContactImageEdtForm(string imageFile, WSHeadPicPage.DisplayStateParams displayState)
            : this() {
            // A load failure is only traced, so the form still opens with its default picture. The
            // saved display state is applied only after SourceImage is set, and it is skipped if
            // loading throws.
            try {
                this.InitwsHeadPicPageSourceImage(Image.FromFile(imageFile));
                if (displayState != null) {
                    wsHeadPicPage.CurrentDisplayState = displayState;
                }
            } catch (Exception ex) {
                System.Diagnostics.Trace.WriteLine("contact picImage" + ex.Message);
            }
        }

        public WSHeadPicPage HeadPicPage { get { return wsHeadPicPage; } }
        public string SourceFileName { get { return sourceFileName; } }
        private void btnCancel_Click(object sender, EventArgs e) {
            DialogResult = DialogResult.Cancel;
        }

        private void btnOK_Click(object sender, EventArgs e) {
            DialogResult = DialogResult.OK;
        }

        public static string BrowseImageFile() {
            return BrowseImageFile(lastFileDir);
        }

        /// <summary>
        /// A null or empty initDir falls back to the user's Pictures folder. The dialog's FileName
        /// is returned, and callers test it with IsNullOrEmpty to tell whether a file was chosen.
        /// </summary>
        public static string BrowseImageFile(string initDir) {
            using (OpenFileDialog openDlg = new OpenFileDialog()) {
                openDlg.RestoreDirectory = true;
                if (!string.IsNullOrEmpty(initDir)) {
                    openDlg.InitialDirectory = initDir;
                } else {
                    openDlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                }
                openDlg.Filter = imageFileFilter;
                openDlg.Multiselect = false;
                if (openDlg.ShowDialog() == DialogResult.OK) {
                    ContactImageEdtForm.lastFileDir = Path.GetDirectoryName(openDlg.FileName);
                }

                if (!string.IsNullOrEmpty(openDlg.FileName)) {
                    sourceFileName = openDlg.FileName;
                }
                return openDlg.FileName;
            }
        }

        private void btnBrowse_Click(object sender, EventArgs e) {
            string imageFile = BrowseImageFile(lastFileDir);
            if (!string.IsNullOrEmpty(imageFile)) {
                this.InitwsHeadPicPageSourceImage(Image.FromFile(imageFile));
            }
        }
        private void InitwsHeadPicPageSourceImage(Image orgImg) {
            if (orgImg == null) {
                return;
            }
            // Hiding the placeholder and clearing the preview skin lets the real picture replace
            // the default contact image.
            this.imgDefault.Visible = false;
            this.imgPreview.SkinName = string.Empty;

            this.wsHeadPicPage.SourceImage = orgImg;
            this.ShowImage(this.wsHeadPicPage.HeadImage);
        }
        private void btnRemove_Click(object sender, EventArgs e) {
            DialogResult = DialogResult.Abort;
        }

        /// <summary>
        /// Refreshes the preview as the dashed box is dragged. Events with no sender are ignored.
        /// </summary>
        private void wsHeadPicPage_DragItem(object sender, WUL.Diagrams.DiagramItemDragEventArgs args) {
            if (args != null && args.Sender != null) {
                ShowImage(this.wsHeadPicPage.HeadImage);
            }
        }

        private void ContactImageEdtFrm_Load(object sender, EventArgs e) {
            ShowImage(this.wsHeadPicPage.HeadImage);
        }
        private void ShowImage(Image image) {
            if (image == null) {
                return;
            }
            // Zoom fits the image to the preview. An image smaller in both dimensions, such as
            // 100x80 in the 156x156 box, is instead centred at its own size rather than enlarged.
            this.imgPreview.SizeMode = PictureBoxSizeMode.Zoom;
            if (image.Height < imgPreview.Height && image.Width < imgPreview.Width) {
                this.imgPreview.SizeMode = PictureBoxSizeMode.CenterImage;
            }
            this.imgPreview.Image = image;
        }
    }
}
