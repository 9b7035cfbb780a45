/*
 * Event data describing one step of a task program, extending the completion data with a source,
 * caption, step category, step text and an optional step object. One constructor starts from a
 * bare state; the other copies state, error code, message, error and user state from existing
 * completion data, but not its result. Equals compares two step records by value, and setting
 * CancelAsync to true also switches the state to Abort.
 */
namespace Name.Belrimex.Utility {
	public class TaskProgramProgressChangedEventArgs : TaskProgramCompletedEventArgs, StepChangedEventArgs, IAsyncTaskCollectionProgressChangedEventArgs, AsyncTaskProgramCompletedEventArgs {
		private TaskProgramSource source;
		private string caption;
		private AsyncTaskStepCategory stepCategory;
		private string step;
		private object? stepObject;
		private bool cancelAsyncRequested;
		private bool cancelAsyncOperation;

		/// <summary>
		/// Starts with no user state, result, error code or error, and an empty message.
		/// </summary>
		public TaskProgramProgressChangedEventArgs(TaskProgramSource source, AsyncTaskProgram program, string caption, AsyncTaskStepCategory stepCategory, string step, AsyncOperationState state)
		: base(program, null, null, state, 0, string.Empty, null) {
			this.source = source;
			this.caption = caption;
			this.stepCategory = stepCategory;
			this.step = step;
		}
		
		/// <summary>
		/// The copied data's result is not carried over, so Result on this object stays null.
		/// </summary>
		public TaskProgramProgressChangedEventArgs(TaskProgramSource source, AsyncTaskProgram program, string caption, AsyncTaskStepCategory stepCategory, string step, AsyncTaskProgramCompletedEventArgs e)
		: base(program, e.UserState, null, e.State, e.ErrorCode, e.Message, e.Error) {
			this.source = source;
			this.caption = caption;
			this.stepCategory = stepCategory;
			this.step = step;
		}
		
		/// <summary>
		/// Null on either side gives false, even when both are null; the same reference is equal,
		/// otherwise caption, category, step, state and the step object compared by reference must
		/// all match.
		/// </summary>
		public static bool Equals(StepChangedEventArgs? x, StepChangedEventArgs? y) {
			if (x != null) {
				if (y != null) {
					if (object.ReferenceEquals(x, y)) {
						return true;
					}
					if (x.Caption == y.Caption &&
						x.StepCategory == y.StepCategory &&
						x.Step == y.Step &&
						x.StepObject == y.StepObject) {
						return x.State == y.State;
					}
					return false;
				}
			}
			return false;
		}
		public TaskProgramSource Source {
			get {
				return source;
			}
		}
		public string Caption {
			get {
				return caption;
			}
		}
		public AsyncTaskStepCategory StepCategory {
			get {
				return stepCategory;
			}
		}
		public string Step {
			get {
				return step;
			}
		}
		public object? StepObject {
			get {
				return stepObject;
			}
			set {
				stepObject = value;
			}
		}
		public bool CancelAsync {
			get {
				return cancelAsyncRequested;
			}
			set {
				cancelAsyncRequested = value;
				// Setting true forces the state to Abort; setting false afterwards leaves it at
				// Abort.
				if (value) {
					State = AsyncOperationState.Abort;
				}
			}
		}
		/// <summary>
		/// Separate from CancelAsync and changes no state.
		/// </summary>
		public bool Cancel {
			get {
				return cancelAsyncOperation;
			}
			set {
				cancelAsyncOperation = value;
			}
		}
	}
}
