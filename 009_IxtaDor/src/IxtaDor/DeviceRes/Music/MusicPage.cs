/*
 * Shows one music category or playlist of the connected device as rows in pvMedia, and runs
 * adding, exporting, deleting, playing and tag editing for those rows. LoadMedias picks playlist
 * or category loading from the node's MusicPLType and turns each media into a MusicListItem.
 * Search, Sort and SetButtonStatus then keep row visibility, the toolbar and the status text in
 * step with the checked rows. Each transfer first caps its item count through
 * RegisterHelper.TryOperation, then hands a task to the transferring mask; the completion handlers
 * reload the list or remove rows and record tracking events. syncVersionEx caches the last loaded
 * count so reloads are skipped until it changes or is reset to -1. The right-hand pldetails panel
 * edits the selected row's tag fields and cover images through FillID3Info, FillImage and
 * btnSave_Click.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.Device.IOS;
using ZALRELIN.Device.Management;
using ZALRELIN.UI;
using ZALRELIN.UI.DeviceResources;
using ZALRELIN.UI.DeviceResources.MediaAndPlaylist;
using ZALRELIN.UI.ID3Match;
using ZALRELIN.UI.Main;
using ZALRELIN.UI.MediaPlay;
using WUL.Ctrls;
using static WUL.Ctrls.GHeader;
using WUL.Drawing;
using WUL.Forms;
using WUL.Localization;
using WUL.Util;
using IxtaDor.Connection;
using IxtaDor.DeviceRes.MediaCommon;
using IxtaDor.DeviceRes.Music;
using IxtaDor.MediaPlay;
using IxtaDor.Util;
using WUL.Ctrls.GFolder;
using ZALRELIN.UI.DeviceResources.MediaAndPlaylist.Media;
using IxtaDor.ToolBox.RingtoneMaker;

namespace IxtaDor.DeviceRes.Music
{
	/// <summary>
	/// Bound to one resource node; musicMainPage.IsApplePlatform decides throughout whether
	/// device.MediaManager or device.MusicManager supplies media, playlists and save tasks.
	/// </summary>
	public class MusicPage : MediaPage
	{
		/// <summary>
		/// Refreshed from device.IsStorageExists each time SetButtonStatus runs or the export menu
		/// opens; gates the export, delete and add buttons.
		/// </summary>
		protected bool sdCardExists;
		/// <summary>
		/// Cover candidates shown in the tag panel. ReFillImage rebuilds it, a picked file is
		/// inserted at the front, and btnSave_Click writes it out in order so that index 0 becomes
		/// 1.jpg.
		/// </summary>
		private List<Image> currImgList = new List<Image>();
		/// <summary>
		/// Last row that became the selection; its in-place edit is ended before another row
		/// replaces it, and PlaySelectedItem and miProperty_Click fall back to it.
		/// </summary>
		private MusicListItem selectedMusicItem;

		/// <summary>
		/// Maps a column name to its share of the usable list width; filled once by
		/// InitColumnsScale and read by pvMediaAdjustWidth, where a missing name reads as a share
		/// of 0.
		/// </summary>
		private Dictionary<string, double> headerScaleDic = new Dictionary<string, double>();

		private MusicMainPage musicMainPage;
		/// <summary>
		/// Item count seen at the last full load; a reload is skipped while the source count still
		/// equals it, and synctask_Completed sets it to -1 so the next load always rebuilds.
		/// </summary>
		private int syncVersionEx;
		/// <summary>
		/// Title shown when the tag panel was last filled; btnSave_Click puts it back into txtName
		/// when the user empties the name.
		/// </summary>
		private string id3Title;
		/// <summary>
		/// Index in currImgList of the image shown in img1; the previous and next buttons move it
		/// by one.
		/// </summary>
		private int imageStartIndex = 0;
		private int fixMusicCount = 0;
		/// <summary>
		/// Number of cloud items the last delete skipped, held until synctask_Completed reports it
		/// next to the successes and resets it to zero.
		/// </summary>
		private int MusicFailCount = 0;
		/// <summary>
		/// Target picked from the export menu; read when the export-to-device task completes, and a
		/// null value there skips the tracking event.
		/// </summary>
		private IMobileDevice destDevice;

		/// <summary>
		/// Created in InitMenuItem rather than by the designer, and added to the base class's add
		/// and export menus.
		/// </summary>
		protected ToolStripMenuItem miAddFile;
		protected ToolStripMenuItem miAddFolder;
		protected ToolStripMenuItem miExportPC;

		/// <summary>
		/// listView chooses the starting details or icon layout for InitPhotoView and
		/// SetViewItemColor.
		/// </summary>
		public MusicPage(IResNode resNode, MusicMainPage musicMainPage, View listView = View.Details)
			: base(resNode, musicMainPage)
		{
			// Must run first, since every control used below is created there.
			InitializeComponent();

			this.musicMainPage = musicMainPage;
			this.searchBar.ShowUpAndDownArrow = false;

			// The page, pvMedia and emptyControl all share one DragEnter and DragDrop pair, so
			// files dropped on any of them go through the same checks, including an empty list.
			DragEnter += new DragEventHandler(MusicPage_DragEnter);
			DragDrop += new DragEventHandler(MusicPage_DragDrop);

			pvMedia.DragEnter += new DragEventHandler(MusicPage_DragEnter);
			pvMedia.DragDrop += new DragEventHandler(MusicPage_DragDrop);

			emptyControl.AllowDrop = true;
			emptyControl.DragEnter += new DragEventHandler(MusicPage_DragEnter);
			emptyControl.DragDrop += MusicPage_DragDrop;

			pvMedia.DragStart += pvMedia_DragStart;

			searchBar.SearchTextChanged += searchBar_SearchTextChanged;

			pvMedia.ViewChanged += pvMedia_ViewChanged;
			pvMedia.ColumnClick += pvMedia_ColumnClick;
			pvMedia.SelectedIndexChanged += pvMedia_SelectedIndexChanged;
			pvMedia.KeyDown += pvMedia_KeyDown;
			pvMedia.ContextMenuStrip = mainMenu;
			mainMenu.Opening += new CancelEventHandler(mainMenu_Opening);
			mnuExport.Opening += new CancelEventHandler(mnuExport_Opening);
			btnDelete.Click += new EventHandler(btnDelete_Click);
			btnRefresh.Click += btnRefresh_Click;
			cbSelectAll.Click += cbSelectAll_Click;

			pvMedia.AllowDrop = true;

			// Thumb size and spacing are given at 96 DPI and scaled by AutoScaleDimensions; at 144
			// DPI, 118 becomes (int)(118 * 144 / 96) = 177 pixels and 15 becomes 22.
			pvMedia.ThumbnailSize = ThumbnailSize.MediaPreviewList;
			pvMedia.ThumbSize = new Size((int)(118 * AutoScaleDimensions.Width / 96f), (int)(118 * AutoScaleDimensions.Height / 96f));

			pvMedia.IconSpacing = new Size((int)(15 * AutoScaleDimensions.Width / 96f), (int)(15 * AutoScaleDimensions.Height / 96f));

			InitPhotoView(listView);
			pvMedia.ShowZebras = true;
			// Colors follow the same view flag: LargeIcon gives icon colors, Details gives grid
			// lines; any other view leaves only ForeColor set.
			SetViewItemColor(listView == View.LargeIcon, listView == View.Details);

			pvMedia.OddLineColor = Color.FromArgb(251, 251, 251);
			pvMedia.EvenLineColor = Color.FromArgb(240, 240, 240);
		}

		/// <summary>
		/// Runs after base.OnLoad, then lays out the toolbar buttons and sets two captions.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			InitToolButton();

			hStatus.Text = ML.GetText("INF_Edit", "Edit");

			miFixMusix.Text = ML.GetText("INF_EditMusicInfo", "Edit Music Info");
		}

		/// <summary>
		/// True only when the device info is an IIOSDeviceInfo that reports SupportsAirTraffic and
		/// the node shows the Music category; mainMenu_Opening uses it to show or hide miFixMusix.
		/// </summary>
		public bool IsSupportFixMediaInfo()
		{
			IIOSDeviceInfo iosDeviceInfo = device.DeviceInfo as IIOSDeviceInfo;
			MediaCategoryType mediaCategoryType = (resNode as IMusicNode).MusicPLType;

			return iosDeviceInfo != null && iosDeviceInfo.SupportsAirTraffic && mediaCategoryType == MediaCategoryType.Music;
		}

		/// <summary>
		/// Places the dedupe and ringtone buttons to the right of refresh with scaled gaps of 20
		/// and 10, then adapts the toolbar to smart playlists and to the node's category.
		/// </summary>
		private void InitToolButton()
		{

			btnDeDuplicate.Left = btnRefresh.Right + Global.Adjust(20);
			btnRingtoneMaker.Left = btnDeDuplicate.Right + Global.Adjust(10);

			// Remove from playlist is only shown when the node holds a playlist.
			miRemove.Visible = (resNode as MusicResNode).Playlist != null;
			// Smart playlists are not edited here, so add, delete and remove are hidden, and
			// export and refresh move left into the freed space.
			if (IsSmartPlaylist)
			{
				btnAdd.Visible = btnDelete.Visible = miRemove.Visible = false;
				btnExport.Left = btnAdd.Left;
				btnRefresh.Left = btnExport.Right + Global.Adjust(10);
			}

			MediaCategoryType mediaCategoryType = (resNode as IMusicNode).MusicPLType;
			// Dedupe, ringtone maker and the lblSplit divider appear only for the Music category;
			// the second line sets lblSplit to the same value again.
			btnDeDuplicate.Visible = lblSplit.Visible = mediaCategoryType == MediaCategoryType.Music;
			btnRingtoneMaker.Visible = lblSplit.Visible = mediaCategoryType == MediaCategoryType.Music;

			btnRingtoneMaker.ToolTip = miRingtoneMaker.Text = MultiLanUtils.RingtoneMakerTitle;
			if (ML.ActiveLanguageId == "DEU" || ML.ActiveLanguageId == "FRA"
			    || ML.ActiveLanguageId == "ITA" || ML.ActiveLanguageId == "NLD"
			    || ML.ActiveLanguageId == "PTG" || ML.ActiveLanguageId == "ESN")
				btnRingtoneMaker.ToolTip = MultiLanUtils.RingtoneMakerTitle;
			// The context menu item reuses the toolbar handler, so both open the ringtone maker
			// with the first suitable selected row.
			miRingtoneMaker.Click+= btnRingtoneMaker_Click;
		}

		/// <summary>
		/// InitColumnsScale uses Dictionary.Add, which throws on a repeated key, so this must run
		/// once per page; it also hooks resizing so widths keep their shares.
		/// </summary>
		public override void LoadData()
		{
			base.LoadData();
			InitColumnsScale();
			pvMediaAdjustWidth();
			InitemptyIcon();
		}

		/// <summary>
		/// Maps MusicPLType to the skin name emptyControl shows for an empty list; a category not
		/// handled here, such as VoiceMemo, keeps whatever skin it already had.
		/// </summary>
		private void InitemptyIcon()
		{
			var type = (resNode as IMusicNode).MusicPLType;
			switch (type)
			{
				case MediaCategoryType.Music:
					emptyControl.IconSkin = "ImgMusicCate";
					break;
				case MediaCategoryType.Podcast:
					emptyControl.IconSkin = "ImgPodcastCate";
					break;
				case MediaCategoryType.TVShow:
					emptyControl.IconSkin = "ImgTVShowCate";
					break;
				case MediaCategoryType.Audiobooks:
                    emptyControl.IconSkin = "ImgAudioBookCate";
					break;
				case MediaCategoryType.AudioBook:
                    emptyControl.IconSkin = "ImgAudioBookCate";
					break;
				case MediaCategoryType.Camera:
					emptyControl.IconSkin = "ImgCameraVideoCate";
					break;
				case MediaCategoryType.HomeVideo:
					emptyControl.IconSkin = "ImgHomeVideosCate";
					break;
				case MediaCategoryType.iTunesU:
					emptyControl.IconSkin = "ImgiTunesUCate";
					break;
				case MediaCategoryType.Movie:
					emptyControl.IconSkin = "ImgMovieCate";
					break;
				case MediaCategoryType.Ringtone:
					emptyControl.IconSkin = "ImgRingtoneIsEmpty";
					break;
				// Playlist nodes are told apart by Kind: smart playlists get their own icon, every
				// other playlist or a missing one gets the plain icon.
				case MediaCategoryType.Playlist:
					{
                        if ((resNode as IMusicNode).Playlist != null && (resNode as IMusicNode).Playlist.Kind == MediaFolderKind.Smart)
                        {
                            emptyControl.IconSkin = "ImgSmartPlaylist";
                        }
                        else
                        {
                            emptyControl.IconSkin = "imgPlaylist";
                        }
						break;
					}

			}
		}

		/// <summary>
		/// Ringtone nodes accept only .m4r and .m4a, compared in lower case so upper-cased input
		/// still matches; e.g. ".MP3" there gives false. Other nodes test with Contains on the
		/// Global.musicSpliter string, so their match depends on the casing inside that string.
		/// </summary>
		private bool IsFormatSupported(string extension)
		{
			if ((resNode as IMusicNode).MusicPLType == MediaCategoryType.Ringtone)
			{
				if (extension.ToLower() == ".m4r" || extension.ToLower() == ".m4a")
				{
					return true;
				}
			}
			else
			{
				if (Global.musicSpliter.Contains(extension))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Starts a drag only when something is selected; the list built here just decides whether
		/// one starts, and the drop folder comes back through DropCallBack to OnExportToPc, which
		/// reads the selection again.
		/// </summary>
		private void pvMedia_DragStart(object sender, GControlEventArgs e)
		{
			if (pvMedia.SelectedIndex < 0)
				return;

			List<IPlayableMedia> dragItems = new List<IPlayableMedia>();
			foreach (MusicListItem item in pvMedia.SelectedItems)
			{
				dragItems.Add(item.Music);
			}

			if (dragItems.Count > 0)
			{
				DragData data = new DragData();
				data.DropCallBack = OnExportToPc;
				DragDropHelper.Instance.DoDragDrop(data);
			}
		}

		/// <summary>
		/// Dropped folders are expanded one level only (Directory.GetFiles with no subfolders);
		/// files from both folders and the top level are kept when IsFormatSupported accepts their
		/// upper-cased extension.
		/// </summary>
		void MusicPage_DragDrop(object sender, DragEventArgs e)
		{
			string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);

			List<string> musicFiles = new List<string>();

			foreach (string file in files)
			{
				if (System.IO.Directory.Exists(file))
				{
					string[] files2 = System.IO.Directory.GetFiles(file);
					foreach (string f in files2)
					{
						string ext = System.IO.Path.GetExtension(f).ToUpper();

						if (IsFormatSupported(ext))
						{
							musicFiles.Add(f);
						}
					}
				}
				else
				{
					string ext = System.IO.Path.GetExtension(file).ToUpper();

					if (IsFormatSupported(ext))
					{
						musicFiles.Add(file);
					}
				}
			}

			// This tests the dropped array, not the filtered list; an empty musicFiles still
			// reaches AddFiles, which returns once its capped list turns out empty.
			if (files != null && files.Length > 0)
			{
				this.AddFiles(musicFiles, GetSourceTag("AddFile"));
			}
		}

		/// <summary>
		/// Refuses the drop when the manager lacks write support, when on the IsApplePlatform
		/// branch the main page reports IsDBorCDBError, or when storage is missing; otherwise
		/// allows it only if at least one file has a supported extension.
		/// </summary>
		void MusicPage_DragEnter(object sender, DragEventArgs e)
		{
            if (musicMainPage.IsApplePlatform)
            {
                // SyncSupports is a flag set; masking with Write and comparing tells whether Write
                // is among the flags, e.g. Read alone masks to 0, which is not Write, so the drop
                // is refused.
                if ((device.MediaManager.SyncSupports & ReadOrWrite.Write) != ReadOrWrite.Write || this.musicMainPage.IsDBorCDBError)
                {
                    e.Effect = DragDropEffects.None;
                    return;
                }
            }
            else if ((device.MusicManager.SyncSupports & ReadOrWrite.Write) != ReadOrWrite.Write)
            {
                e.Effect = DragDropEffects.None;
                return;
            }
			// Only file drops are inspected; any other data format passes the write check and
			// leaves e.Effect as it was.
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				Loger.WriteLine("FileDrop");
				if (!device.IsStorageExists)
				{
					e.Effect = DragDropEffects.None;
					return;
				}

				string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);

				int count = files.Length;

				ZALRELIN.Common.Loger.WriteLine(count.ToString());

				int musicCount = 0;

				// Counts files the same way DragDrop selects them, so the cursor only allows a
				// drop that would add at least one file.
				foreach (string file in files)
				{
					if (System.IO.Directory.Exists(file))
					{

						string[] files2 = System.IO.Directory.GetFiles(file);
						foreach (string f in files2)
						{
							string ext = System.IO.Path.GetExtension(f).ToUpper();
							// A file with no extension yields an empty string and is skipped
							// before the format test.
							if ((!string.IsNullOrEmpty(ext)) && IsFormatSupported(ext))
							{
								musicCount++;
							}
						}
					}
					else
					{
						string ext = System.IO.Path.GetExtension(file).ToUpper();
						if ((!string.IsNullOrEmpty(ext)) && IsFormatSupported(ext))
						{
							musicCount++;
						}
					}
				}

				if (musicCount > 0)
				{
					e.Effect = DragDropEffects.All;
				}
				else
				{
					ZALRELIN.Common.Loger.WriteLine("Count=0, DragDropEffects.None");

					e.Effect = DragDropEffects.None;
				}
			}
		}



		/// <summary>
		/// Builds the add-file, add-folder and export-to-PC items in code and appends them to the
		/// base menus; mnuExport_Opening later treats miExportPC as the last fixed item and
		/// rebuilds everything after it.
		/// </summary>
		protected override void InitMenuItem()
		{
			base.InitMenuItem();

			this.miAddFile = new System.Windows.Forms.ToolStripMenuItem();
			this.miAddFile.Name = "miAddFile";
			this.miAddFile.Size = new System.Drawing.Size(175, 22);
			this.miAddFile.Text = WUL.Localization.ML.GetText("INF_AddFile", "Add File");
			this.miAddFile.Click += miAddFile_Click;
			this.miAddFolder = new System.Windows.Forms.ToolStripMenuItem();
			this.miAddFolder.Name = "miAddFolder";
			this.miAddFolder.Size = new System.Drawing.Size(175, 22);
			this.miAddFolder.Text = WUL.Localization.ML.GetText("INF_AddFolder", "Add Folder");
			this.miAddFolder.Click += miAddFolder_Click;
			this.mnuAdd.Items.AddRange(new ToolStripItem[] { this.miAddFile, this.miAddFolder });
			this.miExportPC = new System.Windows.Forms.ToolStripMenuItem();
			this.miExportPC.Name = "miExportPC";
			this.miExportPC.Size = new System.Drawing.Size(131, 22);
			this.miExportPC.Text = WUL.Localization.ML.GetText("INF_ExportToPC", "My Computer");
			this.miExportPC.Click += miExportPC_Click;
			this.mnuExport.Items.AddRange(new ToolStripItem[] { this.miExportPC });
		}

		/// <summary>
		/// Remembers the chosen folder in the app config, then collects only its top-level files
		/// that pass IsFormatSupported; a failure on one file is logged and skipped, so the
		/// remaining files still get added.
		/// </summary>
		void miAddFolder_Click(object sender, EventArgs e)
		{
			CollectClickData("FoneM_Music_AddFolder");
			using (FolderBrowserDialog dlg = new FolderBrowserDialog())
			{
				dlg.SelectedPath = TGConfig.AppConfig.WorkingDirectory.MusicAddDirectory;

				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					try
					{
						TGConfig.AppConfig.WorkingDirectory.MusicAddDirectory = dlg.SelectedPath;
						List<string> media = new List<string>();
						foreach (string file in Directory.GetFiles(dlg.SelectedPath, "*", SearchOption.TopDirectoryOnly))
						{
							try
							{
								string ext = Global.GetExtension(file).ToUpper();

								if (IsFormatSupported(ext))
								{
									media.Add(file);
								}
							}
							catch (Exception ex)
							{
								ZALRELIN.Common.Loger.WriteLine(string.Format("{0} file error:{1}", file, ex));
							}
						}
						AddFiles(media, GetSourceTag("AddFolder"));
					}
					catch (Exception ex)
					{
						Trace.WriteLine("<MusicMainPage> addfolder click error: " + ex.Message);
						Trace.WriteLine(ex.StackTrace);
					}
				}
			}
		}

		/// <summary>
		/// The dialog starts in the last used add folder and saves the new one afterwards; selected
		/// files go to AddFiles without a further extension check.
		/// </summary>
		void miAddFile_Click(object sender, EventArgs e)
		{
			CollectClickData("FoneM_Music_Click_AddFile");
			using (OpenFileDialog dlg = new OpenFileDialog())
			{
				dlg.InitialDirectory = TGConfig.AppConfig.WorkingDirectory.MusicAddDirectory;

				// Global.musicSpliter doubles as the filter format, with the localized label
				// filled into it; ringtone nodes get a fixed m4r/m4a filter instead.
				string musicFileFilter = string.Format(Global.musicSpliter, WUL.Localization.ML.GetText("INF_MusicFiles", "Music files"));
				string musicFileAndRingToneFileFilter = WUL.Localization.ML.GetText("INF_MusicFiles", "Music files") + "(" + "*.m4r;*.m4a" + ")" + "|" + "*.m4r;*.m4a";
				var currentPlayList = resNode as IMusicNode;
				// Returns before any dialog is shown when the node is not an IMusicNode.
				if (currentPlayList == null)
				{
					return;
				}
				dlg.Filter = currentPlayList.MusicPLType == MediaCategoryType.Ringtone ? musicFileAndRingToneFileFilter : musicFileFilter;
				dlg.Multiselect = true;
				dlg.RestoreDirectory = true;
				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					TGConfig.AppConfig.WorkingDirectory.MusicAddDirectory = Global.GetDirectoryName(dlg.FileName);

					string[] musicFiles = dlg.FileNames;

					AddFiles(musicFiles, GetSourceTag("AddFile"));
				}
			}
		}

		/// <summary>
		/// Builds the tracking tag as a category prefix plus the suffix, e.g. Podcast with
		/// "AddFile" gives "Music_Podcasts_AddFile"; an unlisted category or a node that is not an
		/// IMusicNode yields an empty string.
		/// </summary>
		private string GetSourceTag(string suffix)
		{
			string sourceTag = string.Empty;
			var currentPlayList = resNode as IMusicNode;
			if (currentPlayList != null)
			{
				switch (currentPlayList.MusicPLType)
				{
					case MediaCategoryType.Music:
						sourceTag = "Music_" + suffix;
						break;
					case MediaCategoryType.iTunesU:
						sourceTag = "Music_iTunesU_" + suffix;
						break;
					case MediaCategoryType.Podcast:
						sourceTag = "Music_Podcasts_" + suffix;
						break;
					case MediaCategoryType.Audiobooks:
						sourceTag = "Music_Audiobooks_" + suffix;
						break;
					case MediaCategoryType.VoiceMemo:
						sourceTag = "Music_VoiceMemo_" + suffix;
						break;
					case MediaCategoryType.Ringtone:
						sourceTag = "Music_Ringtones_" + suffix;
						break;
					case MediaCategoryType.Playlist:
						sourceTag = "Music_Playlists_" + suffix;
						break;
				}
			}
			return sourceTag;
		}

		/// <summary>
		/// Add pipeline: record the target platform, cap the list, ask once about conversion, check
		/// capacity, then run a TransferTask whose progress feeds the mask and whose completion
		/// reloads the list.
		/// </summary>
		private void AddFiles(System.Collections.ICollection files, string sourceTag)
		{
			string type = string.Empty;
			MobilePlatformID platform = device.Connection.DeviceInfo.OSPlatform;
			switch (platform)
			{
				case MobilePlatformID.Android:
					type = "toAndroid";
					break;
				case MobilePlatformID.iOS:
					type = "toiOS";
					break;
				case MobilePlatformID.iPod:
					type = "toiPod";
					break;
			}
			Dictionary<string, string> contents = new Dictionary<string, string>();
			contents.Add("Transfer_MediaTo", type);
			GACollectHelper.CollectDataByThread("Do_Transfer", contents);
			List<string> _files = new List<string>();
			int key;
			// TryOperation returns in key how many files may go; later files are dropped in order,
			// e.g. 10 files with key 3 keep the first 3. A false return leaves _files empty and
			// the method ends.
			if (ZALRELIN.UI.Main.RegisterHelper.TryOperation(ZALRELIN.UI.Main.RegisterHelper.GetCurrentKey("Media"), files.Count, out key, this, device.Connection.DeviceInfo.OSPlatform, sourceTag))
			{
				int i = 0;
				foreach (string file in files)
				{
					if (i >= key)
						break;
					_files.Add(file);
					i++;
				}
			}
			if (_files.Count == 0)
				return;
			List<string> confirmFiles = new List<string>();
			DialogResult msgResult = DialogResult.None;
			// The conversion question is asked at most once, on the first file that needs
			// converting. Answering No drops every file that needs converting and keeps the rest,
			// e.g. [a needs, b not] keeps only b; Yes keeps both.
			foreach (string file in _files)
			{

				var convert = DeviceManagerUtil.NeedConvert(device, file);
				if (convert && msgResult == DialogResult.None)
				{
					msgResult = MsgBox.ShowQuestion(ML.GetText("INF_NeedConvert", "Do you want to convert the file before upload?"));
				}
				if (!convert || msgResult != DialogResult.No)
				{
					confirmFiles.Add(file);
				}
			}

			// Cancel from the capacity check stops before any progress window appears.
			if (DeviceManagerUtil.IsExceedMemoryCapacity(device, confirmFiles) == DialogResult.Cancel)
			{
				return;
			}
			ShowTransferProgressWindow(true);
			TransferTask task = new TransferTask(device, confirmFiles, (resNode as IMusicNode).MusicPLType, (resNode as IMusicNode).Playlist, musicMainPage.MediaDeduplicateionUtil, this);

			task.ProgressOwner = transferingMask;
			task.Tag = sourceTag;
			// The range passed is 100 per confirmed file, e.g. 4 files give 400, whereas the
			// single export tasks pass a flat 100.
			transferingMask_AsscionTask(task, true, confirmFiles.Count * 100);
			task.ProgressChanged += transferingMask_TransferProgressChanged;
			task.StatusTextChangedEventHandler += this.transferTask_StatusTextChangedEventHandler;
			// transferTask_Completed reloads the list and hides the progress window when the task
			// ends.
			task.Completed += transferTask_Completed;
			task.Start();
		}

		/// <summary>
		/// Status text reaches the transferring mask only while musicMainPage is set.
		/// </summary>
		private void transferTask_StatusTextChangedEventHandler(string statusText)
		{
			if (musicMainPage != null)
				transferingMask_TransferContentChanged(statusText);
		}

		/// <summary>
		/// Records the export-to-device result under keys prefixed by the source platform, e.g. an
		/// iOS source gives "iOSToDevice_State". The SD type is ExternalCard only when the target
		/// is Android and the config asks for the extended card; otherwise it is Card.
		/// </summary>
		private void exportMediaToOtherDeviceTask_Complete(object sender, SyncCompletedEventArgs e)
		{
			if (destDevice != null)
			{
				Dictionary<string, string> contents = new Dictionary<string, string>();
				contents.Add(device.DeviceInfo.OSPlatform + "ToDevice_ToType", destDevice.DeviceInfo.OSPlatform.ToString());
				contents.Add(device.DeviceInfo.OSPlatform + "ToDevice_State", e.Result.ToString());
				if (destDevice.DeviceInfo.OSPlatform == MobilePlatformID.Android)
				{
					string sdType = TGConfig.AppConfig.DeviceMediaPath.SyncToDeviceExtendCard ? "ExternalCard" : "Card";
					contents.Add(device.DeviceInfo.OSPlatform + "ToDevice_SDType", sdType);
				}
				else
				{
					contents.Add(device.DeviceInfo.OSPlatform + "ToDevice_SDType", "Card");
				}

				contents.Add(device.DeviceInfo.OSPlatform + "ToDevice_FailType", e.ErrorText);
				GACollectHelper.CollectDataByThread("MediaTo", contents);
			}
		}

		/// <summary>
		/// Records the state, then marshals the list reload and hiding the progress window through
		/// SafeInvoke so those controls are touched on the UI thread.
		/// </summary>
		private void transferTask_Completed(object sender, SyncCompletedEventArgs e)
		{
			Dictionary<string, string> contents = new Dictionary<string, string>();
			contents.Add("Transfer_TransMedia_State", e.Status.ToString());
			GACollectHelper.CollectDataByThread("Do_Transfer", contents);

			this.CollectAddFileCompleted(sender, e);
			this.SafeInvoke(new MethodInvoker(() => { LoadMedias(); ShowTransferProgressWindow(false); }));
		}

		#region MusicMainMenu


		/// <summary>
		/// Keeps the items up to miExportPC, removes the rest, and appends fresh library and device
		/// export entries each time the menu opens, so devices connected since the last opening
		/// show up.
		/// </summary>
		void mnuExport_Opening(object sender, CancelEventArgs e)
		{
			sdCardExists = device.IsStorageExists;

			bool bMedia = sdCardExists && pvMedia.SelectedItems != null && pvMedia.SelectedItems.Count > 0;

			// clear exist menu item
			int firstMenuIndex = this.mnuExport.Items.IndexOf(this.miExportPC);

			if (firstMenuIndex >= 0)
			{
				// Removing from the end keeps earlier indexes valid, e.g. with miExportPC at 0 and
				// 3 items, index 2 is removed and then index 1.
				for (int i = this.mnuExport.Items.Count - 1; i > firstMenuIndex; --i)
				{
					this.mnuExport.Items.RemoveAt(i);
				}
			}

			this.AddToiTunesOrDeviceSubItem(this.mnuExport.Items);
		}

		/// <summary>
		/// Drag-export callback, marshalled to the UI thread. It checks access to the drop path's
		/// parent folder, sums the sizes of selected rows in the Fine state, and exports them only
		/// if the drive has room for that total.
		/// </summary>
		private void OnExportToPc(string exportPath)
		{
			this.SafeInvoke(new MethodInvoker(() =>
				{
					GACollectHelper.CollectDataByPlatfrom("Music1", "MusicExportToPC", null, device);
					if (!Global.IsDicAccessControl(Path.GetDirectoryName(exportPath)))
					{
						MsgBox.ShowInfo(ML.GetText("INF_NoAccessPermissions", "No access permissions"));
						return;
					}

					long size = 0;
					List<IPlayableMedia> medias = new List<IPlayableMedia>();
					for (int i = 0; i < pvMedia.SelectedItems.Count; ++i)
					{
						MusicListItem item = pvMedia.SelectedItems[i] as MusicListItem;
						if (item.Music != null && item.Music.ItemState == DataItemState.Fine)
						{
							medias.Add(item.Music);
							size = size + item.Music.Size;
						}
					}
					if (Global.IsDriveAvailable(exportPath, size))
					{
						if (medias.Count > 0)
						{
							// false means no playlist folder, so a drag export never passes the
							// node's playlist to the task.
							ExportMediaToPC(this, medias, exportPath, false);
						}
					}
					else
						MsgBox.ShowInfo(WUL.Localization.ML.GetText("INF_DiskSpace", "Available free space is not enough! Please select other disk!"));
				}));
		}

		/// <summary>
		/// Menu export. Open menus are hidden before the modal folder dialog is shown; any
		/// exception in the whole flow is logged and swallowed.
		/// </summary>
		private void ExportToPc()
		{
			try
			{
                List<IPlayableMedia> medias = new List<IPlayableMedia>();

                using (FolderBrowserDialog dlg = new FolderBrowserDialog())
                {
                    dlg.SelectedPath = TGConfig.AppConfig.WorkingDirectory.MusicExportDirectory;
                    dlg.Description = WUL.Localization.ML.GetText("INF_ExportTitle", "Please select a folder:");

                    if (mnuExport != null && mnuExport.Visible)
                    {
                        mnuExport.Hide();
                    }

                    if (mainMenu != null && mainMenu.Visible)
                    {
                        mainMenu.Hide();
                    }

                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        // A folder without access permission stops the export before the folder is
                        // saved as the next default.
                        if (!Global.IsDicAccessControl(dlg.SelectedPath))
                        {
                            MsgBox.ShowInfo(ML.GetText("INF_NoAccessPermissions", "No access permissions"));
                            return;
                        }
                        TGConfig.AppConfig.WorkingDirectory.MusicExportDirectory = dlg.SelectedPath;
                        long size = 0;
                        for (int i = 0; i < pvMedia.SelectedItems.Count; ++i)
                        {
                            MusicListItem item = pvMedia.SelectedItems[i] as MusicListItem;
                            if (item.Music != null && item.Music.ItemState == DataItemState.Fine)
                            {
                                medias.Add(item.Music);
                                size = size + item.Music.Size;
                            }
                        }

                        // Space is checked against the summed size of the Fine rows only, e.g. two
                        // 5 MB rows need 10 MB free.
                        if (Global.IsDriveAvailable(dlg.SelectedPath, size))
                        {
                            if (medias.Count > 0)
                            {
                                // Uses the default bCreatePLFolder, so a playlist node passes its
                                // Playlist to the task, unlike the drag path.
                                ExportMediaToPC(this, medias,
                                    TGConfig.AppConfig.WorkingDirectory.MusicExportDirectory);
                            }
                        }
                        else
                            MsgBox.ShowInfo(WUL.Localization.ML.GetText("INF_DiskSpace",
                                "Available free space is not enough! Please select other disk!"));
                    }
                }
			}
			catch (Exception ex)
			{
                ZALRELIN.Common.Loger.WriteLine("MediaShowPage ExportToPc", ex);
			}
		}

		/// <summary>
		/// Caps the export through TryOperation as AddFiles does, then starts an
		/// ExportMediaToPcTask; the playlist is passed only when bCreatePLFolder is true and the
		/// node has one, otherwise null.
		/// </summary>
		public void ExportMediaToPC(IWin32Window owner, IList medias, string exportFolder, bool bCreatePLFolder = true)
		{
			Dictionary<string, string> contents = new Dictionary<string, string>();
			contents.Add("Transfer_MediaTo", "toPC");
			GACollectHelper.CollectDataByThread("Do_Transfer", contents);

			List<IPlayableMedia> ItemSelected = new List<IPlayableMedia>();
	    int key;
            if (ZALRELIN.UI.Main.RegisterHelper.TryOperation(ZALRELIN.UI.Main.RegisterHelper.GetCurrentKey("Media"), medias.Count, out key, this, device.Connection.DeviceInfo.OSPlatform, GetSourceTag("ExportPC")))
            {
                int i = 0;
                foreach (IPlayableMedia music in medias)
                {
                    if (i >= key)
                        break;
                    ItemSelected.Add(music);
                    i++;
                }
            }
	    // Also reached when TryOperation refuses, since nothing was copied into ItemSelected.
	    if (ItemSelected.Count == 0)
	        return;
          
			ExportMediaToPcTask exportTask = new ExportMediaToPcTask(this, device, ItemSelected, exportFolder, bCreatePLFolder ? (resNode as IMusicNode).Playlist : null);
			ShowTransferProgressWindow(true);
			transferingMask_AsscionTask(exportTask, false, 100);
			exportTask.StatusTextChangedEventHandler += this.transferTask_StatusTextChangedEventHandler;
			exportTask.Completed += ExportMediaToTask_Completed;

			exportTask.Start();
		}

		private void ExportMediaToTask_Completed(object sender, SyncCompletedEventArgs e)
		{
			this.CollectExportCompleted(sender, e, "FoneM_Music_ExporttoPC_Done");
		}

		/// <summary>
		/// A non-playlist node exports each selected Fine row alone. A playlist node shares one map
		/// from media id to track id among all exported items, seeded with -1; each item's Complete
		/// handler fills in its real track id, and the PlaylistExportItem appended last receives
		/// the same map.
		/// </summary>
		private void ExportToiTunes()
		{
			// Stops early when the main page's CheckiTunesIsRight check fails.
			if (!musicMainPage.CheckiTunesIsRight())
			{
				return;
			}
			List<IExportItem> itemSelect = new List<IExportItem>();

			IPlaylist exportPlaylist = (resNode as MusicResNode).Playlist;

			if (exportPlaylist == null)
			{
				foreach (MusicListItem item in this.pvMedia.Items)
				{
					if (item.Music != null && item.Music.ItemState == DataItemState.Fine && ((GCustomListItem)item).Selected)
					{
						MediaExportItem music = new MediaExportItem(item.Music);
						itemSelect.Add(music);
					}
				}
			}
			else
			{
				Dictionary<object, int> itemIdToTrackId = new Dictionary<object, int>();
				foreach (MusicListItem item in this.pvMedia.Items)
				{
					if (((GCustomListItem)item).Selected && item.PlaylistItem != null && item.Music.ItemState == DataItemState.Fine)
					{
						itemIdToTrackId[item.PlaylistItem.MediaId] = -1;

						MediaExportItem music = new MediaExportItem(item.Music);
						music.Tag = itemIdToTrackId;
						music.Complete += exportItem_Complete;
						itemSelect.Add(music);
					}
				}
				PlaylistExportItem playlist = new PlaylistExportItem(exportPlaylist, itemIdToTrackId);
				itemSelect.Add(playlist);
			}

			this.ExportMediaToItuns(device, itemSelect);
		}

		/// <summary>
		/// Replaces the -1 placeholder with the track id assigned on export, keyed by the media id,
		/// in the map shared with the playlist item.
		/// </summary>
		private void exportItem_Complete(object sender, EventArgs e)
		{
			MediaExportItem item = sender as MediaExportItem;

			if (item != null)
			{
				(item.Tag as Dictionary<object, int>)[item.Media.Id] = item.TrackId;
			}
		}

		/// <summary>
		/// Caps the items through TryOperation, returning when it is refused or nothing remains,
		/// and checks free space at iTunesLibraryHelper.ItunesMediaPath before creating the task
		/// and attaching it to the progress mask.
		/// </summary>
		public void ExportMediaToItuns(ZALRELIN.Device.IMobileDevice curDevice, ICollection exportItems)
		{
			List<IExportItem> ItemSelected = new List<IExportItem>();
		   int key;
            if (ZALRELIN.UI.Main.RegisterHelper.TryOperation(ZALRELIN.UI.Main.RegisterHelper.GetCurrentKey("Media"), exportItems.Count, out key, this, device.Connection.DeviceInfo.OSPlatform, GetSourceTag("ExportiTunes")))
            {
                int i = 0;
                foreach (IExportItem music in exportItems)
                {
                    if (i >= key)
                        break;
                    ItemSelected.Add(music);
                    i++;
                }
            }
			else
				return;
			if (ItemSelected.Count == 0)
				return;
			if (!BatchExportTask.CheckExportDiskSpace(this.owner, iTunesLibraryHelper.ItunesMediaPath, ItemSelected))
				return;
			ExportMediaToiTunesTask exportMediaTask = new ExportMediaToiTunesTask(this.owner, curDevice, ItemSelected, false);

			ShowTransferProgressWindow(true);
			transferingMask_AsscionTask(exportMediaTask, false, 100);
			exportMediaTask.Completed += ExportMediaToiTunesTask_Completed;
			exportMediaTask.StatusTextChangedEventHandler += this.transferTask_StatusTextChangedEventHandler;

		}

		private void ExportMediaToiTunesTask_Completed(object sender, SyncCompletedEventArgs e)
		{
			this.CollectExportCompleted(sender, e, "FoneM_Music_ExporttoiTunes_Done");
		}	


		private void OnExportToiTunes(object sender, EventArgs e)
		{
			GACollectHelper.CollectDataByPlatfrom("Music1", "MusicToiTunes", null, device);
			this.CollectClickData("FoneM_Music_ExporttoiTunes");
			ExportToiTunes();
		}

		/// <summary>
		/// Playlist nodes wrap each selected Fine row with the playlist as ExportPlaylistMedia and
		/// pass its title with isPlaylist true; other nodes pass the plain media and an empty name.
		/// Contains skips duplicates, judged for ExportPlaylistMedia by that type's equality.
		/// </summary>
		private void ExportToDevice(IMobileDevice desDevice)
		{
			IPlaylist item = (this.resNode as IMusicNode).Playlist;
			if (item != null)
			{
				List<ExportPlaylistMedia> ItemSelected = new List<ExportPlaylistMedia>();
				for (int i = 0; i < this.pvMedia.SelectedItems.Count; ++i)
				{
					MusicListItem music = this.pvMedia.SelectedItems[i] as MusicListItem;
					if (music.Music != null && music.Music.ItemState == DataItemState.Fine)
					{
						ExportPlaylistMedia exportItem = new ExportPlaylistMedia(music.Music, item);
						if (!ItemSelected.Contains(exportItem))
						{
							ItemSelected.Add(exportItem);
						}
					}
				}
				if (ItemSelected.Count > 0)
				{
					ExportMediaToOtherDevice(device, desDevice, ItemSelected, item.Title, true);
				}
			}
			else
			{
				List<IPlayableMedia> ItemSelected = new List<IPlayableMedia>();
				for (int i = 0; i < this.pvMedia.SelectedItems.Count; ++i)
				{
					MusicListItem music = this.pvMedia.SelectedItems[i] as MusicListItem;
					if (music.Music != null && music.Music.ItemState == DataItemState.Fine)
					{
						if (!ItemSelected.Contains(music.Music))
						{
							ItemSelected.Add(music.Music);
						}
					}
				}
				if (ItemSelected.Count > 0)
				{
					ExportMediaToOtherDevice(device, desDevice, ItemSelected, string.Empty);
				}
			}
		}

		/// <summary>
		/// Export-to-device arguments are kept in these fields because the export itself runs later
		/// in OnEndChecked, after the asynchronous fix check calls back; a second export started
		/// before then overwrites them.
		/// </summary>
		private IMobileDevice sourceDevice;
		private IMobileDevice desDevice;
		private IList exportItems;
		private string playlistName;
		private bool isPlaylist;

		/// <summary>
		/// An offline target first goes through ConnectForm.ShowConnect, which may replace
		/// desDevice by ref; a false result abandons the export. The arguments are then stored and
		/// the fix check starts with OnStartCheck and OnEndChecked as callbacks.
		/// </summary>
		public void ExportMediaToOtherDevice(IMobileDevice sourDevice, IMobileDevice desDevice, IList exportItems, string playlistName, bool isPlaylist = false)
		{
			if (!desDevice.Connection.IsOnline)
			{
				if (!IxtaDor.Connection.ConnectForm.ShowConnect(this.owner, ref desDevice))
					return;
			}
			this.sourceDevice = sourDevice;
			this.desDevice = desDevice;
			this.exportItems = exportItems;
			this.playlistName = playlistName;
			this.isPlaylist = isPlaylist;
			DeviceManagerUtil.IsiPodNeedFix(desDevice, OnStartCheck, OnEndChecked, null, true);
		}

		private void OnStartCheck(object sender, EventArgs e)
		{
			ShowiPodLoadingControl(true);
		}

		/// <summary>
		/// Runs on the UI thread through SafeBeginInvoke and always hides the loading control. Only
		/// a NoNeedFixing result goes on: it caps the stored items with TryOperation and builds an
		/// ExportToOtherDeviceTask from the stored source, target, name and playlist flag.
		/// </summary>
		private void OnEndChecked(DeviceManagerUtil.FixDialogResult result)
		{
			this.SafeBeginInvoke(new MethodInvoker(() =>
				{
					ShowiPodLoadingControl(false);

					if (result == DeviceManagerUtil.FixDialogResult.NoNeedFixing)
					{
						List<object> ItemSelected = new List<object>();
					    int key;
					    if (ZALRELIN.UI.Main.RegisterHelper.TryOperation(ZALRELIN.UI.Main.RegisterHelper.GetCurrentKey("Media"), exportItems.Count, out key, this, device.Connection.DeviceInfo.OSPlatform, GetSourceTag("ToOtherDevice")))
                        {
                            int i = 0;
                            foreach (object music in exportItems)
                            {
                                if (i >= key)
                                    break;
                                ItemSelected.Add(music);
                                i++;
                            }
                        }
					    else
                            return;
					    if (ItemSelected.Count == 0)
					        return;
						ExportToOtherDeviceTask exportMediaToDeviceTask = new ExportToOtherDeviceTask(this.sourceDevice, this.desDevice, (IList)ItemSelected, this.playlistName,
							false, isPlaylist);
						ShowTransferProgressWindow(true);
						transferingMask_AsscionTask(exportMediaToDeviceTask, false, 100);
						exportMediaToDeviceTask.StatusTextChangedEventHandler += this.transferTask_StatusTextChangedEventHandler;
						exportMediaToDeviceTask.Completed += exportMediaToOtherDeviceTask_Complete;
					}
				}));
		}

		/// <summary>
		/// Each device menu item carries its IMobileDevice in Tag, set by
		/// AddToiTunesOrDeviceSubItem; destDevice is stored even when null, which makes the
		/// completion handler skip tracking.
		/// </summary>
		private void OnExportToDevice(object sender, EventArgs e)
		{
			ToolStripItem toolItem = sender as ToolStripItem;

			if (toolItem != null)
			{
				IMobileDevice dev = toolItem.Tag as IMobileDevice;
				this.destDevice = dev;
				if (dev != null)
				{
					ExportToDevice(dev);
				}
			}
		}
		#endregion

		public View ListView
		{
			get { return pvMedia.View; }
		}

		#region 框架样式
		/// <summary>
		/// The shares add up to 1.0 (0.25 + 0.15 + 0.15 + 0.10 + 0.1 + 0.15 + 0.1); hCheck and
		/// hCloudType have none and keep their fixed widths.
		/// </summary>
		private void InitColumnsScale()
		{
			headerScaleDic.Add(hName.Name, 0.25);
			headerScaleDic.Add(hAlbum.Name, 0.15);
			headerScaleDic.Add(hArtist.Name, 0.15);
			headerScaleDic.Add(hTimeLength.Name, 0.10);
			headerScaleDic.Add(hSize.Name, 0.1);
			headerScaleDic.Add(hDate.Name, 0.15);
            headerScaleDic.Add(hStatus.Name, 0.1);

			pvMedia.SizeChanged += pvMedia_SizeChanged;
		}

		void pvMedia_SizeChanged(object sender, EventArgs e)
		{
			pvMediaAdjustWidth();
		}

		/// <summary>
		/// Each proportional column gets its share of the width left after the fixed columns, less
		/// a scaled 3-pixel margin, while totalWidth counts the full share. E.g. width 1000 with
		/// hCheck 40 and hCloudType 50 leaves 910, so hName gets (int)(0.25 * 910) = 227 minus the
		/// margin.
		/// </summary>
		private void pvMediaAdjustWidth()
		{
			// BeginUpdate with EndUpdate in finally batches all the width changes into one
			// repaint, even if a step throws.
			pvMedia.BeginUpdate();
			try
			{
				int totalWidth = 0;
				foreach (GHeaderItem item in this.pvMedia.Columns)
				{
					double d;
					headerScaleDic.TryGetValue(item.Name, out d);
                    if (item == hCheck || item == hCloudType)
                        totalWidth = totalWidth + item.Width;
					else
					{
                        // hCloudType is subtracted only on the IsApplePlatform branch, the only
                        // one where InitPhotoView adds that column.
                        var width = musicMainPage.IsApplePlatform ? pvMedia.Width - hCheck.Width - hCloudType.Width : pvMedia.Width - hCheck.Width;
                        int headWidth = (int)(d * width);
						item.Width = headWidth - Global.Adjust(3);
						totalWidth += headWidth;
					}
				}

                // Any width left over is added to hStatus; Math.Max stops it from shrinking when
                // the rounded shares overshoot.
                hStatus.Width = hStatus.Width + Math.Max(pvMedia.Width - totalWidth, 0);
			}
			finally
			{
				pvMedia.EndUpdate();
			}
		}

		/// <summary>
		/// Rebuilds the columns: the IsApplePlatform branch adds the cloud column and, for the
		/// Music category only, the status column; other platforms get neither. The select-all box
		/// and the cloud icon are parented to their headers and centred, e.g. a 14-pixel box in a
		/// 30-pixel header sits at y = 8.
		/// </summary>
		private void InitPhotoView(View listView = View.Details)
		{
			pvMedia.Columns.Clear();
			if (musicMainPage.IsApplePlatform)
			{
				pvMedia.Columns.AddRange(new GHeaderItem[] { hCheck, hName, hCloudType, hTimeLength, hSize, hArtist, hAlbum, hDate });
				if ((resNode as MusicResNode).MusicPLType == MediaCategoryType.Music)
				{
					pvMedia.Columns.Add(hStatus);
				}
			}
			else
			{
				pvMedia.Columns.AddRange(new GHeaderItem[] { hCheck, hName, hTimeLength, hSize, hArtist, hAlbum, hDate });
			}

			imgCloudtype.Parent = hCloudType;
			imgCloudtype.Location = new Point(3, (hCloudType.Height - imgCloudtype.Height) / 2);
			cbSelectAll.Parent = hCheck;
			cbSelectAll.Location = new Point((hCheck.Width - cbSelectAll.Width) / 2 + Global.Adjust(2), (hCheck.Height - cbSelectAll.Height) / 2);

			pvMedia.BackColor = Color.White;
			pvMedia.View = listView;
			btnDetailsView.Checked = listView == View.Details;
			btnIconView.Checked = !(listView == View.Details);
			pvMedia.FixedItemSize = 40;
			// Headers are clickable for sorting only in the details view; the icon view hides them
			// and pads the grid instead.
			pvMedia.HeaderStyle = listView == View.Details ? ColumnHeaderStyle.Clickable : ColumnHeaderStyle.None;
			pvMedia.Padding = listView == View.Details ? new Padding(0) : new Padding(24, 10, 0, 0);
			pvMedia.CheckBoxes = true;
			pvMedia.CheckBoxSelectMode = true;
			pvMedia.SelectionMode = SelectionMode.MultiExtended;
			pvMedia.BorderSelect = true;
		}

		/// <summary>
		/// Icon mode uses spacing one pixel tighter than details mode and the icon highlight
		/// colors; details mode adds horizontal grid lines. With both flags false only ForeColor
		/// changes.
		/// </summary>
		private void SetViewItemColor(bool isIcon, bool isDetail)
		{
			pvMedia.ForeColor = Color.Black;
			if (isIcon)
			{
				pvMedia.IconSpacing = new Size((int)(15f * AutoScaleDimensions.Width / 96f) - 1, (int)(15f * AutoScaleDimensions.Height / 96f) - 1);
				pvMedia.FrameSelectionBorderColor = Global.FrameSelectionBorderColor;
				pvMedia.FrameSelectionFillColor = Global.FrameSelectionFillColor;
				pvMedia.HotlightBackColor = pvMedia.HighlightBackColor = pvMedia.HighlightNoFocusBackColor = Global.IconHotlightBackColor;
				pvMedia.HighlightForeColor = pvMedia.HighlightNoFocusForeColor = pvMedia.HotlightForeColor = Global.IconHighlightForeColor;
			}
			if (isDetail)
			{
				pvMedia.IconSpacing = new Size((int)(15f * AutoScaleDimensions.Width / 96f), (int)(15f * AutoScaleDimensions.Height / 96f));
				pvMedia.GridLines = ListViewGridLines.Horizontal;
				pvMedia.GridLinesColor = Global.GridLinesColor;
				pvMedia.HighlightBackColor = Global.HighlightBackColor;
				pvMedia.HotlightBackColor = Global.HotlightBackColor;
				pvMedia.HighlightNoFocusBackColor = Global.HighlightNoFocusBackColor;
				pvMedia.HighlightForeColor = Global.HighlightForeColor;
				pvMedia.HighlightNoFocusForeColor = Global.HighlightNoFocusForeColor;
				pvMedia.HotlightForeColor = Global.HotlightForeColor;
			}
		}

		#endregion

		#region Load

		/// <summary>
		/// Playlist nodes load through LoadPlaylistMusic and the listed categories through
		/// LoadAllMusic; any other category loads nothing but still refreshes the buttons.
		/// </summary>
		private void LoadMedias()
		{
			MediaCategoryType type = (resNode as IMusicNode).MusicPLType;
			switch (type)
			{
				case MediaCategoryType.Playlist:
					LoadPlaylistMusic();
					break;
				case MediaCategoryType.Music:
				case MediaCategoryType.Ringtone:
				case MediaCategoryType.VoiceMemo:
				case MediaCategoryType.Podcast:
				case MediaCategoryType.iTunesU:
				case MediaCategoryType.Audiobooks:
					LoadAllMusic();
					break;
			}
			SetButtonStatus();
		}

		/// <summary>
		/// Rebuilds only when the source count differs from syncVersionEx, so an unchanged count
		/// skips the rebuild even if items changed in place. Every 1000 counted items it ends the
		/// update batch, shows progress, pumps messages with Application.DoEvents and resumes
		/// batching.
		/// </summary>
		private void LoadAllMusic()
		{
			int count = musicMainPage.IsApplePlatform ? device.MediaManager.Medias.Count : device.MusicManager.Musics.Count;
			// Dedupe stays enabled whenever the device holds any media, whatever this page shows.
			btnDeDuplicate.Enabled = count > 0;
			if (syncVersionEx == count)
				return;

			// Clear empties the search box without running a search over rows that are about to be
			// replaced.
			Clear();
			pvMedia.BeginUpdate();
			pvMedia.Items.Clear();
			int loadedCount = 0;
			try
			{
				if (musicMainPage.IsApplePlatform)
				{
					loadprogress.Maximum = device.MediaManager.Medias.Count;
					foreach (IPlayableMedia media in device.MediaManager.Medias)
					{
						if (media.ItemState == DataItemState.Fine)
						{
							// On this branch every Fine media is counted, in every category, so
							// progress tracks the whole library against a maximum of Medias.Count.
							loadedCount++;
							loadprogress.Value = loadedCount;
							if (loadedCount % 1000 == 0)
							{
								pvMedia.EndUpdate();
								loadprogress.Visible = true;
								lblStatus.Visible = false;
								emptyControl.Visible = pvMedia.Items.Count == 0;
								Application.DoEvents();
								pvMedia.BeginUpdate();
							}
							// Only media of this page's category become rows; for iTunesU and
							// Podcast the upper-cased extension must also appear in
							// Global.musicSpliter, so other files in those categories are left
							// out.
							if (media.Category == curMediaCateGory)
							{
								if ((curMediaCateGory != MediaCategoryType.iTunesU && curMediaCateGory != MediaCategoryType.Podcast)
									|| Global.musicSpliter.Contains(media.Extension.ToUpper()))
								{
									CreateNewMusicItem(media, null);
								}
							}
						}
					}
				}
				else
				{
					loadprogress.Maximum = device.MusicManager.Musics.Count;
					foreach (IAudio music in device.MusicManager.Musics)
					{
						if (music.ItemState == DataItemState.Fine)
						{
							CreateNewMusicItem(music, null);
							loadedCount++;
							loadprogress.Value = loadedCount;
							if (loadedCount % 1000 == 0)
							{
								pvMedia.EndUpdate();
								loadprogress.Visible = true;
								lblStatus.Visible = false;
								emptyControl.Visible = pvMedia.Items.Count == 0;
								Application.DoEvents();
								pvMedia.BeginUpdate();
							}
						}
					}
				}
			}
			finally
			{
				pvMedia.EndUpdate();
				loadprogress.Visible = false;
				lblStatus.Visible = true;
				// Set in finally so that even a failed load records the count and is not retried
				// until the count changes.
				syncVersionEx = musicMainPage.IsApplePlatform ? device.MediaManager.Medias.Count : device.MusicManager.Musics.Count;
			}
		}

		/// <summary>
		/// Indexes all media by id in a SortedList so each playlist entry is resolved by lookup;
		/// with a repeated id the first media wins, and entries whose id has no media are skipped.
		/// </summary>
		private void LoadPlaylistMusic()
		{
			if ((resNode as IMusicNode).Playlist == null)
				return;
			// A playlist whose entry count still equals syncVersionEx is not rebuilt.
			if (syncVersionEx == (resNode as IMusicNode).Playlist.Items.Count)
				return;

			Clear();
			pvMedia.BeginUpdate();
			pvMedia.Items.Clear();
			int index = 0;
			try
			{
				SortedList<object, IPlayableMedia> mediaDic = new SortedList<object, IPlayableMedia>(musicMainPage.IsApplePlatform ? device.MediaManager.Medias.Count : device.MusicManager.Musics.Count);
				if (musicMainPage.IsApplePlatform)
				{
					foreach (IPlayableMedia media in device.MediaManager.Medias)
					{
						// Only the IsApplePlatform branch filters by Fine; the other branch
						// indexes every music item.
						if (media.ItemState == DataItemState.Fine)
						{
							index++;
							if (index % 1000 == 0)
								Application.DoEvents();
							// SortedList.Add throws on a repeated key, so repeated ids are checked
							// first.
							if (!mediaDic.ContainsKey(media.Id))
								mediaDic.Add(media.Id, media);
						}
					}
				}
				else
				{
					foreach (IPlayableMedia media in device.MusicManager.Musics)
					{
						index++;
						if (index % 1000 == 0)
							Application.DoEvents();
						if (!mediaDic.ContainsKey(media.Id))
							mediaDic.Add(media.Id, media);
					}
				}

				// Progress follows the playlist entries, not the size of the index built above.
				loadprogress.Maximum = (resNode as IMusicNode).Playlist.Items.Count;
				index = 0;
				foreach (IPlaylistItem plItem in (resNode as IMusicNode).Playlist.Items)
				{
					IPlayableMedia media = null;
					mediaDic.TryGetValue(plItem.MediaId, out media);
					if (media != null)
					{
						CreateNewMusicItem(media, plItem);
					}
					index++;
					loadprogress.Value = index;
					if (index % 1000 == 0)
					{
						loadprogress.Visible = true;
						lblStatus.Visible = false;
						pvMedia.EndUpdate();
						emptyControl.Visible = pvMedia.Items.Count == 0;
						Application.DoEvents();
						pvMedia.BeginUpdate();
					}
				}
			}
			finally
			{
				pvMedia.EndUpdate();
				loadprogress.Visible = false;
				lblStatus.Visible = true;
				syncVersionEx = (resNode as IMusicNode).Playlist.Items.Count;
			}
		}

		private void item_EditID3Click(object sender, EventArgs e)
		{
			SensorsHelper.TrackerEvent("FoneM_Music_Edit", "Source_Func", GetCurrentNodeType());
			if (sender != null)
			{
				// Selects the row whose edit button was clicked, then opens the tag panel for it.
				int index = pvMedia.Items.IndexOf((GCustomListItem)sender);
				pvMedia.SelectedIndex = index;
			}
			pldetails.Visible = true;
			FillID3Info();
		}

		private void item_NewNameEvent(NewNameEventArgs args)
		{
			if (musicMainPage != null)
				musicMainPage.musicItem_NameChangedEvent(args);
		}

		/// <summary>
		/// Each row reports renames and tag-edit requests back to this page; Load fills it from the
		/// media before it is added to pvMedia.
		/// </summary>
		private void CreateNewMusicItem(IPlayableMedia music, IPlaylistItem plItem = null)
		{
			MusicListItem item = new MusicListItem(this, music, plItem);
			item.NewNameEvent += item_NewNameEvent;
			item.EditID3Click += item_EditID3Click;
			item.Load(music);
			pvMedia.Items.Add(item);
		}

		private void item_DoubleClick(object sender, EventArgs e)
		{
			PlaySelectedItem(sender as MusicListItem);
		}

		#endregion

		#region Delete

		/// <summary>
		/// force true deletes from the device (miDelete_Click); false removes from the current
		/// playlist (miRemove_Click). Only visible checked rows are counted, so rows hidden by the
		/// search are not touched.
		/// </summary>
		private void DeleteMusicItems(bool force = false)
		{
			try
			{
				string message = string.Empty;
				int checkedCount = 0;
				foreach (MusicListItem item in pvMedia.Items)
				{
					if (item != null && item.Visible && item.Checked)
						checkedCount++;
				}

				// One checked row gets a singular message naming the device or the node; more get
				// the count, e.g. 3 rows give "these 3 songs".
				if (checkedCount == 1)
				{
					if (force)
					{
						message = ML.GetText("INF_DeleteSingleMusic", "Are you sure you want to delete the selected song on {0}?");
						message = string.Format(message, device.DeviceInfo.DisplayName);
					}
					else
					{
						message = ML.GetText("INF_RemoveSingleMusic", "Are you sure you want to remove the selected song from {0}?");
						message = string.Format(message, resNode.Text);
					}
				}
				else if (force)
				{
					message = ML.GetText("INF_DeleteMusics", "Are you sure you want to delete  these {0} songs on {1}?");
					message = string.Format(message, checkedCount, device.DeviceInfo.DisplayName);
				}
				else
				{
					message = ML.GetText("INF_RemoveMusics", "Are you sure you want to remove  these {0} songs from {1}?");
					message = string.Format(message, checkedCount, resNode.Text);
				}

				// On the IsApplePlatform branch the message warns that cloud files are skipped.
				if (musicMainPage.IsApplePlatform)
				{
					if (!force)
						message += ML.GetText("INF_CloundCannotRemoved", "(Cloud files can't be removed from the playlist.)");
					else
						message += ML.GetText("INF_CloudCannotDelete", "(Cloud files can't be deleted.)");
				}

				List<MusicListItem> deleteItems = new List<MusicListItem>();
				DialogResult result = MsgBox.ShowQuestion(message);
				IPlaylist playlist = (resNode as IMusicNode).Playlist;
				// Any answer other than Yes returns before anything changes or any progress is
				// shown.
				if (result != DialogResult.Yes)
					return;

				ShowTransferProgressWindow(true);
				List<MusicListItem> cloudItems = new List<MusicListItem>();
				if (playlist != null)
				{
					// When the media manager supports IMobileTransaction the changes are batched,
					// and CommitDeleteTransaction in finally commits them even if the loop throws.
					if (musicMainPage.Device.MediaManager is IMobileTransaction)
						((IMobileTransaction)musicMainPage.Device.MediaManager).BeginTransaction();
					try
					{
						// Cloud media go to cloudItems and are never deleted. Checked rows with a
						// PlaylistItem are deleted from the device and every playlist under force,
						// or just dropped from this playlist otherwise; checked rows without one
						// are deleted from the device.
						foreach (MusicListItem item in pvMedia.Items)
						{
							if (DeviceManagerUtil.IsCloudMedia(item.Music))
							{
								cloudItems.Add(item);
							}
							else if (item.PlaylistItem != null && item.Visible && item.Checked)
							{
								ZALRELIN.Common.Loger.WriteLine(string.Format("Delete Music:{0}", item.MusicName + (item.SourceMedia == null ? "" : "." + item.SourceMedia.Extension)));
								if (force)
								{
									deleteItems.Add(item);
									item.DeleteMusic();
									musicMainPage.MediaDeduplicateionUtil.RemoveItem(item.Music);
									RemoveFromAllPlaylists(item);
								}
								else
								{
									item.DeleteFromPlayList();
									deleteItems.Add(item);
								}
								item.Music.Save(null, null);
							}
							else if (item.Visible && item.Checked)
							{
								ZALRELIN.Common.Loger.WriteLine(string.Format("Delete Music:{0}", item.MusicName + (item.SourceMedia == null ? "" : "." + item.SourceMedia.Extension)));
								deleteItems.Add(item);
								item.DeleteMusic();
								musicMainPage.MediaDeduplicateionUtil.RemoveItem(item.Music);
								item.Music.Save(null, null);
							}
						}

						// The playlist's Save carries deleteItems as state so synctask_Completed
						// can remove those rows; only the non-IsApplePlatform branch hooks
						// progress and completion to it.
						if (deleteItems.Count > 0)
						{
							IAsyncTask task = playlist.Save(null, deleteItems);
							if (!musicMainPage.IsApplePlatform)
							{
								((ISyncTaskEvents)task).ProgressChanged += transferingMask_TransferProgressChanged;
								transferingMask_AsscionTask(task, true, 100);
								((ISyncTaskEvents)task).Completed += synctask_Completed;
								string text = ML.GetText("INF_DeletingMusic", "Deleting now,please Wait a moment...");
								transferingMask_TransferContentChanged(text);
							}
						}
					}
					finally
					{
						CommitDeleteTransaction(deleteItems);
					}
				}
				else
				{
					if (musicMainPage.Device.MediaManager is IMobileTransaction)
						((IMobileTransaction)musicMainPage.Device.MediaManager).BeginTransaction();
					try
					{
						foreach (MusicListItem item in pvMedia.Items)
						{
							// Outside a playlist every checked non-cloud row is deleted from the
							// device and from all playlists; checked cloud rows are collected
							// instead.
							if (item.Visible && item.Checked)
							{
								if (!DeviceManagerUtil.IsCloudMedia(item.Music))
								{
									ZALRELIN.Common.Loger.WriteLine(string.Format("Delete Music:{0}", item.MusicName + (item.SourceMedia == null ? "" : "." + item.SourceMedia.Extension)));
									deleteItems.Add(item);
									item.DeleteMusic();
									musicMainPage.MediaDeduplicateionUtil.RemoveItem(item.Music);
									RemoveFromAllPlaylists(item);
								}
								else
								{
									cloudItems.Add(item);
								}
							}
						}

						if (deleteItems.Count > 0 && device != null)
						{
							// MediaManager.Save gets no callback here, so on this branch the rows
							// leave the list through the transaction commit's completion.
							if (musicMainPage.IsApplePlatform)
							{
								device.MediaManager.Save(null, null);
							}
							else
							{
								IAsyncTask task = device.MusicManager.Save(null, deleteItems);
								transferingMask_AsscionTask(task, true, 100);
								((ISyncTaskEvents)task).ProgressChanged += transferingMask_TransferProgressChanged;
								((ISyncTaskEvents)task).Completed += synctask_Completed;
								string text = ML.GetText("INF_DeletingMusic", "Deleting now,please Wait a moment...");
								transferingMask_TransferContentChanged(text);
							}
						}
					}
					finally
					{
						CommitDeleteTransaction(deleteItems);
					}
				}

				// When every skipped row was cloud media and nothing was deleted, the failure is
				// shown now, naming the title for one item; otherwise the count waits in
				// MusicFailCount for synctask_Completed.
				if (cloudItems.Count != 0 && deleteItems.Count == 0)
				{
					string failText = string.Empty;
					if (cloudItems.Count == 1)
					{
						failText = ML.GetText("INF_DeletingMusicFailed1", "The music {0} downloaded from Apple Music cann’t be deleted!");
						failText = string.Format(failText, cloudItems[0].Music.Title);
					}
					else
					{
						failText = ML.GetText("INF_DeletingMusicFailed3", "{0} music delete failed！");
						failText = string.Format(failText, cloudItems.Count);
					}
					MsgBox.ShowInfo(failText);
				}
				else
				{
					MusicFailCount = cloudItems.Count;
				}
			}
			catch (Exception ex)
			{
				ZALRELIN.Common.Loger.Write(ex);
			}
		}

		/// <summary>
		/// Deletes every entry matching the media id in each playlist of the platform's manager and
		/// saves each playlist, including those with no match.
		/// </summary>
		private void RemoveFromAllPlaylists(MusicListItem item)
		{
			IPlaylists playlists = musicMainPage.IsApplePlatform ? device.MediaManager.Playlists : device.MusicManager.Playlists;
			foreach (IPlaylist pl in playlists)
			{
				foreach (IPlaylistItem plItem in pl.Items)
				{
					if (plItem.MediaId.Equals(item.Music.Id))
						plItem.Delete();
				}
				pl.Save(null, null);
			}
		}

		/// <summary>
		/// Does nothing for managers without transactions. With one, a non-empty list is committed
		/// with synctask_Completed as callback and the list as state, while an empty list just
		/// hides the progress window shown before the loop.
		/// </summary>
		private void CommitDeleteTransaction(List<MusicListItem> deleteItems)
		{
			if (musicMainPage.Device.MediaManager is IMobileTransaction)
			{
				if (deleteItems.Count > 0)
				{
					IAsyncTask task = IMobileTransactionHelper.Commit((IMobileTransaction)musicMainPage.Device.MediaManager, new SyncCompletedHandler(synctask_Completed), deleteItems);
					transferingMask_AsscionTask(task, true, 100);
					((ISyncTaskEvents)task).ProgressChanged += transferingMask_TransferProgressChanged;
					string text = ML.GetText("INF_DeletingMusic", "Deleting now,please Wait a moment...");
					transferingMask_TransferContentChanged(text);
				}
				else
				{
					ShowTransferProgressWindow(false);
				}
			}
		}

		/// <summary>
		/// Runs on the UI thread. Delete tracking is recorded unless the sender is an AsyncTask
		/// that is not yet complete; the deleted rows leave the list, and syncVersionEx becomes -1
		/// so the next LoadMedias rebuilds whatever the count.
		/// </summary>
		private void synctask_Completed(object sender, SyncCompletedEventArgs e)
		{
			this.SafeInvoke(new MethodInvoker(() =>
			{
				List<MusicListItem> deleteItems = e.UserState as List<MusicListItem>;
				pvMedia.BeginUpdate();
				AsyncTask task = sender as AsyncTask;
				if (task == null || task.IsCompleted)
					CollectDeleteCompleted(deleteItems);
				try
				{
					if (deleteItems != null)
					{
						foreach (MusicListItem item in deleteItems)
						{
							ZALRELIN.Common.Loger.WriteLine(string.Format("Delete Music:{0} success", item.MusicName));
							pvMedia.Items.Remove(item);
						}
					}
				}
				finally
				{
					pvMedia.EndUpdate();
				}

				syncVersionEx = -1;
				ShowTransferProgressWindow(false);
				// Pending cloud failures are reported once, with the success count when rows were
				// deleted, e.g. "2 music delete successfully, 1 music delete failed", and then
				// cleared.
				if (MusicFailCount != 0)
				{
					string text = string.Empty;
					if (deleteItems.Count != 0)
					{
						text = ML.GetText("INF_DeletingMusicFailed2", "{0} music delete successfully, {1} music delete failed!");
						text = string.Format(text, deleteItems.Count, MusicFailCount);
					}
					else
					{
						text = ML.GetText("INF_DeletingMusicFailed3", "{0} music delete failed！");
						text = string.Format(text, MusicFailCount);
					}
					MsgBox.ShowInfo(text);
					MusicFailCount = 0;
				}
			}));
		}

		#endregion

		#region Events

		private void miPlay_Click(object sender, EventArgs e)
		{
			PlaySelectedItem(null);
		}

		/// <summary>
		/// Shows the duplicate finder modally for this device and the main page's categories; a
		/// full refresh follows only when the form reports NeedReloadDate.
		/// </summary>
		private void btnDeDuplicate_Click(object sender, EventArgs e)
		{
			Dictionary<string, string> contents = new Dictionary<string, string>();
			contents.Add("Transfer_DeduplicateMusic", null);
			GACollectHelper.CollectDataByThread("Do_Transfer", contents);
			CollcetDeduplicateClick();
			DevDuplicateMediasForm form = new DevDuplicateMediasForm(device, musicMainPage == null ? null : musicMainPage.GetCategoryList());
			form.ShowDialog(this);
			if (form.NeedReloadDate)
			{
				btnRefresh_Click(btnRefresh, e);
			}
		}

		/// <summary>
		/// Flags the main page as refreshing before asking it to reload the media data.
		/// </summary>
		private void btnRefresh_Click(object sender, EventArgs e)
		{
			SensorsHelper.TrackerEvent("FoneM_Music_Click_Refresh", "Source", GetCurrentNodeType());
			musicMainPage.isRefresh = true;
			musicMainPage.LoadMediaData(true);
		}

		/// <summary>
		/// Toolbar delete follows the node: outside a playlist it deletes from the device, inside
		/// one it only removes rows from the playlist.
		/// </summary>
		private void btnDelete_Click(object sender, EventArgs e)
		{
			if ((resNode as MusicResNode).Playlist == null)
				miDelete_Click(sender, e);
			else
				miRemove_Click(sender, e);
		}

		/// <summary>
		/// Every time the page becomes visible the list is reloaded, which costs little when
		/// syncVersionEx still matches.
		/// </summary>
		private void MusicPage_VisibleChanged(object sender, EventArgs e)
		{
			if (Visible)
			{
				LoadMedias();
			}
		}

		/// <summary>
		/// Select-all selects or clears every row in one update batch, following the box's new
		/// state.
		/// </summary>
		private void cbSelectAll_Click(object sender, EventArgs e)
		{
			pvMedia.BeginUpdate();
			try
			{
				if (cbSelectAll.Checked)
					pvMedia.SelectAll();
				else
					pvMedia.ClearSelected();
			}
			finally
			{
				pvMedia.EndUpdate();
			}
		}

		/// <summary>
		/// Ctrl+A selects all rows and then updates the buttons.
		/// </summary>
		private void pvMedia_KeyDown(object sender, KeyEventArgs e)
		{
			if ((Control.ModifierKeys & Keys.Control) == Keys.Control && e.KeyCode == Keys.A)
			{
				pvMedia.SelectAll();
				SetButtonStatus();
			}
		}

		/// <summary>
		/// Ends any in-place edit on the previously tracked row before tracking the new one; with
		/// no selected row the old reference stays, but buttons and the tag panel are still
		/// refreshed.
		/// </summary>
		private void pvMedia_SelectedIndexChanged(object sender, EventArgs e)
		{
			GPhotoView view = sender as GPhotoView;
			if (view != null && view.SelectedItem != null)
			{
				if (selectedMusicItem != null)
					selectedMusicItem.EndEdit(true);
				selectedMusicItem = view.SelectedItem as MusicListItem;
			}
			SetButtonStatus();
			FillID3Info();
		}

		/// <summary>
		/// Ignored with no rows, on column 0, and on the status and check columns. The clicked
		/// column turns its direction, starting at Ascending when it had none, and every other
		/// column is cleared so only one column is sorted.
		/// </summary>
		private void pvMedia_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			if (pvMedia.Items.Count < 1 || e.Column == 0)
				return;

			GHeaderItem column = pvMedia.Columns[e.Column];
			if (column == null || column == hStatus || column == hCheck)
				return;

			column.SpinSortDirection();
			if (column.SortDirection == SortOrder.None)
				column.SortDirection = SortOrder.Ascending;
			SortOrder order = column.SortDirection;

			foreach (GHeaderItem item in pvMedia.Columns)
			{
				if (item != column)
					item.SortDirection = SortOrder.None;
			}

			// GetCdtType decides whether the comparer reads typed values or the sub-item text.
			ColumDataType cdtType = GetCdtType(column);
			pvMedia.Sort(new MusicListViewComparer(e.Column, cdtType, order));
		}

		/// <summary>
		/// Time compares as double duration, size as long, date as DateTime added time; every other
		/// column compares as text.
		/// </summary>
		private ColumDataType GetCdtType(GHeaderItem item)
		{
			ColumDataType cdtType = ColumDataType.cdtOthers;
			if (item == hTimeLength)
				cdtType = ColumDataType.cdtDouble;
			else if (item == hSize)
				cdtType = ColumDataType.cdtLong;
			else if (item == hDate)
				cdtType = ColumDataType.cdtDatdTime;
			return cdtType;
		}

		/// <summary>
		/// Details view gets clickable headers and no padding, icon view hidden headers and a 24/10
		/// pixel offset; each switch is recorded with its own event.
		/// </summary>
		private void pvMedia_ViewChanged(object sender, EventArgs e)
		{
			string sensorsEvent = string.Empty;
			if (pvMedia.View == View.Details)
			{
				pvMedia.HeaderStyle = ColumnHeaderStyle.Clickable;
				pvMedia.Padding = new Padding(0);
				sensorsEvent = "FoneM_Music_Click_ListView";
			}
			else
			{
				pvMedia.HeaderStyle = ColumnHeaderStyle.None;
				pvMedia.Padding = new Padding(24, 10, 0, 0);
				sensorsEvent = "FoneM_Music_Click_CoverView";
			}
			SensorsHelper.TrackerEvent(sensorsEvent, "Source_Func", GetCurrentNodeType());
		}

		/// <summary>
		/// Unhooks the search handler while blanking the text so the reset runs no search, then
		/// hooks it again.
		/// </summary>
		public void Clear()
		{
			searchBar.SearchTextChanged -= searchBar_SearchTextChanged;
			searchBar.Text = string.Empty;
			searchBar.SearchTextChanged += searchBar_SearchTextChanged;
		}

		private void searchBar_SearchTextChanged(object sender, EventArgs e)
		{
			SetSearch();
		}

		/// <summary>
		/// Counts checked-and-visible rows, visible rows, selected size and total size in one pass;
		/// export and delete are enabled only with storage present and at least one checked row.
		/// </summary>
		public void SetButtonStatus()
		{
			sdCardExists = device.IsStorageExists;
			long selectedSize = 0;
			long totalSize = 0;
			bool canExport = true;
			int checkedCount = 0;
			int visibleCount = 0;
			foreach (MusicListItem item in pvMedia.Items)
			{
				if (item.Checked && item.Visible)
					checkedCount++;
				if (item.Visible)
					visibleCount++;
				if (item.Music != null && item.Music.ItemState != DataItemState.Deleted && item.Visible && item.Checked)
					selectedSize += item.Music.Size;
				totalSize += item.Music.Size;
			}

			bool enable = sdCardExists && checkedCount > 0;
			btnExport.Enabled = enable && canExport;
			btnDelete.Enabled = enable;
			bool isEmpty = pvMedia.Items.Count == 0;
			emptyControl.Visible = isEmpty;
			imghLine.Visible = isEmpty || btnIconView.Checked;
			// The no-storage message is shown only when storage is missing and the list is empty;
			// otherwise the description is cleared.
			emptyControl.Description = !sdCardExists && isEmpty ? ML.GetText("INF_NosdCardExists", "SD card is unavaliable.please install SD card firstly.") : string.Empty;
			btnAdd.Enabled = sdCardExists;

			// Select-all shows Checked when every visible row is checked, Unchecked with none and
			// Indeterminate between, e.g. 3 of 3 visible gives Checked and 1 of 3 Indeterminate.
			if (checkedCount > 0 && checkedCount == visibleCount)
				cbSelectAll.CheckState = CheckState.Checked;
			else if (checkedCount == 0)
				cbSelectAll.CheckState = CheckState.Unchecked;
			else
				cbSelectAll.CheckState = CheckState.Indeterminate;

			string status = string.Empty;
			// The status line counts every row, including rows hidden by the search, and gives the
			// size of checked rows or of all rows.
			if (checkedCount > 0)
				status = string.Format(ML.GetText("INF_SelectItemsCount", "{0} of {1} item(s),{2}"), checkedCount, pvMedia.Items.Count, Global.GetFileSizeStr(selectedSize));
			else
				status = string.Format(ML.GetText("INF_AllCount", "{0} items, {1}"), pvMedia.Items.Count, Global.GetFileSizeStr(totalSize));
			lblStatus.Text = status;
		}

		/// <summary>
		/// Switching view recolors the rows for the new mode and re-applies the current search,
		/// which also re-sorts.
		/// </summary>
		private void btnDetailsView_CheckedChanged(object sender, EventArgs e)
		{
			if (btnDetailsView.Checked)
				SetViewItemColor(false, true);
			else
				SetViewItemColor(true, false);
			SetSearch();
		}

		private void searchBar_GotFocus(object sender, EventArgs e)
		{
			SensorsHelper.TrackerEvent("FoneM_Music_Click_Search", "Source_Func", GetCurrentNodeType());
		}

		private void butDetails_Click(object sender, EventArgs e)
		{
			pldetails.Visible = false;
		}

		private void miFixMusix_Click(object sender, EventArgs e)
		{
			pldetails.Visible = true;
			FillID3Info();
		}

		public void SetSearch()
		{
			// The trimmed search text goes through Global.SBCToDBC before matching.
			string findText = Global.SBCToDBC(searchBar.Text.Trim());
			Search(findText);
		}

		/// <summary>
		/// A row stays visible when the text is empty or found case-insensitively in its title,
		/// album or artist, e.g. "roc" matches album "Rock Mix"; null fields never match.
		/// </summary>
		public void Search(string findText)
		{
			pvMedia.BeginUpdate();
			try
			{
				foreach (GControl control in pvMedia.GControls)
				{
					MusicListItem item = control as MusicListItem;
					if (item == null)
						continue;

					string title = item.Music.Title;
					string album = item.Music.Album;
					string artist = item.Music.Artist;
					if (string.IsNullOrEmpty(findText)
						|| (!string.IsNullOrEmpty(title) && title.IndexOf(findText, StringComparison.CurrentCultureIgnoreCase) >= 0)
						|| (!string.IsNullOrEmpty(album) && album.IndexOf(findText, StringComparison.CurrentCultureIgnoreCase) >= 0)
						|| (!string.IsNullOrEmpty(artist) && artist.IndexOf(findText, StringComparison.CurrentCultureIgnoreCase) >= 0))
					{
						item.Visible = true;
					}
					else
					{
						item.Visible = false;
					}
				}
				// Sort and SetButtonStatus run inside the same update batch, so counts and order
				// reflect the new visibility.
				Sort();
				SetButtonStatus();
			}
			finally
			{
				pvMedia.EndUpdate();
			}
		}

		/// <summary>
		/// Re-applies the sort of whichever column holds a direction; nothing happens when no
		/// column is sorted.
		/// </summary>
		private void Sort()
		{
			int index;
			SortOrder order;
			if (GetCurrentSort(out index, out order))
			{
				GHeaderItem column = pvMedia.Columns[index];
				if (column == null)
					return;
				ColumDataType cdtType = GetCdtType(column);
				pvMedia.Sort(new MusicListViewComparer(index, cdtType, order));
			}
		}

		/// <summary>
		/// Scans columns left to right for the first with a direction; index is its position, or -1
		/// with None when no column is sorted.
		/// </summary>
		private bool GetCurrentSort(out int index, out SortOrder order)
		{
			index = 0;
			foreach (GHeaderItem column in pvMedia.Columns)
			{
				if (column.SortDirection != SortOrder.None)
				{
					order = column.SortDirection;
					return true;
				}
				index++;
			}
			index = -1;
			order = SortOrder.None;
			return false;
		}

		private bool selectPodcastsNode
		{
			get { return (resNode as IMusicNode).MusicPLType == MediaCategoryType.Podcast; }
		}

		/// <summary>
		/// Adds the export-to-library entry unless Global.hasBeyond1015System is true, then one
		/// entry per other connected device whose platform ConnectionFilter supports and is not
		/// Unknown, tagged with that device.
		/// </summary>
		private void AddToiTunesOrDeviceSubItem(ToolStripItemCollection dropDownItems)
		{
			if (!Global.hasBeyond1015System)
			{
				string text = ML.GetText("INF_ExportITunes", "Export to iTunes");
				Global.addItemToItems(dropDownItems, text, OnExportToiTunes);
			}

			ToolStripSeparator separator = null;
			if (ZALRELIN.Device.Management.DeviceManager.Devices.Count > 1)
			{
				separator = new ToolStripSeparator();
				dropDownItems.Add(separator);
			}

			// The separator is added when more than one device exists and hidden when no device
			// entry follows it.
			int deviceCount = 0;
			foreach (IMobileDevice dev in ZALRELIN.Device.Management.DeviceManager.Devices)
			{
				if (device != dev && ConnectionFilter.IsSupportPlatform(dev.Connection.DeviceInfo.OSPlatform) && dev.Connection.DeviceInfo.OSPlatform != MobilePlatformID.Unknown)
				{
					string text = string.Format(ML.GetText("INF_ExportTo ", "Export to ") + " {0}", dev.DeviceInfo.DisplayName);
					// When the client language code is Japanese the device name comes before the
					// phrase instead of after it.
					if (Syromex.CBS.CustomizeClient.LanguageCode == Syromex.CBS.LanguageCode.Japanese)
					{
						text = string.Format("{0} " + ML.GetText("INF_ExportTo ", "Export to "), dev.DeviceInfo.DisplayName);
					}
					Global.addItemToItems(dropDownItems, text, OnExportToDevice).Tag = dev;
					deviceCount++;
				}
			}

			if (separator != null)
				separator.Visible = deviceCount > 0;
		}

		/// <summary>
		/// Rebuilds the playlist and export submenus on every opening; the menu is cancelled when
		/// nothing is selected or the node is not an IMusicNode.
		/// </summary>
		private void mainMenu_Opening(object sender, CancelEventArgs e)
		{
			if (pvMedia.SelectedItems.Count == 0)
				e.Cancel = true;
			pvMedia.Focus();

			IMusicNode musicNode = resNode as IMusicNode;
			if (musicNode == null)
				e.Cancel = true;

			// Add to playlist is offered for the Music category and for real playlists; the
			// current playlist is left out of the targets.
			if (musicNode.MusicPLType == MediaCategoryType.Music || (musicNode.Playlist != null && musicNode.MusicPLType == MediaCategoryType.Playlist))
			{
				miAddToPlaylist.DropDownItems.Clear();
				miAddToPlaylist.TextImageRelation = TextImageRelation.TextBeforeImage;
				IPlaylists playlists = musicMainPage.IsApplePlatform ? device.MediaManager.Playlists : device.MusicManager.Playlists;
				if (playlists != null)
				{
					foreach (IPlaylist playlist in playlists)
					{
						if (playlist != (resNode as IMusicNode).Playlist)
						{
							Global.addItemToItems(miAddToPlaylist.DropDownItems, playlist.Title, item_DropDownItemClicked).Tag = playlist;
						}
					}
				}
				ToolStripSeparator separator = new ToolStripSeparator();
				// The separator is added only when existing playlists were listed; the New
				// Playlist item, with no Tag, always comes last, which item_DropDownItemClicked
				// uses to tell it apart.
				if (miAddToPlaylist.DropDownItems.Count > 0)
					miAddToPlaylist.DropDownItems.Add(separator);
				Global.addItemToItems(miAddToPlaylist.DropDownItems, ML.GetText("INF_NewPlayList", "New Playlist"), item_DropDownItemClicked);
			}
			else
			{
				miAddToPlaylist.Visible = Separator3.Visible = false;
			}

			miExport.DropDownItems.Clear();
			string exportPCText = ML.GetText("INF_ExportToPC", "My Computer");
			Global.addItemToItems(miExport.DropDownItems, exportPCText, miExportPC_Click);
			AddToiTunesOrDeviceSubItem(miExport.DropDownItems);

			int selectedCount = pvMedia.SelectedItems.Count;
			bool hasSelection = selectedCount > 0;
			btnExport.Enabled = miExport.Enabled = hasSelection;
			miAddToPlaylist.Enabled = hasSelection;
			miDelete.Enabled = hasSelection;
			miRename.Enabled = selectedCount == 1;
			miProperty.Enabled = selectedCount == 1;
			miRemove.Enabled = hasSelection;

			// A row being renamed in place cannot be added to a playlist or renamed again.
			if (selectedCount == 1 && ((MusicListItem)pvMedia.SelectedItems[0]).Editing)
			{
				miAddToPlaylist.Enabled = false;
				miRename.Enabled = false;
			}

			// The tag-edit item and its separator appear only when IsSupportFixMediaInfo holds for
			// the Music category.
			if (!(IsSupportFixMediaInfo() && (resNode as MusicResNode).MusicPLType == MediaCategoryType.Music))
			{
				miFixMusix.Visible = false;
				toolStripSeparator1.Visible = false;
			}
			else
			{
				miFixMusix.Visible = true;
				toolStripSeparator1.Visible = true;
			}
			SetRingtoneMenuItemEnable();
		}

		/// <summary>
		/// Visible only for the Music category; enabled only for exactly one selected row that is
		/// not editing, is Fine, has a non-zero size, and has an extension listed in
		/// RingtoneMakerForm.Filter, compared in lower case.
		/// </summary>
		private void SetRingtoneMenuItemEnable()
		{
			if ((resNode as MusicResNode).MusicPLType == MediaCategoryType.Music)
			{
				miRingtoneMaker.Visible = true;
			}
			else
			{
				miRingtoneMaker.Visible = false;
				return;
			}

			if (pvMedia.SelectedItems.Count != 1)
			{
				miRingtoneMaker.Enabled = false;
				return;
			}

			MusicListItem item = pvMedia.SelectedItems[0] as MusicListItem;
			if (item == null || item.IsEditing || item.Music.ItemState != DataItemState.Fine || item.Music.Size == 0 || string.IsNullOrEmpty(item.Music.Extension))
			{
				miRingtoneMaker.Enabled = false;
				return;
			}
			miRingtoneMaker.Enabled = RingtoneMakerForm.Filter.Contains(item.Music.Extension.ToLower());
		}

		private void miExportPC_Click(object sender, EventArgs e)
		{
			GACollectHelper.CollectDataByPlatfrom("Music1", "MusicExportToPC", null, device);
			CollectClickData("FoneM_Music_ExporttoPC");
			ExportToPc();
		}

		/// <summary>
		/// Sets the selected row's device path as the call ringtone and saves asynchronously;
		/// OnSetRingTone reports the result.
		/// </summary>
		private void miSetPhoneRing_Click(object sender, EventArgs e)
		{
			MusicListItem item = pvMedia.SelectedItem as MusicListItem;
			if (item != null)
			{
				device.Settings.SoundSetting.CallRingtone = item.Music.Path;
				device.Settings.SoundSetting.Save(new SyncCompletedHandler(OnSetRingTone), null);
			}
		}

		private void OnSetRingTone(object sender, SyncCompletedEventArgs e)
		{
			// Calls SafeSetRingTone through SafeInvoke with the same arguments so the message box
			// is shown on the UI thread.
			this.SafeInvoke(new SyncCompletedHandler(SafeSetRingTone), new object[] { sender, e });
		}

		private void SafeSetRingTone(object sender, SyncCompletedEventArgs e)
		{
			if (e.Result == SyncResult.Success)
				MsgBox.ShowInfo(ML.GetText("INF_SetRingToneSuccess", "Congrats! A new ringtone has been set."));
			else
				MsgBox.ShowError(ML.GetText("INF_SetRingToneFailed", "Sorry! Can't set new ringtone"));
		}

		/// <summary>
		/// Sets the selected row's path as the calendar alert ringtone and saves with the same
		/// result report.
		/// </summary>
		private void miSetAlarmRing_Click(object sender, EventArgs e)
		{
			MusicListItem item = pvMedia.SelectedItem as MusicListItem;
			if (item != null)
			{
				device.Settings.SoundSetting.CalendarAlartRingtone = item.Music.Path;
				device.Settings.SoundSetting.Save(new SyncCompletedHandler(OnSetRingTone), null);
			}
		}

		private void miSetNotifyRing_Click(object sender, EventArgs e)
		{
			MusicListItem item = pvMedia.SelectedItem as MusicListItem;
			if (item != null)
			{
				device.Settings.SoundSetting.CallRingtone = item.Music.Path;
				device.Settings.SoundSetting.Save(new SyncCompletedHandler(OnSetRingTone), null);
			}
		}

		/// <summary>
		/// Cloud media are refused with a message; otherwise the row switches into in-place
		/// editing, and the new name comes back through NewNameEvent.
		/// </summary>
		private void miRename_Click(object sender, EventArgs e)
		{
			MusicListItem item = pvMedia.SelectedItem as MusicListItem;
			if (item == null)
				return;
			if (DeviceManagerUtil.IsCloudMedia(item.Music))
			{
				MsgBox.ShowInfo(ML.GetText("INF_RenameCloudtip", "Cloud files can't be renamed."));
				return;
			}
			item.Editing = true;
		}

		private void miDelete_Click(object sender, EventArgs e)
		{
			Dictionary<string, string> contents = new Dictionary<string, string>();
			contents.Add("Transfer_DeleteMedia", null);
			GACollectHelper.CollectDataByThread("Do_Transfer", contents);
			CollectDeleteClick();
			// A single selected row still in edit mode blocks the delete.
			if (pvMedia.SelectedItems.Count == 1)
			{
				MusicListItem item = pvMedia.SelectedItem as MusicListItem;
				if (item != null && item.Editing)
					return;
			}
			DeleteMusicItems(true);
		}

		/// <summary>
		/// Collects the existing titles so Global.GenerateNewName can derive a title from
		/// expectTitle with the "{0}{1}" pattern, then adds it to the platform's playlist
		/// collection.
		/// </summary>
		public IPlaylist CreatePlaylist(string expectTitle)
		{
			List<string> titles = new List<string>();
			IPlaylists playlists = musicMainPage.IsApplePlatform ? device.MediaManager.Playlists : device.MusicManager.Playlists;
			foreach (IPlaylist playlist in playlists)
			{
				titles.Add(playlist.Title);
			}
			string newTitle = Global.GenerateNewName(expectTitle, titles, "{0}{1}");
			return playlists.Add(newTitle);
		}

		/// <summary>
		/// The New Playlist item is recognised by its localized text together with a null Tag; it
		/// creates a playlist holding every selected row and saves it with OnCreatPLSavePlaylist
		/// reporting.
		/// </summary>
		private void item_DropDownItemClicked(object sender, EventArgs e)
		{
			string text = ((ToolStripMenuItem)sender).Text;
			object tag = ((ToolStripMenuItem)sender).Tag;
			ToolStripMenuItem menuItem = (ToolStripMenuItem)sender;
			GACollectHelper.CollectDataByPlatfrom("Music1", "MusicToPlaylist", null, device);

			if (text == ML.GetText("INF_NewPlayList", "New Playlist") && tag == null)
			{
				IPlaylist newPlaylist = CreatePlaylist(ML.GetText("INF_NewPlayList", "New playlist"));
				if (pvMedia.SelectedItems.Count > 0)
				{
					foreach (MusicListItem item in pvMedia.SelectedItems)
					{
						newPlaylist.Items.Add(item.Music.Id);
					}
				}
				newPlaylist.Save(new SyncItemCompletedHandler(OnCreatPLSavePlaylist), newPlaylist);
				return;
			}

			// Other items carry their IPlaylist in Tag; selected media not already in it are
			// appended before saving, so repeats are skipped.
			IPlaylist playlist = menuItem.Tag as IPlaylist;
			if (playlist != null)
			{
				if (pvMedia.SelectedItems.Count > 0)
				{
					foreach (MusicListItem item in pvMedia.SelectedItems)
					{
						bool exists = false;
						foreach (object plItem in playlist.Items)
						{
							if (((IPlaylistItem)plItem).MediaId.Equals(item.Music.Id))
							{
								exists = true;
								break;
							}
						}
						if (!exists)
							playlist.Items.Add(item.Music.Id);
					}
				}
				playlist.Save(null, null);
			}
		}

		/// <summary>
		/// On success the main page adds a node for the new playlist with the current selection
		/// count; on failure a message is shown. Runs on the UI thread.
		/// </summary>
		public void OnCreatPLSavePlaylist(object sender, SyncCompletedEventArgs e)
		{
			this.SafeInvoke(new MethodInvoker(() =>
			{
				IPlaylist playlist = e.UserState as IPlaylist;
				if (e.Status == TaskCompletedStatus.Success && playlist != null && musicMainPage != null)
				{
					AddPlaylistNodeArgs args = new AddPlaylistNodeArgs(playlist, pvMedia.SelectedItems.Count, false);
					musicMainPage.musicPage_AddPlaylistNodeEnent(args);
				}
				if (e.Status == TaskCompletedStatus.Failed)
				{
					MsgBox.ShowInfo(ML.GetText("INF_AddPlayListFailed", "Fail to create playlist"));
				}
			}));
		}

		private void miRemove_Click(object sender, EventArgs e)
		{
			DeleteMusicItems(false);
		}

		private void miProperty_Click(object sender, EventArgs e)
		{
			if (pvMedia.SelectedItems != null && pvMedia.SelectedItems.Count > 0)
			{
				// Uses the tracked selectedMusicItem rather than pvMedia.SelectedItem, and shows
				// its details modally.
				MusicListItem item = selectedMusicItem;
				if (item != null)
				{
					using (MediaDetailsForm form = new MediaDetailsForm(item.Music, device))
					{
						form.ShowDialog(this);
					}
				}
			}
		}

		private void pvMedia_DoubleClick(object sender, EventArgs e)
		{
			PlaySelectedItem(null);
		}

		/// <summary>
		/// Uses the passed row, or else the tracked selection, and plays only rows that are Fine
		/// and visible; the whole list becomes the queue, starting at the row's index.
		/// </summary>
		public void PlaySelectedItem(MusicListItem item = null)
		{
			SensorsHelper.TrackerEvent("FoneM_Music_File_PopUp", "File_Source", GetCurrentNodeType());
			MusicListItem playItem = item != null ? item : selectedMusicItem;
			if (playItem != null && playItem.Music.ItemState == DataItemState.Fine && playItem.Visible)
			{
				Play(new MusicPlayList(pvMedia.Items), playItem.Index);
			}
		}

		private void Play(IMediaPlayList playlist, int index)
		{
			// Plays through the shared instance from AVPlayForm.GetInstance; closing the player
			// records an exit event.
			AVPlayForm player = AVPlayForm.GetInstance();
			player.FormClosed += Player_FormClosed;
			player.Play(playlist, index, device);
		}

		private void Player_FormClosed(object sender, FormClosedEventArgs e)
		{
			SensorsHelper.TrackerEvent("FoneM_Music_File_ExitPopUp", "File_Source", GetCurrentNodeType());
		}

		#endregion

		#region ID3

		/// <summary>
		/// Ignored while the panel is hidden. Otherwise, on the UI thread, it swaps the save and
		/// ignore buttons for the result text and icon, then reloads the thumbnails of the
		/// currently selected row.
		/// </summary>
		internal void SaveID3InfoCompleted(object sender, SaveID3InfoCompletedEventArgs e)
		{
			if (!pldetails.Visible)
				return;

			this.SafeInvoke(new MethodInvoker(() =>
			{
				btnSave.Visible = false;
				btnSave.Enabled = false;
				btnignore.Enabled = false;
				btnignore.Visible = false;
				lbProgressInfo.Visible = true;
				imgStatus.Visible = true;
				if (e.Result == SyncResult.Success)
				{
					lbProgressInfo.Text = ML.GetText("INF_SaveSucessfully", "save sucessfully.");
					imgStatus.SkinName = "ID3OKStatus";
				}
				else
				{
					lbProgressInfo.Text = ML.GetText("INF_FixSaveFailed", "Failed to save.");
					imgStatus.SkinName = "ID3FailureStatus";
				}
				MusicListItem item = pvMedia.SelectedItem as MusicListItem;
				if (item != null)
					ReFillImage(item);
			}));
		}

		/// <summary>
		/// With no selection the panel is closed through a posted butDetails_Click, which
		/// BeginInvoke defers until the current event finishes; a hidden panel is left alone.
		/// </summary>
		public void FillID3Info()
		{
			if (pvMedia.SelectedIndex == -1)
			{
				BeginInvoke(new EventHandler(butDetails_Click), new object[] { this, EventArgs.Empty });
				return;
			}
			if (!pldetails.Visible)
				return;

			MusicListItem item = pvMedia.SelectedItem as MusicListItem;
			SetId3Info(item);
		}

		/// <summary>
		/// Only IIOSMedia can be shown. A zero track or year shows as an empty box, e.g. Year 0
		/// gives "" while 1999 shows 1999; thumbnails are not reloaded while Saving.
		/// </summary>
		private void SetId3Info(MusicListItem item)
		{
			if (item == null)
				return;
			IIOSMedia media = item.ID3FixController.Media as IIOSMedia;
			if (media == null)
				return;

			txtAlbum.Text = media.Album;
			txtArtist.Text = media.Artist;
			id3Title = txtName.Text = media.Title;
			txtTrack.Text = media.TrackNumber.ToString() == "0" ? "" : media.TrackNumber.ToString();
			txtYear.Text = media.Year.ToString() == "0" ? "" : media.Year.ToString();
			cboxGenre.Text = media.Genre;
			if (item.ID3FixController.ID3FixStatus != MediaID3FixStatus.Saving)
				ReFillImage(item);
			InitButonStatus(item);
		}

		/// <summary>
		/// If the thumbnail folder is empty, a 210x210 thumbnail is written there as 1.jpg so the
		/// list loaded below has at least that image; errors are logged and loading goes on.
		/// </summary>
		private void ReFillImage(MusicListItem item)
		{
			string folderPath = item.ID3FixController.MediaThumbnailImageFolderPath;
			if (!string.IsNullOrEmpty(folderPath))
			{
				try
				{
					DirectoryInfo dir = new DirectoryInfo(folderPath);
					if (dir.GetFiles().Length == 0)
					{
						Image thumbnail = item.ID3FixController.GetThumbnailImage(new Size(210, 210));
						if (thumbnail != null)
						{
							Bitmap bitmap = new Bitmap(thumbnail);
							bitmap.Save(folderPath + "/1.jpg");
							thumbnail.Dispose();
						}
					}
				}
				catch (Exception ex)
				{
					ZALRELIN.Common.Loger.WriteLine("ReFillImage:", ex);
				}
			}
			currImgList = GetFolderPathImage(folderPath, item.ID3FixController.MediaThumbnailImagePath);
			FillImage(currImgList, 0);
		}

		/// <summary>
		/// Loads each .jpg scaled to 210x210; the file whose name without extension matches
		/// curThumbFile goes to the front and the rest keep directory order. Unreadable files are
		/// logged and skipped, and a missing folder gives an empty list.
		/// </summary>
		private List<Image> GetFolderPathImage(string folderPath, string curThumbFile)
		{
			List<Image> images = new List<Image>();
			if (string.IsNullOrEmpty(folderPath))
				return images;

			DirectoryInfo dir = new DirectoryInfo(folderPath);
			if (dir.Exists)
			{
				foreach (FileInfo file in dir.GetFiles("*.jpg"))
				{
					try
					{
						Image image = GetImage(file.FullName);
						if (!images.Contains(image))
						{
							if (Path.GetFileNameWithoutExtension(curThumbFile) == Path.GetFileNameWithoutExtension(file.Name))
								images.Insert(0, image);
							else
								images.Add(image);
						}
					}
					catch (Exception ex)
					{
						ZALRELIN.Common.Loger.Write(ex);
					}
				}
			}
			return images;
		}

		/// <summary>
		/// Scales the file into a new 210x210 bitmap and disposes the source, so the file is
		/// released once this returns.
		/// </summary>
		private Image GetImage(string imgPath)
		{
			using (Image source = Image.FromFile(imgPath))
			{
				Size size = new Size(210, 210);
				Bitmap bitmap = new Bitmap(source, size);
				source.Dispose();
				return bitmap;
			}
		}

		/// <summary>
		/// img1 to img4 show up to four images from startIndex, and imgCover the first of them. An
		/// empty slot stays visible only when the one before it holds an image, so at most one
		/// blank slot, usable to add a cover, follows the last image.
		/// </summary>
		private void FillImage(List<Image> allImgae, int startIndex = 0)
		{
			imageStartIndex = startIndex;
			if (allImgae != null && allImgae.Count > 0)
			{
				imgCover.Image = allImgae[startIndex];
				img1.Image = allImgae[startIndex];
				if (allImgae.Count > startIndex + 1)
				{
					img2.Image = allImgae[startIndex + 1];
					img2.Visible = true;
				}
				else
				{
					img2.Image = null;
					img2.Visible = img1.Image != null;
				}
				if (allImgae.Count > startIndex + 2)
				{
					img3.Image = allImgae[startIndex + 2];
					img3.Visible = true;
				}
				else
				{
					img3.Image = null;
					img3.Visible = img2.Image != null;
				}
				if (allImgae.Count > startIndex + 3)
				{
					img4.Image = allImgae[startIndex + 3];
					img4.Visible = true;
				}
				else
				{
					img4.Image = null;
					img4.Visible = img3.Image != null;
				}

				// E.g. 2 images at index 0 fill img1 and img2, img3 shows blank and img4 is
				// hidden; previous shows when startIndex > 0, next when four or more images remain
				// from startIndex.
				btnPrevImg.Visible = startIndex != 0;
				btnNextImg.Visible = allImgae.Count > startIndex + 3;
				return;
			}

			imgCover.Image = null;
			img1.Image = null;
			img2.Image = null;
			img2.Visible = false;
			img3.Image = null;
			img3.Visible = false;
			img4.Image = null;
			img4.Visible = false;
			btnPrevImg.Visible = false;
			btnNextImg.Visible = false;
		}

		/// <summary>
		/// Sets the panel from the row's fix status: a running match shows the query state, a
		/// finished query offers Save and Ignore, a failed query offers only the relabelled Back,
		/// saving locks editing, and the default reports complete info or hides both buttons.
		/// </summary>
		private void InitButonStatus(MusicListItem mediaView)
		{
			switch (mediaView.ID3FixController.ID3FixStatus)
			{
				case MediaID3FixStatus.Wating:
				case MediaID3FixStatus.ID3Fixing:
					// Waiting and fixing change the panel only while IsID3Matching; otherwise the
					// panel keeps its current state.
					if (mediaView.ID3FixController.IsID3Matching)
						SetFixingButonStatus();
					break;
				case MediaID3FixStatus.ID3QueryFinished:
					lbProgressInfo.Visible = false;
					imgStatus.Visible = false;
					btnSave.Visible = true;
					btnSave.Enabled = true;
					btnignore.Visible = true;
					btnignore.Enabled = true;
					btnignore.Text = ML.GetText("INF_FixIgnore", "Ignore");
					SetEidtControlEnabled(true);
					break;
				case MediaID3FixStatus.ID3QueryFailed:
					lbProgressInfo.Visible = false;
					imgStatus.Visible = false;
					btnSave.Visible = false;
					btnSave.Enabled = false;
					btnignore.Visible = true;
					btnignore.Enabled = true;
					btnignore.Text = ML.GetText("INF_FixBack", "Back");
					SetEidtControlEnabled(true);
					break;
				case MediaID3FixStatus.Saving:
					SetEidtControlEnabled(false);
					lbProgressInfo.Visible = true;
					lbProgressInfo.Text = ML.GetText("INF_FixSaving", "Saving");
					imgStatus.Visible = true;
					imgStatus.SkinName = "ID3QueryStatus";
					btnSave.Visible = false;
					btnSave.Enabled = false;
					btnignore.Visible = false;
					btnignore.Enabled = false;
					break;
				default:
					IIOSMedia iosMedia = (IIOSMedia)mediaView.ID3FixController.Media;
					if (mediaView.ID3FixController.IsID3InfoComplete(iosMedia))
					{
						lbProgressInfo.Visible = true;
						lbProgressInfo.Text = ML.GetText("INF_FixMusicInfoNoMissing", "No music info missing.");
						imgStatus.Visible = true;
						imgStatus.SkinName = "ID3OKStatus";
						btnSave.Visible = false;
						btnignore.Visible = false;
					}
					else
					{
						lbProgressInfo.Visible = false;
						imgStatus.Visible = false;
						btnSave.Visible = false;
						btnSave.Enabled = false;
						btnignore.Visible = false;
						btnignore.Enabled = false;
					}
					SetEidtControlEnabled(true);
					break;
			}

			IIOSMedia media = mediaView.ID3FixController.Media as IIOSMedia;
			// Cloud media that are not deleted override every case above with the cannot-identify
			// message and locked fields.
			if (media != null && media.ItemState != DataItemState.Deleted && media.Source == SyncSource.Cloud)
			{
				lbProgressInfo.Visible = true;
				lbProgressInfo.Text = ML.GetText("INF_FixNoSupportType", "Can't identify.");
				imgStatus.Visible = true;
				imgStatus.SkinName = "ID3OKStatus";
				btnSave.Visible = false;
				btnSave.Enabled = false;
				btnignore.Visible = false;
				btnignore.Enabled = false;
				SetEidtControlEnabled(false);
			}
		}

		/// <summary>
		/// Query state: buttons hidden, the progress text and icon shown, and every field and image
		/// locked.
		/// </summary>
		private void SetFixingButonStatus()
		{
			btnSave.Visible = false;
			btnSave.Enabled = false;
			btnignore.Enabled = false;
			btnignore.Visible = false;
			lbProgressInfo.Visible = true;
			lbProgressInfo.Text = ML.GetText("INF_FixQueryTxt", "Accessing Gracenote® Database");
			imgStatus.Visible = true;
			imgStatus.SkinName = "ID3QueryStatus";
			SetEidtControlEnabled(false);
		}

		/// <summary>
		/// Locks or unlocks all tag fields and cover images together.
		/// </summary>
		private void SetEidtControlEnabled(bool isEnabled)
		{
			imgCover.Enabled = isEnabled;
			img1.Enabled = isEnabled;
			img2.Enabled = isEnabled;
			img3.Enabled = isEnabled;
			img4.Enabled = isEnabled;
			cboxGenre.Enabled = isEnabled;
			txtName.Enabled = isEnabled;
			txtArtist.Enabled = isEnabled;
			txtAlbum.Enabled = isEnabled;
			txtYear.Enabled = isEnabled;
			txtTrack.Enabled = isEnabled;
		}

		/// <summary>
		/// Edit state entered by clicking any field or image: Save and Ignore shown and enabled,
		/// status hidden.
		/// </summary>
		private void SetSaveStatu()
		{
			lbProgressInfo.Visible = false;
			imgStatus.Visible = false;
			btnSave.Visible = true;
			btnSave.Enabled = true;
			btnignore.Visible = true;
			btnignore.Text = ML.GetText("INF_FixIgnore", "Ignore");
			btnignore.Enabled = true;
			SetEidtControlEnabled(true);
		}

		/// <summary>
		/// Shown right after SaveID3Info starts; SaveID3InfoCompleted replaces it with the result.
		/// </summary>
		private void SetSavingBtnStatus()
		{
			btnSave.Visible = false;
			btnSave.Enabled = false;
			btnignore.Enabled = false;
			btnignore.Visible = false;
			lbProgressInfo.Visible = true;
			lbProgressInfo.Text = ML.GetText("INF_FixSaving", "Saving...");
			imgStatus.Visible = true;
			imgStatus.SkinName = "ID3QueryStatus";
			SetEidtControlEnabled(false);
		}

		/// <summary>
		/// Used by Ignore and Back: hides the buttons, deletes the selected row's thumbnail folder
		/// and tells its controller to drop the pending tag changes.
		/// </summary>
		private void SetBackStatu()
		{
			lbProgressInfo.Visible = false;
			imgStatus.Visible = false;
			btnSave.Visible = false;
			btnSave.Enabled = false;
			btnignore.Visible = false;
			btnignore.Enabled = false;
			MusicListItem item = pvMedia.SelectedItem as MusicListItem;
			if (item != null)
			{
				cleanImg(item);
				item.ID3FixController.IgnoreMedifyID3Info();
			}
		}

		/// <summary>
		/// Deletes the thumbnail folder with all its contents, when the path is set and the folder
		/// exists.
		/// </summary>
		private void cleanImg(MusicListItem item)
		{
			string folderPath = item.ID3FixController.MediaThumbnailImageFolderPath;
			if (!string.IsNullOrEmpty(folderPath))
			{
				DirectoryInfo dir = new DirectoryInfo(folderPath);
				if (dir.Exists)
					dir.Delete(true);
			}
		}

		/// <summary>
		/// Clicking a filled thumbnail that differs from the cover makes it the cover and enters
		/// edit mode; clicking a blank one opens the file picker; clicking the thumbnail already
		/// used as cover does nothing.
		/// </summary>
		private void Img_Click(object sender, EventArgs e)
		{
			GImage image = sender as GImage;
			if (image == null)
				return;

			if (image.Image != null && imgCover.Image != image.Image)
			{
				imgCover.Image = image.Image;
				ID3InfoEdit_Click(sender, e);
				return;
			}
			if (image.Image == null)
				imgCover_MouseDoubleClick(sender, null);
		}

		private void ID3InfoEdit_Click(object sender, EventArgs e)
		{
			SetSaveStatu();
		}

		/// <summary>
		/// Copies the picked file into a new bitmap and disposes the original so the file is
		/// released; the copy goes first in currImgList and the strip is redrawn from index 0.
		/// </summary>
		private void imgCover_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			try
			{
				openFileDialog1.Multiselect = false;
				openFileDialog1.Filter = "bmp&jpg|*.bmp;*.jpg|All Files|*.*";
				if (openFileDialog1.ShowDialog() == DialogResult.OK)
				{
					Image source = Image.FromFile(openFileDialog1.FileName);
					Image image = new Bitmap(source);
					source.Dispose();
					currImgList.Insert(0, image);
					FillImage(currImgList, 0);
					ID3InfoEdit_Click(sender, e);
				}
			}
			catch (Exception ex)
			{
				ZALRELIN.Common.Loger.WriteLine("imgCover_MouseDoubleClick:", ex);
			}
		}

		/// <summary>
		/// Clicking an empty cover opens the picker, then enters edit mode whether or not a file
		/// was chosen.
		/// </summary>
		private void imgCover_Click(object sender, EventArgs e)
		{
			if (imgCover.Image == null)
			{
				imgCover_MouseDoubleClick(sender, null);
				ID3InfoEdit_Click(sender, e);
			}
		}

		private void txtName_MouseDown(object sender, MouseEventArgs e)
		{
			ID3InfoEdit_Click(sender, e);
		}

		/// <summary>
		/// Builds MediaID3Info from the fields; an empty name puts the previous title back and
		/// stops the save before tracking or any file changes.
		/// </summary>
		private void btnSave_Click(object sender, EventArgs e)
		{
			try
			{
				MusicListItem item = pvMedia.SelectedItem as MusicListItem;
				IIOSMedia media = (IIOSMedia)item.ID3FixController.Media;
				MediaID3Info info = new MediaID3Info();
				info.ID = (int)media.Id;
				info.Album_name = txtAlbum.Text;
				info.AlbumArtist = txtArtist.Text;
				if (string.IsNullOrEmpty(txtName.Text))
				{
					txtName.Text = id3Title;
					return;
				}
				info.Artist = txtArtist.Text;
				info.Track_title = txtName.Text;
				info.Track_trackNum = txtTrack.Text;
				info.Album_year = txtYear.Text;
				info.Album_genre = cboxGenre.Text;

				string coverPath = string.Empty;
				CollectSaveClick(media);
				// With a cover shown, the covers folder is emptied and currImgList rewritten with
				// the chosen cover first, so coverPath points at 1.jpg; the old thumbnail file is
				// deleted. Without a cover, coverPath stays empty.
				if (imgCover.Image != null)
				{
					if (!string.IsNullOrEmpty(item.ID3FixController.CoversPath))
					{
						DirectoryInfo dir = new DirectoryInfo(item.ID3FixController.CoversPath);
						if (dir.Exists)
						{
							foreach (FileInfo file in dir.GetFiles())
							{
								file.Delete();
							}
							currImgList.Remove(imgCover.Image);
							currImgList.Insert(0, imgCover.Image);
							// Image i-1 is written as i.jpg, e.g. three images give 1.jpg (the
							// cover), 2.jpg and 3.jpg.
							for (int i = 1; i <= currImgList.Count; i++)
							{
								currImgList[i - 1].Save(dir.FullName + string.Format("/{0}.jpg", i));
							}
							coverPath = dir.FullName + string.Format("/{0}.jpg", 1);
						}
					}
					FileInfo thumbFile = new FileInfo(item.ID3FixController.MediaThumbnailImagePath);
					if (thumbFile.Exists)
						thumbFile.Delete();
				}
				item.ID3FixController.SaveID3Info(info, coverPath, false);
				SetSavingBtnStatus();
			}
			catch (Exception ex)
			{
				ZALRELIN.Common.Loger.WriteLine("btnSave_Click:", ex);
			}
		}

		private void btnIgnore_Click(object sender, EventArgs e)
		{
			SetBackStatu();
		}

		/// <summary>
		/// Moves the strip back by one; the button is visible only when imageStartIndex is above 0,
		/// so the index stays in range.
		/// </summary>
		private void gbtnPrevImg_Click(object sender, EventArgs e)
		{
			FillImage(currImgList, --imageStartIndex);
		}

		/// <summary>
		/// Moves the strip forward by one; the button is visible only when four or more images
		/// remain, so all four slots stay in range.
		/// </summary>
		private void gbtnNextImg_Click(object sender, EventArgs e)
		{
			FillImage(currImgList, ++imageStartIndex);
		}

		#endregion

		/// <summary>
		/// Calls pvMedia.Update before handing out the live row collection.
		/// </summary>
		public ICollection Items
		{
			get
			{
				pvMedia.Update();
				return pvMedia.Items;
			}
		}

		public bool ID3EditPanelShow
		{
			get { return pldetails.Visible; }
		}

		public MediaCategoryType curMediaCateGory
		{
			get { return (resNode as MusicResNode).MusicPLType; }
		}

		/// <summary>
		/// True only when the node holds a playlist whose IsSmart is set; InitToolButton uses it to
		/// hide editing buttons.
		/// </summary>
		public bool IsSmartPlaylist
		{
			get { return (resNode as MusicResNode).Playlist != null && (resNode as MusicResNode).Playlist.IsSmart; }
		}

		#region Collect

		/// <summary>
		/// Trigger_Func is "Transfer_Process" when RegisterHelper reports Registered, "Buy_PopUp"
		/// otherwise.
		/// </summary>
		private void CollectClickData(string sensorsEvent)
		{
			string nodeType = GetCurrentNodeType();
			string trigger = string.Empty;
			if (ZALRELIN.UI.Main.RegisterHelper.Registered)
				trigger = "Transfer_Process";
			else
				trigger = "Buy_PopUp";
			Dictionary<string, object> properties = new Dictionary<string, object>
			{
				{ "Source_Func", nodeType },
				{ "Trigger_Func", trigger }
			};
			SensorsHelper.TrackerEvent(sensorsEvent, properties);
		}

		/// <summary>
		/// Maps SyncResult to Cancel, Success or Fail, leaving it empty for any other value. For a
		/// TransferTask whose Tag contains "AddFolder" it records total size and count as an
		/// add-folder event; otherwise the size as an add-file event.
		/// </summary>
		private void CollectAddFileCompleted(object sender, SyncCompletedEventArgs e)
		{
			Dictionary<string, string> contents = new Dictionary<string, string>();
			contents.Add("Transfer_TransMedia_State", e.Status.ToString());
			GACollectHelper.CollectDataByThread("Do_Transfer", contents);

			string result = string.Empty;
			switch (e.Result)
			{
				case SyncResult.Canceled:
					result = "Cancel";
					break;
				case SyncResult.Success:
					result = "Success";
					break;
				case SyncResult.Failed:
					result = "Fail";
					break;
			}

			if (sender is TransferTask)
			{
				TransferTask task = sender as TransferTask;
				double duration = e.ElapsedTime.TotalMilliseconds;
				long totalSize = task.TotalSize;
				int totalCount = task.TotalCount;
				string nodeType = GetCurrentNodeType();
				string errorText = e.ErrorText;
				string errorCode = e.ErrorCode.ToString();
				Dictionary<string, object> properties = new Dictionary<string, object>
				{
					{ "Result", result },
					{ "Duration", duration },
					{ "Details", nodeType },
					{ "Fail_Msg", errorText },
					{ "Fail_Code", errorCode }
				};
				if (task.Tag.Contains("AddFolder"))
				{
					properties.Add("Total_Size", totalSize);
					properties.Add("Total_Num", totalCount);
					SensorsHelper.TrackerEvent("FoneM_Music_AddFolder_Done", properties);
					return;
				}
				properties.Add("File_Size", totalSize);
				SensorsHelper.TrackerEvent("FoneM_Music_AddFile_Done", properties);
			}
		}

		/// <summary>
		/// Totals are read from ExportMediaToiTunesTask or ExportMediaToPcTask; any other sender
		/// reports 0 for both.
		/// </summary>
		private void CollectExportCompleted(object sender, SyncCompletedEventArgs e, string sensorsEvent)
		{
			string errorText = e.ErrorText;
			int errorCode = e.ErrorCode;
			double duration = e.ElapsedTime.TotalMilliseconds;
			string nodeType = GetCurrentNodeType();
			int totalCount = 0;
			long totalSize = 0;
			if (sender is ExportMediaToiTunesTask)
			{
				ExportMediaToiTunesTask task = sender as ExportMediaToiTunesTask;
				totalCount = task.TotalCount;
				totalSize = task.TotalSize;
			}
			else if (sender is ExportMediaToPcTask)
			{
				ExportMediaToPcTask task = sender as ExportMediaToPcTask;
				totalCount = task.TotalCount;
				totalSize = task.TotalSize;
			}

			string result = string.Empty;
			switch (e.Result)
			{
				case SyncResult.Canceled:
					result = "Cancel";
					break;
				case SyncResult.Success:
					result = "Success";
					break;
				case SyncResult.Failed:
					result = "Fail";
					break;
			}

			Dictionary<string, object> properties = new Dictionary<string, object>
			{
				{ "Fail_Msg", errorText },
				{ "Fail_Code", errorCode },
				{ "Duration", duration },
				{ "Result", result },
				{ "Details", nodeType },
				{ "Total_Num", totalCount },
				{ "Total_Size", totalSize }
			};
			SensorsHelper.TrackerEvent(sensorsEvent, properties);
		}

		private void CollectDeleteClick()
		{
			Dictionary<string, string> contents = new Dictionary<string, string>();
			contents.Add("Transfer_DeleteMedia", null);
			GACollectHelper.CollectDataByThread("Do_Transfer", contents);
			SensorsHelper.TrackerEvent("FoneM_Music_Click_Delete", "Source_Func", GetCurrentNodeType());
		}

		/// <summary>
		/// Sums FileSize over the deleted rows for the delete-done event.
		/// </summary>
		private void CollectDeleteCompleted(List<MusicListItem> lists)
		{
			int totalCount = lists.Count;
			long totalSize = 0;
			foreach (MusicListItem item in lists)
			{
				totalSize += item.FileSize;
			}
			Dictionary<string, object> properties = new Dictionary<string, object>
			{
				{ "Total_Num", totalCount },
				{ "Total_Size", totalSize }
			};
			SensorsHelper.TrackerEvent("FoneM_Music_Delete_Done", properties);
		}

		private void CollcetDeduplicateClick()
		{
			Dictionary<string, string> contents = new Dictionary<string, string>();
			contents.Add("Transfer_DeduplicateMusic", null);
			GACollectHelper.CollectDataByThread("Do_Transfer", contents);
			SensorsHelper.TrackerEvent("FoneM_Music_Click_Deduplicate", (Dictionary<string, object>)null);
		}

		private void CollectRingtoneMakerClick()
		{
			Dictionary<string, string> contents = new Dictionary<string, string>();
			contents.Add("Transfer_RingtoneMaker", null);
			GACollectHelper.CollectDataByThread("Do_Transfer", contents);
			SensorsHelper.TrackerEvent("FoneM_Music_Click_RingtoneMaker", (Dictionary<string, object>)null);
		}

		/// <summary>
		/// Lists changed fields by comparing the media with the boxes; null against an empty box is
		/// no change, e.g. a null Title with an empty txtName is skipped. Year and Track compare
		/// string forms, with 0 against empty not counted.
		/// </summary>
		private void CollectSaveClick(IIOSMedia media)
		{
			List<string> editTypes = new List<string>();
			if (media.Title != txtName.Text && (media.Title != null || txtName.Text != ""))
				editTypes.Add("Name");
			if (media.AlbumArtist != txtArtist.Text && (media.AlbumArtist != null || txtArtist.Text != ""))
				editTypes.Add("Artist");
			if (media.Album != txtAlbum.Text && (media.Album != null || txtAlbum.Text != ""))
				editTypes.Add("Album");
			if (media.Genre != cboxGenre.Text && (media.Genre != null || cboxGenre.Text != ""))
				editTypes.Add("Genre");
			if (media.Year.ToString() != txtYear.Text && (txtYear.Text != "" || media.Year != 0))
				editTypes.Add("Year");
			if (media.TrackNumber.ToString() != txtTrack.Text && (txtTrack.Text != "" || media.TrackNumber != 0))
				editTypes.Add("Track");

			string editType = string.Empty;
			// Each name is followed by a comma, e.g. "Name,Year,".
			foreach (string type in editTypes)
			{
				editType = editType + type + ",";
			}
			string nodeType = GetCurrentNodeType();
			Dictionary<string, object> properties = new Dictionary<string, object>
			{
				{ "Source_Func", nodeType },
				{ "Edit_Type", editType }
			};
			SensorsHelper.TrackerEvent("FoneM_Music_Edit_Done", properties);
		}

		#endregion

		protected override void OnLanguageChanged(EventArgs args)
		{
			base.OnLanguageChanged(args);
			hName.Text = ML.GetText("INF_Name", "Name");
			hTimeLength.Text = ML.GetText("INF_Time", "Time");
			hSize.Text = ML.GetText("INF_Size", "Size");
			hDate.Text = ML.GetText("INF_DateCreated", "Date created");
            hStatus.Text = ML.GetText("INF_Fix", "Fix");

			miExport.Text = ML.GetText("INF_Export", "Export");
			miRename.Text = ML.GetText("INF_Rename", "Rename");
			miDelete.Text = ML.GetText("INF_Delete", "Delete");
			hArtist.Text = ML.GetText("INF_Artist", "Artist");
			hAlbum.Text = ML.GetText("INF_Album", "Album");
		}

		/// <summary>
		/// Forwards to the column-click handler as column 2, which is hCloudType's position in the
		/// IsApplePlatform column order.
		/// </summary>
		private void imgCloudtype_Click(object sender, EventArgs e)
		{
			pvMedia_ColumnClick(hCloudType, new ColumnClickEventArgs(2));
		}

		/// <summary>
		/// Picks the first selected row passing the same checks as SetRingtoneMenuItemEnable; with
		/// none, the ringtone form opens with null media.
		/// </summary>
		private void btnRingtoneMaker_Click(object sender, EventArgs e)
		{
			IPlayableMedia media = null;
			foreach (MusicListItem item in pvMedia.SelectedItems)
			{
				if (item != null && !item.IsEditing && item.Music != null && item.Music.ItemState == DataItemState.Fine
					&& item.Music.Size > 0 && !string.IsNullOrEmpty(item.Music.Extension)
					&& RingtoneMakerForm.Filter.Contains(item.Music.Extension.ToLower()))
				{
					media = item.Music;
					break;
				}
			}
			Dictionary<string, string> contents = new Dictionary<string, string>();
			contents.Add("Transfer_RingtoneMaker", null);
			GACollectHelper.CollectDataByThread("Do_Transfer", contents);
			CollectRingtoneMakerClick();
			RingtoneMakerForm.ShowRingtoneForm(this, media);
		}

		#region Designer

		private System.ComponentModel.IContainer components;
		private GButton btnDeDuplicate;
		private GHeaderItem hCheck;
		private GHeaderItem hName;
		private GHeaderItem hTimeLength;
		private GHeaderItem hSize;
		private GHeaderItem hArtist;
		private GHeaderItem hAlbum;
		private GHeaderItem hDate;
		private GHeaderItem hStatus;
		private GHeaderItem hCloudType;
		private ContextMenuStrip mainMenu;
		protected ToolStripMenuItem miExport;
		protected ToolStripMenuItem miRename;
		protected ToolStripMenuItem miDelete;
		protected ToolStripSeparator Separator3;
		protected ToolStripMenuItem miAddToPlaylist;
		protected ToolStripMenuItem miRemove;
		protected ToolStripSeparator Separator4;
		protected ToolStripMenuItem miProperty;
		private GPanel pldetails;
		private GImage imgCover;
		private GButton btnSave;
		private GLabel label1;
		private GLabel label2;
		private GLabel label3;
		private GLabel label4;
		private GLabel label5;
		private GLabel label6;
		private GImage img4;
		private GImage img3;
		private GImage img2;
		private GImage img1;
		private GButton btnPrevImg;
		private GButton btnNextImg;
		private GPanel plDetailsTitle;
		private GLabel lbDetails;
		private GButton butDetails;
		private GLabel lbProgressInfo;
		private GButton btnignore;
		private GImage imgStatus;
		private NoneBorderSkinTextBox txtTrack;
		private NoneBorderSkinTextBox txtYear;
		private NoneBorderGComboBox cboxGenre;
		private NoneBorderSkinTextBox txtAlbum;
		private NoneBorderSkinTextBox txtArtist;
		private NoneBorderSkinTextBox txtName;
		private OpenFileDialog openFileDialog1;
		private ToolStripMenuItem miFixMusix;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripSeparator toolStripSeparator2;
		private GImage imgCloudtype;
		private GImage imghLine;
		private GImage gImage1;
		private GButton btnRingtoneMaker;
		private ToolStripMenuItem miRingtoneMaker;
		private GLabel lblSplit;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout; the column list set here is replaced by InitPhotoView in the
		/// constructor, and the genre combo gets a fixed list of names.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.btnDeDuplicate = new WUL.Ctrls.GButton();
			this.hCheck = new WUL.Ctrls.GHeader.GHeaderItem();
			this.hName = new WUL.Ctrls.GHeader.GHeaderItem();
			this.hTimeLength = new WUL.Ctrls.GHeader.GHeaderItem();
			this.hSize = new WUL.Ctrls.GHeader.GHeaderItem();
			this.hArtist = new WUL.Ctrls.GHeader.GHeaderItem();
			this.hAlbum = new WUL.Ctrls.GHeader.GHeaderItem();
			this.hDate = new WUL.Ctrls.GHeader.GHeaderItem();
			this.hStatus = new WUL.Ctrls.GHeader.GHeaderItem();
			this.hCloudType = new WUL.Ctrls.GHeader.GHeaderItem();
			this.mainMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.miDelete = new System.Windows.Forms.ToolStripMenuItem();
			this.miRename = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.miFixMusix = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.miExport = new System.Windows.Forms.ToolStripMenuItem();
			this.Separator3 = new System.Windows.Forms.ToolStripSeparator();
			this.miAddToPlaylist = new System.Windows.Forms.ToolStripMenuItem();
			this.miRemove = new System.Windows.Forms.ToolStripMenuItem();
			this.miRingtoneMaker = new System.Windows.Forms.ToolStripMenuItem();
			this.Separator4 = new System.Windows.Forms.ToolStripSeparator();
			this.miProperty = new System.Windows.Forms.ToolStripMenuItem();
			this.pldetails = new WUL.Ctrls.GPanel();
			this.imgCover = new WUL.Ctrls.GImage();
			this.btnSave = new WUL.Ctrls.GButton();
			this.label1 = new WUL.Ctrls.GLabel();
			this.label2 = new WUL.Ctrls.GLabel();
			this.label3 = new WUL.Ctrls.GLabel();
			this.label4 = new WUL.Ctrls.GLabel();
			this.label5 = new WUL.Ctrls.GLabel();
			this.label6 = new WUL.Ctrls.GLabel();
			this.img4 = new WUL.Ctrls.GImage();
			this.img3 = new WUL.Ctrls.GImage();
			this.img2 = new WUL.Ctrls.GImage();
			this.img1 = new WUL.Ctrls.GImage();
			this.btnPrevImg = new WUL.Ctrls.GButton();
			this.btnNextImg = new WUL.Ctrls.GButton();
			this.plDetailsTitle = new WUL.Ctrls.GPanel();
			this.lbDetails = new WUL.Ctrls.GLabel();
			this.butDetails = new WUL.Ctrls.GButton();
			this.gImage1 = new WUL.Ctrls.GImage();
			this.lbProgressInfo = new WUL.Ctrls.GLabel();
			this.btnignore = new WUL.Ctrls.GButton();
			this.imgStatus = new WUL.Ctrls.GImage();
			this.txtTrack = new ZALRELIN.UI.DeviceResources.MediaAndPlaylist.Media.NoneBorderSkinTextBox();
			this.txtYear = new ZALRELIN.UI.DeviceResources.MediaAndPlaylist.Media.NoneBorderSkinTextBox();
			this.cboxGenre = new ZALRELIN.UI.DeviceResources.MediaAndPlaylist.Media.NoneBorderGComboBox();
			this.txtAlbum = new ZALRELIN.UI.DeviceResources.MediaAndPlaylist.Media.NoneBorderSkinTextBox();
			this.txtArtist = new ZALRELIN.UI.DeviceResources.MediaAndPlaylist.Media.NoneBorderSkinTextBox();
			this.txtName = new ZALRELIN.UI.DeviceResources.MediaAndPlaylist.Media.NoneBorderSkinTextBox();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.imgCloudtype = new WUL.Ctrls.GImage();
			this.imghLine = new WUL.Ctrls.GImage();
			this.btnRingtoneMaker = new WUL.Ctrls.GButton();
			this.lblSplit = new WUL.Ctrls.GLabel();
			this.pnlTop.SuspendLayout();
			this.pnlStatus.SuspendLayout();
			this.mainMenu.SuspendLayout();
			this.pldetails.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.imgCover)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.img4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.img3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.img2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.img1)).BeginInit();
			this.plDetailsTitle.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gImage1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imgStatus)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imgCloudtype)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imghLine)).BeginInit();
			this.SuspendLayout();
			// 
			// pnlTop
			// 
			this.pnlTop.GControls.Add(this.btnDeDuplicate);
			this.pnlTop.GControls.Add(this.btnRingtoneMaker);
			this.pnlTop.GControls.Add(this.imghLine);
			this.pnlTop.GControls.Add(this.lblSplit);
			// 
			// pvMedia
			// 
			this.pvMedia.Columns.AddRange(new WUL.Ctrls.GHeader.GHeaderItem[] {
			this.hCheck,
			this.hName,
			this.hCloudType,
			this.hTimeLength,
			this.hSize,
			this.hArtist,
			this.hAlbum,
			this.hDate,
			this.hStatus});
			this.pvMedia.HighlightForeColor = System.Drawing.SystemColors.ControlText;
			this.pvMedia.HighlightNoFocusBackColor = System.Drawing.Color.FromArgb(236, 236, 236);
			this.pvMedia.HotlightForeColor = System.Drawing.SystemColors.ControlText;
			this.pvMedia.Size = new System.Drawing.Size(715, 462);
			// 
			// btnExport
			// 
			this.btnExport.Location = new System.Drawing.Point(96, 7);
			// 
			// btnDelete
			// 
			this.btnDelete.Location = new System.Drawing.Point(172, 7);
			// 
			// btnRefresh
			// 
			this.btnRefresh.Location = new System.Drawing.Point(248, 7);
			// 
			// btnIconView
			// 
			this.btnIconView.Checked = false;
			this.btnIconView.Location = new System.Drawing.Point(821, 11);
			// 
			// btnDetailsView
			// 
			this.btnDetailsView.Checked = true;
			this.btnDetailsView.Location = new System.Drawing.Point(855, 11);
			this.btnDetailsView.TabStop = true;
			this.btnDetailsView.CheckedChanged += new System.EventHandler(this.btnDetailsView_CheckedChanged);
			// 
			// searchBar
			// 
			this.searchBar.Location = new System.Drawing.Point(673, 8);
			this.searchBar.GotFocus += new System.EventHandler(this.searchBar_GotFocus);
			// 
			// emptyControl
			// 
			this.emptyControl.DescriptionVisible = true;
			this.emptyControl.Location = new System.Drawing.Point(200, 121);
			// 
			// loadprogress
			// 
			this.loadprogress.Size = new System.Drawing.Size(900, 35);
			// 
			// btnDeDuplicate
			// 
			this.btnDeDuplicate.BackgroundSkin = "btnDuplicateIcon";
			this.btnDeDuplicate.Font = new System.Drawing.Font("Tahoma", 10.5F);
			this.btnDeDuplicate.Location = new System.Drawing.Point(335, 7);
			this.btnDeDuplicate.Name = "btnDeDuplicate";
			this.btnDeDuplicate.Size = new System.Drawing.Size(66, 30);
			this.btnDeDuplicate.Click += new System.EventHandler(this.btnDeDuplicate_Click);
			// 
			// hCheck
			// 
			this.hCheck.AllowResize = false;
			this.hCheck.MinimumSize = new System.Drawing.Size(40, 0);
			this.hCheck.Name = "hCheck";
			this.hCheck.Width = 40;
			// 
			// hName
			// 
			this.hName.Font = new System.Drawing.Font("Tahoma", 9F);
			this.hName.MinimumSize = new System.Drawing.Size(80, 0);
			this.hName.Name = "hName";
			this.hName.Text = "Name";
			this.hName.Width = 170;
			// 
			// hTimeLength
			// 
			this.hTimeLength.Font = new System.Drawing.Font("Tahoma", 9F);
			this.hTimeLength.MinimumSize = new System.Drawing.Size(50, 0);
			this.hTimeLength.Name = "hTimeLength";
			this.hTimeLength.Text = "Time";
			this.hTimeLength.Width = 100;
			// 
			// hSize
			// 
			this.hSize.Font = new System.Drawing.Font("Tahoma", 9F);
			this.hSize.MinimumSize = new System.Drawing.Size(50, 0);
			this.hSize.Name = "hSize";
			this.hSize.Text = "Size";
			this.hSize.Width = 80;
			// 
			// hArtist
			// 
			this.hArtist.Font = new System.Drawing.Font("Tahoma", 9F);
			this.hArtist.MinimumSize = new System.Drawing.Size(50, 0);
			this.hArtist.Name = "hArtist";
			this.hArtist.Text = "Artist";
			this.hArtist.Width = 80;
			// 
			// hAlbum
			// 
			this.hAlbum.Font = new System.Drawing.Font("Tahoma", 9F);
			this.hAlbum.MinimumSize = new System.Drawing.Size(50, 0);
			this.hAlbum.Name = "hAlbum";
			this.hAlbum.Text = "Album";
			this.hAlbum.Width = 100;
			// 
			// hDate
			// 
			this.hDate.Font = new System.Drawing.Font("Tahoma", 9F);
			this.hDate.MinimumSize = new System.Drawing.Size(50, 0);
			this.hDate.Name = "hDate";
			this.hDate.Text = "Date created";
			this.hDate.Width = 120;
			// 
			// hStatus
			// 
			this.hStatus.Font = new System.Drawing.Font("Tahoma", 9F);
			this.hStatus.MinimumSize = new System.Drawing.Size(50, 0);
			this.hStatus.Name = "hStatus";
			this.hStatus.Text = "Status";
			this.hStatus.Width = 110;
			// 
			// hCloudType
			// 
			this.hCloudType.Font = new System.Drawing.Font("Tahoma", 8F);
			this.hCloudType.MinimumSize = new System.Drawing.Size(50, 0);
			this.hCloudType.Name = "hCloudType";
			this.hCloudType.Width = 50;
			// 
			// mainMenu
			// 
			this.mainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.miDelete,
			this.miRename,
			this.toolStripSeparator1,
			this.miFixMusix,
			this.toolStripSeparator2,
			this.miExport,
			this.Separator3,
			this.miAddToPlaylist,
			this.miRemove,
			this.miRingtoneMaker,
			this.Separator4,
			this.miProperty});
			this.mainMenu.Name = "playlistMenu";
			this.mainMenu.ShowImageMargin = false;
			this.mainMenu.Size = new System.Drawing.Size(177, 204);
			// 
			// miDelete
			// 
			this.miDelete.Name = "miDelete";
			this.miDelete.Size = new System.Drawing.Size(176, 22);
			this.miDelete.Text = "Delete";
			this.miDelete.Click += new System.EventHandler(this.miDelete_Click);
			// 
			// miRename
			// 
			this.miRename.Name = "miRename";
			this.miRename.Size = new System.Drawing.Size(176, 22);
			this.miRename.Text = "Rename";
			this.miRename.Click += new System.EventHandler(this.miRename_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(173, 6);
			// 
			// miFixMusix
			// 
			this.miFixMusix.Name = "miFixMusix";
			this.miFixMusix.Size = new System.Drawing.Size(176, 22);
			this.miFixMusix.Text = "Fix Music";
			this.miFixMusix.Click += new System.EventHandler(this.miFixMusix_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(173, 6);
			// 
			// miExport
			// 
			this.miExport.Name = "miExport";
			this.miExport.Size = new System.Drawing.Size(176, 22);
			this.miExport.Text = "Export to";
			// 
			// Separator3
			// 
			this.Separator3.Name = "Separator3";
			this.Separator3.Size = new System.Drawing.Size(173, 6);
			// 
			// miAddToPlaylist
			// 
			this.miAddToPlaylist.Name = "miAddToPlaylist";
			this.miAddToPlaylist.Size = new System.Drawing.Size(176, 22);
			this.miAddToPlaylist.Text = "Add to playlist";
			// 
			// miRemove
			// 
			this.miRemove.Name = "miRemove";
			this.miRemove.Size = new System.Drawing.Size(176, 22);
			this.miRemove.Text = "Remove from PlayList";
			this.miRemove.Click += new System.EventHandler(this.miRemove_Click);
			// 
			// miRingtoneMaker
			// 
			this.miRingtoneMaker.Name = "miRingtoneMaker";
			this.miRingtoneMaker.Size = new System.Drawing.Size(176, 22);
			this.miRingtoneMaker.Text = "Ringtone Maker";
			// 
			// Separator4
			// 
			this.Separator4.Name = "Separator4";
			this.Separator4.Size = new System.Drawing.Size(173, 6);
			// 
			// miProperty
			// 
			this.miProperty.Name = "miProperty";
			this.miProperty.Size = new System.Drawing.Size(176, 22);
			this.miProperty.Text = "Property";
			this.miProperty.Click += new System.EventHandler(this.miProperty_Click);
			// 
			// pldetails
			// 
			this.pldetails.BackColor = System.Drawing.Color.FromArgb(252, 252, 252);
			this.pldetails.BackgroundSkin = "pnlID3EditBk";
			this.pldetails.Dock = System.Windows.Forms.DockStyle.Right;
			this.pldetails.GControls.Add(this.imgCover);
			this.pldetails.GControls.Add(this.btnSave);
			this.pldetails.GControls.Add(this.label1);
			this.pldetails.GControls.Add(this.label2);
			this.pldetails.GControls.Add(this.label3);
			this.pldetails.GControls.Add(this.label4);
			this.pldetails.GControls.Add(this.label5);
			this.pldetails.GControls.Add(this.label6);
			this.pldetails.GControls.Add(this.img4);
			this.pldetails.GControls.Add(this.img3);
			this.pldetails.GControls.Add(this.img2);
			this.pldetails.GControls.Add(this.img1);
			this.pldetails.GControls.Add(this.btnPrevImg);
			this.pldetails.GControls.Add(this.btnNextImg);
			this.pldetails.GControls.Add(this.plDetailsTitle);
			this.pldetails.GControls.Add(this.lbProgressInfo);
			this.pldetails.GControls.Add(this.btnignore);
			this.pldetails.GControls.Add(this.imgStatus);
			this.pldetails.GControls.Add(this.txtTrack);
			this.pldetails.GControls.Add(this.txtYear);
			this.pldetails.GControls.Add(this.cboxGenre);
			this.pldetails.GControls.Add(this.txtAlbum);
			this.pldetails.GControls.Add(this.txtArtist);
			this.pldetails.GControls.Add(this.txtName);
			this.pldetails.Location = new System.Drawing.Point(715, 45);
			this.pldetails.Margin = new System.Windows.Forms.Padding(0);
			this.pldetails.MaximumSize = new System.Drawing.Size(213, 0);
			this.pldetails.MinimumSize = new System.Drawing.Size(213, 0);
			this.pldetails.Name = "pldetails";
			this.pldetails.Size = new System.Drawing.Size(213, 462);
			this.pldetails.TabIndex = 7;
			this.pldetails.Visible = false;
			// 
			// imgCover
			// 
			this.imgCover.BackColor = System.Drawing.Color.Transparent;
			this.imgCover.Location = new System.Drawing.Point(52, 51);
			this.imgCover.Margin = new System.Windows.Forms.Padding(0);
			this.imgCover.Name = "imgCover";
			this.imgCover.Size = new System.Drawing.Size(100, 100);
			this.imgCover.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.imgCover.SkinName = "BigCoverImage";
			this.imgCover.ToolTip = "Add cover";
			this.imgCover.Click += new System.EventHandler(this.imgCover_Click);
			this.imgCover.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.imgCover_MouseDoubleClick);
			// 
			// btnSave
			// 
			this.btnSave.BackgroundSkin = "BlueButton";
			this.btnSave.Location = new System.Drawing.Point(12, 387);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(189, 32);
			this.btnSave.TabIndex = 7;
			this.btnSave.Text = "Save";
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// label1
			// 
			this.label1.AutoEllipsis = true;
			this.label1.ForeColor = System.Drawing.Color.FromArgb(139, 139, 139);
			this.label1.Location = new System.Drawing.Point(12, 231);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(53, 13);
			this.label1.Text = "Name:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label2
			// 
			this.label2.AutoEllipsis = true;
			this.label2.ForeColor = System.Drawing.Color.FromArgb(139, 139, 139);
			this.label2.Location = new System.Drawing.Point(12, 259);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(53, 13);
			this.label2.Text = "Artist:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label3
			// 
			this.label3.AutoEllipsis = true;
			this.label3.ForeColor = System.Drawing.Color.FromArgb(139, 139, 139);
			this.label3.Location = new System.Drawing.Point(12, 286);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(53, 13);
			this.label3.Text = "Album:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label4
			// 
			this.label4.AutoEllipsis = true;
			this.label4.ForeColor = System.Drawing.Color.FromArgb(139, 139, 139);
			this.label4.Location = new System.Drawing.Point(12, 313);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(53, 13);
			this.label4.Text = "Genre:";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label5
			// 
			this.label5.AutoEllipsis = true;
			this.label5.ForeColor = System.Drawing.Color.FromArgb(139, 139, 139);
			this.label5.Location = new System.Drawing.Point(12, 336);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(53, 13);
			this.label5.Text = "Year:";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label6
			// 
			this.label6.AutoEllipsis = true;
			this.label6.ForeColor = System.Drawing.Color.FromArgb(139, 139, 139);
			this.label6.Location = new System.Drawing.Point(12, 364);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(53, 13);
			this.label6.Text = "Track:";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// img4
			// 
			this.img4.BackColor = System.Drawing.Color.Transparent;
			this.img4.Location = new System.Drawing.Point(151, 173);
			this.img4.MaximumSize = new System.Drawing.Size(42, 42);
			this.img4.MinimumSize = new System.Drawing.Size(42, 42);
			this.img4.Name = "img4";
			this.img4.Size = new System.Drawing.Size(42, 42);
			this.img4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.img4.SkinName = "CoverImage";
			this.img4.Click += new System.EventHandler(this.Img_Click);
			// 
			// img3
			// 
			this.img3.BackColor = System.Drawing.Color.Transparent;
			this.img3.Location = new System.Drawing.Point(108, 173);
			this.img3.MaximumSize = new System.Drawing.Size(42, 42);
			this.img3.MinimumSize = new System.Drawing.Size(42, 42);
			this.img3.Name = "img3";
			this.img3.Size = new System.Drawing.Size(42, 42);
			this.img3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.img3.SkinName = "CoverImage";
			this.img3.Click += new System.EventHandler(this.Img_Click);
			// 
			// img2
			// 
			this.img2.BackColor = System.Drawing.Color.Transparent;
			this.img2.Location = new System.Drawing.Point(65, 173);
			this.img2.MaximumSize = new System.Drawing.Size(42, 42);
			this.img2.MinimumSize = new System.Drawing.Size(42, 42);
			this.img2.Name = "img2";
			this.img2.Size = new System.Drawing.Size(42, 42);
			this.img2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.img2.SkinName = "CoverImage";
			this.img2.Click += new System.EventHandler(this.Img_Click);
			// 
			// img1
			// 
			this.img1.BackColor = System.Drawing.Color.Transparent;
			this.img1.Location = new System.Drawing.Point(22, 173);
			this.img1.MaximumSize = new System.Drawing.Size(42, 42);
			this.img1.MinimumSize = new System.Drawing.Size(42, 42);
			this.img1.Name = "img1";
			this.img1.Size = new System.Drawing.Size(42, 42);
			this.img1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.img1.SkinName = "CoverImage";
			this.img1.Click += new System.EventHandler(this.Img_Click);
			// 
			// btnPrevImg
			// 
			this.btnPrevImg.BackgroundSkin = "TransparentBtnPrve";
			this.btnPrevImg.Location = new System.Drawing.Point(5, 173);
			this.btnPrevImg.Name = "btnPrevImg";
			this.btnPrevImg.Size = new System.Drawing.Size(16, 42);
			this.btnPrevImg.Visible = false;
			this.btnPrevImg.Click += new System.EventHandler(this.gbtnPrevImg_Click);
			// 
			// btnNextImg
			// 
			this.btnNextImg.BackgroundSkin = "TransparentBtnNext";
			this.btnNextImg.Location = new System.Drawing.Point(194, 173);
			this.btnNextImg.Name = "btnNextImg";
			this.btnNextImg.Size = new System.Drawing.Size(16, 42);
			this.btnNextImg.Visible = false;
			this.btnNextImg.Click += new System.EventHandler(this.gbtnNextImg_Click);
			// 
			// plDetailsTitle
			// 
			this.plDetailsTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.plDetailsTitle.BackColor = System.Drawing.Color.White;
			this.plDetailsTitle.GControls.Add(this.lbDetails);
			this.plDetailsTitle.GControls.Add(this.butDetails);
			this.plDetailsTitle.GControls.Add(this.gImage1);
			this.plDetailsTitle.Location = new System.Drawing.Point(1, 0);
			this.plDetailsTitle.Margin = new System.Windows.Forms.Padding(0);
			this.plDetailsTitle.Name = "plDetailsTitle";
			this.plDetailsTitle.Size = new System.Drawing.Size(212, 31);
			// 
			// lbDetails
			// 
			this.lbDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.lbDetails.BackColor = System.Drawing.Color.Transparent;
			this.lbDetails.Location = new System.Drawing.Point(26, 5);
			this.lbDetails.Name = "lbDetails";
			this.lbDetails.Size = new System.Drawing.Size(186, 21);
			this.lbDetails.TabIndex = 1;
			this.lbDetails.Text = "Details";
			this.lbDetails.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// butDetails
			// 
			this.butDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.butDetails.BackgroundSkin = "DetailsButton2";
			this.butDetails.Location = new System.Drawing.Point(5, 8);
			this.butDetails.Name = "butDetails";
			this.butDetails.Size = new System.Drawing.Size(20, 14);
			this.butDetails.TabIndex = 2;
			this.butDetails.Click += new System.EventHandler(this.butDetails_Click);
			// 
			// gImage1
			// 
			this.gImage1.Location = new System.Drawing.Point(0, -1);
			this.gImage1.Margin = new System.Windows.Forms.Padding(0);
			this.gImage1.Name = "gImage1";
			this.gImage1.Size = new System.Drawing.Size(212, 2);
			this.gImage1.SkinName = "imgHline";
			this.gImage1.TabIndex = 3;
			// 
			// lbProgressInfo
			// 
			this.lbProgressInfo.ForeColor = System.Drawing.Color.FromArgb(59, 59, 59);
			this.lbProgressInfo.Location = new System.Drawing.Point(42, 409);
			this.lbProgressInfo.Name = "lbProgressInfo";
			this.lbProgressInfo.Size = new System.Drawing.Size(158, 31);
			this.lbProgressInfo.TabIndex = 11;
			this.lbProgressInfo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// btnignore
			// 
			this.btnignore.Location = new System.Drawing.Point(12, 425);
			this.btnignore.Name = "btnignore";
			this.btnignore.Size = new System.Drawing.Size(188, 32);
			this.btnignore.TabIndex = 8;
			this.btnignore.Text = "Ignore";
			this.btnignore.Click += new System.EventHandler(this.btnIgnore_Click);
			// 
			// imgStatus
			// 
			this.imgStatus.Location = new System.Drawing.Point(22, 417);
			this.imgStatus.Name = "imgStatus";
			this.imgStatus.Size = new System.Drawing.Size(20, 20);
			this.imgStatus.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.imgStatus.SkinName = "ID3QueryStatus";
			this.imgStatus.Visible = false;
			// 
			// txtTrack
			// 
			this.txtTrack.BackColor = System.Drawing.Color.Transparent;
			this.txtTrack.Location = new System.Drawing.Point(72, 359);
			this.txtTrack.Name = "txtTrack";
			this.txtTrack.NumberOnly = true;
			this.txtTrack.Size = new System.Drawing.Size(129, 26);
			this.txtTrack.TabIndex = 17;
			this.txtTrack.TabStop = true;
			this.txtTrack.Click += new System.EventHandler(this.ID3InfoEdit_Click);
			this.txtTrack.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtName_MouseDown);
			// 
			// txtYear
			// 
			this.txtYear.BackColor = System.Drawing.Color.Transparent;
			this.txtYear.Location = new System.Drawing.Point(72, 332);
			this.txtYear.Name = "txtYear";
			this.txtYear.NumberOnly = true;
			this.txtYear.Size = new System.Drawing.Size(129, 26);
			this.txtYear.TabIndex = 16;
			this.txtYear.TabStop = true;
			this.txtYear.Click += new System.EventHandler(this.ID3InfoEdit_Click);
			this.txtYear.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtName_MouseDown);
			// 
			// cboxGenre
			// 
			this.cboxGenre.BackColor = System.Drawing.Color.FromArgb(252, 252, 252);
			this.cboxGenre.Items.AddRange(new object[] {
			"Alternative & Punk",
			"Blues",
			"Books & Spoken",
			"Classical",
			"Children's Music",
			"Country",
			"Data",
			"Easy Listening",
			"Electronica/Dance",
			"Folk",
			"Gospel & Religious",
			"Hip Hop/Rap",
			"Holiday",
			"Industrial",
			"Jazz",
			"Latin",
			"Metal",
			"New Age",
			"Other",
			"Pop",
			"R&B",
			"Reggae",
			"Rock",
			"Soundtrack",
			"Unclassifiable",
			"Urban",
			"World"});
			this.cboxGenre.Location = new System.Drawing.Point(72, 308);
			this.cboxGenre.Name = "cboxGenre";
			this.cboxGenre.Size = new System.Drawing.Size(129, 26);
			this.cboxGenre.TabIndex = 15;
			this.cboxGenre.TabStop = true;
			this.cboxGenre.Click += new System.EventHandler(this.ID3InfoEdit_Click);
			this.cboxGenre.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtName_MouseDown);
			// 
			// txtAlbum
			// 
			this.txtAlbum.BackColor = System.Drawing.Color.Transparent;
			this.txtAlbum.Location = new System.Drawing.Point(72, 281);
			this.txtAlbum.Name = "txtAlbum";
			this.txtAlbum.Size = new System.Drawing.Size(129, 26);
			this.txtAlbum.TabIndex = 14;
			this.txtAlbum.TabStop = true;
			this.txtAlbum.Click += new System.EventHandler(this.ID3InfoEdit_Click);
			this.txtAlbum.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtName_MouseDown);
			// 
			// txtArtist
			// 
			this.txtArtist.BackColor = System.Drawing.Color.Transparent;
			this.txtArtist.Location = new System.Drawing.Point(72, 254);
			this.txtArtist.Name = "txtArtist";
			this.txtArtist.Size = new System.Drawing.Size(129, 26);
			this.txtArtist.TabIndex = 13;
			this.txtArtist.TabStop = true;
			this.txtArtist.Click += new System.EventHandler(this.ID3InfoEdit_Click);
			this.txtArtist.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtName_MouseDown);
			// 
			// txtName
			// 
			this.txtName.BackColor = System.Drawing.Color.Transparent;
			this.txtName.Location = new System.Drawing.Point(72, 227);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(129, 26);
			this.txtName.TabIndex = 12;
			this.txtName.TabStop = true;
			this.txtName.Click += new System.EventHandler(this.ID3InfoEdit_Click);
			this.txtName.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtName_MouseDown);
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.FileName = "openFileDialog1";
			// 
			// imgCloudtype
			// 
			this.imgCloudtype.Location = new System.Drawing.Point(223, 51);
			this.imgCloudtype.Name = "imgCloudtype";
			this.imgCloudtype.Size = new System.Drawing.Size(18, 18);
			this.imgCloudtype.SkinName = "imgCloud";
			this.imgCloudtype.Click += new System.EventHandler(this.imgCloudtype_Click);
			// 
			// imghLine
			// 
			this.imghLine.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.imghLine.Location = new System.Drawing.Point(0, 43);
			this.imghLine.Name = "imghLine";
			this.imghLine.Size = new System.Drawing.Size(928, 2);
			this.imghLine.SkinName = "imgHline";
			this.imghLine.Visible = false;
			// 
			// btnRingtoneMaker
			// 
			this.btnRingtoneMaker.BackgroundSkin = "RingToneIcon";
			this.btnRingtoneMaker.Font = new System.Drawing.Font("Tahoma", 10.5F);
			this.btnRingtoneMaker.Location = new System.Drawing.Point(410, 7);
			this.btnRingtoneMaker.Name = "btnRingtoneMaker";
			this.btnRingtoneMaker.Size = new System.Drawing.Size(66, 30);
			this.btnRingtoneMaker.Click += new System.EventHandler(this.btnRingtoneMaker_Click);
			// 
			// lblSplit
			// 
			this.lblSplit.BackColor = System.Drawing.Color.LightGray;
			this.lblSplit.Location = new System.Drawing.Point(323, 2);
			this.lblSplit.Name = "lblSplit";
			this.lblSplit.Size = new System.Drawing.Size(1, 40);
			// 
			// MusicPage
			// 
			this.AllowDrop = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.GControls.Add(this.pldetails);
			this.GControls.Add(this.imgCloudtype);
			this.Name = "MusicPage";
			this.VisibleChanged += new System.EventHandler(this.MusicPage_VisibleChanged);
			this.pnlTop.ResumeLayout(false);
			this.pnlTop.PerformLayout();
			this.pnlStatus.ResumeLayout(false);
			this.pnlStatus.PerformLayout();
			this.mainMenu.ResumeLayout(false);
			this.pldetails.ResumeLayout(false);
			this.pldetails.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.imgCover)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.img4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.img3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.img2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.img1)).EndInit();
			this.plDetailsTitle.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gImage1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imgStatus)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imgCloudtype)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imghLine)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		/// <summary>
		/// Compares rows by duration, size or added time for typed columns, or case-insensitively
		/// by the sub-item text at the column index for the rest.
		/// </summary>
		private class MusicListViewComparer : IComparer
		{
			private int sortColumIndex;
			private SortOrder sortOrder;
			private ColumDataType cdtType;

			public MusicListViewComparer(int sortColumIndex, ColumDataType cdtType, SortOrder sortOrder)
			{
				this.sortColumIndex = sortColumIndex;
				this.sortOrder = sortOrder;
				this.cdtType = cdtType;
			}

			public int Compare(object x, object y)
			{
				int result;
				MusicListItem itemX = (MusicListItem)x;
				MusicListItem itemY = (MusicListItem)y;
				if (cdtType == ColumDataType.cdtDouble)
				{
					double durationX = itemX.Music.Duration;
					double durationY = itemY.Music.Duration;
					result = durationX.CompareTo(durationY);
				}
				else if (cdtType == ColumDataType.cdtLong)
				{
					long sizeX = itemX.Music.Size;
					long sizeY = itemY.Music.Size;
					result = sizeX.CompareTo(sizeY);
				}
				else if (cdtType == ColumDataType.cdtDatdTime)
				{
					DateTime timeX = itemX.Music.AddedTime;
					DateTime timeY = itemY.Music.AddedTime;
					result = timeX.CompareTo(timeY);
				}
				else
				{
					result = string.Compare(itemX.SubItems[sortColumIndex].Text, itemY.SubItems[sortColumIndex].Text, true);
				}

				// Ties fall back to the current row index so equal keys keep their order, e.g.
				// equal sizes at indexes 4 and 7 give -1 ascending.
				if (result == 0)
					result = itemX.Index.CompareTo(itemY.Index);

				// Descending negates the whole result, tie-break included, so equal keys appear in
				// reverse of their previous order.
				if (sortOrder == SortOrder.Descending)
					result = -result;

				return result;
			}
		}
	}

	/// <summary>
	/// Tells MusicListViewComparer how to read a column: cdtOthers as text, cdtDouble as duration,
	/// cdtLong as size, cdtDatdTime as added time.
	/// </summary>
	public enum ColumDataType
	{
		cdtOthers, cdtDouble, cdtLong, cdtDatdTime
	}
}
