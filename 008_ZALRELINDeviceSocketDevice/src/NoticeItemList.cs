/*
 * Thin list of notice items that NoticeManager fills and clears; every ICollection member forwards
 * to the inner List, so its SyncRoot and IsSynchronized are those of List.
 */
namespace ZALRELIN.Device.SocketDevice
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using ZALRELIN.Common;
    using ZALRELIN.Device;
    using ZALRELIN.Device.Connection;

    public class NoticeItemList : INoticeItemList, ICollection, IEnumerable
    {
        protected List<INoticeItem> list;
        private NoticeManager owner;

        internal NoticeItemList(NoticeManager owner)
        {
            this.owner = owner;
            list = new List<INoticeItem>();
        }

        public void Add(INoticeItem item)
        {
            list.Add(item);
        }

        /// <summary>
        /// Removes the first item equal to the argument; a missing item is ignored silently.
        /// </summary>
        public void Remove(INoticeItem item)
        {
            list.Remove(item);
        }

        /// <summary>
        /// Empties memory only; ClearAll and Reset both go through here.
        /// </summary>
        public void ListClear()
        {
            list.Clear();
        }

        public int Count
        {
            get { return ((ICollection)list).Count; }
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

        public IEnumerator GetEnumerator()
        {
            return ((IEnumerable)list).GetEnumerator();
        }

        public void RemoveAt(int index)
        {
            list.RemoveAt(index);
        }

        /// <summary>
        /// Out-of-range indexes throw as List does; setting replaces the slot in place.
        /// </summary>
        public INoticeItem this[int index]
        {
            get { return list[index]; }
            set { list[index] = value; }
        }
    }
}
