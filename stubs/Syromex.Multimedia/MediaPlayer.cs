// Stand-in for the maker's Syromex.Multimedia library (not in the repo): the media player.
// There is no sound or video device here: the player reads the file's length and picture size
// with TagLibSharp and plays by letting its clock run, raising the same events as a real player.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Syromex.Multimedia
{
    public enum MediaPlayerStatus
    {
        Closed,
        Opened,
        Playing,
        Paused,
        Stopped,
    }

    /// <summary>Decoder model of the media libraries (as their COM interface names it).</summary>
    public enum DEC_MODEL
    {
        INDEPENDENT,
        __MIDL___MIDL_itf_VideoDecoder_0000_0002_0002,
    }

    public class MediaPlayerStatusChangedEventArgs : EventArgs
    {
        public MediaPlayerStatusChangedEventArgs(MediaPlayerStatus oldStatus, MediaPlayerStatus newStatus)
        {
            OldStatus = oldStatus;
            NewStatus = newStatus;
        }

        public MediaPlayerStatus OldStatus { get; private set; }

        public MediaPlayerStatus NewStatus { get; private set; }
    }

    public delegate void MediaPlayerStatusChangedEventHandler(object sender, MediaPlayerStatusChangedEventArgs e);

    /// <summary>Picture size and frame rate of the opened video.</summary>
    public class VideoInfo
    {
        public int Width { get; set; }

        public int Height { get; set; }

        public double FrameRate { get; set; }
    }

    /// <summary>A rectangle as Win32 gives it (left, top, right, bottom).</summary>
    public struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public RECT(Rectangle rectangle)
        {
            Left = rectangle.Left;
            Top = rectangle.Top;
            Right = rectangle.Right;
            Bottom = rectangle.Bottom;
        }
    }

    /// <summary>A window the player draws its picture into, made on the owner window.</summary>
    public class MediaPlayerView
    {
        internal readonly Control Window;

        internal MediaPlayerView(IntPtr owner, RECT rect)
        {
            Window = new Control();
            Window.BackColor = Color.Black;
            Window.Bounds = Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
            Window.Parent = Control.FromHandle(owner);
            Hwnd = Window.Handle;
            IsSourceView = true;
        }

        public IntPtr Hwnd { get; private set; }

        /// <summary>True when the view shows the picture at its source size.</summary>
        public bool IsSourceView { get; set; }
    }

    /// <summary>The views of a player.</summary>
    public class MediaPlayerViewCollection
    {
        private readonly List<MediaPlayerView> views = new List<MediaPlayerView>();

        public MediaPlayerView Add(IntPtr owner, RECT rect)
        {
            var view = new MediaPlayerView(owner, rect);
            views.Add(view);
            return view;
        }

        public void Remove(MediaPlayerView view)
        {
            if (views.Remove(view))
                view.Window.Dispose();
        }
    }

    public class MediaPlayer : IDisposable
    {
        private const int TickMs = 200;

        // The tags hold no frame rate, so the common 25 frames a second is assumed.
        private const double AssumedFrameRate = 25;
        private readonly System.Timers.Timer clock = new System.Timers.Timer(TickMs);
        private readonly MediaPlayerViewCollection views = new MediaPlayerViewCollection();
        private MediaPlayerStatus status = MediaPlayerStatus.Closed;
        private double playTime;

        public MediaPlayer()
        {
            clock.Elapsed += (s, e) => Tick();
            Volume = 100;
        }

        public event MediaPlayerStatusChangedEventHandler StatusChanged;

        public event ProgressChangedEventHandler ProgressChanged;

        public event EventHandler Completed;

        public MediaPlayerStatus Status
        {
            get { return status; }
        }

        public bool IsPlayingOrPause
        {
            get { return status == MediaPlayerStatus.Playing || status == MediaPlayerStatus.Paused; }
        }

        public string FileName { get; private set; }

        /// <summary>Length of the opened media in seconds.</summary>
        public double PlayLength { get; private set; }

        /// <summary>Position in seconds.</summary>
        public double PlayTime
        {
            get { return playTime; }
        }

        public VideoInfo VideoInfo { get; private set; }

        public int Volume { get; set; }

        public bool Mute { get; set; }

        public MediaPlayerViewCollection Views
        {
            get { return views; }
        }

        /// <summary>Opens the file; false when it cannot be read as media.</summary>
        public bool OpenFile(string fileName)
        {
            Close();
            try
            {
                using (TagLib.File file = TagLib.File.Create(fileName))
                {
                    PlayLength = file.Properties.Duration.TotalSeconds;
                    VideoInfo = file.Properties.VideoWidth > 0
                        ? new VideoInfo { Width = file.Properties.VideoWidth, Height = file.Properties.VideoHeight, FrameRate = AssumedFrameRate }
                        : null;
                }
            }
            catch (Exception)
            {
                return false;
            }
            FileName = fileName;
            playTime = 0;
            SetStatus(MediaPlayerStatus.Opened);
            return true;
        }

        public void Play()
        {
            if (FileName == null)
                return;
            if (status == MediaPlayerStatus.Stopped)
                playTime = 0;
            clock.Start();
            SetStatus(MediaPlayerStatus.Playing);
        }

        public void Pause()
        {
            if (status != MediaPlayerStatus.Playing)
                return;
            clock.Stop();
            SetStatus(MediaPlayerStatus.Paused);
        }

        public void Resume()
        {
            if (status == MediaPlayerStatus.Paused)
                Play();
        }

        public void Stop()
        {
            if (FileName == null)
                return;
            clock.Stop();
            playTime = 0;
            SetStatus(MediaPlayerStatus.Stopped);
        }

        public void Close()
        {
            clock.Stop();
            if (FileName == null)
                return;
            FileName = null;
            PlayLength = 0;
            VideoInfo = null;
            playTime = 0;
            SetStatus(MediaPlayerStatus.Closed);
        }

        /// <summary>Moves to the given second.</summary>
        public void Seek(double seconds, bool accurate)
        {
            playTime = Math.Max(0, Math.Min(seconds, PlayLength));
            OnProgressChanged();
        }

        public void SyncSeek(double seconds, bool accurate)
        {
            Seek(seconds, accurate);
        }

        /// <summary>Steps one frame forward.</summary>
        public void SyncForward()
        {
            Seek(playTime + 1.0 / (VideoInfo != null ? VideoInfo.FrameRate : AssumedFrameRate), true);
        }

        /// <summary>Redraws the views; there is no picture to draw here.</summary>
        public void Update(bool wait)
        {
        }

        public void Dispose()
        {
            Close();
            clock.Dispose();
        }

        private void Tick()
        {
            if (status != MediaPlayerStatus.Playing)
                return;
            playTime = Math.Min(playTime + TickMs / 1000.0, PlayLength);
            OnProgressChanged();
            if (playTime >= PlayLength)
            {
                clock.Stop();
                SetStatus(MediaPlayerStatus.Stopped);
                Completed?.Invoke(this, EventArgs.Empty);
            }
        }

        private void OnProgressChanged()
        {
            int percent = PlayLength > 0 ? (int)(playTime * 100 / PlayLength) : 0;
            ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(percent, null));
        }

        private void SetStatus(MediaPlayerStatus newStatus)
        {
            MediaPlayerStatus old = status;
            status = newStatus;
            if (old != newStatus)
                StatusChanged?.Invoke(this, new MediaPlayerStatusChangedEventArgs(old, newStatus));
        }
    }
}
