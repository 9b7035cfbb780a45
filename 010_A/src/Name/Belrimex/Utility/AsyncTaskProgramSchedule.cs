/*
 * Runs scheduled task programs one after another on a single worker, either on a thread-pool
 * thread or on the calling thread. Appoint enqueues a program once it accepts this schedule, and
 * Reserve also starts a worker unless paused. The worker dequeues under syncRoot until the queue
 * is empty, skips programs already pending cancellation, and records the running one in
 * currentTaskProgram so AbortAll, AbortCurrent and Find can reach it. The running flag keeps a
 * second worker from looping, workerRequested limits queued thread-pool items to one, and a
 * nonzero pauseCount stops new workers.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Name.Belrimex.Utility {
	public class AsyncTaskProgramSchedule : IAsyncTaskProgramSchedule {
		private Queue<IAsyncTaskProgram>? scheduledPrograms;
		private IAsyncTaskProgram? currentTaskProgram;
		/// <summary>
		/// Count of outstanding PauseAll calls; workers start only when it is zero, so each
		/// PauseAll needs a matching ResumeAll.
		/// </summary>
		private volatile int pauseCount;
		private volatile bool running;

		/// <summary>
		/// True from queuing a thread-pool item until that item begins, so repeated requests queue
		/// at most one item.
		/// </summary>
		private volatile bool workerRequested;
		private object syncRoot = new object();

		private void RunWorkerAsync(bool complete) {
			lock (syncRoot) {
				// All three conditions are checked under the lock, so two callers cannot both
				// queue an item.
				if (!workerRequested && !running && pauseCount == 0) {
					workerRequested = true;
					ThreadPool.QueueUserWorkItem(RunAsyncWorker, complete);
				}
			}
		}
		private void RunAsyncWorker(object? state) {
			lock (syncRoot) {
				// Cleared before the running check, so a request made after this point may queue a
				// new worker.
				workerRequested = false;
				// A worker already looping will drain the queue and a paused schedule must not
				// start; either way this call returns without running anything.
				if (running ||
					pauseCount != 0) {
					return;
				}
				running = true;
			}
			try {
				while (true) {
					IAsyncTaskProgram? targetProgram = null;
					// Only the dequeue is locked; the program runs outside the lock so Appoint,
					// Cancel and the abort methods are not blocked while it works.
					lock (syncRoot) {
						if (scheduledPrograms != null) {
							if (scheduledPrograms.Count > 0) {
								targetProgram = scheduledPrograms.Dequeue();
							} else {
								break;
							}
						} else {
							break;
						}
					}
					if (targetProgram != null) {
						// A program cancelled while still queued is dropped without running.
						if (!targetProgram.AsyncCancellationPending) {
							lock (syncRoot) {
								currentTaskProgram = targetProgram;
							}
							// Runs synchronously on this worker thread; the next program is
							// dequeued only after it returns.
							targetProgram.DoAsyncWork(this, true);
							lock (syncRoot) {
								currentTaskProgram = null;
							}
						}
					}
				}
			} finally {
				// Reset in finally so an exception from a program does not leave the schedule
				// refusing new workers.
				lock (syncRoot) {
					running = false;
				}
			}
		}
		/// <summary>
		/// 予約されている操作があれば実行を開始する
		/// </summary>
		/// <param name="complete">true を指定すると呼び出したスレッドで実行する</param>
		/// <returns>予約されている操作がある場合は true</returns>
		public bool IsVacant(bool complete) {
			bool isFree;
			lock (syncRoot) {
				// True when at least one program is queued, not when the schedule is idle.
				isFree = scheduledPrograms != null && scheduledPrograms.Count > 0;
			}
			if (isFree) {
				if (complete) {
					// Runs on the caller's thread and returns only after the queue is drained, or
					// at once if a worker is already running or the schedule is paused.
					RunAsyncWorker(null); //予約されているものを実行する
				} else {
					RunWorkerAsync(complete);
				}
			}
			return isFree;
		}
		
		/// <summary>
		/// 操作を中断する要求
		/// </summary>
		public void AbortAll() {
			lock (syncRoot) {
				if (scheduledPrograms != null && scheduledPrograms.Count > 0) {
					// Pending programs are dropped without being notified; only the running one
					// receives CancelAsync.
					scheduledPrograms.Clear();
				}
				IAsyncTaskProgram? targetProgram = currentTaskProgram;
				if (targetProgram != null) {
					targetProgram.CancelAsync();
				}
			}
		}
		/// <summary>
		/// 実行中の操作を中断する要求
		/// </summary>
		public void AbortCurrent() {
			lock (syncRoot) {
				IAsyncTaskProgram? targetProgram = currentTaskProgram;
				if (targetProgram != null) {
					targetProgram.CancelAsync();
				}
			}
		}
		/// <summary>
		/// 操作の停止を要求する
		/// </summary>
		public void PauseAll() {
			Interlocked.Increment(ref pauseCount);
		}
		/// <summary>
		/// 停止した操作を再開する
		/// </summary>
		/// <returns></returns>
		public bool ResumeAll() {
			Interlocked.Decrement(ref pauseCount);
			// Only the call that brings the count back to zero restarts work; e.g. after two
			// PauseAll calls, two ResumeAll calls are needed before anything runs.
			if (pauseCount == 0) {
				return IsVacant(false);
			}
			return false;
		}
		/// <summary>
		/// 操作を予約する
		/// </summary>
		/// <param name="async">予約する操作を指定する</param>
		/// <returns>予約できた場合は true を、予約できなかった場合は false を返す</returns>
		public bool Appoint(IAsyncTaskProgram async) {
			bool result = false;
			if (!async.AsyncCancellationPending) {
				lock (syncRoot) {
					// The program must accept this schedule through SetSchedule; if it refuses,
					// nothing is queued and false is returned.
					if (async.SetSchedule(this)) {
						if (scheduledPrograms == null) {
							// The queue is created on the first successful appointment; until then
							// the worker and IsVacant treat the schedule as empty.
							scheduledPrograms = new Queue<IAsyncTaskProgram>();
						}
						scheduledPrograms.Enqueue(async); //予約する
						result = true;
					}
				}
			}
			return result;
		}
		/// <summary>
		/// すでに予約されているスケジュールの解除を要求する 
		/// </summary>
		/// <param name="async">予約を解除する操作を指定する</param>
		/// <returns>予約したスケジュールを解除する場合には true を、解除できなかった場合は false を返す</returns>
		public bool Cancel(IAsyncTaskProgram async) {
			bool result = false;
			lock (syncRoot) {
				if (scheduledPrograms != null && scheduledPrograms.Count > 0) {
					// The queue is rebuilt without any occurrence of the given program, keeping
					// the rest in order; e.g. cancelling A from A,B,A leaves B and returns true.
					IAsyncTaskProgram[] array = scheduledPrograms.ToArray();
					scheduledPrograms.Clear();
					foreach (var target in array) {
						if (!ReferenceEquals(target, async)) {
							scheduledPrograms.Enqueue(target);
						}
					}
					result = array.Length > scheduledPrograms.Count;
				}
			}
			return result;
		}
		/// <summary>
		/// 条件に一致する操作を実行中または予約済みの操作から探す
		/// </summary>
		/// <param name="match"></param>
		/// <returns></returns>
		public T? Find<T>(Predicate<T> match) where T: class, IAsyncTaskProgram {
			lock (syncRoot) {
				// The running program is checked before the queue, so the first match in execution
				// order is returned.
				T? task = currentTaskProgram as T;
				if (task != null) {
					if (match(task)) {
						return task;
					}
				}
				if (scheduledPrograms != null) {
					foreach (IAsyncTaskProgram asyncTask in scheduledPrograms) {
						T? queuedTask = asyncTask as T;
						if (match(queuedTask)) {
							return queuedTask;
						}
					}
				}
			}
			return null;
		}
		/// <summary>
		/// 操作の最後に予約する
		/// </summary>
		/// <param name="async"></param>
		/// <returns></returns>
		public bool Reserve(IAsyncTaskProgram async) {
			bool result = Appoint(async);
			if (result) {
				// When paused, the program stays queued until ResumeAll brings the count back to
				// zero.
				if (pauseCount == 0) {
					IsVacant(false);
				}
			}
			return result;
		}
		/// <summary>
		/// 予約されている操作を実行する
		/// </summary>
		/// <param name="async"></param>
		public void Execute(IAsyncTaskProgram async) {
			// Drains whatever is queued on the calling thread, subject to the same running and
			// pause checks as the thread-pool worker.
			RunAsyncWorker(null);
		}
	}
}
