/*
 * Shows video from a MediaPlayer without creating its own window. When a player is set,
 * CreateHandle has the player's view collection make a native view window, and the control adopts
 * that window's handle; DestroyHandle removes the view again. The window is either a child of its
 * parent or, in float mode, a top-level popup owned by a given handle, and ResetFloatPlayerWindow
 * switches between the two with Win32 style calls. Full screen moves the control into a borderless
 * maximized form and later restores its saved parent and bounds. Changing Player recreates the
 * handle, so a new view is made on the new player.
 */
namespace ZALRELIN.UI.MediaPlay
{
	using System;
	using System.Reflection;
	using System.ComponentModel;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Drawing.Drawing2D;
	using System.Runtime.InteropServices;

	using Syromex.Multimedia;

	[ToolboxItemAttribute(true)]
	[DesignerAttribute("System.Windows.Forms.Design.ParentControlDesigner, System.Design")]
	[Obfuscation(Exclude = false)]
	public class MediaPlayerViewControl : ControlEx
	{


		/// <summary>构造函数</summary>
		public MediaPlayerViewControl()
		{
			// With AllPaintingInWmPaint off, background-erase messages reach WndProc, which
			// handles them itself; ResizeRedraw off means resizing does not invalidate the whole
			// control.
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, false);
			SetStyle( ControlStyles.StandardDoubleClick | ControlStyles.UserMouse | 
						ControlStyles.Selectable | ControlStyles.ContainerControl, true);

			TabStop								= false;

			DoubleBuffered						= false;

			BackColor                           = Color.Black;
		}


		/// <summary>
		/// In float mode the WS_CHILD bit (0x40000000) is cleared, WS_POPUP is set and the parent
		/// is cleared, so a window created by base.CreateHandle is top-level.
		/// </summary>
		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams param				= base.CreateParams;
				if (floatWindow == true)
				{
					param.Style					&= unchecked((int)~0x40000000);
					param.Style					|= unchecked((int)0x80000000); // WS_POPUP
					param.Parent				= IntPtr.Zero;
				}
				return param;
			}
		}

		/// <summary>
		/// Records the owner handle before creating, so ResetFloatPlayerWindow uses it as popup
		/// owner or child parent instead of Parent.Handle.
		/// </summary>
		public void CreateControl(System.IntPtr ownerWnd)
		{
			ownerHwnd							= ownerWnd;
			CreateControl();
		}

		#region Overrides

		/// <summary>
		/// With a player, the view window is created at the current bounds and its handle is
		/// adopted. In float mode a hidden borderless form is the temporary owner; it is disposed
		/// only after ResetFloatPlayerWindow has re-owned the window. Without a player the normal
		/// Control window is created.
		/// </summary>
		protected override void CreateHandle()
		{
			if (player != null)
			{
				Form secondWindow				= null;

				IntPtr ownerWnd					= IntPtr.Zero;
				IntPtr parentWnd				= IntPtr.Zero;
				Rectangle clientBounds			= this.Bounds;
				if (Parent != null)
				{
					// Reading Parent.Handle creates the parent's handle if needed; with no parent
					// the owner stays zero.
					parentWnd					= Parent.Handle;
				}
				if (floatWindow)
				{
					secondWindow				= new Form();
					secondWindow.FormBorderStyle= FormBorderStyle.None;
					secondWindow.ShowInTaskbar	= false;
					secondWindow.Visible		= false;
					ownerWnd					= secondWindow.Handle;
				}
				else
				{
					ownerWnd					= parentWnd;
				}
				
				view							= player.Views.Add(ownerWnd, new RECT(clientBounds));
				isSourceView					= view.IsSourceView;
				WindowAssignHandle(view.Hwnd, false);

				// Must follow the handle assignment, because it reads IsHandleCreated and Handle.
				ResetFloatPlayerWindow();

				// A hidden control hides the new view window with SWP_NOSIZE, SWP_NOMOVE and
				// SWP_HIDEWINDOW, leaving its position and size as created.
				if (Visible == false)
				{
					Win32NativeMethods.SetWindowPos(
						new HandleRef(this, view.Hwnd),
						Win32NativeMethods.NullHandleRef,
						0,
						0,
						0,
						0,
						0x0001 | 0x0002			// SWP_NOSIZE | SWP_NOMOVE
						| 0x0080);				// SWP_HIDEWINDOW
				}

				if (secondWindow != null)
				{
					secondWindow.Dispose();
					secondWindow				= null;
				}
			}
			else
			{
				base.CreateHandle();
			}
		}


		/// <summary>
		/// When a view exists it is removed from the player and base.DestroyHandle is skipped;
		/// otherwise the normal handle is destroyed.
		/// </summary>
		protected override void DestroyHandle()
		{
			if (view != null)
			{
				player.Views.Remove(view);
				view							= null;
			}
			else
			{
				base.DestroyHandle();
			}
		}

		/// <summary>
		/// Public entry used by MediaPlayerViewGControl to drop the view when its container has no
		/// handle.
		/// </summary>
		public void DisposeHandle()
		{
			DestroyHandle();
		}

		/// <summary>
		/// Owner is the recorded ownerHwnd, else the parent's handle. Nothing changes when the
		/// WS_POPUP bit already matches floatWindow; for example, float mode with the popup bit set
		/// is left as is. Float mode makes a popup tool window with no parent, owned through
		/// GWL_HWNDPARENT; otherwise the window becomes a child of the owner.
		/// </summary>
		private void ResetFloatPlayerWindow()
		{
			if (IsHandleCreated)
			{
				HandleRef hwnd					= new HandleRef(this, Handle);
				IntPtr parent					= Win32NativeMethods.GetParent(hwnd);
				IntPtr ownerWnd					= IntPtr.Zero;
				if (ownerHwnd != IntPtr.Zero)
				{
					ownerWnd					= ownerHwnd;
				}
				else if (Parent != null)
				{
					ownerWnd					= Parent.Handle;
				}

				int winStyle					= (int)Win32NativeMethods.GetWindowLong32(hwnd, Win32NativeMethods.GWL_STYLE);
				if (floatWindow != ((winStyle & 0x80000000) == 0x80000000))
				{
					int exStyle					= (int)Win32NativeMethods.GetWindowLong32(hwnd, Win32NativeMethods.GWL_EXSTYLE);
					if (floatWindow == true)
					{
						winStyle				&= unchecked((int)~0x40000000);
						winStyle				|= unchecked((int)0x80000000);			// WS_POPUP
						exStyle					|= (int)0x80;			// WS_EX_TOOLWINDOW

						Win32NativeMethods.SetWindowLong32(hwnd, Win32NativeMethods.GWL_STYLE, winStyle);
						Win32NativeMethods.SetWindowLong32(hwnd, Win32NativeMethods.GWL_EXSTYLE, exStyle);
						Win32NativeMethods.SetParent(hwnd, new HandleRef(null, IntPtr.Zero));
						Win32NativeMethods.SetWindowLong32(hwnd, Win32NativeMethods.GWL_HWNDPARENT, (int)ownerWnd);
					}
					else
					{
						winStyle				&= ~unchecked((int)0x80000000);
						winStyle				|= unchecked((int)0x40000000);		// WS_CHILD
						exStyle					&= unchecked((int)~0x80);		// WS_EX_TOOLWINDOW

						Win32NativeMethods.SetWindowLong32(hwnd, Win32NativeMethods.GWL_STYLE, winStyle);
						Win32NativeMethods.SetWindowLong32(hwnd, Win32NativeMethods.GWL_EXSTYLE, exStyle);
						Win32NativeMethods.SetParent(hwnd, new HandleRef(null, ownerWnd));
					}
				}
			}
		}
		#endregion

		/// <summary>不序列化</summary>
		private bool ShouldSerializeIsSourceView()
		{
			return false;
		}

		/// <summary>
		/// Only the Paused status makes the player redraw its frame after a normal paint.
		/// </summary>
		private void InvalidateOnPauseOrStop()
		{
			if (player != null && player.Status == MediaPlayerStatus.Paused)
			{
				player.Update(false);
			}
		}

		#region Overrides
		/// <summary>
		/// Marks Escape as an input key so OnKeyDown receives it rather than dialog key processing.
		/// </summary>
		protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
		{
			base.OnPreviewKeyDown(e);
			if (e.KeyCode == Keys.Escape)
			{
				e.IsInputKey					= true;
			}
		}

		/// <summary>
		/// Escape leaves full screen. Alt+F4 also leaves full screen and is marked handled even
		/// when the control is not in full screen.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);

			if (e.Handled == false)
			{
				switch (e.KeyCode)
				{
				case Keys.Escape:
					if (FullScreen)
					{
						FullScreen				= false;
					}
					break;
				case Keys.F4:
					if ((e.Modifiers & Keys.Alt) == Keys.Alt)
					{
						if (FullScreen)
						{
							FullScreen			= false;
						}
						e.Handled				= true;
					}
					break;
				}
			}
		}

		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			switch (m.Msg)
			{
			case 0xf: // WM_PAINT.
				base.WndProc(ref m);
				InvalidateOnPauseOrStop();
				break;
			// While a view exists and the player is playing or paused, the erase message goes to
			// DefWndProc, bypassing the control's own background painting.
			case 0x14: // WM_ERASEBKGND.
				if (view != null && player.IsPlayingOrPause) 
				{
					m.Result				= (IntPtr)1;
					base.DefWndProc(ref m);
				}
				else
				{
					base.WndProc(ref m);
				}
				break;
			default:
				base.WndProc(ref m);
				break;
			}
		}
		#endregion

		#region 全屏

		/// <summary>设置全屏状态</summary>
		public void SetFullScreen(bool value)
		{
			if (value != fullScreen)
			{
				fullScreen						= value;
				HandleRef hwnd					= new HandleRef(this, Handle);
				if (value)
				{
					saveBounds					= this.Bounds;
					saveParent					= this.Parent;
					Form parentForm				= this.FindForm();
					if (parentForm != null)
					{
						parentForm.ActiveControl	= null;
					}
					fullscreenWindow			= new Form();
					fullscreenWindow.Text		= "MediaPlayer Window";
					fullscreenWindow.FormBorderStyle = FormBorderStyle.None;
					fullscreenWindow.ShowInTaskbar  = false;
					fullscreenWindow.WindowState	= FormWindowState.Maximized;
					fullscreenWindow.KeyPreview		= true;
					// KeyPreview lets the full-screen form see keys first, so they can be
					// forwarded to this control.
					fullscreenWindow.KeyDown		+= new KeyEventHandler(fullscreenWindow_KeyDown);
					fullscreenWindow.Show(parentForm);

					Parent						= fullscreenWindow;
					this.Bounds					= fullscreenWindow.ClientRectangle;

					Focus();
				}
				else
				{
					Parent						= saveParent;
					this.Bounds					= saveBounds;

					fullscreenWindow.KeyDown	-= new KeyEventHandler(fullscreenWindow_KeyDown);
					fullscreenWindow.Hide();
					fullscreenWindow.Close();
					fullscreenWindow			= null;
				}
				Invalidate();
			}
		}

		/// <summary>
		/// Forwards the full-screen form's key events through RaiseKeyEvent, keyed by this control,
		/// unless the sender is the control itself.
		/// </summary>
		private void fullscreenWindow_KeyDown(object sender, KeyEventArgs e)
		{
			if (sender != this)
			{
				RaiseKeyEvent(this, e);
			}
		}
		#endregion



		#region Public Properties

		[Category("Multimedia")]
		[DefaultValue(null)]
		public MediaPlayer Player
		{
			get
			{
				return player;
			}
			set
			{
				// Recreating the handle runs CreateHandle again, so the view is rebuilt on the new
				// player, or a plain window is used when it is null.
				if (value != player)
				{
					this.player = value;
					RecreateHandle();
				}
			}
		}

		[Browsable(false)]
		public MediaPlayerView PlayerView
		{
			get
			{
				return view;
			}
		}

		/// <summary>创建不与控件宿主窗口关联的独立的播放窗口</summary>
		public bool FloatWindow
		{
			get
			{
				return floatWindow;
			}
			// Applies to an existing window at once; before a handle exists, only CreateParams and
			// CreateHandle read it.
			set
			{
				if (value != floatWindow)
				{
					floatWindow					= value;
					ResetFloatPlayerWindow();
				}
			}
		}

		[Category("Multimedia")]
		[DefaultValue(true)]
		public bool IsSourceView
		{
			get
			{
				return isSourceView;
			}
			// Forwarded to the live view when there is one; CreateHandle later overwrites the
			// field with the new view's own value.
			set
			{
				isSourceView					= value;
				if (view != null)
				{
					view.IsSourceView			= value;
				}
			}
		}
		#endregion

		#region Hide

		[Category("Multimedia")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool FullScreen
		{
			get
			{
				return fullScreen;
			}
			set
			{
				SetFullScreen(value);
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text						= value;
			}
		}
		#endregion

		#region Private Fields

		private MediaPlayer player;
		private MediaPlayerView view;

		private bool isSourceView				= true;
		private bool fullScreen;
		private Form fullscreenWindow;
		private Rectangle saveBounds;
		private Control saveParent;

		private bool floatWindow;
		/// <summary>
		/// Zero until CreateControl(IntPtr) is called; while zero, the parent's handle is used as
		/// owner.
		/// </summary>
		private IntPtr ownerHwnd;

		#endregion
	}
}
