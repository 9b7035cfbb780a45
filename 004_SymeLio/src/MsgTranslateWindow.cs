/*
 * Creates an invisible native window whose messages go first to a caller-supplied delegate and
 * then to the default handling.
 */
using System.Windows.Forms;

namespace SymeLio
{
    public class MsgTranslateWindow : NativeWindow
    {
        MsgTranslateWinPro winPro = null;

        public MsgTranslateWindow(MsgTranslateWinPro winPro)
        {
            this.winPro = winPro;
            CreateHandle(new CreateParams());
        }
        protected override void WndProc(ref Message m)
        {
            if (winPro != null)
            {
                winPro(ref m);
            }
            base.WndProc(ref m);
        }
    }
}
