using System;
using System.Windows.Forms;
using WUL.Ctrls;

namespace IxtaDor
{
    /// <summary>
    /// The program's dialog base: a G host form shown as a fixed, centred dialog without
    /// minimize/maximize boxes.
    /// </summary>
    public class BaseForm : GHostForm
    {
        public BaseForm()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
        }
    }
}
