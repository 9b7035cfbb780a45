/*
 * Waits on a process-like object as an asynchronous task, choosing how to wait from the cancel
 * action. KillProcess waits for exit and treats a nonzero exit code as failure, Wait hands over to
 * the object's own Wait, and any other value succeeds when the object is set. Disposing the task
 * also disposes the wrapped object.
 */
using System.ComponentModel;

namespace Name.Belrimex.Utility {
	/// <summary>
	/// WaitEvent タスクエージェント
	/// </summary>
	public class WaitTaskProgram : AsyncTaskProgramBase {
		private IProcessTaskInfo processTaskInfo;
		private CancelRequestedAction cancelRequestedAction;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="processTaskInfo"></param>
		/// <param name="cancelRequestedAction"></param>
		public WaitTaskProgram(IProcessTaskInfo processTaskInfo, CancelRequestedAction cancelRequestedAction) {
			// This constructor passes no completion handler or state to the base class.
			this.processTaskInfo = processTaskInfo;
			this.cancelRequestedAction = cancelRequestedAction;
		}
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="processTaskInfo"></param>
		/// <param name="cancelRequestedAction">中断がリクエストされたときに実行するアクションの種類を表す値</param>
		/// <param name="completed"></param>
		/// <param name="state"></param>
		public WaitTaskProgram(IProcessTaskInfo processTaskInfo, CancelRequestedAction cancelRequestedAction, TaskCompletedEventHandler? completed, object? state)
		: base(completed, state) {
			this.processTaskInfo = processTaskInfo;
			this.cancelRequestedAction = cancelRequestedAction;
		}

		/// <summary>
		/// リソースを破棄する
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing) {
			// The wrapped object is owned by this task and is disposed after the base disposal.
			base.Dispose(disposing);
			processTaskInfo.Dispose();
		}

		/// <summary>
		/// 待機対象の終了を待つ
		/// </summary>
		protected override bool MakeAsyncContent(object? state) {
			switch (cancelRequestedAction) {
			case CancelRequestedAction.KillProcess:
				processTaskInfo.WaitForExit();
				int exitCode = processTaskInfo.ExitCode;
				// A nonzero code, e.g. 5, becomes a Win32Exception built from that code, and the
				// code and its message are recorded as the task's error.
				if (exitCode != 0) {
					exception = new Win32Exception(exitCode);
					AsyncErrorCode = exitCode;
					AsyncError = exception.Message;
				}
				return exitCode == 0;
			case CancelRequestedAction.Wait:
				return processTaskInfo.Wait();
			default:
				return processTaskInfo != null;
			}
		}
	}
}
