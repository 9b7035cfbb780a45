// Stands for a phone: the contacts, groups and accounts of the stand-in device (contacts.json).
using System;
using System.Collections.Generic;
using System.Linq;
using IxtaDor.Base.Info;
using ZALRELIN.Device.Android;

namespace ZALRELIN.Device.Stubs
{
    /// <summary>One field of a contact as contacts.json stores it; each kind uses its own members.</summary>
    public class ContactField : DataRecord
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public bool Primary { get; set; }
        public string ServiceProvider { get; set; }
        public DateTime? Date { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string Province { get; set; }
        public string Country { get; set; }
        public string PostalCode { get; set; }
        public string POBox { get; set; }
        public string ExtendedData { get; set; }
        public string Address { get; set; }
        public string Company { get; set; }
        public string Department { get; set; }
        public string Title { get; set; }
        public string Job { get; set; }
        public string OfficeLocation { get; set; }
    }

    public class ContactRecord : DataRecord
    {
        public int Id { get; set; }
        public string AccountName { get; set; }
        public string AccountType { get; set; }
        public string GivenName { get; set; }
        public string MiddleName { get; set; }
        public string FamilyName { get; set; }
        public string Prefix { get; set; }
        public string Suffix { get; set; }
        public string FormalName { get; set; }
        public string GivenPronunciation { get; set; }
        public string MiddlePronunciation { get; set; }
        public string FamilyPronunciation { get; set; }
        public byte[] PictureData { get; set; }
        public bool Favorited { get; set; }
        public string RingTone { get; set; }
    }

    /// <summary>A contact as contacts.json stores it.</summary>
    public class ContactJson : ContactRecord
    {
        public List<ContactField> PhoneNumbers { get; set; }
        public List<ContactField> Emails { get; set; }
        public List<ContactField> Websites { get; set; }
        public List<ContactField> ImAddresses { get; set; }
        public List<ContactField> Dates { get; set; }
        public List<ContactField> Addresses { get; set; }
        public List<ContactField> Organizations { get; set; }
        public List<ContactField> Notes { get; set; }
        public List<ContactField> NickNames { get; set; }
        public List<ContactField> Sips { get; set; }
        public List<int> Groups { get; set; }
    }

    public class AccountJson : IContactAccount
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public AccountKind Kind { get; set; }
        public bool CanAdd { get { return true; } }
    }

    public class GroupRecord : DataRecord
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string AccountName { get; set; }
        public string AccountType { get; set; }
    }

    public class ContactsJson
    {
        public List<AccountJson> Accounts { get; set; } = new List<AccountJson>();
        public List<GroupRecord> Groups { get; set; } = new List<GroupRecord>();
        public List<ContactJson> Contacts { get; set; } = new List<ContactJson>();
        /// <summary>The last group id given out: like the phone's own store, a deleted group's id is not given again.</summary>
        public int LastGroupId { get; set; }
        /// <summary>The last contact id given out: a deleted contact's id is not given again either.</summary>
        public int LastContactId { get; set; }
    }

    /// <summary>The contacts of contacts.json.</summary>
    public class FolderContactManager : ReadSync, IContactManager, IMobilePrepareSaveSync
    {
        public const string FileName = "contacts.json";

        private readonly FolderContactList contacts;
        private readonly FolderAccountList accounts;
        private readonly FolderGroupList groups;
        private readonly ContactPropertyLabelList labels = new ContactPropertyLabelList();

        public FolderContactManager(FolderStore store)
        {
            Store = store;
            contacts = new FolderContactList(this);
            accounts = new FolderAccountList(store);
            groups = new FolderGroupList(this);
        }

        public FolderStore Store { get; private set; }

        public IContactList Contacts { get { return contacts; } }

        public IContactAccountList Accounts { get { return accounts; } }

        public IContactGroupList Groups { get { return groups; } }

        public IContactPropertyLabelList Labels { get { return labels; } }

        public ContactCapacitabilities Capacitabibities { get { return ContactCapacitabilities.HasNote; } }

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            return task.ExecuteTask(accounts.Load(null, null)) && task.ExecuteTask(groups.Load(null, null)) && task.ExecuteTask(contacts.Load(null, null));
        }

        /// <summary>Deletes every contact from the phone (its groups and accounts stay) and empties the list.</summary>
        public IAsyncTask ClearAll(SyncCompletedHandler completed, object userState)
        {
            return FolderStore.Run(delegate (AsyncTask task)
            {
                Update(json => json.Contacts.Clear());
                return task.ExecuteTask(contacts.Load(null, null));
            }, completed, userState);
        }

        /// <summary>The phone's local account when the account name is empty: a contact or group saved without an account is the phone's own.
        /// The sample iPhone's local account is of type "iDevice": the program takes an iPhone contact for the phone's own
        /// (editable, counted when a restore clears the contacts) only with that type (ContactUtil.PhoneAccount).</summary>
        internal static AccountJson OwnAccount(ContactsJson json, string accountName)
        {
            return string.IsNullOrEmpty(accountName) ? json.Accounts.Find(a => a.Kind == AccountKind.Local) : null;
        }

        internal ContactsJson Read()
        {
            return Store.Read<ContactsJson>(FileName);
        }

        /// <summary>Changes contacts.json under the store's lock.</summary>
        internal void Update(Action<ContactsJson> change)
        {
            lock (Store.SyncRoot)
            {
                ContactsJson json = Read();
                change(json);
                Store.Write(FileName, json);
            }
        }
    }

    public class FolderAccountList : List<IContactAccount>, IContactAccountList
    {
        private readonly FolderStore store;

        public FolderAccountList(FolderStore store)
        {
            this.store = store;
        }

        public SyncState SyncState { get; private set; }

        public IAsyncTask Load(SyncCompletedHandler completed, object userState)
        {
            return FolderStore.Run(delegate (AsyncTask task)
            {
                List<AccountJson> list = store.Read<ContactsJson>(FolderContactManager.FileName).Accounts;
                lock (this)
                {
                    Clear();
                    AddRange(list);
                }
                SyncState = SyncState.Loaded;
                return true;
            }, completed, userState);
        }

        public IContactAccount Find(string name)
        {
            return Find(a => a.Name == name);
        }
    }

    public class FolderContactGroup : DataItemBase, IContactGroup
    {
        private readonly FolderContactManager manager;

        public FolderContactGroup(FolderContactManager manager, GroupRecord record, DataItemState state)
            : base(record, state)
        {
            this.manager = manager;
        }

        private GroupRecord Entry { get { return (GroupRecord)CurrentRecord; } }

        private void Change()
        {
            if (!IsEditing)
                SetModified();
        }

        public int Id { get { return Entry.Id; } }

        public string Name { get { return Entry.Name; } set { Change(); Entry.Name = value; } }

        public string AccountName { get { return Entry.AccountName; } set { Change(); Entry.AccountName = value; } }

        public string AccountType { get { return Entry.AccountType; } set { Change(); Entry.AccountType = value; } }

        public IList<IContact> Members
        {
            get { return manager.Contacts.Where(c => c.Groups.Any(g => g.GroupId == Id)).ToList(); }
        }

        protected override bool OnSave(DataItemState state)
        {
            GroupRecord entry = (GroupRecord)Entry.Clone();
            manager.Update(delegate (ContactsJson json)
            {
                json.LastGroupId = Math.Max(json.LastGroupId, json.Groups.Count == 0 ? 0 : json.Groups.Max(g => g.Id));
                if (state == DataItemState.New)
                    entry.Id = ++json.LastGroupId;
                AccountJson own = FolderContactManager.OwnAccount(json, entry.AccountName);
                if (own != null)
                {
                    entry.AccountName = own.Name;
                    entry.AccountType = own.Type;
                }
                json.Groups.RemoveAll(g => g.Id == entry.Id);
                if (state == DataItemState.Deleted)
                {
                    foreach (ContactJson contact in json.Contacts)
                        contact.Groups?.Remove(entry.Id);
                }
                else
                {
                    json.Groups.Add(entry);
                }
            });
            // The group object keeps the account it was given: an import finds the groups it has made by that account.
            Entry.Id = entry.Id;
            return true;
        }
    }

    public class FolderGroupList : DataItemList<IContactGroup>, IContactGroupList
    {
        private readonly FolderContactManager manager;

        public FolderGroupList(FolderContactManager manager)
        {
            this.manager = manager;
        }

        protected override IList<IContactGroup> OnLoad(AsyncTask task, object userState)
        {
            return manager.Read().Groups.Select(g => (IContactGroup)new FolderContactGroup(manager, g, DataItemState.Normal)).ToList();
        }

        public IContactGroup Add(string name)
        {
            FolderContactGroup group = new FolderContactGroup(manager, new GroupRecord { Name = name }, DataItemState.New);
            Add(group);
            return group;
        }

        public IContactGroup Find(int id)
        {
            return Find(g => g.Id == id);
        }

        public IAsyncTask Save(SyncCompletedHandler completed, object userState)
        {
            return Save(completed, null, userState);
        }
    }

    public class FolderContactList : DataItemList<IContact>, IContactList
    {
        private readonly FolderContactManager manager;

        public FolderContactList(FolderContactManager manager)
        {
            this.manager = manager;
        }

        protected override IList<IContact> OnLoad(AsyncTask task, object userState)
        {
            return manager.Read().Contacts.Select(c => (IContact)new FolderContact(manager, c, DataItemState.Normal)).ToList();
        }

        public IContact Add(string givenName, string middleName, string familyName)
        {
            IContactAccount account = manager.Accounts.Count > 0 ? manager.Accounts[0] : null;
            ContactJson json = new ContactJson
            {
                GivenName = givenName,
                MiddleName = middleName,
                FamilyName = familyName,
                AccountName = account != null ? account.Name : null,
                AccountType = account != null ? account.Type : null
            };
            FolderContact contact = new FolderContact(manager, json, DataItemState.New);
            Add(contact);
            return contact;
        }

        public IContact Find(int id)
        {
            return Find(c => c.Id == id);
        }
    }

    /// <summary>A contact; saving writes it, with all its fields, to contacts.json.</summary>
    public class FolderContact : DataItemBase, IContact, IAccount
    {
        private readonly FolderContactManager manager;
        private readonly NormalFieldList phoneNumbers;
        private readonly NormalFieldList emails;
        private readonly NormalFieldList websites;
        private readonly ImFieldList imAddresses;
        private readonly DateFieldList dates;
        private readonly AddressFieldList addresses;
        private readonly OrganizationFieldList organizations;
        private readonly StringFieldList notes;
        private readonly StringFieldList nickNames;
        private readonly StringFieldList sips;
        private readonly GroupFieldList groups;

        public FolderContact(FolderContactManager manager, ContactJson json, DataItemState state)
            : base(CopyRecord(json), state)
        {
            this.manager = manager;
            phoneNumbers = new NormalFieldList(this, json.PhoneNumbers);
            emails = new NormalFieldList(this, json.Emails);
            websites = new NormalFieldList(this, json.Websites);
            imAddresses = new ImFieldList(this, json.ImAddresses);
            dates = new DateFieldList(this, json.Dates);
            addresses = new AddressFieldList(this, json.Addresses);
            organizations = new OrganizationFieldList(this, json.Organizations);
            notes = new StringFieldList(this, json.Notes);
            nickNames = new StringFieldList(this, json.NickNames);
            sips = new StringFieldList(this, json.Sips);
            groups = new GroupFieldList(this, json.Groups);
        }

        private static ContactRecord CopyRecord(ContactJson json)
        {
            ContactRecord record = new ContactRecord();
            foreach (System.Reflection.PropertyInfo p in typeof(ContactRecord).GetProperties())
                p.SetValue(record, p.GetValue(json));
            return record;
        }

        internal FolderContactManager Manager { get { return manager; } }

        private ContactRecord Entry { get { return (ContactRecord)CurrentRecord; } }

        internal void Change()
        {
            if (!IsEditing)
                SetModified();
        }

        private IEnumerable<IFieldList> Lists
        {
            get { return new IFieldList[] { phoneNumbers, emails, websites, imAddresses, dates, addresses, organizations, notes, nickNames, sips, groups }; }
        }

        public int Id { get { return Entry.Id; } }
        public string AccountName { get { return Entry.AccountName; } set { Change(); Entry.AccountName = value; } }
        public string AccountType { get { return Entry.AccountType; } set { Change(); Entry.AccountType = value; } }

        public IList<IContact> Members
        {
            get { return manager.Contacts.Where(c => c.Groups.Any(g => g.GroupId == Id)).ToList(); }
        }
        public string GivenName { get { return Entry.GivenName; } set { Change(); Entry.GivenName = value; } }
        public string MiddleName { get { return Entry.MiddleName; } set { Change(); Entry.MiddleName = value; } }
        public string FamilyName { get { return Entry.FamilyName; } set { Change(); Entry.FamilyName = value; } }
        public string Prefix { get { return Entry.Prefix; } set { Change(); Entry.Prefix = value; } }
        public string Suffix { get { return Entry.Suffix; } set { Change(); Entry.Suffix = value; } }
        public string FormalName { get { return Entry.FormalName; } set { Change(); Entry.FormalName = value; } }
        public string GivenPronunciation { get { return Entry.GivenPronunciation; } set { Change(); Entry.GivenPronunciation = value; } }
        public string MiddlePronunciation { get { return Entry.MiddlePronunciation; } set { Change(); Entry.MiddlePronunciation = value; } }
        public string FamilyPronunciation { get { return Entry.FamilyPronunciation; } set { Change(); Entry.FamilyPronunciation = value; } }
        public byte[] PictureData { get { return Entry.PictureData; } set { Change(); Entry.PictureData = value; } }
        public bool Favorited { get { return Entry.Favorited; } set { Change(); Entry.Favorited = value; } }
        public string RingTone { get { return Entry.RingTone; } set { Change(); Entry.RingTone = value; } }

        public string FullName
        {
            get { return FullNameOf(Entry); }
        }

        /// <summary>The name parts that are set, in order, with spaces between.</summary>
        internal static string FullNameOf(ContactRecord entry)
        {
            return string.Join(" ", new[] { entry.Prefix, entry.GivenName, entry.MiddleName, entry.FamilyName, entry.Suffix }.Where(s => !string.IsNullOrEmpty(s)));
        }

        public IContactNormalPropertyList PhoneNumbers { get { return phoneNumbers; } }
        public IContactNormalPropertyList Emails { get { return emails; } }
        public IContactNormalPropertyList Websites { get { return websites; } }
        public IContactIMPropertyList IMAddresses { get { return imAddresses; } }
        public IContactDatePropertyList Dates { get { return dates; } }
        public IContactAddressPropertyList Addresses { get { return addresses; } }
        public IContactOrganizationPropertyList Organizations { get { return organizations; } }
        public IContactStringPropertyList Notes { get { return notes; } }
        public IContactStringPropertyList NickNames { get { return nickNames; } }
        public IContactStringPropertyList Sips { get { return sips; } }
        public IContactGroupPropertyList Groups { get { return groups; } }

        /// <summary>Undoes the unsaved changes of the contact and of its fields.</summary>
        public new void RejectChanges()
        {
            base.RejectChanges();
            foreach (IFieldList list in Lists)
                list.RejectChanges();
        }

        public new void AcceptChanges()
        {
            base.AcceptChanges();
            foreach (IFieldList list in Lists)
                list.AcceptChanges();
        }

        protected override bool OnSave(DataItemState state)
        {
            ContactJson json = new ContactJson();
            foreach (System.Reflection.PropertyInfo p in typeof(ContactRecord).GetProperties())
                p.SetValue(json, p.GetValue(Entry));
            json.PhoneNumbers = phoneNumbers.Fields(PropertyLabelType.Phone);
            json.Emails = emails.Fields(PropertyLabelType.Email);
            json.Websites = websites.Fields(PropertyLabelType.Website);
            json.ImAddresses = imAddresses.Fields(PropertyLabelType.IM);
            json.Dates = dates.Fields(PropertyLabelType.Date);
            json.Addresses = addresses.Fields(PropertyLabelType.Address);
            json.Organizations = organizations.Fields(PropertyLabelType.Organization);
            json.Notes = notes.Fields();
            json.NickNames = nickNames.Fields();
            json.Sips = sips.Fields();
            json.Groups = groups.GroupIds();
            manager.Update(delegate (ContactsJson file)
            {
                file.LastContactId = Math.Max(file.LastContactId, file.Contacts.Count == 0 ? 0 : file.Contacts.Max(c => c.Id));
                if (state == DataItemState.New)
                    json.Id = ++file.LastContactId;
                AccountJson own = FolderContactManager.OwnAccount(file, json.AccountName);
                if (own != null)
                {
                    json.AccountName = own.Name;
                    json.AccountType = own.Type;
                }
                int i = file.Contacts.FindIndex(c => c.Id == json.Id);
                if (i >= 0)
                    file.Contacts.RemoveAt(i);
                if (state != DataItemState.Deleted)
                    file.Contacts.Insert(i < 0 ? file.Contacts.Count : i, json);
            });
            Entry.Id = json.Id;
            Entry.AccountName = json.AccountName;
            Entry.AccountType = json.AccountType;
            foreach (IFieldList list in Lists)
                list.AcceptChanges();
            return true;
        }
    }

    internal interface IFieldList
    {
        void RejectChanges();

        void AcceptChanges();
    }

    /// <summary>A field of a contact; the contact's save writes it.</summary>
    public abstract class FolderContactFieldBase : DataItemBase, IDataItem
    {
        private readonly FolderContact contact;

        protected FolderContactFieldBase(FolderContact contact, ContactField field, DataItemState state)
            : base(field, state)
        {
            this.contact = contact;
        }

        internal ContactField Field { get { return (ContactField)CurrentRecord; } }

        protected void Change()
        {
            if (!IsEditing)
                SetModified();
            contact.Change();
        }

        protected override bool OnSave(DataItemState state)
        {
            contact.Change();
            return true;
        }

        // A deleted field changes its contact, whose next save writes it without the field.
        public new void Delete()
        {
            base.Delete();
            contact.Change();
        }
    }

    /// <summary>The fields of one kind of a contact, with what was last saved kept for RejectChanges.</summary>
    public abstract class FolderFieldList<T> : DataItemList<T>, IContactPropertyList<T>, IFieldList where T : class, IDataItem
    {
        private T[] saved;

        protected FolderFieldList(FolderContact contact, IEnumerable<ContactField> fields)
        {
            Contact = contact;
            if (fields != null)
            {
                foreach (ContactField field in fields)
                    Add(Make(field, DataItemState.Normal));
            }
            saved = ToArray();
        }

        protected FolderContact Contact { get; private set; }

        protected abstract T Make(ContactField field, DataItemState state);

        protected T AddField(ContactField field)
        {
            T item = Make(field, DataItemState.New);
            Add(item);
            Contact.Change();
            return item;
        }

        public new bool Remove(T item)
        {
            if (!base.Remove(item))
                return false;
            Contact.Change();
            return true;
        }

        public new void Clear()
        {
            base.Clear();
            Contact.Change();
        }

        /// <summary>The fields to write; a system label given by its number (the pages' form, e.g. "2") is written by its text, as contacts.json keeps it.</summary>
        internal List<ContactField> Fields(PropertyLabelType? type = null)
        {
            List<ContactField> fields = ToArray().Where(i => i.ItemState != DataItemState.Deleted).Select(i => (ContactField)((ContactField)i.Record).Clone()).ToList();
            foreach (ContactField field in fields)
                field.Name = (type == null ? null : Contact.Manager.Labels.Find(field.Name, type.Value))?.Name ?? field.Name;
            return fields;
        }

        public void RejectChanges()
        {
            foreach (T item in saved)
                item.RejectChanges();
            base.Clear();
            foreach (T item in saved)
                Add(item);
        }

        public void AcceptChanges()
        {
            foreach (T item in ToArray())
                item.AcceptChanges();
            saved = ToArray();
        }
    }

    public class NormalField : FolderContactFieldBase, IContactNormalProperty
    {
        public NormalField(FolderContact contact, ContactField field, DataItemState state) : base(contact, field, state) { }
        public string Name { get { return Field.Name; } set { Change(); Field.Name = value; } }
        public string Value { get { return Field.Value; } set { Change(); Field.Value = value; } }
        public int Primary { get { return Field.Primary ? 0 : 1; } set { Change(); Field.Primary = value == 0; } }
    }

    public class NormalFieldList : FolderFieldList<IContactNormalProperty>, IContactNormalPropertyList
    {
        public NormalFieldList(FolderContact contact, IEnumerable<ContactField> fields) : base(contact, fields) { }
        protected override IContactNormalProperty Make(ContactField field, DataItemState state) { return new NormalField(Contact, field, state); }
        public IContactNormalProperty Add(string label, string value) { return AddField(new ContactField { Name = label, Value = value }); }
    }

    public class StringField : FolderContactFieldBase, IContactStringProperty
    {
        public StringField(FolderContact contact, ContactField field, DataItemState state) : base(contact, field, state) { }
        public string Value { get { return Field.Value; } set { Change(); Field.Value = value; } }
    }

    public class StringFieldList : FolderFieldList<IContactStringProperty>, IContactStringPropertyList
    {
        public StringFieldList(FolderContact contact, IEnumerable<ContactField> fields) : base(contact, fields) { }
        protected override IContactStringProperty Make(ContactField field, DataItemState state) { return new StringField(Contact, field, state); }
        public IContactStringProperty Add(string value) { return AddField(new ContactField { Value = value }); }
    }

    public class DateField : FolderContactFieldBase, IContactDateProperty
    {
        public DateField(FolderContact contact, ContactField field, DataItemState state) : base(contact, field, state) { }
        public string Name { get { return Field.Name; } }
        public DateTime Value { get { return Field.Date ?? DateTime.MinValue; } set { Change(); Field.Date = value; } }
    }

    public class DateFieldList : FolderFieldList<IContactDateProperty>, IContactDatePropertyList
    {
        public DateFieldList(FolderContact contact, IEnumerable<ContactField> fields) : base(contact, fields) { }
        protected override IContactDateProperty Make(ContactField field, DataItemState state) { return new DateField(Contact, field, state); }
        public IContactDateProperty Add(string label, DateTime value) { return AddField(new ContactField { Name = label, Date = value }); }
    }

    public class ImField : FolderContactFieldBase, IContactIMProperty
    {
        public ImField(FolderContact contact, ContactField field, DataItemState state) : base(contact, field, state) { }
        public string Name { get { return Field.Name; } set { Change(); Field.Name = value; } }
        public string Value { get { return Field.Value; } set { Change(); Field.Value = value; } }
        public int Primary { get { return Field.Primary ? 0 : 1; } set { Change(); Field.Primary = value == 0; } }
        public string ServiceProvider { get { return Field.ServiceProvider; } set { Change(); Field.ServiceProvider = value; } }
    }

    public class ImFieldList : FolderFieldList<IContactIMProperty>, IContactIMPropertyList
    {
        public ImFieldList(FolderContact contact, IEnumerable<ContactField> fields) : base(contact, fields) { }
        protected override IContactIMProperty Make(ContactField field, DataItemState state) { return new ImField(Contact, field, state); }
        public IContactIMProperty Add(string label, string value) { return AddField(new ContactField { Name = label, Value = value }); }
    }

    public class AddressField : FolderContactFieldBase, IAddressProperty
    {
        public AddressField(FolderContact contact, ContactField field, DataItemState state) : base(contact, field, state) { }
        public string Name { get { return Field.Name; } }
        public string Street { get { return Field.Street; } set { Change(); Field.Street = value; } }
        public string City { get { return Field.City; } set { Change(); Field.City = value; } }
        public string Province { get { return Field.Province; } set { Change(); Field.Province = value; } }
        public string Country { get { return Field.Country; } set { Change(); Field.Country = value; } }
        public string PostalCode { get { return Field.PostalCode; } set { Change(); Field.PostalCode = value; } }
        public string POBox { get { return Field.POBox; } set { Change(); Field.POBox = value; } }
        public string ExtendedData { get { return Field.ExtendedData; } set { Change(); Field.ExtendedData = value; } }

        public string Address
        {
            get
            {
                if (!string.IsNullOrEmpty(Field.Address))
                    return Field.Address;
                return string.Join(", ", new[] { Field.Street, Field.City, Field.Province, Field.PostalCode, Field.Country }.Where(s => !string.IsNullOrEmpty(s)));
            }
            set { Change(); Field.Address = value; }
        }
    }

    public class AddressFieldList : FolderFieldList<IAddressProperty>, IContactAddressPropertyList
    {
        public AddressFieldList(FolderContact contact, IEnumerable<ContactField> fields) : base(contact, fields) { }
        protected override IAddressProperty Make(ContactField field, DataItemState state) { return new AddressField(Contact, field, state); }
        public IAddressProperty Add(string label) { return AddField(new ContactField { Name = label }); }
    }

    public class OrganizationField : FolderContactFieldBase, IOrganizationProperty
    {
        public OrganizationField(FolderContact contact, ContactField field, DataItemState state) : base(contact, field, state) { }
        public string Name { get { return Field.Name; } set { Change(); Field.Name = value; } }
        public string Company { get { return Field.Company; } set { Change(); Field.Company = value; } }
        public string Department { get { return Field.Department; } set { Change(); Field.Department = value; } }
        public string Title { get { return Field.Title; } set { Change(); Field.Title = value; } }
        public string Job { get { return Field.Job; } set { Change(); Field.Job = value; } }
        public string OfficeLocation { get { return Field.OfficeLocation; } set { Change(); Field.OfficeLocation = value; } }
    }

    public class OrganizationFieldList : FolderFieldList<IOrganizationProperty>, IContactOrganizationPropertyList
    {
        public OrganizationFieldList(FolderContact contact, IEnumerable<ContactField> fields) : base(contact, fields) { }
        protected override IOrganizationProperty Make(ContactField field, DataItemState state) { return new OrganizationField(Contact, field, state); }
        public IOrganizationProperty Add(string label, string company, string title) { return AddField(new ContactField { Name = label, Company = company, Title = title }); }
    }

    /// <summary>The membership of a contact in a group; the group id is kept in the field's Value.</summary>
    public class GroupField : FolderContactFieldBase, IContactGroupProperty
    {
        private readonly FolderContact contact;

        public GroupField(FolderContact contact, ContactField field, DataItemState state)
            : base(contact, field, state)
        {
            this.contact = contact;
        }

        public int GroupId { get { return int.Parse(Field.Value); } }

        public string Name
        {
            get
            {
                IContactGroup group = contact.Manager.Groups.Find(GroupId);
                return group != null ? group.Name : null;
            }
        }
    }

    public class GroupFieldList : FolderFieldList<IContactGroupProperty>, IContactGroupPropertyList
    {
        public GroupFieldList(FolderContact contact, IEnumerable<int> groupIds)
            : base(contact, groupIds == null ? null : groupIds.Select(id => new ContactField { Value = id.ToString() }))
        {
        }

        protected override IContactGroupProperty Make(ContactField field, DataItemState state) { return new GroupField(Contact, field, state); }

        public IContactGroupProperty Add(int groupId) { return AddField(new ContactField { Value = groupId.ToString() }); }

        public bool Contains(int groupId)
        {
            return Find(g => g.GroupId == groupId && g.ItemState != DataItemState.Deleted) != null;
        }

        public bool Remove(int groupId)
        {
            IContactGroupProperty group = Find(g => g.GroupId == groupId);
            return group != null && Remove(group);
        }

        internal List<int> GroupIds()
        {
            return ToArray().Where(g => g.ItemState != DataItemState.Deleted).Select(g => g.GroupId).ToList();
        }
    }
}
