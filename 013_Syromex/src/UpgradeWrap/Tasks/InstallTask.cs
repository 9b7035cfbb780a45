/*
 * Installs each downloaded module package as a background AsyncTask, putting the toolkit module
 * last. Progress comes from a one-second timer because the installer's real progress is not known.
 * OnWork first tries to start the install-assist Windows service, then calls Install for each
 * module. Install rereads the upgrade parameters, records the start of the install and checks that
 * the package exists and is not empty. It asks the service through ClientSocket.RequestService to
 * run the package, or starts the package itself if that request throws, and then waits for the
 * installer process to exit. Afterwards it sends a finish report and raises InstallItemCompleted,
 * and the task succeeds if any module got a process id.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;  // DllImport
using System.Security.Principal;
using System.Threading;
using System.ServiceProcess;
using System.Windows.Forms;
using System.IO;

using Syromex.UpgradeWrap.Helpers;

namespace Syromex.UpgradeWrap.Tasks
{
    internal class InstallTask : AsyncTask
    { 
        /// <summary>
        /// Shell32 notification function, which RefreshDesktopIcon calls so the shell redraws icons
        /// after the toolkit is installed.
        /// </summary>
        [DllImport("shell32.dll")]
        public static extern void SHChangeNotify(
        uint wEventId, 
        uint uFlags,   
        IntPtr dwItem1,
        IntPtr dwItem2);

        string portPath;
        string packageDir;
        Dictionary<string, ModuleUpgradeInfo> m_id2UpgradeInfo;
        /// <summary>
        /// Counter raised once a second by the timer thread through SimulationProgress.
        /// </summary>
        int cacheProgress;         // Simulation download progress value

        // AutoUpgrade  
        public InstallTask(string portPath, string packageDir, Dictionary<string, ModuleUpgradeInfo> id2UpgradeInfo)
        {
            this.portPath = portPath;           
            this.packageDir = packageDir;
            this.m_id2UpgradeInfo = id2UpgradeInfo;
        }

        private void StartService()
        {
            // start install service
            try
            {
                // Only a stopped service is started, and only for an administrator, after which
                // the code waits 3 seconds for it to come up. The tracker records "0" for a
                // non-administrator and "1" for a service that is already running. Exceptions,
                // such as a service that does not exist, are logged and ignored.
                ServiceController sc = new ServiceController("Syromex InstallAssist");
                if (sc.Status.Equals(ServiceControllerStatus.Stopped))
                {
                    // user must is Administrator
                    if (OSHelper.IsAdministrator())
                    {
                        sc.Start();
                        Sleep(3000);
                    }
                    else
                    {
                        // ga track
                        UpgradeGATracker.Instance.TrackEvent("Update_Behaviour", "ServiceCheck_Install", "0", null);
                        Trace.WriteLine("user not Is Administrator", "InstallTask.StartService");
                    }
                }
                else
                {
                    // ga track
                    UpgradeGATracker.Instance.TrackEvent("Update_Behaviour", "ServiceCheck_Install", "1", null);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Exception", "InstallTask.StartService");
            }
        }

        protected override bool OnWork(Object workUserState)
        {
            bool result = false;
            int iCount = m_id2UpgradeInfo.Count;

            OnProgress(0);

            StartService();


            // install
            bool bInstallOne = false;

            // Callback field changes.    
            TimerCallback timerDelegate = new TimerCallback(SimulationProgress);
            cacheProgress = 0;
            // The first tick comes after 1 ms and then one every second. Each tick adds 1, so a
            // long install moves up one percent per second and stops below 98.
            System.Threading.Timer timer = new System.Threading.Timer(timerDelegate, this, 1, 1000);

            ModuleUpgradeInfo toolkitModules = null;
            foreach (KeyValuePair<string, ModuleUpgradeInfo> keypair in m_id2UpgradeInfo)
            {
                // This match uses the dictionary key, while DownloadTask matches on the value's
                // module_id.
                if (string.Compare(keypair.Key, "com.syromex.drfonewin.toolkit") == 0)
                {
                    toolkitModules = keypair.Value;
                    continue;
                }

                Install(keypair.Value, ref bInstallOne);
            }
            if (toolkitModules != null)
            {
                Install(toolkitModules, ref bInstallOne);
            }

            // The timer is stopped before the fixed 98 and 100 values are sent.
            timer.Dispose();

            OnProgress(98);
            Sleep(200);

            if (bInstallOne)
            {
                result = true;
            }

            OnProgress(100);
            return result;
        }

        /// <summary>
        /// bInstallOne is set to true only when an installer process id greater than zero was
        /// obtained, and it is never set back to false.
        /// </summary>
        private void Install(ModuleUpgradeInfo info, ref bool bInstallOne)
        {
            int dwProcessId = 0;
            // update report params dict
            UpgradeWasHelpers.DownloadParamsDict.Clear();
            UpgradeWasHelpers.ReadUpgradeParamsJson(Path.Combine(RecordFileHelper.AppIdPath, "UpgradeParams.cfg"));
            // A module missing from the parameters file throws KeyNotFoundException here, before
            // any try, so the error leaves Install and OnWork.
            DownloadParams downloadParams = UpgradeWasHelpers.DownloadParamsDict[info.module_id];
            string packagePath = downloadParams.LocadPath;

            // The start time is a 14-digit local timestamp, year down to seconds, and is passed on
            // to InstallDataReport.
            string installStartTime = DateTime.Now.ToString("yyyyMMddHHmmss");
            // udate report params and report upgrade data to was
            CheckUpgradeFile upFile = UpgradeWasHelpers.ReadCheckUpgradeFileToJson(downloadParams.Path);
            ReportParams reportParams = new ReportParams();
            reportParams.SetParams(upFile);

            // update "upgrader_install" reflux params
            Dictionary<string, object> dicReflux = new Dictionary<string, object>
            {
                {"product_id", reportParams.pid},
                {"old_version", downloadParams.Version},
                {"new_version", reportParams.version},
                {"is_force_upgrade", (upFile.is_force == "true" || upFile.is_force == "1")},
                {"is_silence_upgrade", false},
                {"is_full_pkg_upgrade", true},
                {"upgrader_error", 0},
                {"pver", downloadParams.Version},
                {"pid", reportParams.pid}
            };
            UpgradeWasHelpers.UpdateUpgradeValues(dicReflux);

            // sensorstracker
            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add("install_status", "begin");
            dicParams.Add("is_roll_back_upgrade", false);
            UpgradeWasHelpers.SensorsTrace("upgrader_install", dicParams);


            // A missing or empty package sets ErrorText and returns without installing and without
            // a finish report.
            if (File.Exists(packagePath))
            {
                FileInfo fileInfo = new FileInfo(packagePath);
                if (fileInfo.Length <= 0)
                {
                    this.ErrorText = info.module_id + " download size is <= 0";
                    Trace.WriteLine(info.module_id + " download size is <= 0", "InstallTask.Package");
                    return;
                }
            }
            else
            {
                this.ErrorText = info.module_id + " File not Exists";
                Trace.WriteLine(info.module_id + " File not Exists", "InstallTask.Package");
                return;
            }

            try
            {
                Trace.WriteLine("packagePath = " + packagePath, "InstallTask.Install");
                Trace.WriteLine("info.installArguments = " + info.installArguments, "InstallTask.Install");
                Trace.WriteLine("portPath = " + portPath, "InstallTask.Install");
                // The returned value is treated as the installer's process id, and a value greater
                // than zero counts as started.
                dwProcessId = ClientSocket.RequestService(packagePath, info.installArguments, portPath);
                Trace.WriteLine("dwProcessId = " + dwProcessId, "InstallTask.Install");
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Service install error:" + ex.ToString() + ",it will run package ", "InstallTask.RequestService");
                this.ErrorText = ex.ToString();
                // Launch the new process.
                if (!OSHelper.IsAdministrator())
                {
                    AsyncTaskCompletedEventHandler handler = InstallCancelTop;
                    CAsyncTaskCompletedEventArgs ee = new CAsyncTaskCompletedEventArgs(this, userState, true, this.status, this.errorCode, this.errorText, this.error);
                    if (handler != null)
                        handler(this, ee);
                }
                ProcessStartInfo processStartInfo = new ProcessStartInfo(packagePath);
                processStartInfo.CreateNoWindow = true;
                processStartInfo.WindowStyle = ProcessWindowStyle.Normal;

                // Install arguments are passed only for an administrator, so other users run the
                // package without them.
                if (OSHelper.IsAdministrator())
                {
                    processStartInfo.Arguments = info.installArguments;
                }
                Process installProcess = Process.Start(processStartInfo);

                // set the window standing
                OSHelper.SetForegroundWindow(installProcess.MainWindowHandle);

                // Retrieve the value from its Id property.
                dwProcessId = installProcess.Id;
            }


            if (dwProcessId > 0)
            {              
                int iCountToWait2Complete = 8;
                // This polls every 100 ms until the process has exited. GetProcessById throwing,
                // for example because the process is already gone, also ends the wait. The loop
                // has no time limit.
                while (true)
                {
                    try
                    {
                        if (!Process.GetProcessById(dwProcessId).HasExited)
                        {
                            iCountToWait2Complete--;
                            Sleep(100);
                        }
                        else
                        {
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        break;
                    }
                }
                string installEndTime = DateTime.Now.ToString("yyyyMMddHHmmss");

                InstallDataReport(installStartTime, installEndTime, downloadParams, info.module_id, true);

                // The module's info is passed as the event's user state so handlers can tell which
                // module finished.
                AsyncTaskCompletedEventHandler handler = InstallItemCompleted;
                CAsyncTaskCompletedEventArgs ev = new CAsyncTaskCompletedEventArgs(this, info, true, this.status, this.errorCode, this.errorText, this.error);
                if (handler != null)
                {
                    handler(this, ev);
                }

                bInstallOne = true;
                if (info != null)
                {
                    // The shell is notified to refresh icons only after the toolkit module is
                    // installed.
                    if (info.module_id == "com.syromex.drfonewin.toolkit")
                    {
                        RefreshDesktopIcon();
                    }
                }
            }
            else
            {
                string installEndTime = DateTime.Now.ToString("yyyyMMddHHmmss");

                InstallDataReport(installStartTime, installEndTime, downloadParams, info.module_id, false);
                
                this.ErrorText = "dwProcessId <= 0";
                Trace.WriteLine(" dwProcessId <= 0", "InstallTask.PerformInstall");
            }
        }

        /// <summary>
        /// In this file it is read only for the log lines in RefreshDesktopIcon.
        /// </summary>
        public static bool IsAdminUser
        {
            get
            {
                WindowsIdentity windowsIdentity = WindowsIdentity.GetCurrent();
                WindowsPrincipal principal = new WindowsPrincipal(windowsIdentity);
                bool result = principal.IsInRole(WindowsBuiltInRole.Administrator);
                return result;                
            }
        }

        public void RefreshDesktopIcon()
        {
            try
            {
                Trace.WriteLine("Start RefreshDesktopIcon" + IsAdminUser.ToString());
                SHChangeNotify((uint)(134217728), (uint)(0), (IntPtr)(0), (IntPtr)(0));
                Trace.WriteLine("RefreshDesktopIcon Completed" + IsAdminUser.ToString());
            }
            catch (Exception e)
            { 
                Trace.WriteLine("RefreshDesktopIcon failed " + e.Message);
            }
            
        }

        /// <summary>
        /// Sends the "finish" install event and then a data report whose install path is the
        /// application's startup folder for the toolkit, or
        /// "Addins\&lt;InstallLoadPath(module_id)&gt;" under it for other modules. Any exception is
        /// logged and swallowed, so a failed report does not affect the install result.
        /// </summary>
        private void InstallDataReport(string installStartTime, string installEndTime, DownloadParams downloadParams, string module_id, bool isSuccess)
        {

            try
            {
                Dictionary<string, object> dicParams = new Dictionary<string, object>();
                dicParams.Add("install_status", "finish");
                dicParams.Add("is_roll_back_upgrade", false);

                // On failure the shared upgrade values are updated with upgrader_error set to 1
                // before the finish event is sent.
                if (!isSuccess)
                {
                    
                    UpgradeWasHelpers.UpdateUpgradeValues(new Dictionary<string, object>
                    {
                        {"upgrader_error", 1}, // install fail
                    });
                }

                UpgradeWasHelpers.SensorsTrace("upgrader_install", dicParams);

                CheckUpgradeFile upFile = UpgradeWasHelpers.ReadCheckUpgradeFileToJson(downloadParams.Path);
                ReportParams reportParams = new ReportParams();
                reportParams.SetParams(upFile);
                startUpdateParams startparams = new startUpdateParams();
                startparams.CurrentVersion = downloadParams.Version;
                startparams.CfgPath = downloadParams.Path;
                startparams.Lang = "";
                startparams.NewVersion = upFile.version;
                if (module_id == "com.syromex.drfonewin.toolkit")
                {
                    startparams.InstallPath = System.Windows.Forms.Application.StartupPath;
                    startparams.ProductName = "DrFone.Toolkit";
                }
                else
                {
                    startparams.InstallPath = System.Windows.Forms.Application.StartupPath + "\\Addins\\" + UpgradeWasHelpers.InstallLoadPath(module_id);
                    startparams.ProductName = "DrFone." + UpgradeWasHelpers.InstallLoadPath(module_id);
                }
                reportParams.installStart = installStartTime;
                reportParams.installEnd = installEndTime;
                reportParams.install_params = startparams.toString();

                UpgradeWasHelpers.DataReport(reportParams);

            }
            catch (Exception e)
            {
                Trace.WriteLine("Error reporting installation data !", "InstallTask.InstallDataReport");
            }

        }

        /// <summary>
        /// Runs on a thread-pool thread. The cap leaves 98 and 100 for OnWork to send itself.
        /// </summary>
        private void SimulationProgress(Object obj)
        {
            cacheProgress++;
            if (cacheProgress < 98)
            {
                OnProgress(cacheProgress);
            }
        }

        public event AsyncTaskCompletedEventHandler InstallItemCompleted;
        public event AsyncTaskCompletedEventHandler InstallCancelTop;
    }
}
