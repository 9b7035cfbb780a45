/*
 * Carries the outcome of a finished task program: the program, its result value, its final
 * operation state, an error code, a message and an exception. The Abort state is passed to the
 * base AsyncCompletedEventArgs as cancellation, so Result goes through the base check when the
 * state is not Completed, while ResultData returns the value without any check. Message falls back
 * to the exception's message or to a state-specific text when none was given.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Name.Belrimex.Utility {
	/// <summary>
	/// タスクの完了を表すイベントデータクラス
	/// </summary>
	[ComVisible(false)]
	[Guid("CA7390C7-A711-4D2D-AEA0-89067C13E788")]
	public class TaskProgramCompletedEventArgs : AsyncCompletedEventArgs, AsyncTaskProgramCompletedEventArgs {
		private AsyncTaskProgram program;
		private object? result;
		/// <summary>
		/// Only Completed counts as success; Abort also marks the base class as cancelled.
		/// </summary>
		private AsyncOperationState state;
		private int errorCode;
		private string? message;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="program"></param>
		/// <param name="userState"></param>
		/// <param name="result"></param>
		/// <param name="state"></param>
		/// <param name="errorCode"></param>
		/// <param name="message"></param>
		/// <param name="error"></param>
		public TaskProgramCompletedEventArgs(AsyncTaskProgram program, object? userState, object? result, AsyncOperationState state, int errorCode, string? message, Exception? error)
		: base(error, state == AsyncOperationState.Abort, userState) {
			this.program = program;
			this.result = result;
			this.state = state;
			this.errorCode = errorCode;
			this.message = message;
		}
		/// <summary>
		/// 完了したタスクを取得する
		/// </summary>
		public AsyncTaskProgram Program {
			get {
				return program;
			}
		}
		/// <summary>
		/// 正常に完了したかどうかを取得する
		/// </summary>
		public bool Succeeded {
			get {
				return state == AsyncOperationState.Completed;
			}
		}
		/// <summary>
		/// 操作の状態を取得する
		/// </summary>
		public AsyncOperationState State {
			get {
				return state;
			}
			// Lets derived event data change the state after construction; the base Cancelled flag
			// set from the original state does not follow it.
			protected set {
				state = value;
			}
		}
		/// <summary>
		/// 結果を例外の確認なしに取得する
		/// </summary>
		public object? ResultData {
			get {
				return result;
			}
		}
		/// <summary>
		/// 結果を取得する
		/// </summary>
		public object? Result {
			get {
				// In the Completed state the value is returned directly even when an error was
				// supplied.
				if (state != AsyncOperationState.Completed) {
					RaiseExceptionIfNecessary();
				}
				return result;
			}
		}
		/// <summary>
		/// エラーコードを取得する
		/// </summary>
		public int ErrorCode {
			get {
				return errorCode;
			}
		}
		/// <summary>
		/// メッセージを取得する
		/// </summary>
		public string? Message {
			get {
				// A null or empty message falls back first to the exception's message, then to a
				// text chosen by state; other states return the message as given.
				if (string.IsNullOrEmpty(message)) {
					if (Error != null) {
						return Error.Message;
					}
					switch (state) {
					case AsyncOperationState.Timeout:
						return Properties.Resources.Text0791;
					case AsyncOperationState.Error:
						return Properties.Resources.Text0806;
					case AsyncOperationState.Abort:
						return Properties.Resources.Text0817;
					}
				}
				return message;
			}
		}
		/// <summary>
		/// These explicit members expose the base class values through the interface.
		/// </summary>
		bool AsyncTaskProgramCompletedEventArgs.Cancelled {
			get {
				return Cancelled;
			}
		}
		Exception? AsyncTaskProgramCompletedEventArgs.Error {
			get {
				return Error;
			}
		}
		object? AsyncTaskProgramCompletedEventArgs.UserState {
			get {
				return UserState;
			}
		}
	}
}
