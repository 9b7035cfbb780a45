/*
 * Holds the single TaskManager, which owns the task collection, a chain of schedulers and the
 * manager-level events, and persists unfinished tasks to an XML file. Collection changes and task
 * callbacks come in through the internal Invoke methods. These raise the public events, fire
 * ActiveTaskCountChanged, may run a scheduling pass, and may save the file. Save does nothing
 * until LoadFromXml has set the file name, since that is the only place it is assigned. While
 * scheduling is suspended, DoSchedule returns without consulting any scheduler.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using System.IO;

namespace ZALRELIN.TaskManagement
{
    // Basics
    public class TaskManager
    {
        public static readonly TaskManager Instance = new TaskManager();

        /// <summary>
        /// Element names for the file. On load the root is matched case-sensitively, while the
        /// tasks element is found ignoring case.
        /// </summary>
        public const string RootNodeName = "TaskManagement";
        public const string TasksNodeName = "Tasks";

        private TaskCollection tasks; // the Task Collection
        private TaskStateChangedEventHandler taskStateChanged; // event handler for event TaskStateChanged
        private TaskListEventHandler taskAdded; // event handler for event TaskAdded
        private TaskListEventHandler taskRemoved; // event handler for event TaskRemoved
        private TaskCompletedEventHandler taskCompleted;
        private EventHandler activeTaskCountChanged;

        // Task Schedule
        private List<TaskScheduler> schedulerList = new List<TaskScheduler>();
        /// <summary>
        /// Raised on a start only when the task's CountWorking is set, but lowered on every
        /// completion.
        /// </summary>
        private int workingTaskCount = 0; // active worker count
        /// <summary>
        /// While true, DoSchedule returns at once. Requests made during that time are dropped, not
        /// queued.
        /// </summary>
        private bool scheduleSuspended = false;

        // Automatic Save&nLoad
        private String persistentFileName = null;
        /// <summary>
        /// True during LoadFromXml. It suppresses the save that OnTaskAdded would otherwise make
        /// for each loaded task.
        /// </summary>
        private bool loading = false;

        // App is exiting
        private bool isAppExited = false;

        // private constructor
        private TaskManager()
        {
            // The collection receives this manager so it can host tasks and raise list events
            // through it.
            tasks = new TaskCollection(this);
        }

        #region Automatic Save & Load

        /// <summary>
        /// Returns false when LoadFromXml has not set a file name, or when saving throws; the
        /// exception is only traced.
        /// </summary>
        public bool Save()
        {

            if (!String.IsNullOrEmpty(persistentFileName))
            {
                try
                {
                    return SaveToXml(persistentFileName);
                }
                catch (Exception ex) {
                    System.Diagnostics.Trace.WriteLine("Save TaskPersistent File Error:" + ex.Message);
                }
            }
            return false;
        }

        #endregion

        #region Save & Load XML

        public bool SaveToXml(String filename)
        {
            // The reader lock is held for the whole build, so writers on other threads cannot
            // change the list between enumeration and file write. The enumerator below takes the
            // reader lock again as a nested acquisition.
            Tasks.BeginRead();
            try
            {
                XmlDocument doc = new XmlDocument();

                XmlElement root = doc.CreateElement(RootNodeName); // Root
                doc.AppendChild(root);

                XmlElement nodeTasks = doc.CreateElement(TasksNodeName);
                root.AppendChild(nodeTasks);

                foreach (TaskItem item in Tasks)
                {
                    XmlElement node = doc.CreateElement("Task"); // task
                    // Only tasks whose Save fills the node and returns true are written; the
                    // others are left out of the file.
                    if (item.Save(node))
                    {
                        nodeTasks.AppendChild(node);
                    }
                }
                // Serializes file writes made through this manager.
                lock (this)
                {
                    doc.Save(filename);
                }
            }
            finally
            {
                tasks.EndRead();
            }

            // Reports true on success. Any failure throws instead of returning false, and Save
            // catches it.
            return true;
        }

        // find child node by name
        internal static XmlNode FindChildNode(XmlElement ParentNode, String childNodeName)
        {
            // Compares names ignoring case and returns the first match, or null.
            foreach (XmlNode node in ParentNode.ChildNodes)
            {
                if (String.Compare(node.Name, childNodeName, true) == 0)
                {
                    return node;
                }
            }
            return null;
        }

        /// <summary>
        /// Remembers filename even when loading fails, so later saves write to it. Returns true
        /// when a file with the right root was read, even if it has no Tasks element. Returns false
        /// for a missing or empty file, a wrong root or an XmlException; other exceptions
        /// propagate.
        /// </summary>
        public bool LoadFromXml(String filename)
        {
            try
            {
                loading = true;
                persistentFileName = filename;
                if (File.Exists(filename) && new FileInfo(filename).Length > 0)
                {
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, external entities and DTDs are not fetched while parsing.
                    doc.XmlResolver = null;
                    doc.Load(filename);
                    XmlElement root = doc.DocumentElement;

                    if (root.Name != RootNodeName) // check root node name
                    {
                        return false;
                    }

                    XmlNode nodeTasks = FindChildNode(root, TasksNodeName);
                    if (nodeTasks != null)
                    {
                        // The writer lock is held over the whole load. Each Tasks.Add takes it
                        // again as a nested acquisition and raises TaskAdded while it is still
                        // held.
                        Tasks.BeginWrite();
                        try
                        {
                            // load task
                            foreach (XmlNode taskNode in nodeTasks.ChildNodes)
                            {
                                if (taskNode.NodeType == XmlNodeType.Element)
                                {
                                    XmlElement node = (XmlElement)taskNode;

                                    // Elements without a ClassName attribute are skipped.
                                    String className = node.GetAttribute("ClassName");
                                    if (!String.IsNullOrEmpty(className))
                                    {
                                        ConstructorInfo constructor;
                                        // Constructors are cached by class name, so each type is
                                        // resolved through reflection only once.
                                        if (ItemConstructors.TryGetValue(className, out constructor))
                                        {
                                            TaskItem item = (TaskItem)constructor.Invoke(new object[] { node });
                                            // Tasks loaded in the Finished state are not kept.
                                            if (item.State != TaskState.Finished)
                                            {
                                                Tasks.Add(item);
                                            }
                                        }
                                        else
                                        {
                                            // Resolution order is Type.GetType, then the calling
                                            // assembly, then the entry assembly. A name found
                                            // nowhere, or a type with no constructor taking an
                                            // XmlElement, is skipped silently.
                                            Type taskType = Type.GetType(className);
                                            if (taskType == null)
                                            {
                                                taskType = Assembly.GetCallingAssembly().GetType(className);
                                            }
                                            if (taskType == null)
                                            {
                                                taskType = Assembly.GetEntryAssembly().GetType(className);
                                            }

                                            if (taskType != null)
                                            {
                                                constructor = taskType.GetConstructor(new Type[] { typeof(XmlElement) });
                                                if (constructor != null)
                                                {
                                                    ItemConstructors.Add(className, constructor);

                                                    TaskItem item = (TaskItem)constructor.Invoke(new object[] { node });
                                                    if (item.State != TaskState.Finished)
                                                    {
                                                        Tasks.Add(item);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        finally
                        {
                            Tasks.EndWrite();
                        }
                    }

                    return true;
                }
            }
            catch (XmlException ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
            }
            finally
            {
                // Cleared on every exit path, so adds made after the load save again.
                loading = false;
            }

            return false;
        }

        /// <summary>
        /// Static map from class name to the constructor taking an XmlElement, filled by
        /// LoadFromXml.
        /// </summary>
        static Dictionary<string, ConstructorInfo> ItemConstructors = new Dictionary<string, ConstructorInfo>();
        #endregion

        #region Schedule

        // Worker Schedule
        public void SuspendSchedule()
        {
            scheduleSuspended = true;
        }

        public void ResumeSchedule()
        {
            ResumeSchedule(true);
        }

        /// <summary>
        /// Does nothing unless scheduling is suspended. With performSchedule, it runs one
        /// SchedulePolicyChange pass whose TaskItem is null, so schedulers must accept a null item.
        /// </summary>
        public void ResumeSchedule(bool performSchedule)
        {
            if (scheduleSuspended)
            {
                scheduleSuspended = false;
                if (performSchedule)
                {
                    DoSchedule(new TaskScheduleEventArgs(null, TaskScheduleReason.SchedulePolicyChange));
                }
            }
        }

        /// <summary>
        /// Add or replace the task schedule
        /// </summary>
        /// <param name="scheduler"></param>
        public void AddScheduler(TaskScheduler scheduler)
        {
            // The scheduler is hosted before it joins the chain, so it already has its manager on
            // its first pass. Schedulers run in list order, and one added twice runs twice.
            scheduler.Host(this);
            schedulerList.Add(scheduler);
        }

        /// <summary>
        /// Unhosts the scheduler even if it is not in the list; List.Remove drops only the first
        /// occurrence.
        /// </summary>
        public void RemoveScheduler(TaskScheduler scheduler)
        {
            scheduler.UnHost();
            schedulerList.Remove(scheduler);
        }

        public void DoSchedule(TaskItem taskItem, TaskScheduleReason reason)
        {
            TaskScheduleEventArgs e = new TaskScheduleEventArgs(taskItem, reason);
            DoSchedule(e);
        }

        /// <summary>
        /// Schedulers run in the order they were added; the first one that sets Handled stops the
        /// rest. With nothing handled, only TaskRequest gets a default action, starting the task at
        /// once.
        /// </summary>
        public void DoSchedule(TaskScheduleEventArgs e)
        {
            if (scheduleSuspended)
            {
                return;
            }

            // Apply Task Scheduler
            foreach (TaskScheduler scheduler in schedulerList)
            {
                scheduler.DoSchedule(e); // Call Scheduler
                // Handled is checked after each scheduler, so no later scheduler sees args that
                // were already handled.
                if (e.Handled)
                {
                    break;
                }
            }

            // Default Schedule Method
            if (!e.Handled)
            {
                // Other reasons get no default action. A TaskRequest that reaches this point must
                // carry a task, because its DoScheduleStart is called.
                if (e.Reason == TaskScheduleReason.TaskRequest)
                // Default Schedule when a task asks to start
                {
                    e.TaskItem.DoScheduleStart();
                }
            }
        }

        #endregion

        #region Operations

        /// <summary>
        /// Loops backward so removals do not skip entries. Each RemoveAt takes the lock again and
        /// raises TaskRemoved, which also schedules and saves.
        /// </summary>
        public void ClearFinishedTask()
        {
            Tasks.BeginWrite();
            try
            {
                for (int i = tasks.Count - 1; i >= 0; i--)
                {
                    if (tasks[i].State == TaskState.Finished)
                    {
                        tasks.RemoveAt(i);
                    }
                }
            }
            finally
            {
                Tasks.EndWrite();
            }
        }

        void ClearCancelledTask()
        {
            Tasks.BeginWrite();
            try
            {
                for (int i = tasks.Count - 1; i >= 0; i--)
                {
                    if (tasks[i].IsCancelled)
                    {
                        tasks.RemoveAt(i);
                    }
                }
            }
            finally
            {
                Tasks.EndWrite();
            }
        }

        /// <summary>
        /// Every task gets RestartResume under the reader lock; then tasks reporting IsCancelled
        /// are removed under the writer lock.
        /// </summary>
        public void RestartResumeAllTask()
        {
            Tasks.Foreach(delegate(TaskItem item)
            {
                item.RestartResume();
            });
            ClearCancelledTask();
        }

        // Stop All Task
        public void StopAllTask(bool isAppExited)
        {
            // The flag stays set, so later adds, removals and completions skip saving.
            this.isAppExited = isAppExited;
            // Scheduling is suspended only while the snapshot is taken. It is then resumed without
            // a pass, and stays resumed even if it was suspended before this call.
            SuspendSchedule();

            TaskItem[] list;
            Tasks.BeginRead();
            try
            {
                list = tasks.CopyTo();
            }
            finally
            {
                Tasks.EndRead();
                ResumeSchedule(false);
            }

            // Stops tasks from the last position to the first, outside the lock.
            for (int i = list.Length - 1; i >= 0; i--)
            {
                tasks[i].Stop();
            }
        }

        #endregion

        #region NotifyAll

        /// <summary>
        /// Asks every task to notify its state again, all under the reader lock.
        /// </summary>
        public void NotifyAllTaskStateChanged()
        {
            Tasks.BeginRead();
            try
            {
                foreach (TaskItem item in Tasks)
                {
                    item.NotifyStateChanged();
                }
            }
            finally
            {
                Tasks.EndRead();
            }
        }

        #endregion

        #region Internal Invoke Event(for TaskCollection, TaskItem)

        internal void InvokeTaskAdded(TaskListEventArgs e)
        {
            OnTaskAdded(e);
        }

        internal void InvokeTaskRemoved(TaskListEventArgs e)
        {
            OnTaskRemoved(e);
        }

        internal void InvokeTaskStateChanged(TaskStateChangedEventArgs e)
        {
            OnTaskStateChanged(e);
        }

        internal void InvokeTaskCompleted(TaskCompletedEventArgs e)
        {
            // The count is lowered before handlers run, so they see the new value.
            workingTaskCount--;
            OnTaskCompleted(e);
        }

        internal void InvokeTaskStarted(TaskEventArgs e)
        {
            // Tasks with CountWorking false start without being counted.
            if (e.TaskItem.CountWorking)
            {
                workingTaskCount++;
            }

        }

        #endregion

        #region TaskManagerEvents

        /// <summary>
        /// Order: TaskAdded handlers first, then ActiveTaskCountChanged, then a save unless loading
        /// or exiting. No scheduling pass is made.
        /// </summary>
        protected void OnTaskAdded(TaskListEventArgs e)
        {
            if (taskAdded != null)
            {
                taskAdded(this, e);
            }
            OnActiveTaskCountChanged(e);
            if (!loading && !isAppExited)
            {
                Save();
            }
        }


        /// <summary>
        /// Also runs a TaskFinish scheduling pass for the removed task before saving. Unlike adds,
        /// removals save even while loading.
        /// </summary>
        protected void OnTaskRemoved(TaskListEventArgs e)
        {
            if (taskRemoved != null)
            {
                taskRemoved(this, e);
            }
            OnActiveTaskCountChanged(e);
            DoSchedule(new TaskScheduleEventArgs(e.TaskItem,TaskScheduleReason.TaskFinish));
            if (!isAppExited)
            {
                Save();
            }
        }


        /// <summary>
        /// State changes run a TaskStateChange pass but never save.
        /// </summary>
        protected void OnTaskStateChanged(TaskStateChangedEventArgs e)
        {
            if (taskStateChanged != null)
            {
                taskStateChanged(this, e);
            }
            OnActiveTaskCountChanged(e);
            DoSchedule(e.Item, TaskScheduleReason.TaskStateChange);
        }

        /// <summary>
        /// A completion runs a TaskFinish pass and saves unless the app has exited.
        /// </summary>
        protected void OnTaskCompleted(TaskCompletedEventArgs e)
        {
            if (taskCompleted != null)
            {
                taskCompleted(this, e);
            }
            OnActiveTaskCountChanged(e);
            DoSchedule(e.TaskItem, TaskScheduleReason.TaskFinish);
            if (!isAppExited)
            {
                Save();
            }
        }

        /// <summary>
        /// Fired after every add, removal, state change and completion, with the triggering args
        /// passed on.
        /// </summary>
        protected void OnActiveTaskCountChanged(EventArgs e)
        {
            if (activeTaskCountChanged != null)
            {
                activeTaskCountChanged(this, e);
            }        
        }
        #endregion

        #region Properties

        public bool Loading
        {
            get { return loading; }
        }

        /// <summary>
        /// Read without a lock, as the Invoke methods maintain it.
        /// </summary>
        public int WorkingTaskCount
        {
            get { return workingTaskCount; }
        }

        /// <summary>
        /// Returns the same collection for the whole life of the manager.
        /// </summary>
        public TaskCollection Tasks
        {
            get
            {
                return tasks;
            }
        }

        #endregion

        #region CallBacks

        /// <summary>
        /// handle when a item added.( addtask,deletetask invoke this)
        /// </summary>
        public event TaskListEventHandler TaskAdded
        {
            add
            {
                taskAdded += value;
            }
            remove
            {
                taskAdded -= value;
            }
        }

        /// <summary>
        /// handle when a item removed from taskmanager
        /// </summary>
        public event TaskListEventHandler TaskRemoved
        {
            add
            {
                taskRemoved += value;
            }
            remove
            {
                taskRemoved -= value;
            }
        }

        /// <summary>
        /// handle when a item state changed
        /// </summary>
        public event TaskStateChangedEventHandler TaskStateChanged
        {
            add
            {
                taskStateChanged += value;
            }
            remove
            {
                taskStateChanged -= value;
            }
        }

        /// <summary>
        /// handle when a taskitem is finished or stopped
        /// </summary>
        public event TaskCompletedEventHandler TaskCompleted
        {
            add
            {
                taskCompleted += value;
            }
            remove
            {
                taskCompleted -= value;
            }
        }

        public event EventHandler ActiveTaskCountChanged
        {
            add
            {
                activeTaskCountChanged += value;
            }
            remove
            {
                activeTaskCountChanged -= value;
            }
        }

        #endregion
    }
}
