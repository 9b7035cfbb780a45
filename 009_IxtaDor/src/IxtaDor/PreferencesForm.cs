/*
 * A dialog that edits where media are placed on the device: the target card and a folder path for
 * each of five media kinds, held in TGConfig.AppConfig.DeviceMediaPath. Load copies the stored
 * values into the controls, and while the user types, each path box is recolored by a regex check.
 * Leaving an emptied box, or pressing Default, puts built-in paths back in the boxes. OK writes
 * back each changed path that Global.IsInvalidFilePath accepts and shows a message for each one it
 * rejects; Cancel or Escape closes without saving.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Localization;

namespace IxtaDor
{
	public class PreferencesForm : BaseForm
	{
		/// <summary>
		/// Matches when the text ends in a run of CJK (U+4E00–U+9FA5), Latin letter, digit or
		/// underscore characters, then optional slashes, then another such run. It is not anchored
		/// at the start, so "/Music" matches through "Music", while "/" or a single "a" do not.
		/// </summary>
		private const string regaxRule = "[\\u4E00-\\u9FA5A-Za-z0-9_]+[/]*[\\u4E00-\\u9FA5A-Za-z0-9_]+$";

		private IContainer components;

		private GRadioButton rbExtendCard;

		private GRadioButton rbinnerCard;

		private GLabel labSaveFile;

		private GTextBox txtVideoPath;

		private GTextBox txtMusicPath;

		private GLabel labiTunesU;

		private GLabel labTvShows;

		private GLabel labPodcasts;

		private GLabel labVideo;

		private GLabel labMusic;

		private GLabel labTransferPath;

		private GTextBox txtPodcastsPath;

		private GTextBox txtiTunesUPath;

		private GTextBox txtTvShowPath;

		private GButton btnDefault;

		private GButton btnOk;

		private GButton btnCancel;

		/// <summary>
		/// Pairs a value with display text. ToString returns the text, so a control that shows
		/// items through ToString displays Text, not Value.
		/// </summary>
		private class LangItem
		{
			private string text;

			private string value;

			public string Text
			{
				get
				{
					return this.text;
				}
			}

			public string Value
			{
				get
				{
					return this.value;
				}
			}

			public LangItem(string value, string text)
			{
				this.text = text;
				this.value = value;
			}

			public override string ToString()
			{
				return this.text;
			}
		}

		public enum PreferenceTypes
		{
			General,
			Notify,
			Video
		}

		public PreferencesForm()
		{
			this.InitializeComponent();
		}

		public PreferencesForm(PreferencesForm.PreferenceTypes type) : this()
		{
		}

		private void PreferencesForm_Load(object sender, EventArgs e)
		{
			this.rbinnerCard.Checked = TGConfig.AppConfig.DeviceMediaPath.SyncToDeviceCard;
			this.rbExtendCard.Checked = TGConfig.AppConfig.DeviceMediaPath.SyncToDeviceExtendCard;
			this.txtMusicPath.Text = TGConfig.AppConfig.DeviceMediaPath.MusicPath;
			this.txtVideoPath.Text = TGConfig.AppConfig.DeviceMediaPath.VideoPath;
			this.txtPodcastsPath.Text = TGConfig.AppConfig.DeviceMediaPath.PodCastsPath;
			this.txtTvShowPath.Text = TGConfig.AppConfig.DeviceMediaPath.TVShowsPath;
			this.txtiTunesUPath.Text = TGConfig.AppConfig.DeviceMediaPath.iTunesUPath;
		}

		protected override void OnLanguageChanged(EventArgs args)
		{
			base.OnLanguageChanged(args);
			Global.AdjustPositionAndWidth(this.btnDefault, HorizontalAlignment.Left, 12, false);
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			this.SaveSyncPath();
		}

		private void SaveSyncPath()
		{
			// The empty check uses the raw text, while the comparison and the stored value use the
			// trimmed text. A path equal to the stored one is skipped, and an invalid one leaves
			// the stored value as it is. The remaining fields are still processed either way.
			if (!string.IsNullOrEmpty(this.txtMusicPath.Text) && this.txtMusicPath.Text.Trim() != TGConfig.AppConfig.DeviceMediaPath.MusicPath)
			{
				if (Global.IsInvalidFilePath(this.txtMusicPath.Text.Trim()))
				{
					MsgBox.ShowInfo(ML.GetText("INFO_InvalidFilePath", "Invalid File Path"));
				}
				else
				{
					TGConfig.AppConfig.DeviceMediaPath.MusicPath = this.txtMusicPath.Text.Trim();
				}
			}
			if (!string.IsNullOrEmpty(this.txtVideoPath.Text) && this.txtVideoPath.Text.Trim() != TGConfig.AppConfig.DeviceMediaPath.VideoPath)
			{
				if (Global.IsInvalidFilePath(this.txtVideoPath.Text.Trim()))
				{
					MsgBox.ShowInfo(ML.GetText("INFO_InvalidFilePath", "Invalid File Path"));
				}
				else
				{
					TGConfig.AppConfig.DeviceMediaPath.VideoPath = this.txtVideoPath.Text.Trim();
				}
			}
			if (!string.IsNullOrEmpty(this.txtPodcastsPath.Text) && this.txtPodcastsPath.Text.Trim() != TGConfig.AppConfig.DeviceMediaPath.PodCastsPath)
			{
				if (Global.IsInvalidFilePath(this.txtPodcastsPath.Text.Trim()))
				{
					MsgBox.ShowInfo(ML.GetText("INFO_InvalidFilePath", "Invalid File Path"));
				}
				else
				{
					TGConfig.AppConfig.DeviceMediaPath.PodCastsPath = this.txtPodcastsPath.Text.Trim();
				}
			}
			if (!string.IsNullOrEmpty(this.txtTvShowPath.Text) && this.txtTvShowPath.Text.Trim() != TGConfig.AppConfig.DeviceMediaPath.TVShowsPath)
			{
				if (Global.IsInvalidFilePath(this.txtTvShowPath.Text.Trim()))
				{
					MsgBox.ShowInfo(ML.GetText("INFO_InvalidFilePath", "Invalid File Path"));
				}
				else
				{
					TGConfig.AppConfig.DeviceMediaPath.TVShowsPath = this.txtTvShowPath.Text.Trim();
				}
			}
			if (!string.IsNullOrEmpty(this.txtiTunesUPath.Text) && this.txtiTunesUPath.Text.Trim() != TGConfig.AppConfig.DeviceMediaPath.iTunesUPath)
			{
				if (Global.IsInvalidFilePath(this.txtiTunesUPath.Text.Trim()))
				{
					MsgBox.ShowInfo(ML.GetText("INFO_InvalidFilePath", "Invalid File Path"));
				}
				else
				{
					TGConfig.AppConfig.DeviceMediaPath.iTunesUPath = this.txtiTunesUPath.Text.Trim();
				}
			}
			// Each radio state is copied only when it differs from the stored flag.
			if (this.rbinnerCard.Checked != TGConfig.AppConfig.DeviceMediaPath.SyncToDeviceCard)
			{
				TGConfig.AppConfig.DeviceMediaPath.SyncToDeviceCard = this.rbinnerCard.Checked;
			}
			if (this.rbExtendCard.Checked != TGConfig.AppConfig.DeviceMediaPath.SyncToDeviceExtendCard)
			{
				TGConfig.AppConfig.DeviceMediaPath.SyncToDeviceExtendCard = this.rbExtendCard.Checked;
			}
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			base.Close();
		}

		/// <summary>
		/// KeyPreview is set in InitializeComponent, so this handler sees Escape even when a child
		/// control has focus.
		/// </summary>
		private void PreferencesForm_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				base.Close();
			}
		}

		/// <summary>
		/// Red text and Tag 0 mark a box whose text fails regaxRule; dark text and Tag 1 mark a
		/// match. The sender is cast with as, so it must be a GTextBox.
		/// </summary>
		private void CheckFolderIsValid(object sender)
		{
			GTextBox textBox = sender as GTextBox;
			if (!Regex.IsMatch(textBox.Text, regaxRule))
			{
				textBox.ForeColor = Color.Red;
				textBox.Tag = 0;
			}
			else
			{
				textBox.ForeColor = Color.FromArgb(50, 50, 50);
				textBox.Tag = 1;
			}
		}

		private void ExplorerFolder(string path)
		{
			// The folder is created only when its root exists and the folder does not, so a path
			// on a missing drive reaches Global.ExplorerFolder without being created.
			DirectoryInfo directoryInfo = new DirectoryInfo(path);
			if (directoryInfo.Root.Exists && !directoryInfo.Exists)
			{
				directoryInfo.Create();
			}
			Global.ExplorerFolder(path, false);
		}

		/// <summary>
		/// Uses the same creation rule as ExplorerFolder, so the dialog can start in that folder.
		/// The box text changes only when the user confirms with OK.
		/// </summary>
		private void BrowseFolder(GRichTextBox textBox)
		{
			DirectoryInfo directoryInfo = new DirectoryInfo(textBox.Text);
			if (directoryInfo.Root.Exists && !directoryInfo.Exists)
			{
				directoryInfo.Create();
			}
			using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog())
			{
				folderBrowserDialog.SelectedPath = textBox.Text;
				if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
				{
					textBox.Text = folderBrowserDialog.SelectedPath;
					textBox.SelectAll();
					textBox.Focus();
				}
			}
		}

		private void txtMusicPath_TextChanged(object sender, EventArgs e)
		{
			this.CheckFolderIsValid(sender);
		}

		private void btnDefault_Click(object sender, EventArgs e)
		{
			// Setting Text raises TextChanged, so each box is revalidated and recolored.
			this.txtMusicPath.Text = "/Music";
			this.txtVideoPath.Text = "/Video";
			this.txtPodcastsPath.Text = "/Podcast";
			this.txtTvShowPath.Text = "/TVShows";
			this.txtiTunesUPath.Text = "/iTunesU";
			this.rbinnerCard.Checked = false;
			this.rbExtendCard.Checked = true;
		}

		/// <summary>
		/// Wired to MouseLeave of all five path boxes. It finds the box by its Name and refills an
		/// empty one with the same default that btnDefault_Click uses.
		/// </summary>
		private void txtMusicPath_Leave(object sender, EventArgs e)
		{
			GTextBox textBox = sender as GTextBox;
			if (string.IsNullOrEmpty(textBox.Text))
			{
				string name = textBox.Name;
				if (name == "txtMusicPath")
				{
					this.txtMusicPath.Text = "/Music";
				}
				else if (name == "txtVideoPath")
				{
					this.txtVideoPath.Text = "/Video";
				}
				else if (name == "txtPodcastsPath")
				{
					this.txtPodcastsPath.Text = "/Podcast";
				}
				else if (name == "txtTvShowPath")
				{
					this.txtTvShowPath.Text = "/TVShows";
				}
				else if (name == "txtiTunesUPath")
				{
					this.txtiTunesUPath.Text = "/iTunesU";
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The five path text boxes share one TextChanged handler and one MouseLeave handler, which
		/// is why those handlers work from sender. btnOk and btnCancel carry dialog results, so
		/// clicking either one also ends a modal ShowDialog.
		/// </summary>
		private void InitializeComponent()
		{
			this.rbExtendCard = new GRadioButton();
			this.rbinnerCard = new GRadioButton();
			this.labSaveFile = new GLabel();
			this.txtVideoPath = new GTextBox();
			this.txtMusicPath = new GTextBox();
			this.labiTunesU = new GLabel();
			this.labTvShows = new GLabel();
			this.labPodcasts = new GLabel();
			this.labVideo = new GLabel();
			this.labMusic = new GLabel();
			this.labTransferPath = new GLabel();
			this.txtPodcastsPath = new GTextBox();
			this.txtiTunesUPath = new GTextBox();
			this.txtTvShowPath = new GTextBox();
			this.btnDefault = new GButton();
			this.btnOk = new GButton();
			this.btnCancel = new GButton();
			base.SuspendLayout();
			this.rbExtendCard.AutoSize = true;
			this.rbExtendCard.Location = new Point(47, 72);
			this.rbExtendCard.Name = "rbExtendCard";
			this.rbExtendCard.Size = new Size(230, 18);
			this.rbExtendCard.TabIndex = 43;
			this.rbExtendCard.TabStop = true;
			this.rbExtendCard.Text = "default as external SD card in priority";
			this.rbinnerCard.AutoSize = true;
			this.rbinnerCard.Location = new Point(47, 41);
			this.rbinnerCard.Name = "rbinnerCard";
			this.rbinnerCard.Size = new Size(286, 18);
			this.rbinnerCard.TabIndex = 35;
			this.rbinnerCard.TabStop = true;
			this.rbinnerCard.Text = "Set internal storage to be the default location.";
			this.labSaveFile.AutoSize = true;
			this.labSaveFile.Location = new Point(35, 14);
			this.labSaveFile.Name = "labSaveFile";
			this.labSaveFile.Size = new Size(162, 14);
			this.labSaveFile.TabIndex = 42;
			this.labSaveFile.Text = "Save files to Android device:";
			this.txtVideoPath.Location = new Point(120, 174);
			this.txtVideoPath.Name = "txtVideoPath";
			this.txtVideoPath.Size = new Size(135, 26);
			this.txtVideoPath.TabIndex = 41;
			this.txtVideoPath.TabStop = true;
			this.txtVideoPath.TextChanged += new EventHandler(this.txtMusicPath_TextChanged);
			this.txtVideoPath.MouseLeave += new EventHandler(this.txtMusicPath_Leave);
			this.txtMusicPath.Location = new Point(120, 133);
			this.txtMusicPath.Name = "txtMusicPath";
			this.txtMusicPath.Size = new Size(135, 26);
			this.txtMusicPath.TabIndex = 36;
			this.txtMusicPath.TabStop = true;
			this.txtMusicPath.TextChanged += new EventHandler(this.txtMusicPath_TextChanged);
			this.txtMusicPath.MouseLeave += new EventHandler(this.txtMusicPath_Leave);
			this.labiTunesU.Location = new Point(18, 219);
			this.labiTunesU.Name = "labiTunesU";
			this.labiTunesU.Size = new Size(93, 17);
			this.labiTunesU.TabIndex = 33;
			this.labiTunesU.Text = "iTunes U";
			this.labiTunesU.TextAlign = ContentAlignment.MiddleRight;
			this.labTvShows.Location = new Point(261, 176);
			this.labTvShows.Name = "labTvShows";
			this.labTvShows.Size = new Size(133, 17);
			this.labTvShows.TabIndex = 34;
			this.labTvShows.Text = "TV Shows";
			this.labTvShows.TextAlign = ContentAlignment.MiddleRight;
			this.labPodcasts.Location = new Point(261, 137);
			this.labPodcasts.Name = "labPodcasts";
			this.labPodcasts.Size = new Size(129, 17);
			this.labPodcasts.TabIndex = 39;
			this.labPodcasts.Text = "Podcasts";
			this.labPodcasts.TextAlign = ContentAlignment.MiddleRight;
			this.labVideo.Location = new Point(18, 176);
			this.labVideo.Name = "labVideo";
			this.labVideo.Size = new Size(93, 17);
			this.labVideo.TabIndex = 40;
			this.labVideo.Text = "Video";
			this.labVideo.TextAlign = ContentAlignment.MiddleRight;
			this.labMusic.Location = new Point(18, 137);
			this.labMusic.Name = "labMusic";
			this.labMusic.Size = new Size(93, 17);
			this.labMusic.TabIndex = 37;
			this.labMusic.Text = "Music";
			this.labMusic.TextAlign = ContentAlignment.MiddleRight;
			this.labTransferPath.AutoSize = true;
			this.labTransferPath.Location = new Point(35, 107);
			this.labTransferPath.Name = "labTransferPath";
			this.labTransferPath.Size = new Size(235, 14);
			this.labTransferPath.TabIndex = 38;
			this.labTransferPath.Text = "Default paths for transfer files to Android:";
			this.txtPodcastsPath.Location = new Point(399, 133);
			this.txtPodcastsPath.Name = "txtPodcastsPath";
			this.txtPodcastsPath.Size = new Size(135, 26);
			this.txtPodcastsPath.TabIndex = 44;
			this.txtPodcastsPath.TabStop = true;
			this.txtPodcastsPath.TextChanged += new EventHandler(this.txtMusicPath_TextChanged);
			this.txtPodcastsPath.MouseLeave += new EventHandler(this.txtMusicPath_Leave);
			this.txtiTunesUPath.Location = new Point(120, 215);
			this.txtiTunesUPath.Name = "txtiTunesUPath";
			this.txtiTunesUPath.Size = new Size(135, 26);
			this.txtiTunesUPath.TabIndex = 45;
			this.txtiTunesUPath.TabStop = true;
			this.txtiTunesUPath.TextChanged += new EventHandler(this.txtMusicPath_TextChanged);
			this.txtiTunesUPath.MouseLeave += new EventHandler(this.txtMusicPath_Leave);
			this.txtTvShowPath.Location = new Point(399, 172);
			this.txtTvShowPath.Name = "txtTvShowPath";
			this.txtTvShowPath.Size = new Size(135, 26);
			this.txtTvShowPath.TabIndex = 46;
			this.txtTvShowPath.TabStop = true;
			this.txtTvShowPath.TextChanged += new EventHandler(this.txtMusicPath_TextChanged);
			this.txtTvShowPath.MouseLeave += new EventHandler(this.txtMusicPath_Leave);
			this.btnDefault.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.btnDefault.Location = new Point(18, 271);
			this.btnDefault.Name = "btnDefault";
			this.btnDefault.Size = new Size(75, 31);
			this.btnDefault.TabIndex = 32;
			this.btnDefault.Text = "Default";
			this.btnDefault.Click += new EventHandler(this.btnDefault_Click);
			this.btnOk.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.btnOk.BackgroundSkin = "BlueButton";
			this.btnOk.DialogResult = DialogResult.OK;
			this.btnOk.Location = new Point(393, 271);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new Size(75, 31);
			this.btnOk.TabIndex = 30;
			this.btnOk.Text = "OK";
			this.btnOk.Click += new EventHandler(this.btnOk_Click);
			this.btnCancel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(480, 271);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 31);
			this.btnCancel.TabIndex = 31;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
			base.AllowTransparency = false;
			base.AutoScaleDimensions = new SizeF(96f, 96f);
			base.AutoScaleMode = AutoScaleMode.Dpi;
			base.ClientSize = new Size(571, 323);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.GControls.Add(this.rbExtendCard);
			base.GControls.Add(this.rbinnerCard);
			base.GControls.Add(this.labSaveFile);
			base.GControls.Add(this.txtVideoPath);
			base.GControls.Add(this.txtMusicPath);
			base.GControls.Add(this.labiTunesU);
			base.GControls.Add(this.labTvShows);
			base.GControls.Add(this.labPodcasts);
			base.GControls.Add(this.labVideo);
			base.GControls.Add(this.labMusic);
			base.GControls.Add(this.labTransferPath);
			base.GControls.Add(this.txtPodcastsPath);
			base.GControls.Add(this.txtiTunesUPath);
			base.GControls.Add(this.txtTvShowPath);
			base.GControls.Add(this.btnDefault);
			base.GControls.Add(this.btnOk);
			base.GControls.Add(this.btnCancel);
			base.KeyPreview = true;
			base.Name = "PreferencesForm";
			base.Padding = new Padding(0, 10, 0, 0);
			this.Text = "Settings";
			base.Load += new EventHandler(this.PreferencesForm_Load);
			base.KeyDown += new KeyEventHandler(this.PreferencesForm_KeyDown);
			base.ResumeLayout(false);
		}
	}
}
