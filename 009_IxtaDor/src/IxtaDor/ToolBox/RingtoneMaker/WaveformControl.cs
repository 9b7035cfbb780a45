/*
 * Draws an audio waveform with two cut needles that bound a ringtone selection and a play needle,
 * and lets the user drag them to choose a segment that the drag rules keep between one and forty
 * seconds long. StartLoad runs WaveformHelper on a background thread, which decodes the file with
 * BASS into averaged left and right level arrays. OnLoadCompleted then resets the needles and has
 * WaveformPaintHelper render a normal bitmap and a selected bitmap, which OnPaint layers. Needle
 * positions are stored as pixel X coordinates and converted to seconds by a linear map across
 * waveformWidth, so every time property and ringtone rule goes through CalTimeByX and CalXByTime.
 * Both helpers keep their state in static members, so every instance of the control shares one
 * analysis and one set of bitmaps.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Un4seen.Bass;
using WUL.Ctrls;
using WUL.Forms;
namespace IxtaDor.ToolBox.RingtoneMaker
{
    /// <summary>
    /// 音频波形图
    /// </summary>
    [ToolboxItem(true)]
    public class WaveformControl : GControl
    {
        /// <summary>
        /// Pixel height of the waveform band. waveformTop is derived from it so that the band sits
        /// directly above the bottom text strip.
        /// </summary>
        private int waveformHeight = 150;
        /// <summary>
        /// 波形图高度
        /// </summary>
        [Category("Waveform Appearance"), Description("波形图高度")]
        public int WaveformHeight
        {
            get { return waveformHeight; }
            set
            {
                if (waveformHeight != value)
                {
                    waveformHeight = value;
                    // Computes the band's top edge from the bottom up. With Height 250, a
                    // 150-pixel band and 30 pixels of text, waveformTop is 70.
                    waveformTop = this.Height - waveformHeight - BottomTextHeight;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// How far a cut needle's line rises above waveformTop before its head starts.
        /// HandleMouseMoveWhenUp also uses it to size the needle hit rectangles.
        /// </summary>
        private float cutViewExtraHeight = 20;
        /// <summary>
        /// 铃音裁剪开始和结束指针高出波形图的高度【不包括针头的高度】
        /// </summary>
        [Category("Waveform Appearance"), Description("铃音裁剪开始和结束指针高出波形图的高度【不包括针头的高度】")]
        public float CutViewExtraHeight
        {
            get { return cutViewExtraHeight; }
            set
            {
                cutViewExtraHeight = value;
                this.Invalidate();
            }
        }

        private float cutViewTopHeight = 12;
        /// <summary>
        /// 铃音裁剪指针顶部高度【即裁剪针头的高度】
        /// </summary>
        [Category("Waveform Appearance"), Description("铃音裁剪指针顶部高度【即裁剪针头的高度】")]
        public float CutViewTopHeight
        {
            get { return cutViewTopHeight; }
            set
            {
                cutViewTopHeight = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Apex angle in degrees of the downward tip on each cut needle head. DrawCutView turns it
        /// into the tip height.
        /// </summary>
        private int cutViewTopAngle = 120;
        /// <summary>
        /// 铃音裁剪指针顶部尖尖的角度数【注意是角度，不是弧度】
        /// </summary>
        [Category("Waveform Appearance"), Description("铃音裁剪指针顶部尖尖的角度数【注意是角度，不是弧度】")]
        public int CutViewTopAngle
        {
            get { return cutViewTopAngle; }
            set
            {
                // Values of 180 and above, or 30 and below, are dropped silently. This keeps the
                // tangent in DrawCutView finite and the tip height positive.
                if (value >= 180 || value <= 30)
                {
                    return;
                }

                cutViewTopAngle = value;
                this.Invalidate();
            }
        }

        private float playViewExtraHeight = 45;
        /// <summary>
        /// 播放位置指针高出波形图的高度【不包括针头圆形】
        /// </summary>
        [Category("Waveform Appearance"), Description("播放位置指针高出波形图的高度【不包括针头圆形】")]
        public float PlayViewExtraHeight
        {
            get { return playViewExtraHeight; }
            set
            {
                playViewExtraHeight = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Width of the needle heads and diameter of the play circle. Half of it is kept free on
        /// each side of the waveform so that a needle at either end is drawn in full, which is why
        /// waveformWidth is Width minus this value.
        /// </summary>
        private int cpViewTopWidth = 8;
        /// <summary>
        /// 裁剪指针和播放指针顶部宽度【也是播放指针圆形顶部的直径】
        /// </summary>
        [Category("Waveform Appearance"), Description("裁剪指针和播放指针顶部宽度【也是播放指针圆形顶部的直径】")]
        public int CPViewTopWidth
        {
            get { return cpViewTopWidth; }
            set
            {
                cpViewTopWidth = value;
                // Only waveformWidth is refreshed here. The needle X positions stay as they are,
                // so the times they map to shift with the new scale.
                waveformWidth = this.Width - cpViewTopWidth;
                this.Invalidate();
            }
        }

        private int bottomTextHeight = 30;
        /// <summary>
        /// 波形图下面的文字高度【音乐时长】
        /// </summary>
        [Category("Waveform Appearance"), Description("波形图下面的文字高度【音乐时长】")]
        public int BottomTextHeight
        {
            get { return bottomTextHeight; }
            set
            {
                bottomTextHeight = value;
                // Keeps the band anchored above the text strip, using the same formula as
                // OnSizeChanged.
                waveformTop = this.Height - waveformHeight - bottomTextHeight;
                this.Invalidate();
            }
        }

        private Color cutViewColor = System.Drawing.ColorTranslator.FromHtml("#0088f1");
        /// <summary>
        /// 裁剪指针颜色
        /// </summary>
        [Category("Waveform Appearance"), Description("裁剪指针颜色")]
        public Color CutViewColor
        {
            get { return cutViewColor; }
            set
            {
                cutViewColor = value;
                this.Invalidate();
            }
        }

        private Color normalWFColor = System.Drawing.ColorTranslator.FromHtml("#d1d1d1");
        /// <summary>
        /// 波形图未选中时的颜色
        /// </summary>
        [Category("Waveform Appearance"), Description("波形图未选中时的颜色")]
        public Color NormalWFColor
        {
            get { return normalWFColor; }
            set
            {
                normalWFColor = value;
                // Init disposes the cached bitmaps, and only CreateWaveformImage in
                // OnLoadCompleted rebuilds them. Until the next completed load, OnPaint draws the
                // empty frame and the mouse handlers return early.
                WaveformPaintHelper.Init();
                this.Invalidate();
            }
        }
        private Color normalBackColor = System.Drawing.ColorTranslator.FromHtml("#e1e1e1");
        /// <summary>
        /// 波形图未选中时的背景色
        /// </summary>
        [Category("Waveform Appearance"), Description("波形图未选中时的背景色")]
        public Color NormalBackColor
        {
            get { return normalBackColor; }
            set
            {
                normalBackColor = value;
                // Same bitmap reset as NormalWFColor, so the new color shows only after the next
                // completed load.
                WaveformPaintHelper.Init();
                this.Invalidate();
            }
        }
        private Color selectedWFColor = System.Drawing.ColorTranslator.FromHtml("#85d9f8");
        /// <summary>
        /// 波形图选中时的颜色
        /// </summary>
        [Category("Waveform Appearance"), Description("波形图选中时的颜色")]
        public Color SelectedWFColor
        {
            get { return selectedWFColor; }
            set
            {
                selectedWFColor = value;
                WaveformPaintHelper.Init();
                this.Invalidate();
            }
        }
        private Color selectedBackColor = System.Drawing.ColorTranslator.FromHtml("#d5f5ff");
        /// <summary>
        /// 波形图选中时的背景色
        /// </summary>
        [Category("Waveform Appearance"), Description("波形图选中时的背景色")]
        public Color SelectedBackColor
        {
            get { return selectedBackColor; }
            set
            {
                selectedBackColor = value;
                WaveformPaintHelper.Init();
                this.Invalidate();
            }
        }

        private Color frameColor = System.Drawing.ColorTranslator.FromHtml("#0088f1");
        /// <summary>
        /// 波形图边框颜色
        /// </summary>
        [Category("Waveform Appearance"), Description("波形图边框颜色")]
        public Color WaveformFrameColor
        {
            get { return frameColor; }
            set
            {
                frameColor = value;
                this.Invalidate();
            }
        }

        private Color playViewColor = System.Drawing.ColorTranslator.FromHtml("#ff0909");
        /// <summary>
        /// 播放指针颜色
        /// </summary>
        [Category("Waveform Appearance"), Description("播放指针颜色")]
        public Color PlayViewColor
        {
            get { return playViewColor; }
            set
            {
                playViewColor = value;
                this.Invalidate();
            }
        }
        private Color playViewNormalColor = Color.DarkRed;
        /// <summary>
        /// 播放指针在非播放状态时的颜色
        /// </summary>
        [Category("Waveform Appearance"), Description("播放指针在非播放状态时的颜色")]
        public Color PlayViewNormalColor
        {
            get { return playViewNormalColor; }
            set
            {
                playViewNormalColor = value;
                // This color is drawn only while not playing, so no repaint is needed while
                // playing.
                if (!isPlaying) { this.Invalidate(); }
            }
        }
        /// <summary>
        /// Upper bound in seconds for a ringtone. It is also the selection length chosen after a
        /// load when the audio is 42 seconds or longer.
        /// </summary>
        private const int DEFAULT_RINGTONE_DURATION = 40;
        /// <summary>
        /// Last computed ringtone length. SetRingtonePlanA and SetRingtonePlanC cap it at forty to
        /// decide how wide a newly placed selection is. The RingtoneDuration getter and the
        /// cut-needle drags rewrite it.
        /// </summary>
        private double ringtoneDuration = DEFAULT_RINGTONE_DURATION;
        /// <summary>
        /// 当前音乐的播放位置【对应播放指针的X坐标】
        /// </summary>
        [Category("Waveform Appearance"), Description("当前音乐的播放位置【对应播放指针的X坐标】")]
        public double PlayingTime
        {
            get
            {
                // The time is derived from the play needle's pixel position on each call; no
                // separate time value is stored.
                return CalTimeByX(playViewX);
            }

            set
            {
                // Times past the end of the audio are ignored without error.
                if (value > audioDuration)
                {
                    return;
                }

                // While the user holds the play needle, outside position updates are dropped so
                // they do not pull the needle out from under the cursor.
                if (mousePKind == MousePositionKind.MouseInPlayViewRect && isMouseDown)
                {
                    return;
                }

                playViewX = CalXByTime(value);
                // When the cursor is over nothing, the hit test is rerun at the last mouse point.
                // The moved needle may now lie under the cursor, and the cursor shape should
                // change to match.
                if (mousePKind == MousePositionKind.Other)
                {
                    HandleMouseMoveWhenUp(mousePt);
                }

                this.Invalidate();
            }
        }

        /// <summary>
        /// 铃音的开始位置【对应左边裁剪指针的X坐标】
        /// </summary>
        [Category("Waveform Appearance"), Description("铃音的开始位置【对应左边裁剪指针的X坐标】")]
        public double StartTime
        {
            get { return CalTimeByX(leftCutViewX); }
            set
            {
                // A new start is accepted only if it lies before the end of the audio and leaves
                // the right needle one to forty seconds later; otherwise the call is ignored.
                // Example: with the end at 60 s, 25 is taken (35 s) but 15 is not (45 s).
                double rightTime = CalTimeByX(rightCutViewX);
                if (value < audioDuration && rightTime >= value + 1 && rightTime - value <= 40)
                {
                    float valueX = CalXByTime(value);
                    // The pixel position is checked as well, so the left needle never lands on or
                    // past the right one.
                    if (valueX < rightCutViewX)
                    {
                        leftCutViewX = valueX;
                        this.Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// 铃音的结束位置【对应右边裁剪指针的X坐标】
        /// </summary>
        [Category("Waveform Appearance"), Description("铃音的结束位置【对应右边裁剪指针的X坐标】")]
        public double EndTime
        {
            get { return CalTimeByX(rightCutViewX); }
            set
            {
                double leftTime = CalTimeByX(leftCutViewX);
                // Mirror of StartTime: the new end must lie within the audio and one to forty
                // seconds after the start, or nothing changes. Neither setter raises an event.
                if (value <= audioDuration && value >= leftTime + 1 && value - leftTime <= 40)
                {
                    float valueX = CalXByTime(value);
                    if (valueX > leftCutViewX)
                    {
                        rightCutViewX = valueX;
                        this.Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// 选择音乐的总时长
        /// </summary>
        [Category("Waveform Appearance"), Description("选择音乐的总时长")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double AudioDuration
        {
            get { return this.audioDuration; }
        }

        /// <summary>
        /// 铃音的时长
        /// </summary>
        [Category("Waveform Appearance"), Description("铃音的时长")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double RingtoneDuration
        {
            get
            {
                // Recomputes the length from the needles and stores it. Reading this property
                // therefore also refreshes the field that the SetRingtone plans use.
                ringtoneDuration = CalDuration(leftCutViewX, rightCutViewX);
                return ringtoneDuration;
            }
        }

        /// <summary>
        /// Hit rectangles rebuilt by HandleMouseMoveWhenUp and read there right after being built.
        /// </summary>
        private RectangleF cuttingRect = RectangleF.Empty;
        private RectangleF leftCutRect = RectangleF.Empty;
        private RectangleF rightCutRect = RectangleF.Empty;
        private RectangleF playViewRect = RectangleF.Empty;

        /// <summary>
        /// Result of the last hit test. It selects the drag behaviour in HandleMouseMoveWhenDown
        /// and lets PlayingTime tell whether the play needle is being held.
        /// </summary>
        private MousePositionKind mousePKind = MousePositionKind.Other;

        /// <summary>
        /// Shortest ringtone in seconds that the drag and SetRingtone rules allow.
        /// </summary>
        private const int RINGTONE_MIN_DURATION = 1;

        private Color textColor = Color.FromArgb(85, 85, 85);
        /// <summary>
        /// 波形图底部文字的前景色
        /// </summary>
        [Category("Waveform Appearance"), Description("波形图底部文字的前景色")]
        public Color TextColor
        {
            get { return textColor; }
            set
            {
                textColor = value;
                this.Invalidate();
            }
        }

        private Font textFont;
        /// <summary>
        /// 波形图底部文字的字体
        /// </summary>
        [Category("Waveform Appearance"), Description("波形图底部文字的字体")]
        public Font TextFont
        {
            get { return textFont; }
            set
            {
                textFont = value;
                this.Invalidate();
            }
        }

        private int textSpace;
        /// <summary>
        /// 波形图底部文字的开始和结束时的空隙
        /// </summary>
        [Category("Waveform Appearance"), Description("波形图底部文字的开始和结束时的空隙")]
        public int TextSpace
        {
            get { return textSpace; }
            set
            {
                textSpace = value;
                this.Invalidate();
            }
        }

        private int waveAndTextSpace = 5;
        /// <summary>
        /// 波形图和底部文字的空隙
        /// </summary>
        [Category("Waveform Appearance"), Description("波形图和底部文字的空隙")]
        public int WaveAndTextSpace
        {
            get { return waveAndTextSpace; }
            set
            {
                waveAndTextSpace = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Starts as true, so until a host changes it the play needle is drawn in PlayViewColor.
        /// </summary>
        private bool isPlaying = true;
        /// <summary>
        /// 当前选中音乐是否在播放
        /// </summary>
        [Category("Waveform Appearance"), Description("当前选中音乐是否在播放"), DefaultValue(true)]
        public bool IsPlaying
        {
            get { return isPlaying; }
            set
            {
                if (isPlaying != value)
                {
                    isPlaying = value;
                    this.Invalidate();
                }
            }
        }

        // 左音频裁剪指针当前位置X坐标
        private float leftCutViewX = 0;
        // 右音频裁剪指针当前位置X坐标
        private float rightCutViewX = 0;
        // 播放指针当前位置X坐标
        private float playViewX = 0;
        // 音乐的总时长
        private double audioDuration = 0;

        /// <summary>
        /// Set only when a left-button press lands on a needle or on the selection.
        /// </summary>
        private bool isMouseDown = false;
        /// <summary>
        /// Cursor X and needle positions captured when the button goes down. Drags add the cursor
        /// offset to these snapshots, and the cut-needle clamps rebase them so that motion after a
        /// clamp is measured from the clamped spot.
        /// </summary>
        private int mouseDownX;
        private float oldLeftCutX;
        private float oldRightCutX;
        private float oldPlayViewX;

        /// <summary>
        /// Records whether a drag actually moved something, so OnMouseUp raises the finishing event
        /// only in that case.
        /// </summary>
        private bool isPlayViewMoved = false;
        private bool isCutViewMoved = false;
        /// <summary>
        /// Last cursor position seen by OnMouseMove, used when PlayingTime reruns the hit test.
        /// </summary>
        private Point mousePt;

        /// <summary>
        /// Layout values, recomputed on creation, on resize and when the related properties change.
        /// </summary>
        private int waveformTop;
        private int waveformWidth;

        public WaveformControl()
        {
            // Starts TextFont as a regular-style copy of the inherited font.
            textFont = new Font(this.Font, FontStyle.Regular);
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // Uses the same layout formulas as OnSizeChanged, so the first paint has a valid band
            // position and width.
            waveformTop = Height - waveformHeight - bottomTextHeight;
            waveformWidth = Width - cpViewTopWidth;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            waveformTop = Height - waveformHeight - bottomTextHeight;
            waveformWidth = Width - cpViewTopWidth;
        }

        /// <summary>
        /// 开始加载音乐文件波形数据
        /// </summary>
        public void StartLoad(string filePath, double duration)
        {
            // Clears the previous bitmaps and analysis results and repaints, so the empty frame
            // shows while loading.
            WaveformPaintHelper.Init();
            WaveformHelper.ReadyGetting();
            this.Invalidate();
            // The duration is stored before the path check. An empty or missing path therefore
            // still updates the duration, but it starts no analysis and raises no Completed event.
            audioDuration = duration;
            if (string.IsNullOrEmpty(filePath) || !System.IO.File.Exists(filePath)) { return; }
            new Thread(() =>
            {
                // If a previous analysis is flagged as running, its cancel flag is set and the
                // thread waits 100 ms so that loop can see the flag before the shared static state
                // is reused.
                if (WaveformHelper.IsLoading)
                {
                    WaveformHelper.CancelAnalysis();
                    Thread.Sleep(100);
                }

                // The whole decode runs on this worker thread, and OnLoadCompleted is called back
                // from it. The full control Width, not waveformWidth, sets how many bars are kept.
                WaveformHelper.GetAudioWaveformLevels(filePath, this.Width, OnLoadCompleted);
            }).Start();
        }

        /// <summary>
        /// 取消当前加载
        /// </summary>
        public void CancelLoad()
        {
            Trace.WriteLine("<TG_RT> CancelLoad...");
            // Only sets the flag. The analysis loop notices it between frames and reports Cancel
            // through Completed.
            WaveformHelper.CancelAnalysis();
        }

        /// <summary>
        /// 获取音乐铃音（默认使用方案C）
        /// </summary>
        public void SetRingtone(bool isStart)
        {
            // Uses the play needle's current time as the new start or end point.
            double curTime = this.PlayingTime;
            SetRingtonePlanC(curTime, isStart);
        }

        /// <summary>
        /// 获取音乐铃音（这种方案，铃音的时长会尽量是40秒）
        /// </summary>
        /// <param name="curTime"></param>
        public void SetRingtonePlanA(double curTime, bool isStart)
        {
            //太小的音乐时间，则不处理
            if (curTime < 0) { return; }

            float curX = CalXByTime(curTime);
            // standardDuration is the last ringtone length, capped at forty seconds. It is the
            // width given to a selection that is placed fresh.
            double standardDuration = ringtoneDuration > DEFAULT_RINGTONE_DURATION ? DEFAULT_RINGTONE_DURATION : ringtoneDuration;
            //开始时，如果距离~~的结尾铃音小于1秒钟的话，则不能继续~~的开始剪切点动作
            if (isStart)
            {
                // A start needs at least one second of audio after it.
                if (audioDuration - curTime < RINGTONE_MIN_DURATION)
                {
                    return;
                }

                // If the time lies strictly inside the selection, only the start moves, and only
                // when the end stays at least a second later. StartTime then applies its own
                // one-to-forty-second check.
                if (leftCutViewX < curX && rightCutViewX > curX)
                {
                    if (EndTime >= curTime + RINGTONE_MIN_DURATION)
                    {
                        StartTime = curTime;
                    }

                    return;
                }

                leftCutViewX = curX;
                // Outside the selection, a new one of standardDuration begins at curTime and is
                // cut short at the end of the audio. Example: 200 s of audio, a 30 s ringtone and
                // a start at 180 s give 180–200 s.
                if (audioDuration - curTime >= standardDuration)
                {
                    rightCutViewX = CalXByTime(curTime + standardDuration);
                }
                else
                {
                    rightCutViewX = this.Width - cpViewTopWidth / 2.0f;
                }

                this.Invalidate();
                return;
            }
            //结束时，如果小于1秒中，则不能进行结束铃音的设置动作
            if (curTime < RINGTONE_MIN_DURATION)
            {
                return;
            }

            // An end needs a second of audio before it. Inside the selection only the end moves,
            // through EndTime and its checks.
            if (leftCutViewX < curX && rightCutViewX > curX)
            {
                if (curTime >= StartTime + RINGTONE_MIN_DURATION)
                {
                    EndTime = curTime;
                }

                return;
            }

            rightCutViewX = curX;
            // The new selection ends at curTime and reaches back standardDuration, or to the start
            // of the audio when curTime is smaller than that.
            if (curTime >= standardDuration)
            {
                leftCutViewX = CalXByTime(curTime - standardDuration);
            }
            else
            {
                leftCutViewX = cpViewTopWidth / 2.0f;
            }

            this.Invalidate();
        }

        /// <summary>
        /// 获取音乐铃音（这种方案，铃音的时长会尽量是40秒。而且点击开始时，会将结束的位置跟着走）
        /// </summary>
        /// <param name="curTime"></param>
        public void SetRingtonePlanB(double curTime, bool isStart)
        {
            //太小的音乐时间，则不处理
            if (curTime < 0) { return; }

            // Plan B always moves the chosen needle to curTime and moves the other needle only to
            // keep the span between one and forty seconds.
            float curX = CalXByTime(curTime);
            double standardDuration = ringtoneDuration > DEFAULT_RINGTONE_DURATION ? DEFAULT_RINGTONE_DURATION : ringtoneDuration;
            //开始时，如果距离~~的结尾铃音小于1秒钟的话，则不能继续~~的开始剪切点动作
            if (isStart)
            {
                if (audioDuration - curTime < RINGTONE_MIN_DURATION)
                {
                    return;
                }

                leftCutViewX = curX;
                double rightTime = CalTimeByX(rightCutViewX);
                double tDuration = rightTime - curTime - DEFAULT_RINGTONE_DURATION;
                // If the right needle is forty or more seconds past the new start, it is pulled in
                // to start plus forty; differences under 0.0002 s count as exactly forty. Example:
                // right needle at 50 s and start at 5 s give 5–45 s.
                if (tDuration > 0 || Math.Abs(tDuration) < 0.0002)
                {
                    rightCutViewX = CalXByTime(curTime + DEFAULT_RINGTONE_DURATION);
                }
                else
                {
                    //给予最小1秒的时间
                    if (rightTime - curTime < RINGTONE_MIN_DURATION)
                    {
                        // A span under a second, including a start placed past the right needle,
                        // pushes the right needle to start plus one. The earlier check guarantees
                        // that this second exists in the audio. Example: right needle at 50 s and
                        // start at 49.5 s give 49.5–50.5 s.
                        rightCutViewX = CalXByTime(curTime + RINGTONE_MIN_DURATION);
                    }
                }

                this.Invalidate();
                return;
            }
            //结束时，如果小于1秒中，则不能进行结束铃音的设置动作
            if (curTime < RINGTONE_MIN_DURATION)
            {
                return;
            }

            rightCutViewX = curX;
            double leftTime = CalTimeByX(leftCutViewX);
            // Mirror rule for the end: the left needle is pulled to end minus forty when it is
            // that far back, or pushed to end minus one when it is closer than a second.
            if (curTime > leftTime + DEFAULT_RINGTONE_DURATION || Math.Abs(curTime - leftTime - DEFAULT_RINGTONE_DURATION) < 0.0002)
            {
                leftCutViewX = CalXByTime(curTime - DEFAULT_RINGTONE_DURATION);
            }
            else
            {
                //给予最小1秒的时间
                if (curTime - leftTime < RINGTONE_MIN_DURATION)
                {
                    leftCutViewX = CalXByTime(curTime - RINGTONE_MIN_DURATION);
                }
            }

            this.Invalidate();
        }

        /// <summary>
        /// 获取音乐铃音（这种方案，铃音的时长会尽量是40秒。而且点击开始时，会将结束的位置跟着走）
        /// </summary>
        /// <param name="curTime"></param>
        public void SetRingtonePlanC(double curTime, bool isStart)
        {
            //太小的音乐时间，则不处理
            if (curTime < 0) { return; }

            float curX = CalXByTime(curTime);
            double standardDuration = ringtoneDuration > DEFAULT_RINGTONE_DURATION ? DEFAULT_RINGTONE_DURATION : ringtoneDuration;
            //开始时，如果距离~~的结尾铃音小于1秒钟的话，则不能继续~~的开始剪切点动作
            if (isStart)
            {
                if (audioDuration - curTime < RINGTONE_MIN_DURATION)
                {
                    return;
                }

                if (leftCutViewX < curX && rightCutViewX > curX)
                {
                    if (EndTime >= curTime + RINGTONE_MIN_DURATION)
                    {
                        StartTime = curTime;
                    }

                    return;
                }

                // A new start left of the current selection keeps the right needle in place and
                // takes the span from curTime to it as the length, capped at forty by CalDuration.
                // Example: a 60–90 s selection and a start at 55 s give 55–90 s; a start at 40 s
                // gives 40–80 s.
                if (curX < leftCutViewX)
                {
                    standardDuration = CalDuration(curX, rightCutViewX);
                }

                leftCutViewX = curX;
                // A start at or right of the right needle keeps the current length (capped at
                // forty) and moves the whole selection there, clipped at the end of the audio.
                if (audioDuration - curTime >= standardDuration)
                {
                    rightCutViewX = CalXByTime(curTime + standardDuration);
                }
                else
                {
                    rightCutViewX = this.Width - cpViewTopWidth / 2.0f;
                }

                this.Invalidate();
                return;
            }
            //结束时，如果小于1秒中，则不能进行结束铃音的设置动作
            if (curTime < RINGTONE_MIN_DURATION)
            {
                return;
            }

            if (leftCutViewX < curX && rightCutViewX > curX)
            {
                if (curTime >= StartTime + RINGTONE_MIN_DURATION)
                {
                    EndTime = curTime;
                }

                return;
            }

            // Mirror of the start case: an end right of the selection keeps the left needle in
            // place, up to forty seconds before the new end.
            if (curX > rightCutViewX)
            {
                standardDuration = CalDuration(leftCutViewX, curX);
            }

            rightCutViewX = curX;
            // When the end is earlier than the kept length, the selection starts at the beginning
            // of the audio instead.
            if (curTime >= standardDuration)
            {
                leftCutViewX = CalXByTime(curTime - standardDuration);
            }
            else
            {
                leftCutViewX = cpViewTopWidth / 2.0f;
            }

            this.Invalidate();
        }

        private void OnLoadCompleted(object sender, LoadWaveformCompletedEventArgs e)
        {
            // The callback arrives on the worker thread started by StartLoad, so the handling is
            // passed through SafeBeginInvoke before it touches needles or bitmaps.
            this.SafeBeginInvoke(new MethodInvoker(() =>
            {
                Trace.WriteLine("<TG_RT> load waveform completed: " + e.Result.ToString() + "_" + e.ErrorText);
                if (e.Result == WaveformControl.LoadWaveformResult.Success)
                {
                    // A successful load puts both cut needles at the ends and the play needle at
                    // the start before a default selection is chosen.
                    leftCutViewX = cpViewTopWidth / 2.0f;
                    rightCutViewX = this.Width - cpViewTopWidth / 2.0f;
                    playViewX = cpViewTopWidth / 2.0f;
                    // Default length is forty seconds for audio of 42 s or more, half the audio
                    // from 2 s up to that, and the whole audio below 2 s. Examples: 100 s gives
                    // 40, 30 s gives 15 and 1.5 s gives 1.5.
                    if (audioDuration >= 2.0)
                    {
                        if (audioDuration >= DEFAULT_RINGTONE_DURATION + 2)
                        {
                            ringtoneDuration = DEFAULT_RINGTONE_DURATION;
                        }
                        else
                        {
                            ringtoneDuration = audioDuration / 2.0;
                        }
                    }
                    else
                    {
                        ringtoneDuration = audioDuration;
                    }

                    // Centres the default selection within the audio.
                    CalXByDuration(ringtoneDuration, false);
                    // Needle positions are passed in bitmap coordinates, which are half a head
                    // width left of control coordinates. The bitmaps are sized waveformWidth by
                    // waveformHeight.
                    WaveformPaintHelper.CreateWaveformImage(waveformWidth, waveformHeight, WaveformHelper.PeakValue, WaveformHelper.RenderedFrames, WaveformHelper.LeftLevelArray, WaveformHelper.RightLevelArray, leftCutViewX - cpViewTopWidth / 2.0f, rightCutViewX - cpViewTopWidth / 2.0f, this);
                    this.Invalidate();
                }

                // Completed is raised for every result, including Failed and Cancel, after any
                // Success handling.
                OnCompleted(e);
            }));
        }

        private void CalXByDuration(double duration, bool leftXIsFixed)
        {
            // A duration equal to the audio within 0.0002 s, or longer, selects the whole band.
            if (audioDuration - duration <= 0.0002)
            {
                leftCutViewX = cpViewTopWidth / 2.0f;
                rightCutViewX = this.Width - cpViewTopWidth / 2.0f;
                return;
            }

            // With a fixed left needle, the right needle moves to left plus duration when that
            // fits inside the audio. Otherwise, and whenever the left needle is not fixed, the
            // selection is centred.
            if (leftXIsFixed)
            {
                double time = CalTimeByX(leftCutViewX);
                if (time + duration <= audioDuration)
                {
                    rightCutViewX = CalXByTime(time + duration);
                    return;
                }
            }

            // The selection is centred on the middle of the audio. Example: 100 s of audio and a
            // 40 s duration give 30–70 s.
            leftCutViewX = CalXByTime((audioDuration - duration) / 2.0);
            rightCutViewX = CalXByTime(audioDuration / 2.0 + duration / 2.0);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // The control ignores the mouse until a waveform has been drawn.
            if (WaveformPaintHelper.NormalWaveform == null) { return; }

            this.Cursor = Cursors.Default;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Stored before the loaded check, so PlayingTime always has the latest point.
            mousePt = e.Location;
            if (WaveformPaintHelper.NormalWaveform == null) { return; }

            if (!isMouseDown)
            {
                HandleMouseMoveWhenUp(e.Location);
                return;
            }

            // Only X matters while dragging, because every target moves horizontally.
            HandleMouseMoveWhenDown(e.Location.X);
        }

        private void HandleMouseMoveWhenUp(Point mousePt)
        {
            // The selection body covers only the waveform band and leaves out half a head width
            // beside each needle, so presses near a needle grab the needle instead.
            cuttingRect = new RectangleF(leftCutViewX + cpViewTopWidth / 2f, waveformTop, rightCutViewX - leftCutViewX - cpViewTopWidth, waveformHeight);
            // Each needle rectangle is one head wide and spans from the top of its head down to
            // the bottom of the band. The play needle's rectangle starts at the top of its circle.
            leftCutRect = new RectangleF(leftCutViewX - cpViewTopWidth / 2f, waveformTop - cutViewExtraHeight - cutViewTopHeight, cpViewTopWidth, cutViewExtraHeight + cutViewTopHeight + waveformHeight);
            rightCutRect = new RectangleF(rightCutViewX - cpViewTopWidth / 2f, waveformTop - cutViewExtraHeight - cutViewTopHeight, cpViewTopWidth, cutViewExtraHeight + cutViewTopHeight + waveformHeight);
            playViewRect = new RectangleF(playViewX - cpViewTopWidth / 2f, waveformTop - playViewExtraHeight - cpViewTopWidth, cpViewTopWidth, playViewExtraHeight + cpViewTopWidth + waveformHeight);

            //处理两个高亮区域相交的情况，使其不相交
            if (rightCutRect.IntersectsWith(leftCutRect))
            {
                // When the needles are closer than a head width their rectangles overlap, so the
                // combined span is split at its middle. Example: a width of 8 with needles at 100
                // and 104 gives 96–102 for the left needle and 102–108 for the right.
                float tWidth = rightCutViewX - leftCutViewX + cpViewTopWidth;
                leftCutRect = new RectangleF(leftCutViewX - cpViewTopWidth / 2f, waveformTop - cutViewExtraHeight - cutViewTopHeight, tWidth / 2, cutViewExtraHeight + cutViewTopHeight + waveformHeight);
                rightCutRect = new RectangleF(leftCutRect.Right, waveformTop - cutViewExtraHeight - cutViewTopHeight, tWidth / 2, cutViewExtraHeight + cutViewTopHeight + waveformHeight);
            }

            // Checks run in priority order: play needle, selection body, right needle, then left
            // needle. The first match wins, so the play needle can be grabbed even when it sits on
            // a cut needle.
            if (playViewRect.Contains(mousePt))
            {
                this.Cursor = Cursors.VSplit;
                mousePKind = MousePositionKind.MouseInPlayViewRect;
                return;
            }

            if (cuttingRect.Contains(mousePt))
            {
                this.Cursor = Cursors.Hand;
                mousePKind = MousePositionKind.MouseInCuttingRect;
                return;
            }

            if (rightCutRect.Contains(mousePt))
            {
                this.Cursor = Cursors.SizeWE;
                mousePKind = MousePositionKind.MouseInRightCutRect;
                return;
            }

            if (leftCutRect.Contains(mousePt))
            {
                this.Cursor = Cursors.SizeWE;
                mousePKind = MousePositionKind.MouseInLeftCutRect;
                return;
            }

            // Anything else resets the cursor and marks no target, which OnMouseDown treats as no
            // drag.
            this.Cursor = Cursors.Default;
            mousePKind = MousePositionKind.Other;
        }

        private void HandleMouseMoveWhenDown(int curMouseX)
        {
            switch (mousePKind)
            {
                case MousePositionKind.MouseInCuttingRect:
                    {
                        isCutViewMoved = true;
                        // The whole selection moves by the cursor offset from the press point. At
                        // either end, the side that hits the edge is pinned and the other side
                        // keeps the original width. Example: 20–120 dragged 30 px left with a
                        // half-width of 4 clamps the left needle to 4 and puts the right needle at
                        // 104.
                        float newLft = oldLeftCutX + (curMouseX - mouseDownX);
                        float newRht = oldRightCutX + (curMouseX - mouseDownX);
                        if (newLft <= cpViewTopWidth / 2.0f)
                        {
                            leftCutViewX = cpViewTopWidth / 2.0f;
                            rightCutViewX = oldRightCutX + (leftCutViewX - oldLeftCutX);
                        }
                        else if (newRht >= this.Width - cpViewTopWidth / 2.0f)
                        {
                            rightCutViewX = this.Width - cpViewTopWidth / 2.0f;
                            leftCutViewX = oldLeftCutX + (rightCutViewX - oldRightCutX);
                        }
                        else
                        {
                            leftCutViewX = newLft;
                            rightCutViewX = newRht;
                        }
                        // Raised on every move step, not only on release.
                        OnCutViewPositionChanged();
                        break;
                    }

                case MousePositionKind.MouseInLeftCutRect:
                    {
                        isCutViewMoved = true;
                        float newLft = oldLeftCutX + (curMouseX - mouseDownX);
                        // Allowed range for the left needle, taken from the right needle's
                        // snapshot: no earlier than forty seconds and no later than one second
                        // before it, with the audio start as a floor.
                        float minNewLft = GetMaxXByPositon(oldRightCutX, false), maxNewLft = GetMinXByPosition(oldRightCutX, false);
                        if (newLft >= minNewLft && newLft <= maxNewLft)
                        {
                            // Within range, only the left needle moves and the ringtone length
                            // follows it.
                            leftCutViewX = newLft;
                            this.ringtoneDuration = CalDuration(leftCutViewX, rightCutViewX);
                        }
                        else
                        {
                            // Dragging right past the one-second limit pushes the right needle
                            // along one second ahead. Once it reaches the end of the audio, both
                            // needles are pinned there and the length is one second.
                            if (curMouseX >= mouseDownX)
                            {
                                // t is the last left position that still leaves one second before
                                // the end of the audio.
                                float t = GetMinXByPosition(this.Width - cpViewTopWidth / 2.0f, false);
                                if (newLft < t)
                                {
                                    leftCutViewX = newLft;
                                    rightCutViewX = GetMinXByPosition(leftCutViewX, true);
                                }
                                else
                                {
                                    rightCutViewX = this.Width - cpViewTopWidth / 2.0f;
                                    leftCutViewX = t;
                                }
                                this.ringtoneDuration = RINGTONE_MIN_DURATION;
                            }
                            else
                            {
                                // Dragging left past the forty-second limit stops at the audio
                                // start, and once the span reaches forty the right needle is
                                // pulled along forty seconds behind. Example: 200 s over 400 px
                                // with the right needle at 60 s, dragging left to 10 s gives 10–50
                                // s.
                                if (newLft <= cpViewTopWidth / 2.0f)
                                {
                                    newLft = cpViewTopWidth / 2.0f;
                                }
                                leftCutViewX = newLft;
                                this.ringtoneDuration = CalDuration(leftCutViewX, rightCutViewX);
                                if (this.ringtoneDuration == DEFAULT_RINGTONE_DURATION)
                                {
                                    rightCutViewX = GetMaxXByPositon(leftCutViewX, true);
                                }
                            }
                            // The snapshot and press point are rebased to the clamped positions,
                            // so further motion is measured from here rather than from the
                            // original press.
                            oldLeftCutX = leftCutViewX;
                            oldRightCutX = rightCutViewX;
                            mouseDownX = curMouseX;
                        }
                        OnCutViewPositionChanged();
                        break;
                    }

                case MousePositionKind.MouseInRightCutRect:
                    {
                        isCutViewMoved = true;
                        float newRht = oldRightCutX + (curMouseX - mouseDownX);
                        // Allowed range for the right needle, taken from the left needle's
                        // snapshot. minNewRht holds the point forty seconds after it (or the audio
                        // end) and maxNewRht holds the point one second after it; the test below
                        // uses them that way.
                        float minNewRht = GetMaxXByPositon(oldLeftCutX, true), maxNewRht = GetMinXByPosition(oldLeftCutX, true);
                        if (newRht >= maxNewRht && newRht <= minNewRht)
                        {
                            rightCutViewX = newRht;
                            this.ringtoneDuration = CalDuration(leftCutViewX, rightCutViewX);
                        }
                        else
                        {
                            // Dragging right past forty seconds stops at the audio end, and once
                            // the span reaches forty the left needle is pulled along forty seconds
                            // behind.
                            if (curMouseX >= mouseDownX)
                            {
                                if (newRht >= this.Width - cpViewTopWidth / 2.0f)
                                {
                                    newRht = this.Width - cpViewTopWidth / 2.0f;
                                }
                                rightCutViewX = newRht;
                                this.ringtoneDuration = CalDuration(leftCutViewX, rightCutViewX);
                                if (this.ringtoneDuration == DEFAULT_RINGTONE_DURATION)
                                {
                                    leftCutViewX = GetMaxXByPositon(rightCutViewX, false);
                                }
                            }
                            else
                            {
                                // Dragging left under one second pushes the left needle one second
                                // before the right needle until it reaches the audio start. t is
                                // the first right position that leaves a second after the start.
                                float t = GetMinXByPosition(cpViewTopWidth / 2.0f, true);
                                if (newRht >= t)
                                {
                                    rightCutViewX = newRht;
                                    leftCutViewX = GetMinXByPosition(rightCutViewX, false);
                                }
                                else
                                {
                                    rightCutViewX = t;
                                    leftCutViewX = cpViewTopWidth / 2.0f;
                                }
                                this.ringtoneDuration = RINGTONE_MIN_DURATION;
                            }
                            oldLeftCutX = leftCutViewX;
                            oldRightCutX = rightCutViewX;
                            mouseDownX = curMouseX;
                        }
                        OnCutViewPositionChanged();
                        break;
                    }

                case MousePositionKind.MouseInPlayViewRect:
                    {
                        isPlayViewMoved = true;
                        // The play needle is clamped to the band ends. No event is raised here;
                        // OnMouseUp raises PlayViewPositionChanged once the drag ends.
                        float newX = oldPlayViewX + (curMouseX - mouseDownX);
                        if (newX <= cpViewTopWidth / 2.0f)
                        {
                            playViewX = cpViewTopWidth / 2.0f;
                        }
                        else if (newX >= this.Width - cpViewTopWidth / 2.0f)
                        {
                            playViewX = this.Width - cpViewTopWidth / 2.0f;
                        }
                        else
                        {
                            playViewX = newX;
                        }
                        break;
                    }

                default:
                    {
                        break;
                    }
            }

            this.Invalidate();
        }

        /// <summary>
        /// 根据另外一个指针的位置，取得当前指针可移动的最大值【最大是左指针的时候 已知右指针 求左指针的移动的最大值，最大是右指针的时候 已知左指针 求右指针的最大值，另外一个情况也再定义一个方法来解决】
        /// </summary>
        /// <param name="anotherX"></param>
        /// <param name="isLeft"></param>
        /// <returns></returns>
        private float GetMaxXByPositon(float anotherX, bool isLeft)
        {
            // isLeft tells whether anotherX is the left needle. If so, the result is the farthest
            // right position, forty seconds later, or the right end when less than forty seconds
            // remain. Otherwise it is the farthest left position, forty seconds earlier, or the
            // left end. Example: 200 s over 400 px with the left needle at 50 s gives x 184 (90
            // s).
            double time = CalTimeByX(anotherX);
            if (isLeft)
            {
                //求左指针的最大值的时候，倘若：  音乐的长度-根据另外指针算出的时间<=40秒，则左指针最大值即是控件宽度-裁剪指针的宽度的一半。剩下的情况，则左指针移动的最大值，就是另外一个指针的值-40【转换成时间后的情况】
                if (this.audioDuration - time <= DEFAULT_RINGTONE_DURATION)
                {
                    return this.Width - cpViewTopWidth / 2.0f;
                }
                else
                {
                    return CalXByTime(time + DEFAULT_RINGTONE_DURATION);
                }
            }
            else
            {
                if (time <= DEFAULT_RINGTONE_DURATION)
                {
                    return cpViewTopWidth / 2.0f;
                }
                else
                {
                    return CalXByTime(time - DEFAULT_RINGTONE_DURATION);
                }
            }
        }

        /// <summary>
        /// 根据当前指针的位置以及编辑的时间，计算当前指针可以移动的最小值
        /// </summary>
        /// <param name="anotherX"></param>
        /// <param name="isLeft"></param>
        /// <returns></returns>
        private float GetMinXByPosition(float anotherX, bool isLeft)
        {
            // Same scheme with a one-second gap, giving the nearest position the other needle may
            // take. Example: a right needle at 60 s puts the left needle's limit at 59 s.
            double time = CalTimeByX(anotherX);
            if (isLeft)
            {
                if ((this.audioDuration - time) <= RINGTONE_MIN_DURATION)
                {
                    return this.Width - cpViewTopWidth / 2;
                }
                else
                {
                    return CalXByTime(time + RINGTONE_MIN_DURATION);
                }
            }
            else
            {
                if (time <= RINGTONE_MIN_DURATION)
                {
                    return cpViewTopWidth / 2.0f;
                }
                else
                {
                    return CalXByTime(time - RINGTONE_MIN_DURATION);
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (WaveformPaintHelper.NormalWaveform == null) { return; }
            if (e.Button == MouseButtons.Left)
            {
                // The hit test is rerun at the press point, so a press with no prior move still
                // finds its target.
                HandleMouseMoveWhenUp(e.Location);
                if (mousePKind != MousePositionKind.Other)
                {
                    isMouseDown = true;
                    mouseDownX = e.Location.X;
                    oldLeftCutX = leftCutViewX;
                    oldRightCutX = rightCutViewX;
                    oldPlayViewX = playViewX;
                    // Only cut-needle and selection drags announce a start; the play needle has no
                    // begin event.
                    if (mousePKind != MousePositionKind.MouseInPlayViewRect)
                    {
                        OnCutViewBeginMove();
                    }
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                //移动播放进度指针
                RectangleF rect = new RectangleF(cpViewTopWidth / 2.0f, waveformTop, waveformWidth, waveformHeight);
                // A right click inside the band jumps the play needle to the cursor and raises
                // PlayViewPositionChanged at once. Clicks on the needle heads above the band are
                // ignored.
                if (rect.Contains(e.Location))
                {
                    playViewX = e.Location.X;
                    OnPlayViewPositionChanged();
                    this.Invalidate();
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (WaveformPaintHelper.NormalWaveform == null) { return; }
            // Each finishing event fires only if the drag moved its target, and both flags are
            // reset so the next press starts clean.
            if (isPlayViewMoved)
            {
                isPlayViewMoved = false;
                OnPlayViewPositionChanged();
            }

            if (isCutViewMoved)
            {
                isCutViewMoved = false;
                OnCutViewMoved();
            }

            // Cleared on any button release.
            isMouseDown = false;
            this.Invalidate();
        }

        protected override void OnPaint(SkinPaintEventArgs e)
        {
            base.OnPaint(e);
            //绘图
            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            Pen framePen = new Pen(frameColor, 1);
            RectangleF frameRect = new RectangleF(cpViewTopWidth / 2.0f, waveformTop, waveformWidth, waveformHeight);
            if (WaveformPaintHelper.NormalWaveform != null)
            {
                // The full unselected image is drawn first, then the selected strip on top of it
                // at the same origin; the strip is transparent outside the needles.
                e.Graphics.DrawImage(WaveformPaintHelper.NormalWaveform, cpViewTopWidth / 2.0f, waveformTop);
                // Returns the cached strip when the needles have not moved since the last paint.
                WaveformPaintHelper.GetSelectedBitmap(leftCutViewX, rightCutViewX, cpViewTopWidth, waveformHeight);
                e.Graphics.DrawImage(WaveformPaintHelper.SelectedWaveform, cpViewTopWidth / 2.0f, waveformTop);
                // Antialiasing is switched off for the frame so the one-pixel border stays sharp,
                // then switched back on for the needle heads.
                e.Graphics.SmoothingMode = SmoothingMode.None;
                e.Graphics.DrawRectangle(framePen, frameRect.X, frameRect.Y, frameRect.Width, frameRect.Height);
                e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
                DrawCutView(e.Graphics, leftCutViewX);
                DrawCutView(e.Graphics, rightCutViewX);
                DrawPlayingView(e.Graphics, playViewX);
                DrawDurationString(e.Graphics);
            }
            else
            {
                e.Graphics.FillRectangle(new SolidBrush(normalBackColor), new RectangleF(cpViewTopWidth / 2f, waveformTop, waveformWidth, waveformHeight));
                e.Graphics.SmoothingMode = SmoothingMode.None;
                e.Graphics.DrawRectangle(framePen, frameRect.X, frameRect.Y, frameRect.Width, frameRect.Height);
                e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
                // In the designer, sample needles at one third and two thirds of the width, plus
                // the time labels, preview the layout without audio.
                if (this.DesignMode)
                {
                    DrawCutView(e.Graphics, waveformWidth / 3);
                    DrawCutView(e.Graphics, waveformWidth * 2 / 3);
                    DrawPlayingView(e.Graphics, (CPViewTopWidth / 2.0f));
                    DrawDurationString(e.Graphics);
                }
            }
        }

        private void DrawCutView(Graphics g, float left)
        {
            // Tip height comes from the apex angle: head width over twice the tangent of half the
            // angle. Example: an 8-pixel head at 120 degrees gives 8 / (2 × tan 60°) ≈ 2.31
            // pixels. Half the angle is computed with integer arithmetic, so odd angles round
            // down.
            float triangleHeight = (float)(cpViewTopWidth / (2 * Math.Tan((cutViewTopAngle / 2) * Math.PI / 180)));
            //画绿色区域
            PointF p1 = new PointF(left, waveformTop + waveformHeight);
            // The head is a five-point polygon. Its tip p2 touches the top of the needle line, the
            // tip's sides rise to p3 and p6, and p4 and p5 close a rectangle cutViewTopHeight
            // above the tip.
            PointF p2 = new PointF(left, waveformTop - cutViewExtraHeight);
            PointF p3 = new PointF(p2.X - cpViewTopWidth / 2.0f, p2.Y - triangleHeight);
            PointF p4 = new PointF(p2.X - cpViewTopWidth / 2.0f, p2.Y - cutViewTopHeight);
            PointF p5 = new PointF(p2.X + cpViewTopWidth / 2.0f, p2.Y - cutViewTopHeight);
            PointF p6 = new PointF(p2.X + cpViewTopWidth / 2.0f, p2.Y - triangleHeight);
            List<PointF> upper = new List<PointF>();
            upper.Add(p2);
            upper.Add(p3);
            upper.Add(p4);
            upper.Add(p5);
            upper.Add(p6);
            g.FillPolygon(new SolidBrush(cutViewColor), upper.ToArray(), FillMode.Alternate);
            g.SmoothingMode = SmoothingMode.None;
            // The line from the bottom of the band up to the tip is drawn without antialiasing to
            // keep it one pixel wide.
            g.DrawLine(new Pen(cutViewColor, 1), p1, p2);
            g.SmoothingMode = SmoothingMode.HighQuality;
        }

        private void DrawPlayingView(Graphics g, float left)
        {
            // Playing and paused states use different colors.
            Color columnColor = isPlaying ? playViewColor : playViewNormalColor;
            PointF p1 = new PointF(left, waveformTop + waveformHeight);
            PointF p2 = new PointF(left, waveformTop - playViewExtraHeight);
            g.SmoothingMode = SmoothingMode.None;
            g.DrawLine(new Pen(columnColor, 1), p1, p2);
            g.SmoothingMode = SmoothingMode.HighQuality;
            // The circle is one head width across and sits centred on the needle, just above the
            // top of its line.
            PointF p3 = new PointF(left - cpViewTopWidth / 2.0f, p2.Y - cpViewTopWidth);
            g.FillEllipse(new SolidBrush(columnColor), p3.X, p3.Y, cpViewTopWidth, cpViewTopWidth);
        }

        private void DrawDurationString(Graphics g)
        {
            Brush txtBrush = new SolidBrush(textColor);
            // Labels sit WaveAndTextSpace below the band. The left label is always 00:00, and the
            // right label is right-aligned using its measured width.
            int txtTop = waveformHeight + waveformTop + WaveAndTextSpace;
            g.DrawString("00:00", textFont, txtBrush, new PointF(cpViewTopWidth / 2.0f + textSpace, txtTop));
            // Seconds are truncated, and hours appear only when there are any. Example: 3725 s
            // gives 01:02:05, and 185.9 s gives 03:05.
            int hour = (int)(audioDuration / 3600);
            int minute = (int)((audioDuration % 3600) / 60);
            int second = (int)((audioDuration % 3600) % 60);
            string maxTimeStr = string.Empty;
            if (hour > 0)
            {
                maxTimeStr = string.Format("{0:D2}:{1:D2}:{2:D2}", hour, minute, second);
            }
            else
            {
                maxTimeStr = string.Format("{0:D2}:{1:D2}", minute, second);
            }

            Size size = TextRenderer.MeasureText(maxTimeStr, textFont);
            g.DrawString(maxTimeStr, textFont, txtBrush, new PointF(this.Width - cpViewTopWidth / 2.0f - size.Width - textSpace, txtTop));
        }

        #region 后台计算

        /// <summary>
        /// 根据左右裁剪指针X轴的距离计算出铃音的时长【左右裁剪指针X坐标更改之后，铃音将跟着改变】
        /// </summary>
        /// <param name="leftCutViewX"></param>
        /// <param name="rightCutViewX"></param>
        /// <returns></returns>
        private double CalDuration(float leftCutViewX, float rightCutViewX)
        {
            // Pixel gap times seconds per pixel, capped at forty and snapped to exactly 1 or 40
            // within 0.0002 s, so the equality tests against forty in the drag code can match.
            // Example: needles 100 px apart over a 400 px band of 200 s give 50 s, capped to 40.
            double duration = (rightCutViewX - leftCutViewX) * audioDuration / waveformWidth;//两个指针的真正距离
            if (duration > DEFAULT_RINGTONE_DURATION)
            {
                duration = DEFAULT_RINGTONE_DURATION;
            }

            if (Math.Abs(duration - 1) < 0.0002)
            {
                duration = 1;
            }

            if (Math.Abs(duration - 40) < 0.0002)
            {
                duration = 40;
            }

            // Values just under forty are only traced, not changed.
            if (duration > 39.99 && duration != 40)
            {
                Trace.WriteLine("<TG_RT> CalDuration:" + duration.ToString());
            }

            return duration;
        }

        /// <summary>
        /// 通过x坐标计算出时间【注意会存在毫秒，例如 x为100.114234，一般会四舍五入，所以需求精确度的时候 请进行四舍五入】
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        private double CalTimeByX(float x)
        {
            // Linear map from band pixels to seconds, offset by half a head width. Example: a 400
            // px band of 200 s with a 4 px offset maps x 104 to 50 s, and CalXByTime maps 50 s
            // back to 104.
            return ((1.0f * (x - cpViewTopWidth / 2.0f)) * audioDuration / waveformWidth);
        }

        /// <summary>
        /// 通过铃音时间计算出X坐标
        /// </summary>
        /// <param name="duration"></param>
        /// <returns></returns>
        private float CalXByTime(double duration)
        {
            // Inverse of CalTimeByX. Times outside the audio give positions outside the band.
            return (float)(waveformWidth * duration / audioDuration) + cpViewTopWidth / 2.0f;
        }

        #endregion 后台计算

        #region 事件

        #region LoadWaveformCompleted

        /// <summary>
        /// 当完成~~的时候
        /// </summary>
        public event LoadWaveformCompletedEventHandler Completed;

        /// <summary>
        /// 完成当前音频的加载
        /// </summary>
        /// <param name="e"></param>
        private void OnCompleted(LoadWaveformCompletedEventArgs e)
        {
            // The handler is copied to a local before the null check, so an unsubscribe between
            // the check and the call cannot leave a null to invoke.
            LoadWaveformCompletedEventHandler handler = Completed;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public delegate void LoadWaveformCompletedEventHandler(object sender, LoadWaveformCompletedEventArgs e);

        /// <summary>
        /// Outcome reported through Completed. It is Success after both passes, Failed when the
        /// stream cannot be opened or a level read throws, and Cancel when the flag is seen.
        /// </summary>
        [Obfuscation(Exclude = true)]
        public enum LoadWaveformResult
        {
            None = 0,
            Success = 1,
            Failed = 2,
            Cancel = 3
        }

        /// <summary>
        /// Carries the outcome and a text. The text is the BASS error code when opening fails, the
        /// exception message when a read fails, and "Success" or "Cancel" otherwise.
        /// </summary>
        public class LoadWaveformCompletedEventArgs : EventArgs
        {
            public LoadWaveformCompletedEventArgs(LoadWaveformResult result)
            {
                this.result = result;
            }

            public LoadWaveformCompletedEventArgs(LoadWaveformResult result, string errorText)
                : this(result)
            {
                ErrorText = errorText;
            }

            private LoadWaveformResult result;

            public LoadWaveformResult Result
            {
                get { return result; }
            }

            public string ErrorText { get; private set; }
        }

        #endregion LoadWaveformCompleted

        /// <summary>
        /// 播放位置指针位置有变动的时候触发（在用户拖动播放针的时候，会触发该事件）
        /// </summary>
        public event EventHandler PlayViewPositionChanged;

        /// <summary>
        /// 音频铃音改变时触发
        /// </summary>
        public event EventHandler CutViewPositionChanged;

        /// <summary>
        /// 当铃音裁剪指针位置开始移动时触发
        /// </summary>
        public event EventHandler CutViewBeginMove;

        /// <summary>
        /// 当铃音裁剪指针位置正在改变时【取消鼠标按下的时候进行判断的时候调用】
        /// </summary>
        public event EventHandler CutViewMoving;

        /// <summary>
        /// 当铃音裁剪指针位置已经改变时，鼠标弹起的时候触发
        /// </summary>
        public event EventHandler CutViewMoved;

        /// <summary>
        /// 触发PlayViewPositionChanged事件
        /// </summary>
        private void OnPlayViewPositionChanged()
        {
            PlayViewPositionChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// 触发CutViewPositionChanged事件
        /// </summary>
        private void OnCutViewPositionChanged()
        {
            // Each drag step raises CutViewPositionChanged and then CutViewMoving.
            CutViewPositionChanged?.Invoke(this, EventArgs.Empty);
            CutViewMoving?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// 触发CutViewBeginMove事件
        /// </summary>
        private void OnCutViewBeginMove()
        {
            CutViewBeginMove?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// 触发CutViewMoved事件
        /// </summary>
        private void OnCutViewMoved()
        {
            CutViewMoved?.Invoke(this, EventArgs.Empty);
        }

        #endregion 事件

        #region 内部类WaveformHelper静态类

        /// <summary>
        /// 塌音波形图辅助静态类
        /// </summary>
        public class WaveformHelper
        {
            /// <summary>
            /// Target bars per pixel of the width passed in; the downsampled list is capped at 1.5
            /// times that width.
            /// </summary>
            private const float DefaultDetail = 1.5f;
            /// <summary>
            /// Static, so all control instances share one analysis and its results. The array
            /// properties return copies of these lists.
            /// </summary>
            private static List<float> leftList;
            private static List<float> rightList;
            private static bool isCancel;
            private static bool isLoading;
            /// <summary>
            /// Callback for the current load, replaced by each call to GetAudioWaveformLevels.
            /// </summary>
            private static LoadWaveformCompletedEventHandler completed;
            /// <summary>
            /// Handle of the decoding stream; zero means no stream is open.
            /// </summary>
            private static int stream;

            public static float PeakValue { get; private set; }

            public static int RenderedFrames { get; private set; }

            public static float[] LeftLevelArray
            {
                get { return leftList == null ? null : leftList.ToArray(); }
            }

            public static float[] RightLevelArray
            {
                get { return rightList == null ? null : rightList.ToArray(); }
            }

            public static bool IsLoading
            {
                get { return isLoading; }
            }

            public static void ReadyGetting()
            {
                // Resets the results and flags before a new load. The lists are emptied, not
                // replaced.
                if (leftList != null) { leftList.Clear(); }
                if (rightList != null) { rightList.Clear(); }
                isCancel = false;
                isLoading = false;
                PeakValue = 0;
                RenderedFrames = 0;
            }

            public static void InitBass()
            {
                // Initialises BASS on the default output device at 44100 Hz. DisposeBass stops and
                // frees it.
                Bass.BASS_Init(-1, 44100, BASSInit.BASS_DEVICE_CPSPEAKERS, IntPtr.Zero);
            }

            public static void GetAudioWaveformLevels(string filePath, int waveformAreaWidth, LoadWaveformCompletedEventHandler completed)
            {
                WaveformHelper.completed = completed;
                isLoading = true;
                RenderedFrames = 0;
                PeakValue = 0;
                isCancel = false;
                Trace.WriteLine("<TG_RT> GetAudioWaveformLevels 1...");

                // Opens the file as a decode-only stream with floating-point samples and a full
                // pre-scan. A zero handle means the open failed.
                stream = Bass.BASS_StreamCreateFile(filePath, 0L, 0L, BASSFlag.BASS_STREAM_DECODE | BASSFlag.BASS_SAMPLE_FLOAT | BASSFlag.BASS_STREAM_PRESCAN);
                Trace.WriteLine("<TG_RT> GetAudioWaveformLevels 2..." + stream.ToString());
                if (stream == 0)
                {
                    NotifyCompleted(LoadWaveformResult.Failed, Bass.BASS_ErrorGetCode().ToString());
                    return;
                }

                Trace.WriteLine("<TG_RT> GetAudioWaveformLevels 3...");
                long len = Bass.BASS_ChannelGetLength(stream);
                // One frame covers 0.03 s of audio, so the frame count is the stream length
                // divided by the bytes in 0.03 s, rounded. Example: a 180 s file gives about 6000
                // frames.
                long barBytes = Bass.BASS_ChannelSeconds2Bytes(stream, 0.03);
                // calculate the number of frames needed
                int frames = (int)Math.Round(1f * len / barBytes);

                Bass.BASS_ChannelSetPosition(stream, (long)0);
                Trace.WriteLine("<TG_RT> GetAudioWaveformLevels 4...");
                List<float> leftPeaks = new List<float>();
                List<float> rightPeaks = new List<float>();
                int renderMinFrames = 0;
                try
                {
                    for (int a = 0; a < frames; a++)
                    {
                        if (isCancel)
                        {
                            NotifyCompleted(LoadWaveformResult.Cancel, "Cancel");
                            return;
                        }

                        // Each call yields one packed level, with the left channel in the low word
                        // and the right channel in the high word. The running maximum across both
                        // channels becomes PeakValue.
                        int level = Bass.BASS_ChannelGetLevel(stream);
                        float leftPeak = Utils.LowWord32(level);
                        float rightPeak = Utils.HighWord32(level);
                        leftPeaks.Add(leftPeak);
                        rightPeaks.Add(rightPeak);
                        PeakValue = Math.Max(Math.Max(PeakValue, leftPeak), rightPeak);

                        renderMinFrames++;
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("<TG_WaveformControl> GetWaveform Failed: " + ex.Message);
                    NotifyCompleted(LoadWaveformResult.Failed, ex.Message);
                    return;
                }
                Trace.WriteLine("<TG_RT> GetAudioWaveformLevels 5...");
                int renderMinIndex = renderMinFrames;
                // The second pass averages the raw frames into RenderedFrames buckets: at most 1.5
                // bars per pixel, and never more than the frame count.
                RenderedFrames = Math.Min((int)Math.Round(DefaultDetail * waveformAreaWidth), frames);
                leftList = new List<float>();
                rightList = new List<float>();
                float tmpLeft = 0, tmpRight = 0;
                int leftCount = 0, rightCount = 0, allCount = 0;
                for (var a = 0; a < renderMinIndex; a++)
                {
                    if (isCancel)
                    {
                        NotifyCompleted(LoadWaveformResult.Cancel, "Cancel");
                        return;
                    }

                    var curLeftValue = leftPeaks[a];
                    var curRightValue = rightPeaks[a];

                    tmpLeft += curLeftValue;
                    tmpRight += curRightValue;
                    leftCount++;
                    rightCount++;

                    // A bucket closes when the frame index reaches the rounded proportional
                    // boundary for the next bar. Example: 6000 frames into 612 bars close after
                    // frames 10, 20 and 29, giving buckets of 10, 10 and 9 frames.
                    if (a + 1 >= (int)Math.Round(1f * (allCount + 1) * frames / RenderedFrames))
                    {
                        leftList.Add(tmpLeft / leftCount);
                        rightList.Add(tmpRight / rightCount);
                        tmpLeft = 0;
                        tmpRight = 0;
                        leftCount = 0;
                        rightCount = 0;
                        allCount++;
                    }
                }

                Trace.WriteLine("<TG_RT> GetAudioWaveformLevels 6...");

                // The stream is released before success is reported.
                if (stream != 0)
                {
                    Bass.BASS_StreamFree(stream);
                }

                isLoading = false;
                Trace.WriteLine("<TG_RT> GetAudioWaveformLevels 7...");
                NotifyCompleted(LoadWaveformResult.Success, "Success");
            }

            private static void NotifyCompleted(LoadWaveformResult result, string errorCode)
            {
                // Every exit after the stream is opened comes through here. Any open handle is
                // freed, then the callback gets the result with a null sender.
                if (stream != 0)
                {
                    Un4seen.Bass.Bass.BASS_StreamFree(stream);
                }

                LoadWaveformCompletedEventHandler handler = completed;
                if (handler != null)
                {
                    handler(null, new LoadWaveformCompletedEventArgs(result, errorCode));
                }
            }

            public static void CancelAnalysis()
            {
                // Only raises the flag; both passes in GetAudioWaveformLevels check it once per
                // frame.
                isCancel = true;
            }

            public static void DisposeBass()
            {
                Bass.BASS_Stop();
                Bass.BASS_Free();
            }
        }

        #endregion 内部类WaveformHelper静态类

        #region 内部类WaveformPaintHelper静态类

        private class WaveformPaintHelper
        {
            /// <summary>
            /// Needle positions that the cached selected strip was cut for.
            /// </summary>
            private static float CurLeftCutViewX = 0;
            private static float CurRightCutViewX = 0;
            /// <summary>
            /// Cached outline points of the top and bottom waveform polygons, reused on later
            /// builds until Init clears them.
            /// </summary>
            private static List<PointF> allTopPtList;
            private static List<PointF> allBottomPtList;

            /// <summary>
            /// The unselected image. It also marks a completed load: the control's paint and mouse
            /// code treat null as no waveform.
            /// </summary>
            public static Bitmap NormalWaveform { get; private set; }

            /// <summary>
            /// The whole waveform drawn in the selected colors; GetSelectedBitmap cuts the part
            /// between the needles from it.
            /// </summary>
            private static Bitmap SelectedFullWaveform { get; set; }

            public static Bitmap SelectedWaveform { get; private set; }

            public static void Init()
            {
                // Drops all cached images and outlines. It is called for each new load and for
                // each of the four waveform color changes.
                CurLeftCutViewX = 0;
                CurRightCutViewX = 0;
                if (NormalWaveform != null)
                {
                    NormalWaveform.Dispose();
                    NormalWaveform = null;
                }

                if (SelectedFullWaveform != null)
                {
                    SelectedFullWaveform.Dispose();
                    SelectedFullWaveform = null;
                }

                if (SelectedWaveform != null)
                {
                    SelectedWaveform.Dispose();
                    SelectedWaveform = null;
                }

                if (allTopPtList != null)
                {
                    allTopPtList.Clear();
                    allTopPtList = null;
                }

                if (allBottomPtList != null)
                {
                    allBottomPtList.Clear();
                    allBottomPtList = null;
                }
            }

            //获取已进行铃音选择对应的波形图
            public static Bitmap GetSelectedBitmap(float leftCutViewX, float rightCutViewX, int cpViewTopWidth, int waveformHeight)
            {
                // Reuses the strip while both needle positions match exactly.
                if (SelectedWaveform != null && CurLeftCutViewX == leftCutViewX && CurRightCutViewX == rightCutViewX)
                {
                    return SelectedWaveform;
                }

                CurLeftCutViewX = leftCutViewX;
                CurRightCutViewX = rightCutViewX;
                if (SelectedWaveform != null)
                {
                    SelectedWaveform.Dispose();
                    SelectedWaveform = null;
                }

                //画图大小，一般和绘显示图大小相同
                SelectedWaveform = new Bitmap(SelectedFullWaveform.Width, waveformHeight);
                // The strip is as large as the full image and transparent. Only the band between
                // the needles is copied into it, at the same place, so it can be drawn over the
                // normal image at a single origin.
                using (Graphics g = Graphics.FromImage(SelectedWaveform))
                {
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    g.Clear(Color.Transparent);
                    // Control X is shifted by half a head width into bitmap X, and the copied
                    // width is the distance between the needles.
                    RectangleF srcRect = new RectangleF(leftCutViewX - cpViewTopWidth / 2f, 0, rightCutViewX - leftCutViewX, waveformHeight);
                    RectangleF dstRect = new RectangleF(leftCutViewX - cpViewTopWidth / 2f, 0, rightCutViewX - leftCutViewX, waveformHeight);
                    g.DrawImage(SelectedFullWaveform, dstRect, srcRect, GraphicsUnit.Pixel);
                    g.Dispose();
                }

                return SelectedWaveform;
            }

            //由delegate调用
            public static void CreateWaveformImage(int width, int height, float peakValue, int numFullRenderFrames, float[] leftLevelArr, float[] rightLevelArr, float leftCutViewX, float rightCutViewX, WaveformControl owner)
            {
                // Arguments are checked before drawing; a failed check throws ArgumentException
                // back to the caller in OnLoadCompleted.
                if (width <= 0)
                {
                    throw new ArgumentException("Width is not positive.", "width");
                }

                if (height <= 0)
                {
                    throw new ArgumentException("Height is not positive.", "height");
                }

                if (leftLevelArr.Length != rightLevelArr.Length)
                {
                    throw new ArgumentException("Left and right level array is not of the same length.", "rightRenderLevelArr");
                }

                CreateHorizontalWaveformImage(width, height, peakValue, numFullRenderFrames, leftLevelArr, rightLevelArr, leftCutViewX, rightCutViewX, owner);
            }

            private static void CreateHorizontalWaveformImage(int width, int height, float peakValue, int numFullRenderFrames, float[] leftLevelArr, float[] rightLevelArr, float leftCutViewX, float rightCutViewX, WaveformControl owner)
            {
                //math
                double equator = (height - 1) / 2;
                Brush normalBackBrush;
                Brush normalWaveformBrush;
                Brush selectedBackBrush;
                Brush selectedWaveformBrush;

                // Outline points are built only when none are cached.
                if (allTopPtList == null || allTopPtList.Count == 0)
                {
                    allTopPtList = new List<PointF>();
                    allBottomPtList = new List<PointF>();
                    int totalLevels = leftLevelArr.Length;
                    // hasSpace means bucketing produced fewer bars than planned. The outline then
                    // ends at the last bar rather than the right edge, and the peak is floored at
                    // 1.
                    bool hasSpace = totalLevels < numFullRenderFrames;
                    // Bars share the width evenly, and each point sits at its bar's centre, (i +
                    // 0.5) times the bar width. Example: 400 px over 600 bars puts bar 0 at x
                    // 0.33.
                    double eachLevelWidth = 1.0 * width / numFullRenderFrames;
                    double halfLineWidth = height / 2.0;
                    if (hasSpace)
                    {
                        peakValue = Math.Max(1, peakValue);
                    }

                    // A silent file has a peak of zero, which is raised to 1 so the division stays
                    // finite.
                    if (peakValue == 0)
                    {
                        peakValue = 1;
                    }
                    PointF ptF00 = new PointF(0, (float)equator);
                    PointF ptF10 = new PointF(0, (float)equator);
                    allTopPtList.Add(ptF00);
                    allBottomPtList.Add(ptF10);
                    double value = -1;

                    for (var i = 0; i < totalLevels; i++)
                    {
                        value = (i * eachLevelWidth + (i + 1) * eachLevelWidth) / 2;
                        // Each level is scaled against the peak onto half the band height: the
                        // left channel rises above the centre line and the right channel drops
                        // below it. Example: half the peak in a 150 px band lands 37.5 px from the
                        // centre line at 74.
                        double leftGap = 1.0 * leftLevelArr[i] / peakValue * halfLineWidth; //leftGap
                        double rightGap = 1.0 * rightLevelArr[i] / peakValue * halfLineWidth;

                        PointF ptF01 = new PointF((float)value, (float)(equator - leftGap));
                        PointF ptF11 = new PointF((float)value, (float)(equator + rightGap));
                        allTopPtList.Add(ptF01);
                        allBottomPtList.Add(ptF11);
                    }

                    PointF ptF02;
                    PointF ptF12;
                    if (hasSpace)
                    {
                        ptF02 = new PointF((float)value, (float)equator);
                        ptF12 = new PointF((float)value, (float)equator);
                    }
                    else
                    {
                        ptF02 = new PointF(width - 1, (float)equator);
                        ptF12 = new PointF(width - 1, (float)equator);
                    }

                    allTopPtList.Add(ptF02);
                    allBottomPtList.Add(ptF12);
                    // Both polygons close back on their starting point at the left end of the
                    // centre line.
                    allTopPtList.Add(ptF00);
                    allBottomPtList.Add(ptF10);
                }

                normalBackBrush = new SolidBrush(owner.NormalBackColor);
                normalWaveformBrush = new SolidBrush(owner.NormalWFColor);
                selectedBackBrush = new SolidBrush(owner.SelectedBackColor);
                selectedWaveformBrush = new SolidBrush(owner.SelectedWFColor);
                //画未选择图片
                NormalWaveform = new Bitmap(width, height);
                using (Graphics g = Graphics.FromImage(NormalWaveform))
                {
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    g.FillRectangle(normalBackBrush, new RectangleF(0, 0, width, height));
                    g.FillPolygon(normalWaveformBrush, allTopPtList.ToArray(), FillMode.Alternate);
                    g.FillPolygon(normalWaveformBrush, allBottomPtList.ToArray(), FillMode.Alternate);
                    g.FillRectangle(normalWaveformBrush, 0, (float)(equator - 0.5), width, 1);
                }

                //画选择图片
                SelectedFullWaveform = new Bitmap(width, height);
                using (Graphics g = Graphics.FromImage(SelectedFullWaveform))
                {
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    g.FillRectangle(selectedBackBrush, new RectangleF(0, 0, width, height));
                    g.FillPolygon(selectedWaveformBrush, allTopPtList.ToArray(), FillMode.Alternate);
                    g.FillPolygon(selectedWaveformBrush, allBottomPtList.ToArray(), FillMode.Alternate);
                    g.FillRectangle(selectedWaveformBrush, 0, (float)(equator - 0.5), width, 1);
                }
            }
        }

        #endregion 内部类WaveformPaintHelper静态类

        /// <summary>
        /// Hit-test targets; Other means there is no draggable part under the cursor.
        /// </summary>
        private enum MousePositionKind
        {
            MouseInLeftCutRect,
            MouseInRightCutRect,
            MouseInCuttingRect,
            MouseInPlayViewRect,
            Other
        }
    }
}
