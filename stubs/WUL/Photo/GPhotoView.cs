// Stands for WUL.Ctrls.GPhotoView, the UI library's thumbnail list: GPhotoItem tiles in a grid (or rows in details view), with thumbnails built on a background thread.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace WUL.Forms
{
    // Preset thumbnail sizes (see GPhotoView.ThumbnailSize).
    public enum ThumbnailSize
    {
        Size32,
        Size48,
        _72x72,
        Small,
        Medium,
        Big,
        ThumbMedia,
        MediaPreviewList,
    }
}

namespace WUL.Ctrls
{
    using ThumbnailSize = WUL.Forms.ThumbnailSize;

    public enum GPhotoSizeMode
    {
        Normal,
        ActualSize,
        Zoom,
        Thumbnails,
        _32bit_KeepAspectLayout,
        KeepAspect,
    }

    public class GPhotoView : GCustomListView
    {
        readonly Queue<GPhotoItem> thumbQueue = new Queue<GPhotoItem>();
        Thread thumbThread;
        ThumbnailSize thumbnailSize = ThumbnailSize.Medium;
        Size thumbSize = new Size(128, 128);
        Size iconSpacing = new Size(8, 8);

        public GPhotoView()
            : base(View.LargeIcon)
        {
            LargeImageList = new ImageList();
            SmallImageList = new ImageList();
        }

        public new GPhotoItemCollection Items
        {
            get { return (GPhotoItemCollection)base.Items; }
        }

        protected override GCustomListItemCollection CreateItemCollection()
        {
            return new GPhotoItemCollection(this);
        }

        public event EventHandler SelectedValueChanged;
        public event LabelEditEventHandler AfterLabelEdit;

        public ThumbnailSize ThumbnailSize
        {
            get { return thumbnailSize; }
            set
            {
                thumbnailSize = value;
                int side;
                switch (value)
                {
                    case ThumbnailSize.Size32: side = 32; break;
                    case ThumbnailSize.Size48: side = 48; break;
                    case ThumbnailSize._72x72: side = 72; break;
                    case ThumbnailSize.Small: side = 96; break;
                    case ThumbnailSize.Big: side = 160; break;
                    case ThumbnailSize.ThumbMedia: side = 120; break;
                    case ThumbnailSize.MediaPreviewList: side = 100; break;
                    default: side = 128; break;
                }
                ThumbSize = new Size(side, side);
            }
        }

        public Size ThumbSize
        {
            get { return thumbSize; }
            set
            {
                thumbSize = value;
                ItemsChanged();
            }
        }

        // Gap between tiles.
        public Size IconSpacing
        {
            get { return iconSpacing; }
            set
            {
                iconSpacing = value;
                ItemsChanged();
            }
        }

        public GPhotoSizeMode SizeMode { get; set; }

        // Selected tiles get a highlight frame round their picture.
        public bool BorderSelect { get; set; }

        public Color OutlineColor { get; set; } = Color.FromArgb(220, 220, 220);

        public string ErrorPhotoSkin { get; set; }

        // The picture shown by items without a thumbnail and without a cover of their own.
        public string CoverSkin { get; set; }

        // Items without a thumbnail show the cover, also after a failed build.
        public bool AlwaysShowCover { get; set; }

        public bool HideLabels { get; set; }

        public bool DisposeRemovedItem { get; set; }

        public bool Sorted { get; set; }

        public bool FullZebras { get; set; }

        public ImageList LargeImageList { get; set; }

        public ImageList SmallImageList { get; set; }

        // The size of one tile: the thumbnail plus a caption line (none with HideLabels); a details row in details view.
        public Size ItemSize
        {
            get
            {
                if (View == View.Details)
                    return new Size(ItemsArea.Width, FixedItemSize > 0 ? FixedItemSize : Items.Count > 0 ? Items[0].Height : Font.Height + 8);
                return new Size(thumbSize.Width, thumbSize.Height + (HideLabels ? 0 : Font.Height + 6));
            }
        }

        // How many tiles fit in one row.
        public int GetSlotCount()
        {
            if (View == View.Details)
                return 1;
            Rectangle area = ItemsArea;
            int usable = area.Width - Padding.Horizontal + iconSpacing.Width;
            return Math.Max(1, usable / Math.Max(1, ItemSize.Width + iconSpacing.Width));
        }

        protected override int LayoutItems(Rectangle area, int scrollOffset)
        {
            if (View == View.Details)
                return base.LayoutItems(area, scrollOffset);
            Header.Visible = false;
            int x = Padding.Left, y = Padding.Top, rowHeight = 0;
            Size size = ItemSize;
            foreach (GCustomListItem item in Items)
            {
                if (!item.Visible)
                    continue;
                if (x > Padding.Left && x + size.Width > area.Width - Padding.Right)
                {
                    x = Padding.Left;
                    y += rowHeight + iconSpacing.Height;
                    rowHeight = 0;
                }
                item.SetBounds(area.X + x, area.Y + y - scrollOffset, size.Width, size.Height);
                x += size.Width + iconSpacing.Width;
                rowHeight = Math.Max(rowHeight, size.Height);
            }
            return y + rowHeight + Padding.Bottom;
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            SelectedValueChanged?.Invoke(this, e);
        }

        protected override void OnItemAdded(GCustomListItem item)
        {
            base.OnItemAdded(item);
            GPhotoItem photo = item as GPhotoItem;
            if (photo != null && photo.IsHandleCreated)
                QueueThumbnail(photo);
        }

        protected override void OnItemRemoved(GCustomListItem item)
        {
            base.OnItemRemoved(item);
            if (DisposeRemovedItem)
                item.Dispose();
        }

        internal void RaiseAfterLabelEdit(LabelEditEventArgs e)
        {
            AfterLabelEdit?.Invoke(this, e);
        }

        // Hands the item to the thumbnail thread, which calls its BuildThumbnail().
        internal void QueueThumbnail(GPhotoItem item)
        {
            lock (thumbQueue)
            {
                if (thumbQueue.Contains(item))
                    return;
                thumbQueue.Enqueue(item);
                if (thumbThread == null)
                {
                    thumbThread = new Thread(ThumbLoop);
                    thumbThread.IsBackground = true;
                    thumbThread.Name = "GPhotoView thumbnails";
                    thumbThread.Start(thumbThread);
                }
                Monitor.PulseAll(thumbQueue);
            }
        }

        // Drops the pending thumbnails and ends the thumbnail thread (a later item starts a new one).
        public void KillThumbThread()
        {
            lock (thumbQueue)
            {
                thumbQueue.Clear();
                thumbThread = null;
                Monitor.PulseAll(thumbQueue);
            }
        }

        void ThumbLoop(object self)
        {
            while (true)
            {
                GPhotoItem item;
                lock (thumbQueue)
                {
                    while (thumbQueue.Count == 0 && thumbThread == self)
                        Monitor.Wait(thumbQueue);
                    if (thumbThread != self)
                        return;
                    item = thumbQueue.Dequeue();
                }
                if (item.IsDisposed || item.Owner != this)
                    continue;
                try
                {
                    item.RunBuildThumbnail();
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("GPhotoView thumbnail: " + ex.Message);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                KillThumbThread();
            base.Dispose(disposing);
        }
    }

    // The items of a GPhotoView; the indexer gives them as photo items.
    public class GPhotoItemCollection : GCustomListItemCollection
    {
        public GPhotoItemCollection(GPhotoView owner)
            : base(owner)
        {
        }

        public new GPhotoItem this[int index]
        {
            get { return (GPhotoItem)base[index]; }
        }
    }
}
