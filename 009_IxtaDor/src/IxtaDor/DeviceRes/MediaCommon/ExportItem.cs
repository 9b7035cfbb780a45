/*
 * Base for one unit of a batch export. Subclasses do the work in Excute, set the protected name
 * and result fields, and raise Begin before the work and Complete after it. NeedSize gives the
 * bytes the item will write, and Tag carries caller data as it is.
 */
using System;

namespace IxtaDor.DeviceRes.MediaCommon
{
    /// <summary>
    /// 导出项抽象类
    /// </summary>
	public abstract class ExportItem : IExportItem
	{
		protected ExportResult result;
		private object tag;
		protected string name;

		protected virtual void OnComplete()
		{
			// The delegate is copied to a local first, so an unsubscribe between the null check
			// and the call cannot leave a null to invoke.
			EventHandler handler = this.Complete;
			if (handler != null) {
				handler (this, EventArgs.Empty);
			}
		}

		protected virtual void OnBegin()
		{
			if (Begin != null)
			{
				Begin(this, EventArgs.Empty);
			}
		}

        /// <summary>
        /// 实现需要进行导出的进栈方式
        /// </summary>
        /// <param name="task"></param>
        public abstract void Excute (BatchExportTask task);

		public string Name {
			get {
				return name;
			}
		}

		public event EventHandler Begin;

		public event EventHandler Complete;

		public object Tag {
			get { return tag; }
			set { tag = value; }
		}

		public ExportResult Result {
			get { return result; }
		}

        /// <summary>
        /// 占用空间需求
        /// </summary>
        public abstract long NeedSize
        {
            get;
        }
    }
}
