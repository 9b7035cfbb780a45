/*
 * Shows a welcome step that reports one tracking event when it loads and another when its start
 * button is clicked, then passes the click, with its original sender and arguments, to any
 * handlers of EventStart.
 */
using System;
using System.ComponentModel;
namespace IxtaDor.DeviceRes
{
    [ToolboxItem(true)]
    public partial class CollaboratSteps1 : WUL.Ctrls.GUserControl
    {
        public CollaboratSteps1()
        {
            InitializeComponent();
        }

        #region events

        private void CollaboratSteps1_Load(object sender, EventArgs e)
        {
            IxtaDor.Util.SensorsHelper.TrackerEvent("FoneM_WC_Get_Started");
        }
        private void btnStart_Click(object sender, EventArgs e)
        {
            IxtaDor.Util.SensorsHelper.TrackerEvent("FoneM_WC_Click_Get_Started");
            OnEventStart(sender, e);
        }
        private void OnEventStart(object sender, EventArgs e)
        {
            // The null check means a click with no subscribers raises nothing instead of throwing.
            if (EventStart != null)
            {
                EventStart(sender, e);
            }
        }

        public event EventHandler EventStart;
        #endregion
    }
}
