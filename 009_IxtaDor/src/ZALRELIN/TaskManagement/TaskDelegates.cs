using System;
using System.Xml;

namespace ZALRELIN.TaskManagement
{
    public delegate void TaskEventHandler(object sender, TaskEventArgs e);

    public delegate void TaskStateChangedEventHandler(object sender, TaskStateChangedEventArgs e);

    public delegate void TaskCompletedEventHandler(object sender, TaskCompletedEventArgs e);

    public delegate void TaskListEventHandler(object sender, TaskListEventArgs e);

    public delegate void TaskStepChangedEventHandler<TaskType, TaskStepType>(object sender, TaskStepChangedEventArgs<TaskType, TaskStepType> e)
        where TaskType : TaskItem;

    /// <summary>
    /// Whether a task runs on its own thread or on the caller's.
    /// </summary>
    public enum TaskExecuteMode
    {
        Asynchronous,
        Synchronous,
    }

    /// <summary>
    /// Why the schedulers are asked to look at the task list.
    /// </summary>
    public enum TaskScheduleReason
    {
        TaskCreate,
        TaskRequest,
        TaskStateChange,
        TaskFinish,
        SchedulePolicyChange,
    }

    /// <summary>
    /// A task that writes itself to, and reads itself from, the saved task list.
    /// </summary>
    public interface ITaskSerializable
    {
        bool Load(XmlElement node);

        bool Save(XmlElement node);
    }
}
