// Stands for WUL.Ctrls.GImage, the UI library's picture control: skin or set image, size modes, GIF frames, loading from a file or URL.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using WUL.Engine;
using WUL.Forms;

namespace WUL.Ctrls
{
    public class GImage : GControl, ISupportInitialize
    {
        Image image;
        string imageLocation;
        PictureBoxSizeMode sizeMode = PictureBoxSizeMode.Normal;
        bool animated;
        int animateFrame;
        int stateIndex;
        int loadVersion;
        bool initializing;
        bool loadPending;
        System.Windows.Forms.Timer animateTimer;

        public GImage()
        {
            SetStyle(ControlStyles.Selectable, false);
            TabStop = false;
            Pressable = false;
            InterpolationMode = InterpolationMode.Default;
        }

        public event EventHandler FrameChanged;
        public event AsyncCompletedEventHandler LoadCompleted;

        // The image shown: the one set, else the skin image named by SkinName (and StateIndex).
        public Image Image
        {
            get { return image ?? SkinImage; }
            set
            {
                image = value;
                animateFrame = 0;
                AfterImageChange();
            }
        }

        Image SkinImage
        {
            get
            {
                string name = SkinName;
                if (string.IsNullOrEmpty(name))
                    return null;
                if (stateIndex != 0 && name.IndexOf('(') < 0)
                    name = name + "(" + stateIndex + ")";
                return SkinEngine.GetImage(name);
            }
        }

        public override string SkinName
        {
            get { return base.SkinName; }
            set
            {
                base.SkinName = value;
                AfterImageChange();
            }
        }

        // Whether the skin names an image that exists.
        public bool IsSkinValid
        {
            get { return SkinImage != null; }
        }

        public int StateIndex
        {
            get { return stateIndex; }
            set { stateIndex = value; Invalidate(); }
        }

        public PictureBoxSizeMode SizeMode
        {
            get { return sizeMode; }
            set
            {
                sizeMode = value;
                AfterImageChange();
            }
        }

        public InterpolationMode InterpolationMode { get; set; }

        public Image InitialImage { get; set; }

        public Image ErrorImage { get; set; }

        public bool WaitOnLoad { get; set; }

        // Setting it loads the image from the file or URL (in the background unless WaitOnLoad).
        public string ImageLocation
        {
            get { return imageLocation; }
            set
            {
                imageLocation = value;
                if (initializing)
                    loadPending = true;
                else
                    LoadFromLocation();
            }
        }

        public int AnimateFrameCount
        {
            get
            {
                Image img = Image;
                if (img == null)
                    return 0;
                try
                {
                    return img.FrameDimensionsList.Length == 0 ? 1 : img.GetFrameCount(FrameDimension.Time);
                }
                catch (Exception)
                {
                    return 1;
                }
            }
        }

        public int AnimateFrame
        {
            get { return animateFrame; }
            set
            {
                int count = AnimateFrameCount;
                animateFrame = count <= 1 ? 0 : ((value % count) + count) % count;
                Image img = Image;
                if (img != null && count > 1)
                    img.SelectActiveFrame(FrameDimension.Time, animateFrame);
                Invalidate();
                FrameChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        // Steps through the image's frames while true.
        public bool Animated
        {
            get { return animated; }
            set
            {
                // The frame timer must live on the UI thread: a set from another thread is passed there.
                Form form = FindForm();
                if (form != null && form.IsHandleCreated && form.InvokeRequired)
                {
                    form.BeginInvoke(new MethodInvoker(() => Animated = value));
                    return;
                }
                animated = value;
                if (value && animateTimer == null)
                {
                    animateTimer = new System.Windows.Forms.Timer();
                    animateTimer.Interval = 100;
                    animateTimer.Tick += delegate
                    {
                        if (AnimateFrameCount > 1)
                            AnimateFrame = animateFrame + 1;
                    };
                }
                if (animateTimer != null)
                    animateTimer.Enabled = value;
            }
        }

        // Where the image is drawn in the client area for the current SizeMode.
        public Rectangle ImageRectangle
        {
            get
            {
                Image img = Image;
                Rectangle client = ClientRectangle;
                if (img == null)
                    return client;
                switch (sizeMode)
                {
                    case PictureBoxSizeMode.StretchImage:
                        return client;
                    case PictureBoxSizeMode.CenterImage:
                        return new Rectangle((client.Width - img.Width) / 2, (client.Height - img.Height) / 2, img.Width, img.Height);
                    case PictureBoxSizeMode.Zoom:
                        float scale = Math.Min((float)client.Width / img.Width, (float)client.Height / img.Height);
                        int w = (int)(img.Width * scale), h = (int)(img.Height * scale);
                        return new Rectangle((client.Width - w) / 2, (client.Height - h) / 2, w, h);
                    default:
                        return new Rectangle(0, 0, img.Width, img.Height);
                }
            }
        }

        public void BeginInit()
        {
            initializing = true;
        }

        public void EndInit()
        {
            initializing = false;
            if (loadPending)
            {
                loadPending = false;
                LoadFromLocation();
            }
        }

        // Loads ImageLocation at once, dropping a background load (like PictureBox.Load(); hides the Load event).
        public new void Load()
        {
            Interlocked.Increment(ref loadVersion);
            object result = ReadImage(imageLocation);
            if (result is Exception)
                throw (Exception)result;
            Image = (Image)result;
        }

        // Drops a load still running; LoadCompleted reports it cancelled.
        public void CancelAsync()
        {
            Interlocked.Increment(ref loadVersion);
        }

        void AfterImageChange()
        {
            if (sizeMode == PictureBoxSizeMode.AutoSize && Image != null)
                Size = Image.Size;
            Invalidate();
            Restack();
        }

        bool sunk;
        bool clickable;
        System.Windows.Forms.Control addedOver;

        bool HasArt
        {
            get { return Image != null || HasPaintHandler; }
        }

        // A picture the user clicks (one with a Click handler) keeps the place the designer code gave it.
        public new event EventHandler Click
        {
            add { base.Click += value; clickable = true; Restack(); }
            remove { base.Click -= value; }
        }

        // A picture without art (no image, nothing drawn by a Paint handler) draws nothing over its siblings: an undocked one
        // that is not clicked lies under them, so what it covers shows and takes the clicks; a clicked one lies under the
        // sibling pictures that show art only, so they show. Given art (or docked, or a Click handler), it goes back over
        // the sibling it was added over.
        internal void Restack()
        {
            System.Windows.Forms.Control parent = Parent;
            if (parent == null || IsDisposed)
                return;
            // An image loaded on a worker (ImageLocation) is restacked on the thread of the nearest window made (a form's).
            System.Windows.Forms.Control owner = parent;
            while (owner != null && !owner.IsHandleCreated)
                owner = owner.Parent;
            if (owner == null && Application.OpenForms.Count > 0)
                owner = Application.OpenForms[0];
            if (owner != null && owner.IsHandleCreated && owner.InvokeRequired)
            {
                owner.BeginInvoke(new MethodInvoker(Restack));
                return;
            }
            bool artless = !HasArt && Dock == DockStyle.None;
            bool sink = artless && !clickable;
            if (sink && !sunk)
            {
                int index = parent.Controls.GetChildIndex(this);
                addedOver = index + 1 < parent.Controls.Count ? parent.Controls[index + 1] : null;
                parent.Controls.SetChildIndex(this, parent.Controls.Count - 1);
            }
            else if (!sink && sunk && addedOver != null && addedOver.Parent == parent)
                parent.Controls.SetChildIndex(this, parent.Controls.GetChildIndex(addedOver));
            sunk = sink;
            // Given art, it lets the clicked pictures without art beside it go under it.
            int under = -1;
            foreach (GImage sibling in parent.Controls.OfType<GImage>().ToList())
            {
                if (HasArt && sibling.clickable && !sibling.HasArt && sibling.Dock == DockStyle.None)
                    sibling.Restack();
                else if (artless && clickable && sibling.HasArt)
                    under = Math.Max(under, parent.Controls.GetChildIndex(sibling));
            }
            if (under > parent.Controls.GetChildIndex(this))
                parent.Controls.SetChildIndex(this, under);
        }

        protected override void OnDockChanged(EventArgs e)
        {
            base.OnDockChanged(e);
            Restack();
        }

        protected override void OnParentChanged(EventArgs e)
        {
            sunk = false;
            base.OnParentChanged(e);
        }

        void LoadFromLocation()
        {
            int version = Interlocked.Increment(ref loadVersion);
            string location = imageLocation;
            if (string.IsNullOrEmpty(location))
            {
                Image = null;
                return;
            }
            if (WaitOnLoad)
            {
                FinishLoad(version, location, ReadImage(location));
                return;
            }
            if (InitialImage != null)
                image = InitialImage;
            Invalidate();
            ThreadPool.QueueUserWorkItem(delegate
            {
                object result = ReadImage(location);
                SafeBeginInvoke(new MethodInvoker(() => FinishLoad(version, location, result)));
            });
        }

        static object ReadImage(string location)
        {
            try
            {
                byte[] data;
                Uri uri;
                if (Uri.TryCreate(location, UriKind.Absolute, out uri) && !uri.IsFile)
                {
                    using (WebClient client = new WebClient())
                        data = client.DownloadData(uri);
                }
                else
                {
                    data = File.ReadAllBytes(uri != null && uri.IsFile ? uri.LocalPath : location);
                }
                return Image.FromStream(new MemoryStream(data));
            }
            catch (Exception ex)
            {
                return ex;
            }
        }

        void FinishLoad(int version, string location, object result)
        {
            if (IsDisposed)
                return;
            if (version != loadVersion)
            {
                LoadCompleted?.Invoke(this, new AsyncCompletedEventArgs(null, true, location));
                return;
            }
            Exception error = result as Exception;
            Image = error == null ? (Image)result : ErrorImage;
            LoadCompleted?.Invoke(this, new AsyncCompletedEventArgs(error, false, location));
        }

        protected override void OnPaint(SkinPaintEventArgs e)
        {
            Image img = Image;
            if (img != null)
            {
                e.Graphics.InterpolationMode = InterpolationMode;
                e.Graphics.DrawImage(img, ImageRectangle);
            }
            base.OnPaint(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && animateTimer != null)
            {
                animateTimer.Dispose();
                animateTimer = null;
            }
            base.Dispose(disposing);
        }
    }
}
