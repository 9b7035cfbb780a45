/*
 * Uploads the application's collected logs to Aliyun OSS and links the uploaded archive to a
 * feedback record. Call drives three steps in order and stops at the first failure: GetSTS fetches
 * a temporary credential into sts, UploadLogs builds the archive with CreateLogZipFile and pushes
 * it with UploadFileToOssWithRetry, and RelateFeedBackID posts the archive's URL with the record
 * id. The steps share state through fields: m_params set by Call, sts read by the later two steps,
 * and log_url set during upload and read when relating. Staged files under the common app-data
 * Temp folder are removed after each upload attempt.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;
using Newtonsoft.Json;
using Aliyun.OSS;
using Aliyun.OSS.Common;
using ZALRELIN.Common;

namespace SymeLio
{
    class FeedbackLogUploader
    {
        /// <summary>
        /// Object key of the archive, relative to the bucket: RootDir, a slash, then the archive
        /// name. Set before the upload starts, so it holds a value even when the upload fails.
        /// </summary>
        public string log_url;
        FeedbackLogUploaderParams m_params;
        /// <summary>
        /// Parsed credential reply from GetSTS; UploadLogs and RelateFeedBackID take the bucket,
        /// endpoint, root directory and keys from its data.
        /// </summary>
        APIResult<FeedbackAliSTSData> sts;
        /// <summary>
        /// Returns true only when all three steps succeed; each failure is logged with the step
        /// that failed.
        /// </summary>
        public bool Call(FeedbackLogUploaderParams aParams)
        {
            this.m_params = aParams;
            // TickCount in milliseconds, used for the total cost in the success log.
            int start_time = Environment.TickCount;
            Loger.WriteLine($"[Feedback] ---- upload logs begin, relate_id={aParams.relate_id} pid={aParams.pid} pver={aParams.pver} ----", LogLevel.LOG_DEBUG);

            // 1) sts凭证
            if (!GetSTS())
            {
                Loger.WriteLine("[Feedback] upload logs failed: get sts credential failed", LogLevel.LOG_ERROR);
                return false;
            }

            // 2) 收集日志(压缩包)并上传到oss
            if (!UploadLogs())
            {
                CollectVCU_feedback_upload_log(this.m_params.relate_id, this.log_url, "failed");
                Loger.WriteLine("[Feedback] upload logs failed: oss upload failed", LogLevel.LOG_ERROR);
                return false;
            }
            CollectVCU_feedback_upload_log(this.m_params.relate_id, this.log_url, "success");

            // 3) 关联反馈id与日志地址
            if (!RelateFeedBackID())
            {
                CollectVCU_feedback_submit_log_info(this.m_params.relate_id, this.log_url, "failed");
                Loger.WriteLine("[Feedback] upload logs failed: relate log to ticket failed", LogLevel.LOG_ERROR);
                return false;
            }
            CollectVCU_feedback_submit_log_info(this.m_params.relate_id, this.log_url, "success");
            Loger.WriteLine($"[Feedback] ---- upload logs success, relate_id={aParams.relate_id} cost={Environment.TickCount - start_time}ms ----", LogLevel.LOG_DEBUG);
            return true;
        }
        /// <summary>
        /// Posts the caller's key id, product id and version as JSON and parses the reply into sts.
        /// Returns true when a reply was parsed with code 0; request or parse exceptions are
        /// logged, leaving sts as it was.
        /// </summary>
        bool GetSTS()
        {
            using (CommonFunction.TimeoutWebClient clientGetSTS = new CommonFunction.TimeoutWebClient(3000, 3))
            {
                try
                {
                    clientGetSTS.Headers.Add("Content-Type", "application/json");
                    GetSTSParams par = new GetSTSParams();
                    par.access_key_id = this.m_params.access_key_id;
                    par.pid = this.m_params.pid;
                    par.pver = this.m_params.pver;
                    string res = clientGetSTS.UploadString(FeedBackConst.apiGetFeedbackAliCredentialURL, "Post", par.ToString());
                    this.sts = JsonConvert.DeserializeObject<APIResult<FeedbackAliSTSData>>(res);
                    if (this.sts != null && this.sts.code == 0 && this.sts.data != null)
                    {
                        Loger.WriteLine($"[Feedback] sts ok, bucket={this.sts.data.BucketName} endpoint={this.sts.data.EndPoint} dir={this.sts.data.RootDir} expire={this.sts.data.Expiration}", LogLevel.LOG_DEBUG);
                    }
                    else
                    {
                        Loger.WriteLine($"[Feedback] sts failed, code={(this.sts == null ? "null" : this.sts.code.ToString())} msg={(this.sts == null ? "" : this.sts.msg)}", LogLevel.LOG_ERROR);
                    }
                }
                catch (WebException ex1)
                {
                    Loger.WriteLine("[Feedback] sts request exception", ex1);
                }
                catch (Exception ex)
                {
                    Loger.WriteLine("[Feedback] sts request exception", ex);
                }
            }
            return this.sts != null && this.sts.code == 0;
        }
        /// <summary>
        /// Both the OSS client config and the loop get MaxErrorRetry, so the SDK may retry inside
        /// each of the loop's attempts; the connection timeout defaults to 5*60*1000 = 300,000 ms.
        /// </summary>
        public bool UploadFileToOssWithRetry(string LocalFileName, string ossFileName, FeedbackAliSTSData data, int ConnectionTimeout = 5*60*1000, int MaxErrorRetry = 3)
        {
            var config = new ClientConfiguration
            {
                ConnectionTimeout = ConnectionTimeout,
                MaxErrorRetry = MaxErrorRetry
            };

            string endpoint = data.EndPoint;
            if (endpoint.IndexOf("https://") == -1)
            {
                endpoint = "https://" + endpoint;
            }
            var ossClient = new OssClient(endpoint, data.AccessKeyId, data.AccessKeySecret, data.SecurityToken, config);

            if (ossClient != null)
            {
                ObjectMetadata metadata = new ObjectMetadata();
                // With the default of 3 this makes at most 3 put attempts; only a 200 OK returns
                // true, and any other status or exception waits 3 seconds before the next try,
                // including after the last attempt, so three failures add 9 seconds of waiting.
                for (int i = 0; i < MaxErrorRetry; i++)
                {
                    if (i > 0)
                    {
                        Loger.WriteLine($"[Feedback] oss retry {i}/{MaxErrorRetry - 1}: {ossFileName}", LogLevel.LOG_DEBUG);
                    }
                    try
                    {
                        var result = ossClient.PutObject(data.BucketName, ossFileName, LocalFileName, metadata);
                        if (result.HttpStatusCode == HttpStatusCode.OK)
                        {
                            return true;
                        }
                        Loger.WriteLine($"[Feedback] oss put failed, status={result.HttpStatusCode} {ossFileName}", LogLevel.LOG_ERROR);
                    }
                    catch (WebException ex1)
                    {
                        Loger.WriteLine($"[Feedback] oss put exception {endpoint}/{ossFileName}", ex1);
                    }
                    catch (Exception ex)
                    {
                        Loger.WriteLine($"[Feedback] oss put exception {endpoint}/{ossFileName}", ex);
                    }
                    System.Threading.Thread.Sleep(3*1000);
                }
                
            }
            return false;
        }
        /// <summary>
        /// Returns false without uploading when no archive was produced, clearing the staging
        /// folder. Otherwise log_url is built from the credential's RootDir and the archive name
        /// and the archive is uploaded; the finally block deletes the archive and the "zip" staging
        /// folder beside it whether the upload succeeded, failed or threw.
        /// </summary>
        bool UploadLogs()
        {
            string zipPath = CreateLogZipFile();
            bool hasZip = !string.IsNullOrEmpty(zipPath) && File.Exists(zipPath);
            if (!hasZip)
            {
                Loger.WriteLine("[Feedback] no log file collected, skip oss upload", LogLevel.LOG_ERROR);
                CommonFunction.DeleteDirectory(Path.Combine(CommonFunction.CommonAppDataFolder(Program.AppDataPath), "Temp", "zip"));
                return false;
            }

            try
            {
                FeedbackAliSTSData data = sts.data;
                this.log_url = $"{data.RootDir}/{Path.GetFileName(zipPath)}";

                int uploadStart = Environment.TickCount;
                bool ret = UploadFileToOssWithRetry(zipPath, this.log_url, data);
                Loger.WriteLine($"[Feedback] oss upload {(ret ? "success" : "failed")}, zip={Path.GetFileName(zipPath)} size={CommonFunction.FormatSize(CommonFunction.GetFileSize(zipPath))} cost={Environment.TickCount - uploadStart}ms", LogLevel.LOG_DEBUG);
                return ret;
            }
            finally
            {
                CommonFunction.DeleteFile(zipPath, "", false);
                CommonFunction.DeleteDirectory(Path.Combine(Path.GetDirectoryName(zipPath), "zip"));
            }
        }
        /// <summary>
        /// Posts the key id, product id, version, relate_id and the archive's public URL; success
        /// means the reply parses with code 0. Exceptions are logged and give false.
        /// </summary>
        bool RelateFeedBackID()
        {
            using (CommonFunction.TimeoutWebClient clientRelateFeedBackID = new CommonFunction.TimeoutWebClient(3000, 3))
            {
                try
                {
                    clientRelateFeedBackID.Headers.Add("Content-Type", "application/json");
                    string url = string.Format(FeedBackConst.apiGetFeedbackLogRelateURL);
                    string attachment_url = $"https://{this.sts.data.BucketName}.{this.sts.data.EndPoint}/{this.log_url}";
                    FeedbackRelateParams par = new FeedbackRelateParams();
                    par.access_key_id = this.m_params.access_key_id;
                    par.pid = this.m_params.pid;
                    par.pver = this.m_params.pver;
                    par.relate_id = this.m_params.relate_id;
                    par.log_url = attachment_url;
                    string res = clientRelateFeedBackID.UploadString(url, "Post", par.ToString());
                    APIResult<object> resMsg = JsonConvert.DeserializeObject<APIResult<object>>(res);
                    bool ok = resMsg != null && resMsg.code == 0;
                    Loger.WriteLine($"[Feedback] relate log {(ok ? "success" : "failed")}, relate_id={this.m_params.relate_id} log_url={attachment_url}" + (ok ? "" : $" code={(resMsg == null ? "null" : resMsg.code.ToString())} msg={(resMsg == null ? "" : resMsg.msg)}"), LogLevel.LOG_DEBUG);
                    return ok;
                }
                catch (WebException ex1)
                {
                    Loger.WriteLine("[Feedback] relate log exception", ex1);
                }
                catch (Exception ex)
                {
                    Loger.WriteLine("[Feedback] relate log exception", ex);
                }
            }
            return false;
        }
        /// <summary>
        /// Stages files in the common app-data Temp/zip folder, recreating it empty on each call so
        /// nothing from an earlier run is zipped. The attachment directory from the parameters is
        /// copied in when it exists, and the executable's "log" folder goes into an "install_log"
        /// subfolder unless it is the same directory. Files ending .dmp, .zip or .sh are left out;
        /// the rest go into a GUID-named archive in Temp, whose path is returned, or an empty
        /// string when nothing was copied or every file was skipped.
        /// </summary>
        string CreateLogZipFile()
        {
            string strZipName = string.Empty;
            string strAttachmentDir = m_params.attachmentPath;
            string strTempPath = Path.Combine(CommonFunction.CommonAppDataFolder(Program.AppDataPath), "Temp");
            if (!Directory.Exists(strTempPath))
            {
                CommonFunction.CreateDir(strTempPath);
            }
            string strZipFilePath = Path.Combine(strTempPath, "zip");
            if (Directory.Exists(strZipFilePath))
            {
                CommonFunction.DeleteDirectory(strZipFilePath);
            }
            CommonFunction.CreateDir(strZipFilePath);
            bool blRes = false;
            if (!string.IsNullOrEmpty(strAttachmentDir) && Directory.Exists(strAttachmentDir))
            {
                blRes = CommonFunction.CopyDirIntoDestDirectory(strAttachmentDir, strZipFilePath, true);
            }
            else
            {
                Loger.WriteLine($"[Feedback] log dir not found: {strAttachmentDir}", LogLevel.LOG_ERROR);
            }

            string strInstallLogPath = Path.Combine(Application.StartupPath, "log");
            bool isLogDirSameAsInstallLogPath = false;
            // The two folders are compared by full path, trailing separators trimmed and case
            // ignored, so "C:\App\log\" and "c:\app\log" match and the logs are not copied twice.
            if (!string.IsNullOrEmpty(strAttachmentDir) && Directory.Exists(strAttachmentDir) && Directory.Exists(strInstallLogPath))
            {
                isLogDirSameAsInstallLogPath = string.Equals(
                    Path.GetFullPath(strAttachmentDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar),
                    Path.GetFullPath(strInstallLogPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar),
                    StringComparison.OrdinalIgnoreCase);
            }
            bool installLogCollected = false;
            if (Directory.Exists(strInstallLogPath) && !isLogDirSameAsInstallLogPath)
            {
                string strInstallLogDstPath = Path.Combine(strZipFilePath, "install_log");
                if (CommonFunction.CopyDirIntoDestDirectory(strInstallLogPath, strInstallLogDstPath, true))
                {
                    // Either successful copy is enough to continue to the zipping step.
                    blRes = true;
                    installLogCollected = true;
                }
            }
            Loger.WriteLine($"[Feedback] collect from: {strAttachmentDir}" + (installLogCollected ? " | " + strInstallLogPath : ""), LogLevel.LOG_DEBUG);
            if (blRes)
            {
                string[] FileNames = Directory.GetFiles(strZipFilePath, "*.*", SearchOption.AllDirectories);
                List<string> FileList = new List<string>();
                long totalSize = 0;
                int skipped = 0;
                StringBuilder sbFiles = new StringBuilder();
                foreach (string item in FileNames)
                {
                    string ext = Path.GetExtension(item);
                    if (string.Equals(ext, ".dmp", StringComparison.OrdinalIgnoreCase)
                        || string.Equals(ext, ".zip", StringComparison.OrdinalIgnoreCase)
                        || string.Equals(ext, ".sh", StringComparison.OrdinalIgnoreCase))
                    {
                        skipped++;   //dmp/zip/sh 不需要上传
                        continue;
                    }
                    FileList.Add(item);
                    long sz = CommonFunction.GetFileSize(item);
                    totalSize += sz;
                    // Strips the staging prefix and leading separator so each file is logged by
                    // its path relative to the staging folder.
                    sbFiles.AppendLine($"    {item.Substring(strZipFilePath.Length).TrimStart(Path.DirectorySeparatorChar)}  {CommonFunction.FormatSize(sz)}");
                }
                Loger.WriteLine($"[Feedback] collected {FileList.Count} file(s), total {CommonFunction.FormatSize(totalSize)}, skipped {skipped} dmp/zip/sh file(s):", LogLevel.LOG_DEBUG);
                if (sbFiles.Length > 0)
                {
                    Loger.WriteLine(sbFiles.ToString().TrimEnd(), LogLevel.LOG_DEBUG);
                }
                if (FileList.Count > 0)
                {
                    strZipName = Path.Combine(strTempPath, string.Format("{0}.zip", Guid.NewGuid().ToString()));
                    ZipHelper.ZipFileList(FileList.ToArray(), strZipName);
                    Loger.WriteLine($"[Feedback] zip created: {Path.GetFileName(strZipName)}, size={CommonFunction.FormatSize(CommonFunction.GetFileSize(strZipName))}", LogLevel.LOG_DEBUG);
                }
            }
            else
            {
                Loger.WriteLine("[Feedback] collected 0 file, nothing to upload", LogLevel.LOG_ERROR);
            }
            return strZipName;
        }
        void CollectVCU_feedback_upload_log(string record_id, string log_address,string upload_state)
        {
        }
        void CollectVCU_feedback_submit_log_info(string record_id, string log_address, string upload_state)
        {
        }
    }

}
