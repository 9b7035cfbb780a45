/*
 * Wraps a List<Z> so that adding and removing go through four virtual hooks that subclasses
 * override. Items are stored as Z, but the hooks receive them as T0, so every stored item must
 * really be a T0. The Add and Remove overloads that take Z cast through object to T0 and then run
 * the T0 versions. Clear removes items one at a time so each one passes through the removing and
 * removed hooks. Insert, the indexer and both Sort overloads work on the inner list directly and
 * call no hooks.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace A
{
	/// <summary>
	/// 追加と削除の前後に通知を行うリストです。
	/// </summary>
	internal
	class ArrayList<T0, Z>
	  : IEnumerable<Z>, ICollection, IList<Z>, IEnumerable, ICollection<Z>
	  where T0 : Z
	{
		/// <summary>
		/// Backing store; subclasses read it directly, for example TaskList's indexer.
		/// </summary>
		protected List<Z> m_list;

		public
		ArrayList(IEnumerable<Z> c)
		{
			m_list = new List<Z>(c);
		}

		public
		ArrayList()
		{
			m_list = new List<Z>();
		}

		#region IList<Z>

		public
		int
		IndexOf(Z item)
		{
			return m_list.IndexOf(item);
		}

		public
		void
		Insert(int index, Z item)
		{
			m_list.Insert(index, item);
		}

		Z IList<Z>.this[int index]
		{
			get
			{
				return m_list[index];
			}
			set
			{
				m_list[index] = value;
			}
		}

		#endregion

		#region ICollection<Z>

		public
		bool
		Contains(Z item)
		{
			return m_list.Contains(item);
		}

		public
		void
		Clear()
		{
			// Walks from the last index down, so RemoveAt never shifts an item that has not been
			// visited yet; with three items it removes index 2, then 1, then 0, each through the
			// hooks.
			for (int index = m_list.Count - 1; 0 <= index; --index)
			{
				RemoveAt(index);
			}
		}

		public
		void
		Sort(IComparer<Z> comparer)
		{
			m_list.Sort(comparer);
			return;
		}

		public
		void
		Sort(System.Comparison<Z> comparison)
		{
			m_list.Sort(comparison);
			return;
		}

		public
		void
		Add(T0 value)
		{
			OnAdding(value);
			m_list.Add(value);
			OnAdded(value);
		}

		public
		void
		Add(Z item)
		{
			// A Z that is not a T0 throws InvalidCastException here, before any hook runs.
			this.Add((T0)(object) item);
		}

		public
		bool
		Remove(T0 value)
		{
			OnRemoving((T0) value);
			// OnRemoved runs even when the item was not in the list and false is returned.
			bool deliverable = m_list.Remove(value);
			OnRemoved((T0) value);

			return deliverable;
		}

		public
		bool
		Remove(Z item)
		{
			return this.Remove((T0)(object) item);
		}

		public
		void
		RemoveAt(int index)
		{
			// The cast throws if the stored item is not a T0, and a bad index throws before
			// OnRemoving is called.
			T0 value = (T0) m_list[index];

			OnRemoving(value);

			m_list.RemoveAt(index);

			OnRemoved(value);

		}

		#endregion

		#region Template method

		public
		virtual
		void
		OnAdding(T0 item)
		{}

		public
		virtual
		void
		OnRemoving(T0 item)
		{}

		public
		virtual
		void
		OnAdded(T0 item)
		{}

		public
		virtual
		void
		OnRemoved(T0 item)
		{}

		#endregion

		#region ICollection

		public
		void
		CopyTo(Array array, int index)
		{
			((ICollection) m_list).CopyTo(array, index);
		}

		public
		void
		CopyTo(Z[] array, int index)
		{
			m_list.CopyTo(array, index);
			((ICollection) m_list).CopyTo(array, index);
		}

		public
		int
		Count
		{
			get
			{
				return m_list.Count;
			}
		}

		#endregion

		#region IEnumerable ICollection IList ICollection<Z> IList<Z>

		#region ICollection

		public
		bool
		IsSynchronized
		{
			get
			{
				return ((ICollection) m_list).IsSynchronized;
			}
		}

		public
		bool
		IsReadOnly
		{
			get
			{
				return ((IList) m_list).IsReadOnly;
			}
		}

		public
		object SyncRoot
		{
			get
			{
				return ((ICollection) m_list).SyncRoot;
			}
		}
		#endregion

		public
		IEnumerator
		GetEnumerator()
		{
			return (IEnumerator) m_list.GetEnumerator();
		}

		IEnumerator<Z> IEnumerable<Z>.GetEnumerator()
		{
			return (IEnumerator<Z>) m_list.GetEnumerator();
		}

		#endregion
	}
}
