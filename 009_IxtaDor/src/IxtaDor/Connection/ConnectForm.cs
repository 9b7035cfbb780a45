/*
 * Runs a modal connection dialog that hosts a ConnectPage and reports whether a device ended up
 * connected. ShowConnect allows only one dialog at a time through the static connectForm, restores
 * a minimized main window first, and writes the form's final device back to the caller's ref
 * argument. While the dialog is open it listens to DeviceManager events: an inserted device
 * restarts connecting with that device, and removing the current device clears it and closes the
 * dialog. Connecting starts when the form is shown, and the event subscriptions are dropped when
 * it closes.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using ZALRELIN.Device;
using ZALRELIN.Device.Management;
using WUL.Ctrls;
using WUL.Localization;
using WUL.WinAPI;

#endregion

namespace IxtaDor.Connection
{
    public class ConnectForm : BaseForm
    {
        /// <summary>
        /// Holds the open dialog while ShowConnect runs; the finally block resets it to null so a
        /// later call can open a new one.
        /// </summary>
        private static ConnectForm connectForm;
        private IContainer components;
        private IMobileDevice device;
        /// <summary>
        /// Read by CloseConnectForm to choose Cancel instead of OK as the result.
        /// </summary>
        private bool manualCancel;
        private ConnectPage connectPage;

        public static bool ShowConnect(IWin32Window owner, ref IMobileDevice device)
        {
            // A second call while a dialog is still open returns false and leaves the caller's
            // device unchanged.
            if (connectForm != null && !connectForm.IsDisposed)
            {
                return false;
            }

            if (Program.MainForm.WindowState == FormWindowState.Minimized)
            {
                // If the mainform is minimized, restore it to normal first.
                Win32NativeMethods.ShowWindow(new HandleRef(Program.MainForm, Program.MainForm.Handle), 9);
            }

            try
            {
                connectForm = new ConnectForm(device);
                // Only DialogResult.OK counts as connected; a cancel from the page or a close with
                // manualCancel set returns false.
                bool connected = connectForm.ShowDialog(owner) == DialogResult.OK;
                // Insert and remove events may have replaced or cleared the form's device, so the
                // caller's reference is updated, possibly to null.
                if (device != connectForm.device)
                {
                    device = connectForm.device;
                }

                return connected;
            }
            finally
            {
                connectForm = null;
            }
        }

        public static ConnectForm Instance
        {
            get { return connectForm; }
        }

        public ConnectForm()
        {
            InitializeComponent();
            Text = ML.GetText("INF_ConnectForm", "Connect A Device");
        }

        public ConnectForm(IMobileDevice device)
            : this()
        {
            // We must invoke the event in constructor to make sure the device always insert before
            ZALRELIN.Device.Management.DeviceManager.DeviceInserted += new DeviceListChangedEventHandler(DeviceManager_DeviceInserted);
            ZALRELIN.Device.Management.DeviceManager.DeviceRemoved += new DeviceListChangedEventHandler(DeviceManager_DeviceRemoved);
            this.device = device;

            // Success closes the dialog through CloseConnectForm, while cancel sets Cancel
            // directly.
            connectPage = new ConnectPage();
            connectPage.Dock = DockStyle.Fill;
            connectPage.OnConnectSuccess += new MethodInvoker(connectPage_OnConnectSuccess);
            connectPage.OnConnectCancel += new MethodInvoker(connectPage_OnConnectCancel);
            GControls.Add(connectPage);
        }
        public IMobileDevice Device
        {
            get { return device; }
        }

        private void connectPage_OnConnectSuccess()
        {
            CloseConnectForm();
        }

        private void connectPage_OnConnectCancel()
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Device events can arrive before the window handle exists or after disposal; the handlers
        /// return early in those cases.
        /// </summary>
        private bool ThisIsAvailable()
        {
            return IsHandleCreated && !Disposing && !IsDisposed;
        }

        private void DeviceManager_DeviceRemoved(IMobileDevice device)
        {
            // Removing any device other than the current one is ignored.
            if (!ThisIsAvailable() || !device.Equals(this.device))
            {
                return;
            }

            this.device = null;
            // Because device is cleared first, ShowConnect hands null back to the caller, and
            // CloseConnectForm still reports OK unless manualCancel is set.
            SafeInvoke(new MethodInvoker(CloseConnectForm));
        }

        /// <summary>
        /// Any inserted device replaces the current one, even while another connection is in
        /// progress, and connecting restarts with the new device.
        /// </summary>
        public void DeviceManager_DeviceInserted(IMobileDevice device)
        {
            if (!ThisIsAvailable())
            {
                return;
            }

            this.device = device;
            SafeInvoke(new MethodInvoker(delegate()
            {
                connectPage.StartConnect(this.device, false);
            }));
        }

        private void CloseConnectForm()
        {
            // Setting DialogResult on a modal form closes it and makes ShowDialog return that
            // value.
            DialogResult = manualCancel ? DialogResult.Cancel : DialogResult.OK;
        }

        private void ConnectForm_Shown(object sender, EventArgs e)
        {
            // We need to start the scan almost at the same time as shown.
            connectPage.StartConnect(device, false);
        }

        /// <summary>
        /// Unsubscribing here stops the static DeviceManager events from reaching this form after
        /// it has closed.
        /// </summary>
        private void ConnectForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            connectPage.ReleaseDeviceEvent();
            ZALRELIN.Device.Management.DeviceManager.DeviceInserted -= DeviceManager_DeviceInserted;
            ZALRELIN.Device.Management.DeviceManager.DeviceRemoved -= DeviceManager_DeviceRemoved;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ConnectForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1130, 536);
            this.Name = "ConnectForm";
            this.Text = "Connect A Device";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ConnectForm_FormClosed);
            this.Shown += new System.EventHandler(this.ConnectForm_Shown);
            this.ResumeLayout(false);
        }
    }
}
