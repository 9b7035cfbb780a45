/*
 * Writes a list of contacts to a CSV file whose columns come from a template file. The template is
 * parsed once into a static dictionary keyed by field type, each entry holding a column count, a
 * header template and a value format string; later calls reuse it whatever template path they
 * pass. ContactListToCSV writes a header row from each entry, then one row per contact through
 * ContactToCSV, which dispatches each entry to a helper that fills the value format and pads with
 * empty values up to the entry's count. Header and rows walk the same dictionary, so columns line
 * up, and numeric label ids are turned into names through a static Android label list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ZALRELIN.Device;
using WUL.Localization;

namespace IxtaDor.DeviceRes.Information.Contact
{
    public static class GoogleCSVRecoverty
    {
        /// <summary>
        /// Built on the first ContactListToCSV call and kept for the life of the process;
        /// ContactToCSV writes nothing while it is still null.
        /// </summary>
        private static Dictionary<ContactFieldType, GoogleCSVTemplateItem> headFormatDic;

        /// <summary>
        /// For the header, an entry with a count of one or less writes its HeadTemplate once;
        /// otherwise the template is formatted with 1 up to the count, e.g. a count of 3 writes it
        /// for "1", "2" and "3".
        /// </summary>
        public static void ContactListToCSV(List<IContact> list, IContactPropertyLabelList labels, string templateFile, string exportFile, ProgressInvoke callback)
        {
            CheckBuildHeadFormatDic(templateFile);

            StringBuilder sb = new StringBuilder();
            foreach (GoogleCSVTemplateItem item in headFormatDic.Values)
            {
                if (item.ConfigCount <= 1)
                {
                    sb.Append(item.HeadTemplate);
                }
                else
                {
                    for (int i = 0; i < item.ConfigCount; i++)
                    {
                        sb.Append(string.Format(item.HeadTemplate, (i + 1).ToString()));
                    }
                }
            }
            // The buffer's final character, the separator left by the last piece in a template
            // that ends each piece with one, is replaced by a line break.
            AppendNewLine(ref sb);

            int count = 0;
            int total = list.Count;

            foreach (IContact contact in list)
            {
                // Cancellation is checked before each contact; after a cancel, the rows built so
                // far are still written to the file.
                if (ExportContactForm.IsCanceled)
                {
                    break;
                }
                count++;
                ContactToCSV(contact, ref sb, labels);
                AppendNewLine(ref sb);
                callback(count, total, false);
            }

            // The whole buffer is written once at the end, as UTF-16, overwriting any existing
            // file; WriteLine adds one more line break after the last row's.
            StreamWriter writer = new StreamWriter(exportFile, false, Encoding.Unicode);
            writer.WriteLine(sb);
            writer.Flush();
            writer.Close();
            writer.Dispose();

        }

        /// <summary>
        /// Each template entry appends its piece in dictionary order; an exception inside one entry
        /// is traced and the loop moves on to the next entry.
        /// </summary>
        public static void ContactToCSV(IContact contact, ref StringBuilder sb, IContactPropertyLabelList labs)
        {
            if (headFormatDic == null || contact == null)
            {
                return;
            }

            foreach (GoogleCSVTemplateItem item in headFormatDic.Values)
            {
                try
                {
                    switch (item.FieldType)
                    {
                        case ContactFieldType.Email:
                            NormalListToCSV(ref sb, contact.Emails, item, ZALRELIN.Device.PropertyLabelType.Email);
                            break;
                        case ContactFieldType.Address:
                            AddressListToCSV(ref sb, contact.Addresses, item, ZALRELIN.Device.PropertyLabelType.Address);
                            break;
                        case ContactFieldType.PhoneNumber:
                            NormalListToCSV(ref sb, contact.PhoneNumbers, item, ZALRELIN.Device.PropertyLabelType.Phone);
                            break;
                        case ContactFieldType.Name:
                            // The Name format receives full, given, middle and family name as
                            // arguments 0–3.
                            sb.Append(string.Format(item.ValueFormate, contact.FullName, contact.GivenName, contact.MiddleName, contact.FamilyName));
                            break;
                        case ContactFieldType.Organization:
                            OrgListToCSV(ref sb, contact.Organizations, item, ZALRELIN.Device.PropertyLabelType.Organization);
                            break;
                        case ContactFieldType.IMAddress:
                            IMListToCSV(ref sb, contact.IMAddresses, item, ZALRELIN.Device.PropertyLabelType.Im);
                            break;
                        case ContactFieldType.Notes:
                            // Notes, NickName and Group write only the first item, or an empty
                            // string when there is none.
                            sb.Append(string.Format(item.ValueFormate, (contact.Notes.Count > 0 ? contact.Notes[0].Value : string.Empty)));
                            break;
                        case ContactFieldType.NickName:
                            sb.Append(string.Format(item.ValueFormate, (contact.NickNames.Count > 0 ? contact.NickNames[0].Value : string.Empty)));
                            break;
                        case ContactFieldType.Websites:
                            NormalListToCSV(ref sb, contact.Websites, item, ZALRELIN.Device.PropertyLabelType.Website);
                            break;
                        case ContactFieldType.Events:
                            IContactDateProperty birthDate = null;
                            foreach (IContactDateProperty prop in contact.Dates)
                            {
                                // Only the first date whose Name is exactly "3" is written, as
                                // yyyy-MM-dd; with none, an empty value is written.
                                if (prop.Name == "3")
                                {
                                    birthDate = prop;
                                    break;
                                }
                            }
                            sb.Append(string.Format(item.ValueFormate, (birthDate == null ? string.Empty : birthDate.Value.ToString("yyyy-MM-dd"))));
                            break;
                        case ContactFieldType.Group:
                            sb.Append(string.Format(item.ValueFormate, contact.Groups.Count > 0 ? contact.Groups[0].Name : string.Empty));
                            break;

                        case ContactFieldType.Custom:
                            DateListToCSV(ref sb, contact.Dates, item, ZALRELIN.Device.PropertyLabelType.Custom);
                            break;
                        case ContactFieldType.Ignore:
                            // Ignore entries write their format text unchanged, keeping fixed
                            // columns in place.
                            sb.Append(item.ValueFormate);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("RecovertyToCSV exception:" + ex.Message);
                }
            }
        }

        public static IContactPropertyLabelList perpertyLabelList = new ZALRELIN.Device.Android.ContactPropertyLabelList();

        /// <summary>
        /// A numeric id is looked up in perpertyLabelList for the given label type and replaced by
        /// the label's name; a non-numeric or unknown id is returned unchanged, e.g. "abc" stays
        /// "abc".
        /// </summary>
        private static string GetNameById(string id, ZALRELIN.Device.PropertyLabelType type)
        {
            string ret = id;
            int idInt = 0;
            if (Int32.TryParse(id, out idInt))
            {
                IContactPropertyLabel label = perpertyLabelList.Find(idInt, type);
                if (label != null)
                {
                    ret = label.Name;
                }
            }
            return ret;
        }

        /// <summary>
        /// Writes up to ConfigCount label/value pairs, then pads with empty pairs so the column
        /// count is fixed. Example: 3 phones and a count of 2 write the first two; no phones and a
        /// count of 2 write two empty pairs. Websites always get the localized "Web Site" label
        /// instead of their own.
        /// </summary>
        private static void NormalListToCSV(ref StringBuilder sb, IContactNormalPropertyList list, GoogleCSVTemplateItem item, ZALRELIN.Device.PropertyLabelType type)
        {
            try
            {
                int i = 0;
                for (i = 0; i < Math.Min(list.Count, item.ConfigCount); i++)
                {
                    IContactNormalProperty prop = list[i];
                    sb.Append(string.Format(item.ValueFormate, (item.FieldType == ContactFieldType.Websites ? ML.GetText("INF_Website", "Web Site") : GetNameById(prop.Name, type)), prop.Value));
                }
                for (; i < item.ConfigCount; i++)
                {
                    sb.Append(string.Format(item.ValueFormate, string.Empty, string.Empty));
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("RecoveryToCSVNoramlList exception:" + ex.Message);
            }
        }

        /// <summary>
        /// Same truncate-and-pad scheme as NormalListToCSV, with each date written as yyyy-MM-dd.
        /// </summary>
        private static void DateListToCSV(ref StringBuilder sb, IContactDatePropertyList list, GoogleCSVTemplateItem item, ZALRELIN.Device.PropertyLabelType type)
        {
            try
            {
                int i = 0;
                for (i = 0; i < Math.Min(list.Count, item.ConfigCount); i++)
                {
                    IContactDateProperty prop = list[i];
                    sb.Append(string.Format(item.ValueFormate, GetNameById(prop.Name, type), prop.Value.ToString("yyyy-MM-dd")));
                }
                for (; i < item.ConfigCount; i++)
                {
                    sb.Append(string.Format(item.ValueFormate, string.Empty, string.Empty));
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("RecoveryToCSVNoramlList {0} exception: {1}", item.FieldType, ex.Message));
            }
        }

        private static void AddressListToCSV(ref StringBuilder sb, IContactAddressPropertyList list, GoogleCSVTemplateItem item, ZALRELIN.Device.PropertyLabelType type)
        {
            try
            {
                int i = 0;
                for (i = 0; i < Math.Min(list.Count, item.ConfigCount); i++)
                {
                    IAddressProperty prop = list[i];
                    // Combined address text: the seven parts joined by single spaces, so empty
                    // parts leave runs of spaces.
                    StringBuilder builder = new StringBuilder(string.Format("{0} {1} {2} {3} {4} {5} {6}",
                        prop.Street,
                        prop.POBox,
                        prop.ExtendedData,
                        prop.City,
                        prop.Province,
                        prop.PostalCode,
                        prop.Country));
                    // Format arguments: 0 label, 1 combined text, 2–8 street, city, PO box,
                    // province, postal code, country, extended data; padding supplies nine empties
                    // to match.
                    sb.Append(string.Format(item.ValueFormate,
                        GetNameById(prop.Name, type),
                        builder,
                        prop.Street,
                        prop.City,
                        prop.POBox,
                        prop.Province,
                        prop.PostalCode,
                        prop.Country,
                        prop.ExtendedData));
                }
                for (; i < item.ConfigCount; i++)
                {
                    sb.Append(string.Format(item.ValueFormate, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("RecoveryToCSVAddressList exception:" + ex.Message);
            }
        }

        private static void OrgListToCSV(ref StringBuilder sb, IContactOrganizationPropertyList list, GoogleCSVTemplateItem item, ZALRELIN.Device.PropertyLabelType type)
        {
            try
            {
                int i = 0;
                for (i = 0; i < Math.Min(list.Count, item.ConfigCount); i++)
                {
                    IOrganizationProperty prop = list[i];
                    // Arguments 0, 2 and 4 are always empty; 1 is the label, 3 title, 5
                    // department, 6 company, 7 job.
                    sb.Append(string.Format(item.ValueFormate,
                        string.Empty,
                        GetNameById(prop.Name, type),
                        string.Empty,
                        prop.Title,
                        string.Empty,
                        prop.Department,
                        prop.Company,
                        prop.Job));
                }
                for (; i < item.ConfigCount; i++)
                {
                    sb.Append(string.Format(item.ValueFormate, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("RecoveryToCSVAddressList exception:" + ex.Message);
            }
        }

        /// <summary>
        /// Unlike the other lists, all IMs go into one piece regardless of ConfigCount: labels and
        /// values are each joined as " x :::" and the last ":::" is cut. Example: labels Home and
        /// Work give " Home ::: Work "; an empty list gives two empty strings.
        /// </summary>
        private static void IMListToCSV(ref StringBuilder sb, IContactIMPropertyList list, GoogleCSVTemplateItem item, ZALRELIN.Device.PropertyLabelType type)
        {
            try
            {
                StringBuilder labels = new StringBuilder();
                StringBuilder values = new StringBuilder();
                foreach (IContactNormalProperty prop in list)
                {
                    labels.Append(string.Format(" {0} :::", GetNameById(prop.Name, type)));
                    values.Append(string.Format(" {0} :::", prop.Value));
                }
                if (labels.Length > 3)
                {
                    labels.Remove(labels.Length - 3, 3);
                }
                if (values.Length > 3)
                {
                    values.Remove(values.Length - 3, 3);
                }
                sb.Append(string.Format(item.ValueFormate, labels, values));
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("RecoveryToCSVIMList exception:" + ex.Message);
            }
        }

        /// <summary>
        /// Runs once per process. The template is read as UTF-16, one entry at a time, until
        /// FormReader returns null; for a repeated field type the first entry is kept.
        /// </summary>
        private static void CheckBuildHeadFormatDic(string templateFile)
        {
            if (headFormatDic == null)
            {
                headFormatDic = new Dictionary<ContactFieldType, GoogleCSVTemplateItem>();
                StreamReader reader = new StreamReader(templateFile, Encoding.Unicode);
                GoogleCSVTemplateItem item = GoogleCSVTemplateItem.FormReader(reader);
                while (item != null)
                {
                    if (!headFormatDic.ContainsKey(item.FieldType))
                    {
                        headFormatDic.Add(item.FieldType, item);
                    }
                    item = GoogleCSVTemplateItem.FormReader(reader);
                }
                reader.Close();
                reader.Dispose();
            }
        }

        /// <summary>
        /// Does nothing on an empty buffer, so no stray line break is added.
        /// </summary>
        private static void AppendNewLine(ref StringBuilder sb)
        {
            if (sb.Length > 0)
            {
                sb.Remove(sb.Length - 1, 1);
                sb.AppendLine(string.Empty);
            }
        }
    }

    /// <summary>
    /// One template entry of three lines: "Type:count", the header template, then the value format
    /// string, e.g. "PhoneNumber:2" gives FieldType PhoneNumber and ConfigCount 2.
    /// </summary>
    class GoogleCSVTemplateItem
    {
        public ContactFieldType FieldType { get; private set; }

        public int ConfigCount { get; private set; }

        public string HeadTemplate { get; private set; }

        public string ValueFormate { get; private set; }

        /// <summary>
        /// Returns null for a blank first line, a first line without exactly one colon, or a blank
        /// header or format line; any exception, including reading past the end of the stream, is
        /// traced and also yields null, which ends the loop in CheckBuildHeadFormatDic. An unknown
        /// type name leaves FieldType as Unknown but still returns the item, and an unparsable
        /// count becomes 0, which the header loop treats like 1.
        /// </summary>
        public static GoogleCSVTemplateItem FormReader(StreamReader reader)
        {
            if (reader == null)
            {
                return null;
            }

            try
            {
                string section = reader.ReadLine().Trim();
                if (string.IsNullOrEmpty(section))
                {
                    return null;
                }

                string[] typeConfig = section.Split(':');
                if (typeConfig.Length != 2)
                {
                    System.Diagnostics.Trace.WriteLine("google csv template type format error");
                    return null;
                }

                GoogleCSVTemplateItem item = new GoogleCSVTemplateItem();
                item.FieldType = ContactFieldType.Unknown;
                try
                {
                    item.FieldType = (ContactFieldType)Enum.Parse(typeof(ContactFieldType), typeConfig[0]);
                }
                catch (ArgumentException)
                {
                    System.Diagnostics.Trace.WriteLine("google csv template type format error");
                }

                int count = 0;
                Int32.TryParse(typeConfig[1], out count);
                item.ConfigCount = count;

                item.HeadTemplate = reader.ReadLine().Trim();
                if (string.IsNullOrEmpty(item.HeadTemplate))
                {
                    System.Diagnostics.Trace.WriteLine("google csv template head template error");
                    return null;
                }

                item.ValueFormate = reader.ReadLine().Trim();
                if (string.IsNullOrEmpty(item.ValueFormate))
                {
                    System.Diagnostics.Trace.WriteLine("google csv template value format error");
                    return null;
                }
                return item;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("google csv template expection " + ex.Message);
                return null;
            }
        }
    }
}
