/*
 * Groups several task programs and waits on them as one task, combining their outcomes according
 * to the chosen CompositeMethod. With And it waits for every child and fails if any child did not
 * succeed. With Or or Xor it waits for the first child to finish and compares it with the
 * designated result task. Running the collection as its own asynchronous work delegates to the
 * parameterless Wait, and once a first-finished child is recorded, Output returns that child's
 * result data. Disposing disposes every child and leaves an empty list behind.
 */
using System.Collections.Generic;

namespace Name.Belrimex.Utility {
	/// <summary>
	/// 複合タスクエージェント
	/// </summary>
	public class AsyncTaskProgramCollection : AsyncTaskProgramBase, IParallelAsyncTaskProgram {
		/// <summary>
		/// 複合動作を表す
		/// </summary>
		public enum CompositeMethod {
			/// <summary>
			/// 全タスクの完了を待ち、全タスクが正常に終了したとき <c>True</c> を返す
			/// </summary>
			And = 0,
			/// <summary>
			/// 最初に完了したタスクが結果タスクであるとき <c>True</c> を返す
			/// </summary>
			Or = 1,
			/// <summary>
			/// 最初に完了したタスクが結果タスク以外であるとき <c>True</c> を返す
			/// </summary>
			Xor = 2,
		}

		/// <summary>
		/// Children in constructor order followed by those added later; both Wait modes hand a
		/// snapshot array of this list to the base wait helpers.
		/// </summary>
		private List<AsyncTaskProgram>       TaskPrograms;
		private CompositeMethod compositeMethod;
		/// <summary>
		/// Task whose finishing first counts as success under Or and as failure under Xor; when
		/// null, Or and Xor just take the first finished child's own success.
		/// </summary>
		private AsyncTaskProgram?    resultHandle;
		/// <summary>
		/// Set once WaitAny returns a child; from then on Output reports resultData instead of the
		/// base output.
		/// </summary>
		private AsyncTaskProgram?      completedTask;
		private object? resultData;

		/// <summary>
		/// オブジェクトを初期化する
		/// </summary>
		/// <param name="taskPrograms"></param>
		/// <param name="compositeMethod"></param>
		/// <param name="resultTask"></param>
		/// <param name="completed"></param>
		/// <param name="state"></param>
		public AsyncTaskProgramCollection(
			AsyncTaskProgram[]? taskPrograms,
			CompositeMethod   compositeMethod,
			AsyncTaskProgram? resultTask,
			TaskCompletedEventHandler? completed,
			object? state
		)
		: base(completed, state) {
			// A null array yields an empty collection, so Add and Wait can still use the list.
			if (taskPrograms != null) {
				TaskPrograms = new List<AsyncTaskProgram>(taskPrograms);
			} else {
				TaskPrograms  = new List<AsyncTaskProgram>();
			}
			this.compositeMethod = compositeMethod;
			this.resultHandle = resultTask;
		}

		/// <summary>
		/// リソースを破棄する
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing) {
			// Each child is disposed before the list is replaced, so the collection keeps no
			// references to disposed children.
			foreach (AsyncTaskProgram target in TaskPrograms) {
				target.Dispose();
			}
			TaskPrograms = new List<AsyncTaskProgram>();
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// 実行するタスクを追加する
		/// </summary>
		/// <param name="taskProgram"></param>
		public void Add(AsyncTaskProgram taskProgram) {
			TaskPrograms.Add(taskProgram);
		}

		/// <summary>
		/// タスクの完了を待つ
		/// </summary>
		protected override bool MakeAsyncContent(object? state) {
			return Wait();
		}

		/// <summary>
		/// 複合動作に従ってタスクの完了を待つ
		/// </summary>
		/// <param name="millisecondsTimeout"></param>
		/// <returns></returns>
		public override bool Wait(int millisecondsTimeout) {
			if (compositeMethod == CompositeMethod.And) {
				// And mode: every child must finish within the timeout; if they do not, nothing is
				// marked completed and the current IsSucceeded is returned.
				bool completed = WaitAll(TaskPrograms.ToArray(), millisecondsTimeout);
				if (completed) {
					foreach (AsyncTaskProgram task in TaskPrograms) {
						// A single failed child clears the result; e.g. with three children where
						// only the second fails, the outcome is false, though all three were
						// waited on.
						if (!task.IsSucceeded) {
							AsyncHandlesResult = false;
						}
					}
					SetCompleted();
				}
			} else {
				// Or and Xor modes: only the first child to finish is examined; the others are
				// left running.
				AsyncTaskProgram? task = WaitAny(TaskPrograms.ToArray(), millisecondsTimeout);
				if (task != null) {
					completedTask = task;
					bool succeeded = task.IsSucceeded;
					// Without a result task, success is just the first child's own IsSucceeded,
					// and no error details or result data are copied.
					if (resultHandle != null) {
						if (compositeMethod == CompositeMethod.Or) {
							// Or needs the first finisher to be the result task itself; e.g. if
							// child B finishes first while A is the result task, the outcome is
							// false even when B succeeded.
							succeeded &= ReferenceEquals(task, resultHandle);
						} else {
							succeeded &= !ReferenceEquals(task, resultHandle);
						}
						AsyncTaskProgramCompletedEventArgs e = task.GetAsyncResult(-1);
						if (!succeeded) {
							if (e != null) {
								result = e.Message;
								errorCode = e.ErrorCode;
								exception = e.Error;
							}
						} else if (!e.Cancelled) {
							resultData = e.Result;
						}
					}
					SetCompleted(succeeded);
				} else if (millisecondsTimeout == -1) {
					SetCompleted(false);
				}
			}
			return IsSucceeded;
		}

		/// <summary>
		/// 結果を取得する
		/// </summary>
		public override object? Output {
			get {
				// Once a first-finished child is recorded, its result data is returned even when
				// it is null.
				if (completedTask != null) {
					return resultData;
				}
				return base.Output;
			}
		}

		/// <summary>
		/// 子タスクの一覧を取得する
		/// </summary>
		public IList<AsyncTaskProgram> Children {
			get {
				return TaskPrograms;
			}
		}

		/// <summary>
		/// This interface view hands out a copy, so its callers cannot change the list, unlike the
		/// public Children property.
		/// </summary>
		AsyncTaskProgram[] IParallelAsyncTaskProgram.Children {
			get {
				return TaskPrograms.ToArray();
			}
		}
	}
}
