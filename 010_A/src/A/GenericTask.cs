/*
 * A Task subclass whose constructors fill the base task's forced flag, name, owner, user data and
 * completion handler in different combinations. It can also report completion to a
 * TaskNotifyHandler before the base completion logic runs.
 */
namespace A
{
	/// <summary>
	/// タスクを実行するクラスの実装例です。
	/// </summary>
	public
	class GenericTask
	  : Task
	{
		private object m_state;

		private TaskNotifyHandler m_notifyHandler;

		public
		GenericTask(bool forced, object userdata)
		{
			m_state = forced;
			((TaskBase)this).IsForced = forced;
			m_userdata = userdata;
		}

		public
		GenericTask(bool forced, TaskCompletedEventHandler handler, object userdata)
		    : base(handler, userdata)
		{
			((TaskBase)this).IsForced = forced;
			m_userdata = userdata;
		}

		/// <summary>
		/// Only this constructor sets m_notifyHandler, so OnCompleted sends the extra notification
		/// only for tasks built with it.
		/// </summary>
		public
		GenericTask(bool forced, TaskNotifyHandler handler, object userdata)
		{
			m_notifyHandler = handler;
			((TaskBase)this).IsForced = forced;
			m_userdata = userdata;
		}

		public
		GenericTask(bool forced, string name, TaskCompletedEventHandler handler, object userdata)
		    : base(handler, userdata)
		{
			m_state = forced;
			((TaskBase)this).IsForced = forced;
			m_name = name;
		}

		public
		GenericTask(TaskOwner owner, object state, string name, TaskCompletedEventHandler handler, object userdata)
		    : base(handler, userdata)
		{
			m_owner = owner;
			m_state = state;
			m_name = name;
		}

		protected
		override
		void
		OnCompleted(TaskCompletedEventArgs args)
		{
			// The delegate is copied to a local so it cannot change between the null check and the
			// call; the notify handler runs before base.OnCompleted.
			TaskNotifyHandler handler = m_notifyHandler;
			if (handler != null)
			{
				handler(this, new TaskNotifyEventArgs(args, TaskNotifyKind.Completed));
			}
			base.OnCompleted(args);

		}

		/// <summary>
		/// ユーザー定義のデータです。
		/// </summary>
		public
		override
		object UserData
		{
			get
			{
				return m_state;
			}
		}
	}
}
