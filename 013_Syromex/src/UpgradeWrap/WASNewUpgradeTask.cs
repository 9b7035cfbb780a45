/*
 * Checks a server for updates to a set of installed modules and turns the answer into module
 * update records. The constructor builds a list of request parameters from the app id, SKU,
 * language and a JSON map of module names to versions. OnWork optionally signs those parameters,
 * maps each known module to a product id for the current SKU, sends one combined check and passes
 * the result to CheckResponse2. That method refills the shared DownloadParamsDict and writes the
 * upgrade-parameters file. It then either stores the module list on disk or keeps it in
 * UpgradeInfos, while IsAutoUpgrade reports whether any module asked for an upgrade.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Syromex.UpgradeWrap.Helpers;
using Syromex.UpgradeWrap.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;
using System.Diagnostics;
using Newtonsoft.Json.Converters;
using System.IO;
using Path = System.IO.Path;

namespace Syromex.UpgradeWrap
{
    /// <summary>
    /// OnWork is the override that does the work. Progress is reported by setting StepCount and
    /// advancing with IncStep or IncStepCount.
    /// </summary>
    class WASNewUpgradeTask : AsyncTask
    {

        /// <summary>
        /// key starts and fingerprint ends the text that is hashed into the vc signature in
        /// AutoTimestampAndFingerPrint. key is also sent as a plain parameter while sendkeyparam is
        /// true.
        /// </summary>
        internal const string key = "<API_KEY>";
        const string fingerprint = "<API_FINGERPRINT>";

        const string key1 = "<SECRET_KEY_1>";
        const string key2 = "<SECRET_KEY_2>";
        const string key3 = "<SECRET_KEY_3>";

        readonly bool autofingerprint;
        readonly bool autotimestamp;
        bool sendkeyparam = true;
        readonly string baseUrl;
        List<RequestParameter> parameters;
        string method = "app.version.upgrade";
        string requestvc;

        /// <summary>
        /// This field is static, so every instance shares it. The most recently constructed task
        /// sets it, and OnWork logs that value.
        /// </summary>
        public static string language;

        private List<ModuleUpgradeInfo> upgradeInfos;
        string strResponse;

        string appId;
        string sku;
        Dictionary<string, string> moduleIdVer;
        /// <summary>
        /// Only ever set to true and never reset. Once any response marks an upgrade, IsAutoUpgrade
        /// stays true for this instance.
        /// </summary>
        bool isAutoUpgrade;
        /// <summary>
        /// True writes the parsed module list through RecordFileHelper. False keeps it in
        /// upgradeInfos, which otherwise stays null.
        /// </summary>
        bool isSaveResponse = false;
        int timeoutSec = 0;

        /// <summary>
        /// Copies moduleId2Ver, so later changes the caller makes don't reach this task. Parameters
        /// are added in this order: method, app_id, sku_type, lang, module_id. Signing sorts them
        /// by name, so that order does not affect the hash. module_id carries the whole map as
        /// indented JSON text.
        /// </summary>
        public WASNewUpgradeTask(string appId, string lang, string sku, Dictionary<string, string> moduleId2Ver,  int timeoutSec, bool isSaveResponse, bool autofingerprint = true, bool autotimestamp = true)
        {
            this.baseUrl = Const.UrlWasApiBase;
            this.autofingerprint = autofingerprint;
            this.autotimestamp = autotimestamp;
            this.isSaveResponse = isSaveResponse;

            this.parameters = new List<RequestParameter>();
            this.moduleIdVer = new Dictionary<string, string>(moduleId2Ver);
            this.appId = appId;
            this.sku = sku;
            this.parameters.Add(new RequestParameter("method", method));
            this.parameters.Add(new RequestParameter("app_id", appId));
            this.parameters.Add(new RequestParameter("sku_type", sku));
            this.parameters.Add(new RequestParameter("lang", lang));
            language = lang;

            string sModule = JsonConvert.SerializeObject(moduleId2Ver, Formatting.Indented);

            parameters.Add(new RequestParameter("module_id", sModule));
        }

        /// <summary>
        /// Returns true only when CheckResponse2 accepts the reply, and logs a Success or Fail
        /// tracking event either way. Modules missing from helper.ProductsPidAndName are skipped
        /// without being checked.
        /// </summary>
        protected override bool OnWork(object workUserState)
        {
            StepCount = 2;
            AutoTimestampAndFingerPrint();
            IncStep();

            // Two more progress steps are reserved for the upgrade check.
            StepCount += 2;

            UpgradeWasHelpers helper = new UpgradeWasHelpers();
            List<UpgradeParams> uParams = new List<UpgradeParams>();
            Dictionary<string, string> PidAndName = new Dictionary<string, string>();

            // Loaded as module name to (SKU to product id). Every module found in
            // ProductsPidAndName is then looked up here.
            Dictionary<string, Dictionary<string, string>> PidDict = UpgradeWasHelpers.ReadPidConfigFileToJson("PidConfig.cfg");
            Trace.WriteLine("--------------------- Language = " + language);

            Trace.WriteLine("--------------------- Sku = : " + sku);
            Trace.WriteLine("Query the number of updated products : " + moduleIdVer.Count);

            foreach (KeyValuePair<string, string> moduleId in moduleIdVer) //遍历 moduleIdVer
            {

                string AppName = moduleId.Key;
                Trace.WriteLine(" app name is : " + AppName);
                if (helper.ProductsPidAndName.ContainsKey(AppName))
                {

                    UpgradeParams upgradeParam = helper.ProductsPidAndName[AppName];
                    Dictionary<string, string> skuAndPids = PidDict[AppName];
                    if (skuAndPids.ContainsKey(sku))
                    {
                        // Pid comes from this SKU map, and Version comes from the installed
                        // version passed to the constructor.
                        upgradeParam.Pid = skuAndPids[sku];
                    }
                    else
                    {
                        Trace.WriteLine(" The sku  not found : " + sku);
                        // An unknown SKU falls back to the "sku-ween" entry. For example, SKU
                        // "pro" with the map {"sku-ween":"P1"} yields Pid P1.
                        upgradeParam.Pid = skuAndPids["sku-ween"];

                    }
                    upgradeParam.Version = moduleId.Value;
                    uParams.Add(upgradeParam);
                    // Maps product id back to module name, so CheckResponse2 can match each update
                    // file, which is keyed by pid, to its module. Two modules with the same pid
                    // would make Add throw.
                    PidAndName.Add(upgradeParam.Pid, moduleId.Key);
                    Trace.WriteLine("   Name    : " + upgradeParam.Name);
                    Trace.WriteLine("   Pid     : " + upgradeParam.Pid);
                    Trace.WriteLine("   Version : " + upgradeParam.Version);
                }
            }

            // One synchronous call checks all of the collected modules together.
            MultiUpgradeResult response = UpgradeWasHelpers.CheckUpgradeMultiSync(uParams);
            bool bRet = CheckResponse2(response, PidAndName);
            if (bRet)
            {
                UpgradeGATracker.Instance.TrackEvent("Update_Behaviour", "ToolkitCheckedUpdate", "Success");
                return bRet;
            }
            UpgradeGATracker.Instance.TrackEvent("Update_Behaviour", "ToolkitCheckedUpdate", "Fail");
            return bRet;
        }

        /// <summary>
        /// Errcode "0" means success. Any other code is converted to an int into ErrorCode, with
        /// Errmsg as ErrorText, and the method returns false. A non-numeric code would make
        /// Convert.ToInt32 throw.
        /// </summary>
        protected virtual bool CheckResponse2(MultiUpgradeResult response, Dictionary<string, string> pidAndName)
        {
            bool bRet = false;
            Trace.WriteLine(response, "AppNewUpgradeTask.CheckResponse");
            if (response.Errcode == "0")
            {
                Dictionary<string, UpgradeResult> Result = response.Result;
                string getJson = "[";
                // DownloadParamsDict is static and shared. It is cleared first so entries from an
                // earlier check are dropped before this response's modules are added under their
                // module names.
                UpgradeWasHelpers.DownloadParamsDict.Clear();
                foreach (KeyValuePair<string, UpgradeResult> upgradeRes in Result)
                {
                    // A result with no download path has no update file and is only logged.
                    if (string.IsNullOrEmpty(upgradeRes.Value.Result.Path))
                    {
                        Trace.WriteLine(upgradeRes, "AppNewUpgradeTask.CheckResponse");
                        continue;
                    }
                    // The file at Path is read as JSON. Its pid selects the module name through
                    // pidAndName, and moduleIdVer supplies the installed version.
                    CheckUpgradeFile upgradeFile = UpgradeWasHelpers.ReadCheckUpgradeFileToJson(upgradeRes.Value.Result.Path);
                    string moduleid = pidAndName[upgradeFile.pid];
                    DownloadParams DownloadParam = new DownloadParams
                    {
                        Path = upgradeRes.Value.Result.Path,
                        Pid  = upgradeFile.pid,
                        Version = moduleIdVer[pidAndName[upgradeFile.pid]],
                        LocadPath = upgradeFile.ok_path,
                    };
                    UpgradeWasHelpers.DownloadParamsDict.Add(moduleid, DownloadParam);

                    UpgradeFileParamOld oldParam = UpgradeWasHelpers.NewParam2OldParam(moduleid, upgradeFile);
                    
                    // The array text is built by hand: each record's toString output is followed
                    // by a comma, and the closing bracket is added after the loop.
                    getJson = getJson + oldParam.toString() + ",";

                    // Needupgrade "1" on any result sets isAutoUpgrade. Other values leave the
                    // flag unchanged.
                    if (upgradeRes.Value.Result.Needupgrade == "1")
                    {
                        isAutoUpgrade = true;
                    }
                }

                // Writes UpgradeParams.cfg under the app-id folder. The bool argument is true only
                // when exactly one module was queried.
                UpgradeWasHelpers.writeUpgradeParamsJson(Path.Combine(RecordFileHelper.AppIdPath, "UpgradeParams.cfg"), (moduleIdVer.Count == 1));
				
                getJson = getJson + "]";

                JArray module = JArray.Parse(getJson);

                if (module != null)
                 {
                    if (this.isSaveResponse)
                    {
                        try
                        {
                            RecordFileHelper.WriteWebModuleUpdatedInfo(module);
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine(ex, "AppNewUpgradeTask.CheckResponse.Exception");
                            // A write failure returns false, so the whole check is reported as
                            // failed even though DownloadParamsDict and the upgrade file were
                            // already updated.
                            return false;
                        }
                    }
                    else
                    {

                        // Each record binds to ModuleUpgradeInfo by its snake_case field names.
                        this.upgradeInfos = module.ToObject<List<ModuleUpgradeInfo>>();
                    }

                }
                bRet = true;
            }
            else
            {
                ErrorCode = Convert.ToInt32(response.Errcode);
                ErrorText = response.Errmsg;
                bRet = false;
            }
            return bRet;
        }


        /// <summary>
        /// Parses a raw JSON reply. DateParseHandling.None keeps date-like strings as plain strings
        /// while parsing. An "error" object sets ErrorCode and ErrorText and returns false.
        /// Otherwise the JObject overload decides the result.
        /// </summary>
        protected virtual bool CheckResponse(string response)
        {
            bool bRet = false;

            Trace.WriteLine(response, "AppNewUpgradeTask.CheckResponse");

            var setting = new JsonSerializerSettings();
            setting.DateTimeZoneHandling = DateTimeZoneHandling.Utc;
            setting.DateFormatHandling = DateFormatHandling.IsoDateFormat;
            setting.DateParseHandling = DateParseHandling.None;
            bool hasTried = false;

            JObject jsonResult = null;
            while (true)
            {
                try
                {
                    jsonResult = (JObject)JsonConvert.DeserializeObject(response, setting);
                    break;
                }
                catch (Exception ex)
                {
                    ErrorText = ex.Message;
                    Trace.WriteLine(ex, "AppNewUpgradeTask.CheckResponse.Exception");
                    if (!hasTried)
                    {
                        // Only one retry is made, and only for text that starts with "{" but
                        // doesn't end with "}". Everything after the last "}" is cut, so
                        // {"a":1}xyz becomes {"a":1}. Because hasTried is set first, a second
                        // failure breaks out with jsonResult null, which makes the method return
                        // false.
                        if (response.StartsWith("{", StringComparison.Ordinal) && !response.EndsWith("}", StringComparison.Ordinal))
                        {
                            //some result has some ex,data in it,we should remove it by checking by last } character
                            hasTried = true;
                            int lastIndex = response.LastIndexOf("}");
                            // LastIndexOf returns -1 when there is no "}" at all, and in that case
                            // no retry is made.
                            if (lastIndex > 0)
                            {
                                response = response.Substring(0, lastIndex + 1);
                                continue;
                            }
                        }
                    }
                    break;
                }
            }
                        
            
            if (jsonResult != null)
            {
                var err = (JObject)jsonResult["error"];
                if (err != null)
                {
                    ErrorCode = Convert.ToInt32(err["code"]);
                    ErrorText = err["msg"].ToString();
                    bRet = false;
                }
                else
                {
                    bRet = CheckResponse(jsonResult);
                }
            }

            return bRet;
        }
        /// <summary>
        /// Always returns true. A missing or non-array "modules" value is skipped, and any non-zero
        /// "is_upgrade" sets isAutoUpgrade.
        /// </summary>
        protected virtual bool CheckResponse(JObject jresponse)
        {
            JArray module = jresponse["modules"] as JArray;
            if (module != null)
            {
                if (this.isSaveResponse)
                {
                    RecordFileHelper.WriteWebModuleUpdatedInfo(module);
                }
                else
                {
                    this.upgradeInfos = module.ToObject<List<ModuleUpgradeInfo>>();
                }

            }
            if (jresponse["is_upgrade"] != null)
            {
                int is_upgrade = jresponse.Value<int>("is_upgrade");
                if (is_upgrade != 0)
                {
                    isAutoUpgrade = true;
                }
            }
            return true;
        }

        /// <summary>
        /// Appends the buffer as UTF-8 and reports size*nmemb bytes as consumed. For example, size
        /// 1 and nmemb 512 returns 512.
        /// </summary>
        private int OnGetWriteData(byte[] buf, int size, int nmemb, object extraData)
        {
            this.strResponse += Encoding.UTF8.GetString(buf);
            return size * nmemb;
        }

        /// <summary>
        /// Uses culture-invariant comparison, not ordinal, so the order can differ from a plain
        /// character-code order.
        /// </summary>
        static int ParamComparer(JProperty a, JProperty b)
        {
            return string.Compare(a.Name, b.Name, StringComparison.InvariantCulture);
        }

        public bool IsAutoUpgrade
        {
            get { return isAutoUpgrade; }
        }

        public List<ModuleUpgradeInfo> UpgradeInfos
        {
            get { return upgradeInfos; }
        }

        /// <summary>
        /// Signs the parameters before building the URL. Each call to AutoTimestampAndFingerPrint
        /// appends new timestamp, key and vc parameters to the list.
        /// </summary>
        public string BuildRequestUrl()
        {
            AutoTimestampAndFingerPrint();
            int postCount, fileCount;
            return BuildRequestUrl(out postCount, out fileCount);
        }

        /// <summary>
        /// Only non-POST parameters go into the query string. Each name and value is
        /// percent-escaped, the pairs are joined with "&amp;", and they are appended directly after
        /// baseUrl, whose default ends in "?". POST parameters are only counted, and each non-empty
        /// file parameter also adds one progress step.
        /// </summary>
        protected string BuildRequestUrl(out int postCount, out int fileCount)
        {
            var sb = new StringBuilder();
            sb.Append(baseUrl);
            int paramCount = 0;
            postCount = 0;
            fileCount = 0;
            foreach (var p in parameters)
            {
                if (!p.Post)
                {
                    if (paramCount > 0)
                        sb.Append('&');
                    sb.AppendFormat("{0}={1}", Uri.EscapeDataString(p.Name), Uri.EscapeDataString(Convert.ToString(p.Value)));
                    paramCount++;
                }
                else
                {
                    postCount++;
                    var fp = p as RequestFileParameter;
                    if (fp != null && !fp.IsEmpty)
                    {
                        fileCount++;
                        IncStepCount();
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Order matters here. The timestamp is added before sorting, so it is included in the
        /// signature. key and vc are added after hashing, so neither is part of the hashed text.
        /// The hash is MD5 over key, then the sorted parameters as one JSON object, then
        /// fingerprint.
        /// </summary>
        protected void AutoTimestampAndFingerPrint()
        {
            if (this.autotimestamp)
            {
                long epoch = Helpers.DateTimeUtils.ToEpoch(OnlineDateTime.UtcNow);
                parameters.Add(new RequestParameter("timestamp", epoch.ToString()));
            }
            if (this.autofingerprint)
            {
                parameters.Sort(ParamComparer);

                var sb = new StringBuilder();
                sb.Append(key);
                SerializeParameters(parameters, sb);

                sb.Append(fingerprint);

                string vc = HashHelper.ComputeMD5(sb.ToString(), Encoding.UTF8);
                ///vc为客户端生成的值，服务器端会自己产生一个校验值
                this.requestvc = vc;
                if (sendkeyparam)
                {
                    parameters.Add(new RequestParameter("key", key));
                }
                parameters.Add(new RequestParameter("vc", vc));
            }
        }
        void SerializeParameters(IList<RequestParameter> properties, StringBuilder builder)
        {
            builder.Append("{");
            int ijop = 0;
            foreach (RequestParameter p in properties)
            {
                // Empty parameters and parameters holding JSON null are left out, and commas go
                // only between the included ones. For example, a, null b, c gives {a,c}.
                if (!p.IsEmpty && p.Value.Type != JTokenType.Null)
                {
                    if (ijop > 0)
                        builder.Append(',');
                    builder.Append(p.ToString(Formatting.None));
                    ijop++;
                }
            }
            builder.Append("}");
        }
        

    }

     /// <summary>
     /// Public snake_case fields let Json.NET's ToObject fill each instance from a module record's
     /// property names.
     /// </summary>
     [Serializable]
    public class ModuleUpgradeInfo
    {
        //输出产品更新信息
        public string version_id;
        public string module_id;
        public string module_name;
        public string module_version_code;
        public string module_version_name;
        public string download_site;
        public string file_md5;
        public long file_size;
        public string file_ext;
        public string module_whatsnew;
        public string module_whatsnew_html;
        public DateTime release_date;
        public int force_upgrade;
        public string force_condition;
        //扩展，用于保存其他的静默安装参数
        public string installArguments;
        public bool isInstalled;
    }

    
}
