/*
 * Reads a CSV file of contacts line by line and turns each kept row into a ContactData. It handles
 * three row layouts: an iOS export whose first line names every column, a Google export with
 * exactly 280 comma-split fields per row, and a plain layout of at least seven positional fields.
 * CsvImport sniffs the first line once to decide whether the file is iOS, then ParseCsvFile hands
 * each kept line to ContactData, which splits it again and fills its name fields and property
 * lists. The iOS header array travels with every row so columns are mapped by name; a null array
 * sends ContactData to the Google or positional parser. Organization, NormalProperty and
 * AddressPropery are small value structs, each holding one labelled property.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using ZALRELIN.Device;
using WUL.Localization;

namespace IxtaDor.DeviceRes.Information.Contact
{
    /// <summary>
    /// Parsing happens inside the constructor, so building an instance reads the whole file and
    /// Contacts is complete once construction returns.
    /// </summary>
    public class CsvImport
    {
        /// <summary>
        /// A first line counts as iOS when any of its cells begins with any of these names, e.g. a
        /// cell "Phone 1 Type" matches "Phone".
        /// </summary>
        const string IOSCsvHeader = "First Name,Middle Name,Last Name,Prefix,Suffix,Nickname,Title,Department,Company,Notes,Date,Phone,Address,E-mail,Website,Website,IM";
        public const int NeededFieldCount = 7;                                 // 要求CSV中一行最小字段数,这里为CSV导入三星联系人文件
        /// <summary>
        /// The count is taken after double quotes are stripped, so a comma inside a quoted value
        /// adds a field to the row.
        /// </summary>
        public const int GoogleCsvFieldCount = 280;                             // 要求导入Google联系人文件CSV中一行字段数

        private string csvFilePath;
        /// <summary>
        /// Set once in the constructor before parsing; ParseCsvFile uses it to treat line one as
        /// the column header.
        /// </summary>
        private bool isiOSCsvFile = false;

        private List<ContactData> contacts = new List<ContactData>();

        /// <summary>
        /// Detection must run before ParseCsvFile because the parser's branches depend on
        /// isiOSCsvFile; a parse failure is traced with the path and rethrown, so no instance is
        /// returned.
        /// </summary>
        public CsvImport(string csvFilePath)
        {
            this.csvFilePath = csvFilePath;
            isiOSCsvFile = IsiOSExportCsvFile(this.csvFilePath);
            try
            {
                ParseCsvFile();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("!!!Import CSV {0} fail, exception: {1}", csvFilePath, ex.Message));
                throw ex;
            }
        }

        /// <summary>
        /// Get Contact data list read from CSV file
        /// </summary>
        public IList<ContactData> Contacts
        {
            // Returns the list the parser filled, not a copy.
            get { return contacts; }
        }

        /// <summary>
        /// 读取CSV文件并解析,将CSV文件中有效的联系人数据保存到List中
        /// </summary>
        private void ParseCsvFile()
        {
            StreamReader sr = new StreamReader(csvFilePath, Encoding.UTF8);
            string line;
            string[] iosFormat = null;
            string[] headers;
            bool isiOSFirstLine = true;
            while ((line = sr.ReadLine()) != null)
            {
                // Stripping every double quote before splitting means quoted values lose their
                // quotes and any comma inside them becomes a separator.
                line = line.Replace("\"", "");        // csv文件有的数据带有双引号，双引号会需要删除  
                // The split is used only to count fields and, on the first iOS line, as the column
                // names; ContactData splits the line again itself.
                headers = line.Split(',');
                if (isiOSCsvFile)
                {
                    if (isiOSFirstLine == false)
                    {
                        // Every iOS line after the header becomes a contact whatever its field
                        // count; if the count differs from the header's, ParseiOSCsvInfo returns
                        // at once and the contact is added with nothing filled in.
                        contacts.Add(new ContactData(line, iosFormat));
                    }
                    else
                    {
                        isiOSFirstLine = false;
                        // The first iOS line is copied into iosFormat and produces no contact.
                        iosFormat = new string[headers.Length];
                        headers.CopyTo(iosFormat, 0);
                    }
                }
                else if (headers.Length == GoogleCsvFieldCount && !headers[0].Equals("Name", StringComparison.OrdinalIgnoreCase)) //表示Google格式的Csv文件
                {
                    // Google rows need exactly 280 fields and a first cell other than "Name" (any
                    // case), which skips the Google header line; iosFormat is still null, so
                    // ContactData picks its Google parser.
                    contacts.Add(new ContactData(line, iosFormat));
                }
                else if (headers.Length >= NeededFieldCount && headers.Length != GoogleCsvFieldCount && !headers[0].Equals("firstname", StringComparison.OrdinalIgnoreCase))     //最少字段数7个（第1个是名字，第2个是姓，第3个是组，第4个是手机，第5个是Email,第6个是地址,第7个是生日）
                {
                    contacts.Add(new ContactData(line, iosFormat));
                }
            }
        }

        /// <summary>
        /// Reads only the first line. It returns false for an empty file or a 280-field line
        /// (Google), true as soon as any cell starts with any iOS header name, and false if
        /// anything throws, such as a missing or locked file.
        /// </summary>
        private static bool IsiOSExportCsvFile(string csvPath)
        {
            try
            {
                StreamReader sr = new StreamReader(csvPath, Encoding.UTF8);
                string line;
                string[] iosFormat = IOSCsvHeader.Split(',');
                string[] headers;
                if ((line = sr.ReadLine()) != null)
                {
                    headers = line.Split(',');
                    if (headers.Length == 0 || headers.Length == GoogleCsvFieldCount)
                    {
                        return false;
                    }
                    foreach (string header in headers)
                    {
                        foreach (string format in iosFormat)
                        {
                            if (header.IndexOf(format) == 0)
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Pre-check run separately from parsing. A missing file returns false without a message.
        /// Otherwise it counts lines with at least seven fields, or every line when the file looks
        /// iOS, header line included; zero shows a localized warning and returns false. An
        /// exception is traced, its message shown, and false returned.
        /// </summary>
        public static bool CheckInvalidContact(string csvPath)
        {
            int count = 0;
            if (File.Exists(csvPath) == false)
            {
                return false;
            }

            try
            {
                StreamReader sr = new StreamReader(csvPath, Encoding.UTF8);
                string line;
                string[] headers;
                bool isiOSCsvFile = IsiOSExportCsvFile(csvPath);
                while ((line = sr.ReadLine()) != null)
                {
                    headers = line.Split(',');
                    if (headers.Length >= NeededFieldCount || isiOSCsvFile)
                    {
                        count++;
                    }
                }
                if (count == 0)
                {
                    MsgBox.ShowWarn(ML.GetText("INF_NoValidContactData", "文件中没有有效的联系人数据，请重新选择"));
                }
                return count > 0;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("!!!Import CSV {0} fail, exception: {1}", csvPath, ex.Message));
                MsgBox.ShowWarn(ex.Message);
                return false;
            }
        }

    }


    /// <summary>
    /// One parsed contact. All lists are created before parsing, so they are empty rather than null
    /// when a row supplies nothing; Birthday is never set here, dates go into Dates.
    /// </summary>
    public class ContactData
    {
        private string info;
        /// <summary>
        /// Null selects the Google or positional parser; otherwise these names are matched index by
        /// index with the row's fields.
        /// </summary>
        private string[] iosHeaders;

        public ContactData(string info, string[] headers)
        {
            this.info = info;
            this.iosHeaders = headers;
            Organizations = new List<Organization>();
            Dates = new List<NormalProperty>();
            PhoneNumbers = new List<NormalProperty>();
            IMAddress = new List<IMProperty>();
            Addresses = new List<AddressPropery>();
            EMails = new List<NormalProperty>();
            Websites = new List<NormalProperty>();
            try
            {
                ParseContactInfo();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Parser order matters: the iOS header array wins first, then an exact 280-field count
        /// selects Google, and anything else is read positionally.
        /// </summary>
        private void ParseContactInfo()
        {
            // Tabs are removed before splitting, so a tab never reaches a stored value.
            this.info = this.info.Replace("\t", string.Empty);
            string[] subs = info.Split(',');
            if (this.iosHeaders != null)
            {
                ParseiOSCsvInfo(subs);
                return;
            }
            if (subs.Length == CsvImport.GoogleCsvFieldCount)
            {
                ParseGoogleCsvInfo(subs);
                return;
            }

            // Positional mapping, each column read only when the row reaches it: 0 first name, 1
            // last name, 2 group, 3 phone, 4 e-mail, 5 street, 6 date. Rows from CsvImport always
            // have at least seven fields, and columns past the seventh are ignored.
            if (subs.Length > 0)
            {
                FirstName = subs[0];
            }
            if (subs.Length > 1)
            {
                LastName = subs[1];
            }
            if (subs.Length > 2)
            {
                GroupName = subs[2];
            }
            if (subs.Length > 3)
            {
                NormalProperty prop;
                prop = new NormalProperty("Home", subs[3]);
                PhoneNumbers.Add(prop);                       // 第4列为电话号码
            }
            if (subs.Length > 4)
            {
                NormalProperty prop;
                prop = new NormalProperty("Home", subs[4]);
                EMails.Add(prop);
            }
            if (subs.Length > 5)
            {
                AddressPropery prop;
                prop = new AddressPropery();
                prop.Type = "Home";
                prop.Street = subs[5];
                Addresses.Add(prop);
            }
            if (subs.Length > 6)
            {
                NormalProperty prop;
                // The date gets an empty label, unlike the phone, e-mail and address, which are
                // labelled "Home".
                prop = new NormalProperty("", subs[6]);
                Dates.Add(prop);
            }
        }

        /// <summary>
        /// Walks fields with the header at the same index. Single-valued columns match by exact
        /// header name. "Date", "Phone", "E-mail" and "Website" columns are label/value pairs: the
        /// header cell holds the label and the next cell the value, e.g. "mobile","555" adds
        /// NormalProperty("mobile","555"). Address and IM columns are variable-length blocks
        /// handled by AddAddress and AddIM.
        /// </summary>
        private void ParseiOSCsvInfo(string[] fields)
        {
            if (this.iosHeaders == null || fields.Length != this.iosHeaders.Length)
            {
                return;
            }
            // One Organization collects OrgName, Title, Job Title, Department and Company, and is
            // added once after the loop.
            Organization org = new Organization();
            for (int i = 0; i <= fields.Length - 1; i++)
            {
                string header = this.iosHeaders[i];
                string value = fields[i];
                if (header == "First Name")
                {
                    this.FirstName = value;
                }
                else if (header == "Middle Name")
                {
                    this.MiddleName = value;
                }
                else if (header == "Last Name")
                {
                    this.LastName = value;
                }
                else if (header == "Nickname")
                {
                    this.NickName = value;
                }
                else if (header == "Notes")
                {
                    this.Notes = value;
                }
                else if (header == "OrgName")
                {
                    org.Type = value;
                }
                else if (header == "Title")
                {
                    org.Title = value;
                }
                else if (header == "Job Title")
                {
                    org.JobTitle = value;
                }
                else if (header == "Department")
                {
                    org.Department = value;
                }
                else if (header == "Company")
                {
                    org.Company = value;
                }
                else if (header.StartsWith("Date "))
                {
                    if (string.IsNullOrEmpty(value) == false)
                    {
                        this.Dates.Add(new NormalProperty(value, fields[i + 1]));
                    }
                    // The value cell is skipped even when the label is empty, so the pair is
                    // consumed but nothing is added.
                    i += 1;
                }
                else if (header.StartsWith("Phone "))
                {
                    if (string.IsNullOrEmpty(value) == false)
                    {
                        this.PhoneNumbers.Add(new NormalProperty(value, fields[i + 1]));
                    }
                    i += 1;
                }
                else if (header.StartsWith("Address ") && header.EndsWith(" Type"))
                {
                    int addressLen;
                    AddAddress(fields, i, out addressLen);
                    // AddAddress reports how many columns it consumed; subtracting one lets the
                    // loop's own i++ land on the first column after the block. Example: i=20 and
                    // addressLen=8 gives i=27, then 28.
                    i += addressLen - 1;
                }
                else if (header.StartsWith("E-mail "))
                {
                    if (string.IsNullOrEmpty(value) == false)
                    {
                        this.EMails.Add(new NormalProperty(value, fields[i + 1]));
                    }
                    i += 1;
                }
                else if (header.StartsWith("Website "))
                {
                    if (string.IsNullOrEmpty(value) == false)
                    {
                        this.Websites.Add(new NormalProperty(value, fields[i + 1]));
                    }
                    i += 1;
                }
                else if (header.StartsWith("IM ") && header.EndsWith(" Type"))
                {
                    int len;
                    AddIM(fields, i, out len);
                    i += len - 1;
                }
            }
            if (!org.IsEmpty())
            {
                // An organization with data but no OrgName column value defaults to type "Work".
                if (string.IsNullOrEmpty(org.Type))
                {
                    org.Type = "Work";
                }
                this.Organizations.Add(org);
            }
        }

        /// <summary>
        /// Scans forward while column names start with "Address", counting each in addressLength,
        /// and stops at the first other column or at the row's last column, adding the pending
        /// address if it has data. Empty cells are skipped, so an empty Type cell starts no new
        /// address and its block's values merge into the current one. Sub-fields map by name
        /// suffix, with "Region" going to Province.
        /// </summary>
        private void AddAddress(string[] fields, int start, out int addressLength)
        {
            addressLength = 0;
            AddressPropery addr = new AddressPropery();
            for (int i = start; i <= fields.Length - 1; i++)
            {
                string fieldName = this.iosHeaders[i];
                string value = fields[i];
                if (!fieldName.StartsWith("Address") || i == fields.Length - 1)
                {
                    if (!addr.IsEmpty())
                    {
                        this.Addresses.Add(addr);
                    }
                    return;
                }
                addressLength++;
                if (!string.IsNullOrEmpty(value))
                {
                    if (fieldName.EndsWith("Type"))
                    {
                        // Each non-empty Type starts a new address; the previous one is added
                        // first unless this is the block's first column or it holds no data, so
                        // one block can yield several addresses.
                        if (i != start && !addr.IsEmpty())
                        {
                            // AddressPropery is a struct, so Add stores a copy and the Reset below
                            // clears only the working value.
                            this.Addresses.Add(addr);
                        }
                        addr.Reset();
                        addr.Type = value;
                    }
                    else if (fieldName.EndsWith("Street"))
                    {
                        addr.Street = value;
                    }
                    else if (fieldName.EndsWith("City"))
                    {
                        addr.City = value;
                    }
                    else if (fieldName.EndsWith("Region"))
                    {
                        addr.Province = value;
                    }
                    else if (fieldName.EndsWith("Country"))
                    {
                        addr.Country = value;
                    }
                    else if (fieldName.EndsWith("PO Box"))
                    {
                        addr.POBox = value;
                    }
                    else if (fieldName.EndsWith("Postal Code"))
                    {
                        addr.PostalCode = value;
                    }
                }
            }
        }

        /// <summary>
        /// Same scan as AddAddress for columns starting with "IM": each non-empty Type starts a new
        /// entry, Service and Value fill it, and the count of consumed columns is returned in
        /// imLength.
        /// </summary>
        private void AddIM(string[] fields, int start, out int imLength)
        {
            imLength = 0;
            IMProperty prop = new IMProperty();
            for (int i = start; i <= fields.Length - 1; i++)
            {
                string fieldName = this.iosHeaders[i];
                string value = fields[i];
                if (!fieldName.StartsWith("IM") || i == fields.Length - 1)
                {
                    if (!prop.IsEmpty())
                    {
                        this.IMAddress.Add(prop);
                    }
                    return;
                }
                imLength++;
                if (!string.IsNullOrEmpty(value))
                {
                    if (fieldName.EndsWith("Type"))
                    {
                        if (i != start && !prop.IsEmpty())
                        {
                            // IMProperty entries are added as copies before Reset, as in
                            // AddAddress.
                            this.IMAddress.Add(prop);
                        }
                        prop.Reset();
                        prop.Type = value;
                    }
                    else if (fieldName.EndsWith("Service"))
                    {
                        prop.Service = value;
                    }
                    else if (fieldName.EndsWith("Value"))
                    {
                        prop.Value = value;
                    }
                }
            }
        }
        
        private void ParseGoogleCsvInfo(string[] fields)
        {
            // 0 Name  1 Given Name  2 Additional Name  3 Family Name
            FirstName = fields[1];
            MiddleName = fields[2];
            LastName = fields[3];
            // Fallback when given and family names are both empty: the full name is split on
            // spaces, one word becomes FirstName, otherwise the first two words become first and
            // last name. Example: "Mary Ann Smith" gives FirstName "Mary", LastName "Ann".
            if (string.IsNullOrEmpty(FirstName) && string.IsNullOrEmpty(LastName) && !string.IsNullOrEmpty(fields[0]))
            {
                string[] names = fields[0].Split(' ');
                if (names.Length == 1)
                {
                    FirstName = fields[0];
                }
                else
                {
                    FirstName = names[0];
                    LastName = names[1];
                }
            }
            NickName = fields[23];      // 23 Nickname
            if (!string.IsNullOrEmpty(fields[24]))
            {
                NormalProperty birth = new NormalProperty("Birthday", fields[24]);
                Dates.Add(birth);      // 24 Birthday
            }
            GroupName = fields[25];     // 25 Groups  分组

            // 26 Notes
            Notes = fields[26];

            // 27-29 IM
            if (!string.IsNullOrEmpty(fields[28]))
            {
                // Only one IM is read, from columns 27–29, and only when column 28 is non-empty.
                this.IMAddress.Add(new IMProperty(fields[27], fields[28], fields[29]));
            }
            // Ten label/value phone pairs at 50, 52 … 68; a pair is kept only when its value is
            // non-empty. The e-mail and website loops below follow the same pattern at 30–48 and
            // 240–258.
            for (int i = 50; i < 69; i += 2)
            {
                if (!string.IsNullOrEmpty(fields[i + 1]))
                {
                    NormalProperty prop;
                    prop = new NormalProperty(fields[i], fields[i + 1]);
                    PhoneNumbers.Add(prop);
                }
            }
            for (int i = 30; i < 49; i += 2)
            {
                if (!string.IsNullOrEmpty(fields[i + 1]))
                {
                    NormalProperty prop;
                    prop = new NormalProperty(fields[i], fields[i + 1]);
                    EMails.Add(prop);
                }
            }
            // Ten address blocks of nine columns at 70, 79 … 151, kept when the formatted-address
            // column i+1 is non-empty; that formatted text itself is not stored, only its parts
            // from i+2 on.
            for (int i = 70; i < 159; i += 9)  // 不包括 159
            {
                if (!string.IsNullOrEmpty(fields[i + 1]))
                {
                    AddressPropery addr;
                    addr = new AddressPropery();
                    addr.Type = fields[i];
                    addr.Street = fields[i + 2];
                    addr.City = fields[i + 3];
                    addr.POBox = fields[i + 4];
                    addr.Province = fields[i + 5];
                    addr.PostalCode = fields[i + 6];
                    addr.Country = fields[i + 7];
                    addr.ExtendedData = fields[i + 8];
                    this.Addresses.Add(addr);
                }
            } // 70 Property】Label*1Address Formatted*1 Street*1 City*1 POBox*1 Region*1 Postal Code*1 Country*1

            // Ten organization blocks of eight columns at 160, 168 … 232, kept when i+1 is
            // non-empty; i+1 becomes Type and columns i, i+2 and i+4 are not read.
            for (int i = 160; i < 239; i += 8)
            {
                if (!string.IsNullOrEmpty(fields[i + 1]))
                {
                    Organization prop;
                    prop = new Organization();
                    prop.Type = fields[i + 1];
                    prop.Title = fields[i + 3];
                    prop.Department = fields[i + 5];
                    prop.Company = fields[i + 6];
                    prop.JobTitle = fields[i + 7];
                    this.Organizations.Add(prop);
                }
            }  //Organization 1  Organization 2 

            for (int i = 240; i < 259; i += 2)
            {
                if (!string.IsNullOrEmpty(fields[i + 1]))
                {
                    NormalProperty prop;
                    prop = new NormalProperty(fields[i], fields[i + 1]);
                    Websites.Add(prop);
                }
            }
        }

        public string FirstName { get; set; }

        public string MiddleName { get; set; }

        public string LastName { get; set; }

        public string NickName { get; set; }

        public string GroupName { get; set; }
        
        public List<Organization> Organizations { get; set; }

        public string Notes { get; set; }

        public string Birthday { get; set; }

        public List<NormalProperty> Dates { get; set; }

        public List<NormalProperty> PhoneNumbers { get; set; }

        public List<AddressPropery> Addresses { get; set; }

        public List<NormalProperty> EMails { get; set; }

        public List<NormalProperty> Websites { get; set; }

        public List<IMProperty> IMAddress { get; set; }
    }

    /// <summary>
    /// Value type, so copies taken by List.Add are independent of later changes; IsEmpty is true
    /// only when all five strings are null or empty.
    /// </summary>
    public struct Organization : IContactProperty
    {
        public string Type;
        public string Title;
        public string JobTitle;
        public string Department;
        public string Company;

        public void Reset()
        {
            this.Type = string.Empty;
            this.Title = string.Empty;
            this.JobTitle = string.Empty;
            this.Department = string.Empty;
            this.Company = string.Empty;
        }

        public bool IsEmpty()
        {
            return string.IsNullOrEmpty(this.Type)
                   && string.IsNullOrEmpty(this.Title)
                   && string.IsNullOrEmpty(this.JobTitle)
                   && string.IsNullOrEmpty(this.Department)
                   && string.IsNullOrEmpty(this.Company);
        }
    }

    /// <summary>
    /// A label/value pair; it is empty only when both parts are null or empty.
    /// </summary>
    public struct NormalProperty : IContactProperty
    {
        public string Name;
        public string Value;

        public NormalProperty(string name, string value)
        {
            this.Name = name;
            this.Value = value;
        }

        public void Reset()
        {
            this.Name = string.Empty;
            this.Value = string.Empty;
        }

        public bool IsEmpty()
        {
            return string.IsNullOrEmpty(this.Name) && string.IsNullOrEmpty(this.Value);
        }
    }

    /// <summary>
    /// ExtendedData is filled only by the Google parser here; IsEmpty requires all eight strings to
    /// be null or empty.
    /// </summary>
    public struct AddressPropery : IContactProperty
    {
        public string Type;
        public string Street;
        public string City;
        public string Province;
        public string Country;
        public string POBox;
        public string PostalCode;
        public string ExtendedData;

        public void Reset()
        {
            this.Type = string.Empty;
            this.Street = string.Empty;
            this.City = string.Empty;
            this.Province = string.Empty;
            this.Country = string.Empty;
            this.POBox = string.Empty;
            this.PostalCode = string.Empty;
            this.ExtendedData = string.Empty;
        }

        public bool IsEmpty()
        {
            return string.IsNullOrEmpty(this.Type)
                   && string.IsNullOrEmpty(this.Street)
                   && string.IsNullOrEmpty(this.City)
                   && string.IsNullOrEmpty(this.Province)
                   && string.IsNullOrEmpty(this.Country)
                   && string.IsNullOrEmpty(this.POBox)
                   && string.IsNullOrEmpty(this.PostalCode)
                   && string.IsNullOrEmpty(this.ExtendedData);
        }
    }
}
