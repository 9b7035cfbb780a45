/*
 * Shows a modal OK/Cancel prompt tied to one mobile device and closes it once the device
 * connection reports it is ready or unprocessable. The static ShowDialog and Show entry points
 * wait for any visible prompt to go away before opening a new one. The static instance field lets
 * CloseCurrent reach the open prompt from elsewhere. On load the form starts an asynchronous wait
 * on the device connection, and its callback hides the form on the UI thread, sets OK when the
 * result is Ready, and raises OnExitEvent. Closing the form cancels a wait that is still pending.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using ZALRELIN.Device;
using IxtaDor.Dialogs;
using WUL.Ctrls;
using WUL.Forms;

namespace IxtaDor.Connection
{
	[DesignerCategory("Code")]
	internal class iOSAuthForm : MessageForm
	{
		private IMobileDevice device;

		/// <summary>
		/// Pending wait started in OnLoad; it is cleared when the callback runs or the form closes,
		/// so OnClosed cancels only a wait that is still outstanding.
		/// </summary>
		private IAsyncTask task;

		private IGControl owner;

		/// <summary>
		/// Show stores the owner's window handle here and records in needRestoreOwnerEnabled
		/// whether that window was enabled before it disables it.
		/// </summary>
		private static IntPtr ownerHwnd;

		private static bool needRestoreOwnerEnabled;

		private static iOSAuthForm instance;

		public event System.ComponentModel.CancelEventHandler OnExitEvent;

		public static DialogResult ShowDialog(IGControl owner, IMobileDevice device, string messageText, CancelEventHandler onAuthEvent)
		{
			// Polls every 100 ms while pumping messages, so only one prompt is visible at a time
			// and the UI keeps responding during the wait.
			while (instance != null && instance.Visible)
			{
				Application.DoEvents();
				Thread.Sleep(100);
			}
			if (device != null)
			{
				iOSAuthForm iOSAuthForm = new iOSAuthForm(device, messageText, MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
				try
				{
					// Published before ShowDialog so CloseCurrent can close this prompt; the
					// finally block disposes it and clears the field whether the dialog returns or
					// throws.
					instance = iOSAuthForm;
					iOSAuthForm.StartPosition = FormStartPosition.Manual;
					iOSAuthForm.owner = owner;
					iOSAuthForm.OnExitEvent = onAuthEvent;
					return iOSAuthForm.ShowDialog(owner);
				}
				finally
				{
					iOSAuthForm.Dispose();
					instance = null;
				}
			}
			// A null device shows nothing and returns None.
			return DialogResult.None;
		}

		public static void Show(IGControl owner, IMobileDevice device, string messageText)
		{
			// If a prompt is already visible, waits for it to close; when that prompt was for the
			// same device, no second one is opened.
			if (instance != null && instance.Visible)
			{
				iOSAuthForm iOSAuthForm = instance;
				while (instance != null && instance.Visible)
				{
					Application.DoEvents();
					Thread.Sleep(10);
				}
				if (iOSAuthForm.device == device)
				{
					return;
				}
			}
			// Only a device whose connection is Bricked or in DFUMode gets a prompt; a null device
			// also returns here.
			if (device == null || (device.Connection.Status != DeviceConnectionStatus.Bricked && device.Connection.Status != DeviceConnectionStatus.DFUMode))
			{
				return;
			}
			IWin32Window iWin32Window = owner;
			if (iWin32Window != null)
			{
				ownerHwnd = iWin32Window.Handle;
				System.Runtime.InteropServices.HandleRef hWnd = new System.Runtime.InteropServices.HandleRef(owner, ownerHwnd);
				// When the owner window was enabled, its host form is first restored from
				// minimized and the owner is then disabled while the prompt is up.
				needRestoreOwnerEnabled = Win32NativeMethods.IsWindowEnabled(hWnd);
				if (needRestoreOwnerEnabled)
				{
					if ((((GUserControl)(IGControl)((IControl)owner).Parent).Parent as GHostForm).WindowState == FormWindowState.Minimized)
					{
						(((GUserControl)(IGControl)((IControl)owner).Parent).Parent as GHostForm).WindowState = FormWindowState.Normal;
					}
					Win32NativeMethods.EnableWindow(hWnd, false);
				}
			}
			iOSAuthForm iOSAuthForm2 = new iOSAuthForm(device, messageText, MessageBoxButtons.OKCancel, MessageBoxIcon.Information)
			{
				StartPosition = FormStartPosition.Manual,
				owner = owner
			};
			iOSAuthForm2.ShowDialog(owner);
		}

		internal iOSAuthForm(IMobileDevice device)
		{
			this.device = device;
		}

		internal iOSAuthForm(IMobileDevice device, string message, MessageBoxButtons buttons, MessageBoxIcon icon)
			: base(message, buttons, icon, MessageBoxDefaultButton.Button1, "", "", "", false)
		{
			this.device = device;
		}

		public static void CloseCurrent(IMobileDevice device)
		{
			if (instance != null)
			{
				iOSAuthForm iOSAuthForm = instance;
				// Closes the prompt only when it belongs to the given device, but clears the
				// static reference either way.
				if (iOSAuthForm == null || iOSAuthForm.device == device)
				{
					iOSAuthForm.Close();
					iOSAuthForm.Hide();
				}
				instance = null;
			}
		}

		protected override void OnShowWindow(ShowWindowEventArgs e)
		{
			if (e.Show && owner != null)
			{
				Rectangle rectangle = owner.RectangleToScreen(owner.ClientRectangle);
				Rectangle rectangle2 = base.Bounds;
				// Centres the form over the owner's client area in screen coordinates, e.g. owner
				// at (100, 200) sized 800x600 and form 400x200 gives (300, 400).
				rectangle2.X = rectangle.X + (rectangle.Width - base.Bounds.Width) / 2;
				rectangle2.Y = rectangle.Y + (rectangle.Height - base.Bounds.Height) / 2;
				base.Bounds = rectangle2;
			}
			base.OnShowWindow(e);
		}

		protected override void OnClosed(EventArgs e)
		{
			if (task != null)
			{
				task.Cancel();
				task = null;
			}
			base.OnClosed(e);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Waits for the connection to become Unprocessable or Ready, with OnDeviceReady as the
			// completion callback.
			task = device.Connection.WaitReady(WaitReadyState.Unprocessable | WaitReadyState.Ready, Program.MainForm.Handle, ConnectionOptions.None, OnDeviceReady, null);
		}

		private void OnDeviceReady(object sender, SyncCompletedEventArgs e)
		{
			task = null;
			// Form work is posted through SafeBeginInvoke to OnSafeDeviceReady, while the exit
			// event is raised here directly with Cancel set only if DialogResult is already
			// Cancel.
			SafeBeginInvoke(new SyncCompletedHandler(OnSafeDeviceReady), new object[] { sender, e });
			this.OnExitEvent?.Invoke(this, new System.ComponentModel.CancelEventArgs(base.DialogResult == DialogResult.Cancel));
		}

		private void OnSafeDeviceReady(object sender, SyncCompletedEventArgs e)
		{
			Hide();
			// Only a Ready result sets OK; any other result just hides the form.
			if (e.Result == SyncResult.Ready)
			{
				base.DialogResult = DialogResult.OK;
			}
		}
	}
}
