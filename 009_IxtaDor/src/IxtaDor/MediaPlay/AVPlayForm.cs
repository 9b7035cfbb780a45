/*
 * Presents one shared player window for a playlist of tracks. Playing a device track resolves a
 * cache file keyed by the device serial number, media path and media id. If that file is absent,
 * an export task copies it there while the window shows a loading percentage; once the file exists
 * it is handed to NSWorkspace to open in an external application. The embedded MediaPlayer, once
 * InitPlayer has created it, raises progress, status and completion events; these are passed to
 * SafeBeginInvoke and drive the progress slider, the play button and repeat-mode track advance.
 * Track navigation shares curIndex, playingIndex and isLoadNewPlayList, and does nothing until
 * Play(playlist, index, device) has set the playlist.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Syromex.Multimedia;
using AppKit;

using WUL.Forms;
using WUL.Ctrls;
using WUL.Localization;
using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.UI.MediaPlay;

namespace IxtaDor.MediaPlay
{
	/// <summary>
	/// The constructor is private, so callers obtain the window through GetInstance and share one
	/// live instance.
	/// </summary>
	public  class AVPlayForm : BaseForm, IMediaPlayer
	{
		/// <summary>
		/// Holds the shared window; GetInstance replaces it once it has been disposed.
		/// </summary>
		private static AVPlayForm avPlayer;//播放器单例
		private IMobileDevice currDevice;
		private MediaPlayer player;
		private bool isMute=false;
		private String filePath;
		/// <summary>
		/// The export copying the current device media into the cache; null when no copy is running
		/// or after the cached file was found.
		/// </summary>
		private IAsyncTask exportTask = null;
		private IPlayableMedia media;
		private IMediaPlayList playlist;
		private int curIndex;
		private double curTime;
		/// <summary>
		/// True while the left button drags the progress thumb; progress and status updates leave
		/// the slider and play button alone during this time.
		/// </summary>
		private bool isDraging = false;
		/// <summary>
		/// Records that the drag itself paused playback, so mouse-up resumes only in that case.
		/// </summary>
		private bool isPausePlaying = false;
		/// <summary>
		/// Lets Play(device, media) ignore a repeated request for the media whose export is still
		/// running.
		/// </summary>
		private bool isExporting = false;
		/// <summary>
		/// Environment.TickCount at the last slider seek, compared against duration to mute
		/// progress updates for a moment afterwards.
		/// </summary>
		private long seekTime = 0l;
		/// <summary>
		/// Length in milliseconds of the quiet window after a seek.
		/// </summary>
		private const long duration = 1000l;
		private Stream thumStream = null;
		private string thumPath = string.Empty;
		private PlayListRepeatMode repeatMode = PlayListRepeatMode.Once;
		private bool fullScreen;
		private Rectangle saveBounds;
		private bool saveFloatPlayerWindow = false;
		/// <summary>
		/// Forces PlayTrackByIndex to replay an index equal to playingIndex when a fresh playlist
		/// has been given.
		/// </summary>
		private bool isLoadNewPlayList = false;//是否加载了新列表	
		private int lastPlayTick = 0;
		/// <summary>
		/// Index of the device track last started; -1 means none, which also makes the next request
		/// for any index play.
		/// </summary>
		private int playingIndex = -1;
		/// <summary>
		/// Pointer position used as the baseline for full-screen mouse movement; Point.Empty means
		/// no baseline has been taken yet.
		/// </summary>
		private Point lastMouseLocation = Point.Empty;

		/// <summary>
		/// Win32 import that returns the system double-click interval in milliseconds.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "GetDoubleClickTime")]
		public static extern int GetDoubleClickTime();

		private AVPlayForm()
		{
			InitializeComponent();
			// Loading and track info stay hidden until a track is requested.
			ShowLoading(false);
			ShowInfo(false);

			this.Icon = base.GetAppIcon();

			// Releasing the media player is tied to disposal of the form, not to closing.
			this.Disposed += new EventHandler(PlayerWindow_Disposed);
			
		}
		
		protected override void OnLanguageChanged(EventArgs args)
		{
			base.OnLanguageChanged(args);
			// Reassigning the same mode reruns the setter, which reloads the repeat button tooltip
			// in the new language.
			RepeatMode = repeatMode;
		} 

		#region

		/// <summary>
		/// Creates the window on first use or after the previous one was disposed. Every call
		/// resets the repeat mode to Once, so a mode picked by the user lasts only until the next
		/// call.
		/// </summary>
		public static AVPlayForm GetInstance()
		{
			if (avPlayer == null || avPlayer.IsDisposed)
			{
				avPlayer = new AVPlayForm();
			}

            avPlayer.RepeatMode = PlayListRepeatMode.Once;

			return avPlayer;
		}
		#endregion
		#region 播放总控制

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
		}
		#endregion

		#region 播放器相关控制

		#region 界面初始化
		protected override void OnCustomComponentLanguage(CustomComponentLanguageEventArgs e)
		{
			base.OnCustomComponentLanguage(e);
			// While playing, the play button's language resources are looked up under the name
			// btnStop instead of its own.
			if (e.Component == btnPlay)
			{
				if (IsPlaying)
				{
					e.ComponentName = "btnStop";
				}
			}
		}

		/// <summary>
		/// Applies to audio media only; other media keep the current cover. The cover is cached as
		/// a .jpg whose name comes from the media path with invalid file-name characters replaced.
		/// A cached file is shown at once. Otherwise a 120x120 thumbnail is requested into a memory
		/// stream, and WaitDone(1000) bounds the wait before this method returns. Any exception is
		/// written to the trace and the cover stays as set.
		/// </summary>
		private void BuildThumbnail()
		{
			try
			{
                if (media != null && media.MediaType == MediaType.Audio)
                {
                    imgCover.SkinName = "DefaultMusicCover";
                    string cachePath = TGConfig.AppConfig.WorkingDirectory.ThumbnailCachePath;
                    string cacheFile = Path.ChangeExtension(PathUtils.ReplaceFileNameInvalidChars(media.Path), ".jpg");
                    thumPath = TGConfig.AppConfig.WorkingDirectory.GetCachedFileName(
                        cachePath,
                        currDevice.DeviceInfo.SerialNumber,
                        cacheFile, media.Id, true
                        );

                    if (File.Exists(thumPath))
                    {
                        imgCover.Image = Image.FromFile(thumPath);
                        imgCover.SkinName = null;
                    }
                    else
                    {
                        imgCover.Image = null;
                        thumStream = new MemoryStream();
                        IFileConsumer thumbnailConsumer = FileConsumer.FromStream(thumStream, false);
                        media.GetThumbnail(thumbnailConsumer,
                            new Size(120, 120), OnGetThumbnailCompleted, null)
                            .WaitDone(1000);
                    }
                }
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Get Thumbnail Error：" + ex.Message);
			}
		}

		private void OnGetThumbnailCompleted(object sender, SyncCompletedEventArgs e)
		{
			// The completion is forwarded through SafeInvoke, which runs SafeGetThumbnailCompleted
			// with the same sender and arguments.
			SafeInvoke(new SyncCompletedHandler(SafeGetThumbnailCompleted), sender, e);
		}

		private void SafeGetThumbnailCompleted(object sender, SyncCompletedEventArgs e)
		{
			// A usable result needs an OK status and a stream holding data; any other outcome
			// falls back to the default music cover.
			if (e.Result == SyncResult.OK && thumStream.CanRead && thumStream.Length > 0)
			{
				if (!string.IsNullOrEmpty(thumPath))
				{
					// Writing the thumbnail leaves the stream position at its end, so it is
					// rewound before each read.
					thumStream.Position = 0l;
					Image image = Image.FromStream(thumStream, false, false);
					// Saving to thumPath lets a later BuildThumbnail load the cover from disk
					// instead of asking the device again.
					image.Save(thumPath);
					imgCover.Image = Image.FromStream(thumStream);
					imgCover.SkinName = null;
				}
			}
			else
			{
				imgCover.Image = null;
				imgCover.SkinName = "DefaultMusicCover";
			}

			// The stream is closed whether or not a thumbnail arrived.
			if (thumStream != null)
			{
				thumStream.Close();
				thumStream.Dispose();
			}
		}
		/// <summary>
		/// 初始化播放器
		/// </summary>
		private void InitPlayer()
		{
			// The player is created only once, and its events and the view's key and mouse
			// handlers are wired in the same step. Setting SoundVolume pushes 100 to both the
			// player and the volume slider.
			if (player == null)
			{
				player = new MediaPlayer();
				playControl.Player = player;
				player.Mute = isMute;
				SoundVolume = 100;
				MediaPlayerViewControl playWindow = playControl.PlayerWindow;
				player.ProgressChanged += new ProgressChangedEventHandler(player_ProgressChanged);
				player.StatusChanged += new MediaPlayerStatusChangedEventHandler(player_StatusChanged);
				player.Completed += new EventHandler(player_Completed);
				playWindow.DoubleClick += new EventHandler(playWindow_DoubleClick);
				playWindow.PreviewKeyDown += new PreviewKeyDownEventHandler(playWindow_PreviewKeyDown);
				playWindow.KeyDown += new KeyEventHandler(playWindow_KeyDown);
				playWindow.MouseMove += new MouseEventHandler(playWindow_MouseMove);
				pnlBottom.MouseHover += new EventHandler(controlPanel_MouseHover);
				pnlBottom.MouseLeave += new EventHandler(controlPanel_MouseLeave);
			}
		}
		#endregion

		#region 正常播放控制
		/// <summary>
		/// Playing pauses the player. Stopped restarts the cached file from the beginning, but only
		/// if it still exists. Any other status calls Play to continue. The button resources are
		/// then reloaded so OnCustomComponentLanguage can pick the name for the new state.
		/// </summary>
		private void PlayOrPause()
		{
			if (player != null)
			{
				if (player.Status != MediaPlayerStatus.Playing)
				{
					if (player.Status == MediaPlayerStatus.Stopped)
					{
						if (File.Exists(filePath))
						{
							Play(filePath);
						}
					}
					else
					{
						btnPlay.BackgroundSkin = "btnStop";
						player.Play();
					}
				}
				else
				{
					btnPlay.BackgroundSkin = "btnPlay";
					player.Pause();
				}
			}
			GML.LoadComponentLangRes(btnPlay);
		}
		#endregion

		#region 事件响应

		private void player_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// The event is posted without waiting, so the player's thread is not blocked while the
			// UI updates.
			SafeBeginInvoke(new ProgressChangedEventHandler(SafeOnProgressChanged), sender, e);
		}

		private void player_Completed(object sender, EventArgs e)
		{
			SafeBeginInvoke(new EventHandler(OnPlayerCompleted), sender, e);
		}

		private void OnPlayerCompleted(object sender, EventArgs e)
		{
			// Once has no case, so playback simply ends. PlayAll and RepeatAll both go through
			// NextTrack, which wraps to index 0 after the last track. RepeatOne calls PlayOrPause,
			// which replays the file when the player has stopped.
			switch (RepeatMode)
			{
				case PlayListRepeatMode.PlayAll:
					NextTrack();
					break;
				case PlayListRepeatMode.RepeatOne:
					PlayOrPause();
					break;
				case PlayListRepeatMode.Shuffle:
					Random rd = new Random();
					// Random.Next(n) returns a value from 0 to n-1, so with 5 tracks the index is
					// 0 to 3; with one track Next(0) returns 0.
					curIndex = rd.Next(playlist.Tracks.Count - 1);
					PlayTrackByIndex(curIndex);
					break;
				case PlayListRepeatMode.RepeatAll:
					NextTrack();
					
					break;
			}
		}

		private void player_StatusChanged(object sender, MediaPlayerStatusChangedEventArgs e)
		{
			SafeBeginInvoke(new MediaPlayerStatusChangedEventHandler(OnPlayerStatusChanged), sender, e);
		}

		void OnPlayerStatusChanged(object sender, MediaPlayerStatusChangedEventArgs e)
		{
			// Handlers are posted asynchronously, so one can arrive after the form has been
			// disposed.
			if (Disposing || IsDisposed)
				return;

			if (e.NewStatus == MediaPlayerStatus.Playing)//播放
			{
				// A drag pauses the player temporarily, so the button keeps showing the playing
				// state through the drag.
				if (!isDraging)
				{
					btnPlay.GlyphSkin = "PlayPauseButton(1)";
					btnPlay.ToolTip = ML.GetText("INF_Pause", "Pause");
				}
			}
			else//暂停或停止
			{
				if (!isDraging)
				{
					btnPlay.GlyphSkin = "PlayPauseButton(0)";
					btnPlay.ToolTip = ML.GetText("INF_Play", "Play");
				}
			}
			if (e.NewStatus == MediaPlayerStatus.Closed ||
				e.NewStatus == MediaPlayerStatus.Stopped)
			{
				ProgressSlider.Value = 0;
			}
		}

		private void SafeOnProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			try
			{
				// Keeps the thumb under the user's control while dragging.
				if (IsDisposed || isDraging)
					return;

				// Example: a seek at tick 50000 and a progress event at 50400 give 400 < 1000, so
				// the event is dropped and cannot pull the thumb back to the old spot.
				if ((Environment.TickCount - seekTime) < duration)
					return;

				// Percentages outside 0 to 100 leave the slider as it was; the time label is still
				// refreshed.
				if (e.ProgressPercentage >= 0 && e.ProgressPercentage <= 100)
				{
					ProgressSlider.Value = e.ProgressPercentage;
				}
				curTime = player.PlayTime;
				double TotoalTime = player.PlayLength;
				lblTotalTime.Text = string.Format("{0}/{1}", Global.GetDisplayTimeString(curTime),
					Global.GetDisplayTimeString(TotoalTime));
				// The first positive progress ends the loading display, and only video or unknown
				// media make the video surface visible.
				if (e.ProgressPercentage > 0)
				{
					ShowLoading(false);
                    if (media != null)
                    {
                        if (media.MediaType == MediaType.Video || media.MediaType == MediaType.Unknown)
                        {
                            playControl.Visible = true;
                        }
                    }
				}
			}
			catch (Exception ex)
			{
				Loger.WriteLine(ex.ToString(), LogLevel.Exception);
			}
		}

		private void btnPlay_Click(object sender, EventArgs e)
		{
			PlayOrPause();
		}

		private void btnRew_Click(object sender, EventArgs e)
		{
			PreviousTrack();
		}

		private void btnForward_Click(object sender, EventArgs e)
		{
			NextTrack();
		}

		private void btnRepeatMode_Click(object sender, EventArgs e)
		{
			// Steps to the next mode value up to RepeatAll, then wraps to Once, so the cycle
			// follows the enum's numeric order.
			if (RepeatMode < PlayListRepeatMode.RepeatAll)
			{
				RepeatMode += 1;
			}
			else
			{
				RepeatMode = PlayListRepeatMode.Once;
			}
		}

		private void btnFullScreen_Click(object sender, EventArgs e)
		{
			FullScreen = !FullScreen;
		}
		#endregion 正常播放控制end

		#region 音量控制
		private void imgVolume_Click(object sender, EventArgs e)
		{
			Mute = !Mute;
		}

		private void VolumeSlider_ValueChanged(object sender, EventArgs e)
		{
			// While muted, slider moves do not change the player volume.
			if (!isMute)
				SoundVolume = VolumeSlider.Value;
		}
		#endregion 音量控制end

		#region 鼠标事件
		private void timerAutoHide_Tick(object sender, EventArgs e)
		{
			// The timer is stopped on its first tick, so each Start hides the panel once, after
			// the 3000 ms interval set in the designer.
			timerAutoHide.Stop();
			SetControlPanelVisible(false);
		}

		private void ProgressSlider_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
				return;
			// Only a press on the thumb or the selected region starts a drag; a click elsewhere on
			// the track is not treated as one.
			GTrackBar.ElementType elemType = ProgressSlider.HitTestElement(e.Location);
			if (elemType == GTrackBar.ElementType.Thumb ||
				elemType == GTrackBar.ElementType.SelectRegion)
			{
				isDraging = true;
				// Pausing during the drag keeps playback still while each Scroll event seeks.
				if ((player != null) && player.Status == MediaPlayerStatus.Playing)
				{
					isPausePlaying = true;
					player.Pause();
				}
			}

		}
		#endregion

		private void ProgressSlider_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
				return;
			isDraging = false;
			if (isPausePlaying)
			{
				isPausePlaying = false;
				if (player != null)
				player.Resume();
			}
		}

		/// <summary>
		/// The seek target is the slider's share of the total length, e.g. length 240, value 25,
		/// maximum 100 gives 240 * 25 / 100 = 60. With no player the slider snaps back to 0.
		/// </summary>
		private void ProgressSlider_Scroll(object sender, EventArgs e)
		{
			if (player != null)
			{
				double dTotal = player.PlayLength;
				double seekPos = dTotal * ProgressSlider.Value / ProgressSlider.Maximum;
				player.Seek(seekPos, true);
				// Starts the quiet window checked in SafeOnProgressChanged.
				seekTime = Environment.TickCount;
			}
			else
			{
				ProgressSlider.Value = 0;
			}

		}

		private void ProgressSlider_MouseWheel(object sender, MouseEventArgs e)
		{
			// Marking the wheel event handled keeps the wheel from moving the progress slider.
			HandledMouseEventArgs hme = e as HandledMouseEventArgs;
			if (hme != null)
				hme.Handled = true;
		}

		private void fullscreenWindow_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			Keys key = e.KeyCode;
			// Arrow keys are declared input keys so they reach KeyDown instead of moving focus
			// between controls.
			if (key == Keys.Left ||
				key == Keys.Right ||
				key == Keys.Up ||
				key == Keys.Down)
				e.IsInputKey = true;
		}

		private void playWindow_DoubleClick(object sender, EventArgs e)
		{
			FullScreen = !FullScreen;
		}

		private void playWindow_MouseMove(object sender, MouseEventArgs e)
		{
			// Movement only matters in full screen, where the control panel auto-hides.
			if (!fullScreen)
				return;
			if(lastMouseLocation==Point.Empty)
			{
				lastMouseLocation=e.Location;
				return;
			}
			int distance=e.X-lastMouseLocation.X;
			int distanceH=e.Y-lastMouseLocation.Y;
			// The baseline stays put until the pointer has moved more than 240 pixels from it in a
			// straight line, e.g. (0,0) to (150,200) is 250 and shows the panel. The baseline then
			// moves to the new point.
			if(Math.Sqrt(distance*distance+distanceH*distanceH)>240)
			{
				timerAutoHide.Stop();
				SetControlPanelVisible(true);
				timerAutoHide.Start();
				lastMouseLocation=e.Location;
			}
		}

		/// <summary>
		/// 播放窗口按键响应
		/// </summary>
		private void playWindow_KeyDown(object sender, KeyEventArgs e)
		{
			// Space toggles play and pause. Escape leaves full screen. Alt+F4 in full screen is
			// consumed and only leaves full screen, so it does not close the form. Left and Right
			// change track. Up and Down step the volume by 5 within 0 to 200, the volume slider's
			// range.
			switch (e.KeyCode)
			{
				case Keys.Space://空格：播放播放和暂停
					PlayOrPause();
					e.Handled = true;
					return;
				case Keys.Escape:
					if (FullScreen)
					{
						FullScreen = false;
					}
					e.Handled = true;
					break;
				case Keys.F4://Alt+F4:退出全屏模式
					if (FullScreen && ((e.Modifiers & Keys.Alt) != 0))
					{
						e.Handled = true;
						FullScreen = false;
					}
					break;
				case Keys.Left:
					btnRew_Click(null, null);
					e.Handled = true;
					break;
				case Keys.Right:
					btnForward_Click(null, null);
					e.Handled = true;
					break;
				case Keys.Up:
					// Example: volume 197 + 5 = 202 is at least 200, so it is clamped to 200.
					if (SoundVolume + 5 >= 200)
					{
						SoundVolume = 200;
					}
					else
					{
						SoundVolume += 5;
					}
					e.Handled = true;
					break;
				case Keys.Down:
					if (SoundVolume - 5 <= 0)
					{
						SoundVolume = 0;
					}
					else
					{
						SoundVolume -= 5;
					}
					e.Handled = true;
					break;
				// These navigation keys are caught here but do nothing.
				case Keys.PageUp: //Fall through 
				case Keys.PageDown: //Fall through 
				case Keys.Home: //Fall through 
				case Keys.End:
					break;
			}
		}

		void playWindow_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			// Marks Escape as an input key so the view's KeyDown receives it.
			if (e.KeyCode == Keys.Escape)
			{
				e.IsInputKey = true;
			}
		}

		private void PlayerWindow_Disposed(object sender, EventArgs e)
		{
			// Handlers are removed before Dispose so no event reaches the form afterwards; the
			// field is cleared so later calls see no player.
			if (player != null)
			{
				player.ProgressChanged -= new ProgressChangedEventHandler(player_ProgressChanged);
				player.StatusChanged -= new MediaPlayerStatusChangedEventHandler(player_StatusChanged);
				player.Dispose();
				player = null;
			}
		}

		private void AVPlayer_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Resetting playingIndex makes the next request for any index play, even the one last
			// played.
			playingIndex = -1;
			if (null != exportTask)
			{
				exportTask.Cancel();
			}

			if (player != null)
			{
				player.Stop();
				player.ProgressChanged -= new ProgressChangedEventHandler(player_ProgressChanged);
				player.Close();
			}
			// Leaving full screen restores the saved window bounds and border before the form goes
			// away.
			if (FullScreen)
			{
				FullScreen = false;
			}
		}

		private void controlPanel_MouseHover(object sender, EventArgs e)
		{
			// In full screen, hovering the panel stops the hide timer and leaving restarts it, so
			// the panel stays up while the pointer is over it.
			if (fullScreen)
				timerAutoHide.Stop();
		}

		private void controlPanel_MouseLeave(object sender, EventArgs e)
		{
			if (fullScreen)
				timerAutoHide.Start();
		}

		private void exportTask_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// Progress counts only when its user state is the current media, which Play passes as
			// the export's state. Progress from an export that a newer track replaced is dropped,
			// as is progress before the window handle exists.
			if (CanInvoke && Created && e.UserState.Equals(media) && IsHandleCreated)
				SafeBeginInvoke(new ProgressChangedEventHandler(SafeExportProgressChanged), sender, e);
		}

		private void SafeExportProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// While the file is copying, the video surface and track info are hidden and only the
			// loading percentage shows.
			playControl.Visible = false;
			ShowInfo(false);
			UpdateLoadingProgress(e.ProgressPercentage);
		}

		private void UpdateLoadingProgress(int percent)
		{
			lbPercent.Text = string.Format(ML.GetText("INF_Loading", "Loading {0}%"), percent);
		}

		private void OnExportCompleted(object sender, SyncCompletedEventArgs e)
		{
			// Clears the flag first, so a new request for the same media is no longer ignored.
			isExporting = false;
			try
			{
				switch (e.Result)
				{
					case ZALRELIN.Device.SyncResult.OK:
						break;
					case ZALRELIN.Device.SyncResult.Cancelled:
					case ZALRELIN.Device.SyncResult.Failed:
					case ZALRELIN.Device.SyncResult.Unhandled:
					// Any result other than OK deletes whatever partial file the export left
					// behind.
					default:
						SafeDeleteFile(filePath);
						break;
				}
				// Play opens the file only if it exists, so after a deletion nothing is opened.
				// Exceptions are written to the console.
				Play(filePath, 0);
			}
			catch (Exception ex)
			{
				Console.WriteLine("mov "+ex.Message);
			}
		}

		private void SafeDeleteFile(string filePath)
		{
			// Errors while deleting are swallowed, e.g. a file still in use stays on disk.
			if (!File.Exists(filePath))
				return;
			try
			{
				File.Delete(filePath);
			}
			catch
			{
			}
		}

		private void SafeOnExportCompleted(object sender, SyncCompletedEventArgs e)
		{
			// Opens the cached file when it exists. Otherwise it shows the localized failure text
			// with the export's error text and deletes the file. Either way the play button is
			// enabled again and the export reference dropped.
			if (media != null && File.Exists(filePath))
			{
				NSWorkspace.SharedWorkspace.OpenFile(filePath, "QuickTime Player");
			}
			else
			{
				ShowLoading(false);
                lbPercent.Visible = true;
                lbPercent.Text = ML.GetText("INF_MediaError", "Failed open file") + ", " + e.ErrorText;
                SafeDeleteFile(filePath);
			}

			btnPlay.Enabled = true;
			exportTask = null;
		}
		#endregion 播放器相关控制end

		#region 媒体播放

		/// <summary>
		/// 设置歌曲信息
		/// </summary>
		private void SetMusicInfo()
		{
			// Empty album, artist or genre, and a year of 0, all display the localized Unknown
			// text.
			IPlayableMedia mediaTemp = this.media;
			ShowInfo(mediaTemp != null);
			if (mediaTemp != null)
			{
				labTitle.Text = mediaTemp.Title;
				labAlbumValue.Text = string.IsNullOrEmpty(mediaTemp.Album) ? ML.GetText("INF_Unknown", "Unknown") : mediaTemp.Album;
				labArtistValue.Text = string.IsNullOrEmpty(mediaTemp.Artist) ? ML.GetText("INF_Unknown", "Unknown") : mediaTemp.Artist;
				labYearValue.Text = mediaTemp.Year == 0 ? ML.GetText("INF_Unknown", "Unknown") : mediaTemp.Year.ToString();
				labStyleValue.Text = string.IsNullOrEmpty(mediaTemp.Genre) ? ML.GetText("INF_Unknown", "Unknown") : mediaTemp.Genre;
				labTitle.Visible =
				labAlbumValue.Visible =
				labArtistValue.Visible =
				labYearValue.Visible =
				labStyleValue.Visible =
				labAlbum.Visible =
				labArtist.Visible =
				labStyle.Visible =
				labYear.Visible = true;
			}
		}
		#endregion

		#region 事件
		private void OnFullScreenKeyDown(object sender, KeyEventArgs e)
		{
			playWindow_KeyDown(sender, e);
		}

		protected void OnPlayRepeatModeChanged(EventArgs e)
		{
		}
		#endregion

		#region  方法

		private void SetControlPanelVisible(bool visible)
		{
			// The check avoids setting visibility that is already in place.
			if (pnlBottom.Visible != visible)
				pnlBottom.Visible = visible;
		}

		/// <summary>
		/// Muted or zero volume shows frame 0. Otherwise frames run from 2 up to the last, scaled
		/// by the slider value. Example: 7 frames, slider value 100, maximum 200 gives (7 - 3) *
		/// 100 / 200 + 2 = 4, and value 200 gives 6, the last frame. The frame comes from the
		/// slider value held before the new volume is written below.
		/// </summary>
		private void UpdateSoundView(int volumeValue)
		{
			if (isMute)
			{
				imgVolume.AnimateFrame = 0;
			}
			else
			{
				if (volumeValue == 0)
				{
					imgVolume.AnimateFrame = 0;
				}
				else
				{
					int index = imgVolume.AnimateFrame;
					int toIndex = (imgVolume.AnimateFrameCount - 3) * VolumeSlider.Value /
						VolumeSlider.Maximum + 2;
					if (toIndex != index)
						imgVolume.AnimateFrame = toIndex;
				}
			}
			VolumeSlider.Value = volumeValue;
		}

		#endregion

		#region 播放器公共接口

		/// <summary>
		/// 播放
		/// </summary>
		/// <param name="playlist">播放列表</param>
		/// <param name="index">播放索引</param>
		public void Play(IMediaPlayList playlist, int index, IMobileDevice device)
		{
			this.playlist = playlist;
			this.currDevice = device;
			this.curIndex = index;
            // With a single track there is nothing to step to, so previous and next are disabled.
            if (playlist.Tracks.Count == 1)
            {
                btnPre.Enabled = false;
                btnNext.Enabled = false;
            }
            else
            {
                btnPre.Enabled = true;
                btnNext.Enabled = true;
            }
			// Set just before PlayTrackByIndex so the requested index is played even when it
			// equals playingIndex.
			isLoadNewPlayList = true;
			PlayTrackByIndex(curIndex);
		}

		public void PlayTrackByIndex(Int32 index)
		{
			try
			{
				if (playlist != null)
				{
					// For an index in range, the track kind decides how it plays. An out-of-range
					// index plays nothing, and if curIndex has run past the last track it falls
					// back to playingIndex.
					if (index >= 0 && index < playlist.Tracks.Count)
					{
						IPlayTrack currTrack = playlist.Tracks[index];
						switch (currTrack.Kind)
						{
							case PlayListKind.Device:
								IPlayableMedia currMedia = currTrack.SourceMedia;
								if (currMedia != null)
								{
									if (currMedia.ItemState == DataItemState.Normal)
									{
										// Asking again for the device track that is already
										// playing from the same list does nothing.
										if (playingIndex == index && !isLoadNewPlayList)
										{
											break;
										}

										isLoadNewPlayList = false;
										this.Text = currTrack.Name;
										labTitle.Text = Global.GetFileNameWithoutExtension(PathUtils.ReplaceFileNameInvalidChars(currTrack.Name));
										Play(currDevice, currMedia);
										playingIndex = index;
									}
									else
									{
										// A device track that is not in the normal state is
										// skipped by moving on. If it was the last track, curIndex
										// returns to the one that was playing.
										NextTrack();
										if (index == playlist.Tracks.Count - 1)
										{
											curIndex = playingIndex;
										}
									}
								}
								break;
							// Library and file tracks already have a local path and are opened
							// directly, with no export and no change to playingIndex.
							case PlayListKind.Library:
							case PlayListKind.File:
								Play(currTrack.FilePath);
								break;
						}
					}
					else
					{
						if (curIndex >= playlist.Tracks.Count - 1)
						{
							curIndex = playingIndex;
						}
					}
				}
			}
			catch (Exception ex)
			{
				Trace.Write(ex.Message);
			}
		}
		/// <summary>
		/// 播放
		/// </summary>
		/// <param name="device">移动设备</param>
		/// <param name="media">待播放媒体</param>
		public void Play(IMobileDevice device, IPlayableMedia media)
		{
			// A repeated request for the media being exported is ignored. A request for different
			// media clears the flag, and the running export is cancelled further down.
			if (this.media == media)
			{
				if (this.isExporting)
				{
					return;
				}
			}
			else if (this.isExporting)
			{
				this.isExporting = false;
			}
			lastPlayTick = Environment.TickCount;
			// Missing media or media not in the normal state are skipped by moving to the next
			// track.
			if (null == media || media.ItemState != DataItemState.Normal)
			{
				NextTrack();
				return;
			}
			currDevice = device;
			if (IsHandleCreated)
			{
				Focus();
			}

			if (player != null)
			{
				// The progress handler is detached while stopping, and pending messages are
				// processed with DoEvents, so updates raised by the stop do not reach the slider
				// before the handler is attached again.
				player.ProgressChanged -= new ProgressChangedEventHandler(player_ProgressChanged);
				player.Stop();
				Application.DoEvents();
				player.ProgressChanged += new ProgressChangedEventHandler(player_ProgressChanged);
			}
			if (exportTask != null)
			{
				exportTask.Cancel();
			}
			this.media = media;
			ProgressSlider.Value = 0;
			Text = media.Title;
			lblTotalTime.Text = string.Empty;
			string cachePath = string.Empty;
            // Audio and video each have their own cache folder. Any other type returns here after
            // the form has already switched to the new media and reset the slider and time label.
            switch (media.MediaType)
            {
                case MediaType.Audio:
				    cachePath = TGConfig.AppConfig.WorkingDirectory.MusicCachePath;
				    break;
			    case MediaType.Video:
				    cachePath = TGConfig.AppConfig.WorkingDirectory.MovieCachePath;
				    break;
                default:
                    return;
            }
			this.filePath = TGConfig.AppConfig.WorkingDirectory.GetCachedFileName(
				cachePath,
				device.DeviceInfo.SerialNumber,
				media.Path, media.Id, true
				);

			// A missing cache file starts an export into it, with this.media as the user state
			// that exportTask_ProgressChanged compares against. The play button stays disabled
			// until the export's completion handling enables it.
			if (!File.Exists(filePath))
			{
				if (exportTask != null)
				{
					exportTask.ProgressChanged -= exportTask_ProgressChanged;
					exportTask.Cancel();
				}
				isExporting = true;
				exportTask = IFileMediaHelper.Read(media,
					filePath, OnExportCompleted, (object)this.media);
				exportTask.ProgressChanged += exportTask_ProgressChanged;
				btnPlay.Enabled = false;
			}
			else
			{
				// A cached file skips the export and is opened at once.
				Play(filePath, media.Duration);
				exportTask = null;
			}
		}

		public void Play(String filePath)
		{
			Play(filePath, 0);
		}

		private void Play(String filePath, double duration)
		{
			// Hands an existing file to NSWorkspace to open in the named application; a missing
			// file is silently ignored.
			if (File.Exists(filePath))
			{
				NSWorkspace.SharedWorkspace.OpenFile(filePath, "QuickTime Player");
			}
		}

		#region  方法

		private void ShowInfo(bool showInfo)
		{
			imgCover.Visible = showInfo ;
			labTitle.Visible = showInfo ;
			labAlbumValue.Visible =
			labArtistValue.Visible = 
			labStyleValue.Visible =
			labYearValue.Visible =
			labAlbum.Visible =
			labArtist.Visible =
			labStyle.Visible =
			labYear.Visible = showInfo;
		}

		private void ShowLoading(bool loading)
		{
			// Visibility is written through VisibleCore, and showing the loading view resets its
			// text to 0%.
			lbPercent.VisibleCore = loading;
			imgLoading.VisibleCore = loading;
			if (loading)
			{
				UpdateLoadingProgress(0);
			}
		}

		/// <summary>
		/// Play, Pause, Resume and Stop pass straight to the media player and do nothing before
		/// InitPlayer has created it.
		/// </summary>
		public void Play()
		{
			if (player != null)
				player.Play();
		}

		public void Pause()
		{
			if (player != null)
				player.Pause();
		}

		public void Resume()
		{
			if (player != null)
				player.Resume();
		}

		public void Stop()
		{
			if (player != null)
				player.Stop();
		}

		/// <summary>
		/// Starts from index 0 only when a player exists and the playlist has tracks.
		/// </summary>
		public void PlayFirstTrack()
		{
			if (player == null)
				return;

			if (playlist != null &&
				playlist.Tracks.Count > 0)
				PlayTrackByIndex(0);
		}

		public void PreviousTrack()
		{
			if (player == null)
				return;
			if (playlist == null)
				return;
			// Steps back with wrap-around, e.g. index 0 in a 4-track list becomes 3. Shuffle then
			// replaces the index with a random one.
			if (--curIndex < 0)
			{
				curIndex = playlist.Tracks.Count - 1;
			}
			if (this.RepeatMode == PlayListRepeatMode.Shuffle)
			{
				Random rd = new Random();
				curIndex = rd.Next(playlist.Tracks.Count - 1);
			}
			
			PlayTrackByIndex(curIndex);
		}

		public void NextTrack()
		{
			if (playlist == null)
				return;
			if (player == null)
				return;
			if (playlist.Tracks == null)
				return;
			try
			{
				// Steps forward with wrap-around, e.g. index 3 in a 4-track list becomes 0.
				// Shuffle then replaces the index with a random one.
				if (++curIndex > playlist.Tracks.Count - 1)
				{
					curIndex = 0;
				}

				if (this.RepeatMode == PlayListRepeatMode.Shuffle)
				{
					Random rd = new Random();
					curIndex = rd.Next(playlist.Tracks.Count - 1);
				}
				PlayTrackByIndex(curIndex);
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex.Message);
			}
		}

		/// <summary>
		/// Callers get NotImplementedException; moving within a track goes through the progress
		/// slider instead.
		/// </summary>
		public void FastForward()
		{
			throw new NotImplementedException("Not Support FastForward");
		}

		public void Rewind()
		{
			throw new NotImplementedException("Not Support Rewind");
		}

		#endregion

		#region 播放器属性
		public Int32 PlayPosition
		{
			get
			{ 
				// Reads 0 when no playlist is set. Writing the current index does nothing.
				if(playlist != null)
					return curIndex;
				return 0;
			}

			set
			{
				if (value != curIndex)
					PlayTrackByIndex(value);
			}
		}

		public Boolean IsPlaying
		{
			get
			{
				return player != null &&
					player.Status == MediaPlayerStatus.Playing;
			}
		}

		/// <summary>
		/// The player is paused during the layout change and resumed afterwards, but only if it was
		/// playing. Entering saves the window bounds and float state, removes the border and skin,
		/// and hooks the full-screen key handlers. It then sizes the window to the screen holding
		/// the form and starts the auto-hide timer. Leaving restores border, skin and saved bounds,
		/// stops the timer and shows the panel.
		/// </summary>
		public bool FullScreen
		{
			get { return fullScreen; }
			set
			{
				if (value != fullScreen)
				{
					fullScreen = value;
					bool isPlaying = false;
					FocusedControl = null;
					if (player != null)
					{
						if (player.Status == MediaPlayerStatus.Playing)
						{
							isPlaying = true;
							player.Pause();
						}
					}
					Form form = this.FindForm();

					// Releasing mouse capture keeps a pressed control from holding the mouse
					// across the resize.
					form.Capture = false;
					if (value)
					{
						//临时保存
						saveBounds = this.Bounds;
						saveFloatPlayerWindow = FloatPlayerWindow;
						// The docking lock is held while the player view is moved and the bounds
						// change, and released once the layout is done.
						playControl.DockingLock = true;

						form.ActiveControl = null;

						this.ClearAllTransitions();
						this.FormBorderStyle = FormBorderStyle.None;
						this.SkinEnabled = false;

						Rectangle bounds = Screen.FromControl(form).Bounds;

						this.KeyPreview = true;
						this.PreviewKeyDown += fullscreenWindow_PreviewKeyDown;
						this.KeyDown += OnFullScreenKeyDown;

						Controls.Add(playControl.PlayerWindow);

						this.Bounds = bounds;

						playControl.FloatWindow = false;
						this.Bounds = this.ClientRectangle;
						this.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
						btnFullScreen.BackgroundSkin = "FullRestoreButton(1)";
						playControl.DockingLock = false;
						playControl.Invalidate();
						this.Invalidate();
						btnFullScreen.ToolTip = ML.GetText("INF_UnFullScreen", "Exit FullSreen");
					}
					else
					{
						playControl.DockingLock = true;
						this.SkinEnabled = true;
						this.FormBorderStyle = FormBorderStyle.Sizable;
						this.Bounds = saveBounds;
						
						Controls.Add(playControl.PlayerWindow);

						playControl.DockingLock = false;
						btnFullScreen.BackgroundSkin = "FullRestoreButton(0)";
						btnFullScreen.ToolTip = ML.GetText("INF_FullScreen", "FullSreen");
					}
					if (isPlaying && player != null)
					{
						player.Resume();
					}
					this.Invalidate();
					if (fullScreen)
					{
						timerAutoHide.Start();
					}
					else
					{
						timerAutoHide.Stop();
						SetControlPanelVisible(true);
					}
				}
			}
		}

		[Browsable(false)]
		public bool FloatPlayerWindow
		{
			// Passes straight through to the player view's float setting, so it holds no state of
			// its own.
			get { return playControl.FloatWindow; }
			set { playControl.FloatWindow = value; }
		}

		[Browsable(false)]
		public Boolean Mute
		{
			get
			{
				// When a player exists its own mute state is reported; the field only covers the
				// time before InitPlayer.
				if(player != null)
					return player.Mute;
				return isMute;
			}

			set
			{
				// Only a real change updates the tooltip, the player and the volume icon.
				if (value != isMute)
				{
					isMute = value;
					if (isMute)
					{
						imgVolume.ToolTip = ML.GetText("INF_UnMute", "Volume");
					}
					else
					{
						imgVolume.ToolTip = ML.GetText("INF_Mute", "Mute");
					}

					if (player != null)
						player.Mute = value;
					UpdateSoundView(SoundVolume);
				}
			}
		}

		[Browsable(false)]
		public Int32 SoundVolume
		{
			get
			{
				if (player != null)
					return player.Volume;
				// Reports 100 until a player exists, matching the slider's starting value.
				return 100;
			}

			set
			{	
				if (player != null)
					player.Volume = value;
				// The view is updated even without a player, so the slider and icon follow the
				// value either way.
				UpdateSoundView(value);
			}
		}
	
		public PlayListRepeatMode RepeatMode
		{
			get
			{
				return repeatMode;
			}

			// Each mode sets a matching glyph and localized tooltip; any value not listed leaves
			// the button as it was.
			protected set
			{
				repeatMode = value;
				switch (repeatMode)
				{
					case PlayListRepeatMode.Once:
						btnRepeatMode.GlyphSkin = "btnPlayOnce";
						btnRepeatMode.ToolTip = ML.GetText("INF_RepeatMode_Off", "Play Once");
						break;
					case PlayListRepeatMode.PlayAll:
						btnRepeatMode.GlyphSkin = "btnPlayAll";
						btnRepeatMode.ToolTip = ML.GetText("INF_RepeatMode_PlayAll", "Play all");
						break;
					case PlayListRepeatMode.RepeatOne:
						btnRepeatMode.GlyphSkin = "btnRepeatOne";
						btnRepeatMode.ToolTip = ML.GetText("INF_RepeatMode_One", "Repeat One");
						break;
					case PlayListRepeatMode.RepeatAll:
						btnRepeatMode.GlyphSkin = "btnRepeatAll";
						btnRepeatMode.ToolTip = ML.GetText("INF_RepeatMode_All", "Repeat All");
						break;
					case PlayListRepeatMode.Shuffle:
						btnRepeatMode.GlyphSkin = "btnRepeatRandom";
						btnRepeatMode.ToolTip = ML.GetText("INF_RepeatMode_Random", "Shuffle");
						break;
				}
			}
		}

		#endregion
		#endregion

		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components = null;
		private GPanel pnlBottom;
		private GButton btnNext;
		private GButton btnPlay;
		private GButton btnPre;
		private GLabel lblTotalTime;
		private GTrackBar ProgressSlider;
		private GTrackBar VolumeSlider;
		private GButton btnFullScreen;
		private MediaPlayerViewGControl playControl;
		private System.Windows.Forms.Timer timerAutoHide;
		private GImage imgVolume;
		private GImage imgLoading;
		private GLabel lbPercent;
		private GPanel controlPanel;
		private GImage imgCover;
		private GPanel inforPanel;
		private GButton btnRepeatMode;
		private GLabel labAlbumValue;
		private GLabel labArtistValue;
		private GLabel labTitle;
		private GLabel labStyleValue;
		private GLabel labYearValue;
		private GLabel labArtist;
		private GLabel labAlbum;
		private GLabel labStyle;
		private GLabel labYear;

		/// <summary>
		/// Disposes the designer container, which owns the auto-hide timer, before the base form's
		/// own disposal.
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
		/// Builds the layout: a 3000 ms auto-hide timer, a volume slider from 0 to 200 starting at
		/// 100, and a progress slider with maximum 100. The repeat button and the video surface
		/// start hidden; the surface is shown by the first positive progress. Double-clicks on the
		/// cover, loading image and info panel also toggle full screen.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.timerAutoHide = new System.Windows.Forms.Timer(this.components);
			this.inforPanel = new GPanel();
			this.imgCover = new GImage();
			this.labArtistValue = new GLabel();
			this.labTitle = new GLabel();
			this.labAlbumValue = new GLabel();
			this.lbPercent = new GLabel();
			this.imgLoading = new GImage();
			this.labStyleValue = new GLabel();
			this.labYearValue = new GLabel();
			this.labArtist = new GLabel();
			this.labAlbum = new GLabel();
			this.labStyle = new GLabel();
			this.labYear = new GLabel();
			this.pnlBottom = new GPanel();
			this.controlPanel = new GPanel();
			this.btnNext = new GButton();
			this.btnPre = new GButton();
			this.btnPlay = new GButton();
			this.lblTotalTime = new GLabel();
			this.VolumeSlider = new GTrackBar();
			this.btnFullScreen = new GButton();
			this.imgVolume = new GImage();
			this.ProgressSlider = new GTrackBar();
			this.btnRepeatMode = new GButton();
			this.playControl = new MediaPlayerViewGControl();
			this.inforPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.imgCover)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imgLoading)).BeginInit();
			this.pnlBottom.SuspendLayout();
			this.controlPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.imgVolume)).BeginInit();
			this.SuspendLayout();
			// 
			// timerAutoHide
			// 
			this.timerAutoHide.Interval = 3000;
			this.timerAutoHide.Tick += new EventHandler(this.timerAutoHide_Tick);
			// 
			// inforPanel
			// 
			this.inforPanel.Anchor = AnchorStyles.None;
			this.inforPanel.GControls.Add(this.imgCover);
			this.inforPanel.GControls.Add(this.labArtistValue);
			this.inforPanel.GControls.Add(this.labTitle);
			this.inforPanel.GControls.Add(this.labAlbumValue);
			this.inforPanel.GControls.Add(this.lbPercent);
			this.inforPanel.GControls.Add(this.imgLoading);
			this.inforPanel.GControls.Add(this.labStyleValue);
			this.inforPanel.GControls.Add(this.labYearValue);
			this.inforPanel.GControls.Add(this.labArtist);
			this.inforPanel.GControls.Add(this.labAlbum);
			this.inforPanel.GControls.Add(this.labStyle);
			this.inforPanel.GControls.Add(this.labYear);
			this.inforPanel.Location = new Point(12, 71);
			this.inforPanel.Name = "inforPanel";
			this.inforPanel.Size = new Size(615, 235);
			this.inforPanel.DoubleClick += new EventHandler(this.playWindow_DoubleClick);
			// 
			// imgCover
			// 
			this.imgCover.Location = new Point(46, 23);
			this.imgCover.Name = "imgCover";
			this.imgCover.Size = new Size(163, 126);
			this.imgCover.SizeMode = PictureBoxSizeMode.Zoom;
			this.imgCover.SkinName = "DefaultMusicCover";
			this.imgCover.TabIndex = 3;
			this.imgCover.DoubleClick += new EventHandler(this.playWindow_DoubleClick);
			// 
			// labArtistValue
			// 
			this.labArtistValue.AutoEllipsis = true;
			this.labArtistValue.AutoHeight = true;
			this.labArtistValue.AutoSize = true;
			this.labArtistValue.Font = new Font("Tahoma", 10F);
			this.labArtistValue.ForeColor = Color.FromArgb(204, 204, 204);
			this.labArtistValue.Location = new Point(330, 46);
			this.labArtistValue.Name = "labArtistValue";
			this.labArtistValue.Size = new Size(280, 17);
			this.labArtistValue.TabIndex = 4;
			this.labArtistValue.Text = "Artist";
			this.labArtistValue.Visible = false;
			this.labArtistValue.WordWrap = false;
			// 
			// labTitle
			// 
			this.labTitle.AutoEllipsis = true;
			this.labTitle.AutoHeight = true;
			this.labTitle.AutoSize = true;
			this.labTitle.Font = new Font("Tahoma", 14F, FontStyle.Bold);
			this.labTitle.ForeColor = Color.FromArgb(204, 204, 204);
			this.labTitle.Location = new Point(223, 12);
			this.labTitle.Name = "labTitle";
			this.labTitle.Size = new Size(368, 23);
			this.labTitle.Text = "Title";
			this.labTitle.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
			this.labTitle.Visible = false;
			this.labTitle.WordWrap = false;
			// 
			// labAlbumValue
			// 
			this.labAlbumValue.AutoEllipsis = true;
			this.labAlbumValue.AutoHeight = true;
			this.labAlbumValue.AutoSize = true;
			this.labAlbumValue.Font = new Font("Tahoma", 10F);
			this.labAlbumValue.ForeColor = Color.FromArgb(204, 204, 204);
			this.labAlbumValue.Location = new Point(330, 71);
			this.labAlbumValue.Name = "labAlbumValue";
			this.labAlbumValue.Size = new Size(280, 17);
			this.labAlbumValue.TabIndex = 3;
			this.labAlbumValue.Text = "Album";
			this.labAlbumValue.Visible = false;
			this.labAlbumValue.WordWrap = false;
			// 
			// lbPercent
			// 
			this.lbPercent.AutoSize = true;
			this.lbPercent.Font = new Font("Tahoma", 10F, FontStyle.Bold);
			this.lbPercent.ForeColor = Color.FromArgb(204, 204, 204);
			this.lbPercent.Location = new Point(258, 177);
			this.lbPercent.Name = "lbPercent";
			this.lbPercent.Size = new Size(93, 17);
			this.lbPercent.TabIndex = 2;
			this.lbPercent.Text = "Loading 0%";
			this.lbPercent.TextAlign = ContentAlignment.MiddleCenter;
			this.lbPercent.WordWrap = false;
			// 
			// imgLoading
			// 
			this.imgLoading.Location = new Point(249, 48);
			this.imgLoading.Name = "imgLoading";
			this.imgLoading.Size = new Size(116, 116);
			this.imgLoading.SizeMode = PictureBoxSizeMode.AutoSize;
			this.imgLoading.SkinName = "imgLoadingMedia";
			this.imgLoading.TabIndex = 1;
			this.imgLoading.DoubleClick += new EventHandler(this.playWindow_DoubleClick);
			// 
			// labStyleValue
			// 
			this.labStyleValue.AutoEllipsis = true;
			this.labStyleValue.AutoHeight = true;
			this.labStyleValue.AutoSize = true;
			this.labStyleValue.Font = new Font("Tahoma", 10F);
			this.labStyleValue.ForeColor = Color.FromArgb(204, 204, 204);
			this.labStyleValue.Location = new Point(330, 96);
			this.labStyleValue.Name = "labStyleValue";
			this.labStyleValue.Size = new Size(280, 17);
			this.labStyleValue.TabIndex = 6;
			this.labStyleValue.Text = "Style";
			this.labStyleValue.Visible = false;
			this.labStyleValue.WordWrap = false;
			// 
			// labYearValue
			// 
			this.labYearValue.AutoEllipsis = true;
			this.labYearValue.AutoHeight = true;
			this.labYearValue.AutoSize = true;
			this.labYearValue.Font = new Font("Tahoma", 10F);
			this.labYearValue.ForeColor = Color.FromArgb(204, 204, 204);
			this.labYearValue.Location = new Point(330, 121);
			this.labYearValue.Name = "labYearValue";
			this.labYearValue.Size = new Size(280, 17);
			this.labYearValue.TabIndex = 7;
			this.labYearValue.Text = "Year";
			this.labYearValue.Visible = false;
			this.labYearValue.WordWrap = false;
			// 
			// labArtist
			// 
			this.labArtist.AutoEllipsis = true;
			this.labArtist.Font = new Font("Tahoma", 10F);
			this.labArtist.ForeColor = Color.FromArgb(204, 204, 204);
			this.labArtist.Location = new Point(225, 46);
			this.labArtist.Name = "labArtist";
			this.labArtist.Size = new Size(103, 17);
			this.labArtist.TabIndex = 8;
			this.labArtist.Text = "Artist:";
			this.labArtist.Visible = false;
			// 
			// labAlbum
			// 
			this.labAlbum.AutoEllipsis = true;
			this.labAlbum.Font = new Font("Tahoma", 10F);
			this.labAlbum.ForeColor = Color.FromArgb(204, 204, 204);
			this.labAlbum.Location = new Point(225, 71);
			this.labAlbum.Name = "labAlbum";
			this.labAlbum.Size = new Size(103, 17);
			this.labAlbum.TabIndex = 9;
			this.labAlbum.Text = "Album:";
			this.labAlbum.Visible = false;
			this.labAlbum.WordWrap = false;
			// 
			// labStyle
			// 
			this.labStyle.AutoEllipsis = true;
			this.labStyle.Font = new Font("Tahoma", 10F);
			this.labStyle.ForeColor = Color.FromArgb(204, 204, 204);
			this.labStyle.Location = new Point(225, 96);
			this.labStyle.Name = "labStyle";
			this.labStyle.Size = new Size(103, 17);
			this.labStyle.TabIndex = 10;
			this.labStyle.Text = "Style:";
			this.labStyle.Visible = false;
			this.labStyle.WordWrap = false;
			// 
			// labYear
			// 
			this.labYear.AutoEllipsis = true;
			this.labYear.Font = new Font("Tahoma", 10F);
			this.labYear.ForeColor = Color.FromArgb(204, 204, 204);
			this.labYear.Location = new Point(225, 121);
			this.labYear.Name = "labYear";
			this.labYear.Size = new Size(103, 17);
			this.labYear.TabIndex = 11;
			this.labYear.Text = "Year:";
			this.labYear.Visible = false;
			this.labYear.WordWrap = false;
			// 
			// pnlBottom
			// 
			this.pnlBottom.BackColor = Color.Transparent;
			this.pnlBottom.Dock = DockStyle.Bottom;
			this.pnlBottom.GControls.Add(this.controlPanel);
			this.pnlBottom.GControls.Add(this.lblTotalTime);
			this.pnlBottom.GControls.Add(this.VolumeSlider);
			this.pnlBottom.GControls.Add(this.btnFullScreen);
			this.pnlBottom.GControls.Add(this.imgVolume);
			this.pnlBottom.GControls.Add(this.ProgressSlider);
			this.pnlBottom.GControls.Add(this.btnRepeatMode);
			this.pnlBottom.Location = new Point(0, 374);
			this.pnlBottom.Name = "pnlBottom";
			this.pnlBottom.Size = new Size(639, 59);
			this.pnlBottom.TabStop = true;
			// 
			// controlPanel
			// 
			this.controlPanel.Anchor = AnchorStyles.Bottom;
			this.controlPanel.GControls.Add(this.btnNext);
			this.controlPanel.GControls.Add(this.btnPre);
			this.controlPanel.GControls.Add(this.btnPlay);
			this.controlPanel.Location = new Point(236, 11);
			this.controlPanel.Name = "controlPanel";
			this.controlPanel.Size = new Size(165, 49);
			this.controlPanel.TabIndex = 14;
			// 
			// btnNext
			// 
			this.btnNext.Anchor = AnchorStyles.Bottom;
			this.btnNext.BackgroundSkin = "";
			this.btnNext.GlyphSkin = "btnNext";
			this.btnNext.Location = new Point(128, 9);
			this.btnNext.Name = "btnNext";
			this.btnNext.Size = new Size(37, 37);
			this.btnNext.TabIndex = 5;
			this.btnNext.ToolTip = "Next";
			this.btnNext.UseSysBackground = false;
			this.btnNext.Click += new EventHandler(this.btnForward_Click);
			// 
			// btnPre
			// 
			this.btnPre.Anchor = AnchorStyles.Bottom;
			this.btnPre.BackgroundSkin = "";
			this.btnPre.GlyphSkin = "btnPre";
			this.btnPre.Location = new Point(4, 9);
			this.btnPre.Name = "btnPre";
			this.btnPre.Size = new Size(37, 37);
			this.btnPre.TabIndex = 3;
			this.btnPre.ToolTip = "Previous";
			this.btnPre.UseSysBackground = false;
			this.btnPre.Click += new EventHandler(this.btnRew_Click);
			// 
			// btnPlay
			// 
			this.btnPlay.Anchor = AnchorStyles.Bottom;
			this.btnPlay.BackgroundSkin = "";
			this.btnPlay.GlyphSkin = "PlayPauseButton";
			this.btnPlay.Location = new Point(61, 3);
			this.btnPlay.Name = "btnPlay";
			this.btnPlay.Size = new Size(43, 43);
			this.btnPlay.TabIndex = 4;
			this.btnPlay.UseSysBackground = false;
			this.btnPlay.Click += new EventHandler(this.btnPlay_Click);
			// 
			// lblTotalTime
			// 
			this.lblTotalTime.AutoHeight = true;
			this.lblTotalTime.AutoSize = true;
			this.lblTotalTime.DockWithMargin = true;
			this.lblTotalTime.ForeColor = Color.White;
			this.lblTotalTime.Location = new Point(28, 28);
			this.lblTotalTime.Name = "lblTotalTime";
			this.lblTotalTime.Size = new Size(148, 14);
			this.lblTotalTime.TabIndex = 8;
			this.lblTotalTime.TabStop = true;
			// 
			// VolumeSlider
			// 
			this.VolumeSlider.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.VolumeSlider.AutoSize = false;
			this.VolumeSlider.DirectLocate = true;
			this.VolumeSlider.Location = new Point(537, 30);
			this.VolumeSlider.Maximum = 200;
			this.VolumeSlider.Name = "VolumeSlider";
			this.VolumeSlider.Size = new Size(59, 22);
			this.VolumeSlider.SkinName = "VolumeTrackBar";
			this.VolumeSlider.TabIndex = 10;
			this.VolumeSlider.TabStop = true;
			this.VolumeSlider.TickStyle = TickStyle.None;
			this.VolumeSlider.Value = 100;
			this.VolumeSlider.ValueChanged += new EventHandler(this.VolumeSlider_ValueChanged);
			// 
			// btnFullScreen
			// 
			this.btnFullScreen.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnFullScreen.BackgroundSkin = "FullRestoreButton";
			this.btnFullScreen.Location = new Point(602, 26);
			this.btnFullScreen.Name = "btnFullScreen";
			this.btnFullScreen.Size = new Size(23, 23);
			this.btnFullScreen.TabIndex = 12;
			this.btnFullScreen.ToolTip = "FullScreen";
			this.btnFullScreen.UseSysBackground = false;
			this.btnFullScreen.Click += new EventHandler(this.btnFullScreen_Click);
			// 
			// imgVolume
			// 
			this.imgVolume.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.imgVolume.Animated = false;
			this.imgVolume.Location = new Point(510, 26);
			this.imgVolume.Name = "imgVolume";
			this.imgVolume.Size = new Size(23, 23);
			this.imgVolume.SkinName = "VolumeImage";
			this.imgVolume.TabIndex = 9;
			this.imgVolume.TabStop = true;
			this.imgVolume.ToolTip = "Mute";
			this.imgVolume.Click += new EventHandler(this.imgVolume_Click);
			// 
			// ProgressSlider
			// 
			this.ProgressSlider.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.ProgressSlider.AutoSize = false;
			this.ProgressSlider.Cursor = Cursors.Hand;
			this.ProgressSlider.DirectLocate = true;
			this.ProgressSlider.Dock = DockStyle.Top;
			this.ProgressSlider.DockWithMargin = true;
			this.ProgressSlider.Location = new Point(-5, -7);
			this.ProgressSlider.Margin = new Padding(-5, -7, -5, 3);
			this.ProgressSlider.Maximum = 100;
			this.ProgressSlider.Name = "ProgressSlider";
			this.ProgressSlider.Size = new Size(649, 23);
			this.ProgressSlider.SkinName = "PlayProgressBar";
			this.ProgressSlider.TabIndex = 7;
			this.ProgressSlider.TabStop = true;
			this.ProgressSlider.TickStyle = TickStyle.None;
			this.ProgressSlider.Scroll += new EventHandler(this.ProgressSlider_Scroll);
			this.ProgressSlider.MouseDown += new MouseEventHandler(this.ProgressSlider_MouseDown);
			this.ProgressSlider.MouseUp += new MouseEventHandler(this.ProgressSlider_MouseUp);
			this.ProgressSlider.MouseWheel += new MouseEventHandler(this.ProgressSlider_MouseWheel);
			// 
			// btnRepeatMode
			// 
			this.btnRepeatMode.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnRepeatMode.BackgroundSkin = "";
			this.btnRepeatMode.GlyphSkin = "btnRepeatOne";
			this.btnRepeatMode.Location = new Point(481, 26);
			this.btnRepeatMode.Name = "btnRepeatMode";
			this.btnRepeatMode.Size = new Size(23, 23);
			this.btnRepeatMode.TabIndex = 15;
			this.btnRepeatMode.UseSysBackground = false;
			this.btnRepeatMode.Visible = false;
			this.btnRepeatMode.Click += new EventHandler(this.btnRepeatMode_Click);
			// 
			// playControl
			// 
			this.playControl.BackColor = Color.Black;
			this.playControl.Dock = DockStyle.Fill;
			this.playControl.FloatWindow = false;
			this.playControl.Location = new Point(0, 0);
			this.playControl.Name = "playControl";
			this.playControl.Size = new Size(639, 374);
			this.playControl.TabStop = false;
			this.playControl.Visible = false;
			// 
			// AVPlayForm
			// 
			this.AllowTransparency = false;
			this.AppearTransition.AnimateType = WindowAnimateType.None;
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.BackColor = Color.Black;
			this.ClientSize = new Size(639, 433);
			this.ExitTransition.AnimateType = WindowAnimateType.None;
			this.GControls.Add(this.playControl);
			this.GControls.Add(this.inforPanel);
			this.GControls.Add(this.pnlBottom);
			this.KeyPreview = true;
			this.MinimumSize = new Size(639, 433);
			this.Name = "AVPlayForm";
			this.ShowInTaskbar = true;
			this.SizeGripStyle = SizeGripStyle.Hide;
			this.SkinName = "AVPlayForm";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Player";
			this.FormClosing += new FormClosingEventHandler(this.AVPlayer_FormClosing);
			this.KeyDown += new KeyEventHandler(this.playWindow_KeyDown);
			this.MouseMove += new MouseEventHandler(this.playWindow_MouseMove);
			this.inforPanel.ResumeLayout(false);
			this.inforPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.imgCover)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imgLoading)).EndInit();
			this.pnlBottom.ResumeLayout(false);
			this.pnlBottom.PerformLayout();
			this.controlPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.imgVolume)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
