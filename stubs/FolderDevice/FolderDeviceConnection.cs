// Stands for a phone: the cable link to a stand-in device, whose connect follows the script in device.json ("connect").
using System;
using System.Collections.Generic;
using System.IO;
using ZALRELIN.Device.Connection;
using ZALRELIN.Tasks;

namespace ZALRELIN.Device.Stubs
{
    /// <summary>
    /// Runs the connect script of device.json, for example ["Wait", "NeedAuth", "Online"]: each
    /// entry is raised as a connect step; Wait and other step names go on; "Online" (or the end
    /// of the script) connects; "Fail" ends the connect failed; NeedAuth, NeedDebugMode and
    /// NeedPassword end it with that status until WaitReady or RetryAuth releases them, or the file
    /// "authorize" is in the device folder. An entry written "NeedAuth:wait" makes WaitReady wait
    /// for that file. Any other step written "Name:wait" holds the connect at that step until the
    /// file is there or the connect is cancelled. The script is read from device.json at each connect.
    /// </summary>
    public class FolderDeviceConnection : DeviceConnection
    {
        private readonly FolderStore store;
        private readonly HashSet<int> released = new HashSet<int>();
        private int pendingStep = -1;

        public FolderDeviceConnection(FolderStore store, DeviceBaseInfo info)
            : base(info, DeviceConnectionMode.Cable)
        {
            this.store = store;
        }

        private List<string> Script
        {
            get
            {
                List<string> script = store.Read<DeviceJson>("device.json").Connect;
                return script == null || script.Count == 0 ? new List<string> { "Wait", "Online" } : script;
            }
        }

        public override DeviceConnectPrepareStatus ConnectPrepareCheck()
        {
            return File.Exists(store.LocalPath("device.json")) ? DeviceConnectPrepareStatus.Available : DeviceConnectPrepareStatus.None;
        }

        public override AsyncTask GetBeginConnectTask(DeviceConnectionToStatus toStatus, IntPtr wndOwner, ConnectionOptions options, SyncCompletedHandler completed, object userState)
        {
            return new ScriptTask(this, new AsyncTaskWorkCallback(RunScript), completed, userState);
        }

        private bool RunScript(AsyncTask task, object state)
        {
            List<string> script = Script;
            for (int i = 0; i < script.Count; i++)
            {
                if (task.IsCanceled)
                    return false;
                string name = script[i].Split(':')[0].Trim();
                if (name == "Online")
                    return true;
                if (name == "Fail")
                {
                    Status = DeviceConnectionStatus.Failed;
                    return false;
                }
                ConnectionStep step;
                if (Enum.TryParse(name, out step))
                    OnConnectStepChanged(step);
                if (!name.StartsWith("Need", StringComparison.Ordinal) && script[i].EndsWith(":wait", StringComparison.Ordinal))
                {
                    while (!File.Exists(store.LocalPath("authorize")))
                    {
                        if (!task.Sleep(200))
                            return false;
                    }
                }
                DeviceConnectionStatus need;
                if (name.StartsWith("Need", StringComparison.Ordinal) && Enum.TryParse(name, out need))
                {
                    lock (released)
                    {
                        if (released.Contains(i) || File.Exists(store.LocalPath("authorize")))
                            continue;
                        pendingStep = i;
                    }
                    Status = need;
                    return true;
                }
            }
            return true;
        }

        /// <summary>Releases the pending Need* step (a ":wait" step once the authorize file is there).</summary>
        protected override bool DoWaitReady(IAsyncTaskExecution task, WaitReadyState expectState, IntPtr wndOwner, ConnectionOptions options)
        {
            int step;
            lock (released)
                step = pendingStep;
            if (step < 0)
                return Status != DeviceConnectionStatus.Failed;
            if (Script[step].EndsWith(":wait", StringComparison.Ordinal))
            {
                while (!File.Exists(store.LocalPath("authorize")))
                {
                    if (!task.Sleep(200))
                        return false;
                }
            }
            lock (released)
            {
                released.Add(step);
                pendingStep = -1;
            }
            Status = DeviceConnectionStatus.None;
            return true;
        }

        protected override bool DoShutdown(IAsyncTaskExecution task, DeviceShutdownKind kind)
        {
            return true;
        }

        /// <summary>
        /// The connect task: it starts once the connection has hooked its end, so BeginConnected,
        /// the steps and EndConnected come in that order.
        /// </summary>
        private class ScriptTask : AsyncTask
        {
            private readonly FolderDeviceConnection owner;

            public ScriptTask(FolderDeviceConnection owner, AsyncTaskWorkCallback work, SyncCompletedHandler completed, object userState)
                : base(work, null, null, userState)
            {
                this.owner = owner;
                AutoStart = false;
                if (completed != null)
                    Completed += completed;
            }

            protected override void OnHandlerAdded(Delegate handler)
            {
                base.OnHandlerAdded(handler);
                if (handler is SyncCompletedHandler && handler.Target == owner)
                    Start();
            }
        }

        /// <summary>The device folder went away: the link drops.</summary>
        internal void Unplug()
        {
            CancelConnect();
            if (Status != DeviceConnectionStatus.Offline && Status != DeviceConnectionStatus.None)
            {
                Status = DeviceConnectionStatus.Offline;
                OnDisConnected(EventArgs.Empty);
            }
        }
    }
}
