/*
 * Turns device contacts into vCard objects and writes them either all into one file or one file
 * per contact inside a folder. Export picks its path by ExportMode and converts each contact with
 * ContactTovCard. After every contact it raises Exported through DoExported, and a handler setting
 * Cancel on the event arguments stops the export. In Multifile mode file names come from the
 * display name or first phone number, while MultiTemp uses numbered names. Write errors are
 * reported through the event; in Single mode conversion errors are too.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ZALRELIN.vCards;
using ZALRELIN.UI.DeviceResources.Contacts.vCards;
using ZALRELIN.Device;
#endregion

namespace IxtaDor.DeviceRes.Information.Contact.vCards
{
    /// <summary>
    /// 将联系人导出成vCard文件.
    /// </summary>
    /// <remarks>
    /// 导出成vCard文件有两种方式：单vCard文件或多vCard文件.
    /// 在单vCard文件模式下，Export第二个参数必须是文件全名.
    /// 在多vCard文件模式下，Export第二个参数必须是文件夹路径；这种
    /// 模式下，又分两种情况，一情况下用联系人姓名和电话最为文件名(多文件模式)，
    /// 第二种情况用临时文件名(多临时文件模式).
    /// </remarks>
    public class ExportEntry
    {

        /// <summary>
        /// Single writes every contact to the file named by filePath. Multifile and MultiTemp treat
        /// filePath as a folder and differ only in how each file is named.
        /// </summary>
        public enum ExportMode
        {
            Single,
            Multifile,
            MultiTemp
        }

        /// <summary>
        /// 创建一个导出标准.
        /// </summary>
        /// <param name="device">手机.</param>
        public ExportEntry(IMobileDevice device)
        {
            this.device = device;
        }

        private IMobileDevice device;


        /// <summary>
        /// 导出至指定目录.
        /// </summary>
        /// <param name="contacts">ZALRELIN.Device.IContact集合.</param>
        /// <param name="filePath">文件或文件夹.</param>
        /// <param name="mode">导出模式.</param>
        /// <remarks>在单文件导出模式下，filePath必须是文件.</remarks>
        /// <remarks>在多文件导出模式下，filePath必须是文件夹.</remarks>
        public void Export(ICollection<IContact> contacts, string filePath, ExportMode mode)
        {
            // count is the total sent with each event, and i is the 0-based index of the contact
            // being reported.
            int count = contacts.Count;
            int i = 0;

            switch (mode)
            {
                case ExportMode.Single:
                    {
                        try
                        {
                            // In Single mode both the writer and the file use the system default
                            // encoding.
                            vCardStandardWriter writer = new vCardStandardWriter(Encoding.Default);

                            using (StreamWriter sw = new StreamWriter(filePath, false, Encoding.Default))
                            {
                                foreach (IContact contact in contacts)
                                {
                                    try
                                    {
                                        vCard vcard = ContactTovCard(contact);
                                        writer.Write(vcard, sw);
                                        sw.Flush();

                                        // Returning here leaves the using block, so the file is
                                        // closed with the contacts written so far.
                                        if (DoExported(i, count, filePath, ProgressState.Success))
                                            return;
                                    }
                                    catch
                                    {
                                        // A contact that fails to convert or write is reported as
                                        // Failed, and the loop moves on unless the handler
                                        // cancels.
                                        if (DoExported(i, count, filePath, ProgressState.Failed))
                                            return;
                                    }

                                    i++;
                                }

                                sw.Close();

                                // An empty collection still creates an empty file, then reports a
                                // single Cancel event with index 0 and count 0.
                                if (count == 0)
                                {
                                    if (DoExported(0, count, filePath, ProgressState.Cancel))
                                        return;
                                }
                            }
                        }
                        catch
                        {
                            // Reached when the file itself cannot be opened or written; it is
                            // reported as Cancel with index and count both 0.
                            DoExported(0, 0, filePath, ProgressState.Cancel);
                        }
                    }
                    break;

                case ExportMode.MultiTemp:
                case ExportMode.Multifile:
                    {
                        if (!Directory.Exists(filePath))
                            Directory.CreateDirectory(filePath);

                        // The writer uses the default encoding only when its body name is gb2312,
                        // and UTF-8 otherwise; each file's StreamWriter still uses
                        // Encoding.Default.
                        vCardStandardWriter writer = Encoding.Default.BodyName == "gb2312" ?
                            new vCardStandardWriter(Encoding.Default) : new vCardStandardWriter(Encoding.UTF8);

                        foreach (IContact contact in contacts)
                        {
                            // Conversion sits outside the try below, so an exception here leaves
                            // Export without an event.
                            vCard vcard = ContactTovCard(contact);

                            string curFilePath;

                            if (mode == ExportMode.MultiTemp)
                            {
                                // Numbered names follow the loop index, so the fourth contact goes
                                // to tempVcard3.vcf in the folder.
                                curFilePath = string.Format("{0}\\{1}.vcf", filePath, "tempVcard" + i.ToString());
                            }
                            else
                            {
                                string exportName = vcard.DisplayName;
                                // A name made only of dots, such as "..", becomes "_".
                                if (!string.IsNullOrEmpty(exportName) && exportName.Contains(".") && exportName.Trim(new char[] { '.' }) == string.Empty)
                                {
                                    exportName = "_";
                                }
                                else if (string.IsNullOrEmpty(exportName) || exportName.Trim() == string.Empty)
                                {
                                    // A blank or whitespace name falls back to the first phone
                                    // number, trimmed, or to "_" when there is no usable number.
                                    if (vcard.Phones.Count > 0 && !string.IsNullOrEmpty(vcard.Phones[0].FullNumber) && vcard.Phones[0].FullNumber.Trim().Length > 0)
                                    {
                                        exportName = vcard.Phones[0].FullNumber.Trim();
                                    }
                                    else
                                    {
                                        exportName = "_";
                                    }
                                }
                                else
                                {
                                    // Only a real display name goes through character replacement,
                                    // with each invalid file-name character turned into '-'.
                                    exportName = Global.ReplaceFileNameInvliadChars(exportName, '-');
                                }

                                curFilePath = Global.GetUsableFilePath(filePath, exportName + ".vcf");
                            }

                            try
                            {
                                // Paths over 260 characters are cut to their first 250 plus
                                // ".vcf", so a 300-character path becomes 254 characters.
                                curFilePath = curFilePath.Length > 260 ? curFilePath.Substring(0, 250) + ".vcf" : curFilePath;
                                using (StreamWriter sw = new StreamWriter(curFilePath, false, Encoding.Default))
                                {
                                    writer.Write(vcard, sw);
                                    sw.Flush();
                                    sw.Close();
                                }

                                if (DoExported(i, count, curFilePath, ProgressState.Success))
                                    return;
                            }
                            catch
                            {
                                // A failed write is reported with state Cancel, yet the loop
                                // continues unless the handler sets Cancel.
                                if (DoExported(i, count, curFilePath, ProgressState.Cancel))
                                    return;
                            }

                            i++;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// 将IContact转换为vCard.
        /// </summary>
        /// <param name="contact"></param>
        /// <returns></returns>
        private vCard ContactTovCard(IContact contact)
        {
            // Copies each contact field into a new vCard. Labels for addresses, organisations,
            // phones, IMs, emails, websites and dates come from ContactUtil for this device.
            vCard vcard = new vCard();

            //Name 
            vcard.FamilyName = contact.FamilyName;
            vcard.GivenName = contact.GivenName;
            vcard.AdditionalNames = contact.MiddleName;
            // DisplayName comes from FullName and is what Multifile mode uses to name files.
            vcard.DisplayName = contact.FullName;
            vcard.FormattedName = contact.FormalName;
            vcard.NamePrefix = contact.Prefix;
            vcard.NameSuffix = contact.Suffix;
            vcard.FamilyPronunciation = contact.FamilyPronunciation;
            vcard.MiddlePronunciation = contact.MiddlePronunciation;
            vcard.GivenPronunciation = contact.GivenPronunciation;

            //Picture
            if (contact.PictureData != null)
                vcard.Photos.Add(new vCardPhoto(contact.PictureData));

            //System
            vcard.UniqueId = contact.Id.ToString();
            foreach (IContactGroupProperty group in contact.Groups)
            {
                // Commas inside a group name are replaced with the sequence ^$` before the name
                // becomes a category; empty names are skipped.
                if (!string.IsNullOrEmpty(group.Name))
                    vcard.Categories.Add(group.Name.Replace(",", "^$`"));
            }
            //Addresses
            foreach (IAddressProperty address in contact.Addresses)
            {
                vCardDeliveryAddress vaddress = new vCardDeliveryAddress();
                vaddress.AddressTypeStr = ContactUtil.Instance.GetContactPropertyLabel(address.Name, device, PropertyLabelType.Address);
                vaddress.Country = address.Country;
                vaddress.City = address.City;
                vaddress.Region = address.Province;
                vaddress.Street = address.Street;
                // When no street is set, the whole Address string is used as the street.
                if (string.IsNullOrEmpty(vaddress.Street))
                {
                    vaddress.Street = address.Address;
                }
                vaddress.PostalCode = address.PostalCode;
                vaddress.Pobox = address.POBox;

                vcard.DeliveryAddresses.Add(vaddress);
            }
            //Organizations
            foreach (IOrganizationProperty org in contact.Organizations)
            {
                vCardOrganization vorg = new vCardOrganization();

                vorg.OrganizationTypeStr = ContactUtil.Instance.GetContactPropertyLabel(org.Name, device, PropertyLabelType.Org);
                vorg.Organization = org.Company;
                vorg.Department = org.Department;
                vorg.Title = org.Title;
                vorg.Office = org.OfficeLocation;
                vorg.Role = org.Job;

                vcard.Organizations.Add(vorg);
            }

            //Telephones
            foreach (IContactNormalProperty phone in contact.PhoneNumbers)
            {
                vCardPhone vphone = new vCardPhone();
                vphone.PhoneTypeStr = ContactUtil.Instance.GetContactPropertyLabel(phone.Name, device, PropertyLabelType.Telephone);
                vphone.FullNumber = phone.Value;
                // Pager numbers are written as Other, and Bbs numbers as Fax.
                if (vphone.PhoneType == vCardPhoneTypes.Pager)
                {
                    vphone.PhoneType = vCardPhoneTypes.Other;
                }
                if (vphone.PhoneType == vCardPhoneTypes.Bbs)
                {
                    vphone.PhoneType = vCardPhoneTypes.Fax;
                }
                vcard.Phones.Add(vphone);
            }

            //IMAddresses
            foreach (IContactIMProperty im in contact.IMAddresses)
            {
                vCardIM vim = new vCardIM();
                vim.IMTypeStr = ContactUtil.Instance.GetContactPropertyLabel(im.Name, device, PropertyLabelType.IM);
                vim.Account = im.Value;
                // Skype accounts are written with type Other.
                if (vim.IMType == vCardIMType.Skype)
                {
                    vim.IMType = vCardIMType.Other;
                }

                vcard.IMAddresses.Add(vim);
            }

            //Emails
            foreach (IContactNormalProperty email in contact.Emails)
            {
                vCardEmailAddress vemail = new vCardEmailAddress();

                vemail.EmailTypeStr = ContactUtil.Instance.GetContactPropertyLabel(email.Name, device, PropertyLabelType.Email);
                vemail.Address = email.Value;

                vcard.EmailAddresses.Add(vemail);
            }

            //Websites
            foreach (IContactNormalProperty website in contact.Websites)
            {
                vCardWebsite vwebsite = new vCardWebsite();

                vwebsite.Url = website.Value;
                vwebsite.WebsiteTypeStr = ContactUtil.Instance.GetContactPropertyLabel(website.Name, device, PropertyLabelType.WebPage);
                // Blog sites are written with type Other.
                if (vwebsite.WebsiteType == vCardWebsiteTypes.Blog)
                {
                    vwebsite.WebsiteType = vCardWebsiteTypes.Other;
                }

                vcard.Websites.Add(vwebsite);
            }

            //DataEvent
            foreach (IContactDateProperty date in contact.Dates)
            {
                vCardDateEvent vdate = new vCardDateEvent();
                vdate.DateEventTypeStr = ContactUtil.Instance.GetContactPropertyLabel(date.Name, device, PropertyLabelType.Date);
                // The hh specifier is the 12-hour clock, so a time of 14:05 is written as
                // 02:05:00.
                vdate.Date = date.Value.ToString("yyyy-MM-dd hh:mm:ss");

                // Dates whose label maps to Other are written as Anniversary.
                if (vdate.DateEventType == vCardDateEventType.Other)
                {
                    vdate.DateEventType = vCardDateEventType.Anniversary;
                }
                vcard.DateEvents.Add(vdate);
            }

            //NickNames
            foreach (IContactStringProperty nickname in contact.NickNames)
            {
                vcard.Nicknames.Add(nickname.Value);
                // The break keeps only the first nickname.
                break;
            }

            //Notes
            foreach (IContactStringProperty note in contact.Notes)
            {
                vcard.Notes.Add(note.Value);
                // Likewise only the first note is exported.
                break;
            }
            return vcard;
        }

        /// <summary>
        /// 触发事件.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="count"></param>
        /// <param name="filename"></param>
        /// <param name="state"></param>
        /// <returns>true 停止；false继续.</returns>
        private bool DoExported(int index, int count, string filename, ProgressState state)
        {
            // Returns the handler's Cancel flag. With no subscriber it returns false, so the
            // export runs to the end.
            if (Exported != null)
            {
                ProgressArgs arg = new ProgressArgs(index, count, filename, state);
                Exported(this, arg);
                return arg.Cancel;
            }
            return false;
        }

        /// <summary>
        /// 导出进行时触发.
        /// </summary>
        public event vCardProgressEventHandler Exported;
    }
}
