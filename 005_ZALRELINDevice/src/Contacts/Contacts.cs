using System;
using System.Collections.Generic;

namespace ZALRELIN.Device
{
    /// <summary>The kind of a contact field a label belongs to.</summary>
    public enum PropertyLabelType
    {
        Custom = 0,

        Phone = 1,
        PhoneNumber = Phone,
        Telephone = Phone,

        Email = 2,

        Address = 3,

        Organization = 4,
        Org = Organization,

        IM = 5,
        Im = IM,
        InstantMessage = IM,

        Website = 6,
        Url = Website,
        WebPage = Website,

        Date = 7,
        Event = Date
    }

    /// <summary>Whether a label comes with the phone or was made by its user.</summary>
    public enum PropertyLabelKind
    {
        System = 0,
        Custom = 1
    }

    /// <summary>Label ids of the label pickers.</summary>
    public static class LabelType
    {
        /// <summary>The picker entry for a label typed by the user.</summary>
        public const int CUSTOM = -1;
    }

    public enum AccountKind
    {
        Local = 0,
        IsLocalAccount = Local,
        /// <summary>The phone's own account too: on an iPhone the vCard and Outlook imports offer only Phone accounts where the
        /// CSV import and the editor offer Local ones; with a value of its own no account passed, and an imported card's category
        /// made a second group of the name.</summary>
        Phone = Local,
        iCloud = 2,
        ICloudPush = 3
    }

    /// <summary>The phone's contacts, their accounts, groups and field labels.</summary>
    public interface IContactManager : IMobileReadSync
    {
        IContactList Contacts { get; }

        IContactAccountList Accounts { get; }

        IContactGroupList Groups { get; }

        IContactPropertyLabelList Labels { get; }

        int SyncVersion { get; }

        /// <summary>What the phone's contact store supports (spelled as callers spell it).</summary>
        IxtaDor.Base.Info.ContactCapacitabilities Capacitabibities { get; }
    }


    public interface IContactList : IList<IContact>, IMobileReadSync, IMobileListSync
    {
        /// <summary>Adds a new contact; save the list or the contact to write it to the phone.</summary>
        IContact Add(string givenName, string middleName, string familyName);

        IContact Find(int id);

        int SyncVersion { get; }
    }

    public static class IMobileListSyncHelper
    {
        public static IAsyncTask Save(this IMobileListSync list, SyncCompletedHandler completed)
        {
            return list.Save(completed, null, null);
        }

        public static IAsyncTask Save(this IMobileListSync list, SyncCompletedHandler completed, SyncItemCompletedHandler itemCompleted)
        {
            return list.Save(completed, itemCompleted, null);
        }

        public static IAsyncTask Save(this IMobileListSync list, SyncCompletedHandler completed, object userState)
        {
            return list.Save(completed, null, userState);
        }
    }

    public interface IAccount
    {
        string AccountName { get; }
    }

    public interface IContactAccount
    {
        string Name { get; }

        string Type { get; }

        AccountKind Kind { get; }

        /// <summary>Whether contacts may be added to this account.</summary>
        bool CanAdd { get; }
    }

    public interface IContactAccountList : IList<IContactAccount>, IMobileReadSync
    {
        IContactAccount Find(string name);
    }

    public interface IContactGroup : IDataItem, IMobileItemSync
    {
        int Id { get; }

        string Name { get; set; }

        string AccountName { get; set; }

        string AccountType { get; set; }

        /// <summary>The loaded contacts that belong to the group.</summary>
        IList<IContact> Members { get; }
    }

    public interface IContactGroupList : IList<IContactGroup>, IMobileReadSync, IMobileWriteSync
    {
        IContactGroup Add(string name);

        IContactGroup Find(int id);
    }

    /// <summary>Marks the field structs of the contact importers.</summary>
    public interface IContactProperty
    {
    }

    public interface INamedProperty
    {
        string Name { get; }
    }

    /// <summary>A labelled text field of a contact: phone number, e-mail, website.</summary>
    public interface IContactNormalProperty : IDataItem, INamedProperty
    {
        /// <summary>The label: a label id of the phone, or a custom label's text.</summary>
        new string Name { get; set; }

        string Value { get; set; }

        /// <summary>The field's rank among the fields of its kind: 0 for the primary one, and lower ranks come first.</summary>
        int Primary { get; set; }
    }

    /// <summary>An unlabelled text field: note, nickname, SIP address.</summary>
    public interface IContactStringProperty : IDataItem
    {
        string Value { get; set; }
    }

    public interface IContactDateProperty : IDataItem, INamedProperty
    {
        DateTime Value { get; set; }
    }

    public interface IContactIMProperty : IContactNormalProperty
    {
        string ServiceProvider { get; set; }
    }

    public interface IAddressProperty : IDataItem, INamedProperty
    {
        string Street { get; set; }

        string City { get; set; }

        string Province { get; set; }

        string Country { get; set; }

        string PostalCode { get; set; }

        string POBox { get; set; }

        string ExtendedData { get; set; }

        /// <summary>The whole address as one text.</summary>
        string Address { get; set; }
    }

    public interface IOrganizationProperty : IDataItem, INamedProperty
    {
        new string Name { get; set; }

        string Company { get; set; }

        string Department { get; set; }

        string Title { get; set; }

        string Job { get; set; }

        string OfficeLocation { get; set; }
    }

    /// <summary>The membership of a contact in a group.</summary>
    public interface IContactGroupProperty : IDataItem
    {
        int GroupId { get; }

        string Name { get; }
    }

    /// <summary>A field list of a contact; RejectChanges undoes its unsaved changes.</summary>
    public interface IContactPropertyList<T> : IList<T>
    {
        void RejectChanges();
    }

    public interface IContactNormalPropertyList : IContactPropertyList<IContactNormalProperty>
    {
        IContactNormalProperty Add(string label, string value);
    }

    public interface IContactStringPropertyList : IContactPropertyList<IContactStringProperty>
    {
        IContactStringProperty Add(string value);
    }

    public interface IContactDatePropertyList : IContactPropertyList<IContactDateProperty>
    {
        IContactDateProperty Add(string label, DateTime value);
    }

    public interface IContactIMPropertyList : IContactPropertyList<IContactIMProperty>
    {
        IContactIMProperty Add(string label, string value);
    }

    public interface IContactAddressPropertyList : IContactPropertyList<IAddressProperty>
    {
        IAddressProperty Add(string label);
    }

    public interface IContactOrganizationPropertyList : IContactPropertyList<IOrganizationProperty>
    {
        IOrganizationProperty Add(string label, string company, string title);
    }

    public interface IContactGroupPropertyList : IContactPropertyList<IContactGroupProperty>
    {
        IContactGroupProperty Add(int groupId);

        bool Contains(int groupId);

        bool Remove(int groupId);
    }

    public interface IContact : IDataItem, IMobileItemSync
    {
        int Id { get; }

        string AccountName { get; set; }

        string AccountType { get; set; }

        string GivenName { get; set; }

        string MiddleName { get; set; }

        string FamilyName { get; set; }

        string Prefix { get; set; }

        string Suffix { get; set; }

        string FormalName { get; set; }

        string GivenPronunciation { get; set; }

        string MiddlePronunciation { get; set; }

        string FamilyPronunciation { get; set; }

        /// <summary>The name as the phone shows it.</summary>
        string FullName { get; }

        byte[] PictureData { get; set; }

        bool Favorited { get; set; }

        string RingTone { get; set; }

        IContactNormalPropertyList PhoneNumbers { get; }

        IContactNormalPropertyList Emails { get; }

        IContactNormalPropertyList Websites { get; }

        IContactIMPropertyList IMAddresses { get; }

        IContactDatePropertyList Dates { get; }

        IContactAddressPropertyList Addresses { get; }

        IContactOrganizationPropertyList Organizations { get; }

        IContactStringPropertyList Notes { get; }

        IContactStringPropertyList NickNames { get; }

        IContactStringPropertyList Sips { get; }

        IContactGroupPropertyList Groups { get; }
    }

    /// <summary>A field label of the phone.</summary>
    public interface IContactPropertyLabel
    {
        int Id { get; }

        /// <summary>The text shown for the label.</summary>
        string Name { get; }

        /// <summary>The label's key, the same on every phone for system labels.</summary>
        string LabelName { get; }

        PropertyLabelKind Kind { get; }

        PropertyLabelType Type { get; }
    }

    public interface IContactPropertyLabelList
    {
        IContactPropertyLabel Find(int id, PropertyLabelType type);

        /// <summary>Finds a label by its shown text or its key.</summary>
        IContactPropertyLabel Find(string name, PropertyLabelType type);

        IContactPropertyLabel[] GetLabels(PropertyLabelType type);
    }

    /// <summary>A plain label.</summary>
    public class ContactPropertyLabel : IContactPropertyLabel
    {
        public ContactPropertyLabel(int id, string name, string labelName, PropertyLabelKind kind, PropertyLabelType type)
        {
            Id = id;
            Name = name;
            LabelName = labelName;
            Kind = kind;
            Type = type;
        }

        public int Id { get; private set; }

        public string Name { get; private set; }

        public string LabelName { get; private set; }

        public PropertyLabelKind Kind { get; private set; }

        public PropertyLabelType Type { get; private set; }
    }
}

namespace ZALRELIN.Device.Android
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The labels of a phone, looked up by id, text or key within one field kind. A new list holds
    /// the system labels of Android's contacts provider (type numbers of ContactsContract).
    /// </summary>
    public class ContactPropertyLabelList : List<IContactPropertyLabel>, IContactPropertyLabelList
    {
        public ContactPropertyLabelList()
        {
            AddSystem(PropertyLabelType.Phone, "Home", "Mobile", "Work", "Fax Work", "Fax Home", "Pager", "Other", "Callback",
                "Car", "Company Main", "ISDN", "Main", "Other Fax", "Radio", "Telex", "TTY TDD", "Work Mobile", "Work Pager", "Assistant", "MMS");
            AddSystem(PropertyLabelType.Email, "Home", "Work", "Other", "Mobile");
            AddSystem(PropertyLabelType.Address, "Home", "Work", "Other");
            AddSystem(PropertyLabelType.Organization, "Work", "Other");
            AddSystem(PropertyLabelType.IM, "Home", "Work", "Other");
            AddSystem(PropertyLabelType.Website, "Homepage", "Blog", "Profile", "Home", "Work", "FTP", "Other");
            AddSystem(PropertyLabelType.Date, "Anniversary", "Other", "Birthday");
        }

        /// <summary>Adds labels numbered 1, 2, 3... in the given order.</summary>
        private void AddSystem(PropertyLabelType type, params string[] names)
        {
            for (int i = 0; i < names.Length; i++)
                Add(new ContactPropertyLabel(i + 1, names[i], names[i], PropertyLabelKind.System, type));
        }

        public IContactPropertyLabel Find(int id, PropertyLabelType type)
        {
            return Find(l => l.Type == type && l.Id == id);
        }

        /// <summary>By text or key; a system label also by its number, the form the pages store it in (e.g. "2").</summary>
        public IContactPropertyLabel Find(string name, PropertyLabelType type)
        {
            return Find(l => l.Type == type && (string.Equals(l.Name, name, StringComparison.OrdinalIgnoreCase)
                || string.Equals(l.LabelName, name, StringComparison.OrdinalIgnoreCase)
                || l.Kind == PropertyLabelKind.System && l.Id.ToString() == name));
        }

        public IContactPropertyLabel[] GetLabels(PropertyLabelType type)
        {
            return FindAll(l => l.Type == type).ToArray();
        }
    }
}

namespace IxtaDor.Base.Info
{
    /// <summary>What a phone's contact store supports; the contact manager reports it.</summary>
    [System.Flags]
    public enum ContactCapacitabilities
    {
        None = 0,
        HasNote = 1
    }
}
