/*
 * Gathers contact helpers behind one shared instance. Account type names are loaded from the
 * t_phoneaccounts table of the driver database and are never cleared. Label lookups turn a
 * device's property labels into names, ids or combo items. Display names are built in the
 * configured name order, and localized account names map to tip text, skin name and numeric tag.
 * Every label lookup goes through the passed device's ContactManager. The account dictionary is
 * filled on first use by GetAccountTypeDisplayName, IsPhoneAccount or GetPhoneAccount.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Linq;

using ZALRELIN.Device;
using ZALRELIN.Common.Data;
using ZALRELIN.Device.Connection;


namespace IxtaDor.DeviceRes.Information.Contact
{
    internal class ContactUtil
    {
        /// <summary>
        /// Numeric tags handed out by GetAccountInfos; these values do not all match the numbers in
        /// the skin names chosen alongside them.
        /// </summary>
        private enum AccountType
        {
            Phone = 0,
            iCloud = 1,
            Facebook = 2,
            Exchange = 3,
            Google = 4,
            YaHoo = 5,
            Aol = 6,
            Other = 7
        }

        #region 字段
        public static readonly string[] InvalidStrs = new string[] { @"\", @"/", @"""", @":", @"<", @">", @"?", @"*", @"|" };
        /// <summary>
        /// A negated character class: a match means the input holds at least one character outside
        /// the allowed digits, space and listed symbols.
        /// </summary>
        public const string IllegallPhoneNumberPatten = @"[^0-9 +\\-\\\\*#\\\\(\\\\)pwPW,nN;/.]";
        /// <summary>
        /// Localized account names, resolved once when the type is initialized; GetAccountInfos
        /// compares account types against these display strings, not against keys, so its result
        /// depends on the current language's text.
        /// </summary>
        public static string AOLAccount = WUL.Localization.ML.GetText("INF_AOLAccount", "Aol");
        public static string ExchangeAccount = WUL.Localization.ML.GetText("INF_ExchangeAccount", "Exchange");
        public static string GmailAccount = WUL.Localization.ML.GetText("INF_GmailAccount", "Gmail");
        public static string iCloudAccount = WUL.Localization.ML.GetText("INF_iCloudAccount", "iCloud");
        public static string OtherAccount = WUL.Localization.ML.GetText("INF_OtherAccount", "Other Account");
        public static string PhoneAccount = WUL.Localization.ML.GetText("INF_PhoneAccount", "iDevice");
        public static string YahooAccount = WUL.Localization.ML.GetText("INF_YahooAccount", "Yahoo");
        public static string FacebookAccount = WUL.Localization.ML.GetText("INF_FacebookAccount", "Facebook");
        // 添加账户类型描述
        private static string FacebookAccountTip = WUL.Localization.ML.GetText("INF_FacebookAccountTip", "Facebook联系人");
        /// <summary>
        /// Tip texts returned by GetAccountInfos, one for each account name above.
        /// </summary>
        private static string LocalContactTip = WUL.Localization.ML.GetText("INF_LocalAccountTip", "本地联系人");
        private static string iCloudContactTip = WUL.Localization.ML.GetText("INF_iCloudAccountTip", "iCloud联系人");
        private static string ExchangeContactTip = WUL.Localization.ML.GetText("INF_ExchangeAccountTip", "Exchange联系人");
        private static string YahooContactTip = WUL.Localization.ML.GetText("INF_YahooAccountTip", "Yahoo联系人");
        private static string GmailContactTip = WUL.Localization.ML.GetText("INF_GmailAccountTip", "Gmail联系人");
        private static string OtherContactTip = WUL.Localization.ML.GetText("INF_OtherAccountTip", "其他账号联系人");
        private static string AolContactTip = WUL.Localization.ML.GetText("INF_AolAccountTip", "Aol联系人");

        /// <summary>
        /// Created at type initialization and reached only through Instance, since the constructor
        /// is private.
        /// </summary>
        private static ContactUtil instance = new ContactUtil();

        /// <summary>
        /// Maps accounttype to typename from t_phoneaccounts; stays null until a load succeeds.
        /// </summary>
        Dictionary<String, String> accountsTypeDic = null;
        #endregion

        public static ContactUtil Instance
        {
            get
            {
                return instance;
            }
        }

        private ContactUtil()
        {
        }

        /// <summary>
        /// Fills accountsTypeDic once; when the query returns no table or throws before the
        /// dictionary is created, the field stays null and the next call runs the query again.
        /// </summary>
        private void InitAccountsTypeDictionary()
        {
            try
            {
                if (accountsTypeDic == null)
                {
                    using (SqliteHelper sql = USBDriverManager.DriverDBSqliteHelper)
                    {
                        DataTable table = sql.ExecuteDataTable("select * from t_phoneaccounts");
                        if (table != null)
                        {
                            accountsTypeDic = new Dictionary<String, String>(table.Rows.Count);

                            foreach (DataRow row in table.Rows)
                            {
                                // Add throws on a repeated accounttype; the catch swallows it,
                                // leaving only the entries added before that row.
                                accountsTypeDic.Add(row["accounttype"].ToString(), row["typename"].ToString());
                            }
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Prefers the mapped type name; for an unknown type, or when the table could not be read,
        /// the raw type is kept, so type "X" with name "a@b" gives "X: a@b".
        /// </summary>
        public string GetAccountTypeDisplayName(string accountType, string accountName)
        {
            string displayName = accountType + ": " + accountName;
            this.InitAccountsTypeDictionary();
            if (accountsTypeDic != null && accountsTypeDic.ContainsKey(accountType))
            {
                displayName = accountsTypeDic[accountType] + ": " + accountName;
            }
            return displayName;
        }

        /// <summary>
        /// True only when the type's mapped name is exactly "Phone" (case-sensitive); a null or
        /// unknown type gives false.
        /// </summary>
        public bool IsPhoneAccount(string accountType)
        {
            InitAccountsTypeDictionary();
            if (accountType != null)
            {
                if (accountsTypeDic != null && accountsTypeDic.ContainsKey(accountType)
                    && accountsTypeDic[accountType] == "Phone")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first account, in enumeration order, whose type maps to "Phone", or null for
        /// a null device or when none matches.
        /// </summary>
        public IContactAccount GetPhoneAccount(IMobileDevice device)
        {
            if (device != null)
            {
                // Loads the account list synchronously when it is not yet in the Done state,
                // blocking the caller until the load finishes; a null task means nothing is
                // awaited.
                if (device.ContactManager.Accounts.SyncState != SyncState.Done)
                {
                    IAsyncTask async = device.ContactManager.Accounts.Load();
                    if (async != null)
                    {
                        async.WaitDone();
                    }
                }

                foreach (IContactAccount act in device.ContactManager.Accounts)
                {
                    if (IsPhoneAccount(act.Type))
                    {
                        return act;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Scans every contact of the device and keeps those whose group list contains groupID, in
        /// enumeration order; no match gives an empty array.
        /// </summary>
        public IContact[] GetGroupContacts(IMobileDevice device, int groupID)
        {
            List<IContact> groupContacts = new List<IContact>();
            foreach (IContact contact in device.ContactManager.Contacts)
            {
                if (contact.Groups.Contains(groupID))
                {
                    groupContacts.Add(contact);
                }
            }
            return groupContacts.ToArray();
        }

        /// <summary>
        /// Builds one ComboLabelItem per label of the given type, in the order GetLabels returns
        /// them, pairing the label id with its Name.
        /// </summary>
        public ComboLabelItem[] GetContactLabels(IMobileDevice device, PropertyLabelType labelType)
        {
            IContactPropertyLabel[] labels = device.ContactManager.Labels.GetLabels(labelType);
            ComboLabelItem[] items = new ComboLabelItem[labels.Length];
            int i = 0;
            foreach (IContactPropertyLabel label in labels)
            {
                items[i] = new ComboLabelItem(label.Id, label.Name);
                i++;
            }
            return items;
        }

        /// <summary>
        /// Falls back in three steps: the found label's Name, else the value itself, else an empty
        /// string when value is null.
        /// </summary>
        public string GetContactPropertyName(string value, IMobileDevice device, PropertyLabelType labelType)
        {
            IContactPropertyLabel label = device.ContactManager.Labels.Find(value, labelType);
            if (label != null)
            {
                return label.Name;
            }
            else if (value != null)
            {
                return value;
            }
            return string.Empty;
        }

        /// <summary>
        /// Same fallback as GetContactPropertyName, but returns the label's LabelName instead of
        /// its Name.
        /// </summary>
        public string GetContactPropertyLabel(string value, IMobileDevice device, PropertyLabelType labelType)
        {
            IContactPropertyLabel label = device.ContactManager.Labels.Find(value, labelType);
            if (label != null)
            {
                return label.LabelName;
            }
            else if (value != null)
            {
                return value;
            }
            return string.Empty;
        }

        /// <summary>
        /// Translates a label from one device to another: the value is first resolved to a
        /// LabelName on the source, then looked up on the destination.
        /// </summary>
        public string GetContactLabelTypeID(IMobileDevice sourceDevice, string value, IMobileDevice destDevice, PropertyLabelType labelType)
        {
            string labelName = value;
            IContactPropertyLabel label = sourceDevice.ContactManager.Labels.Find(value, labelType);
            if (label != null)
            {
                labelName = label.LabelName;
            }
            IContactPropertyLabel destLabel = destDevice.ContactManager.Labels.Find(labelName, labelType);
            // Only a system label on the destination yields its id as a string; a custom or
            // missing label passes the name through, so a source label named "Work" becomes the
            // destination's system id, or stays "Work" if none exists there.
            if (destLabel != null && destLabel.Kind == PropertyLabelKind.System)
            {
                return destLabel.Id.ToString();
            }

            return labelName;
        }

        /// <summary>
        /// Single-device form: a system label's id as a string, otherwise the value unchanged,
        /// including when no label is found.
        /// </summary>
        public string GetContactLabelTypeID(string value, IMobileDevice device, PropertyLabelType labelType)
        {
            IContactPropertyLabel label = device.ContactManager.Labels.Find(value, labelType);
            if (label != null && label.Kind == PropertyLabelKind.System)
            {
                return label.Id.ToString();
            }
            return value;
        }

        /// <summary>
        /// Resolves a value to both the label's Name and LabelName, and reports whether a label was
        /// found.
        /// </summary>
        private bool GetContactPropertyType(string value, IMobileDevice device, PropertyLabelType labelType, out string name, out string labelName)
        {
            int id = 0;

            // A value that parses as an integer, such as "3", is looked up by id only; a failed id
            // lookup does not fall back to a lookup by text.
            if (int.TryParse(value, out id))
            {
                IContactPropertyLabel label = device.ContactManager.Labels.Find(id, labelType);
                if (label != null)
                {
                    name = label.Name;
                    labelName = label.LabelName;
                    return true;
                }
            }
            else
            {
                IContactPropertyLabel label = device.ContactManager.Labels.Find(value, labelType);
                if (label != null)
                {
                    name = label.Name;
                    labelName = label.LabelName;
                    return true;
                }
            }

            // Both outputs are empty strings whenever no label matched.
            name = string.Empty;
            labelName = string.Empty;
            return false;
        }

        /// <summary>
        /// Joins the three name parts in the order chosen by the IsGivenFamilyNameStyle setting,
        /// and can append the first nickname.
        /// </summary>
        public string GetDisplayName(IContact contact, bool showNickName = false)
        {
            string displayName = string.Empty;
            if (TGConfig.AppConfig.System.IsGivenFamilyNameStyle)
            {
                displayName = contact.GivenName + " " + contact.MiddleName + " " + contact.FamilyName;
            }
            else
            {
                displayName = contact.FamilyName + " " + contact.MiddleName + " " + contact.GivenName;
            }
            if (showNickName)
            {
                var nickNames = contact.NickNames;
                // Only the first nickname is used, and only when it is non-empty: "Ann Lee" with
                // nickname "Annie" becomes "Ann Lee (Annie)".
                if (nickNames.Count > 0 && !string.IsNullOrEmpty(nickNames[0].Value))
                {
                    displayName = string.Format("{0} ({1})", displayName, nickNames[0].Value);
                }
            }
            // Trim drops the outer spaces left when the first or last name part is empty.
            return displayName.Trim();
        }

        /// <summary>
        /// Fills tip, skin name and numeric tag for a localized account name; an unmatched name
        /// leaves all three ref values as the caller passed them.
        /// </summary>
        public static void GetAccountInfos(string accountType, ref string tip, ref string skinName, ref int tag)
        {
            // Plain string equality, so the match is case-sensitive and needs the caller to pass
            // the same localized text.
            if (accountType == ContactUtil.PhoneAccount)
            {
                tip = LocalContactTip;
                skinName = "AccountTypeImg(0)";
                tag = (int)AccountType.Phone;
            }
            else if (accountType == ContactUtil.iCloudAccount)
            {
                tip = iCloudContactTip;
                skinName = "AccountTypeImg(4)";
                tag = (int)AccountType.iCloud;
            }
            else if (accountType == ContactUtil.GmailAccount)
            {
                tip = GmailContactTip;
                skinName = "AccountTypeImg(2)";
                tag = (int)AccountType.Google;
            }
            else if (accountType == ContactUtil.ExchangeAccount)
            {
                tip = ExchangeContactTip;
                skinName = "AccountTypeImg(5)";
                tag = (int)AccountType.Exchange;
            }
            else if (accountType == ContactUtil.YahooAccount)
            {
                tip = YahooContactTip;
                skinName = "AccountTypeImg(7)";
                tag = (int)AccountType.YaHoo;
            }
            else if (accountType == ContactUtil.OtherAccount)
            {
                tip = OtherContactTip;
                skinName = "AccountTypeImg(1)";
                tag = (int)AccountType.Other;
            }
            else if (accountType == ContactUtil.AOLAccount)
            {
                tip = AolContactTip;
                skinName = "AccountTypeImg(6)";
                tag = (int)AccountType.Aol;
            }
            else if (accountType == ContactUtil.FacebookAccount)
            {
                tip = FacebookAccountTip;
                skinName = "AccountTypeImg(8)";
                tag = (int)AccountType.Facebook;
            }
        }

        #region 供语言资源文件使用的公开接口
        /// <summary>
        /// 联系人常用字段-电话
        /// </summary>
        public string PhoneNumber
        {
            get { return phoneNumberText; }
        }

        /// <summary>
        /// 联系人常用字段-电子邮件
        /// </summary>
        public string Email
        {
            get { return emailText; }
        }

        /// <summary>
        /// 联系人常用字段-网站
        /// </summary>
        public string WebSite
        {
            get { return websiteText; }
        }

        /// <summary>
        /// 联系人常用字段-地址
        /// </summary>
        public string Address
        {
            get { return addressText; }
        }

        /// <summary>
        /// 联系人常用字段-组织
        /// </summary>
        public string Organization
        {
            get { return orgText; }
        }

        /// <summary>
        /// 联系人常用字段-注释
        /// </summary>
        public string Note
        {
            get { return noteText; }
        }

        /// <summary>
        /// 联系人常用字段-即时消息
        /// </summary>
        public string IM
        {
            get { return IMText; }
        }

        /// <summary>
        /// 联系人常用字段-日期
        /// </summary>
        public string Date
        {
            get { return dateText; }
        }

        /// <summary>
        /// 联系人常用字段-中间名
        /// </summary>
        public string MiddleName
        {
            get { return middleName; }
        }
        #endregion

        #region 语言资源字段
        //常用字段名称
        private string phoneNumberText = WUL.Localization.ML.GetText("INF_PhoneNumber", "Phone number");
        /// <summary>
        /// These instance texts are read when the singleton is built and are exposed unchanged by
        /// the properties above.
        /// </summary>
        private string emailText = WUL.Localization.ML.GetText("INF_Email", "Email");
        private string websiteText = WUL.Localization.ML.GetText("INF_Website", "Web Site");
        private string addressText = WUL.Localization.ML.GetText("INF_LabelAddress", "Address");
        private string orgText = WUL.Localization.ML.GetText("INF_LabelOrganization", "Organization");
        private string noteText = WUL.Localization.ML.GetText("INF_Note", "Note");
        private string IMText = WUL.Localization.ML.GetText("INF_IM", "IM");
        private string dateText = WUL.Localization.ML.GetText("INF_Date", "Date");
        private string middleName = WUL.Localization.ML.GetText("INF_MiddleName", "Middle Name");
        #endregion
    }
}
