using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;
using ZALRELIN.Common;
using ZALRELIN.Device;
using IxtaDor.Util;

namespace IxtaDor.ToolBox.RingtoneMaker
{
    /// <summary>
    /// The ringtone maker: a song of the device is fetched to this computer, its waveform shown, a part of it
    /// (1 to 40 seconds) chosen with the cut markers or the start/end boxes, and that part saved as a ringtone,
    /// to a file of this computer or onto the device (MakerProgressForm cuts, converts and uploads it).
    /// </summary>
    public class RingtoneMakerForm : GHostForm
    {
        /// <summary>The extensions (lower case, without the dot, as IMedia.Extension gives them) the maker takes songs of.</summary>
        public static readonly List<string> Filter = new List<string> { "mp3", "m4a", "m4r", "aac", "wav" };

        /// <summary>Raised when a ringtone reached a device, so that its music pages reload.</summary>
        public static event EventHandler UploadCompleted;

        private readonly IMobileDevice device;
        private IPlayableMedia media;
        private string localFile;

        private readonly GLabel lblSong = new GLabel();
        private readonly GButton btnSelect = new GButton();
        private readonly WaveformControl waveform = new WaveformControl();
        private readonly GLabel lblStart = new GLabel();
        private readonly DoubleSpinEdit spinStart = new DoubleSpinEdit();
        private readonly GLabel lblEnd = new GLabel();
        private readonly DoubleSpinEdit spinEnd = new DoubleSpinEdit();
        private readonly GCheckBox chkFade = new GCheckBox();
        private readonly GButton btnSaveToPC = new GButton();
        private readonly GButton btnSaveToDevice = new GButton();
        private readonly GButton btnCancel = new GButton();

        public RingtoneMakerForm(IMobileDevice device, IPlayableMedia media)
        {
            this.device = device;
            InitializeComponent();
            if (media != null)
                SetMedia(media);
        }

        /// <summary>Opens the maker for the device of the page, with the song (may be null: then one is chosen in it).</summary>
        public static void ShowRingtoneForm(BasePage owner, IPlayableMedia media)
        {
            using (RingtoneMakerForm form = new RingtoneMakerForm(owner.Device, media))
            {
                form.ShowDialog(owner);
            }
        }

        /// <summary>The local copy of the song being cut; null until one was fetched.</summary>
        public string LocalFile
        {
            get { return localFile; }
        }

        public WaveformControl Waveform
        {
            get { return waveform; }
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            Text = MultiLanUtils.RingtoneMakerTitle;
            ClientSize = new Size(720, 380);
            StartPosition = FormStartPosition.CenterParent;
            lblSong.SetBounds(20, 16, 520, 24);
            btnSelect.SetBounds(560, 12, 140, 30);
            btnSelect.Text = ML.GetText("INF_SelectMusic", "Select Song");
            btnSelect.Click += btnSelect_Click;
            waveform.SetBounds(20, 50, 680, 220);
            waveform.CutViewPositionChanged += waveform_CutViewPositionChanged;
            waveform.Completed += waveform_Completed;
            lblStart.SetBounds(20, 286, 60, 24);
            lblStart.Text = ML.GetText("INF_Start", "Start");
            spinStart.SetBounds(80, 284, 100, 26);
            spinStart.DoubleIncrement = 0.1;
            spinStart.CustomSwitch = true;
            spinStart.ValueChanged += delegate { waveform.StartTime = spinStart.DoubleValue; ShowCut(); };
            lblEnd.SetBounds(200, 286, 60, 24);
            lblEnd.Text = ML.GetText("INF_End", "End");
            spinEnd.SetBounds(260, 284, 100, 26);
            spinEnd.DoubleIncrement = 0.1;
            spinEnd.CustomSwitch = true;
            spinEnd.ValueChanged += delegate { waveform.EndTime = spinEnd.DoubleValue; ShowCut(); };
            chkFade.SetBounds(380, 286, 200, 24);
            chkFade.Text = ML.GetText("INF_FadeInOut", "Fade in / fade out");
            btnSaveToPC.SetBounds(400, 330, 140, 32);
            btnSaveToPC.Text = ML.GetText("INF_SaveToPC", "Save to PC");
            btnSaveToPC.Click += btnSaveToPC_Click;
            btnSaveToDevice.SetBounds(560, 330, 140, 32);
            btnSaveToDevice.Text = ML.GetText("INF_SaveToDevice", "Save to Device");
            btnSaveToDevice.Click += btnSaveToDevice_Click;
            btnSaveToDevice.Enabled = device != null;
            btnCancel.SetBounds(240, 330, 140, 32);
            btnCancel.Text = ML.GetText("INF_Cancel", "Cancel");
            btnCancel.DialogResult = DialogResult.Cancel;
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { lblSong, btnSelect, waveform, lblStart, spinStart, lblEnd, spinEnd, chkFade, btnSaveToPC, btnSaveToDevice, btnCancel });
            SetSaveEnabled(false);
            ResumeLayout(false);
        }

        /// <summary>Fetches the song from the device into the maker's folder and starts reading its waveform.</summary>
        public bool SetMedia(IPlayableMedia song)
        {
            media = song;
            lblSong.Text = song.Title;
            SetSaveEnabled(false);
            string folder = Path.Combine(TGConfig.MyAppDataPath, "Ringtone Maker", "Source");
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, Global.ReplaceFileNameInvliadChars(Path.GetFileName(song.Path), '_'));
            IAsyncTask task = ((IFileMedia)song).Read(file);
            if (!task.WaitDone() || !File.Exists(file))
            {
                MsgBox.ShowError(MultiLanUtils.SaveRingtoneFailedStr);
                return false;
            }
            localFile = file;
            waveform.StartLoad(localFile, song.Duration);
            return true;
        }

        private void btnSelect_Click(object sender, EventArgs e)
        {
            using (SelectAudioForm form = new SelectAudioForm(device))
            {
                if (form.ShowDialog(this) == DialogResult.OK && form.SelectedMusic != null)
                    SetMedia(form.SelectedMusic);
            }
        }

        private void waveform_Completed(object sender, WaveformControl.LoadWaveformCompletedEventArgs e)
        {
            SafeBeginInvoke(delegate
            {
                // A song whose waveform cannot be read can still be cut by the times set with the arrows.
                if (e.Result == WaveformControl.LoadWaveformResult.Failed)
                    Loger.WriteLine("RingtoneMakerForm waveform: " + e.ErrorText, LogLevel.Error);
                ShowCut();
                SetSaveEnabled(localFile != null);
            });
        }

        private void waveform_CutViewPositionChanged(object sender, EventArgs e)
        {
            ShowCut();
        }

        private void ShowCut()
        {
            spinStart.DoubleValue = Math.Round(waveform.StartTime, 1);
            spinEnd.DoubleValue = Math.Round(waveform.EndTime, 1);
        }

        private void SetSaveEnabled(bool enabled)
        {
            btnSaveToPC.Enabled = enabled;
            btnSaveToDevice.Enabled = enabled && device != null;
        }

        private void btnSaveToPC_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = "M4R (*.m4r)|*.m4r|MP3 (*.mp3)|*.mp3";
                dialog.FileName = Path.GetFileNameWithoutExtension(media.Title) + "_Ringtone";
                dialog.InitialDirectory = TGConfig.AppConfig.WorkingDirectory.RingtoneSaveDirectory;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    TGConfig.AppConfig.WorkingDirectory.RingtoneSaveDirectory = Global.GetDirectoryName(dialog.FileName);
                    SaveToPC(dialog.FileName);
                }
            }
        }

        private void btnSaveToDevice_Click(object sender, EventArgs e)
        {
            SaveToDevice();
        }

        /// <summary>Cuts the chosen part into the file (.mp3, else .m4r).</summary>
        public DialogResult SaveToPC(string outputPath)
        {
            using (MakerProgressForm form = new MakerProgressForm(localFile, waveform.StartTime, waveform.RingtoneDuration, chkFade.Checked, outputPath))
            {
                return form.ShowDialog(this);
            }
        }

        /// <summary>Cuts the chosen part and sends it to the device as a ringtone.</summary>
        public DialogResult SaveToDevice()
        {
            string name = Path.GetFileNameWithoutExtension(media.Title);
            using (MakerProgressForm form = new MakerProgressForm(localFile, waveform.StartTime, waveform.RingtoneDuration, chkFade.Checked, device, name, OnUploaded))
            {
                return form.ShowDialog(this);
            }
        }

        private void OnUploaded(object sender, EventArgs e)
        {
            EventHandler handler = UploadCompleted;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            waveform.CancelLoad();
            base.OnFormClosed(e);
        }
    }
}
