/*
 * Shows a modal dialog that lists a mobile device's info dictionary as label/value rows and lets
 * the user copy them as text. The constructor subscribes to the device info Changed event, and
 * both OnLoad and that event rebuild the rows through LoadDeviceInfo. The event path goes through
 * SafeInvoke. Copying joins every row into text, puts it on the clipboard and shows a banner that
 * a five-second timer hides again. Tracker events are recorded on every rebuild and on closing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text;
using IxtaDor.Util;
using IxtaDor.Controls;
using WUL.Ctrls;
using WUL.Localization;
namespace IxtaDor.DeviceInfo
{
    public partial class DeviceDetailsPage : BaseForm
    {
        private PageType pageType;
        private ZALRELIN.Device.IMobileDevice device;
        private Timer timer;
        private List<GButton> btnGroup;
        public const uint WM_SETTEXT = 0xC;
        [DllImport("User32.DLL", EntryPoint = "SendMessageW")]
        public static extern int SendMessageW(IntPtr hWnd, uint Msg, int wParam, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder lParam);

        [DllImport("User32.DLL", EntryPoint = "FindWindowEx")]
        public static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, String lpszClass, String lpszWindow);

        /// <summary>
        /// Creates, shows modally and disposes the dialog, returning true only when it closes with
        /// DialogResult.OK.
        /// </summary>
        public static bool ShowDeviceDetail(IWin32Window owner, ZALRELIN.Device.IMobileDevice device,DeviceImageControl deviceImage)
        {
            using (DeviceDetailsPage dlg = new DeviceDetailsPage(device))
            {
                return dlg.ShowDialog(owner) == DialogResult.OK;
            }
        }

        public DeviceDetailsPage(ZALRELIN.Device.IMobileDevice device)
        {
            InitializeComponent();

            // With a null device the form still opens but stays empty: there is no event
            // subscription, no timer, and LoadDeviceInfo returns before adding rows.
            if (device == null)
                return;

            this.device = device;
            this.device.DeviceInfo.Changed += DeviceInfoChanged;
            gPanelCopySuccessfully.Visible = false;
            timer = new Timer();
            // The interval is in milliseconds, so the copy banner stays up for 5 seconds after the
            // last copy.
            timer.Interval = 5000;
            timer.Tick += Timer_Tick;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            LoadDeviceInfo();
        }

        private void DeviceInfoChanged(object sender, EventArgs e)
        {
            // The rebuild is routed through the SafeInvoke helper rather than calling
            // LoadDeviceInfo directly from the event handler.
            this.SafeInvoke(new MethodInvoker(LoadDeviceInfo));
        }
        public void LoadDeviceInfo()
        {
            // The tracker events are sent before the null check, so every rebuild records them,
            // including each Changed event and a rebuild for a null device.
            CollectClicked();
            if (device == null)
                return;
            // Clearing first makes a rebuild replace the rows instead of appending to them.
            DetailsList.GControls.Clear();

            // This flag alternates per row: rows 1, 3, 5… get an empty BackgroundSkinIcon, while
            // rows 2, 4… keep the item default, which gives a striped list.
            bool singularity = true;
            // Any exception while reading the dictionary ends the loop silently, and the rows
            // added before it stay in the list.
            try
            {
                foreach (KeyValuePair<string, object> info in device.DeviceInfo.DeviceInfoDict)
                {
                    var infoItem = new DetailsListItem();
                    // The label text is looked up under "INF_" plus the key, with the raw key
                    // passed as the second argument. For example, key "Model" looks up
                    // "INF_Model".
                    infoItem.Text1 = ML.GetText(String.Format("INF_{0}", info.Key), info.Key);
                    // A null value shows as an empty string, so ToString is never called on null.
                    infoItem.Text2 = info.Value == null ? String.Empty : info.Value.ToString();
                    if (singularity)
                    {
                        infoItem.BackgroundSkinIcon = "";
                    }
                    singularity = !singularity;
                    DetailsList.GControls.Add(infoItem);
                }
            }
            catch (Exception)
            {
            }
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Hiding the banner and stopping the timer makes each copy produce a single tick.
            gPanelCopySuccessfully.Visible = false;
            timer.Stop();
        }

        private void CollectClicked()
        {
            SensorsHelper.TrackerEvent("FoneM_Home_PhoneDetail_PopUp");
            SensorsHelper.TrackerEvent("FoneM_Home_ClickDetail");
        }
        private void DeviceDetailsPage_FormClosing(object sender, FormClosingEventArgs e)
        {
            SensorsHelper.TrackerEvent("FoneM_Home_PhoneDetail_Exit_PopUp");
        }

        /// <summary>
        /// Only the given button ends up checked, and every other button in btnGroup is unchecked.
        /// </summary>
        private void ChangeButtonState(GButton button)
        {
            foreach (GButton btn in btnGroup)
            {
                btn.Checked = btn == button;
            }
        }

        private void btnCopyClipboard_Click(object sender, EventArgs e)
        {
            // With no rows, nothing is copied and the banner stays hidden.
            if (DetailsList.GControls.Count >0) {
                string str = string.Empty;
                foreach (var item in DetailsList.GControls)
                {
                    if (item is DetailsListItem) {
                        DetailsListItem t= item as DetailsListItem;
                        // Each row becomes "label : value" plus "\n", e.g. "Model : X1\n".
                        str += t.Text1 + " : " + t.Text2 + "\n";
                    }
                }
                Global.ClipboardSetText(str);
                gPanelCopySuccessfully.Visible = true;
                // Stopping and then starting restarts the countdown. A second copy 3 s after the
                // first keeps the banner up for a full 5 s counted from the second copy.
                if (timer.Enabled)
                {
                    timer.Stop();
                }
                timer.Start();
            }
        }

        private void btnOpenNotepad_Click(object sender, EventArgs e)
        {
            // Builds the same "label : value" text as the clipboard copy, but only into a local
            // string.
            if (DetailsList.GControls.Count > 0)
            {
                string str = string.Empty;
                foreach (var item in DetailsList.GControls)
                {
                    if (item is DetailsListItem)
                    {
                        DetailsListItem t = item as DetailsListItem;
                        str += t.Text1 + " : " + t.Text2 + "\n";
                    }
                }
            }

        }
    }
}
