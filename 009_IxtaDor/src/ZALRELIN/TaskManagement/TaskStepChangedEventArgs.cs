/*
 * Carries the task, typed as its concrete class, and the step values before and after a change;
 * all three are set once in the constructor.
 */
using System;
namespace ZALRELIN.TaskManagement
{
    public class TaskStepChangedEventArgs<TaskType, TaskStepType> : EventArgs
        where TaskType : TaskItem
    {
        public TaskStepChangedEventArgs(TaskType taskItem, TaskStepType oldState, TaskStepType newStep)
        {
            TaskItem = taskItem;
            OldStep = oldState;
            NewStep = newStep;
        }

        public TaskType TaskItem { get; private set; }

        public TaskStepType OldStep { get; private set; }

        public TaskStepType NewStep { get; private set; }
    }
}
