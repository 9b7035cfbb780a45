using System;
using System.ComponentModel;

namespace Name.Belrimex.Utility {
	/// <summary>
	/// CommandLineTaskProgram のイベントデータクラス
	/// </summary>
	public class CommandLineTaskEventArgs : AsyncCompletedEventArgs {
		private AsyncTaskProgramBase taskProgram;
		private string commandLineOutput;
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="taskProgram"></param>
		/// <param name="exception"></param>
		/// <param name="cancelled"></param>
		/// <param name="userState"></param>
		/// <param name="commandLineOutput"></param>
		public CommandLineTaskEventArgs(AsyncTaskProgramBase taskProgram, Exception? exception, bool cancelled, object? userState, string commandLineOutput)
		: base(exception, cancelled, userState) {
			this.taskProgram       = taskProgram;
			this.commandLineOutput = commandLineOutput;
		}
		/// <summary>
		/// 送信元を取得する
		/// </summary>
		public AsyncTaskProgramBase TaskProgram {
			get {
				return taskProgram;
			}
		}
		/// <summary>
		/// 出力データを取得する
		/// </summary>
		public string CommandLineOutput {
			get {
				// AsyncCompletedEventArgs throws here if Error is set or the event is cancelled.
				// Messages built in CommandLineTaskProgram pass null and false, so they never
				// throw.
				RaiseExceptionIfNecessary();
				return commandLineOutput;
			}
		}
	}
}
