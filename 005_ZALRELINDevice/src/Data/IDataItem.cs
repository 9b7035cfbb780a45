using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// One item of a device list (a contact, a song, a photo...): its values, its state against
    /// the phone and the edit cycle.
    /// </summary>
    public interface IDataItem
    {
        DataItemState ItemState { get; }

        /// <summary>The values last read from or saved to the phone.</summary>
        object OriginalRecord { get; }

        /// <summary>The current values.</summary>
        object Record { get; }

        bool Modified { get; }

        void AcceptChanges();

        void Attach(IDataItemListInternal owner);

        void BeginEdit();

        void CancelEdit();

        void Delete();

        void Detach();

        void EndEdit();

        void RejectChanges();

        void SetModified();
    }

    /// <summary>
    /// The list side of an item: an item tells its list when it has left the phone, and the list
    /// may hold its saves for a transaction.
    /// </summary>
    public interface IDataItemListInternal
    {
        /// <summary>The item was saved as deleted, or a new item was given up: drop it.</summary>
        void OnItemRemoved(IDataItem item);

        /// <summary>The transaction that buffers saves of this list's items, or null.</summary>
        MobileTransaction Transaction { get; }
    }

    public interface IObjectIdKeyDataItem
    {
        object Id { get; }
    }

    public interface ITitledObject
    {
        string Title { get; }
    }

    public interface IRenamableTitledObject : ITitledObject
    {
        new string Title { get; set; }
    }

    public interface ITimeObject
    {
        DateTime AddedTime { get; }

        DateTime ModifiedTime { get; }
    }

    public enum RecoveryDataItemState
    {
        None,
        Deleted
    }

    public interface IRecoveryDataItem
    {
        RecoveryDataItemState RecoveryState { get; }

        void Recover();
    }
}
