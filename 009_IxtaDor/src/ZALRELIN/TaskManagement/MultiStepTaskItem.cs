/*
 * Extends the base task with a step value of an enum type, saved as the TaskStep XML attribute
 * next to the base attributes. Setting TaskStep raises TaskStepChanged and then a state-text
 * change, and resets progress to 0 if any was recorded. The first progress report after each step
 * change raises one more state-text change, tracked by a flag that the setter clears. While the
 * task is Running or Failed, the step name is shown as its state text.
 */
using System;
using WUL.Localization;

namespace ZALRELIN.TaskManagement
{
    /// <summary>
    /// TaskType is the concrete subclass itself, which lets the step-change event carry the task
    /// typed as that subclass.
    /// </summary>
    public abstract class MultiStepTaskItem<TaskType, TaskStepType> : TaskItem
        where TaskType : MultiStepTaskItem<TaskType, TaskStepType>
    {
        protected TaskStepType taskStep;
        private bool newStepProgressChanged;

        public MultiStepTaskItem(string name, string taskType)
            : base(name, taskType)
        {
        }

        /// <summary>
        /// base(node) calls the virtual Load, so the override below also restores TaskStep during
        /// construction.
        /// </summary>
        public MultiStepTaskItem(System.Xml.XmlElement node)
            : base(node)
        {
        }

        public override bool Load(System.Xml.XmlElement node)
        {
            bool ret = base.Load(node);
            // Enum.Parse throws when the attribute does not name a member of TaskStepType.
            taskStep = (TaskStepType)Enum.Parse(typeof(TaskStepType), node.GetAttribute("TaskStep"));
            return ret;
        }

        public override bool Save(System.Xml.XmlElement node)
        {
            bool ret = base.Save(node);
            node.SetAttribute("TaskStep", taskStep.ToString());
            return ret;
        }

        protected virtual void OnStepChanged(TaskStepChangedEventArgs<TaskType, TaskStepType> e)
        {
            TaskStepChangedEventHandler<TaskType, TaskStepType> hander = TaskStepChanged;
            if (hander != null)
                hander(this, e);

            OnStateTextChanged(new TaskEventArgs(this));

            
            if (ProgressPercentage > 0)
            {
                // Calls the base method instead of the override, so this reset to 0 fires no extra
                // state-text change and does not set the flag.
                base.OnProgressChanged(new CancelableTaskProgressChangedEventArgs(0, null));
            }
        }

        protected override void OnProgressChanged(CancelableTaskProgressChangedEventArgs e)
        {
            if (!newStepProgressChanged)
            {
                newStepProgressChanged = true;
                OnStateTextChanged(new TaskEventArgs(this));
            }
            base.OnProgressChanged(e);
        }

        public TaskStepType TaskStep
        {
            get { return taskStep; }
            protected set
            {
                if (!value.Equals(taskStep))
                {
                    TaskStepType oldTaskStep = taskStep;
                    taskStep = value;
                    OnStepChanged(new TaskStepChangedEventArgs<TaskType, TaskStepType>((TaskType)this, oldTaskStep, value));
                    // Cleared after the events, so the next real progress report, not the reset
                    // inside OnStepChanged, counts as the first one for the new step.
                    newStepProgressChanged = false;
                }
            }
        }

        public override string StateText
        {
            get
            {
                // A state text restored from XML takes precedence over the step name.
                if (!string.IsNullOrEmpty(saveStateText))
                    return base.StateText;

                switch (State)
                {
                    case TaskState.Running:
                    case TaskState.Failed:
                        return taskStep.ToString();
                    default:
                        return base.StateText;
                }
            }
        }

        public bool NewStepProgressChanged
        {
            get { return newStepProgressChanged; }
        }

        public event TaskStepChangedEventHandler<TaskType, TaskStepType> TaskStepChanged;
    }
}
