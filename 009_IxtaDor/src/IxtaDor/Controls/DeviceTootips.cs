using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
using ZALRELIN.Device;

namespace IxtaDor.Controls
{
    /// <summary>
    /// What choosing a device in the chooser is for.
    /// </summary>
    public enum OperateType
    {
        DeviceToDevice,
    }

    /// <summary>
    /// A drop-down list of devices, one row each; clicking a row raises ItemClicked with the
    /// device as sender and hides the list.
    /// </summary>
    public class DeviceTootips : GPanel
    {
        private readonly List<GButton> items = new List<GButton>();

        public event EventHandler ItemClicked;

        public OperateType OpType { get; set; }

        public void ClearDevcieItems()
        {
            foreach (GButton item in items)
            {
                GControls.Remove(item);
                item.Dispose();
            }
            items.Clear();
        }

        public void AddDevices(List<IMobileDevice> devices)
        {
            int top = Padding.Top;
            foreach (IMobileDevice device in devices)
            {
                GButton item = new GButton();
                item.Text = device.DeviceInfo.DisplayName;
                item.Tag = device;
                item.Location = new Point(Padding.Left, top);
                item.Size = new Size(Width - Padding.Horizontal, Global.Adjust(26));
                item.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                item.Click += new EventHandler(item_Click);
                GControls.Add(item);
                items.Add(item);
                top += item.Height + Global.Adjust(2);
            }
        }

        /// <summary>
        /// Shows the list on top and gives it the focus; it hides again when the focus leaves it.
        /// </summary>
        public void ShowModal()
        {
            Show();
            BringToFront();
            Focus();
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            Hide();
        }

        private void item_Click(object sender, EventArgs e)
        {
            Hide();
            if (ItemClicked != null)
                ItemClicked(((GButton)sender).Tag, e);
        }
    }
}
