// Stands for the maker's sign-in, licence, purchase and update framework (Syromex.AppFramework.Foundation.WAF).
// There is no licence server: every licence check answers Unauthorized, there is no licence and nobody is
// signed in; the sign-in, member, purchase and update windows only show a plain message, buy nothing and
// change nothing, and the update check finds nothing. What they show is recorded in the stand-ins' log (waf.log).
using System;
using System.Drawing;
using System.Windows.Forms;
using Syromex.AppFramework.Services;
using Syromex.AppFramework.UI.Model.Authentication;

namespace Syromex.AppFramework.Foundation
{
    public delegate void FeatureShowingEventHandler(object sender, FeatureShowingEventArgs e);

    public class FeatureShowingEventArgs : EventArgs
    {
        public FeatureShowingEventArgs(string functionId, int buyType)
        {
            FunctionId = functionId;
            BuyType = buyType;
        }

        public string FunctionId { get; }
        public int BuyType { get; }
    }

    public static class WAF
    {
        public static event EventHandler MemberLicenseChanged;
        public static event EventHandler MemberStatusChanged;
        public static event EventHandler LicenseLoaded;
        public static event FeatureShowingEventHandler FeatureShow;

        public static Color Color { get; set; }

        public static bool HasLogon
        {
            get { return false; }
        }

        // Null: nobody is signed in.
        public static Member LogonMember
        {
            get { return null; }
        }

        // The framework's service cannot be reached.
        public static bool OnStart(string appId, string language)
        {
            return false;
        }

        public static void OnExit()
        {
        }

        public static AuthorizationStatus CheckAuth(string purchaseId, string deviceId)
        {
            return AuthorizationStatus.Unauthorized;
        }

        public static AuthorizationStatus UpdateAuth(string purchaseId, string deviceId)
        {
            return AuthorizationStatus.Unauthorized;
        }

        public static WAFLicenseInfo GetLicense(string purchaseId)
        {
            return null;
        }

        public static void ShowLoginForm(IntPtr owner)
        {
            Show(owner, "Signing in is not available: there is no account service.");
        }

        public static void ShowMemberForm(IntPtr owner)
        {
            Show(owner, "Nobody is signed in.");
        }

        public static DialogResult ShowPurchaseForm(IntPtr owner, string[] purchaseIds)
        {
            Show(owner, "Purchasing " + string.Join(", ", purchaseIds) + " is not available: there is no shop service.");
            return DialogResult.Cancel;
        }

        public static DialogResult ShowPurchaseForm(IntPtr owner, string purchaseId, bool modal, bool showTrial, object userState)
        {
            return ShowPurchaseForm(owner, new string[] { purchaseId });
        }

        public static void ShowUpdateForm(IntPtr owner)
        {
            Show(owner, "No update found.");
        }

        static void Show(IntPtr owner, string text)
        {
            StandIns.ServiceLog.Write("waf", "{0}", text);
            MessageBox.Show(Control.FromHandle(owner), text, Application.ProductName);
        }
    }
}
