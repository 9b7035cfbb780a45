/*
 * Extension methods that look up a task program's completion data by cookie and return only its
 * Result or its ErrorCode.
 */
namespace Name.Belrimex.Utility {
	public static class TasksComExtension {
		static public object? GetCookieResult(this AsyncTaskProgram taskProgram, int cookie) {
			AsyncTaskProgramCompletedEventArgs e = taskProgram.GetAsyncResult(cookie);
			return e.Result;
		}
		static public int GetCookieErrorCode(this AsyncTaskProgram taskProgram, int cookie) {
			AsyncTaskProgramCompletedEventArgs e = taskProgram.GetAsyncResult(cookie);
			return e.ErrorCode;
		}
	}
}
