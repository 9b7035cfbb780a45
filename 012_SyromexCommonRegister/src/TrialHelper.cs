using System;
using System.IO;
using System.Windows.Forms;
using Syromex.AppFramework.Foundation;
using Syromex.AppFramework.Services;

namespace Syromex.Common.Register
{
    /// <summary>
    /// Opens the trial/buy dialog and asks the licence framework (WAF) what is licensed.
    /// </summary>
    public static class TrialHelper
    {
        /// <summary>The purchase id of the dialog shown last; the buy callback buys it.</summary>
        public static string currentGuid;

        /// <summary>
        /// Shows TrialTipForm for purchaseId, modal to owner. Its buttons call the callbacks and give
        /// Yes (Buy Now), OK (Continue Trial), Ignore (Register) or Cancel (Cancel or closed).
        /// </summary>
        public static DialogResult ShowTrialForm(IWin32Window owner, string sourceTag, string purchaseId,
            EventHandler buyClick, EventHandler trialClick, EventHandler registerClick, EventHandler cancelClick,
            TransferLimitedType limitedType = TransferLimitedType.None, int usedCount = 0)
        {
            currentGuid = purchaseId;
            using (var form = new TrialTipForm(purchaseId, buyClick, trialClick, registerClick, cancelClick, limitedType, usedCount))
            {
                return form.ShowDialog(owner);
            }
        }

        /// <summary>True when WAF authorizes the function guid on this computer (any device).</summary>
        public static bool CheckWafAuth(string guid, bool isSuit)
        {
            return WAF.CheckAuth(guid, string.Empty) == AuthorizationStatus.Authorized;
        }

        /// <summary>True when WAF authorizes the last dialog's purchase id or any function of the trial layout.</summary>
        public static bool IsPurcharsedDrFone()
        {
            if (currentGuid != null && CheckWafAuth(currentGuid, false))
                return true;
            return TrialLayoutLoader.PurchaseGuidList.Exists(guid => CheckWafAuth(guid, false));
        }

        /// <summary>
        /// True when a customisation file is present at path (empty: Customization.xml beside the
        /// program); oldPath receives the file looked at.
        /// </summary>
        public static bool HasEditedCustomXML(string path, ref string oldPath)
        {
            oldPath = string.IsNullOrEmpty(path) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Customization.xml") : path;
            return File.Exists(oldPath);
        }
    }
}
