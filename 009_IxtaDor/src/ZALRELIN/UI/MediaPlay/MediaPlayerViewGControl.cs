/*
 * Wraps a MediaPlayerViewControl in a GControl that reserves the space on screen. The real player
 * window is placed over this control's client area: it is added to the top control as a sibling,
 * or kept out of it in float mode. It is moved again whenever this control, its parent or that
 * container moves or resizes. Visibility changes create the player window's handle against
 * ContainerHandle or drop it. While DockingLock is set, docking, repositioning and visibility
 * handling are skipped, and clearing the lock docks again.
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
	using WUL.Ctrls;
	using WUL.Forms;

	/// <summary>MediaPlayerView 在 XControl上的扩展</summary>
	[Obfuscation(Exclude = false)]
	[ToolboxItem(true)]
	public class MediaPlayerViewGControl : GControl
	{
		/// <summary>构造函数</summary>
		public MediaPlayerViewGControl()
		{
			// Created eagerly, because most members use the player window without a null check.
			playerWindow						= new MediaPlayerViewControl();
			playerWindow.TabStop				= false;

			SetStyle(ControlStyles.Selectable, false);
			TabStop								= false;
			Pressable							= false;

			BackColor							= Color.Black;
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			Color back							= BackColor;
			// Only a fully opaque back color (alpha 255) is copied to the player window.
			if (back.A == 255)
			{
				playerWindow.BackColor			= back;
			}

			// In float mode the player window is created with this control's container handle as
			// owner.
			if (floatWindow)
			{
				playerWindow.CreateControl(ContainerHandle);
			}
		}

		/// <summary>
		/// The player window is disposed first and the field cleared, so later handlers that check
		/// for null skip it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (playerWindow != null)
			{
				playerWindow.Dispose();
				playerWindow					= null;
			}

			base.Dispose(disposing);
		}

		#region Private Methods

		private void DockControl()
		{
			DockControl(playerWindow);
		}

		/// <summary>
		/// Skipped while locked. It repositions, and when a player is set and the top control is
		/// not yet the window's parent, it subscribes to that container's moves and resizes and
		/// adds the window to it, or removes it in float mode. The window is shown only at run time
		/// while this control is visible.
		/// </summary>
		private void DockControl(MediaPlayerViewControl control)
		{
			if (dockingLock == true)
			{
				return;
			}

			playerWindow						= control;
			RepositionControl();
			if (playerWindow != null && playerWindow.Player != null)
			{
				Control container				= TopControl;
				if (container != null && control.Parent != container)
				{
					container.LocationChanged	+= new EventHandler(container_LocationChanged);
					container.SizeChanged		+= new EventHandler(container_SizeChanged);
					if (floatWindow)
					{
						container.Controls.Remove(control);
					}
					else
					{
						container.Controls.Add(control);
					}
				}
				control.Visible					= !DesignMode && Visible;
			}
		}

		private void container_LocationChanged(object sender, EventArgs e)
		{
			RepositionControl();
		}
		private void container_SizeChanged(object sender, EventArgs e)
		{
			RepositionControl();
		}
		#endregion
		#region Public Methods
		/// <summary>
		/// Maps this control's client origin to screen coordinates and, when not floating, into the
		/// top control's client coordinates. For example, screen point (300,200) with a container
		/// origin at (100,50) gives (200,150). A popup keeps screen coordinates.
		/// </summary>
		public void RepositionControl()
		{
			if (dockingLock == true)
			{
				return;
			}

			Control container					= TopControl;
			if (playerWindow != null && container != null)
			{
				Rectangle clientBounds			= ClientRectangle;
				Point pos						= PointToScreen(clientBounds.Location);
				if (floatWindow == false)
				{
					pos							= container.PointToClient(pos);
				}

				playerWindow.SetBounds(pos.X, pos.Y, clientBounds.Width, clientBounds.Height);
			}
		}
		#endregion
		#region Protected Methods

		private void UpdateParentClip()
		{
		}

		/// <summary>In order to guarantee correct dock spec, only resize/move after other controls.</summary>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			base.SetBoundsCore(x, y, width, height, specified);
			if (dockingLock == false)
			{
				if (Created)
				{
					DockControl(playerWindow);
				}
				else
				{
					playerWindow.Size			= Size;
				}
			}
		}

		/// <summary>Dock player window when control parent change</summary>
		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);
			if (Created)
			{
				DockControl(playerWindow);
			}
		}

		/// <summary>Update player window position when parent control dock</summary>
		protected override void OnParentLocationChanged(EventArgs e)
		{
			base.OnParentLocationChanged(e);
			RepositionControl();
		}

		protected override void OnParentClientSizeChanged(EventArgs e)
		{
			base.OnParentClientSizeChanged(e);
			UpdateParentClip();
		}

		/// <summary>Show/Hide player window</summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (playerWindow == null || dockingLock == true)
			{
				return;
			}

			RepositionControl();

			bool visible						= Visible;
			IControl container					= TopContainer;
			if (container != null && container.Visible)
			{
				if (visible)
				{
					playerWindow.CreateControl(ContainerHandle);
				}
				else if (container.IsHandleCreated == false)
				{
					playerWindow.DisposeHandle();
				}
			}
			playerWindow.Visible				= !DesignMode & visible;
		}

		/// <summary>Show/Hide player window</summary>
		protected override void OnParentVisibleChanged(EventArgs e)
		{
			base.OnParentVisibleChanged(e);
			if (playerWindow == null || dockingLock == true)
			{
				return;
			}

			RepositionControl();

			bool visible						= Visible;
			IControl container					= TopContainer;
			if (container != null && container.Visible)
			{
				if (visible)
				{
					playerWindow.CreateControl(ContainerHandle);
				}
				else if (container.IsHandleCreated == false)
				{
					playerWindow.DisposeHandle();
				}
			}
			playerWindow.Visible				= !DesignMode & visible;
		}

		#endregion

		#region Public Properties

		/// <summary>创建不与控件宿主窗口关联的独立的播放窗口；此属性必须在控件创建前初始化</summary>
		public bool FloatWindow
		{
			get
			{
				return floatWindow;
			}
			// Also switches the inner window, which restyles an existing player window at once.
			set
			{
				if (value != floatWindow)
				{
					floatWindow					= value;
					playerWindow.FloatWindow	= value;
				}
			}
		}

		[Category("Multimedia")]
		[DefaultValue(null)]
		public MediaPlayer Player
		{
			get
			{
				return playerWindow.Player;
			}
			// Setting the player recreates the inner window's handle; docking then runs through
			// SafeInvoke.
			set
			{
				playerWindow.Player				= value;
				SafeInvoke(new MethodInvoker(DockControl));
			}
		}

		[Browsable(false)]
		public MediaPlayerViewControl PlayerWindow
		{
			get { return playerWindow; }
		}

		[Category("Multimedia")]
		[DefaultValue(true)]
		public bool IsSourceView
		{
			get
			{
				return playerWindow.IsSourceView;
			}
			set
			{
				playerWindow.IsSourceView		= value;
			}
		}
		#endregion

		#region Hide

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Text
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

		/// <summary>设置控件大小；不使用计算后的值</summary>
		protected override System.Drawing.Size DefaultSize
		{
			// Fixed 60x60 default size.
			get { return new Size(60, 60); }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool DockingLock
		{
			get { return dockingLock; }
			// Only a change from locked to unlocked docks again, catching up on moves skipped
			// while locked.
			set
			{
				if (value != dockingLock)
				{
					dockingLock				= value;
					if (dockingLock == false)
					{
						DockControl(playerWindow);
					}
				}
			}
		}
		#endregion

		#region Private Fields

		private MediaPlayerViewControl playerWindow;
		private bool floatWindow;
		private bool dockingLock;

		#endregion
	}
}
