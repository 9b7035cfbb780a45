using System.Collections.Generic;

namespace A
{
	/// <summary>
	/// 各種Task実装クラスを管理するシングルトンなクラスです。
	/// </summary>
	public
	class TaskManager
	  : ITaskManager
	{
		private TaskList	m_list;

		private	IQueue	m_queue;

		/// <summary>
		/// TaskManagerのコンストラクタです。
		/// </summary>
		public
		TaskManager()
		{
			m_queue = new TaskQueue(5);
			m_list  = new TaskList(this);

			return;
		}

		/// <summary>
		/// 唯一のTaskManagerインスタンスです。
		/// </summary>
		public static
		readonly TaskManager	Instance = new TaskManager();

		/// <summary>
		/// このマネージャを使用して実行するタスクを追加します。
		/// </summary>
		/// <param name="task">実行するタスクオブジェクトです。</param>
		public
		void
		Add(ITask task)
		{
			// The task is queued before ItemAdd fires, so handlers see it already queued.
			m_queue.Add(task);
			TaskAdd(this, new TaskEventArgs(task));
			return;
		}

		/// <summary>
		/// このマネージャを使用して実行するタスクを削除します。
		/// </summary>
		/// <param name="task">実行するタスクオブジェクトです。</param>
		public
		void Remove(ITask task)
		{
			bool remove = m_queue.Remove(task);
			// ItemRemove fires whether or not the queue held the task.
			this.TaskRemove(this, new TaskEventArgs(task));
			return;
		}

		/// <summary>
		/// タスク追加時のイベントを呼び出します。
		/// </summary>
		protected
		void TaskAdd(object sender, TaskManagerEventArgs e)
		{
			// The handler is copied first so that an unsubscribe on another thread cannot null it
			// between the check and the call.
			TaskEventHandler handler = ItemAdd;
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		/// <summary>
		/// タスク削除時のイベントを呼び出します。
		/// </summary>
		protected
		virtual
		void TaskRemove(object sender, TaskManagerEventArgs e)
		{
			TaskEventHandler handler = ItemRemove;
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		/// <summary>
		/// タスク追加時のイベントです。
		/// </summary>
		public
		event
		TaskEventHandler 	ItemAdd;

		/// <summary>
		/// タスク削除時のイベントです。
		/// </summary>
		public
		event
		TaskEventHandler 	ItemRemove;

		/// <summary>
		/// 最大同時接続数です。
		/// </summary>
		public
		int
		Maximum
		{
			get			
			{
				return m_queue.Maximum;
			}

			set			
			{
				// The limit lives in the queue, so setting it changes the shared queue directly.
				m_queue.Maximum = value;
			}
		}

		/// <summary>
		/// 管理しているタスクの一覧です。
		/// </summary>
		public
		ITaskList
		Tasks
		{
			get
			{
				return m_list;
			}
		}

		/// <summary>
		/// 内部キューです。
		/// </summary>
		public
		IQueue
		Queue
		{
			get
			{
				return m_queue;
			}
		}
	}
}
