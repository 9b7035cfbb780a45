/*
 * Keeps a locked list of HttpHeadRequest tasks linked to one TaskManager. Adding a task runs the
 * OnAdding hook, which subscribes to its Completed event and hands it to the manager; removing a
 * task takes it back out of the manager. A completed task removes itself through that event. Add
 * returns an existing task with the same folder, name and URL, restarting it if it failed, instead
 * of adding a copy. Most members lock SyncRoot with Monitor.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace A
{
	#region TaskList

	/// <summary>
	/// HttpHeadRequestの一覧を管理するクラスです。
	/// </summary>
	internal
	class TaskList
	 : ArrayList<HttpHeadRequest, ITask>
	  , ITaskList, ICollection, IEnumerable
	{
		/// <summary>
		/// 管理用のマネージャです。
		/// </summary>
		private TaskManager Manager;

		private
		const string Task = "Task";

		/// <summary>
		/// 指定した位置のタスクを返します。
		/// </summary>
		public
		ITask
		this[int index]
		{
			get
			{
				// Reads m_list directly without taking the lock.
				return m_list[index];
			}
		}

		/// <summary>
		/// 初期化を行います。
		/// </summary>
		/// <param name="manager">管理用のマネージャ。</param>
		public
		TaskList(TaskManager manager)
		{
			Manager	= manager;
		}

		/// <summary>
		/// 指定したタスクオブジェクトを削除します。
		/// </summary>
		/// <param name="task">タスクオブジェクトです。</param>
		void ITaskList.Remove(ITask task)
		{
			object syncobj = SyncRoot;

			Monitor.Enter(syncobj);
			
			try
			{
				// Goes through ArrayList's Remove, which casts the task to HttpHeadRequest and
				// runs the removal hooks.
				Remove(task);
			}
			finally
			{
				Monitor.Exit(syncobj);
			}
			return;
		}

		/// <summary>
		/// 終了イベントの受け取り口です。終了したタスクをリストから削除します。
		/// </summary>
		/// <param name="sender">送信元のTaskオブジェクトです。</param>
		/// <param name="args">ユーザー定義の引数です。</param>
		private
		void
		OnTask_Completed(object sender, TaskCompletedEventArgs args)
		{
			object syncobj = SyncRoot;

			Monitor.Enter(syncobj);
			
			try
			{
				// Removal runs OnRemoving and so Manager.Remove, taking the finished task out of
				// both the list and the queue on whatever thread raised Completed.
				bool removed = Remove((HttpHeadRequest) args.Task);
			}
			finally
			{
				Monitor.Exit(syncobj);
			}

			return;
		}

		#region from ArrayList<HttpHeadRequest, ITask>

		public
		override
		void
		OnAdding(HttpHeadRequest item)
		{
			base.OnAdding(item);

			// Subscribes before the manager gets the task, so a completion raised once it runs is
			// seen.
			item.Completed += new TaskCompletedEventHandler
				   (OnTask_Completed);

			// TaskManager.Add puts the task in its queue and raises ItemAdd.
			Manager.Add( (ITask) item );

			return;
		}

		public
		override
		void
		OnRemoving(HttpHeadRequest item)
		{
			base.OnRemoving( item );
			Manager.Remove( item );

			return;
		}

		public
		override
		void
		OnAdded(HttpHeadRequest item)
		{
			base.OnAdded(item);

			return;
		}

		public
		override
		void
		OnRemoved(HttpHeadRequest item)
		{
			base.OnRemoved( item );

			return;
		}

		#endregion

		#region ITaskList

		/// <summary>
		/// Add
		/// </summary>
		/// <param name="folder">保存先フォルダです。</param>
		/// <param name="filename">ファイル名です。</param>
		/// <param name="url">URLです。</param>
		/// <param name="referer">参照ページURLです。</param>
		/// <param name="mode">保存時の動作です。</param>
		/// <param name="userdata">ユーザー定義のデータを使用できます。</param>
		public
		ITask
		Add(string folder, string filename, string url, string referer, ResponseMode mode, object userdata)
		{
			object syncobj = SyncRoot;

			Monitor.Enter(syncobj);

			ITask deliverable;

			try
			{
				// Matches folder, constructor filename and URL by exact string equality.
				HttpHeadRequest task = Find(folder, filename, url);

				if (task == null)
				{
					task = new HttpHeadRequest(folder, filename, url, referer, mode, userdata);
					Add(task);
				}
				else
				{
					// An existing task is restarted only if it failed; otherwise it is returned as
					// it is.
					if (task.State == TaskState.Error)
					{
						task.Restart();
					}
				}

				deliverable = task;
			}
			finally
			{
				Monitor.Exit(syncobj);
			}

			return deliverable;
		}

		/// <summary>
		/// 指定した保存先と要求URLのHttpHeadRequestのオブジェクトを返します
		/// </summary>
		/// <param name="folder">保存先フォルダです。</param>
		/// <param name="filename">ファイル名です。</param>
		/// <param name="url">タスクの要求URLです。</param>
		/// <returns>Taskオブジェクトです。無い場合はnullを返却します。</returns>
		public
		HttpHeadRequest
		Find(string folder, string filename, string url)
		{
			object syncobj = SyncRoot;

			Monitor.Enter(syncobj);
			try
			{
				// Monitor is reentrant, so Find can take the same lock while Add already holds it
				// on this thread.
				foreach (object i in this)
				{
					HttpHeadRequest task = (HttpHeadRequest) i;

					if (task != null)
					{
						if (task.Folder == folder)
						{
							if (task.FileName == filename)
							{
								if (task.Url == url)
								{
									return task;
								}
							}
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(syncobj);
			}

			return null;
		}

		/// <summary>
		/// すべてのタスクを中止します。
		/// </summary>
		public
		void
		CancelAll()
		{
			object syncobj = SyncRoot;

			Monitor.Enter(syncobj);

			try
			{
				foreach (object i in this)
				{
					HttpHeadRequest task = (HttpHeadRequest) i;
					task.Cancel();
				}
			}
			finally
			{
				Monitor.Exit(syncobj);
			}

			return;
		}

		/// <summary>
		/// Clear
		/// </summary>
		void ITaskList.Clear()
		{
			// Clear removes from the end through RemoveAt, so each task is also removed from the
			// manager; no lock is taken here.
			Clear();
		}

		#endregion
	}

	#endregion
}
