// Stands for WUL.Ctrls.GControl, the UI library's root control (a real WinForms control): child list, skin names, paint pipeline, safe invoke, language hook.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WUL.Forms;
using WUL.Localization;

namespace WUL.Ctrls
{
    using Control = System.Windows.Forms.Control;

    public interface IControl
    {
        Control Parent { get; }
        bool Visible { get; }
        bool IsHandleCreated { get; }
    }

    public interface IGControl : IWin32Window
    {
        Rectangle ClientRectangle { get; }
        Rectangle RectangleToScreen(Rectangle r);
    }

    public interface IGControlContainer
    {
        GControlCollection GControls { get; }
        bool Contains(Control control);
        bool IsDisposed { get; }
    }

    public enum GControlStyle
    {
        None,
    }

    public class GControlEventArgs : EventArgs
    {
        public GControlEventArgs(GControl control)
        {
            Control = control;
        }

        public GControl Control { get; private set; }
    }

    public delegate void GControlEventHandler(object sender, GControlEventArgs e);

    public class GControl : UserControl, IGControl, IControl
    {
        static readonly ToolTip toolTips = new ToolTip();

        readonly GControlCollection gcontrols;
        string skinName;
        string backgroundSkin;
        string toolTip;
        bool dockWithMargin;
        Color borderColor = Color.Empty;
        double opacity = 1.0;
        bool visibleCore = true;
        bool hot;
        bool pressed;
        Control watchedParent;

        public GControl()
        {
            gcontrols = new GControlCollection(this);
            Pressable = true;
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            ML.LanguageChanged += ML_LanguageChanged;
        }

        public new event SkinPaintEventHandler Paint;

        internal bool HasPaintHandler
        {
            get { return Paint != null; }
        }
        public event EventHandler LanguageChanged;
        public event GControlEventHandler DragStart;

        [Browsable(false)]
        public GControlCollection GControls
        {
            get { return gcontrols; }
        }

        public virtual string SkinName
        {
            get { return skinName; }
            set { skinName = value; Invalidate(); }
        }

        public virtual string BackgroundSkin
        {
            get { return backgroundSkin; }
            set { backgroundSkin = value; Invalidate(); }
        }

        public string ToolTip
        {
            get { return toolTip; }
            set
            {
                toolTip = value;
                toolTips.SetToolTip(this, value);
            }
        }

        // When docked, the control keeps its Margin free on every side.
        public bool DockWithMargin
        {
            get { return dockWithMargin; }
            set
            {
                dockWithMargin = value;
                if (Parent != null)
                    Parent.PerformLayout();
            }
        }

        public Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; Invalidate(); }
        }

        // 1.0 draws fully; lower values blend the control's own painting with its parent's back colour.
        public double Opacity
        {
            get { return opacity; }
            set { opacity = Math.Max(0, Math.Min(1, value)); Invalidate(); }
        }

        public bool VisibleCore
        {
            get { return visibleCore; }
            set { visibleCore = value; Visible = value; }
        }

        // A pressable control takes mouse presses itself (the host form does not drag the window through it).
        public bool Pressable { get; set; }

        // A G control laid out for font scaling keeps its designed layout: Mono's fonts measure wider than the design
        // font (8x15 for 6x12), which pushed Music's add-playlist button (PlayListFixNodeEx) out of its node.
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            ContainerControl scaler = this.AutoScaleMode == AutoScaleMode.Font ? this : Parent as GControl;
            if (scaler == null || scaler.AutoScaleMode != AutoScaleMode.Font)
                base.ScaleControl(factor, specified);
        }

        public bool Hot
        {
            get { return hot; }
        }

        public bool Pressed
        {
            get { return pressed; }
            set { pressed = value; Invalidate(); }
        }

        public bool CanInvoke
        {
            get { return IsHandleCreated && !IsDisposed && !Disposing; }
        }

        public Control TopControl
        {
            get
            {
                Control c = this;
                while (c.Parent != null)
                    c = c.Parent;
                return c == this ? null : c;
            }
        }

        public IControl TopContainer
        {
            get { return TopControl as IControl; }
        }

        public IntPtr ContainerHandle
        {
            get
            {
                Control top = TopControl;
                return top == null ? IntPtr.Zero : top.Handle;
            }
        }

        // Whether the control can take the focus; unlike Control.CanSelect it can be set.
        public new bool CanSelect
        {
            get { return base.CanSelect; }
            set { SetStyle(ControlStyles.Selectable, value); }
        }

        public object SafeInvoke(Delegate method, params object[] args)
        {
            return SafeInvoker.Invoke(this, method, args);
        }

        public void SafeInvoke(MethodInvoker method)
        {
            SafeInvoker.Invoke(this, method, null);
        }

        public void SafeBeginInvoke(Delegate method, params object[] args)
        {
            SafeInvoker.BeginInvoke(this, method, args);
        }

        public void SafeBeginInvoke(MethodInvoker method)
        {
            SafeInvoker.BeginInvoke(this, method, null);
        }

        // Also safe before the control has a window (then it runs at once).
        public new void BeginInvoke(Delegate method)
        {
            SafeInvoker.BeginInvoke(this, method, null);
        }

        public new void BeginInvoke(Delegate method, params object[] args)
        {
            SafeInvoker.BeginInvoke(this, method, args);
        }

        // The visible child G control under a point given in this control's client coordinates.
        public GControl GetControlAtPoint(Point pt)
        {
            return SafeInvoker.ControlAtPoint(this, pt);
        }

        public Point PointToControl(Control target, Point pt)
        {
            return target.PointToClient(PointToScreen(pt));
        }

        protected virtual void OnLanguageChanged(EventArgs args)
        {
            LanguageChanged?.Invoke(this, args);
        }

        protected virtual void OnDragStart(GControlEventArgs e)
        {
            DragStart?.Invoke(this, e);
        }

        protected virtual void OnParentLocationChanged(EventArgs e)
        {
        }

        protected virtual void OnParentClientSizeChanged(EventArgs e)
        {
        }

        // The thread the window is made on (a user control's Load runs inside the making), for SafeInvoke.
        internal System.Threading.Thread WindowThread;

        protected override void OnHandleCreated(EventArgs e)
        {
            WindowThread = System.Threading.Thread.CurrentThread;
            base.OnHandleCreated(e);
        }

        // Once shown, the children are docked by GDockLayout, not left where the designer put them.
        protected override void OnCreateControl()
        {
            OnLanguageChanged(EventArgs.Empty);
            base.OnCreateControl();
            PerformLayout();
        }

        void ML_LanguageChanged(object sender, EventArgs e)
        {
            if (CanInvoke)
                SafeInvoke(() => OnLanguageChanged(EventArgs.Empty));
        }

        protected override void OnParentChanged(EventArgs e)
        {
            if (watchedParent != null)
            {
                watchedParent.LocationChanged -= Parent_LocationChanged;
                watchedParent.ClientSizeChanged -= Parent_ClientSizeChanged;
            }
            watchedParent = Parent;
            if (watchedParent != null)
            {
                watchedParent.LocationChanged += Parent_LocationChanged;
                watchedParent.ClientSizeChanged += Parent_ClientSizeChanged;
            }
            base.OnParentChanged(e);
        }

        void Parent_LocationChanged(object sender, EventArgs e)
        {
            OnParentLocationChanged(e);
        }

        void Parent_ClientSizeChanged(object sender, EventArgs e)
        {
            OnParentClientSizeChanged(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            hot = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            hot = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        // Docked children are laid out again the UI library's way (GDockLayout).
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            GDockLayout.Dock(this);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (SkinPaintEventArgs args = new SkinPaintEventArgs(e.Graphics, e.ClipRectangle))
            {
                OnPaint(args);
            }
            if (opacity < 1.0 && Parent != null)
            {
                using (SolidBrush veil = new SolidBrush(Color.FromArgb((int)((1.0 - opacity) * 255), Parent.BackColor)))
                    e.Graphics.FillRectangle(veil, ClientRectangle);
            }
        }

        // The skin paint pass: foreground (text and glyphs), then the border, then the Paint event.
        protected virtual void OnPaint(SkinPaintEventArgs e)
        {
            OnPaintForeground(e);
            OnPaintBorder(e);
            Paint?.Invoke(this, e);
        }

        protected virtual void OnPaintForeground(SkinPaintEventArgs e)
        {
            OnPaintText(e);
        }

        protected virtual void OnPaintText(SkinPaintEventArgs e)
        {
        }

        protected virtual void OnPaintBorder(SkinPaintEventArgs e)
        {
            if (borderColor.IsEmpty || borderColor.A == 0)
                return;
            using (Pen pen = new Pen(borderColor))
                e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ML.LanguageChanged -= ML_LanguageChanged;
                if (watchedParent != null)
                {
                    watchedParent.LocationChanged -= Parent_LocationChanged;
                    watchedParent.ClientSizeChanged -= Parent_ClientSizeChanged;
                    watchedParent = null;
                }
            }
            base.Dispose(disposing);
        }
    }

    // The G-control view of a control's Controls list, in the order the children were added. A child added later lies on
    // top of those added before it (in front, nearer index 0 of Controls), so this list runs through Controls from the back;
    // a picture without art lies under them all (GImage.Restack).
    public class GControlCollection : IEnumerable
    {
        readonly Control owner;

        public GControlCollection(Control owner)
        {
            this.owner = owner;
        }

        // A list's G children are its items.
        IList ListItems
        {
            get { return owner is GCustomListBox ? ((GCustomListBox)owner).Items : null; }
        }

        public int Count
        {
            get { return ListItems != null ? ListItems.Count : owner.Controls.Count; }
        }

        // The place in Controls of the child at this place in the G list (and back).
        int ChildIndex(int index)
        {
            return ListItems != null || index < 0 ? index : owner.Controls.Count - 1 - index;
        }

        public Control this[int index]
        {
            get { return owner.Controls[ChildIndex(index)]; }
        }

        // A page container takes the controls added to it as its pages: hidden until made active; a list, as its items.
        public void Add(Control control)
        {
            if (owner is GPageControl pageControl && control is GControl page)
                pageControl.Pages.Add(page);
            else if (ListItems != null && control is GCustomListItem)
                ListItems.Add(control);
            else
            {
                owner.Controls.Add(control);
                owner.Controls.SetChildIndex(control, 0);
                (control as GImage)?.Restack();
            }
        }

        public void AddRange(Control[] controls)
        {
            foreach (Control control in controls)
                Add(control);
        }

        public void Insert(int index, Control control)
        {
            if (ListItems != null && control is GCustomListItem)
            {
                ListItems.Insert(index, control);
                return;
            }
            owner.Controls.Add(control);
            owner.Controls.SetChildIndex(control, ChildIndex(index));
            (control as GImage)?.Restack();
        }

        public void Remove(Control control)
        {
            if (ListItems != null && control is GCustomListItem)
                ListItems.Remove(control);
            else
                owner.Controls.Remove(control);
        }

        public void RemoveAt(int index)
        {
            owner.Controls.RemoveAt(ChildIndex(index));
        }

        public void Clear()
        {
            if (ListItems != null)
                ListItems.Clear();
            else
                owner.Controls.Clear();
        }

        public int IndexOf(Control control)
        {
            return ChildIndex(owner.Controls.IndexOf(control));
        }

        public bool Contains(Control control)
        {
            return owner.Controls.Contains(control);
        }

        // Reorders the children by the comparer (z-order and docking follow the new order).
        public void Sort(IComparer comparer)
        {
            ArrayList list = new ArrayList(owner.Controls);
            list.Sort(comparer);
            owner.SuspendLayout();
            for (int i = 0; i < list.Count; i++)
                owner.Controls.SetChildIndex((Control)list[i], ChildIndex(i));
            owner.ResumeLayout();
        }

        // Only the G children (a plain WinForms child, e.g. a TextBox, is skipped); a list's are its items.
        public IEnumerator GetEnumerator()
        {
            if (ListItems != null)
                return ListItems.Cast<GControl>().ToList().GetEnumerator();
            return owner.Controls.OfType<GControl>().Reverse().GetEnumerator();
        }
    }

    // Docks a G container's children the UI library's way, after WinForms has laid them out: in the order they were added
    // (from the back of Controls, as WinForms does), a Fill child last, in what its docked siblings leave, wherever it was
    // added; a DockWithMargin child keeps its Margin free, and its slot takes the margin too.
    static class GDockLayout
    {
        // A child's own Visible (Control.Visible is false for all children of a hidden parent); Mono keeps it in is_visible.
        static readonly System.Reflection.FieldInfo ownVisible = typeof(Control).GetField("is_visible", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

        // Mono makes the windows of a remade form each on top of those made before, whatever
        // their order in Controls: once they show, each is put back under the one before it.
        static readonly System.Reflection.MethodInfo updateZOrder = typeof(Control).GetMethod("UpdateZOrder", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

        public static void Restack(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                if (c.IsHandleCreated && updateZOrder != null)
                    updateZOrder.Invoke(c, null);
                Restack(c);
            }
        }

        static Padding DockMargin(Control c)
        {
            return c is GControl && ((GControl)c).DockWithMargin ? c.Margin : Padding.Empty;
        }

        public static void Dock(Control parent)
        {
            // A layout that a worker starts (a row added from a socket's thread) is done on the window's thread: bounds set
            // beside a paint there spoil the paint's buffer.
            if (parent.IsHandleCreated && parent.InvokeRequired)
            {
                parent.BeginInvoke((MethodInvoker)delegate { Dock(parent); });
                return;
            }
            Rectangle space = parent.DisplayRectangle;
            List<Control> fills = new List<Control>();
            for (int i = parent.Controls.Count - 1; i >= 0; i--)
            {
                Control c = parent.Controls[i];
                if (c.Dock == DockStyle.None || !(ownVisible != null ? (bool)ownVisible.GetValue(c) : c.Visible))
                    continue;
                if (c.Dock == DockStyle.Fill)
                {
                    fills.Add(c);
                    continue;
                }
                Padding m = DockMargin(c);
                int w = c.Width + m.Horizontal, h = c.Height + m.Vertical;
                bool vertical = c.Dock == DockStyle.Top || c.Dock == DockStyle.Bottom;
                int x = c.Dock == DockStyle.Right ? space.Right - w : space.X;
                int y = c.Dock == DockStyle.Bottom ? space.Bottom - h : space.Y;
                c.SetBounds(x + m.Left, y + m.Top, vertical ? Math.Max(0, space.Width - m.Horizontal) : c.Width, vertical ? c.Height : Math.Max(0, space.Height - m.Vertical));
                if (c.Dock == DockStyle.Top)
                    space.Y += h;
                if (c.Dock == DockStyle.Left)
                    space.X += w;
                if (vertical)
                    space.Height = Math.Max(0, space.Height - h);
                else
                    space.Width = Math.Max(0, space.Width - w);
            }
            foreach (Control c in fills)
            {
                Padding m = DockMargin(c);
                c.SetBounds(space.X + m.Left, space.Y + m.Top, Math.Max(0, space.Width - m.Horizontal), Math.Max(0, space.Height - m.Vertical));
            }
        }
    }

    // Shared by GControl and GHostForm: thread-safe calls, hit testing and docking with margins.
    static class SafeInvoker
    {
        public static object Invoke(Control control, Delegate method, object[] args)
        {
            PadArguments(method, ref args);
            if (control.IsDisposed || control.Disposing)
                return null;
            try
            {
                // Mono's InvokeRequired is false on every thread until the making of a window returns, and a form's or user
                // control's Load runs inside it: a worker started there is told by the window thread, and its call is posted.
                System.Threading.Thread windowThread = control is GHostForm ? ((GHostForm)control).WindowThread : control is GControl ? ((GControl)control).WindowThread : null;
                if (control.IsHandleCreated && (control.InvokeRequired || windowThread != null && windowThread != System.Threading.Thread.CurrentThread))
                    return control.EndInvoke(control.BeginInvoke(method, args));
                return method.DynamicInvoke(args);
            }
            catch (ObjectDisposedException)
            {
                return null;
            }
            catch (System.Reflection.TargetInvocationException ex) when (ex.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        // A callback called with fewer arguments than it takes (a WaitCallback without its state) gets nulls for the rest.
        static void PadArguments(Delegate method, ref object[] args)
        {
            int count = method.Method.GetParameters().Length;
            if ((args == null ? 0 : args.Length) < count)
                Array.Resize(ref args, count);
        }

        // Queued on the control's thread when it has a window; with no window yet it runs at once.
        public static void BeginInvoke(Control control, Delegate method, object[] args)
        {
            PadArguments(method, ref args);
            if (control.IsDisposed || control.Disposing)
                return;
            try
            {
                if (control.IsHandleCreated)
                    control.BeginInvoke(method, args);
                else
                    method.DynamicInvoke(args);
            }
            catch (ObjectDisposedException)
            {
            }
            catch (System.Reflection.TargetInvocationException ex) when (ex.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        public static GControl ControlAtPoint(Control owner, Point pt)
        {
            foreach (Control c in owner.Controls)
            {
                GControl g = c as GControl;
                if (g != null && g.Visible && g.Bounds.Contains(pt))
                    return g;
            }
            return null;
        }
    }
}
