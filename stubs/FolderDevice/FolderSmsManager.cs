// Stands for a phone: the text messages of the stand-in device (sms.json); sending appends a sent message.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace ZALRELIN.Device.Stubs
{
    public class SmsRecord : DataRecord
    {
        public int Id { get; set; }
        public int ThreadId { get; set; }
        public SmsType Type { get; set; }
        public SmsSendState SendState { get; set; }
        public string Number { get; set; }
        public string ContactId { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public DateTime Time { get; set; }
        public bool Read { get; set; }
        public bool Locked { get; set; }
    }

    public class ThreadRecord : DataRecord
    {
        public int Id { get; set; }
        public List<string> Numbers { get; set; } = new List<string>();
    }

    public class ThreadJson : ThreadRecord
    {
        public List<SmsRecord> Items { get; set; } = new List<SmsRecord>();
    }

    public class SmsJson
    {
        /// <summary>The package of the phone's default SMS app; none: the companion app.</summary>
        public string DefaultSmsApp { get; set; }

        public List<ThreadJson> Threads { get; set; } = new List<ThreadJson>();
    }

    /// <summary>The message threads of sms.json.</summary>
    public class FolderSmsManager : ISmsManager, IDefaultSMSAppManager
    {
        public const string FileName = "sms.json";

        private readonly FolderThreadList threads;

        public FolderSmsManager(FolderStore store)
        {
            Store = store;
            threads = new FolderThreadList(this);
        }

        public event SmsNotificationEventHandler SmsNotification;

        public FolderStore Store { get; private set; }

        public ISmsThreadList Threads { get { return threads; } }

        public int SMSCount
        {
            get { return threads.Sum(t => t.MessageCount); }
        }

        public bool SupportDefaultSmsApp { get { return !Store.IsIOS; } }

        /// <summary>The package of the companion app, the program's app on the phone.</summary>
        public const string CompanionApp = "org.folderphone.companion";

        /// <summary>Whether the companion is the default SMS app; asking for it makes it so (as confirmed on the phone).</summary>
        public bool IsDefaultSmsApp
        {
            get { string app = DefaultSmsApp; return string.IsNullOrEmpty(app) || app == CompanionApp; }
            set { if (value) DefaultSmsApp = CompanionApp; }
        }

        /// <summary>The default SMS app, kept in sms.json.</summary>
        public string DefaultSmsApp
        {
            get { return Read().DefaultSmsApp; }
            set { Update(file => file.DefaultSmsApp = value); }
        }

        /// <summary>Appends a sent message to the thread of the number (made when there is none), written at once as a
        /// phone's outbox holds it, and tells of it while it is being sent and once it is sent.
        /// The message is returned at once when the threads are loaded, else it is made by the task.</summary>
        public ISmsItem SendSms(string number, string content, SmsType type, SyncCompletedHandler completed, out IAsyncTask task)
        {
            ISmsItem item = threads.SyncState == SyncState.Loaded ? NewSentItem(number, content, type) : null;
            task = FolderStore.Run(delegate (AsyncTask t)
            {
                if (item == null)
                {
                    if (threads.SyncState != SyncState.Loaded && !t.ExecuteTask(threads.Load(null, null)))
                        return false;
                    item = NewSentItem(number, content, type);
                }
                Notify(number, item);
                item.SendState = SmsSendState.Sent;
                if (!t.ExecuteTask(item.Save(null, null)))
                    return false;
                Notify(number, item);
                return true;
            }, completed, null);
            return item;
        }

        private void Notify(string number, ISmsItem item)
        {
            SmsNotificationEventHandler handler = SmsNotification;
            if (handler != null)
                handler(this, new SmsNotificationEventArgs(threads.Find(new[] { number }), item, SmsDirection.Outbox));
        }

        private ISmsItem NewSentItem(string number, string content, SmsType type)
        {
            ISmsThread thread = threads.Find(new[] { number }) ?? threads.Add(0, new[] { number }, DateTime.Now);
            ISmsItem item = thread.Items.Add(type == SmsType.Default ? SmsType.Send : type, number, content);
            item.SendState = SmsSendState.Sending;
            item.Read = true;
            item.Save(null, null).WaitDone();
            return item;
        }

        internal SmsJson Read()
        {
            return Store.Read<SmsJson>(FileName);
        }

        internal void Update(Action<SmsJson> change)
        {
            lock (Store.SyncRoot)
            {
                SmsJson json = Read();
                change(json);
                Store.Write(FileName, json);
            }
        }
    }

    public class FolderThreadList : DataItemList<ISmsThread>, ISmsThreadList
    {
        private readonly FolderSmsManager manager;

        public FolderThreadList(FolderSmsManager manager)
        {
            this.manager = manager;
        }

        protected override IList<ISmsThread> OnLoad(AsyncTask task, object userState)
        {
            List<ContactJson> contacts = Contacts();
            return manager.Read().Threads.Select(t => (ISmsThread)new FolderSmsThread(manager, t, contacts, DataItemState.Normal)).ToList();
        }

        // The phone's contacts, whose names the threads show.
        private List<ContactJson> Contacts()
        {
            return manager.Store.Read<ContactsJson>(FolderContactManager.FileName).Contacts;
        }

        /// <summary>A thread taken out of the list is deleted from the phone by the next Save.</summary>
        bool ICollection<ISmsThread>.Remove(ISmsThread item)
        {
            if (!Contains(item))
                return false;
            item.Delete();
            return true;
        }

        public ISmsThread Find(int id)
        {
            return Find(t => t.Id == id);
        }

        public ISmsThread Find(string[] numbers)
        {
            return Find(t => t.Numbers.OrderBy(n => n).SequenceEqual(numbers.OrderBy(n => n)));
        }

        /// <summary>A new thread with these numbers (a new id when threadId is 0 or another thread has it); it is written at once.</summary>
        public ISmsThread Add(int threadId, string[] numbers, DateTime time)
        {
            ThreadJson json = new ThreadJson { Id = threadId, Numbers = numbers.ToList() };
            manager.Update(delegate (SmsJson file)
            {
                if (json.Id == 0 || file.Threads.Any(t => t.Id == json.Id))
                    json.Id = file.Threads.Count == 0 ? 1 : file.Threads.Max(t => t.Id) + 1;
                file.Threads.Add(json);
            });
            FolderSmsThread thread = new FolderSmsThread(manager, json, Contacts(), DataItemState.Normal);
            Add(thread);
            return thread;
        }
    }

    /// <summary>A thread; its messages are items of their own, written one by one.</summary>
    public class FolderSmsThread : DataItemBase, ISmsThread
    {
        private readonly FolderSmsManager manager;
        private readonly FolderSmsItemList items;
        private readonly SmsContactName[] names;

        public FolderSmsThread(FolderSmsManager manager, ThreadJson json, List<ContactJson> contacts, DataItemState state)
            : base(new ThreadRecord { Id = json.Id, Numbers = json.Numbers }, state)
        {
            this.manager = manager;
            items = new FolderSmsItemList(manager, this, json.Items);
            names = NamesOf(contacts, json.Numbers);
        }

        /// <summary>Each number with the id and full name of the phone's contact that has it (digits compared),
        /// or an empty name when no contact has it. Made once, as a phone's thread list does when it loads.</summary>
        private static SmsContactName[] NamesOf(List<ContactJson> contacts, List<string> numbers)
        {
            Func<string, string> digits = s => new string((s ?? string.Empty).Where(char.IsDigit).ToArray());
            return numbers.Select(delegate (string n)
            {
                ContactJson c = contacts.FirstOrDefault(x => x.PhoneNumbers != null && x.PhoneNumbers.Any(p => digits(p.Value) == digits(n)));
                return c == null ? new SmsContactName(0, string.Empty, n)
                    : new SmsContactName(c.Id, FolderContact.FullNameOf(c), n);
            }).ToArray();
        }

        private ThreadRecord Entry { get { return (ThreadRecord)CurrentRecord; } }

        public int Id { get { return Entry.Id; } }

        public ISmsItemList Items { get { return items; } }

        public string[] Numbers { get { return Entry.Numbers.ToArray(); } }

        public SmsContactName[] Names { get { return names; } }

        public string DisplayName
        {
            get { return string.Join(", ", Names.Select(n => string.IsNullOrEmpty(n.ContactName) ? n.Number : n.ContactName)); }
        }

        private ISmsItem Last
        {
            get { return items.ToArray().OrderBy(i => i.Time).LastOrDefault(); }
        }

        public string Snippet { get { return Last != null ? Last.Body : string.Empty; } }

        public DateTime Time { get { return Last != null ? Last.Time : DateTime.MinValue; } }

        public int UnReadCount { get { return items.Count(i => !i.Read); } }

        public int MessageCount { get { return items.Count; } }

        public SyncState SyncState { get { return items.SyncState; } }

        public IAsyncTask Load(SyncCompletedHandler completed, object userState)
        {
            return items.Load(completed, userState);
        }

        public bool AllRead { get { return UnReadCount == 0; } }

        public IAsyncTask Save()
        {
            return items.Save(null, null, null);
        }

        /// <summary>A deleted thread takes its messages with it.</summary>
        protected override bool OnSave(DataItemState state)
        {
            if (state == DataItemState.Deleted)
                manager.Update(file => file.Threads.RemoveAll(t => t.Id == Entry.Id));
            return true;
        }
    }

    public class FolderSmsItemList : DataItemList<ISmsItem>, ISmsItemList
    {
        private readonly FolderSmsManager manager;
        private readonly FolderSmsThread thread;

        public FolderSmsItemList(FolderSmsManager manager, FolderSmsThread thread, IEnumerable<SmsRecord> records)
        {
            this.manager = manager;
            this.thread = thread;
            foreach (SmsRecord record in records)
            {
                record.ThreadId = thread.Id;
                Add(new FolderSmsItem(manager, record, DataItemState.Normal));
            }
        }

        protected override IList<ISmsItem> OnLoad(AsyncTask task, object userState)
        {
            ThreadJson json = manager.Read().Threads.Find(t => t.Id == thread.Id);
            if (json == null)
                return new List<ISmsItem>();
            json.Items.ForEach(r => r.ThreadId = thread.Id);
            return json.Items.Select(r => (ISmsItem)new FolderSmsItem(manager, r, DataItemState.Normal)).ToList();
        }

        public ISmsItem Add(SmsType type, string number, string body)
        {
            SmsRecord record = new SmsRecord
            {
                ThreadId = thread.Id,
                Type = type,
                SendState = type == SmsType.Receive ? SmsSendState.Received : SmsSendState.Draft,
                Number = number,
                Body = body,
                Time = DateTime.Now
            };
            FolderSmsItem item = new FolderSmsItem(manager, record, DataItemState.New);
            Add(item);
            return item;
        }
    }

    /// <summary>One message; saving writes it into its thread in sms.json.</summary>
    public class FolderSmsItem : DataItemBase, ISmsItem
    {
        private readonly FolderSmsManager manager;

        public FolderSmsItem(FolderSmsManager manager, SmsRecord record, DataItemState state)
            : base(record, state)
        {
            this.manager = manager;
        }

        private SmsRecord Entry { get { return (SmsRecord)CurrentRecord; } }

        private void Change()
        {
            if (!IsEditing)
                SetModified();
        }

        public int Id { get { return Entry.Id; } }
        public int ThreadId { get { return Entry.ThreadId; } }
        public SmsType SmsType { get { return Entry.Type; } }
        public SmsSendState SendState { get { return Entry.SendState; } set { Change(); Entry.SendState = value; } }
        public string Number { get { return Entry.Number; } }
        public string ContactId { get { return Entry.ContactId; } }
        public string Subject { get { return Entry.Subject; } }
        public string Body { get { return Entry.Body; } }
        public DateTime Time { get { return Entry.Time; } set { Change(); Entry.Time = value; } }
        public bool Read { get { return Entry.Read; } set { Change(); Entry.Read = value; } }
        public bool Locked { get { return Entry.Locked; } }

        public IList<IAttachment> Attachments { get { return new List<IAttachment>(); } }

        protected override bool OnSave(DataItemState state)
        {
            SmsRecord record = (SmsRecord)Entry.Clone();
            bool found = true;
            manager.Update(delegate (SmsJson file)
            {
                ThreadJson thread = file.Threads.Find(t => t.Id == record.ThreadId);
                if (thread == null)
                {
                    found = false;
                    return;
                }
                if (state == DataItemState.New)
                    record.Id = file.Threads.SelectMany(t => t.Items).Select(i => i.Id).DefaultIfEmpty(0).Max() + 1;
                int i = thread.Items.FindIndex(x => x.Id == record.Id);
                if (i >= 0)
                    thread.Items.RemoveAt(i);
                if (state != DataItemState.Deleted)
                    thread.Items.Insert(i < 0 ? thread.Items.Count : i, record);
            });
            Entry.Id = record.Id;
            return found;
        }
    }
}
