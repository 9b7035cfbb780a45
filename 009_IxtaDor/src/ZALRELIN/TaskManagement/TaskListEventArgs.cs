/*
 * Event data for list changes. It carries the task from the base args, whether the task was added
 * or removed, and its index at that moment. Remove reports the index as -1 for a task that was not
 * in the list.
 */
using System;

namespace ZALRELIN.TaskManagement
{
    public enum TaskListChangeType{
        Add,
        Remove,
    }

    public class TaskListEventArgs:TaskEventArgs
    {
        private TaskListChangeType eventType;
        private int index;

        public TaskListEventArgs(TaskItem item, TaskListChangeType eventType, int index)
            : base(item)
        {
            this.eventType = eventType;
            this.index = index;
        }

        public TaskListChangeType EventType
        {
            get
            {
                return eventType;
            }
        }
        public int Index
        {
            get
            {
                return index;
            }
        }
    }
}
