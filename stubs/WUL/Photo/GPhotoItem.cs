// Stands for WUL.Ctrls.GPhotoItem, the UI library's thumbnail tile (a list row in details view): picture from FileName or BuildThumbnail(Image), cover or placeholder otherwise, in-place label editing.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using WUL.Engine;
using WUL.Forms;

namespace WUL.Ctrls
{
    public class GPhotoItem : GCustomListViewItem
    {
        readonly object thumbLock = new object();
        Image thumbnail;
        bool thumbError;
        LabelEditor labelEditor;
        string coverSkin;

        public GPhotoItem()
        {
        }

        public GPhotoItem(string text)
        {
            Text = text;
        }

        public string CoverSkin
        {
            get { return coverSkin; }
            set
            {
                coverSkin = value;
                Invalidate();
            }
        }

        // The image file the thumbnail is built from.
        public string FileName { get; set; }

        public long FileSize { get; set; }

        public bool IsEditing
        {
            get { return labelEditor != null; }
        }

        GPhotoView PhotoView
        {
            get { return Owner as GPhotoView; }
        }

        Size ThumbSize
        {
            get
            {
                Size s = PhotoView == null ? new Size(96, 96) : PhotoView.ThumbSize;
                return new Size(Math.Max(1, Math.Min(s.Width, Width)), Math.Max(1, Math.Min(s.Height, Height)));
            }
        }

        bool LabelsShown
        {
            get { return PhotoView == null || !PhotoView.HideLabels; }
        }

        // Where the picture and the caption sit in large-icon view (item coordinates); empty in other views for the icon.
        public Rectangle GetPortionRect(ItemBoundsPortion portion)
        {
            if (View == View.Details)
                return portion == ItemBoundsPortion.Icon ? Rectangle.Empty : ClientRectangle;
            Size ts = ThumbSize;
            int labelHeight = LabelsShown ? Font.Height + 6 : 0;
            int iconHeight = Math.Max(0, Math.Min(ts.Height, Height - labelHeight));
            Rectangle icon = new Rectangle((Width - ts.Width) / 2, Math.Max(0, (Height - labelHeight - iconHeight) / 2), ts.Width, iconHeight);
            Rectangle label = new Rectangle(2, Height - labelHeight, Math.Max(0, Width - 4), labelHeight);
            switch (portion)
            {
                case ItemBoundsPortion.Icon:
                    return icon;
                case ItemBoundsPortion.Label:
                    return label;
                case ItemBoundsPortion.ItemOnly:
                    return Rectangle.Union(icon, label);
                default:
                    return ClientRectangle;
            }
        }

        // Loads the picture from FileName (runs on the owner's thumbnail thread).
        protected virtual void BuildThumbnail()
        {
            string file = FileName;
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
                return;
            try
            {
                using (FileStream stream = File.OpenRead(file))
                using (Image image = Image.FromStream(stream))
                    BuildThumbnail(image);
            }
            catch (Exception)
            {
                BuildThumbnailError();
            }
        }

        // Makes the thumbnail from the image (scaled to the owner's thumbnail size, aspect kept); the image stays the caller's.
        protected virtual void BuildThumbnail(Image image)
        {
            if (image == null)
                return;
            Size box = ThumbSize;
            double scale = Math.Min(1.0, Math.Min((double)box.Width / image.Width, (double)box.Height / image.Height));
            Size size = new Size(Math.Max(1, (int)(image.Width * scale)), Math.Max(1, (int)(image.Height * scale)));
            Bitmap thumb = new Bitmap(size.Width, size.Height);
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(thumb))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(image, new Rectangle(Point.Empty, size));
            }
            Image old;
            lock (thumbLock)
            {
                old = thumbnail;
                thumbnail = thumb;
                thumbError = false;
            }
            if (old != null)
                old.Dispose();
            Redraw();
        }

        // The thumbnail could not be made: the error picture (or the cover) shows.
        protected void BuildThumbnailError()
        {
            lock (thumbLock)
                thumbError = true;
            Redraw();
        }

        // Drops the thumbnail and builds it again.
        protected void RebuildThumb()
        {
            Image old;
            lock (thumbLock)
            {
                old = thumbnail;
                thumbnail = null;
                thumbError = false;
            }
            if (old != null)
                old.Dispose();
            if (PhotoView != null && IsHandleCreated)
                PhotoView.QueueThumbnail(this);
            Redraw();
        }

        internal void RunBuildThumbnail()
        {
            BuildThumbnail();
        }

        void Redraw()
        {
            if (CanInvoke)
                SafeBeginInvoke(new MethodInvoker(Invalidate));
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            if (PhotoView != null)
                PhotoView.QueueThumbnail(this);
        }

        protected override void OnViewChanged(EventArgs e)
        {
            base.OnViewChanged(e);
            Invalidate();
        }

        // Draws the thumbnail, else the error picture or the cover, else a blank placeholder, inside rect less padding.
        protected void OnPaintIconImage(SkinPaintEventArgs e, Rectangle rect, Padding padding)
        {
            rect = new Rectangle(rect.X + padding.Left, rect.Y + padding.Top, Math.Max(0, rect.Width - padding.Horizontal), Math.Max(0, rect.Height - padding.Vertical));
            GPhotoView view = PhotoView;
            lock (thumbLock)
            {
                Image picture = thumbnail;
                if (picture == null)
                {
                    string skin = thumbError && (view == null || !view.AlwaysShowCover) && view != null && !string.IsNullOrEmpty(view.ErrorPhotoSkin)
                        ? view.ErrorPhotoSkin
                        : !string.IsNullOrEmpty(coverSkin) ? coverSkin : view == null ? null : view.CoverSkin;
                    picture = string.IsNullOrEmpty(skin) ? null : SkinEngine.GetImage(skin);
                }
                if (picture == null)
                {
                    using (SolidBrush fill = new SolidBrush(Color.FromArgb(238, 238, 238)))
                        e.Graphics.FillRectangle(fill, rect);
                    return;
                }
                Rectangle target = rect;
                if (view == null || view.SizeMode != GPhotoSizeMode.ActualSize)
                {
                    double scale = Math.Min((double)rect.Width / picture.Width, (double)rect.Height / picture.Height);
                    if (thumbnail != null)
                        scale = Math.Min(1.0, scale);
                    Size size = new Size((int)(picture.Width * scale), (int)(picture.Height * scale));
                    target = new Rectangle(rect.X + (rect.Width - size.Width) / 2, rect.Y + (rect.Height - size.Height) / 2, size.Width, size.Height);
                }
                else
                {
                    target = new Rectangle(rect.X + (rect.Width - picture.Width) / 2, rect.Y + (rect.Height - picture.Height) / 2, picture.Width, picture.Height);
                }
                e.Graphics.DrawImage(picture, target);
            }
        }

        // Large-icon tile: picture, frame and caption; details rows draw their cells.
        protected override void OnPaint(SkinPaintEventArgs e)
        {
            if (View != View.Details)
            {
                Rectangle icon = GetPortionRect(ItemBoundsPortion.Icon);
                OnPaintIconImage(e, icon, Padding.Empty);
                GPhotoView view = PhotoView;
                if (view != null && Selected && view.BorderSelect)
                {
                    using (Pen pen = new Pen(view.HighlightBackColor.IsEmpty ? SystemColors.Highlight : view.HighlightBackColor, 2))
                        e.Graphics.DrawRectangle(pen, Rectangle.Inflate(icon, 1, 1));
                }
                else if (view != null && !view.OutlineColor.IsEmpty && view.OutlineColor.A > 0)
                {
                    using (Pen pen = new Pen(view.OutlineColor))
                        e.Graphics.DrawRectangle(pen, icon);
                }
                if (LabelsShown && !IsEditing)
                    SkinText.Draw(e.Graphics, Text, Font, GetPortionRect(ItemBoundsPortion.Label), ForeColor, Color.Empty, SkinText.Flags(ContentAlignment.MiddleCenter, false, true));
            }
            base.OnPaint(e);
        }

        // Starts editing the caption (or sub-item subItemIndex in details view) with text.
        public void BeginEdit(int subItemIndex, string text)
        {
            if (Owner == null || labelEditor != null)
                return;
            labelEditor = new LabelEditor(Owner, text ?? Text, cancel => FinishEdit(cancel));
            InitLabelEditor(labelEditor.Editor, subItemIndex);
            labelEditor.Show();
            Invalidate();
        }

        // Places the editor (owner coordinates) over the caption or the sub-item.
        protected virtual void InitLabelEditor(GTextBox editor, int subItemIndex)
        {
            Rectangle r = View == View.Details && subItemIndex >= 0 && subItemIndex < SubItems.Count
                ? GetSubItemBounds(subItemIndex)
                : GetPortionRect(ItemBoundsPortion.Label);
            editor.Font = Font;
            int h = Math.Max(r.Height, Font.Height + 6);
            editor.Bounds = new Rectangle(Left + r.X, Top + r.Y + (r.Height - h) / 2, Math.Max(20, r.Width), h);
        }

        public void EndEdit(bool cancel)
        {
            if (labelEditor != null)
                labelEditor.End(cancel);
        }

        public void EndEdit()
        {
            EndEdit(false);
        }

        void FinishEdit(bool cancel)
        {
            string text = labelEditor.Editor.Text;
            labelEditor = null;
            LabelEditEventArgs e = new LabelEditEventArgs(Index, cancel ? null : text);
            if (cancel)
                e.CancelEdit = true;
            OnAfterLabelEdit(e);
            if (!e.CancelEdit && e.Label != null && !IsDisposed)
                Text = e.Label;
            Invalidate();
        }

        // The edit ended (Label is null when cancelled); setting CancelEdit keeps the old caption.
        protected virtual void OnAfterLabelEdit(LabelEditEventArgs e)
        {
            if (PhotoView != null)
                PhotoView.RaiseAfterLabelEdit(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                lock (thumbLock)
                {
                    if (thumbnail != null)
                        thumbnail.Dispose();
                    thumbnail = null;
                }
            }
            base.Dispose(disposing);
        }
    }
}
