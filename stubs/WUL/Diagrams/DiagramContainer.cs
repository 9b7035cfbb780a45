// Stands for WUL.Diagrams, the UI library's diagram surface: a zoomable page (DiagramContainer) holding movable, resizable DiagramItem frames.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using WUL.Ctrls;

namespace WUL.Diagrams
{
    using Graphics = System.Drawing.Graphics;

    public struct PointFx
    {
        public PointFx(float x, float y)
        {
            X = x;
            Y = y;
        }

        public PointFx(int x, int y)
            : this((float)x, (float)y)
        {
        }

        public float X { get; set; }

        public float Y { get; set; }

        public static implicit operator PointF(PointFx p)
        {
            return new PointF(p.X, p.Y);
        }

        public static implicit operator PointFx(PointF p)
        {
            return new PointFx(p.X, p.Y);
        }
    }

    public class DiagramPaintEventArgs : EventArgs
    {
        public DiagramPaintEventArgs(Graphics graphics, Rectangle clipRectangle)
        {
            Graphics = graphics;
            ClipRectangle = clipRectangle;
        }

        // Draws in diagram units (the page's zoom and offset are applied).
        public Graphics Graphics { get; private set; }

        public Rectangle ClipRectangle { get; private set; }
    }

    public class DiagramItemDragEventArgs : EventArgs
    {
        public DiagramItemDragEventArgs(DiagramItem sender)
        {
            Sender = sender;
        }

        // The item that was moved or resized.
        public DiagramItem Sender { get; private set; }
    }

    public delegate void DragDiagramItemHandler(object sender, DiagramItemDragEventArgs args);

    // A rectangle on the diagram, in diagram units.
    public class DiagramItem : IDisposable
    {
        RectangleF bounds = new RectangleF(0, 0, 50, 50);

        public DiagramItem()
        {
            Resizable = true;
            MinimumSize = new SizeF(1, 1);
        }

        internal DiagramContainer Container { get; set; }

        public RectangleF Bounds
        {
            get { return bounds; }
            set
            {
                bounds = value;
                Redraw();
            }
        }

        public PointFx Location
        {
            get { return new PointFx(bounds.X, bounds.Y); }
            set { Bounds = new RectangleF(value.X, value.Y, bounds.Width, bounds.Height); }
        }

        public SizeF Size
        {
            get { return bounds.Size; }
            set { Bounds = new RectangleF(bounds.Location, value); }
        }

        public float Left
        {
            get { return bounds.Left; }
        }

        public float Top
        {
            get { return bounds.Top; }
        }

        public float Width
        {
            get { return bounds.Width; }
        }

        public float Height
        {
            get { return bounds.Height; }
        }

        public bool Selected { get; set; }

        public bool Rotatable { get; set; }

        // Resizing keeps the width:height ratio.
        public bool KeepRatio { get; set; }

        public bool Resizable { get; set; }

        public SizeF MinimumSize { get; set; }

        void Redraw()
        {
            if (Container != null)
                Container.Invalidate();
        }

        public void Dispose()
        {
            Container = null;
        }
    }

    public class DiagramItemCollection : Collection<DiagramItem>
    {
        readonly DiagramContainer owner;

        internal DiagramItemCollection(DiagramContainer owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, DiagramItem item)
        {
            base.InsertItem(index, item);
            item.Container = owner;
            owner.Invalidate();
        }

        protected override void RemoveItem(int index)
        {
            this[index].Container = null;
            base.RemoveItem(index);
            owner.Invalidate();
        }

        protected override void ClearItems()
        {
            foreach (DiagramItem item in this)
                item.Container = null;
            base.ClearItems();
            owner.Invalidate();
        }
    }

    // A page of DiagramSize diagram units, drawn at Zoom and centred; items are selected, moved and resized with the mouse.
    public class DiagramContainer : GScrollableControl
    {
        const int HandleSize = 6;
        readonly DiagramItemCollection items;
        Size diagramSize = new Size(100, 100);
        float zoom = 1F;
        Color fillColor = Color.Gray;
        DiagramItem dragItem;
        int dragHandle = -1;
        PointF dragStart;
        RectangleF dragStartBounds;

        public DiagramContainer()
        {
            items = new DiagramItemCollection(this);
            SelectedFrameColor = Color.DodgerBlue;
            MultiSelect = true;
            BackColor = Color.White;
        }

        public event DragDiagramItemHandler DragItem;

        public DiagramItemCollection Items
        {
            get { return items; }
        }

        public Size DiagramSize
        {
            get { return diagramSize; }
            set
            {
                diagramSize = value;
                Invalidate();
            }
        }

        // The page in diagram units.
        public Rectangle DrawRectangle
        {
            get { return new Rectangle(Point.Empty, diagramSize); }
        }

        public float Zoom
        {
            get { return zoom; }
            set
            {
                zoom = value > 0 ? value : 1F;
                Invalidate();
            }
        }

        // Colour round the page.
        public Color FillColor
        {
            get { return fillColor; }
            set
            {
                fillColor = value;
                Invalidate();
            }
        }

        public Color SelectedFrameColor { get; set; }

        public bool AutoFit { get; set; }

        public bool MultiSelect { get; set; }

        public bool MultiHandlable { get; set; }

        // Items may be moved past the page edge.
        public bool OutRangable { get; set; }

        public bool DragScroll { get; set; }

        public bool Designing { get; set; }

        public float DiagramFromPixel(float pixels)
        {
            return pixels / zoom;
        }

        // Where diagram point (0,0) is drawn, in client pixels.
        PointF Origin
        {
            get
            {
                float x = Math.Max(0, (ClientSize.Width - diagramSize.Width * zoom) / 2) + AutoScrollPosition.X;
                float y = Math.Max(0, (ClientSize.Height - diagramSize.Height * zoom) / 2) + AutoScrollPosition.Y;
                return new PointF(x, y);
            }
        }

        PointF ToDiagram(Point p)
        {
            PointF o = Origin;
            return new PointF((p.X - o.X) / zoom, (p.Y - o.Y) / zoom);
        }

        // Draws the page background (white page over the fill colour).
        protected virtual void PaintBackground(DiagramPaintEventArgs args)
        {
            using (SolidBrush page = new SolidBrush(BackColor))
                args.Graphics.FillRectangle(page, DrawRectangle);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            using (SolidBrush fill = new SolidBrush(fillColor))
                e.Graphics.FillRectangle(fill, ClientRectangle);
        }

        protected override void OnPaint(WUL.Forms.SkinPaintEventArgs e)
        {
            Graphics g = e.Graphics;
            GraphicsState state = g.Save();
            PointF o = Origin;
            g.TranslateTransform(o.X, o.Y);
            g.ScaleTransform(zoom, zoom);
            PaintBackground(new DiagramPaintEventArgs(g, e.ClipRectangle));
            foreach (DiagramItem item in items)
            {
                if (!item.Selected)
                    continue;
                using (Pen pen = new Pen(SelectedFrameColor, DiagramFromPixel(1)))
                    g.DrawRectangle(pen, item.Left, item.Top, item.Width, item.Height);
                if (!item.Resizable)
                    continue;
                float h = DiagramFromPixel(HandleSize);
                using (SolidBrush b = new SolidBrush(SelectedFrameColor))
                    foreach (PointF c in Corners(item.Bounds))
                        g.FillRectangle(b, c.X - h / 2, c.Y - h / 2, h, h);
            }
            g.Restore(state);
            base.OnPaint(e);
        }

        static PointF[] Corners(RectangleF r)
        {
            return new[] { new PointF(r.Left, r.Top), new PointF(r.Right, r.Top), new PointF(r.Right, r.Bottom), new PointF(r.Left, r.Bottom) };
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                PointF p = ToDiagram(e.Location);
                float h = DiagramFromPixel(HandleSize);
                dragItem = null;
                for (int i = items.Count - 1; i >= 0 && dragItem == null; i--)
                {
                    DiagramItem item = items[i];
                    PointF[] corners = Corners(item.Bounds);
                    for (int c = 0; c < 4 && item.Resizable && item.Selected; c++)
                        if (Math.Abs(p.X - corners[c].X) <= h && Math.Abs(p.Y - corners[c].Y) <= h)
                        {
                            dragItem = item;
                            dragHandle = c;
                            break;
                        }
                    if (dragItem == null && item.Bounds.Contains(p))
                    {
                        dragItem = item;
                        dragHandle = -1;
                    }
                }
                if (dragItem != null)
                {
                    if (!MultiSelect)
                        foreach (DiagramItem item in items)
                            item.Selected = item == dragItem;
                    dragItem.Selected = true;
                    dragStart = p;
                    dragStartBounds = dragItem.Bounds;
                    Invalidate();
                }
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (dragItem != null && e.Button == MouseButtons.Left)
            {
                PointF p = ToDiagram(e.Location);
                float dx = p.X - dragStart.X, dy = p.Y - dragStart.Y;
                RectangleF r = dragStartBounds;
                if (dragHandle < 0)
                    r.Offset(dx, dy);
                else
                    r = Resize(r, dragHandle, dx, dy, dragItem);
                if (!OutRangable)
                    r = Clamp(r);
                dragItem.Bounds = r;
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (dragItem != null)
            {
                DiagramItem item = dragItem;
                dragItem = null;
                if (item.Bounds != dragStartBounds)
                    DragItem?.Invoke(this, new DiagramItemDragEventArgs(item));
            }
            base.OnMouseUp(e);
        }

        // Moves corner `corner` by (dx, dy); the opposite corner stays put.
        static RectangleF Resize(RectangleF r, int corner, float dx, float dy, DiagramItem item)
        {
            float left = r.Left, top = r.Top, right = r.Right, bottom = r.Bottom;
            if (corner == 0 || corner == 3) left += dx; else right += dx;
            if (corner == 0 || corner == 1) top += dy; else bottom += dy;
            float w = Math.Max(item.MinimumSize.Width, right - left);
            float h = Math.Max(item.MinimumSize.Height, bottom - top);
            if (item.KeepRatio && r.Height > 0)
            {
                float ratio = r.Width / r.Height;
                if (w / ratio > h)
                    h = w / ratio;
                else
                    w = h * ratio;
            }
            float x = corner == 0 || corner == 3 ? r.Right - w : r.Left;
            float y = corner == 0 || corner == 1 ? r.Bottom - h : r.Top;
            return new RectangleF(x, y, w, h);
        }

        // Keeps the rectangle on the page (shrinking it, ratio kept, when it is larger).
        RectangleF Clamp(RectangleF r)
        {
            float scale = Math.Min(1F, Math.Min(diagramSize.Width / Math.Max(1F, r.Width), diagramSize.Height / Math.Max(1F, r.Height)));
            float w = r.Width * scale, h = r.Height * scale;
            float x = Math.Max(0, Math.Min(r.X, diagramSize.Width - w));
            float y = Math.Max(0, Math.Min(r.Y, diagramSize.Height - h));
            return new RectangleF(x, y, w, h);
        }
    }
}
