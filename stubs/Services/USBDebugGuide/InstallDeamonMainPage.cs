// Stands for the helper-app install guide page of the maker's guide library (Syromex.DraveBex.USBDebugGuide): plain text asking to allow the install on the phone.
using System.Drawing;
using WUL.Ctrls;
using WUL.Localization;

namespace Syromex.DraveBex.USBDebugGuide
{
    public class InstallDeamonMainPage : GUserControl
    {
        private readonly GLabel lblTitle = new GLabel();
        private readonly GLabel lblSteps = new GLabel();

        public InstallDeamonMainPage(int vendorId, string manufacturer)
        {
            lblTitle.Text = ML.GetText("INF_InstallDeamon_Title", "Installing the connection app on your device");
            lblTitle.Location = new Point(40, 40);
            lblTitle.Size = new Size(800, 30);
            lblSteps.Text = string.Format(ML.GetText("INF_InstallDeamon_Steps",
                "Please tap \"Install\" or \"Allow\" on your {0} device when it asks to install the app."),
                string.IsNullOrEmpty(manufacturer) ? "Android" : manufacturer);
            lblSteps.Location = new Point(40, 80);
            lblSteps.Size = new Size(800, 80);
            lblSteps.WordWrap = true;
            GControls.Add(lblTitle);
            GControls.Add(lblSteps);
        }
    }
}
