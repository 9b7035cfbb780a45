namespace Name.Belrimex.Utility {
	/// <summary>
	/// ParallelAsyncTaskProgram の完了時のイベントデータを表す
	/// </summary>
	public class ParallelAsyncTaskProgramCompletedEventArgs : FinishAsyncTaskProgramCompletedEventArgs {
		/// <summary>
		/// Stores only the finished collection. The base is built with its parameterless
		/// constructor.
		/// </summary>
		private ParallelAsyncTaskProgram completedTask;
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="taskCollection"></param>
		public ParallelAsyncTaskProgramCompletedEventArgs(ParallelAsyncTaskProgram taskCollection) {
			completedTask = taskCollection;
		}
		/// <summary>
		/// 完了したタスクを取得する
		/// </summary>
		public ParallelAsyncTaskProgram CompletedTask {
			get {
				return completedTask;
			}
		}
	}
}
