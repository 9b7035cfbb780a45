/*
 * Defines the contract an address-book source fulfils: count its contacts, write one contact to a
 * vCard file and push them all to a device. It also defines the progress arguments a caller uses
 * to follow that import and cancel it.
 */
using System;
using ZALRELIN.Device;
using ZALRELIN.UI.DeviceResources.Contacts.vCards;

namespace IxtaDor.DeviceRes.Information.Contact
{
    public abstract class OutlookHelper : IDisposable
    {
        public abstract bool Init();

        public abstract bool IsOutlookExists();

        public abstract int GetContactsCount();

        public abstract bool SaveContact2VCard(int index, string vCardFilePath);

        public abstract void ImportContactsToDevice(IMobileDevice device, string accountName, string accountType, SyncCompletedHandler OnCompleted, CancelableProgressChangedEventHandler<AndroidCancelableProgressEventArgs> OnProgressChanged);

        public abstract void Dispose();
    }

    /// <summary>
    /// Progress for one step of an import. CurrentCount and TotalCount are fixed at construction
    /// and cannot change afterwards.
    /// </summary>
    public class AndroidCancelableProgressEventArgs
    {
        public AndroidCancelableProgressEventArgs(int current, int total, object state)
        {
            CurrentCount = current;
            TotalCount = total;
            UerState = state;
        }

        public int CurrentCount
        {
            get;
            private set;
        }

        public int TotalCount
        {
            get;
            private set;
        }

        /// <summary>
        /// The only publicly settable property: a progress handler sets it to true to ask the
        /// importer to stop.
        /// </summary>
        public bool Cancel
        {
            get;
            set;
        }

        public object UerState
        {
            get;
            private set;
        }
    }
}
