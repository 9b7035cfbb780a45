using System;
using System.Collections.Generic;
using System.Drawing;

namespace ZALRELIN.Device
{
    /// <summary>Where a message stands. Draft, Failed, Pending, Received, Sent and Unsent are
    /// switched on together, as are Failed, SendQuery, Sendbox, Sended, Sending and Unknown, so those
    /// stay distinct. SendQuery is a received message (the text/CSV/XML export names its sender) and
    /// SentOk one sent but not yet confirmed (shown "Delivering..."), not Sent.</summary>
    public enum SmsSendState
    {
        Unknown = 0,

        Received = 1,
        Inbox = Received,
        Read = Received,
        SendQuery = Received,

        Sent = 2,
        SendSuccess = Sent,

        Sended = 3,

        Sending = 4,
        Delivering = Sending,

        Pending = 5,

        Failed = 6,
        FailedTooBig = 7,

        Draft = 8,
        Unsent = 9,
        Sendbox = 10,
        SentOk = 11,
        Disposed = 12
    }

    public enum SmsType
    {
        Default = 0,
        SMS = Default,
        Message = Default,

        Receive = 1,
        In = Receive,

        Draft = 2,
        Notification = 3,

        /// <summary>A message sent from the phone: a kept message like a received one (on Android the SMS page lists,
        /// counts and searches only this kind); SendState tells the two apart.</summary>
        Send = Receive
    }

    public enum SmsDirection
    {
        Inbox = 0,
        Outbox = 1
    }

    /// <summary>A contact a thread talks to.</summary>
    public class SmsContactName
    {
        public SmsContactName()
        {
        }

        public SmsContactName(int contactId, string contactName, string number)
        {
            ContactId = contactId;
            ContactName = contactName;
            Number = number;
        }

        public int ContactId { get; set; }

        public string ContactName { get; set; }

        public string Number { get; set; }
    }

    /// <summary>A picture, sound, video or card sent with a message.</summary>
    public interface IAttachment : IFileMedia, IThumbnailMedia, IRenamableTitledObject
    {
        Image GetThumbnailImage(Size size);
    }

    public interface ISmsItem : IDataItem, IMobileItemSync
    {
        int Id { get; }

        int ThreadId { get; }

        SmsType SmsType { get; }

        SmsSendState SendState { get; set; }

        string Number { get; }

        string ContactId { get; }

        string Subject { get; }

        string Body { get; }

        DateTime Time { get; set; }

        bool Read { get; set; }

        bool Locked { get; }

        IList<IAttachment> Attachments { get; }
    }

    public interface ISmsItemList : IList<ISmsItem>, IMobileReadSync, IMobileListSync
    {
        /// <summary>Adds a new message to the thread; save it to write it to the phone.</summary>
        ISmsItem Add(SmsType type, string number, string body);

        ISmsItem[] ToArray();
    }

    public interface ISmsThread : IDataItem, IMobileReadSync
    {
        int Id { get; }

        ISmsItemList Items { get; }

        SmsContactName[] Names { get; }

        string[] Numbers { get; }

        string DisplayName { get; }

        string Snippet { get; }

        DateTime Time { get; }

        int UnReadCount { get; }

        int MessageCount { get; }

        /// <summary>Whether every message of the thread is read.</summary>
        bool AllRead { get; }

        /// <summary>Writes the thread's changed messages to the phone.</summary>
        IAsyncTask Save();
    }

    public interface ISmsThreadList : IList<ISmsThread>, IMobileReadSync, IMobileListSync
    {
        /// <summary>The thread with exactly these numbers, or null.</summary>
        ISmsThread Find(string[] numbers);

        int SyncVersion { get; }

        /// <summary>Adds a new thread with these numbers; its messages are added to Items.</summary>
        ISmsThread Add(int threadId, string[] numbers, DateTime time);
    }

    public class SmsNotificationEventArgs : EventArgs
    {
        public SmsNotificationEventArgs(ISmsThread thread, ISmsItem smsItem, SmsDirection direction)
        {
            Thread = thread;
            SmsItem = smsItem;
            Direction = direction;
        }

        public ISmsThread Thread { get; private set; }

        public ISmsItem SmsItem { get; private set; }

        public SmsDirection Direction { get; private set; }
    }

    public delegate void SmsNotificationEventHandler(object sender, SmsNotificationEventArgs e);

    public interface ISmsManager
    {
        ISmsThreadList Threads { get; }

        int SMSCount { get; }

        /// <summary>Raised for each message sent or received.</summary>
        event SmsNotificationEventHandler SmsNotification;

        /// <summary>Sends a message and returns it (null while it can't be made yet); task is the sending task.</summary>
        ISmsItem SendSms(string number, string content, SmsType type, SyncCompletedHandler completed, out IAsyncTask task);
    }

    public static class SmsManagerExtensions
    {
        /// <summary>SendSms as the send form calls it, with the task passed by ref.</summary>
        public static void SendSms(this ISmsManager manager, string number, string content, SmsType type, SyncCompletedHandler completed, ref IAsyncTask task)
        {
            manager.SendSms(number, content, type, completed, out task);
        }
    }

    /// <summary>Android's default-SMS-app switch, needed to write messages.</summary>
    public interface IDefaultSMSAppManager
    {
        bool SupportDefaultSmsApp { get; }

        bool IsDefaultSmsApp { get; set; }

        /// <summary>The package of the default SMS app.</summary>
        string DefaultSmsApp { get; set; }
    }
}
