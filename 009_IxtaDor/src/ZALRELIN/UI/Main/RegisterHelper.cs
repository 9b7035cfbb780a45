/*
 * Gates trial-limited transfer operations behind a license check and per-key trial counters. The
 * license check uses one of two purchase ids, picked by whether the connected device is Android.
 * The TryOperation overloads test for an expired license first, then registration through
 * Registered, which calls HasAuth and caches its answer per platform for 30 minutes. They then
 * read the remaining trial count from TryUseHelper and show a trial/purchase dialog when needed.
 * The dialog callbacks log analytics events tagged with the shared static SourceTag. Commit lowers
 * a key's counter after the work is done, and the registry helpers keep a RegisterEmail value
 * under both LocalMachine and CurrentUser in step with the license state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Syromex.DraveBex.Common.MsgBox;
using Syromex.AppFramework.Foundation;
using Syromex.AppFramework.Services;
using WUL.Ctrls;
using System.Windows.Forms;
using WUL.Localization;
using TagLib;
using System.Runtime.InteropServices;
using ZALRELIN.UI.Main;
using Syromex.Common.Register;
using SyroMex.DrFoneBackpMac;
namespace ZALRELIN.UI.Main
{
    /// <summary>
    /// All state here is static, so every caller shares the same cached authorization results and
    /// the same SourceTag.
    /// </summary>
    public static class RegisterHelper
    {
        /// <summary>
        /// Used for non-Android devices and also when no device is connected, as
        /// GetCurrentPurchaseId falls back to it.
        /// </summary>
        public static string PurchaseId = "com.syromex.drfonemac.iostransfer";
        public static string AndroidPurchaseId = "com.syromex.drfonemac.androidtransfer";
        /// <summary>
        /// Overwritten by each TryOperation call and read later by the dialog callbacks, so those
        /// events report the tag of the most recent call.
        /// </summary>
        public static string SourceTag;
        public static bool Init()
        {
            // Returns whatever TryUseHelper reports when it creates the trial-count configuration
            // file.
            return TryUseHelper.CreateTryUseConfigFile();
        }

        /// <summary>
        /// A single timestamp shared by the iOS and Android caches. Starting at MinValue makes the
        /// first HasAuth call query the server.
        /// </summary>
        static DateTime _LastCheckAuthTime = DateTime.MinValue;
        /// <summary>
        /// Cached HasAuth answers, one per platform. They are written only at the end of HasAuth,
        /// and both are cleared when no device is connected.
        /// </summary>
        static bool _HasAuth = false;
        static bool _AndroidHasAuth = false;
        /// <summary>
        /// 是否为安卓设备授权
        /// </summary>
        public static bool AndroidHasAuth
        {
            get
            {
                // Queries the service directly with an empty device id on every read, without
                // using the cached _AndroidHasAuth value.
                return WAF.CheckAuth(AndroidPurchaseId, "") == AuthorizationStatus.Authorized;
            }
        }

        public static string GetCurrentPurchaseId()
        {
            // The Android purchase id is returned only when a connected device reports the Android
            // platform. Otherwise, including when no device is connected, the iOS id is returned.
            if (IxtaDor.MainForm.CurrentDevice == null)
                return PurchaseId;
            else if (IxtaDor.MainForm.CurrentDevice.DeviceInfo.OSPlatform == ZALRELIN.Device.MobilePlatformID.Android)
                return AndroidPurchaseId;
            else
                return PurchaseId;
        }

        public static string GetDeviceID()
        {
            if (IxtaDor.MainForm.CurrentDevice != null)
                return IxtaDor.MainForm.CurrentDevice.DeviceInfo.SerialNumber;
            // An empty device id is what CheckAuth receives when no device is connected.
            return "";
        }
        /// <summary>
        /// 已完善业务注册量统计。
        /// </summary>
        public static bool TryOperation(string key, IWin32Window owner, ZALRELIN.Device.MobilePlatformID OSPlatform,string sourceTag, bool isSaveToPC = false)
        {

            // The order of checks is: expired license, Save-to-PC with either product,
            // registration, then the remaining trial count. The first check that decides the
            // outcome returns.
            SourceTag = sourceTag;
            // The expiry check uses the purchase id and serial of the currently connected device,
            // not the OSPlatform argument.
            AuthorizationStatus auth = WAF.CheckAuth(GetCurrentPurchaseId(), GetDeviceID());
            if (auth == AuthorizationStatus.Expired)
            {
                string overMsg = ML.GetText("INF_DateTimeOverLimit", "已过期");

                string buyBtnText = ML.GetText("INF_RecoveryErrorButtonHint", "Contact US");
                string continueText = ML.GetText("INF_DrContinueTrial", "Continue Trial");
                // Only the OK button opens the buy flow. Whatever the user picks, an expired
                // license makes this call return false.
                if (MsgBox.Show(owner, new OKCancelMessageForm(overMsg, MessageBoxIcon.Warning, buyBtnText, "", true)) == DialogResult.OK)
                {
                    // Here the product is chosen from the OSPlatform argument: any value other
                    // than iOS buys the Android id.
                    if (OSPlatform == ZALRELIN.Device.MobilePlatformID.iOS)
                        DrFoneConKit.BuyClickedFuctionID(RegisterHelper.PurchaseId, 0);
                    else
                        DrFoneConKit.BuyClickedFuctionID(RegisterHelper.AndroidPurchaseId, 0);
                }

                return false;
            }

            // Saving to the PC with no device connected is allowed when either product is
            // authorized. A missing stored license forces Unauthorized, so a status reported
            // without a license does not count.
            if (isSaveToPC && IxtaDor.MainForm.CurrentDevice == null)
            {
                AuthorizationStatus auth1 = WAF.CheckAuth(PurchaseId, RegisterHelper.GetDeviceID());
                if (WAF.GetLicense(RegisterHelper.PurchaseId) == null)
                    auth1 = AuthorizationStatus.Unauthorized;
                AuthorizationStatus auth2 = WAF.CheckAuth(AndroidPurchaseId, RegisterHelper.GetDeviceID());
                if (WAF.GetLicense(RegisterHelper.AndroidPurchaseId) == null)
                    auth2 = AuthorizationStatus.Unauthorized;
                if (AuthorizationStatus.Authorized == auth1
                    || auth2 == AuthorizationStatus.Authorized ) 
                {
                    return true;
                }
            }

            // Registered runs HasAuth, which may contact the license service when the cache is
            // stale or false.
            if (Registered)
            {
                // Registered users skip the trial counters entirely; updateAuth only refreshes
                // time-based licenses.
                updateAuth();
                return true;
            }
            // A positive count returns true without using up a trial; the counter is lowered
            // separately through Commit. The key is used as given, so callers needing the Android
            // variant pass it through GetCurrentKey first.
            if (TryUseHelper.ReadLeftTimes(key) <= 0)
            {
                if (OSPlatform == ZALRELIN.Device.MobilePlatformID.Android)
                {
                    // The popup event is logged before the dialog opens, so it is recorded even if
                    // the user dismisses the dialog at once.
                    IxtaDor.Util.SensorsHelper.TrackerEvent("FoneM_BuyPopUp", new Dictionary<string, object>
                {
                    { "Source_Func", sourceTag }
                });
                    var result = Syromex.Common.Register.TrialHelper.ShowTrialForm(owner, sourceTag, AndroidPurchaseId,
                                                                         BuyTrailCallBackHandler,
                                                                         TrialCallBackHandler, RegisterCallBackHandler,
                                                                         CancelCallBackHandler);
                    // Any result other than OK refuses the operation. Cancel additionally logs an
                    // exit event.
                    if (result != DialogResult.OK)
                    {
                        if (result == DialogResult.Cancel)
                        {
                            IxtaDor.Util.SensorsHelper.TrackerEvent("FoneM_BuyPopUp_Click_Exit", new Dictionary<string, object>
                        {
                            {"Source_Func", SourceTag}
                        });
                        }

                        return false;
                    }
                }
                else
                {
                    IxtaDor.Util.SensorsHelper.TrackerEvent("FoneM_BuyPopUp", new Dictionary<string, object>
                {
                    { "Source_Func", sourceTag }
                });
                    var result = Syromex.Common.Register.TrialHelper.ShowTrialForm(owner, sourceTag, PurchaseId,
                                                                         BuyTrailCallBackHandler,
                                                                         TrialCallBackHandler,
                                                                         RegisterCallBackHandler, CancelCallBackHandler);
                    if (result != DialogResult.OK)
                    {
                        if (result == DialogResult.Cancel)
                        {
                            IxtaDor.Util.SensorsHelper.TrackerEvent("FoneM_BuyPopUp_Click_Exit", new Dictionary<string, object>
                                {
                                    {"Source_Func", SourceTag}
                                });
                        }
                        return false;
                    }
                }

                // OK alone is not enough; registration is checked again. HasAuth reuses only a
                // cached true, so a license bought in the dialog is seen immediately.
                return Registered;
            }
            return true;
        }

        /// <summary>
        /// Prefixes the key for Android devices. For example, with an Android device connected,
        /// "Contacts" becomes "AndroidContacts"; with no device or an iOS device it is returned
        /// unchanged.
        /// </summary>
        public static string GetCurrentKey(string key)
        {
            if (IxtaDor.MainForm.CurrentDevice != null && IxtaDor.MainForm.CurrentDevice.DeviceInfo.OSPlatform == ZALRELIN.Device.MobilePlatformID.Android)
            {
                key = "Android" + key;
            }
            return key;
        }

        /// <summary>
        /// expect is how many items the caller wants to process. actual receives how many it may
        /// process, which is 0 whenever the method returns false, except where noted below.
        /// </summary>
        public static bool TryOperation(string key, int expect, out int actual, IWin32Window owner,
            ZALRELIN.Device.MobilePlatformID OSPlatform, string sourceTag, TransferLimitedType limitedType=TransferLimitedType.FileType)
        {
            SourceTag = sourceTag;
            AuthorizationStatus auth = WAF.CheckAuth(GetCurrentPurchaseId(), GetDeviceID());
            if (auth == AuthorizationStatus.Expired)
            {
                string overMsg = ML.GetText("INF_DateTimeOverLimit", "OverTime");
                string buyBtnText = ML.GetText("INF_RecoveryErrorButtonHint", "Contact US");
                string continueText = ML.GetText("INF_DrContinueTrial", "Continue Trial");
                if (MsgBox.Show(owner, new OKCancelMessageForm(overMsg, MessageBoxIcon.Warning, buyBtnText, continueText, true)) == DialogResult.OK)
                {
                    if (OSPlatform == ZALRELIN.Device.MobilePlatformID.iOS)
                        DrFoneConKit.BuyClickedFuctionID(RegisterHelper.PurchaseId, 0);
                    else
                        DrFoneConKit.BuyClickedFuctionID(RegisterHelper.AndroidPurchaseId, 0);
                }
                // actual is set on every exit path because it is an out parameter.
                actual = 0;
                return false;
            }
            if (Registered)
            {
                // Registered users get the full requested amount.
                actual = expect;
                updateAuth();
                return true;
            }
            actual = 0;
            // A key unknown to TryUseHelper refuses the operation with actual 0 and shows no
            // dialog.
            if (!TryUseHelper.ContainKey(key))
            {
                return false;
            }

            actual = TryUseHelper.ReadLeftTimes(key);
            // No trials left: the dialog is the only way forward, and only a completed
            // registration allows the operation.
            if (actual <= 0)
            {
                if (OSPlatform == ZALRELIN.Device.MobilePlatformID.Android)
                {
                    IxtaDor.Util.SensorsHelper.TrackerEvent("FoneM_BuyPopUp", new Dictionary<string, object>
                {
                    { "Source_Func", sourceTag }
                });
                    var result =Syromex.Common.Register.TrialHelper.ShowTrialForm(owner, sourceTag, AndroidPurchaseId,
                                                                         BuyTrailCallBackHandler,
                                                                         TrialCallBackHandler,
                                                                         RegisterCallBackHandler, CancelCallBackHandler);
                    if (result != DialogResult.OK)
                    {
                        if (result == DialogResult.Cancel)
                        {
                            IxtaDor.Util.SensorsHelper.TrackerEvent("FoneM_BuyPopUp_Click_Exit", new Dictionary<string, object>
                        {
                            {"Source_Func", SourceTag}
                        });
                        }
                        return false;
                    }
                }
                else
                {
                    var result = Syromex.Common.Register.TrialHelper.ShowTrialForm(owner, sourceTag, PurchaseId,
                                                                        BuyTrailCallBackHandler,
                                                                        TrialCallBackHandler,
                                                                        RegisterCallBackHandler, CancelCallBackHandler);
                    if (result != DialogResult.OK)
                    {
                        if (result == DialogResult.Cancel)
                        {
                            IxtaDor.Util.SensorsHelper.TrackerEvent("FoneM_BuyPopUp_Click_Exit", new Dictionary<string, object>
                        {
                            {"Source_Func", SourceTag}
                        });
                        }
                        return false;
                    }
                }
                // After OK, an unregistered user is still refused here, because no trial count
                // remains to grant.
                if (Registered)
                {
                    actual = expect;
                    updateAuth();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // Trials remain, but the dialog is still shown, and it receives limitedType and
                // the remaining count so it can show the limit.
                if (OSPlatform == ZALRELIN.Device.MobilePlatformID.Android)
                {
                    // Android contact transfers that fit within the remaining count skip the
                    // dialog. actual is left at the remaining count rather than expect; for
                    // example expect 5 with 20 left returns true with actual 20.
                    if (limitedType == TransferLimitedType.phoneContactMax && actual > expect)
                    {
                        return true;
                    }
                    IxtaDor.Util.SensorsHelper.TrackerEvent("FoneM_BuyPopUp", new Dictionary<string, object>
                {
                    { "Source_Func", sourceTag }
                });
                    DialogResult result = Syromex.Common.Register.TrialHelper.ShowTrialForm(owner, sourceTag, AndroidPurchaseId,
                                                                     BuyTrailCallBackHandler,
                                                                     TrialCallBackHandler,
                                                                     RegisterCallBackHandler, CancelCallBackHandler, limitedType, actual);
                    if (result != DialogResult.OK)
                    {
                        if (result == DialogResult.Cancel)
                        {
                            IxtaDor.Util.SensorsHelper.TrackerEvent("FoneM_BuyPopUp_Click_Exit", new Dictionary<string, object>
                            {
                                {"Source_Func", SourceTag}
                            });
                        }
                        return false;
                    } 
                }
                else
                {

                    IxtaDor.Util.SensorsHelper.TrackerEvent("FoneM_BuyPopUp", new Dictionary<string, object>
                {
                    { "Source_Func", sourceTag }
                });
                    DialogResult result =Syromex.Common.Register.TrialHelper.ShowTrialForm(owner, sourceTag, PurchaseId,
                                                                     BuyTrailCallBackHandler,
                                                                     TrialCallBackHandler,
                                                                     RegisterCallBackHandler, CancelCallBackHandler, limitedType, actual);
                    if (result != DialogResult.OK)
                    {
                        if (result == DialogResult.Cancel)
                        {
                            IxtaDor.Util.SensorsHelper.TrackerEvent("FoneM_BuyPopUp_Click_Exit", new Dictionary<string, object>
                            {
                                {"Source_Func", SourceTag}
                            });
                        }
                        return false;
                    }        
                }
                // Without registration the grant is capped by the remaining trials. For example,
                // expect 50 with 10 left gives actual 10, and expect 3 with 10 left gives 3.
                if (Registered)
                {
                    actual = expect;
                }
                else
                {
                    actual = Math.Min(expect, actual);
                }
                return true;
            }
        }

        /// <summary>
        /// Reached only from paths where Registered has just returned true. For time-based licenses
        /// it tells the service to refresh the authorization for the current product and device.
        /// </summary>
        private static void updateAuth()
        {
            string purchaseId = GetCurrentPurchaseId();
            License license = WAF.GetLicense(purchaseId);
            if (license.LicenseType == LicenseType.TimeBase)
            {
                WAF.UpdateAuth(purchaseId, GetDeviceID());
            }
        }

        private static void BuyTrailCallBackHandler(object sender, EventArgs e)
        {
            // The buy action uses the id recorded by TrialHelper for the dialog that is showing,
            // not either purchase id field.
            SyroMex.DrFoneBackpMac.DrFoneConKit.BuyClickedFuctionID(TrialHelper.currentGuid, 0);
            Syromex.DataCollect.GATracker.Instance.TrackEvent("Buy_Behaviour", "BuyModule_Trial", "Transfer");

            IxtaDor.Util.SensorsHelper.TrackerEvent("FoneM_BuyPopUp_Click_Buy", new Dictionary<string, object>
                {
                    {"Source_Func", SourceTag}
                });
        }
        private static void CancelCallBackHandler(object sender, EventArgs e)
        {
            // Logs both the GA event and the Sensors event with the last SourceTag.
            Syromex.DataCollect.GATracker.Instance.TrackEvent("Buy_Behaviour", "BuyModule_ClickCancel", "Transfer");
            IxtaDor.Util.SensorsHelper.TrackerEvent("FoneM_BuyPopUp_Click_Cancel", new Dictionary<string, object>
                {
                    {"Source_Func", SourceTag}
                });
        }
        private static void RegisterCallBackHandler(object sender, EventArgs e)
        {
            Syromex.DataCollect.GATracker.Instance.TrackEvent("Buy_Behaviour", "BuyModule_ClickRegister", "Transfer");

            IxtaDor.Util.SensorsHelper.TrackerEvent("FoneM_BuyPopUp_Click_Register", new Dictionary<string, object>
                {
                    {"Source_Func", SourceTag},
                    {"Trigger_Func",Syromex.AppFramework.Foundation.WAF.HasLogon?"Activate_Status":"Register"}
                });


        }
        private static void TrialCallBackHandler(object sender, EventArgs e)
        {
            Syromex.DataCollect.GATracker.Instance.TrackEvent("Buy_Behaviour", "BuyModule_ClickTrial", "Transfer");

            IxtaDor.Util.SensorsHelper.TrackerEvent("FoneM_BuyPopUp_Click_Trial", new Dictionary<string, object>
                {
                    {"Source_Func", SourceTag}
                });
        }
        /// <summary>
        /// Returns true in every case; both values come straight from TryUseHelper.
        /// </summary>
        public static bool GetValue(string key, out int max, out int left)
        {
            max = TryUseHelper.ReadMaxTimes(key);
            left = TryUseHelper.ReadLeftTimes(key);
            return true;
        }

        /// <summary>
        /// Registered users' counters are never lowered. The result is clamped at zero; for
        /// example, 3 left with a count of 5 writes 0.
        /// </summary>
        public static void Commit(string key, int count)
        {
            if (!Registered)
            {
                int max, left;
                GetValue(key, out max, out left);
                TryUseHelper.WriteLeftTimes(key, Math.Max(left - count, 0));
            }
        }

        public static bool ShowPurchaseForm(IntPtr handle, string[] purchaseIds)
        {
            bool result = false;
            DialogResult res = DialogResult.None;
            res = WAF.ShowPurchaseForm(handle, purchaseIds);
            // A dialog result of OK is not trusted on its own; HasAuth must also confirm the
            // license.
            if (DialogResult.OK == res && HasAuth())
            {
                result = true;
            }
            return result;
        }

        public static bool HasAuth()
        {
            // Non-Android devices use _HasAuth. Android devices and the no-device case both fall
            // to the _AndroidHasAuth branch.
            if (IxtaDor.MainForm.CurrentDevice != null && IxtaDor.MainForm.CurrentDevice.DeviceInfo.OSPlatform != ZALRELIN.Device.MobilePlatformID.Android)
            {
                if (_HasAuth && Syromex.AppFramework.Foundation.WAF.HasLogon)
                {
                    //每隔30分钟验证一次
                    if ((DateTime.Now - _LastCheckAuthTime).TotalMinutes < 30)
                    {
                        // A cached value is reused only when it is true, a member is logged on,
                        // and fewer than 30 minutes have passed. A cached false always re-queries.
                        return _HasAuth;
                    }
                }
            }
            else
            {
                if (_AndroidHasAuth && Syromex.AppFramework.Foundation.WAF.HasLogon)
                {
                    //每隔30分钟验证一次
                    if ((DateTime.Now - _LastCheckAuthTime).TotalMinutes < 30)
                    {
                        return _AndroidHasAuth;
                    }
                }
            }


            // The timestamp is set before querying and is shared, so a check for one platform
            // restarts the 30-minute window for the other.
            _LastCheckAuthTime = DateTime.Now;
            bool auth = false;
            AuthorizationStatus authStatus = WAF.CheckAuth(GetCurrentPurchaseId(), GetDeviceID());
            // Without a stored license the status is treated as Unauthorized, whatever CheckAuth
            // returned.
            if (WAF.GetLicense(GetCurrentPurchaseId()) == null)
                authStatus = AuthorizationStatus.Unauthorized;
            if (AuthorizationStatus.Authorized == authStatus)
            {
                // An authorized status also needs a logged-on member with a non-empty email before
                // it counts.
                if (!String.IsNullOrEmpty(Syromex.AppFramework.Foundation.WAF.LogonMember.Email))
                {
                    auth = true;
                }
            }

            // With no device both caches are cleared, but the freshly computed result is still
            // returned to the caller.
            if (IxtaDor.MainForm.CurrentDevice == null)
            {
                _HasAuth = false;
                _AndroidHasAuth = false;
            }
            else if (IxtaDor.MainForm.CurrentDevice.DeviceInfo.OSPlatform != ZALRELIN.Device.MobilePlatformID.Android)
            {
                _HasAuth = auth;
            }
            else
            {
                _AndroidHasAuth = auth;
            }

            return auth;
        }

        public static bool IsClickBuySkipToWebPage
        {
            get
            {
                try
                {
                    // True when the customization client has a non-empty IsClickBuySkipToWebPage
                    // string. Any exception while reading it also yields true.
                    return !string.IsNullOrEmpty(Syromex.CBS.CustomizeClient.StringInfo("IsClickBuySkipToWebPage"));
                }
                catch
                {
                    return true;
                }
            }
        }

        public static string GetProductPurchaseStatus()
        {
            // Returned unchanged when no member is logged on.
            string productPurchaseStatus = "Free";
            if (Syromex.AppFramework.Foundation.WAF.HasLogon)
            {
                // Both products are checked; the result is one of four strings: "Free",
                // "iOS_Purchased", "Android_Purchased" or "All_Purchased".
                bool isIOSAuthorized = GetAuthorizationStatus(RegisterHelper.PurchaseId);
                bool isAndroidAuthorized = GetAuthorizationStatus(RegisterHelper.AndroidPurchaseId);
                if (isIOSAuthorized && isAndroidAuthorized)
                {
                    productPurchaseStatus = "All_Purchased";
                }
                else if (isIOSAuthorized)
                {
                    productPurchaseStatus = "iOS_Purchased";
                }
                else if (isAndroidAuthorized)
                {
                    productPurchaseStatus = "Android_Purchased";
                }
            }
            return productPurchaseStatus;
        }

        private static bool GetAuthorizationStatus(string purchasedId)
        {
            try
            {
                AuthorizationStatus status = Syromex.AppFramework.Foundation.WAF.CheckAuth(purchasedId, "");
                if (WAF.GetLicense(purchasedId) == null)
                    status = AuthorizationStatus.Unauthorized;
                // Expired, device-over-limit and PID-mismatch licenses count as purchased here,
                // since a license exists even if it cannot be used now.
                if (AuthorizationStatus.PidNotMatch == status ||
                    AuthorizationStatus.Authorized == status ||
                    AuthorizationStatus.Expired == status ||
                    AuthorizationStatus.DeviceOverLimit == status)
                {
                    return true;
                }
            }
            catch
            {

            }

            // Reached when no listed status matched or when the service threw an exception.
            return false;
        }

        public static void ResetAuth()
        {
            // Clears only the non-Android cache, so the next HasAuth call for an iOS device
            // queries the service again.
            _HasAuth = false;
        }

        public static void ShowLoginForm(IntPtr handle)
        {
            WAF.ShowLoginForm(handle);
        }

        public static bool Registered
        {
            get
            {
                // Each read runs HasAuth and can update the cached state and timestamp.
                return HasAuth();

            }
        }

        public static void WriteRegisterMail(string email)
        {
            // The same subkey path is used under both hives, and IsRegisterMailExist reads that
            // same path.
            var reKeyLM = String.Format("SOFTWARE\\{0}\\{1}", Application.CompanyName, "DrFoneTransfer");
            WriteRegisterValue(Microsoft.Win32.Registry.LocalMachine, reKeyLM, "RegisterEmail", email);
            WriteRegisterValue(Microsoft.Win32.Registry.CurrentUser, reKeyLM, "RegisterEmail", email);
        }

        /// <summary>
        /// 写注册表
        /// </summary>
        /// <param name="rootKey">根级</param>
        /// <param name="keyName">一级子键名称</param>
        /// <param name="valueName">属性名称</param>
        /// <param name="value">属性值</param>
        private static void WriteRegisterValue(Microsoft.Win32.RegistryKey rootKey, string keyName, string valueName, string value)
        {
            try
            {
                // Only an existing subkey is written; if it is missing, nothing is created. Only
                // SecurityException is caught, so other exceptions reach the caller.
                using (Microsoft.Win32.RegistryKey settingKey = rootKey.OpenSubKey(keyName, true))
                {
                    if (settingKey != null)
                    {
                        settingKey.SetValue(valueName, value);
                    }
                }
            }
            catch (System.Security.SecurityException)
            {
            }
        }

        public static void CheckRegisterMail()
        {
            var reKeyLM = String.Format("SOFTWARE\\{0}\\{1}", Application.CompanyName, "DrFoneTransfer");
            // The email counts as present only when both hives hold a non-empty value.
            var blnEmailExistLM = IsRegisterMailExist(Microsoft.Win32.Registry.LocalMachine, reKeyLM, "RegisterEmail");
            var blnEmailExistCU = IsRegisterMailExist(Microsoft.Win32.Registry.CurrentUser, reKeyLM, "RegisterEmail");
            var blnEmailExist = blnEmailExistLM && blnEmailExistCU;
            // When registered, the email is rewritten if either hive lacks it. When not
            // registered, it is blanked only if both hives still hold it.
            if (WUL.Reg.WSProductReg.Registered)
            {
                if (!blnEmailExist)
                {
                    WriteRegisterMail(WUL.Reg.WSProductReg.Email);
                }
            }
            else
            {
                if (blnEmailExist)
                {
                    // Writing an empty string makes IsRegisterMailExist report false on the next
                    // check.
                    WriteRegisterMail("");
                }
            }
        }

        public static void WAFCheckRegisterMail()
        {
            var reKeyLM = String.Format("SOFTWARE\\{0}\\{1}", Application.CompanyName, "DrFoneTransfer");
            var blnEmailExistLM = IsRegisterMailExist(Microsoft.Win32.Registry.LocalMachine, reKeyLM, "RegisterEmail");
            var blnEmailExistCU = IsRegisterMailExist(Microsoft.Win32.Registry.CurrentUser, reKeyLM, "RegisterEmail");
            var blnEmailExist = blnEmailExistLM && blnEmailExistCU;
            // Unlike CheckRegisterMail, this only adds the logged-on member's email and never
            // clears it.
            if (HasAuth())
            {
                if (!blnEmailExist)
                {
                    WriteRegisterMail(Syromex.AppFramework.Foundation.WAF.LogonMember.Email);
                }
            }
        }

        private static bool IsRegisterMailExist(Microsoft.Win32.RegistryKey rootKey, string keyName, string valueName)
        {
            try
            {
                // A null root is reported as missing rather than dereferenced.
                if (rootKey == null)
                {
                    return false;
                }
                using (Microsoft.Win32.RegistryKey settingKey = rootKey.OpenSubKey(keyName, false))
                {
                    if (settingKey != null)
                    {
                        object obj = settingKey.GetValue(valueName);
                        // A value that is absent or converts to an empty string counts as missing.
                        return obj != null && !String.IsNullOrEmpty(obj.ToString());
                    }
                    return false;
                }
            }
            catch (System.Security.SecurityException)
            {
                return false;
            }
        }
    }
}
