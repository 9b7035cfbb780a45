/*
 * Runs queued child task programs in queue order inside its own asynchronous work, folding their
 * outcomes into one success flag. Each child gets this object's progress handler; children usable
 * as AsyncTaskProgramBase are joined or run with the current failure state and pass their failure
 * details up, while other children go through OnFinishTask. Child progress is scaled into an
 * overall percentage from the child's position and the total count, and the optional finished
 * handler is raised before the base completion.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Name.Belrimex.Utility {
	/// <summary>
	/// 並行実行タスクエージェント
	/// </summary>
	public class ParallelTaskProgram : AsyncTaskProgramBase, IParallelAsyncTaskProgram {
		/// <summary>
		/// Total number of children used to scale progress; taken from the queue size when work
		/// starts.
		/// </summary>
		private int asyncCount;
		/// <summary>
		/// Zero-based position of the child currently running.
		/// </summary>
		private int asyncPos;
		private Queue<AsyncTaskProgram> taskProgramQueue;
		private AsyncTaskProgramCompletedEventHandler? asyncCompleted;
		private TaskFinishedEventHandler? taskFinished;
		private TaskCompletedEventHandler? finished;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="completed"></param>
		/// <param name="state"></param>
		public ParallelTaskProgram(TaskCompletedEventHandler? completed, object? state)
		: base(completed, state) {
			taskProgramQueue = new Queue<AsyncTaskProgram>();
		}
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="completed"></param>
		/// <param name="asyncCompleted"></param>
		/// <param name="state"></param>
		public ParallelTaskProgram(TaskCompletedEventHandler? completed, AsyncTaskProgramCompletedEventHandler? asyncCompleted, object? state)
		: base(completed, state) {
			this.asyncCompleted = asyncCompleted;
			taskProgramQueue = new Queue<AsyncTaskProgram>();
		}
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="finished"></param>
		/// <param name="completed"></param>
		/// <param name="taskFinished"></param>
		/// <param name="state"></param>
		public ParallelTaskProgram(TaskCompletedEventHandler? finished, TaskCompletedEventHandler? completed, TaskFinishedEventHandler? taskFinished, object? state)
		: base(completed, state) {
			this.finished = finished;
			this.taskFinished = taskFinished;
			taskProgramQueue = new Queue<AsyncTaskProgram>();
		}
		
		/// <summary>
		/// 実行するタスクを追加する
		/// </summary>
		/// <param name="taskProgram"></param>
		public void Add(AsyncTaskProgram taskProgram) {
			// Null children are ignored rather than queued.
			if (taskProgram != null) {
				taskProgramQueue.Enqueue(taskProgram);
			}
		}
		protected override bool MakeAsyncContent(object? state) {

			// The count is taken before dequeuing; if it falls behind the position, the check at
			// the end of the loop raises it.
			asyncCount = taskProgramQueue.Count;
			asyncPos   = 0;
			while (taskProgramQueue.Count > 0) {
				try {
					AsyncTaskProgram asyncTaskProgram = taskProgramQueue.Dequeue();
					asyncTaskProgram.AsyncProgressChanged += Task_ProgressChanged;
					AsyncTaskProgramBase? async = AsyncTaskProgramHelper.AsAsyncTaskProgram(asyncTaskProgram);
					if (async != null) {
						async.AsyncCompleted += Task_AsyncCompleted;
						// While the overall result is still true the child is joined; once a child
						// has failed, later children are run through DoAsyncWork with that failure
						// state passed in.
						if (!AsyncHandlesResult) {
							async.DoAsyncWork(AsyncHandlesResult, AsyncCancellationPending, AsyncErrorCode, AsyncError, AsyncHandlesResult);
						} else {
							async.JoinAsync(null);
						}
						// A failing child clears the overall result, and its exception, code and
						// message replace any earlier child's, so the last failure is what gets
						// reported.
						if (!async.AsyncHandlesResult) {
							AsyncHandlesResult = false;
							exception = async.AsyncException;
							errorCode = async.AsyncErrorCode;
							AsyncError = async.AsyncError;
						}
					} else {
						// Children not usable as AsyncTaskProgramBase are handled by OnFinishTask,
						// and a false return fails the whole run.
						if (!OnFinishTask(asyncTaskProgram)) {
							AsyncHandlesResult = false;
						}
					}
				} catch (Exception ex) {
					// An exception from one child is traced and the loop moves on; later children
					// still run and the overall result is not changed by it.
					Trace.WriteLine(Properties.Resources.Text0728.Bind(ex.ToString()));
				}
				asyncPos++;
				// Keeps asyncCount at least asyncPos so the progress divisor never falls below the
				// number already processed.
				if (asyncPos > asyncCount) {
					asyncCount = asyncPos;
				}
			}
			return AsyncHandlesResult;
		}
		private void Task_ProgressChanged(object sender, AsyncProgressChangedEventArgs e) {
			// Overall percent = (children finished × 100 + current child's percent capped at 100)
			// / total; e.g. with 4 children, the third (asyncPos 2) at 50% reports (200 + 50) / 4
			// = 62.
			int current = Math.Min(100, e.ProgressPercentage);
			int progress = (asyncPos * 100 + current) / asyncCount;
			ReportProgress(progress);
		}
		/// <summary>
		/// 実行中のコマンドが終了したときの動作を指定する
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected virtual void Task_AsyncCompleted(object? sender, AsyncTaskProgramCompletedEventArgs e) {
			AsyncTaskProgramCompletedEventHandler? handler = asyncCompleted;
			if (handler != null) {
				handler(sender, e);
			}
		}
		/// <summary>
		/// 実行中のコマンドが終了したときの動作を指定する
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected virtual void Task_AsyncCompleted(object? sender, TaskFinishedEventArgs e) {
			TaskFinishedEventHandler? handler = taskFinished;
			if (handler != null) {
				handler(sender, e);
			}
		}
		/// <summary>
		/// 非同期な一連の処理が完了したときに発生する
		/// </summary>
		/// <param name="e"></param>
		protected override void OnCompleted(TaskCompletedEventArgs e) {
			// The finished handler runs before the base completion logic.
			TaskCompletedEventHandler? handler = finished;
			if (handler != null) {
				handler(this, e);
			}
			base.OnCompleted(e);
		}
		
		/// <summary>
		/// 子タスクの一覧を取得する
		/// </summary>
		public AsyncTaskProgram[] Children {
			get {
				// Returns only the children still waiting in the queue; those already dequeued by
				// a run are not included.
				return taskProgramQueue.ToArray();
			}
		}
	}
}
