/*
 * Subclasses the add-in client base with a fixed identifier. It reports run mode Both and returns
 * null for both its main form and its main control.
 */
using Syromex.Common.Addin;
using System.Windows.Forms;

namespace ZALRELIN.Addins
{
    public class AddinProgram : AddinClient
    {
        public AddinProgram()
            : base("com.syromex.drfonewin.transfer")
        {
        }

        public override AddinRunMode RunMode
        {
            get
            {
                return AddinRunMode.Both;
            }
        }

        public override IAddinForm GetMainForm()
        {
            return null;
        }

        public override IAddinContainerControl GetMainControl()
        {
            return null;
        }
    }
}
