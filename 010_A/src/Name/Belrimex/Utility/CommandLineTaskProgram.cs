/*
 * Runs an external process, or watches a supplied Process, as an asynchronous task and turns its
 * exit code into the task's result. When no Process was supplied, the work routine creates one
 * from the start info, redirecting standard output and error when no verb is set, and reads each
 * stream on its own background thread into buffers, raising MessageReceived for each non-empty
 * line. Depending on the cancel action it then polls for exit while watching for cancellation, or
 * waits for the operation; a nonzero exit code becomes a Win32Exception and error code. The
 * captured output becomes Output, the error text becomes the result string, and the process object
 * is then disposed.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

using Microsoft.Win32.SafeHandles;

using Name.Belrimex.Utility;

namespace Name.Belrimex.Utility {
	/// <summary>
	/// コマンド実行タスクエージェント
	/// </summary>
	public partial class CommandLineTaskProgram : AsyncTaskProgramBase, IProcessTaskProgram {
		/// <summary>
		/// プロセス開始情報
		/// </summary>
		protected ProcessStartInfo processStartInfo;
		/// <summary>
		/// プロセス
		/// </summary>
		private Process? process;
		/// <summary>
		/// 標準出力
		/// </summary>
		private string? standardOutput = null;
		/// <summary>
		/// コマンド名
		/// </summary>
		private string? commandName;
		/// <summary>
		/// プロセスが終了したかどうか
		/// </summary>
		private bool ok;
		/// <summary>
		/// 中断がリクエストされたときに実行するアクション
		/// </summary>
		protected CancelRequestedAction cancelRequestedAction;
		/// <summary>
		/// 標準出力を読み取るスレッド
		/// </summary>
		private Thread? outputThread;
		/// <summary>
		/// 標準エラーを読み取るスレッド
		/// </summary>
		private Thread? errorThread;
		/// <summary>
		/// 標準エラー
		/// </summary>
		private StringBuilder? error;
		/// <summary>
		/// バッファ
		/// </summary>
		private StringBuilder? buffer;
		/// <summary>
		/// プロセスでなんらかのメッセージが発生したときのイベントを表す
		/// </summary>
		private CommandLineTaskEventHandler? messageReceived;
		/// <summary>
		/// プロセスの終了コード
		/// </summary>
		private int exitCode = -1;


		#region CancelIO Win32 API

#pragma warning disable CA1823 // 未使用のプライベート フィールドを使います。 

#pragma warning disable IDE0051 // 未使用のプライベート メンバーを削除します。
		[DllImport("kernel32.dll", EntryPoint = "CancelIo", ExactSpelling = true)]
#pragma warning restore IDE0051 // 未使用のプライベート メンバーを削除します。
		
		static private extern bool CancelIo(SafeFileHandle hFile);

		#endregion

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="processStartInfo"></param>
		/// <param name="completed"></param>
		/// <param name="state"></param>
		public CommandLineTaskProgram(ProcessStartInfo processStartInfo, TaskCompletedEventHandler? completed, object? state)
		: this(
			processStartInfo,
			Name.Belrimex.Utility.CancelRequestedAction.KillProcess,
			completed,
			state
		) {}
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="processStartInfo"></param>
		/// <param name="cancelRequestedAction"><see cref="CancelRequestedAction"/></param>
		/// <param name="completed"></param>
		/// <param name="state"></param>
		public CommandLineTaskProgram(ProcessStartInfo processStartInfo, CancelRequestedAction cancelRequestedAction, TaskCompletedEventHandler? completed, object? state)
		: base(completed, state) {
			this.processStartInfo = processStartInfo;
			this.cancelRequestedAction = cancelRequestedAction;
		}
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="process"></param>
		/// <param name="cancelRequestedAction"><see cref="CancelRequestedAction"/></param>
		/// <param name="completed"></param>
		/// <param name="state"></param>
		public CommandLineTaskProgram(Process process, CancelRequestedAction cancelRequestedAction, TaskCompletedEventHandler? completed, object? state)
		: base(completed, state) {
			this.process = process;
			this.cancelRequestedAction = cancelRequestedAction;
		}

		/// <summary>
		/// リソースを破棄する
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing) {
			WaitForProcessExit();
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// 非同期な処理の中断を要求する
		/// </summary>
		public override void CancelAsync() {
			// Order matters: wait on redirected readers, mark cancellation in the base class, then
			// kill the process unless it was already seen to exit.
			WaitForProcessExit();
			base.CancelAsync();
			CancelProcess(true);
		}
		private bool CheckWaitOption() {
			bool result = false;
			// Streams are redirected only when no verb is set, which requires UseShellExecute
			// false; a true result tells the caller to start the reader threads, while with a verb
			// nothing is captured.
			if (string.IsNullOrEmpty(processStartInfo.Verb)) {
				processStartInfo.UseShellExecute = false;
				processStartInfo.RedirectStandardOutput = true;
				processStartInfo.RedirectStandardError  = true;
				result = true;
			}
			return result;
		}
		/// <summary>
		/// プロセスを kill する
		/// </summary>
		/// <param name="force">プロセスが正常に終了している場合でも、強制的にプロセスを終了させる場合は <c>true</c> を指定する。</param>
		public void CancelProcess(bool force) {
			Process? process = this.process;
			if (process != null) {
				// ok records that WaitForExit saw the process end; a process already seen to exit
				// is not killed even with force true, but it is still disposed.
				if (force && !ok) {
					try {
						// InvalidOperationException, which Kill throws when the process has
						// already exited or none is associated, is ignored; other failures are
						// only traced.
						process.Kill();
					} catch (InvalidOperationException) {
					} catch (Exception ex) {
						Trace.WriteLine(string.Format(Properties.Resources.Text0681, commandName).Bind(ex.Message));
					}
				}
				// Dispose runs on every call with a process, whether or not it was killed.
				process.Dispose();
			}
		}
		/// <summary>
		/// プロセスが終了するのを待つ
		/// </summary>
		/// <param name="millisecondsTimeout"></param>
		/// <returns></returns>
		public bool StopAsyncWait(int millisecondsTimeout) {
			WaitForOperationCompleted(500);
			return true;
		}
		/// <summary>
		/// プロセスが終了するのを、一定時間待つ
		/// </summary>
		/// <param name="millisecondsTimeout"></param>
		/// <returns></returns>
		public bool WaitForExit(int millisecondsTimeout) {
			// Needs a process: it is set by the Process constructor or once the work routine has
			// started one.
			return process!.WaitForExit(millisecondsTimeout);
		}
		/// <summary>
		/// プロセスを生成する
		/// </summary>
		/// <param name="processStartInfo"></param>
		/// <returns></returns>
		protected virtual Process? CreateProcess(ProcessStartInfo processStartInfo) {
			// Overridable so subclasses can start the process another way; Process.Start may
			// return null when no new process resource is started.
			return Process.Start(processStartInfo);
		}
		/// <summary>
		/// プロセス生成の終了を待つ
		/// </summary>
		protected virtual void WaitForCreation() {
		}

		private void WaitForProcessExit() {
			// Reader waits apply only when streams were redirected, since otherwise no reader
			// threads exist.
			if (redirects) {
				WaitForOutputRead();
				WaitForErrorRead();
			}
		}
		private void StartOutputThread() {
			var thread = new Thread(ReadOutputThread);
			// A background thread, so a reader still blocked on ReadLine does not keep the
			// application alive.
			thread.IsBackground = true;
			outputThread = thread;
			thread.Start();
		}
		private void StartErrorThread() {
			var thread = new Thread(ReadErrorThread);
			thread.IsBackground = true;
			errorThread = thread;
			thread.Start();
		}
		private void WaitForReadingToEnd() {
			// Each reference is cleared before joining so a later call does not join the same
			// thread again; each join gives up after one second.
			var thread = outputThread;
			if (thread != null) {
				outputThread = null;
				bool r = thread.Join(1000);
			}
			thread = errorThread;
			if (thread != null) {
				errorThread = null;
				thread.Join(1000);
			}
		}
		private void ReadOutputThread() {
			try {
				StreamReader reader = process!.StandardOutput;
				// The loop ends at end of stream or once IsBusy turns false, so lines read after
				// that are not captured.
				for (string? line = null; IsBusy && (line = reader.ReadLine()) != null;) {
					buffer!.AppendLine(line);
					OnOutputStandardMessage(line);
				}
			} catch (OperationCanceledException) {
			} catch (Exception ex) {
				ex.TraceError();
			}
		}
		private void ReadErrorThread() {
			try {
				StreamReader reader = process!.StandardError;
				// Error lines go to their own buffer but raise the same MessageReceived path as
				// output lines, so the event does not tell the two apart.
				for (string? line = null; IsBusy && (line = reader.ReadLine()) != null;) {
					error!.AppendLine(line);
					OnOutputStandardMessage(line);
				}
			} catch (OperationCanceledException) {
			} catch (Exception ex) {
				ex.TraceError();
			}
		}
		/// <summary>
		/// プロセスを実行し、終了を待つ
		/// </summary>
		/// <param name="state"></param>
		/// <returns></returns>
		protected override bool MakeAsyncContent(object? state) {
			// A process is created only when none exists; with the Process constructor the buffers
			// stay null and no streams are read.
			if (process == null) {
				
				buffer = new StringBuilder();
				error = new StringBuilder();

				// redirects is set before CreateProcess so the start info already carries the
				// redirect flags when the process starts.
				redirects = CheckWaitOption();
				commandName = Path.GetFileName(processStartInfo.FileName);
				process = CreateProcess(processStartInfo);
				if (redirects) {
					StartOutputThread();
					StartErrorThread();
				}
				WaitForCreation();
			}

			switch (cancelRequestedAction) {
			case CancelRequestedAction.KillProcess: //プロセス終了要求を受けたら直ちに終了する
				// EnableRaisingEvents turns on the Exited notification; the loop itself polls
				// every 100 ms and leaves on cancellation, on completion by another path, or on
				// exit.
				process!.EnableRaisingEvents = true;
				do {
					if (AsyncCancellationPending) {
						break;
					}
					if (IsCompleted) {
						break;
					}
					// ok becomes true only when WaitForExit sees the process end; leaving through
					// cancellation or completion keeps it false.
					ok = process.WaitForExit(100);
				} while (!ok);
				break;
			// With Wait no exit polling happens here, so ok keeps its earlier value and the
			// exit-code branch below runs only if it was already true.
			case CancelRequestedAction.Wait:
				//完了まで待つ
				WaitForOperationCompleted(500);
				break;
			}

			if (ok) {
				if (!AsyncCancellationPending && !IsCompleted) {
					switch (cancelRequestedAction) {
					case CancelRequestedAction.KillProcess: //プロセス終了要求を受けたら、直ちに終了する
						// After a normal exit the reader threads are joined so the buffers hold
						// all output before they are copied.
						WaitForReadingToEnd();
						break;
					}
				}
				// The exit code is kept for ExitCode and used as the error code; any nonzero code
				// fails the task, e.g. exit code 2 yields a Win32Exception built from 2, whose
				// message becomes AsyncError.
				exitCode = errorCode = process!.ExitCode;
				AsyncHandlesResult &= exitCode == 0;
				if (!AsyncHandlesResult) {
					exception = new Win32Exception(errorCode);
					AsyncErrorCode = errorCode;
					AsyncError = exception.Message;
				}
			} else {
				// If cancellation was requested before exit, the task fails and the process is
				// killed; otherwise the result is left as it is.
				if (AsyncCancellationPending) {
					AsyncHandlesResult = false;
					CancelProcess(true);
				}
			}

			if (redirects) {
				// The text is copied here and again in OnCompleted, so both copies reflect
				// whatever the readers had appended by then.
				standardOutput = buffer!.ToString();
				result = error!.ToString();
			}

			WaitForProcessExit();
			// force false disposes the process without killing it.
			CancelProcess(false);
			return AsyncHandlesResult;
		}
		/// <summary>
		/// <see cref="AsyncTaskProgramBase.OnCompleted"/> のオーバライド
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		protected override void OnCompleted(TaskCompletedEventArgs e) {
			base.OnCompleted(e);
			if (redirects) {
				standardOutput = buffer!.ToString();
				result = error!.ToString();
			}
		}
		private void OnOutputStandardMessage(string message) {
			// Empty lines are kept in the buffers but raise no event.
			if (!string.IsNullOrEmpty(message)) {
				var e = new CommandLineTaskEventArgs(this, null, false, AsyncState, message);
				OnOutputStandardMessageReceived(e);
			}
		}
		/// <summary>
		/// プロセスでなんらかのメッセージが発生したときの動作を指定する
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnOutputStandardMessageReceived(CommandLineTaskEventArgs e) {
			CommandLineTaskEventHandler? handler = messageReceived;
			if (handler != null) {
				handler(this, e);
			}
		}

		/// <summary>
		/// プロセスの終了コードを取得する
		/// </summary>
		public int ExitCode {
			get {
				return exitCode;
			}
		}
		/// <summary>
		/// 標準出力を取得する
		/// </summary>
		public override object? Output {
			get {
				return standardOutput;
			}
		}
		bool redirects;
		bool isEventsAdded;
		/// <summary>
		/// <see cref="MessageReceived"/> イベントが追加されているかどうかを取得する
		/// </summary>
		public bool IsEventsAdded {
			get {
				return isEventsAdded;
			}
		}
		/// <summary>
		/// プロセスでなんらかのメッセージが発生したとき発生する。
		/// 処理を始める前に追加する
		/// </summary>
		public event CommandLineTaskEventHandler MessageReceived {
			add {
				messageReceived = (CommandLineTaskEventHandler?)Delegate.Combine(messageReceived, value);
				// isEventsAdded turns true once a handler is attached; removing handlers does not
				// reset it.
				isEventsAdded = messageReceived != null;
			}
			remove {
				messageReceived = (CommandLineTaskEventHandler?)Delegate.Remove(messageReceived, value);
			}
		}
	}
}
