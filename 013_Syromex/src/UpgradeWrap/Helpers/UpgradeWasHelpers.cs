using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syromex.DraveBex.Common.SensorsTracker;

namespace Syromex.UpgradeWrap.Helpers
{
    /// <summary>
    /// Download progress in percent.
    /// </summary>
    public delegate void DownloadProgressCallback(uint process, IntPtr context);

    /// <summary>
    /// Talks to the upgrade server and keeps the upgrade files: PidConfig.cfg (module name -> sku ->
    /// product id), the check files and UpgradeParams.cfg (module name -> DownloadParams).
    /// </summary>
    internal class UpgradeWasHelpers
    {
        public static Dictionary<string, DownloadParams> DownloadParamsDict = new Dictionary<string, DownloadParams>();

        /// <summary>
        /// The products named in PidConfig.cfg, keyed by module name.
        /// </summary>
        public Dictionary<string, UpgradeParams> ProductsPidAndName = new Dictionary<string, UpgradeParams>();

        public UpgradeWasHelpers()
        {
            foreach (string name in ReadPidConfigFileToJson("PidConfig.cfg").Keys)
            {
                ProductsPidAndName[name] = new UpgradeParams { Name = name };
            }
        }

        /// <summary>
        /// A relative file name is read from RecordFileHelper.AppIdPath.
        /// </summary>
        public static Dictionary<string, Dictionary<string, string>> ReadPidConfigFileToJson(string fileName)
        {
            string path = Path.Combine(RecordFileHelper.AppIdPath, fileName);
            return JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(path));
        }

        public static CheckUpgradeFile ReadCheckUpgradeFileToJson(string path)
        {
            return JsonConvert.DeserializeObject<CheckUpgradeFile>(File.ReadAllText(path));
        }

        public static void ReadUpgradeParamsJson(string path)
        {
            if (!File.Exists(path))
                return;
            foreach (var pair in JsonConvert.DeserializeObject<Dictionary<string, DownloadParams>>(File.ReadAllText(path)))
            {
                DownloadParamsDict[pair.Key] = pair.Value;
            }
        }

        /// <summary>
        /// Writes DownloadParamsDict; when only one module was queried the entries of the other
        /// modules already in the file are kept.
        /// </summary>
        public static void writeUpgradeParamsJson(string path, bool keepOthers)
        {
            var all = new Dictionary<string, DownloadParams>();
            if (keepOthers && File.Exists(path))
            {
                all = JsonConvert.DeserializeObject<Dictionary<string, DownloadParams>>(File.ReadAllText(path));
            }
            foreach (var pair in DownloadParamsDict)
            {
                all[pair.Key] = pair.Value;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonConvert.SerializeObject(all, Formatting.Indented));
        }

        /// <summary>
        /// Asks the server for newer versions of the products. Each new version is written to a
        /// check file under AppIdPath\Check, with ok_path set to where its package is to be saved.
        /// </summary>
        public static MultiUpgradeResult CheckUpgradeMultiSync(List<UpgradeParams> products)
        {
            string url = Const.UrlWasApiBase + "method=app.version.upgrade&products=" + Uri.EscapeDataString(JsonConvert.SerializeObject(products));
            JObject answer;
            using (var client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                answer = JObject.Parse(client.DownloadString(url));
            }

            var result = new MultiUpgradeResult
            {
                Errcode = (string)answer["code"],
                Errmsg = (string)answer["msg"],
                Result = new Dictionary<string, UpgradeResult>()
            };
            JObject data = answer["data"] as JObject;
            foreach (UpgradeParams product in products)
            {
                JObject found = data == null ? null : data[product.Pid] as JObject;
                string checkPath = string.Empty;
                if (found != null)
                {
                    CheckUpgradeFile file = found.ToObject<CheckUpgradeFile>();
                    file.old_version = product.Version;
                    file.ok_path = Path.Combine(Path.Combine(RecordFileHelper.AppIdPath, "Download"), product.Name + Path.GetExtension(new Uri(file.full_url).AbsolutePath));
                    checkPath = Path.Combine(Path.Combine(RecordFileHelper.AppIdPath, "Check"), product.Pid + ".cfg");
                    Directory.CreateDirectory(Path.GetDirectoryName(checkPath));
                    File.WriteAllText(checkPath, JsonConvert.SerializeObject(file, Formatting.Indented));
                }
                result.Result[product.Pid] = new UpgradeResult
                {
                    Result = new UpgradeResultData { Path = checkPath, Needupgrade = found != null ? "1" : "0" }
                };
            }
            return result;
        }

        /// <summary>
        /// Downloads the package named in the check file to LocadPath, reporting the percent done.
        /// </summary>
        public static DownloadResult DownloadPackgeSync(DownloadParams downloadParams, DownloadProgressCallback progress)
        {
            CheckUpgradeFile file = ReadCheckUpgradeFileToJson(downloadParams.Path);
            Directory.CreateDirectory(Path.GetDirectoryName(downloadParams.LocadPath));
            WebRequest request = WebRequest.Create(file.full_url);
            using (WebResponse response = request.GetResponse())
            using (Stream input = response.GetResponseStream())
            using (FileStream output = File.Create(downloadParams.LocadPath))
            {
                long total = response.ContentLength;
                long done = 0;
                byte[] buffer = new byte[81920];
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    output.Write(buffer, 0, read);
                    done += read;
                    if (progress != null && total > 0)
                    {
                        progress((uint)(done * 100 / total), IntPtr.Zero);
                    }
                }
            }
            return new DownloadResult { Errcode = "0" };
        }

        /// <summary>
        /// Sends the install report to the server.
        /// </summary>
        public static ReportReturn DataReport(ReportParams reportParams)
        {
            using (var client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                string answer = client.UploadString(Const.UrlWasApiBase + "method=app.upgrade.report", reportParams.toString());
                return JsonConvert.DeserializeObject<ReportReturn>(answer);
            }
        }

        public static UpgradeFileParamOld NewParam2OldParam(string moduleId, CheckUpgradeFile file)
        {
            return new UpgradeFileParamOld
            {
                module_id = moduleId,
                module_version_code = file.version,
                download_site = file.full_url,
                file_md5 = file.full_md5,
                file_size = long.Parse(file.full_size),
                file_ext = Path.GetExtension(file.ok_path),
                module_whatsnew = file.whats_new_content,
                force_upgrade = (file.is_force == "true" || file.is_force == "1") ? 1 : 0
            };
        }

        public static void UpdateUpgradeValues(Dictionary<string, object> values)
        {
            SensorsEvent.UpdateUpgradeValues(values);
        }

        public static void SensorsTrace(string sensorsEvent, Dictionary<string, object> values)
        {
            SensorsEvent.TrackerEventUpgrade(sensorsEvent, values);
        }

        /// <summary>
        /// The add-in folder name of a module: the last part of its id.
        /// </summary>
        public static string InstallLoadPath(string moduleId)
        {
            return moduleId.Substring(moduleId.LastIndexOf('.') + 1);
        }
    }
}
