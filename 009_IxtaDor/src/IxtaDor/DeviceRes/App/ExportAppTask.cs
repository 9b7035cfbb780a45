/*
 * Exports one or more apps from a mobile device to files on the PC as an asynchronous task. OnWork
 * takes the single-app path when the one-item constructor was used, and otherwise loops over the
 * list. Each export is started through IFileMediaHelper.Read and waited on before the next one
 * begins. exportCount and totalCount are shared by the status text, the progress handler and the
 * count properties, which together give an overall percentage. Cancel stops the running inner
 * task, and the completion callback counts failures.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Device;
using System.IO;
using IxtaDor.DeviceRes.MediaCommon;
using ZALRELIN.Common;
using System.Collections;

namespace IxtaDor.DeviceRes.App
{
    public class ExportAppTask : AsyncTask, IExportToPC, IOperateMedia
    {
        #region private var

        private IMobileDevice curDevice;
        private IAsyncTask exportTask;
        private string exportPath;
        private IDeviceAppItem appItem;
        private IList appList;
        /// <summary>
        /// Starts at -1 and is incremented before each export, so during work it holds the
        /// zero-based index of the app being exported.
        /// </summary>
        private int exportCount = -1;
        private int totalCount = -1;
        private string statusText;
        private string curAppExportFile = string.Empty;
        private int failedCount;

        #endregion

        #region event

        public event StatusChangedEventHandler StatusTextChangedEvent;
        public string StatusText
        {
            get { return statusText; }
            set
            {
                statusText = value;
                if (StatusTextChangedEvent != null)
                {
                    StatusTextChangedEvent(value);
                }
            }
        }

        #endregion

        #region ctor

        public ExportAppTask(IMobileDevice curDevice, IDeviceAppItem app, string destFilePath)
        {
            this.curDevice = curDevice;
            // With totalCount fixed at 1, the progress formula passes the inner percentage through
            // unchanged.
            totalCount = 1;
            exportPath = destFilePath;
            appItem = app;
        }

        public ExportAppTask(IMobileDevice curDevice, IList apps, string exportPath)
        {
            this.curDevice = curDevice;
            // apps.Count is read here, so a null list throws in the constructor.
            this.totalCount = apps.Count;
            this.exportPath = exportPath;
            this.appList = apps;
        }

        #endregion

        #region private

        protected override bool OnWork(object workUserState)
        {
            if (appItem != null)
            {
                exportCount++;

                // In this path the destination is used as the full target file, while the list
                // path treats exportPath as a folder.
                curAppExportFile = exportPath;
                StatusText = string.Format(WUL.Localization.ML.GetText("INF_ExportingApps", "Exporting Apps ({0}/{1}): {2}"), 1, 1, appItem.DisplayName);
                exportTask = IFileMediaHelper.Read(appItem, curAppExportFile, OnExportCompleted, null);
                exportTask.ProgressChanged += OnExportProgressChanged;
                // WaitDone blocks OnWork until the export ends, so only one export runs at a time
                // and Cancel can reach exportTask meanwhile.
                exportTask.WaitDone();
                exportTask = null;
            }
            else
            {
                ExportAllApp();
            }

            // Returns true whatever happened; failures show only through CompletedStatus and
            // failedCount.
            return true;
        }

        /// <summary>
        /// Builds a numbered variant of a path, for example "App(2).ipa" becomes "App(3).ipa" and
        /// "App.ipa" becomes "App(1).ipa".
        /// </summary>
        private string AutoIncreaceFileName(string comparedFile)
        {
            string extension = Global.GetExtension(comparedFile);
            string fileName = Global.GetFileNameWithoutExtension(comparedFile);

            if (System.Text.RegularExpressions.Regex.IsMatch(fileName, @"\w*\(\d+\)"))
            {
                int fileID = 0;
                var strs = fileName.Split('(');
                // The number is taken after the last '('; if it isn't numeric, fileID stays 0 and
                // the result is "(1)".
                if (strs.Length >= 2) int.TryParse(strs[strs.Length - 1].TrimEnd(')'), out fileID);
                // Every "(n)" group is removed before the new one is appended, so "A(1)B(2)"
                // becomes "AB(3)".
                fileName = System.Text.RegularExpressions.Regex.Replace(fileName, @"\(\d+\)", string.Empty);
                fileID++;
                fileName = fileName + "(" + fileID + ")";
            }
            else
                fileName = fileName + "(1)";
            return Path.Combine(Global.GetDirectoryName(comparedFile), fileName + extension);

        }

        private void ExportAllApp()
        {
            if (appList == null) return;

            if (IsCancelled) return;// Stop by user.

            for (int i = 0; i < appList.Count; i++)
            {
                // Checked only between apps, so a cancel takes effect after the current export
                // returns.
                if (IsCancelled) break;

                try
                {
                    // Incremented before the cast, so a list entry that isn't an app still uses up
                    // a slot in the count and the progress.
                    exportCount++;
                    IDeviceAppItem appItem = appList[i] as IDeviceAppItem;
                    if (appItem != null)
                    {
                        // exportCount + 1 gives a one-based position, e.g. index 0 of 3 shows
                        // "1/3".
                        StatusText = string.Format(WUL.Localization.ML.GetText("INF_ExportingApps", "Exporting Apps ({0}/{1}): {2}"),
                            exportCount + 1, totalCount, appItem.DisplayName);

                        if (exportPath != null && !Directory.Exists(exportPath))
                        {
                            Directory.CreateDirectory(exportPath);
                        }

                        curAppExportFile = string.Empty;

                        string name = Global.ReplaceFileNameInvliadChars(appItem.DisplayName, '_');
                        // The display name has invalid characters replaced with '_' and the app's
                        // extension appended, and GetUsableFilePath combines it with the export
                        // folder.
                        curAppExportFile = Global.GetUsableFilePath(exportPath, name + "." + appItem.Extension);

                        exportTask = IFileMediaHelper.Read(appItem, curAppExportFile, OnExportCompleted, null);
                        exportTask.ProgressChanged += OnExportProgressChanged;

                        if (exportTask != null)
                        {
                            exportTask.WaitDone();

                            exportTask.Dispose();
                            exportTask = null;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The error is logged and the loop moves on to the next app; failedCount is
                    // not changed here.
                    Loger.WriteLine(ex.ToString(), LogLevel.Error);
                }
            }
        }

        #endregion

        #region public override

        public override void Cancel()
        {
            // IsCancelled and the Cancel status are set here only while an inner export is
            // running; otherwise only base.Cancel runs.
            if (exportTask != null)
            {
                exportTask.Cancel();
                IsCancelled = true;
                this.CompletedStatus = TaskCompletedStatus.Cancel;
            }

            base.Cancel();
        }

        #endregion

        #region event handler

        private void OnExportCompleted(object sender, SyncCompletedEventArgs e)
        {
            // Only a Failed result is acted on; other results leave CompletedStatus and
            // failedCount as they are.
            if (e.Result == SyncResult.Failed)
            {
                OnExportError(sender, e);
                this.CompletedStatus = TaskCompletedStatus.Failed;

                failedCount++;
            }
        }

        private void OnExportProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            if (!IsCancelled)
            {
                // Each finished app counts as 100 points, e.g. the second of 3 apps at 40% gives
                // (100 + 40) / 3 = 46 with integer division.
                int progress = exportCount * 100 + e.ProgressPercentage;
                progress = progress / totalCount;
                base.OnProgress(progress);
            }
        }

        private void OnExportError(object sender, SyncCompletedEventArgs e)
        {
            // The error text is logged inside a delegate run through the main page's SafeInvoke.
            AppMainPage.Instance.SafeInvoke(new System.Windows.Forms.MethodInvoker(delegate
            {
                if (e != null)
                {
                    Loger.WriteLine(e.ErrorText, LogLevel.Error);
                }
                else
                {
                    // mostly this can't be reached.
                    Loger.WriteLine(e.ErrorText, LogLevel.Error);
                }
            }));
        }

        #endregion

        #region IOperateMedia Members

        public int TotalCount
        {
            get { return totalCount; }
        }

        public string ExportFilePath
        {
            get { return exportPath; }
        }

        /// <summary>
        /// Returns exportCount as is, which is -1 before any export starts.
        /// </summary>
        public int FinishedCount
        {
            get { return exportCount; }
        }

        public int FailedCount
        {
            get { return failedCount; }
        }

        public IMobileDevice SourceDevice
        {
            get { return curDevice; }
        }

        #endregion
    }
}
