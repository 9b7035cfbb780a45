/*
 * Loads one video into a media player, lets the user pick a trim range, an output size and a frame
 * rate, and exports that range as a GIF through GenerateGifTask. Play creates the player when
 * needed, opens the file and calls InitValue, which sets the spinner limits, the default trim
 * range, the output size and enables the UI. The StartTrimTime and EndTrimTime setters keep the
 * trim spinners, the masked time boxes and the track bar's cut handles in step, and hold the range
 * to at most limitLen milliseconds. Player and task events go through SafeBeginInvoke or
 * SafeInvoke before touching controls. The isDraging and seekTime fields let the drag and seek
 * handlers stop the progress handler from moving the slider.
 */
using WUL.Core;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using WUL.Ctrls;
using ZALRELIN.UI.MediaPlay;
using Syromex.Multimedia;
using IxtaDor.Util;
using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.UI.DataCollectUtil;
using ML = WUL.Localization.ML;
namespace IxtaDor.DeviceRes.GifMaker
{
    /// <summary>
    /// VideoToGifPage 视频转GIF视频区域控件
    /// </summary>
    [ToolboxItem(true)]
    public class VideoToGifPage : GUserControl
    {
        /// <summary>
        /// Created by InitPlayer on the first Play and null until then, so most handlers return
        /// early without it; the Disposed handler detaches and disposes it.
        /// </summary>
        private MediaPlayer player;

        /// <summary>
        /// True while the left button holds the track bar or a cut handle; progress updates and
        /// play-button skin changes are skipped while it is set.
        /// </summary>
        private bool isDraging = false;

        /// <summary>
        /// Environment.TickCount of the last slider-driven seek; SafeOnProgressChanged ignores
        /// progress reports for `duration` milliseconds after it.
        /// </summary>
        private long seekTime;
        /// <summary>
        /// Milliseconds, because it is compared with a difference of Environment.TickCount values.
        /// </summary>
        private const long duration = 1000;

        /// <summary>
        /// Last play position in seconds, read from the player in SafeOnProgressChanged;
        /// btnPre_Click steps backward from it, and a Closed or Paused status resets it to 0.
        /// </summary>
        private double curTime;
        public string SuportVideoFormat = ".mp4;.mov;";

        //视频文件路径
        private string filePath = null;

        //每帧延时
        private double frameDlay = 0;

        //是否暂停播放
        private bool isPausePlaying = false;

        /// <summary>
        /// Backing field for DataValid, also read directly by playControl_VisibleChanged.
        /// </summary>
        private bool dataValid = false;

        /// <summary>
        /// Hosting form; it shows and updates the GIF progress UI and supplies VideoOrientation for
        /// the export task.
        /// </summary>
        private GifMakerForm Owner;
        /// <summary>
        /// Only used as the "Convert_From" value in the data sent when a conversion completes.
        /// </summary>
        private GifMakerFromPosition position;
        #region 构造函数

        /// <summary>
        /// Controls must exist before anything else, so InitializeComponent runs first; the page
        /// then starts with playback and settings disabled until a video opens successfully.
        /// </summary>
        public VideoToGifPage(GifMakerForm Owner, GifMakerFromPosition position)
        {
            InitializeComponent();
            this.Owner = Owner;
            this.position = position;
            // The player is released here rather than in the Dispose override, which only disposes
            // the designer components.
            this.Disposed += VideoToGifPage_Disposed;

            InitProgressSlide();
            InitOutPutFolder();

            this.InitUIEnabled(false);
            InitLanaguages();
        }

        /// <summary>
        /// Replaces the designer's texts with localized strings, passing English defaults to
        /// ML.GetText.
        /// </summary>
        private void InitLanaguages()
        {
            lblTips.Text = ML.GetText("Inf_GIF_Maker_VideoToGIF_Empty", "MP4 and MOV formats are supported currently.");

            lbStartTime.Text = ML.GetText("Inf_GIF_Maker_VideoToGIF_StartTime", "Start Time:");
            lbEndTime.Text = ML.GetText("Inf_GIF_Maker_VideoToGIF_EndTime", "End Time:");

            lbOutPutSize.Text = ML.GetText("Inf_GIF_Maker_OutputSize", "Output Size:");
            labFrameRate.Text = ML.GetText("Inf_GIF_Maker_FrameRate", "Frame Rate:");
            labMillSec.Text = ML.GetText("Inf_GIF_Maker_FrameRate_fps", "fps");

            labOutFolder.Text = ML.GetText("Inf_GIF_Maker_SaveTo", "Save to:");
        }

        /// <summary>
        /// DataValidChanged is raised only when the value actually changes, but the tips label and
        /// the playback widgets have their visibility reapplied on every set.
        /// </summary>
        public bool DataValid
        {
            get { return dataValid; }
            set
            {
                if (dataValid != value)
                {
                    dataValid = value;
                    if (DataValidChanged != null)
                    {
                        DataValidChanged(this, EventArgs.Empty);
                    }
                }
                lblTips.Visible = !dataValid;
                btnPlay2.Visible = ProgressSlider.Visible = lblTotalTime.Visible = dataValid;

            }
        }




        #endregion

        #region 播放器
        //播放控制条
        #region 进度条
        public event EventHandler DataValidChanged;

        /// <summary>
        /// Spreads the cut handles over the whole bar: the designer sets Maximum to 100 and
        /// EndCutValue to 10, and this moves EndCutValue to 100.
        /// </summary>
        private void InitProgressSlide()
        {
            ProgressSlider.StartCutValue = 0;
            ProgressSlider.EndCutValue = ProgressSlider.Maximum;
            InitProgressSlideEvents();
        }
        /// <summary>
        /// Both cut handles share the same button-down handler, which pauses playback; the two
        /// button-up handlers differ because releasing the end handle also seeks back to the start
        /// trim.
        /// </summary>
        private void InitProgressSlideEvents()
        {
            ProgressSlider.StartValueChanged += ProgressSlider_StartValueChanged;
            ProgressSlider.StartCutButtonDown += ProgressSlider_StartCutButtonDown;
            ProgressSlider.StartCutButtonUp += ProgressSlider_StartCutButtonUp;

            ProgressSlider.EndValueChanged += ProgressSlider_EndValueChanged;
            ProgressSlider.EndCutButtonDown += ProgressSlider_StartCutButtonDown;
            ProgressSlider.EndCutButtonUp += ProgressSlider_EndCutButtonUp;

            ProgressSlider.MouseDown += ProgressSlider_MouseDown;
            ProgressSlider.MouseUp += ProgressSlider_MouseUp;
            ProgressSlider.Scroll += ProgressSlider_Scroll;
            ProgressSlider.MouseWheel += ProgressSlider_MouseWheel;
        }
        #endregion
        /// <summary>
        /// Detaches the ProgressChanged and StatusChanged handlers before disposing the player,
        /// then clears the field.
        /// </summary>
        private void VideoToGifPage_Disposed(object sender, EventArgs e)
        {
            if (player != null)
            {
                player.ProgressChanged -= player_ProgressChanged;
                player.StatusChanged -= player_StatusChanged;
                player.Dispose();
                player = null;
            }
        }

        //创建播放器
        private void InitPlayer()
        {
            // Binding the player to playControl gives the view a player to render.
            player = new MediaPlayer();
            playControl.Player = player;

            player.ProgressChanged += player_ProgressChanged;
            player.StatusChanged += player_StatusChanged;
            player.Completed += player_Completed;
        }

        void player_Completed(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// 控制播放器状态
        /// </summary>
        void player_StatusChanged(object sender, MediaPlayerStatusChangedEventArgs e)
        {
            // Forwards the status change through SafeBeginInvoke; the actual work happens in
            // OnPlayerStatusChanged.
            this.SafeBeginInvoke(new MediaPlayerStatusChangedEventHandler(OnPlayerStatusChanged), sender, e);
        }


        /// <summary>
        /// Swaps the skins of both play buttons and the tooltip between the pause look (Playing)
        /// and the play look (any other status), but leaves them alone while a drag is in progress,
        /// because the drag itself pauses the player.
        /// </summary>
        private void OnPlayerStatusChanged(object sender, MediaPlayerStatusChangedEventArgs e)
        {
            try
            {
                // The queued call can run after the control has started disposing, so it returns
                // before touching any control.
                if (this.Disposing || this.IsDisposed)
                {
                    return;
                }
                else
                {
                    if (e.NewStatus == MediaPlayerStatus.Playing)
                    {
                        if (!isDraging)
                        {
                            btnPlay.GlyphSkin = "PlayPauseButton(1)";
                            btnPlay2.BackgroundSkin = "GifPlayButton(1)";
                            btnPlay.ToolTip = ML.GetText("INF_Pause", "Pause");
                        }
                    }
                    else
                    {
                        if (!isDraging)
                        {
                            btnPlay.GlyphSkin = "PlayPauseButton(0)";
                            btnPlay2.BackgroundSkin = "GifPlayButton(0)";
                            btnPlay.ToolTip = ML.GetText("INF_Play", "Play");
                        }
                    }
                    // A Closed or Paused status moves the slider thumb and curTime back to 0.
                    if (e.NewStatus == MediaPlayerStatus.Closed || e.NewStatus == MediaPlayerStatus.Paused)
                    {
                        ProgressSlider.Value = 0;
                        curTime = 0;
                    }
                }
            }
            catch (Exception exp)
            {
                Loger.Write(exp);
            }
        }

        void player_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Forwards the progress report through SafeBeginInvoke to SafeOnProgressChanged.
            this.SafeBeginInvoke(new ProgressChangedEventHandler(SafeOnProgressChanged), sender, e);
        }

        /// <summary>
        /// Updates the time label and the slider from the player's position in seconds. It also
        /// loops playback over the trim range: with start 2000 ms and end 5000 ms, once PlayTime
        /// reaches 5.0 s it seeks back to 2.0 s.
        /// </summary>
        private void SafeOnProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                if (this.IsDisposed || isDraging)
                {
                    return;
                }
                // Example: after a seek at tick 10000, reports up to tick 10999 are dropped, so
                // the slider keeps the position the user just chose.
                if (Environment.TickCount - seekTime < duration)
                {
                    return;
                }
                // Negative play times are shown as 0.
                curTime = player.PlayTime > 0 ? player.PlayTime : 0;
                double len = player.PlayLength;
                lblTotalTime.Text = string.Format("{0}/{1}", Global.GetDisplayTimeString(curTime), Global.GetDisplayTimeString(len));
                // A zero percentage leaves the slider where it is.
                if (e.ProgressPercentage > 0)
                {
                    ProgressSlider.Value = e.ProgressPercentage;
                }

                // Spinner values are in milliseconds, so they are divided by 1000 to compare with
                // the player's seconds.
                if (curTime >= (speEndTime.Value * 1.0) / 1000)
                {
                    player.Seek((speStartTime.Value * 1.0) / 1000, true);
                }
            }
            catch (Exception exp)
            {
                Loger.Write(exp);
            }

        }

        /// <summary>
        /// 停止
        /// </summary>
        public void StopPlayer()
        {
            if (player == null)
            {
                return;
            }
            // The view is hidden whenever a player exists, but Stop is only called from the
            // Playing or Paused states.
            playControl.Visible = false;
            if (player.Status == MediaPlayerStatus.Playing || player.Status == MediaPlayerStatus.Paused)
            {
                player.Stop();

            }
        }
        /// <summary>
        /// 播放文件
        /// </summary>
        public void Play(string filePath)
        {
            // Remembers the path so PlayOrPause can reopen it after the player closes. A file that
            // fails to open hides the view, and an exception is logged and reported with the
            // invalid-video message.
            try
            {
                if (player == null)
                {
                    this.InitPlayer();
                }
                this.filePath = filePath;
                if (player.OpenFile(filePath))
                {
                    // Must run before SyncSeek: it sets the spinner limits and the trim range,
                    // including a start of 0, which the seek below then reads.
                    InitValue();
                    player.SyncSeek((speStartTime.Value * 1.0) / 1000, true);
                    player.Play();
                    playControl.Show();
                    // Only a successful open marks the page valid and shows the playback widgets.
                    this.DataValid = true;
                }
                else
                {
                    playControl.Hide();
                }
            }
            catch (Exception exp)
            {
                Loger.Write(exp);
                MsgBox.ShowInfo(MultiLanUtils.InvalidVideoFileStr);
            }
        }
        /// <summary>
        /// 播放或暂停
        /// </summary>
        private void PlayOrPause()
        {
            // A Closed player is restarted through Play, which runs InitValue again and so resets
            // the trim range; any other non-playing status just calls Play on the open file, and
            // Playing pauses.
            try
            {
                if (player.Status != MediaPlayerStatus.Playing)
                {
                    if (player.Status == MediaPlayerStatus.Closed)
                    {
                        if (System.IO.File.Exists(this.filePath))
                        {
                            this.Play(this.filePath);
                        }

                    }
                    else
                    {
                        player.Play();
                    }

                }
                else
                {
                    player.Pause();
                }
                // Reapplies the language resources of btnPlay2 after its skin may have changed.
                WUL.Localization.GML.LoadComponentLangRes(btnPlay2);
            }
            catch (Exception exp)
            {
                Loger.Write(exp);
            }
        }


        /// <summary>
        /// 下一帧
        /// </summary>
        private void btnNext_Click(object sender, EventArgs e)
        {
            if (player == null)
            {
                return;
            }
            // Returns early while no video has been loaded.
            player.SyncForward();
        }
        /// <summary>
        /// 播放或暂停
        /// </summary>
        private void btnPlay_Click(object sender, EventArgs e)
        {
            this.PlayOrPause();
        }

        /// <summary>
        /// 上一帧
        /// </summary>
        private void btnPre_Click(object sender, EventArgs e)
        {
            // The step is computed once from the frame rate and then kept in frameDlay; at 25 fps
            // it is 0.04 s, so each click seeks 40 ms before curTime.
            if (frameDlay == 0)
            {
                frameDlay = 1.0 / player.VideoInfo.FrameRate;
            }
            curTime -= frameDlay;
            player.SyncSeek(curTime, true);
        }

        /// <summary>
        /// 处理进度条按下
        /// </summary>
        private void ProgressSlider_MouseDown(object sender, MouseEventArgs e)
        {
            // Only left-button presses on the bar or the thumb start a drag; the cut handles raise
            // their own button events.
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            WUL.Ctrls.GTrackBar.ElementType type = ProgressSlider.HitTestElement(e.Location);
            if (type == WUL.Ctrls.GTrackBar.ElementType.Bar || type == WUL.Ctrls.GTrackBar.ElementType.Slider)
            {
                this.isDraging = true;
                //拖到滚动条，停止播放，拖动完再恢复
                if (player != null && player.Status == MediaPlayerStatus.Playing)
                {
                    // Records that this handler paused playback, so MouseUp resumes only what it
                    // paused.
                    this.isPausePlaying = true;
                    player.Pause();
                }
            }
        }
        /// <summary>
        /// 处理进度条抬起
        /// </summary>
        private void ProgressSlider_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            // The drag ends on any left-button release, but playback resumes only if MouseDown
            // paused it.
            this.isDraging = false;
            //拖到滚动条，停止播放，拖动完再恢复
            if (isPausePlaying)
            {
                isPausePlaying = false;
                if (player != null)
                {
                    player.Resume();
                }
            }

        }
        private void ProgressSlider_Scroll(object sender, EventArgs e)
        {
            try
            {
                // Maps the slider value to seconds: for a 60 s clip with Maximum 100, value 25
                // seeks to 15 s.
                if (player == null || ProgressSlider == null)
                {
                    return;
                }
                double orientTime = player.PlayLength * ProgressSlider.Value / ProgressSlider.Maximum;



                player.Seek(orientTime, true);
                // Starts the suppression window checked in SafeOnProgressChanged.
                seekTime = Environment.TickCount;
            }
            catch (Exception exp)
            {
                Loger.Write(exp);
            }
        }

        private void ProgressSlider_MouseWheel(object sender, MouseEventArgs e)
        {
            // Setting Handled on HandledMouseEventArgs stops the wheel from moving the slider.
            HandledMouseEventArgs eh = e as HandledMouseEventArgs;
            if (eh != null)
            {
                eh.Handled = true;
            }
        }

        /// <summary>
        /// Formats milliseconds as hh:mm:ss.ff to fit the masked boxes, where the last field is a
        /// frame number within the second, not hundredths. Example: 83540 ms at 25 fps gives 0 h, 1
        /// min, 23 s and Math.Round(540 * 25 / 1000) = Math.Round(13.5) = 14, so "00:01:23.14". Any
        /// exception leaves the all-zero default.
        /// </summary>
        private string GetMilliSecondsString(int milliSeconds, double frameRate)
        {
            string retVal = "00:00:00.00";
            try
            {
                int hour = milliSeconds / 1000 / 3600;
                int minutes = milliSeconds / 1000 % 3600 / 60;
                int seconds = milliSeconds / 1000 % 3600 % 60;
                //取整会导致误差，需要调整
                int frame = (int)Math.Round((milliSeconds % 1000) * frameRate / 1000);
                retVal = string.Format("{0}:{1}:{2}.{3}", hour.ToString("00"), minutes.ToString("00"), seconds.ToString("00"), frame.ToString("00"));
            }
            catch
            {
            }
            return retVal;
        }

        /// <summary>
        /// Parses hh:mm:ss.ff text split on ':'; hours and minutes are taken modulo 60, and the
        /// last field is read as one double whose whole part adds seconds. "00:01:23.14" at 25 fps
        /// yields a little over 83000. Text that fails to split into three numeric fields returns
        /// 0.
        /// </summary>
        private double StrToMilliSeconds(string formatStr, double frameRate)
        {
            double msec = 0;
            try
            {

                string[] arrStr = formatStr.Split(':');
                int hour = int.Parse(arrStr[0]) % 60;
                int minutes = int.Parse(arrStr[1]) % 60;

                double sec = double.Parse(arrStr[2]);
                double nsec = Math.Truncate(sec);
                double lsec = sec - nsec;
                msec = (hour * 60 * 60 * 1000 + minutes * 60 * 1000 + nsec * 1000 + lsec * frameRate / 1000);
            }
            catch
            {
            }
            return msec;
        }

        /// <summary>
        /// InitFrameRate runs first so the spinners' Maximum covers the clip before EndTrimTime
        /// writes to them.
        /// </summary>
        private void InitValue()
        {

            this.InitFrameRate();
            // The default end is the clip length capped at limitLen: a 120 s clip gives 120 s, a
            // 10-minute clip gives 300 s.
            this.EndTrimTime = player.PlayLength * 1000 < limitLen ? player.PlayLength : limitLen / 1000.0;
            // Setting the start after the end means the start setter's range checks see the final
            // default end.
            this.StartTrimTime = 0;

            InitUIEnabled(true);
            InitOutSize();



        }

        /// <summary>
        /// Fills in a default output size: the width is the video width capped at 500, and the
        /// height keeps the aspect ratio, so 1920x1080 gives 500 x 281 (integer division). Both
        /// TextChanged handlers are detached so each assignment does not recompute the other box,
        /// and are restored in finally.
        /// </summary>
        private void InitOutSize()
        {
            if (player != null && player.VideoInfo != null && player.VideoInfo.Height * player.VideoInfo.Width > 0)
            {
                edtW.TextChanged -= edtW_TextChanged;
                EdtH.TextChanged -= EdtH_TextChanged;
                try
                {
                    // The 160 fallback only applies if Width is not positive.
                    int wLen = player.VideoInfo.Width > 0 ? Math.Min(player.VideoInfo.Width, 500) : 160;
                    int wHeight = CalOutHeightFromW(wLen);
                    edtW.Text = wLen.ToString();
                    EdtH.Text = wHeight.ToString();
                }
                finally
                {
                    edtW.TextChanged += edtW_TextChanged;
                    EdtH.TextChanged += EdtH_TextChanged;
                }

            }
        }

        /// <summary>
        /// Recomputes the width from a height at the video's aspect ratio; integer division
        /// truncates, so for 1920x1080 a height of 281 gives 499, not 500.
        /// </summary>
        private void CalOutWFromH(int h)
        {
            if (player != null && player.VideoInfo != null && player.VideoInfo.Height * player.VideoInfo.Width > 0)
            {
                int wlen = 160;
                wlen = h * player.VideoInfo.Width / player.VideoInfo.Height;
                edtW.Text = wlen.ToString();
            }
        }
        /// <summary>
        /// Returns 160 when no video size is known, otherwise the height for width w at the video's
        /// aspect ratio.
        /// </summary>
        private int CalOutHeightFromW(int w)
        {
            //默认设置成160的长宽
            int retVal = 160;
            if (player != null && player.VideoInfo != null && player.VideoInfo.Height * player.VideoInfo.Width > 0)
            {
                retVal = w * player.VideoInfo.Height / player.VideoInfo.Width;
            }
            return retVal;
        }
        /// <summary>
        /// Writes the height for width w into EdtH when a video size is known; otherwise the box is
        /// left unchanged.
        /// </summary>
        private void CalOutHFromW(int w)
        {
            if (player != null && player.VideoInfo != null && player.VideoInfo.Height * player.VideoInfo.Width > 0)
            {

                int hlen = w * player.VideoInfo.Height / player.VideoInfo.Width;
                EdtH.Text = hlen.ToString();
            }
        }

        /// <summary>
        /// Enables or disables the slider, the playback buttons and the whole settings panel
        /// together.
        /// </summary>
        private void InitUIEnabled(bool bEnabled)
        {
            ProgressSlider.Enabled = bEnabled;
            controlPanel.Enabled = bEnabled;
            pnlRight.Enabled = bEnabled;
            btnPlay2.Enabled = bEnabled;
        }
        /// <summary>
        /// Sets both time spinners to step one frame in milliseconds, rounded: 25 fps gives 40 and
        /// 29.97 fps gives 33. Their range runs from 0 to the clip length in milliseconds, and the
        /// frame-rate box gets the source rate truncated to an integer.
        /// </summary>
        private void InitFrameRate()
        {
            if (player == null)
            {
                return;
            }
            double oneFrameVal = 1000.0 / player.VideoInfo.FrameRate;
            speEndTime.Increment = speStartTime.Increment = (int)Math.Round(oneFrameVal);
            speEndTime.Minimum = speStartTime.Minimum = 0;
            speStartTime.Maximum = speEndTime.Maximum = (int)Math.Round(player.PlayLength * 1000);

            this.EdtFramteRate.Value = (int)player.VideoInfo.FrameRate;
        }
        /// <summary>
        /// 初始化输出文件夹
        /// </summary>
        public void InitOutPutFolder()
        {
            // Reads the output folder from the application config; the text box is disabled in the
            // designer, so btnOPenFolder_Click is how the user changes it.
            btnEditOutPutFolder.Text = TGConfig.AppConfig.System.GifOutPutPath;
        }

        /// <summary>
        /// 点击预览
        /// </summary>
        private void btnPreView_Click(object sender, EventArgs e)
        {
            if (player == null)
            {
                return;
            }
            player.Seek((speStartTime.Value * 1.0) / 1000, true);
            if (player.Status != MediaPlayerStatus.Playing)
            {
                this.PlayOrPause();
            }
        }
        /// <summary>
        /// 点击转化为GIF
        /// </summary>
        private void btnVideoToGif_Click(object sender, EventArgs e)
        {
            this.Export();
        }

        /// <summary>
        /// 导出
        /// </summary>
        public void Export()
        {
            // Playback is stopped and the view hidden before the task starts; a missing output
            // folder is created first.
            this.StopPlayer();
            playControl.Visible = false;
            this.Owner.ShowGifProgress(true);

            string outGifPath = this.btnEditOutPutFolder.Text;
            if (!System.IO.Directory.Exists(outGifPath))
            {
                System.IO.Directory.CreateDirectory(outGifPath);
            }

            this.Owner.ShowGifProgress(true);
            // Size and frame rate come straight from the edit boxes, and the trim times are in
            // seconds. An empty size box makes int.Parse throw FormatException here.
            GenerateGifTask task = new GenerateGifTask(this.filePath, outGifPath, Owner.VideoOrientation, new Size(int.Parse(edtW.Text), int.Parse(EdtH.Text)),
                float.Parse(EdtFramteRate.Text), startTrimTimer, endTrimTimer);
            // The task is created without auto-start so the handlers and the owner's progress
            // binding are attached before Start runs it.
            task.AutoStart = false;
            task.ProgressChanged += new ProgressChangedEventHandler(task_ProgressChanged);
            task.Completed += new SyncCompletedHandler(task_Completed);
            this.Owner.BindTaskToGifProgressUI(task);
            task.Start();
        }

        void task_Completed(object sender, SyncCompletedEventArgs e)
        {
            // Control updates run through SafeInvoke: the progress UI is hidden and the video view
            // shown again, whatever the outcome.
            this.SafeInvoke(new System.Windows.Forms.MethodInvoker(() =>
            {
               GenerateGifTask task = sender as GenerateGifTask;
                this.Owner.ShowGifProgress(false);
                playControl.Visible = true;
                string destPath = task.OutGifFileName;
                if (e.Status == TaskCompletedStatus.Successful)
                {
                    // On success the produced file is shown through Global.ExplorerFile.
                    Global.ExplorerFile(destPath);
                }
                else
                {
                    // 删除可能已经产生的转换数据。
                    for (int i = 0; File.Exists(destPath) && i < 3; ++i)
                    {
                        // The loop ends once the file is gone or after three deletes, pausing 100
                        // ms after each one.
                        File.Delete(destPath);
                        System.Threading.Thread.Sleep(100);
                    }
                }

            }));
            // 转换完成时，数据收集
            SimpleDataCollectHelper.CollectExpData("ConvertGIF_Complete",
               SimpleDataCollectHelper.GetKeyValuePair("Convert_State", e.Result.ToString()),
               SimpleDataCollectHelper.GetKeyValuePair("Convert_From", position.ToString()),
               SimpleDataCollectHelper.GetKeyValuePair("Convert_Format", "Videos")
                );
        }

        void task_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.SafeInvoke(new System.Windows.Forms.MethodInvoker(() =>
            {

                // Passes the task's percentage to the owner's progress UI.
                this.Owner.UpdateGifProgress(e.ProgressPercentage);

            }));
        }

        #endregion

        /// <summary>
        /// 浏览输出目录
        /// </summary>
        private void btnOPenFolder_Click(object sender, EventArgs e)
        {
            // The dialog opens at the last video directory; on OK the choice is stored as both
            // that directory and the GIF output path and shown in the text box, while Cancel
            // changes nothing.
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.SelectedPath = TGConfig.AppConfig.WorkingDirectory.VideoAddDirectory;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    TGConfig.AppConfig.WorkingDirectory.VideoAddDirectory = dialog.SelectedPath;
                    this.btnEditOutPutFolder.Text = dialog.SelectedPath;
                    TGConfig.AppConfig.System.GifOutPutPath = dialog.SelectedPath;
                }
            }
        }

        /// <summary>
        /// Pauses playback, then converts the spinner's milliseconds to seconds (2500 becomes 2.5)
        /// for StartTrimTime, which resyncs the other trim views.
        /// </summary>
        private void speStartTime_ValueChanged(object sender, EventArgs e)
        {
            if (player == null)
            {
                return;
            }
            player.Pause();
            this.StartTrimTime = (speStartTime.Value * 1.0) / 1000;

        }

        /// <summary>
        /// Same as the start spinner: pause, then milliseconds to seconds for EndTrimTime.
        /// </summary>
        private void speEndTime_ValueChanged(object sender, EventArgs e)
        {
            if (player == null)
            {
                return;
            }
            player.Pause();
            this.EndTrimTime = (speEndTime.Value * 1.0) / 1000;

        }

        /// <summary>
        /// Falls back to 25 fps when no video info is available to read the frame field.
        /// </summary>
        private void mtStartTime_TextChanged(object sender, EventArgs e)
        {
            if (player == null)
            {
                return;
            }
            double frameRate = player.VideoInfo != null ? player.VideoInfo.FrameRate : 25;
            this.StartTrimTime = this.StrToMilliSeconds(mtStartTime.Text, frameRate) / 1000;
        }

        /// <summary>
        /// Same parsing as the start box, applied to the end time.
        /// </summary>
        private void mtEndTime_TextChanged(object sender, EventArgs e)
        {
            if (player == null)
            {
                return;
            }
            double frameRate = player.VideoInfo != null ? player.VideoInfo.FrameRate : 25;
            double endTime = this.StrToMilliSeconds(mtEndTime.Text, frameRate) / 1000;
            this.EndTrimTime = endTime;
        }

        /// <summary>
        /// Converts the start handle position to seconds on the same scale as the slider thumb,
        /// makes it the start trim and seeks there, then starts the progress suppression window.
        /// </summary>
        private void ProgressSlider_StartValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (player == null || ProgressSlider == null)
                {
                    return;
                }
                double orientTime = player.PlayLength * ProgressSlider.StartCutValue / ProgressSlider.Maximum;
                this.StartTrimTime = orientTime;
                player.Seek(orientTime, true);
                seekTime = Environment.TickCount;
            }
            catch (Exception exp)
            {
                Loger.Write(exp);
            }

        }

        /// <summary>
        /// Shared by both cut handles: marks a drag and pauses playback only if it was playing.
        /// </summary>
        private void ProgressSlider_StartCutButtonDown(object sender, EventArgs e)
        {
            this.isDraging = true;
            //拖到滚动条，停止播放，拖动完再恢复
            if (player != null && player.Status == MediaPlayerStatus.Playing)
            {
                this.isPausePlaying = true;
                player.Pause();
            }
        }

        /// <summary>
        /// Ends the drag and resumes playback if the button-down handler paused it.
        /// </summary>
        private void ProgressSlider_StartCutButtonUp(object sender, EventArgs e)
        {
            this.isDraging = false;
            //拖到滚动条，停止播放，拖动完再恢复
            if (isPausePlaying)
            {
                isPausePlaying = false;
                if (player != null)
                {
                    player.Resume();
                }
            }
        }

        /// <summary>
        /// The EndTrimTime setter seeks to the end point, so playback is moved back to the start
        /// trim before resuming.
        /// </summary>
        private void ProgressSlider_EndCutButtonUp(object sender, EventArgs e)
        {
            this.isDraging = false;
            //拖到滚动条，停止播放，拖动完再恢复
            if (isPausePlaying)
            {
                isPausePlaying = false;
                if (player != null)
                {
                    player.Seek(startTrimTimer, true);
                    player.Resume();
                }
            }
        }

        /// <summary>
        /// Converts the end handle position to seconds and makes it the end trim; the EndTrimTime
        /// setter does the seek itself.
        /// </summary>
        private void ProgressSlider_EndValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (player == null || ProgressSlider == null)
                {
                    return;
                }
                double orientTime = player.PlayLength * ProgressSlider.EndCutValue / ProgressSlider.Maximum;
                this.EndTrimTime = orientTime;
                seekTime = Environment.TickCount;
            }
            catch (Exception exp)
            {
                Loger.Write(exp);
            }

        }

        /// <summary>
        /// The black placeholder stands in for the video view whenever the view is hidden while a
        /// video is loaded, for example during an export.
        /// </summary>
        private void playControl_VisibleChanged(object sender, EventArgs e)
        {
            pnlFakePlayer.Visible = !playControl.Visible && dataValid;
        }

        /// <summary>
        /// Detaches exactly the handlers that the trim setters would otherwise trigger while
        /// writing to the spinners, text boxes and handles; RegisterEvents reattaches them.
        /// </summary>
        private void UnRegisterEvents()
        {
            ProgressSlider.EndValueChanged -= ProgressSlider_EndValueChanged;
            ProgressSlider.StartValueChanged -= ProgressSlider_StartValueChanged;

            mtEndTime.TextChanged -= mtEndTime_TextChanged;
            mtStartTime.TextChanged -= mtStartTime_TextChanged;
            speStartTime.ValueChanged -= speStartTime_ValueChanged;
            speEndTime.ValueChanged -= speEndTime_ValueChanged;

        }

        private void RegisterEvents()
        {
            ProgressSlider.EndValueChanged += ProgressSlider_EndValueChanged;
            ProgressSlider.StartValueChanged += ProgressSlider_StartValueChanged;

            mtEndTime.TextChanged += mtEndTime_TextChanged;
            mtStartTime.TextChanged += mtStartTime_TextChanged;
            speStartTime.ValueChanged += speStartTime_ValueChanged;
            speEndTime.ValueChanged += speEndTime_ValueChanged;

        }
        #region StartTimeValue
        /// <summary>
        /// Start of the trim range in seconds, passed to the export task.
        /// </summary>
        double startTrimTimer = 0;

        /// <summary>
        /// Longest allowed trim range in milliseconds (300 s).
        /// </summary>
        private const int limitLen = 300000;

        /// <summary>
        /// Writes the new start to the player position, the spinner, the masked box and the start
        /// handle with handlers detached, then adjusts the end. Example: end 400000 ms and a new
        /// start 50000 ms differ by 350000 &gt; limitLen, so the end moves to 350000. A start of 10
        /// s past an end of 8 s moves the end to 11 s.
        /// </summary>
        private double StartTrimTime
        {
            get
            {
                return startTrimTimer;
            }
            set
            {
                UnRegisterEvents();
                try
                {
                    startTrimTimer = value;
                    player.Seek(startTrimTimer, true);
                    double frameRate = player.VideoInfo != null ? player.VideoInfo.FrameRate : 25;
                    speStartTime.Value = (int)Math.Round(startTrimTimer * 1000);
                    mtStartTime.Text = this.GetMilliSecondsString(speStartTime.Value, frameRate);
                    // Seconds to handle position: 15 s of a 60 s clip with Maximum 100 gives 25.
                    ProgressSlider.StartCutValue = (int)Math.Round(speStartTime.Value * 1.0 / 1000 * ProgressSlider.Maximum / player.PlayLength);
                    if (speEndTime.Value - speStartTime.Value > limitLen)
                    {
                        speEndTime.Value = speStartTime.Value + limitLen;
                        mtEndTime.Text = this.GetMilliSecondsString(speEndTime.Value, player.VideoInfo.FrameRate);
                        ProgressSlider.EndCutValue = (int)Math.Round(speEndTime.Value * 1.0 / 1000 * ProgressSlider.Maximum / player.PlayLength);
                        endTrimTimer = (speEndTime.Value * 1.0) / 1000;
                    }
                    else
                    {
                        if (speEndTime.Value < speStartTime.Value)
                        {
                            endTrimTimer = startTrimTimer + 1;
                            speEndTime.Value = (int)Math.Round(endTrimTimer * 1000);
                            mtEndTime.Text = this.GetMilliSecondsString(speEndTime.Value, frameRate);
                            ProgressSlider.EndCutValue = (int)Math.Round(speEndTime.Value * 1.0 / 1000 * ProgressSlider.Maximum / player.PlayLength);
                        }
                    }
                }
                finally
                {
                    // Handlers are reattached in finally so an exception does not leave the trim
                    // views disconnected.
                    RegisterEvents();
                }
            }
        }
        #endregion

        #region EndTimeValue
        /// <summary>
        /// End of the trim range in seconds, passed to the export task.
        /// </summary>
        double endTrimTimer = 0;

        /// <summary>
        /// Mirrors StartTrimTime: the end is applied to the player position, spinner, box and end
        /// handle, then a range over limitLen pulls the start up to end minus limitLen, and a start
        /// past the end is set to one second before it.
        /// </summary>
        private double EndTrimTime
        {
            get
            {
                return endTrimTimer;
            }
            set
            {
                UnRegisterEvents();
                try
                {
                    endTrimTimer = value;
                    player.Seek(endTrimTimer, true);
                    double frameRate = player.VideoInfo != null ? player.VideoInfo.FrameRate : 25;
                    speEndTime.Value = (int)Math.Round(endTrimTimer * 1000);
                    mtEndTime.Text = this.GetMilliSecondsString(speEndTime.Value, frameRate);
                    ProgressSlider.EndCutValue = (int)Math.Round(speEndTime.Value * 1.0 / 1000 * ProgressSlider.Maximum / player.PlayLength);
                    if (speEndTime.Value - speStartTime.Value > limitLen)
                    {
                        speStartTime.Value = speEndTime.Value - limitLen;
                        mtStartTime.Text = this.GetMilliSecondsString(speStartTime.Value, player.VideoInfo.FrameRate);
                        ProgressSlider.StartCutValue = (int)Math.Round(speStartTime.Value * 1.0 / 1000 * ProgressSlider.Maximum / player.PlayLength);
                        startTrimTimer = (speStartTime.Value * 1.0) / 1000;
                    }
                    else
                    {
                        if (speStartTime.Value > speEndTime.Value)
                        {
                            startTrimTimer = endTrimTimer - 1;
                            speStartTime.Value = (int)Math.Round(startTrimTimer * 1000);
                            mtStartTime.Text = this.GetMilliSecondsString(speStartTime.Value, frameRate);
                            ProgressSlider.StartCutValue = (int)Math.Round(speStartTime.Value * 1.0 / 1000 * ProgressSlider.Maximum / player.PlayLength);
                        }
                    }
                }
                finally
                {
                    RegisterEvents();
                }
            }
        }
        #endregion

        #region OutSize Events
        /// <summary>
        /// int.TryParse sets w to 0 when the text is empty or not a number, so the height then
        /// becomes 0; EdtH's handler is detached so the written height does not recompute the
        /// width.
        /// </summary>
        private void edtW_TextChanged(object sender, EventArgs e)
        {
            EdtH.TextChanged -= EdtH_TextChanged;
            try
            {
                int w = 160;
                int.TryParse(edtW.Text, out w);
                this.CalOutHFromW(w);
            }
            finally
            {
                EdtH.TextChanged += EdtH_TextChanged;
            }
        }

        /// <summary>
        /// Same as the width handler in the other direction; an unparsable height yields 0 and the
        /// width becomes 0.
        /// </summary>
        private void EdtH_TextChanged(object sender, EventArgs e)
        {
            edtW.TextChanged -= edtW_TextChanged;
            try
            {
                int h = 160;
                int.TryParse(EdtH.Text, out h);
                this.CalOutWFromH(h);
            }
            finally
            {
                edtW.TextChanged += edtW_TextChanged;
            }
        }

        /// <summary>
        /// Shared by both size boxes: digits, Backspace (8) and the Ctrl+A, Ctrl+C and Ctrl+V
        /// control characters (1, 3, 22) pass; any other key is swallowed.
        /// </summary>
        private void edtW_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsDigit(e.KeyChar) && e.KeyChar != 8 && e.KeyChar != 1 && e.KeyChar != 3 && e.KeyChar != 22)
            {
                e.Handled = true;
            }
        }
        #endregion

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;
        private ZALRELIN.UI.MediaPlay.MediaPlayerViewGControl playControl;
        private WUL.Ctrls.GTrackBar ProgressSlider;
        private WUL.Ctrls.GLabel lblTotalTime;
        private WUL.Ctrls.GPanel controlPanel;
        private WUL.Ctrls.GButton btnNext;
        private WUL.Ctrls.GButton btnPre;
        private WUL.Ctrls.GButton btnPlay;
        private WUL.Ctrls.GPanel pnlRight;
        private WUL.Ctrls.GPanel pnlLeft;
        private WUL.Ctrls.GButton btnPlay2;
        private WUL.Ctrls.GLabel lbEndTime;
        private WUL.Ctrls.GMaskedTextBox mtEndTime;
        private WUL.Ctrls.GSpinEdit speEndTime;
        private WUL.Ctrls.GSpinEdit speStartTime;
        private WUL.Ctrls.GMaskedTextBox mtStartTime;
        private WUL.Ctrls.GLabel lbStartTime;
        private WUL.Ctrls.GButton btnOPenFolder;
        private WUL.Ctrls.GLabel labOutFolder;
        private WUL.Ctrls.GLabel labFrameRate;
        private WUL.Ctrls.GLabel labMillSec;
        private WUL.Ctrls.GLabel gLabel1;
        private WUL.Ctrls.GEdit EdtH;
        private WUL.Ctrls.GEdit edtW;
        private WUL.Ctrls.GLabel lbOutPutSize;
        private WUL.Ctrls.GImage gImage1;
        private WUL.Ctrls.GLabel lblTips;
        private WUL.Ctrls.GPanel pnlFakePlayer;
        private WUL.Ctrls.GTextBox btnEditOutPutFolder;
        private WUL.Ctrls.GSpinEdit EdtFramteRate;
        private WUL.Ctrls.GSplitter gSplitter1;

        /// <summary>
        /// Only the designer components are disposed here; the player is released by
        /// VideoToGifPage_Disposed.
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
        /// Builds the layout: the left panel holds the video view, placeholder, slider, time label
        /// and playback buttons, several of them hidden until DataValid is set; the right panel
        /// holds the trim, size, frame-rate and folder settings.
        /// </summary>
        private void InitializeComponent()
        {
            this.ProgressSlider = new WUL.Ctrls.GTrackBar();
            this.lblTotalTime = new WUL.Ctrls.GLabel();
            this.controlPanel = new WUL.Ctrls.GPanel();
            this.btnNext = new WUL.Ctrls.GButton();
            this.btnPre = new WUL.Ctrls.GButton();
            this.btnPlay = new WUL.Ctrls.GButton();
            this.pnlRight = new WUL.Ctrls.GPanel();
            this.speEndTime = new WUL.Ctrls.GSpinEdit();
            this.lbEndTime = new WUL.Ctrls.GLabel();
            this.mtEndTime = new WUL.Ctrls.GMaskedTextBox();
            this.speStartTime = new WUL.Ctrls.GSpinEdit();
            this.mtStartTime = new WUL.Ctrls.GMaskedTextBox();
            this.lbStartTime = new WUL.Ctrls.GLabel();
            this.btnOPenFolder = new WUL.Ctrls.GButton();
            this.labOutFolder = new WUL.Ctrls.GLabel();
            this.labFrameRate = new WUL.Ctrls.GLabel();
            this.labMillSec = new WUL.Ctrls.GLabel();
            this.gLabel1 = new WUL.Ctrls.GLabel();
            this.EdtH = new WUL.Ctrls.GEdit();
            this.edtW = new WUL.Ctrls.GEdit();
            this.lbOutPutSize = new WUL.Ctrls.GLabel();
            this.gImage1 = new WUL.Ctrls.GImage();
            this.btnEditOutPutFolder = new WUL.Ctrls.GTextBox();
            this.EdtFramteRate = new WUL.Ctrls.GSpinEdit();
            this.gSplitter1 = new WUL.Ctrls.GSplitter();
            this.pnlLeft = new WUL.Ctrls.GPanel();
            this.btnPlay2 = new WUL.Ctrls.GButton();
            this.lblTips = new WUL.Ctrls.GLabel();
            this.pnlFakePlayer = new WUL.Ctrls.GPanel();
            this.playControl = new ZALRELIN.UI.MediaPlay.MediaPlayerViewGControl();
            this.controlPanel.SuspendLayout();
            this.pnlRight.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).BeginInit();
            this.pnlLeft.SuspendLayout();
            this.SuspendLayout();
            // 
            // ProgressSlider
            // 
            this.ProgressSlider.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ProgressSlider.AutoSize = false;
            this.ProgressSlider.BackColor = System.Drawing.Color.Transparent;
            this.ProgressSlider.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ProgressSlider.DirectLocate = true;
            this.ProgressSlider.DockWithMargin = true;
            this.ProgressSlider.EndCutValue = 10;
            this.ProgressSlider.Location = new System.Drawing.Point(60, 344);
            this.ProgressSlider.Margin = new System.Windows.Forms.Padding(0);
            this.ProgressSlider.Maximum = 100;
            this.ProgressSlider.Name = "ProgressSlider";
            this.ProgressSlider.ShowCut = true;
            this.ProgressSlider.Size = new System.Drawing.Size(317, 41);
            this.ProgressSlider.SkinName = "GifVideoTrackBar";
            this.ProgressSlider.TabIndex = 8;
            this.ProgressSlider.TabStop = true;
            this.ProgressSlider.TickStyle = System.Windows.Forms.TickStyle.None;
            this.ProgressSlider.Visible = false;
            // 
            // lblTotalTime
            // 
            this.lblTotalTime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblTotalTime.AutoHeight = true;
            this.lblTotalTime.AutoSize = true;
            this.lblTotalTime.DockWithMargin = true;
            this.lblTotalTime.Location = new System.Drawing.Point(380, 351);
            this.lblTotalTime.Name = "lblTotalTime";
            this.lblTotalTime.Size = new System.Drawing.Size(100, 13);
            this.lblTotalTime.TabIndex = 9;
            this.lblTotalTime.TabStop = true;
            this.lblTotalTime.Text = "00:00/00:00";
            this.lblTotalTime.Visible = false;
            // 
            // controlPanel
            // 
            this.controlPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.controlPanel.GControls.Add(this.btnNext);
            this.controlPanel.GControls.Add(this.btnPre);
            this.controlPanel.GControls.Add(this.btnPlay);
            this.controlPanel.Location = new System.Drawing.Point(147, 275);
            this.controlPanel.Name = "controlPanel";
            this.controlPanel.Size = new System.Drawing.Size(165, 49);
            this.controlPanel.TabIndex = 15;
            this.controlPanel.Visible = false;
            // 
            // btnNext
            // 
            this.btnNext.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnNext.BackgroundSkin = "";
            this.btnNext.GlyphSkin = "btnNext";
            this.btnNext.Location = new System.Drawing.Point(128, 9);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(33, 33);
            this.btnNext.TabIndex = 5;
            this.btnNext.ToolTip = "Next";
            this.btnNext.UseSysBackground = false;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnPre
            // 
            this.btnPre.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnPre.BackgroundSkin = "";
            this.btnPre.GlyphSkin = "btnPre";
            this.btnPre.Location = new System.Drawing.Point(4, 9);
            this.btnPre.Name = "btnPre";
            this.btnPre.Size = new System.Drawing.Size(33, 33);
            this.btnPre.TabIndex = 3;
            this.btnPre.ToolTip = "Previous";
            this.btnPre.UseSysBackground = false;
            this.btnPre.Click += new System.EventHandler(this.btnPre_Click);
            // 
            // btnPlay
            // 
            this.btnPlay.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnPlay.BackgroundSkin = "";
            this.btnPlay.GlyphSkin = "PlayPauseButton";
            this.btnPlay.Location = new System.Drawing.Point(61, 3);
            this.btnPlay.Name = "btnPlay";
            this.btnPlay.Size = new System.Drawing.Size(43, 44);
            this.btnPlay.TabIndex = 4;
            this.btnPlay.UseSysBackground = false;
            this.btnPlay.Click += new System.EventHandler(this.btnPlay_Click);
            // 
            // pnlRight
            // 
            this.pnlRight.BackColor = System.Drawing.Color.White;
            this.pnlRight.BackgroundSkin = "GifRightSplit";
            this.pnlRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlRight.GControls.Add(this.speEndTime);
            this.pnlRight.GControls.Add(this.lbEndTime);
            this.pnlRight.GControls.Add(this.mtEndTime);
            this.pnlRight.GControls.Add(this.speStartTime);
            this.pnlRight.GControls.Add(this.mtStartTime);
            this.pnlRight.GControls.Add(this.lbStartTime);
            this.pnlRight.GControls.Add(this.btnOPenFolder);
            this.pnlRight.GControls.Add(this.labOutFolder);
            this.pnlRight.GControls.Add(this.labFrameRate);
            this.pnlRight.GControls.Add(this.labMillSec);
            this.pnlRight.GControls.Add(this.gLabel1);
            this.pnlRight.GControls.Add(this.EdtH);
            this.pnlRight.GControls.Add(this.edtW);
            this.pnlRight.GControls.Add(this.lbOutPutSize);
            this.pnlRight.GControls.Add(this.gImage1);
            this.pnlRight.GControls.Add(this.btnEditOutPutFolder);
            this.pnlRight.GControls.Add(this.EdtFramteRate);
            this.pnlRight.GControls.Add(this.gSplitter1);
            this.pnlRight.Location = new System.Drawing.Point(492, 0);
            this.pnlRight.Name = "pnlRight";
            this.pnlRight.Size = new System.Drawing.Size(230, 388);
            // 
            // speEndTime
            // 
            this.speEndTime.ButtonWidth = 17;
            this.speEndTime.Location = new System.Drawing.Point(94, 81);
            this.speEndTime.Name = "speEndTime";
            this.speEndTime.Size = new System.Drawing.Size(118, 24);
            this.speEndTime.SkinName = "SpinEdit1";
            this.speEndTime.TabIndex = 10;
            this.speEndTime.TabStop = true;
            this.speEndTime.ValueChanged += new System.EventHandler(this.speEndTime_ValueChanged);
            // 
            // lbEndTime
            // 
            this.lbEndTime.AutoEllipsis = true;
            this.lbEndTime.Location = new System.Drawing.Point(11, 87);
            this.lbEndTime.Name = "lbEndTime";
            this.lbEndTime.Size = new System.Drawing.Size(81, 16);
            this.lbEndTime.TabIndex = 9;
            this.lbEndTime.Text = "End Time";
            // 
            // mtEndTime
            // 
            this.mtEndTime.Location = new System.Drawing.Point(94, 81);
            this.mtEndTime.Mask = "00:00:00.00";
            this.mtEndTime.Name = "mtEndTime";
            this.mtEndTime.Size = new System.Drawing.Size(99, 24);
            this.mtEndTime.TabIndex = 8;
            this.mtEndTime.TabStop = true;
            this.mtEndTime.Text = "00:00:00.00";
            this.mtEndTime.TextChanged += new System.EventHandler(this.mtEndTime_TextChanged);
            // 
            // speStartTime
            // 
            this.speStartTime.ButtonWidth = 17;
            this.speStartTime.Location = new System.Drawing.Point(94, 48);
            this.speStartTime.Name = "speStartTime";
            this.speStartTime.Size = new System.Drawing.Size(117, 24);
            this.speStartTime.SkinName = "SpinEdit1";
            this.speStartTime.TabIndex = 4;
            this.speStartTime.TabStop = true;
            this.speStartTime.ValueChanged += new System.EventHandler(this.speStartTime_ValueChanged);
            // 
            // mtStartTime
            // 
            this.mtStartTime.Location = new System.Drawing.Point(94, 48);
            this.mtStartTime.Mask = "00:00:00.00";
            this.mtStartTime.Name = "mtStartTime";
            this.mtStartTime.Size = new System.Drawing.Size(99, 24);
            this.mtStartTime.TabIndex = 7;
            this.mtStartTime.TabStop = true;
            this.mtStartTime.Text = "00:00:00.00";
            this.mtStartTime.TextChanged += new System.EventHandler(this.mtStartTime_TextChanged);
            // 
            // lbStartTime
            // 
            this.lbStartTime.AutoEllipsis = true;
            this.lbStartTime.Location = new System.Drawing.Point(11, 54);
            this.lbStartTime.Name = "lbStartTime";
            this.lbStartTime.Size = new System.Drawing.Size(81, 16);
            this.lbStartTime.TabIndex = 6;
            this.lbStartTime.Text = "Start Time";
            // 
            // btnOPenFolder
            // 
            this.btnOPenFolder.BackgroundSkin = "GifBrowserButton";
            this.btnOPenFolder.Location = new System.Drawing.Point(186, 271);
            this.btnOPenFolder.Name = "btnOPenFolder";
            this.btnOPenFolder.Size = new System.Drawing.Size(26, 24);
            this.btnOPenFolder.TabIndex = 13;
            this.btnOPenFolder.Click += new System.EventHandler(this.btnOPenFolder_Click);
            // 
            // labOutFolder
            // 
            this.labOutFolder.AutoSize = true;
            this.labOutFolder.Location = new System.Drawing.Point(11, 250);
            this.labOutFolder.Name = "labOutFolder";
            this.labOutFolder.Size = new System.Drawing.Size(78, 13);
            this.labOutFolder.TabIndex = 20;
            this.labOutFolder.Text = "OutPut Folder:";
            // 
            // labFrameRate
            // 
            this.labFrameRate.AutoEllipsis = true;
            this.labFrameRate.Location = new System.Drawing.Point(11, 215);
            this.labFrameRate.Name = "labFrameRate";
            this.labFrameRate.Size = new System.Drawing.Size(103, 16);
            this.labFrameRate.TabIndex = 17;
            this.labFrameRate.Text = "Frame Rate:";
            // 
            // labMillSec
            // 
            this.labMillSec.AutoEllipsis = true;
            this.labMillSec.Location = new System.Drawing.Point(159, 215);
            this.labMillSec.Name = "labMillSec";
            this.labMillSec.Size = new System.Drawing.Size(68, 13);
            this.labMillSec.TabIndex = 19;
            this.labMillSec.Text = "fps";
            // 
            // gLabel1
            // 
            this.gLabel1.AutoSize = true;
            this.gLabel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(134)))), ((int)(((byte)(134)))), ((int)(((byte)(134)))));
            this.gLabel1.Location = new System.Drawing.Point(158, 180);
            this.gLabel1.Name = "gLabel1";
            this.gLabel1.Size = new System.Drawing.Size(13, 13);
            this.gLabel1.TabIndex = 15;
            this.gLabel1.Text = "X";
            // 
            // EdtH
            // 
            this.EdtH.Location = new System.Drawing.Point(177, 175);
            this.EdtH.MaxLength = 4;
            this.EdtH.Name = "EdtH";
            this.EdtH.NumberOnly = true;
            this.EdtH.Size = new System.Drawing.Size(34, 24);
            this.EdtH.TabIndex = 16;
            this.EdtH.TabStop = true;
            this.EdtH.Text = "160";
            this.EdtH.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.EdtH.TextChanged += new System.EventHandler(this.EdtH_TextChanged);
            this.EdtH.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.edtW_KeyPress);
            // 
            // edtW
            // 
            this.edtW.Location = new System.Drawing.Point(117, 175);
            this.edtW.MaxLength = 4;
            this.edtW.Name = "edtW";
            this.edtW.NumberOnly = true;
            this.edtW.Size = new System.Drawing.Size(34, 24);
            this.edtW.TabIndex = 12;
            this.edtW.TabStop = true;
            this.edtW.Text = "160";
            this.edtW.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.edtW.TextChanged += new System.EventHandler(this.edtW_TextChanged);
            this.edtW.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.edtW_KeyPress);
            // 
            // lbOutPutSize
            // 
            this.lbOutPutSize.AutoEllipsis = true;
            this.lbOutPutSize.Location = new System.Drawing.Point(11, 180);
            this.lbOutPutSize.Name = "lbOutPutSize";
            this.lbOutPutSize.Size = new System.Drawing.Size(98, 16);
            this.lbOutPutSize.TabIndex = 14;
            this.lbOutPutSize.Text = "OutPut Size:";
            // 
            // gImage1
            // 
            this.gImage1.Location = new System.Drawing.Point(14, 144);
            this.gImage1.Name = "gImage1";
            this.gImage1.Size = new System.Drawing.Size(193, 2);
            this.gImage1.SkinName = "GifSplitImage";
            // 
            // btnEditOutPutFolder
            // 
            this.btnEditOutPutFolder.Enabled = false;
            this.btnEditOutPutFolder.Location = new System.Drawing.Point(14, 271);
            this.btnEditOutPutFolder.Name = "btnEditOutPutFolder";
            this.btnEditOutPutFolder.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.btnEditOutPutFolder.Size = new System.Drawing.Size(170, 24);
            this.btnEditOutPutFolder.TabIndex = 21;
            this.btnEditOutPutFolder.TabStop = true;
            // 
            // EdtFramteRate
            // 
            this.EdtFramteRate.ButtonWidth = 17;
            this.EdtFramteRate.Location = new System.Drawing.Point(117, 210);
            this.EdtFramteRate.Maximum = 60;
            this.EdtFramteRate.Minimum = 1;
            this.EdtFramteRate.Name = "EdtFramteRate";
            this.EdtFramteRate.Size = new System.Drawing.Size(41, 24);
            this.EdtFramteRate.SkinName = "SpinEdit1";
            this.EdtFramteRate.TabIndex = 22;
            this.EdtFramteRate.TabStop = true;
            this.EdtFramteRate.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.EdtFramteRate.Value = 4;
            // 
            // gSplitter1
            // 
            this.gSplitter1.BackColor = System.Drawing.SystemColors.Control;
            this.gSplitter1.Cursor = System.Windows.Forms.Cursors.Default;
            this.gSplitter1.Dock = System.Windows.Forms.DockStyle.Left;
            this.gSplitter1.Enabled = false;
            this.gSplitter1.Location = new System.Drawing.Point(0, 0);
            this.gSplitter1.Name = "gSplitter1";
            this.gSplitter1.Size = new System.Drawing.Size(1, 388);
            // 
            // pnlLeft
            // 
            this.pnlLeft.BackColor = System.Drawing.Color.White;
            this.pnlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlLeft.GControls.Add(this.playControl);
            this.pnlLeft.GControls.Add(this.ProgressSlider);
            this.pnlLeft.GControls.Add(this.lblTotalTime);
            this.pnlLeft.GControls.Add(this.controlPanel);
            this.pnlLeft.GControls.Add(this.btnPlay2);
            this.pnlLeft.GControls.Add(this.lblTips);
            this.pnlLeft.GControls.Add(this.pnlFakePlayer);
            this.pnlLeft.Location = new System.Drawing.Point(0, 0);
            this.pnlLeft.Name = "pnlLeft";
            this.pnlLeft.Size = new System.Drawing.Size(492, 388);
            this.pnlLeft.TabIndex = 16;
            // 
            // btnPlay2
            // 
            this.btnPlay2.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnPlay2.BackgroundSkin = "GifPlayButton";
            this.btnPlay2.Location = new System.Drawing.Point(16, 335);
            this.btnPlay2.Name = "btnPlay2";
            this.btnPlay2.Size = new System.Drawing.Size(39, 39);
            this.btnPlay2.TabIndex = 16;
            this.btnPlay2.UseSysBackground = false;
            this.btnPlay2.Visible = false;
            this.btnPlay2.Click += new System.EventHandler(this.btnPlay_Click);
            // 
            // lblTips
            // 
            this.lblTips.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTips.Enabled = false;
            this.lblTips.Location = new System.Drawing.Point(0, 0);
            this.lblTips.Name = "lblTips";
            this.lblTips.Size = new System.Drawing.Size(492, 388);
            this.lblTips.Text = "MP4 and MOV formats are supported currently.";
            this.lblTips.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlFakePlayer
            // 
            this.pnlFakePlayer.BackColor = System.Drawing.Color.Black;
            this.pnlFakePlayer.Location = new System.Drawing.Point(21, 13);
            this.pnlFakePlayer.Name = "pnlFakePlayer";
            this.pnlFakePlayer.Size = new System.Drawing.Size(450, 312);
            this.pnlFakePlayer.Visible = false;
            // 
            // playControl
            // 
            this.playControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.playControl.BackColor = System.Drawing.Color.Black;
            this.playControl.FloatWindow = false;
            this.playControl.Location = new System.Drawing.Point(21, 13);
            this.playControl.Name = "playControl";
            this.playControl.Size = new System.Drawing.Size(450, 312);
            this.playControl.TabStop = false;
            this.playControl.Visible = false;
            this.playControl.VisibleChanged += new System.EventHandler(this.playControl_VisibleChanged);
            // 
            // VideoToGifPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.pnlRight);
            this.GControls.Add(this.pnlLeft);
            this.Name = "VideoToGifPage";
            this.Size = new System.Drawing.Size(722, 388);
            this.controlPanel.ResumeLayout(false);
            this.pnlRight.ResumeLayout(false);
            this.pnlRight.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).EndInit();
            this.pnlLeft.ResumeLayout(false);
            this.pnlLeft.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
