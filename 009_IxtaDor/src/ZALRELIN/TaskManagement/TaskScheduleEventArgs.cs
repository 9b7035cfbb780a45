/*
 * Carries one scheduling request through the scheduler chain. It holds the task involved, which is
 * null for a policy-change pass, and the reason. Any scheduler sets the Handled flag to stop the
 * chain and skip the default start.
 */
using System;

namespace ZALRELIN.TaskManagement
{
    public class TaskScheduleEventArgs : EventArgs
    {
        private TaskItem senderTaskItem; // the item might be changed with task state
        private TaskScheduleReason reason;
        private bool handled = false;

        public TaskScheduleEventArgs(TaskItem senderTaskItem, TaskScheduleReason reason)
        {
            this.senderTaskItem = senderTaskItem;
            this.reason = reason;
        }

        public TaskItem TaskItem
        {
            get
            {
                return senderTaskItem;
            }
        }

        public TaskScheduleReason Reason
        {
            get
            {
                return reason;
            }
        }

        public bool Handled
        {
            get
            {
                return handled;
            }
            set
            {
                handled = value;
            }
        }


    }
}
