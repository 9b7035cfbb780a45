/*
 * Downloads every module in the upgrade-info dictionary as a background AsyncTask, checks each
 * file's size and MD5 unless debug mode is on, and reports progress from 0 to 100. OnWork prepares
 * the download folder, moves the toolkit module to the end of the list and calls Download for each
 * module. Download rereads the upgrade parameters file, picks that module's DownloadParams and
 * runs a synchronous package download whose percent callback feeds OnDownloadProgress. Setup
 * covers 0–5, the 93 points after that are split equally between modules with cacheProgress
 * holding the current module's base, and 100 is sent last. A resumable libcurl path, CurlDownload,
 * writes through binaryWriter using the two curl callbacks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;		// DllImport
using Syromex.UpgradeWrap.Helpers;      // addsecurity access Control
using CurlSharp;

namespace Syromex.UpgradeWrap.Tasks
{
    internal class DownloadTask : AsyncTask
    {
        string appid;
        string moduleid;
        /// <summary>
        /// OnWork first sets this to the Download folder under the app path, then Download
        /// overwrites it with each module's local path. DownloadDir therefore reports the value
        /// left by the last module processed.
        /// </summary>
        string downloadDir;         
        /// <summary>
        /// The writer is open only while CurlDownload runs Perform, and OnCurlDownloadWriteData
        /// writes into it.
        /// </summary>
        BinaryWriter binaryWriter;
        int donwloadCount;          // total download count
        /// <summary>
        /// Holds the progress base for the current module. It starts at 5 and grows by 93 divided
        /// by the module count after each module.
        /// </summary>
        int cacheProgress;          // download progress value;
        Dictionary<string, ModuleUpgradeInfo> id2UpgradeInfo;
        int timeoutSec;
        bool bDebug;
        /// <summary>
        /// Counts the bytes seen by the curl write callback and is reset at the start of OnWork.
        /// </summary>
        long downloadSize;

        public DownloadTask(string app_id, string module_id, Dictionary<string, ModuleUpgradeInfo> id2UpgradeInfo, int timeoutSec, bool bDebug, AsyncTaskCompletedEventHandler complete, Object userState)
            : base(complete,userState)
        {
            this.appid = app_id;
            this.moduleid = module_id;
            this.id2UpgradeInfo = id2UpgradeInfo;
            this.timeoutSec = timeoutSec;
            this.bDebug = bDebug;
        }

        protected override bool OnWork(Object workUserState)
        {
            bool result = false;
            downloadSize = 0;

            OnProgress(0);

            // check download dir
            downloadDir = Path.Combine(RecordFileHelper.AppIdPath, "Download");
            // The folder is created when it is missing, and the access control is reapplied on
            // every run.
            if (!Directory.Exists(downloadDir))
                Directory.CreateDirectory(downloadDir);
            RecordFileHelper.AddSecurityControll2Folder(downloadDir);

            OnProgress(3);

            // resort id2UpgradeInfo, set drfonewin.toolkit to the last place
            List<ModuleUpgradeInfo> listInfoSortByIdNotToolkitLaster = new List<ModuleUpgradeInfo>();
            ModuleUpgradeInfo toolkitModules = null;
            // Other modules keep the dictionary's enumeration order, and only the value whose
            // module_id is the toolkit id is held back and appended at the end.
            foreach (KeyValuePair<string, ModuleUpgradeInfo> keypair in id2UpgradeInfo)
            {
                if (keypair.Value.module_id == "com.syromex.drfonewin.toolkit")
                {
                    toolkitModules = keypair.Value;
                }
                else
                {
                    listInfoSortByIdNotToolkitLaster.Add(keypair.Value);
                }
            }
            if (toolkitModules != null)
            {
                listInfoSortByIdNotToolkitLaster.Add(toolkitModules);
            }

            OnProgress(5);

            donwloadCount = listInfoSortByIdNotToolkitLaster.Count;

            cacheProgress = 5;

            bool bDownloadAtleastOne = false;
            // With an empty dictionary the download loop never runs, and the task still reports
            // success.
            if (donwloadCount <= 0)
            {
                bDownloadAtleastOne = true;
            }

            // download handle
            foreach (ModuleUpgradeInfo item in listInfoSortByIdNotToolkitLaster)
            {
                try
                {
                    string localPath = string.Empty;
                    // A failed or throwing module is only logged, and the loop goes on with the
                    // next one.
                    int curlCode = Download(item.module_id, out localPath);
                    Trace.WriteLine("Download return code : " + curlCode, "DownloadTask.OnWork");
                    if (curlCode == 0)
                    {
                        // In debug mode the size and MD5 checks are skipped, so any zero return
                        // code counts as a success.
                        if (bDebug || CheckFile(localPath, item.file_size, item.file_md5))
                        {
                            bDownloadAtleastOne = true;
                        }
                        else
                        {
                            Trace.WriteLine(item.module_id + " MD5 or file size not matching Server. will delete", "DownloadTask.OnWork");
                            try
                            {
                                // A file that fails verification is removed, and a failed delete
                                // is logged rather than thrown.
                                File.Delete(localPath);
                            }
                            catch (Exception ex)
                            {
                                Trace.WriteLine("Delete " + localPath + ", Exception :" + ex.ToString(), "DownloadTask.OnWork");
                            }
                        }
                    }
                    else
                    {
                        Trace.WriteLine(item.module_id + " download fail CurlCode:" + curlCode, "DownloadTask.OnWork");
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(item.module_id + " Exception:" + ex.ToString(), "DownloadTask.OnWork");
                }
                // This runs whether or not the module succeeded, and the division is integer
                // division. With 3 modules each adds 31, so progress goes 5, 36, 67, 98. With 4
                // modules each adds 23 and progress ends at 97, and the final OnProgress(100)
                // covers the rest.
                cacheProgress += (int)(93 / donwloadCount);
            }

            if (bDownloadAtleastOne)
            {
                result = true;
            }
            OnProgress(100);
            return result;
        }

        /// <summary>
        /// Resumes a download into "&lt;module_id&gt;.exe.temp" and returns CurlCode.WriteError
        /// when no file can be opened for writing.
        /// </summary>
        CurlCode CurlDownload(string module_id, string url, long fileNeedSize, out string localPath)
        {
            CurlCode curlcode;

            long realDownloadPostion = 0;
            localPath = Path.Combine(downloadDir, module_id) + ".exe.temp";
            FileInfo tempfileInfo = new FileInfo(localPath);
            // The length of the existing partial file becomes the resume offset; for example, 4096
            // bytes already on disk resume the request at byte 4096.
            if (tempfileInfo.Exists)
            {
                realDownloadPostion = tempfileInfo.Length;
            }

            FileStream fileStream = null;
            try
            {
                fileStream = new FileStream(localPath, FileMode.OpenOrCreate, FileAccess.Write);
            }
            catch (IOException ex)
            {
                Trace.WriteLine("new FileStream.IOException:" + ex.ToString(), "DownloadTask.CurlDownload");
                // On an IOException, too little free disk space makes the method give up with
                // WriteError. Otherwise it starts over from byte 0 in a new file named with a
                // timestamp suffix, leaving the old temp file alone.
                long freeSpace = OSHelper.GetDiskFreeSpace(downloadDir);
                if (freeSpace < fileNeedSize)
                {
                    Trace.WriteLine("freeSize:" + freeSpace + ",fileNeedSize:" + fileNeedSize, "DownloadTask.CurlDownload");
                    curlcode = CurlCode.WriteError;
                    return curlcode;
                }
                else
                {
                    Trace.WriteLine("IOException recreate the temporary file", "DownloadTask.CurlDownload");
                    realDownloadPostion = 0;
                    localPath = Path.Combine(downloadDir, module_id) + "." + Helpers.DateTimeUtils.GetTimeStamp();
                    fileStream = new FileStream(localPath, FileMode.OpenOrCreate, FileAccess.Write);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("new FileStream.Exception:" + ex.ToString(), "DownloadTask.CurlDownload");
                curlcode = CurlCode.WriteError;
                return curlcode;
            }

            // Writing from the end of the file keeps the appended bytes in line with the
            // ResumeFrom offset sent to the server.
            fileStream.Position = fileStream.Length;
            binaryWriter = new BinaryWriter(fileStream);

            using (CurlEasy easy = new CurlEasy())
            {
                easy.AutoReferer = true;
                easy.FollowLocation = true;
                easy.Url = url;
                easy.Timeout = this.timeoutSec;
                easy.WriteFunction = OnCurlDownloadWriteData;
                easy.WriteData = module_id;
                easy.ProgressFunction = OnCurlDownloadProgress;
                easy.ProgressData = module_id;
                easy.ResumeFrom = realDownloadPostion;
                curlcode = easy.Perform();
            }

            // The writer and the stream are closed only after Perform has returned, so the write
            // callback never sees a closed writer during the transfer.
            binaryWriter.Close();
            fileStream.Close();
            RecordFileHelper.AddSecurityControll2File(localPath);

            return curlcode;
        }

        /// <summary>
        /// Returns 0 on success, the parsed server error code, or -1 when the parameters file gave
        /// no entries, Errcode is null or the download throws. The dictionary lookup sits outside
        /// the try, so a module with no entry throws KeyNotFoundException to OnWork's catch.
        /// </summary>
        int Download(string paraesName, out string localPath)
        {
            int retVal = 0;

            // The shared static dictionary is cleared before the reread so that entries from an
            // earlier read cannot survive.
            UpgradeWasHelpers.DownloadParamsDict.Clear();
            UpgradeWasHelpers.ReadUpgradeParamsJson(Path.Combine(RecordFileHelper.AppIdPath, "UpgradeParams.cfg"));
            if (UpgradeWasHelpers.DownloadParamsDict.Count == 0)
            {
                Trace.WriteLine("Error: Download Params Json is NULL!", "DownloadTask.Download");
                localPath = null;
                return -1;
            }
            DownloadParams downloadParams = UpgradeWasHelpers.DownloadParamsDict[paraesName];
            Trace.WriteLine("Download params : " + downloadParams.toString()); 
            localPath = downloadParams.LocadPath;
            downloadDir = localPath;

            try
            {
                DownloadResult downloadResult = UpgradeWasHelpers.DownloadPackgeSync(downloadParams, OnDownloadProgress);
                if (downloadResult.Errcode != null)
                {
                    // A non-numeric Errcode makes int.Parse throw, and the catch below turns that
                    // into -1.
                    retVal = int.Parse(downloadResult.Errcode); 
                    if (retVal != 0)
                    {
                        Trace.WriteLine("Error: Download Error Code : " + downloadResult.Errcode, "DownloadTask.Download");
                    }
                }
                else
                {
                    // -1 Unknown exception
                    retVal = -1;
                }
            }
            catch (Exception)
            {
                retVal = -1;
            }

            // Access control is applied to the target path even when the download failed.
            RecordFileHelper.AddSecurityControll2File(localPath);
            return retVal;
        }

        int OnCurlDownloadWriteData(byte[] buf, int size, int nmemb, object extraData)
        {
            // Returning size times nmemb tells libcurl that all bytes were taken, and libcurl
            // aborts the transfer if a different count comes back.
            int realsize = size * nmemb;
            downloadSize += realsize;  
            binaryWriter.Write(buf);
            return realsize;
        }

        int OnCurlDownloadProgress(object extraData, double dlTotal, double dlNow, double ulTotal, double ulNow)
        {
            double dresult;
            int iresult;
            // Skipping updates until the total is known avoids dividing by zero. Returning 0 lets
            // libcurl continue, since a nonzero return aborts the transfer.
            if (dlTotal > 0)
            {
                // For example, with 2 modules and the second one half done, cacheProgress is 51 (5
                // + 46) and 93/2 × 0.5 = 23.25 truncates to 23, giving 74.
                dresult = 93.0 / donwloadCount * (dlNow / dlTotal);
                iresult = (int)dresult;

                OnProgress(cacheProgress + iresult);
            }
            return 0;
        }

        /// <summary>
        /// Receives a percent from 0 to 100 from the package download and maps it into the current
        /// module's share.
        /// </summary>
        void OnDownloadProgress(uint process, IntPtr contex)
        {
            uint curProcess = process;
            if (curProcess > 0)
            {
                // For example, with 4 modules at 50 percent, 23.25 × 0.5 = 11.6 truncates to 11,
                // which is added to cacheProgress. A zero percent sends no update.
                int value = (int)((93.0 / donwloadCount) * (curProcess * 0.01));
                OnProgress(cacheProgress + value);
            }
        }

        /// <summary>
        /// Size is compared first, and the MD5 is computed only when the sizes match, so files of
        /// the wrong size are never hashed. The hashes are compared case-insensitively.
        /// </summary>
        bool CheckFile(string localFilePath, long serviceFilelen, string serviceMd5)
        {
            bool result = false;
            FileInfo fileInfo = new FileInfo(localFilePath);
            if (fileInfo.Exists)
            {
                if (fileInfo.Length == serviceFilelen)
                {
                    string localMd5 = HashHelper.ComputeFileMD5(localFilePath);
                    if (string.Compare(localMd5, serviceMd5, true) == 0)
                    {
                        result = true;
                    }
                    else
                    {
                        Trace.WriteLine(localFilePath + " MD5:" + localMd5 + " not matching Server MD5: " + serviceMd5, "DownloadTask.CheckFile");
                    }
                }
                else
                {
                    Trace.WriteLine(localFilePath + " Length:" + fileInfo.Length + " not matching Server Length: " + serviceFilelen, "DownloadTask.CheckFile");
                }
            }
            else
            {
                Trace.WriteLine(localFilePath + " not Exists", "DownloadTask.CheckFile");
            }
            return result;
        }

        /// <summary>
        /// Checks whether "&lt;module_id&gt;.exe" in the download directory matches the server size
        /// and MD5, and deletes the file when it does not.
        /// </summary>
        bool ModuleHasDownload(ModuleUpgradeInfo item)
        {
            string localPath = Path.Combine(downloadDir, item.module_id) + ".exe";
            bool bResult = CheckFile(localPath, item.file_size, item.file_md5);
            if (!bResult)
            {
                try
                {
                    File.Delete(localPath);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("Delete " + localPath + ",Exception:" + ex.ToString(), "DownloadTask.ModuleHasDownload");
                }
            }
            return bResult;
        }

        public string DownloadDir
        {
            get { return downloadDir; }
        }

        public long DownloadSize
        {
            get { return downloadSize; }
        }
    }
}
