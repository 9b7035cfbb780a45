/*
 * An ordered list of IFileItem values that implements IFileItemList by passing every operation to
 * a private List<IFileItem>. Only code in the same assembly can create one, and it must pass the
 * owning FileTransferManager. No locking is done here; SyncRoot comes from the inner list for
 * callers that synchronize on their own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.SocketDevice
{
    public class FileItemList : IFileItemList
    {
        protected List<IFileItem> list;
        FileTransferManager owner;
        internal FileItemList(FileTransferManager owner)
        {
            this.owner = owner;
            list = new List<IFileItem>();
        }

        public void Add(IFileItem item)
        {
            list.Add(item);
        }

        /// <summary>
        /// Removes the first equal item only; an item that is not in the list is ignored.
        /// </summary>
        public void Remove(IFileItem item)
        {
            list.Remove(item);
        }
        public void ListClear()
        {
            list.Clear();
        }

        #region ICollection 成员

        public int Count
        {
            get { return list.Count; }
        }

        public object SyncRoot
        {
            get { return ((ICollection)list).SyncRoot; }
        }

        public bool IsSynchronized
        {
            get { return ((ICollection)list).IsSynchronized; }
        }

        public void CopyTo(Array array, int index)
        {
            ((ICollection)list).CopyTo(array, index);
        }

        #endregion

        #region IEnumerable 成员
        /// <summary>
        /// Enumerates the inner list, so adding or removing items during enumeration makes the
        /// enumerator throw.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return ((IEnumerable)list).GetEnumerator();
        }

        #endregion

        #region IList 成员

        public void RemoveAt(int index)
        {
            list.RemoveAt(index);
        }

        /// <summary>
        /// Indexes straight into the inner list, so an index outside 0..Count-1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public IFileItem this[int index]
        {
            get
            {
                return list[index];
            }
            set
            {
                list[index] = value;
            }
        }
        #endregion
    }
}
