/*
 * Hosts two GIF-making pages, video and images, in one page control and lets the user switch
 * between them, add source files, and start an export from whichever page is active. The
 * GifMakeType setter switches pages, syncs the two navigation buttons and enables Create only when
 * the active page reports DataValid. When the form is built with a LoadDeviceResTask, showing the
 * form starts an export of device resources behind a progress mask. On completion the exported
 * files are either handed to the images page or scanned for a video, whose orientation comes from
 * JPEG EXIF data or exiftool output, and which is then played. The same mask later shows GIF
 * generation progress, and closing is blocked while it is visible.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ZALRELIN.Device;
using WUL.Ctrls;
using System.IO;
using ZALRELIN.Common;
using WUL.Localization;
using System.Drawing.Imaging;


namespace IxtaDor.DeviceRes.GifMaker
{
    /// <summary>
    /// Display gif maker form
    /// </summary>
    public partial class GifMakerForm : BaseForm
    {
        /// <summary>
        /// Created once by Initpages and both added to gifMakerPages; only one is the active page
        /// at a time.
        /// </summary>
        VideoToGifPage videoToGifPage;
        ImagesToGifPage imagesToGifPage;

        /// <summary>
        /// Backing field for GifMakeType; handlers read it directly so that reading it never
        /// triggers the page switch the setter performs.
        /// </summary>
        GifMakeType gifMakeType;

        /// <summary>
        /// Null when the PC constructor is used, which makes LoadDeviceRes do nothing.
        /// </summary>
        LoadDeviceResTask resLoadTask;
        /// <summary>
        /// Set to the export folder when loading completes; ShowGifProgress deletes it only when
        /// asked to with delTemfile.
        /// </summary>
        string temFoler;

        GifMakerFromPosition position;
        


        /// <summary>
        /// Set by resLoadTask_Completed before the selected video is played.
        /// </summary>
        public EXIFOrientation VideoOrientation { get; set; }

        /// <summary>
        /// The setter dereferences both pages and the page control, so Initpages must run before
        /// the first assignment. Any value other than VideoToGif selects the images page.
        /// </summary>
        GifMakeType GifMakeType
        {
            get
            {
                return gifMakeType;
            }
            set
            {
                gifMakeType = value;

                switch (gifMakeType)
                {
                    case GifMakeType.VideoToGif:
                        gifMakerPages.ActivePage = videoToGifPage;
                        videoToGifPage.InitOutPutFolder();
                        break;
                    case GifMakeType.ImagesToGif:
                    default:
                        gifMakerPages.ActivePage = imagesToGifPage;
                        imagesToGifPage.InitOutPutFolder();
                        break;
                }

                // Exactly one of the two navigation buttons ends up pressed, matching the active
                // page.
                BtnImageToGIf.Pressed = gifMakeType != GifMakeType.VideoToGif;
                btnVideoToGif.Pressed = gifMakeType == GifMakeType.VideoToGif;
                UpdateMakeGifButtonState();
            }
        }

        /// <summary>
        /// Each ML.GetText call falls back to the English text given as its second argument.
        /// </summary>
        private void InitLanaguages()
        {
            Text = ML.GetText("Inf_GIF_Maker_Title", "GIF Maker");            
            btnAddFile.Text = ML.GetText("Inf_GIF_Maker_Add", "Add");
            btnVideoToGif.Text = ML.GetText("Inf_GIF_Maker_VideoToGIF_Tab", "Video to GIF");
            BtnImageToGIf.Text = ML.GetText("Inf_GIF_Maker_PhotoToGIF_Tab", "Photos to GIF");
            btnMakeGif.Text = ML.GetText("Inf_GIF_Maker_Create_GIF", "Create GIF");
        }

        /// <summary>
        /// InitializeComponent must come first because Initpages adds pages to gifMakerPages, and
        /// Initpages must precede the GifMakeType assignment whose setter uses the pages.
        /// </summary>
        public GifMakerForm(GifMakeType gifMakeType, GifMakerFromPosition position = GifMakerFromPosition.PC)
        {
            
            InitializeComponent();
            Initpages();
            GifMakeType = gifMakeType;
            this.position = position;
            InitLanaguages();
        }
        /// <summary>
        /// The task is only stored here; resource loading is deferred to the Shown event.
        /// </summary>
        public GifMakerForm(LoadDeviceResTask resLoadTask, GifMakeType gifMakeType, GifMakerFromPosition position = GifMakerFromPosition.Android)
        {
            InitializeComponent();
            this.resLoadTask = resLoadTask;
            Initpages();
            GifMakeType = gifMakeType;
            this.position = position;
            InitLanaguages();

        }

        /// <summary>
        /// The mask is shown before subscribing so that ProgressChanged finds a non-null mask, and
        /// both handlers are attached before ExportResources so no early event is missed.
        /// </summary>
        void LoadDeviceRes()
        {
            if (resLoadTask == null) return;
            ShowGifProgress(true);
            resLoadTask.ProgressChanged += resLoadTask_ProgressChanged;

            resLoadTask.Completed += resLoadTask_Completed;
            resLoadTask.ExportResources();
        }

        /// <summary>
        /// Runs the handling on the UI thread through SafeInvoke. The export folder is registered
        /// in Global.temDirs before any files are read. In images mode every exported file is
        /// passed to the images page.
        /// </summary>
        void resLoadTask_Completed(object sender, SyncCompletedEventArgs e)
        {
            this.SafeInvoke((MethodInvoker)delegate
            {
                ShowGifProgress(false);
                if (!Directory.Exists(resLoadTask.ExportFolder)) return;

                Global.temDirs.Add(resLoadTask.ExportFolder);

                string[] files = Directory.GetFiles(resLoadTask.ExportFolder);
                temFoler = resLoadTask.ExportFolder;
                if (files.Length == 0) return;
                if(gifMakeType==GifMakeType.ImagesToGif)
                {
                    imagesToGifPage.AddImages(files);
                    return;
                }

                // After the loop, file holds the first file whose extension is in
                // SuportVideoFormat, or the last file when none match. Orientation comes from the
                // first JPEG carrying an orientation tag, otherwise from exiftool on non-JPEG
                // files while it is still Unknown. Example: for [a.jpg with tag value 6, b.mp4],
                // the orientation is 6, exiftool is skipped for b.mp4, the loop breaks at b.mp4 if
                // .mp4 is supported, and b.mp4 is played.
                string file = string.Empty;
                VideoOrientation = EXIFOrientation.Unknown;
                foreach (var item in files)
                {
                    file = item;
                    if (VideoOrientation == EXIFOrientation.Unknown)
                    {
                        if (Path.GetExtension(item).ToLower() == ".jpg")
                        {
                            // FileShare.ReadWrite lets the file open even if other handles already
                            // have it open for reading or writing.
                            using (Stream stream = new FileStream(item, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                            {


                                if (stream.Length > 0)
                                {
                                    // On Vista or later the image is cloned and the original
                                    // disposed while the stream is still open. On older systems
                                    // the image is used as loaded.
                                    Image img = Image.FromStream(stream, false, false);
                                    Image image = null;
                                    if (OSUtils.IsVistaOrUp)
                                    {
                                        image = (Image)img.Clone();
                                        img.Dispose();
                                    }
                                    else
                                    {
                                        image = img;
                                    }
                                    // 0x0112 is the EXIF Orientation tag, and the first two bytes
                                    // of its value are read as a 16-bit integer.
                                    int orientationId = 0x0112;
                                    // Checking PropertyIdList first keeps GetPropertyItem from
                                    // being called for an absent tag; an ArgumentException is
                                    // still swallowed, leaving the orientation Unknown.
                                    if (Array.IndexOf<int>(image.PropertyIdList, orientationId) >= 0)
                                    {
                                        try
                                        {
                                            var pItem = image.GetPropertyItem(orientationId);
                                            if (pItem != null)
                                            {
                                                VideoOrientation = (EXIFOrientation)BitConverter.ToInt16(pItem.Value, 0);
                                            }

                                        }
                                        catch (ArgumentException)
                                        {

                                        }
                                    }
                                }
                            }
                        }

                    }
                    // exiftool is only consulted for non-JPEG files and only until an orientation
                    // has been found.
                    if (VideoOrientation == EXIFOrientation.Unknown && Path.GetExtension(item).ToLower() != ".jpg")//视频格式
                    {
                        VideoOrientation = GetRotation(item);
                    }

                    if (videoToGifPage.SuportVideoFormat.Contains(Path.GetExtension(item).ToLower())) break;
                }

                // Guards against an empty path, which is possible only when there are no files and
                // the method has already returned.
                if (File.Exists(file))
                {
                    videoToGifPage.Play(file);
                }
            });
        }

        /// <summary>
        /// Starts cmd.exe in the executable's folder, writes the command and then "exit" to its
        /// input, and returns everything it wrote to standard output. Errors are logged and give an
        /// empty string.
        /// </summary>
        public string RunCmd(string cmd)
        {
            string output = string.Empty;
            try
            {
                Process process = new Process
                {
                    StartInfo =
                        {
                            CreateNoWindow=true,  FileName = "cmd.exe", WorkingDirectory = Path.GetDirectoryName(Application.ExecutablePath), UseShellExecute = false, RedirectStandardError = true, RedirectStandardInput = true, RedirectStandardOutput = true
                        }
                };

                process.Start();
                process.StandardInput.WriteLine(cmd);
                process.StandardInput.WriteLine("exit");
                output = process.StandardOutput.ReadToEnd();
                process.Close();

            }
            catch(Exception ex)
            {
                Loger.Write(ex);
            }
            return output;
        }

        /// <summary>
        /// Runs exiftool from the executable's folder with the file path quoted. Standard output is
        /// read to the end before WaitForExit, so a full output buffer cannot block the child. Any
        /// failure is logged and returns an empty string.
        /// </summary>
        private string RunExifTool(string fileName)
        {
            string output = string.Empty;
            try
            {
                using (Process process = new Process
                {
                    StartInfo =
                        {
                            CreateNoWindow = true, FileName = "exiftool", Arguments = "\"" + fileName + "\"", WorkingDirectory = Path.GetDirectoryName(Application.ExecutablePath), UseShellExecute = false, RedirectStandardOutput = true
                        }
                })
                {
                    process.Start();
                    output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                }
            }
            catch (Exception ex)
            {
                Loger.Write(ex);
            }
            return output;
        }

        /// <summary>
        /// Takes the first output line containing "Rotation" and keeps the text after its first
        /// colon, so "Rotation : 90" gives "90" and maps to Left. The value 180 maps to Bottom and
        /// 270 to Right. A missing line, any other value, or an exception leaves Unknown.
        /// </summary>
        public EXIFOrientation GetRotation(string fileName)
        {
            EXIFOrientation r = EXIFOrientation.Unknown;
            try
            {
                string os =RunExifTool(fileName);
                System.Console.WriteLine(os);
                var lines = os.Split('\r', '\n');
                string rotation = "0";
                foreach (var line in lines)
                {
                    if (line.Contains("Rotation"))
                    {
                        rotation = line.Split(':')[1].Trim();
                        break;
                    }
                }



                switch (rotation)
                {
                    case "90":
                        r = EXIFOrientation.Left;
                        break;
                    case "180":
                        r = EXIFOrientation.Bottom;
                        break;
                    case "270":
                        r = EXIFOrientation.Right;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                Loger.Write(e);
            }
            return r;
        }

        /// <summary>
        /// Loading starts only once the form is visible, so the progress mask overlays a shown
        /// window.
        /// </summary>
        private void GifMakerForm_Shown(object sender, EventArgs e)
        {
            LoadDeviceRes();
        }

        /// <summary>
        /// One overlay is shared by resource loading and GIF generation. It is created lazily and
        /// disposed whenever it is hidden.
        /// </summary>
        GifGenerateProgress mask;
        /// <summary>
        /// Progress that arrives while no mask exists is dropped.
        /// </summary>
        void resLoadTask_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.SafeInvoke((MethodInvoker)delegate
            {
                if (mask != null)
                {
                    var text = string.Format(ML.GetText("Inf_GIF_Maker_Loading_Progress_tips", "Loading {0}%..."), e.ProgressPercentage);
                    mask.UpdateProgress(e.ProgressPercentage, text);
                }
            });
        }

        /// <summary>
        /// The null checks make repeat calls harmless. Both pages feed the same DataValidChanged
        /// handler, which re-evaluates the Create button.
        /// </summary>
        void Initpages()
        {
            if (videoToGifPage == null)
            {
                videoToGifPage = new VideoToGifPage(this,position);
                videoToGifPage.Dock = DockStyle.Fill;
                videoToGifPage.TabStop = true;
                videoToGifPage.DataValidChanged += videoToGifPage_DataValidChanged;
                gifMakerPages.Pages.Add(videoToGifPage);
            }
            if (imagesToGifPage == null)
            {
                imagesToGifPage = new ImagesToGifPage(this,position);
                imagesToGifPage.Dock = DockStyle.Fill;
                imagesToGifPage.TabStop = true;
                imagesToGifPage.DataValidChanged += videoToGifPage_DataValidChanged;
                gifMakerPages.Pages.Add(imagesToGifPage);
            }
        }

        void videoToGifPage_DataValidChanged(object sender, EventArgs e)
        {
            UpdateMakeGifButtonState();
        }

        /// <summary>
        /// Only the active page's DataValid decides whether Create is enabled.
        /// </summary>
        void UpdateMakeGifButtonState()
        {
            if (gifMakeType == GifMakeType.VideoToGif)
            {
                this.btnMakeGif.Enabled = videoToGifPage.DataValid;
            }
            else
            {
                this.btnMakeGif.Enabled = imagesToGifPage.DataValid;
            }
        }

        /// <summary>
        /// Records an analytics event for the current device, then opens the picker that matches
        /// the active page.
        /// </summary>
        private void btnAddFile_Click(object sender, EventArgs e)
        {
            if (gifMakeType == GifMakeType.VideoToGif)
            {
                GACollectHelper.CollectDataByPlatfrom("Tools", "GIFMarker_Addvideo", "", MainForm.CurrentDevice);
                AddVideoFile();
            }
            else
            {
                GACollectHelper.CollectDataByPlatfrom("Tools", "GIFMarker_Addphoto", "", MainForm.CurrentDevice);
                AddImagesFile();
            }
        }

        /// <summary>
        /// The combined filter becomes "Picture Files
        /// (*.jpg;*.jpeg;*.png;*.bmp;)|*.jpg;*.jpeg;*.png;*.bmp;" with the localized label
        /// prefixed.
        /// </summary>
        const string PhotoFileExtensions = "*.jpg;*.jpeg;*.png;*.bmp;";
        const string PhotoFileFilter = " (" + PhotoFileExtensions + ")|" + PhotoFileExtensions;

        /// <summary>
        /// Remembers the folder of the first selected file for the next dialog. Any exception is
        /// logged rather than raised.
        /// </summary>
        void AddImagesFile()
        {
            try
            {
                using (OpenFileDialog fileDlg = new OpenFileDialog())
                {
                    fileDlg.Filter = ML.GetText("INF_PhotoFiles", "Picture Files") + PhotoFileFilter;
                    fileDlg.Multiselect = true;
                    fileDlg.InitialDirectory = TGConfig.AppConfig.WorkingDirectory.OpenImageDirectory;
                    if (fileDlg.ShowDialog(this) == DialogResult.OK)
                    {
                        string[] files = fileDlg.FileNames;
                        if (files.Length != 0)
                        {
                            TGConfig.AppConfig.WorkingDirectory.OpenImageDirectory =Path.GetDirectoryName(files[0]);
                        }
                        imagesToGifPage.AddImages(files);
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine(ex.ToString());
            }
        }


        /// <summary>
        /// Playback is stopped before the dialog opens. Global.videoSpliter is a format string that
        /// receives the localized label as {0}.
        /// </summary>
        void AddVideoFile()
        {
            try
            {
                videoToGifPage.StopPlayer();
                using (OpenFileDialog fileDlg = new OpenFileDialog())
                {
                    fileDlg.Filter = string.Format(Global.videoSpliter, ML.GetText("INF_VideoFiles", "Video Files"));
                    fileDlg.Multiselect = false;
                    fileDlg.InitialDirectory = TGConfig.AppConfig.WorkingDirectory.VideoAddDirectory;
                    if (fileDlg.ShowDialog(this) == DialogResult.OK)
                    {
                        TGConfig.AppConfig.WorkingDirectory.VideoAddDirectory = Path.GetDirectoryName(fileDlg.FileName);
                        String filePath = fileDlg.FileName;

                        if (File.Exists(filePath))
                        {
                            videoToGifPage.Play(filePath);

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Does nothing once the form is disposed. Showing creates the mask only if needed, sized
        /// to the whole form. Hiding disposes the mask and clears it, so the next show builds a
        /// fresh one without earlier cancel handlers. Folder deletion errors are ignored.
        /// </summary>
        public void ShowGifProgress(bool visible,bool delTemfile=false)
        {
            if (IsDisposed) return;
            if (visible)
            {
                if (mask == null)
                {
                    mask = new GifGenerateProgress();
                    mask.Parent = this;
                    mask.SetBounds(0, 0, Width, Height);
                }
                mask.Show();
                mask.BringToFront();
            }
            else
            {
                if (mask != null)
                {
                    mask.Hide();
                    mask.btnCancel.Visible = false;
                    mask.Dispose();
                    mask = null;
                }
                try
                {
                    if (delTemfile && Directory.Exists(temFoler))
                        Directory.Delete(temFoler);
                }
                catch { }
            }
        }

        /// <summary>
        /// Ignored when no mask is shown.
        /// </summary>
        public void UpdateGifProgress(int nprogress)
        {
            if (mask != null)
            {
                var text = string.Format(ML.GetText("Inf_GIF_Maker_Create_GIF_Progress_tips", "Make GIF: {0} %"), nprogress);
                mask.UpdateProgress(nprogress, text);
            }
        }

        /// <summary>
        /// Requires a visible mask from ShowGifProgress(true), since mask is dereferenced without a
        /// check. Clicking cancel cancels the task, then hides the mask and deletes the temp
        /// folder.
        /// </summary>
        public void BindTaskToGifProgressUI(GenerateGifTask Task)
        {
            mask.btnCancel.Visible = true;
            mask.btnCancel.Click += (sender, e) =>
            {
                if (Task != null)
                {
                    Task.Cancel();
                }
                ShowGifProgress(false,true);
            };
        }



        private void BtnImageToGIf_Click(object sender, EventArgs e)
        {
            GifMakeType = GifMakeType.ImagesToGif;
        }

        private void btnVideoToGif_Click(object sender, EventArgs e)
        {
            GifMakeType = GifMakeType.VideoToGif;
        }





        /// <summary>
        /// The export itself is delegated to whichever page is active.
        /// </summary>
        private void gButton1_Click(object sender, EventArgs e)
        {
            GACollectHelper.CollectDataByPlatfrom("Tools", "GIFMarker_Save", "", MainForm.CurrentDevice);
            if (gifMakeType == GifMakeType.ImagesToGif)
            {
                imagesToGifPage.Export();
            }
            else
            {
                videoToGifPage.Export();
            }
        }

        /// <summary>
        /// Closing is refused while the mask is visible. FreeRes still runs on every closing
        /// attempt, whether or not that attempt was cancelled.
        /// </summary>
        private void GifMakerForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (mask != null)
                e.Cancel = mask.Visible;
            if (imagesToGifPage != null)
            {
                imagesToGifPage.FreeRes();
            }
            
        }
    }
}
