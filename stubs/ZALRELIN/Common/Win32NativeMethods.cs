// Stand-in for the maker's common library (not in the repo): the window calls it wraps from user32.
// On Windows they go to user32; elsewhere they act on the program's own WinForms controls.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

public static class Win32NativeMethods
{
    public const int GWL_HWNDPARENT = -8;
    public const int GWL_STYLE = -16;
    public const int GWL_EXSTYLE = -20;

    public static readonly HandleRef NullHandleRef = new HandleRef(null, IntPtr.Zero);

    private static readonly bool onWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;
    private static readonly Dictionary<IntPtr, Dictionary<int, int>> windowLongs = new Dictionary<IntPtr, Dictionary<int, int>>();
    private static Control lockedControl;

    [DllImport("user32.dll", EntryPoint = "SendMessage")]
    private static extern IntPtr User32SendMessage(HandleRef hWnd, int msg, IntPtr wParam, IntPtr lParam);

    [DllImport("user32.dll", EntryPoint = "LockWindowUpdate")]
    private static extern bool User32LockWindowUpdate(HandleRef hWnd);

    [DllImport("user32.dll", EntryPoint = "SetWindowPos")]
    private static extern bool User32SetWindowPos(HandleRef hWnd, HandleRef after, int x, int y, int cx, int cy, int flags);

    [DllImport("user32.dll", EntryPoint = "GetParent")]
    private static extern IntPtr User32GetParent(HandleRef hWnd);

    [DllImport("user32.dll", EntryPoint = "SetParent")]
    private static extern IntPtr User32SetParent(HandleRef hWnd, HandleRef parent);

    [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
    private static extern int User32GetWindowLong(HandleRef hWnd, int index);

    [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
    private static extern int User32SetWindowLong(HandleRef hWnd, int index, int value);

    [DllImport("user32.dll", EntryPoint = "IsWindowEnabled")]
    private static extern bool User32IsWindowEnabled(HandleRef hWnd);

    [DllImport("user32.dll", EntryPoint = "EnableWindow")]
    private static extern bool User32EnableWindow(HandleRef hWnd, bool enable);

    [DllImport("user32.dll", EntryPoint = "ShowWindow")]
    private static extern bool User32ShowWindow(HandleRef hWnd, int cmdShow);

    /// <summary>Delivers the message to the window's WndProc and returns its result.</summary>
    public static IntPtr SendMessage(HandleRef hWnd, int msg, IntPtr wParam, IntPtr lParam)
    {
        if (onWindows)
            return User32SendMessage(hWnd, msg, wParam, lParam);
        Control control = Control.FromHandle(hWnd.Handle);
        if (control == null)
            return IntPtr.Zero;
        Message m = Message.Create(hWnd.Handle, msg, wParam, lParam);
        control.WindowTarget.OnMessage(ref m);
        return m.Result;
    }

    /// <summary>Stops drawing of the window until called with a null handle.</summary>
    public static bool LockWindowUpdate(HandleRef hWnd)
    {
        if (onWindows)
            return User32LockWindowUpdate(hWnd);
        if (hWnd.Handle == IntPtr.Zero)
        {
            if (lockedControl != null)
            {
                lockedControl.ResumeLayout();
                lockedControl.Invalidate(true);
            }
            lockedControl = null;
            return true;
        }
        lockedControl = Control.FromHandle(hWnd.Handle);
        if (lockedControl != null)
            lockedControl.SuspendLayout();
        return lockedControl != null;
    }

    /// <summary>Moves, sizes, shows or hides the window as the SWP_ flags say.</summary>
    public static bool SetWindowPos(HandleRef hWnd, HandleRef after, int x, int y, int cx, int cy, int flags)
    {
        if (onWindows)
            return User32SetWindowPos(hWnd, after, x, y, cx, cy, flags);
        Control control = Control.FromHandle(hWnd.Handle);
        if (control == null)
            return false;
        if ((flags & 0x0002) == 0)
            control.Location = new System.Drawing.Point(x, y);
        if ((flags & 0x0001) == 0)
            control.Size = new System.Drawing.Size(cx, cy);
        if ((flags & 0x0040) != 0)
            control.Visible = true;
        if ((flags & 0x0080) != 0)
            control.Visible = false;
        return true;
    }

    public static IntPtr GetParent(HandleRef hWnd)
    {
        if (onWindows)
            return User32GetParent(hWnd);
        Control control = Control.FromHandle(hWnd.Handle);
        return control != null && control.Parent != null ? control.Parent.Handle : IntPtr.Zero;
    }

    public static IntPtr SetParent(HandleRef hWnd, HandleRef parent)
    {
        if (onWindows)
            return User32SetParent(hWnd, parent);
        Control control = Control.FromHandle(hWnd.Handle);
        if (control == null)
            return IntPtr.Zero;
        IntPtr old = control.Parent != null ? control.Parent.Handle : IntPtr.Zero;
        control.Parent = Control.FromHandle(parent.Handle);
        return old;
    }

    /// <summary>Window style words; off Windows they are kept per window as last set.</summary>
    public static int GetWindowLong32(HandleRef hWnd, int index)
    {
        if (onWindows)
            return User32GetWindowLong(hWnd, index);
        lock (windowLongs)
        {
            Dictionary<int, int> values;
            int value;
            return windowLongs.TryGetValue(hWnd.Handle, out values) && values.TryGetValue(index, out value) ? value : 0;
        }
    }

    public static int SetWindowLong32(HandleRef hWnd, int index, int value)
    {
        if (onWindows)
            return User32SetWindowLong(hWnd, index, value);
        lock (windowLongs)
        {
            int old = GetWindowLong32(hWnd, index);
            Dictionary<int, int> values;
            if (!windowLongs.TryGetValue(hWnd.Handle, out values))
                windowLongs[hWnd.Handle] = values = new Dictionary<int, int>();
            values[index] = value;
            return old;
        }
    }

    public static bool IsWindowEnabled(HandleRef hWnd)
    {
        if (onWindows)
            return User32IsWindowEnabled(hWnd);
        Control control = Control.FromHandle(hWnd.Handle);
        return control != null && control.Enabled;
    }

    public static bool EnableWindow(HandleRef hWnd, bool enable)
    {
        if (onWindows)
            return User32EnableWindow(hWnd, enable);
        Control control = Control.FromHandle(hWnd.Handle);
        if (control == null)
            return false;
        bool wasDisabled = !control.Enabled;
        control.Enabled = enable;
        return wasDisabled;
    }

    /// <summary>SW_HIDE (0) hides the window, SW_RESTORE (9) restores and shows it, others show it.</summary>
    public static bool ShowWindow(HandleRef hWnd, int cmdShow)
    {
        if (onWindows)
            return User32ShowWindow(hWnd, cmdShow);
        Control control = Control.FromHandle(hWnd.Handle);
        if (control == null)
            return false;
        bool wasVisible = control.Visible;
        if (cmdShow == 0)
        {
            control.Visible = false;
            return wasVisible;
        }
        Form form = control as Form;
        if (cmdShow == 9 && form != null && form.WindowState == FormWindowState.Minimized)
            form.WindowState = FormWindowState.Normal;
        control.Visible = true;
        return wasVisible;
    }
}
