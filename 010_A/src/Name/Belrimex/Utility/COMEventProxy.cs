/*
 * Subscribes to a COM connection point for IAsyncTaskEvents and relays each incoming callback to
 * ordinary .NET events. The constructor finds the connection point by that interface's GUID and
 * advises this object, keeping the returned cookie; Dispose or the finalizer later unadvises with
 * that cookie and releases the connection point. Incoming calls arrive through the
 * IAsyncTaskHandlers methods, which forward to protected On methods that invoke whichever handlers
 * are attached at that moment. Handlers are added and removed with compare-exchange loops, so
 * subscribing from several threads needs no lock.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;

using ZALRELIN.Device;

namespace Name.Belrimex.Utility {
	internal class COMEventProxy : IAsyncTaskEvents, IAsyncTaskHandlers, IDisposable {
		/// <summary>
		/// Token returned by Advise; the same value must be passed to Unadvise to end this
		/// subscription.
		/// </summary>
		private int cookie;
		/// <summary>
		/// Set to null after disposal, which makes a later Dispose call do nothing.
		/// </summary>
		private IConnectionPoint? connectionPoint;
		private IConnectionPointContainer connectionPointContainer;
		private AsyncProgressChangedEventHandler? asyncProgressChanged;
		private AsyncTaskProgramCompletedEventHandler? asyncCompleted;
		private EventHandler? canceling;
		private EventHandler? stateChanged;
		private StepChangedEventHandler? stepChanged;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="connectionPointContainer"></param>
		public COMEventProxy(IConnectionPointContainer connectionPointContainer) {
			this.connectionPointContainer = connectionPointContainer;
			// The events interface's GUID selects the connection point; an error from
			// FindConnectionPoint or Advise propagates out of the constructor.
			Guid typeGUID = typeof(IAsyncTaskEvents).GUID;
			this.connectionPointContainer.FindConnectionPoint(ref typeGUID, out connectionPoint);
			// This object is passed as the sink, so the COM source calls the IAsyncTaskHandlers
			// methods below.
			connectionPoint.Advise(this, out cookie);
		}
		/// <summary>
		/// デストラクタ
		/// </summary>
		~COMEventProxy() {
			// The finalizer runs the same release as Dispose; the disposing flag does not change
			// what is released.
			Dispose(false);
		}
		/// <summary>
		/// リソースを破棄する
		/// </summary>
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		private void Dispose(bool disposing) {
			// The lock serializes concurrent Dispose calls so the connection point is unadvised
			// and released once.
			lock (this) {
				try {
					if (connectionPoint != null) {
#pragma warning disable CS8625 // null リテラルを Null 非許容参照型に変換できません。
						// Unadvise must come before ReleaseComObject, since it needs the live
						// connection point and the cookie from Advise.
						connectionPoint.Unadvise(cookie);
#pragma warning restore CS8625 // null リテラルを Null 非許容参照型に変換できません。
						// Any failure while unadvising or releasing is swallowed, so disposal
						// never throws; if Unadvise throws, connectionPoint stays set and a later
						// Dispose tries again.
						Marshal.ReleaseComObject(connectionPoint);
						connectionPoint = null;
					}
				} catch (Exception) {
				}
			}
		}
		/// <summary>
		/// Each explicit handler forwards to the matching protected On method, keeping the callback
		/// entry points off this class's public surface.
		/// </summary>
		void IAsyncTaskHandlers.AsyncProgressChanged(object sender, AsyncProgressChangedEventArgs e) {
			OnAsyncProgressChanged(sender, e);
		}
		void IAsyncTaskHandlers.AsyncCompleted(object sender, AsyncTaskProgramCompletedEventArgs e) {
			OnAsyncCompleted(sender, e);
		}
		void IAsyncTaskHandlers.StateChanged(object sender, EventArgs e) {
			OnStateChanged(sender, e);
		}
		void IAsyncTaskHandlers.Canceling(object sender, EventArgs e) {
			OnCanceling(sender, e);
		}
		void IAsyncTaskHandlers.StepChanged(object sender, StepChangedEventArgs e) {
			OnStepChanged(sender, e);
		}
		/// <summary>
		/// プロセスが開始したり終了したりしたときに発生するイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void OnAsyncProgressChanged(object sender, AsyncProgressChangedEventArgs e) {
			// The field is copied first so that a handler removed on another thread between the
			// null check and the call cannot cause a null invocation.
			AsyncProgressChangedEventHandler? handler = asyncProgressChanged;
			if (handler != null) {
				handler(sender, e);
			}
		}
		/// <summary>
		/// コマンドライン タスクが終了したときに発生するイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void OnAsyncCompleted(object sender, AsyncTaskProgramCompletedEventArgs e) {
			AsyncTaskProgramCompletedEventHandler? handler = asyncCompleted;
			if (handler != null) {
				handler(sender, e);
			}
		}
		/// <summary>
		/// 状態(Join, WorkCompleted)が変化したときに発生するイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void OnStateChanged(object sender, EventArgs e) {
			EventHandler? handler = stateChanged;
			if (handler != null) {
				handler(sender, e);
			}
		}
		/// <summary>
		/// タスクの非同期な中断がリクエストされたときに発生するイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void OnCanceling(object sender, EventArgs e) {
			EventHandler? handler = canceling;
			if (handler != null) {
				handler(sender, e);
			}
		}
		/// <summary>
		/// 実行中のステップが変化したときに発生するイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void OnStepChanged(object sender, StepChangedEventArgs e) {
			StepChangedEventHandler? handler = stepChanged;
			if (handler != null) {
				handler(sender, e);
			}
		}
		#region IAsyncTaskEvents メンバ

		/// <summary>
		/// プロセスが開始したり終了したりしたときに発生する
		/// </summary>
		public event AsyncProgressChangedEventHandler? AsyncProgressChanged {
			add {
				// Combines with a snapshot and publishes only if the field still holds that
				// snapshot; if another thread changed it, the loop retries with the value
				// CompareExchange returned.
				AsyncProgressChangedEventHandler? snapshot = asyncProgressChanged;
				AsyncProgressChangedEventHandler? tmp;
				do {
					tmp      = snapshot;
					snapshot = Interlocked.CompareExchange(ref asyncProgressChanged, (AsyncProgressChangedEventHandler?)Delegate.Combine(tmp, value), snapshot);
				} while (snapshot != tmp);
			}
			remove {
				// Removal uses the same retry loop; removing a handler that is not attached leaves
				// the list unchanged.
				AsyncProgressChangedEventHandler? snapshot = asyncProgressChanged;
				AsyncProgressChangedEventHandler? tmp;
				do {
					tmp      = snapshot;
					snapshot = Interlocked.CompareExchange(ref asyncProgressChanged, (AsyncProgressChangedEventHandler?)Delegate.Remove(tmp, value), snapshot);
				} while (snapshot != tmp);
			}
		}

		/// <summary>
		/// コマンドライン タスクが終了したときに発生する
		/// </summary>
		public event AsyncTaskProgramCompletedEventHandler? AsyncCompleted {
			// Same compare-exchange pattern as AsyncProgressChanged, applied to the completion
			// handlers.
			add {
				AsyncTaskProgramCompletedEventHandler? snapshot = asyncCompleted;
				AsyncTaskProgramCompletedEventHandler? tmp;
				do {
					tmp      = snapshot;
					snapshot = Interlocked.CompareExchange(ref asyncCompleted, (AsyncTaskProgramCompletedEventHandler?)Delegate.Combine(tmp, value), snapshot);
				} while (snapshot != tmp);
			}
			remove {
				AsyncTaskProgramCompletedEventHandler? snapshot = asyncCompleted;
				AsyncTaskProgramCompletedEventHandler? tmp;
				do {
					tmp      = snapshot;
					snapshot = Interlocked.CompareExchange(ref asyncCompleted, (AsyncTaskProgramCompletedEventHandler?)Delegate.Remove(tmp, value), snapshot);
				} while (snapshot != tmp);
			}
		}
		/// <summary>
		/// タスクの非同期な中断がリクエストされたときに発生する
		/// </summary>
		public event EventHandler? Canceling {
			// Same compare-exchange pattern, applied to the Canceling handlers.
			add {
				EventHandler? snapshot = canceling;
				EventHandler? tmp;
				do {
					tmp      = snapshot;
					snapshot = Interlocked.CompareExchange(ref canceling, (EventHandler?)Delegate.Combine(tmp, value), snapshot);
				} while (snapshot != tmp);
			}
			remove {
				EventHandler? snapshot = canceling;
				EventHandler? tmp;
				do {
					tmp      = snapshot;
					snapshot = Interlocked.CompareExchange(ref canceling, (EventHandler?)Delegate.Remove(tmp, value), snapshot);
				} while (snapshot != tmp);
			}
		}
		/// <summary>
		/// 状態(Join, WorkCompleted)が変化したときに発生する
		/// </summary>
		public event EventHandler? StateChanged {
			// Same compare-exchange pattern, applied to the StateChanged handlers.
			add {
				EventHandler? snapshot = stateChanged;
				EventHandler? tmp;
				do {
					tmp      = snapshot;
					snapshot = Interlocked.CompareExchange(ref stateChanged, (EventHandler?)Delegate.Combine(tmp, value), snapshot);
				} while (snapshot != tmp);
			}
			remove {
				EventHandler? snapshot = stateChanged;
				EventHandler? tmp;
				do {
					tmp      = snapshot;
					snapshot = Interlocked.CompareExchange(ref stateChanged, (EventHandler?)Delegate.Remove(tmp, value), snapshot);
				} while (snapshot != tmp);
			}
		}
		/// <summary>
		/// 実行中のステップが変化したときに発生する
		/// </summary>
		public event StepChangedEventHandler? StepChanged {
			// Same compare-exchange pattern, applied to the StepChanged handlers.
			add {
				StepChangedEventHandler? snapshot = stepChanged;
				StepChangedEventHandler? tmp;
				do {
					tmp      = snapshot;
					snapshot = Interlocked.CompareExchange(ref stepChanged, (StepChangedEventHandler?)Delegate.Combine(tmp, value), snapshot);
				} while (snapshot != tmp);
			}
			remove {
				StepChangedEventHandler? snapshot = stepChanged;
				StepChangedEventHandler? tmp;
				do {
					tmp      = snapshot;
					snapshot = Interlocked.CompareExchange(ref stepChanged, (StepChangedEventHandler?)Delegate.Remove(tmp, value), snapshot);
				} while (snapshot != tmp);
			}
		}
		#endregion
	}
}
