/*
 * Base for the schedulers in the manager's chain. AddScheduler hosts it and RemoveScheduler clears
 * the link, so TaskManager is null outside that span. Subclasses decide in OnSchedule and may set
 * Handled.
 */
namespace ZALRELIN.TaskManagement
{
    // Task Scheduler
    public abstract class TaskScheduler
    {
        private TaskManager taskmgr = null;

        internal void Host(TaskManager taskmgr)
        {
            this.taskmgr = taskmgr;
        }

        internal void UnHost()
        {
            taskmgr = null;
        }

        internal void DoSchedule(TaskScheduleEventArgs e)
        {
            OnSchedule(e);
        }

        public TaskManager TaskManager
        {
            get
            {
                return taskmgr;   
            }
        }

        protected abstract void OnSchedule(TaskScheduleEventArgs e); // clients to implement
    }
}
