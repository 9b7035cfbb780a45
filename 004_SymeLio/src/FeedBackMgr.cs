/*
 * Obtains a client access token for the feedback service, uses it to load a product-specific
 * dynamic form and a temporary storage credential, and submits support tickets with an optional
 * zipped log attachment. The single shared instance keeps the token, its fetch time, the
 * credential and the form in fields. Each request runs in an AsyncTask whose work delegate stores
 * the result and whose completion delegate passes it to the caller's callback. Init must run
 * first: it fills product id, version and language and starts the token request, whose completion
 * chains the form and credential fetches. Log uploads go through FeedbackLogUploader.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Net;
using System.Linq;
using System.Collections.Specialized;
using ZALRELIN.Device;
using ZALRELIN.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Aliyun.OSS;

namespace SymeLio
{
    public class FeedBackMgr
    {
        /// <summary>
        /// Product id and version come from Program in Init and are sent as request headers and
        /// stamped onto tickets; they stay 0 and null until Init runs.
        /// </summary>
        int productID;
        string prodcutVersion;
        private static FeedBackMgr instance;
        private UserTokenInfo userTokenInfo; //当前用户的授权
        /// <summary>
        /// Environment.TickCount in milliseconds at the last successful token parse;
        /// ChekAccessTockenValid measures the token's age from it.
        /// </summary>
        private long GetAccess_tokenTime; //获取授权成功时的时间 帮助判断是否有效
        private const string attachmentPathStr = @"log";
        /// <summary>
        /// Defaults to the "log" folder beside the executable; CreateZipFile zips this directory's
        /// contents.
        /// </summary>
        private string attachmentPath = Path.Combine(Application.StartupPath, attachmentPathStr);
        /// <summary>
        /// Filled by GetAliCredentialInfo; SubmitTicketData takes the upload directory, region,
        /// bucket and key material for the attachment from it.
        /// </summary>
        private AliSTSInfo aliCredentialInfo; //当前用户当前种类的临时凭证
        private string lang;
        /// <summary>
        /// Created in the constructor, so it is already ticking before Init is called.
        /// </summary>
        private System.Threading.Timer refreshTocken; //刷新时间
        /// <summary>
        /// Stored by the first Init call and handed to GetDynamicFormData once the first usable
        /// token arrives.
        /// </summary>
        private EventHandler getDynimicCompleteCallBack;
        /// <summary>
        /// Cached form from GetDynamicFormData; once non-null, the token completion no longer
        /// refetches it, and later Init calls return it directly.
        /// </summary>
        private DynamicForm dynamicForm;
        /// <summary>
        /// Guards Init so the setup and the token request run only on the first call.
        /// </summary>
        private bool inited = false;
        private FeedBackMgr()
        {
            // Fires first after 1800 ms and then every 1800 ms; when the token has outlived its
            // lifetime, the current access token is sent as the refresh_token of a new request.
            // While no token exists the check reports valid, so nothing is requested.
            this.refreshTocken = new System.Threading.Timer((sender) =>
            {
                if (!ChekAccessTockenValid())
                {
                    GetUserAccessToken(this.userTokenInfo.data.access_token);
                }
            }, null, 1800, 1800);
        }
        #region Member
        /// <summary>
        /// Created lazily on first access and then reused, so every caller shares the same token,
        /// credential and form.
        /// </summary>
        public static FeedBackMgr Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new FeedBackMgr();
                }
                return instance;
            }
        }
        /// <summary>
        /// Maps the three-letter code in Program.lang to the language id used in the form request,
        /// e.g. "CHS" gives "zh-cn"; "PTG" and "BAR" both map to "br".
        /// </summary>
        string GetLangID()
        {
            Dictionary<string, string> DicLanToUserLanID = new Dictionary<string, string>();
            DicLanToUserLanID.Add("ENG", "en");
            DicLanToUserLanID.Add("DEU", "de");
            DicLanToUserLanID.Add("ESP", "es");
            DicLanToUserLanID.Add("FRA", "fr");
            DicLanToUserLanID.Add("ITA", "it");
            DicLanToUserLanID.Add("NLD", "nl");
            DicLanToUserLanID.Add("PTG", "br");
            DicLanToUserLanID.Add("BAR", "br");
            DicLanToUserLanID.Add("JPN", "jp");
            DicLanToUserLanID.Add("RUS", "ru");
            DicLanToUserLanID.Add("CHS", "zh-cn");
            DicLanToUserLanID.Add("CHT", "zh-tw");
            DicLanToUserLanID.Add("ARA", "ar");
            DicLanToUserLanID.Add("KOR", "ko");
            DicLanToUserLanID.Add("IDN", "id");
            string strLan = "en";
            DicLanToUserLanID.TryGetValue(Program.lang, out strLan);
            return strLan;
        }
        /// <summary>
        /// Only the first call does the setup and starts the token request; the form fetch follows
        /// from its completion, so the stored callback fires only after the form request finishes,
        /// and not at all if no usable token arrives. Later calls skip all network work and invoke
        /// the callback at once with the cached form, which is still null if the first fetch has
        /// not completed or failed. Exceptions are logged, not rethrown.
        /// </summary>
        public void Init(EventHandler getDynimicCompleteCallBack = null)
        {
            try
            {
                if (!inited)
                {
                    inited = true;
                    this.productID = Program.pid;
                    this.prodcutVersion = Program.version;
                    this.lang = GetLangID();
                    this.getDynimicCompleteCallBack = getDynimicCompleteCallBack;
                    GetUserAccessToken();
                }
                else
                {
                    if (getDynimicCompleteCallBack != null)
                    {
                        getDynimicCompleteCallBack(null, new DynamicFormEventArgs(dynamicForm));
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.Write(ex);
            }
        }
        public event System.Action<bool> OnUploadCompleted;
        /// <summary>
        /// Runs FeedbackLogUploader.Call in the work delegate and raises OnUploadCompleted with its
        /// result from the completion delegate, so subscribers learn only success or failure.
        /// </summary>
        public void UploadLogs(FeedbackLogUploaderParams aParams)
        {
            bool bResult = true;
            string log_address = "";
            new AsyncTask(delegate (AsyncTask Sender, object obj)
            {
                FeedbackLogUploader uploader = new FeedbackLogUploader();
                bResult = uploader.Call(aParams);
                log_address = uploader.log_url;
                return false;
            }, null, delegate(object Sender, SyncCompletedEventArgs e)
            {
                if (OnUploadCompleted != null)
                {
                    OnUploadCompleted(bResult);
                }
                return;
            }, null).Start();
        }
        /// <summary>
        /// Posts a client_credentials grant as form fields, adding refresh_token only when one is
        /// given; the headers identify the app, client and product. A successful reply replaces
        /// userTokenInfo and restamps the fetch time; on failure the error is logged and the
        /// previous token stays.
        /// </summary>
        public void GetUserAccessToken(string refresh_token = "", EventHandler completeCallBack = null)
        {
            new AsyncTask(delegate (AsyncTask Sender, object obj)
            {
                string appSecret = Program.secrect;
                string appKey = Program.appKey;


                NameValueCollection nvcUserToken = new NameValueCollection();
                nvcUserToken.Add("grant_type", "client_credentials");
                nvcUserToken.Add("app_secret", appSecret);
                if (!string.IsNullOrEmpty(refresh_token))
                {
                    nvcUserToken.Add("refresh_token", refresh_token);
                }
                using (WebClient client = new WebClient())
                {
                    client.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    client.Headers.Add("X-App-Key", appKey);
                    client.Headers.Add("X-Client-Type", "1");
                    client.Headers.Add("X-Client-Sn", Program.clientSign);
                    client.Headers.Add("X-Prod-Id", productID.ToString());
                    client.Headers.Add("X-Prod-Ver", prodcutVersion);
                    try
                    {
                        using (StreamReader sr = new StreamReader(new MemoryStream(client.UploadValues(WSIDConst.apiGetAccessTokenURL, nvcUserToken)), Encoding.UTF8))
                        {
                            string strRes = sr.ReadToEnd();
                            userTokenInfo = JsonConvert.DeserializeObject<UserTokenInfo>(strRes);
                            // Stamped after parsing, so the token's age counts from receipt of the
                            // reply.
                            GetAccess_tokenTime = Environment.TickCount;
                        }
                    }
                    catch (WebException wex)
                    {
                        Loger.Write(wex);
                    }
                    catch (Exception ex)
                    {
                        Loger.Write(ex);
                    }
                }
                return false;
            }, null, delegate(object Sender, SyncCompletedEventArgs e)
            {
                // The caller's callback gets the token first, possibly null; then the form is
                // fetched only if none is cached and a non-empty access token exists, and the
                // credential only if none is held yet.
                if (completeCallBack != null)
                {
                    completeCallBack(null, new UserTokenEventArgs(userTokenInfo));
                }

                if (dynamicForm == null)
                {
                    if (userTokenInfo != null && userTokenInfo.data != null && !string.IsNullOrEmpty(userTokenInfo.data.access_token))
                    {
                       
                            GetDynamicFormData(userTokenInfo.data.access_token, productID, lang, getDynimicCompleteCallBack);
                    }
                }
                if (aliCredentialInfo == null)
                {
                    // GetAliCredentialInfo returns at once when no token has ever been parsed, so
                    // a failed first request leaves the credential empty.
                    GetAliCredentialInfo("rw");
                }
                return;
            }, null).Start();
        }
        /// <summary>
        /// Compares the milliseconds since the fetch with expires_in seconds: with expires_in 7200
        /// the token counts as valid until 7,200,000 ms have passed. No token, or a reply without
        /// data, counts as valid, which keeps the refresh timer idle.
        /// </summary>
        public bool ChekAccessTockenValid()
        {
            if (userTokenInfo == null || userTokenInfo.data == null) return true;
            if (Environment.TickCount - GetAccess_tokenTime > userTokenInfo.data.expires_in * 1000)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Requests temporary storage credentials with a bearer token; op is formatted into the
        /// credential URL, and the parsed reply replaces aliCredentialInfo. On failure the previous
        /// credential stays and the callback receives it.
        /// </summary>
        public void GetAliCredentialInfo(string op = "rw",EventHandler completeCallBack=null)
        {
            if (userTokenInfo == null) return;
            new AsyncTask(delegate (AsyncTask Sender, object obj)
            {
                using (WebClient client = new WebClient())
                {
                    try
                    {
                        client.Headers.Add("Content-Type", "application/json");
                        client.Headers.Add("Authorization", string.Format("Bearer {0}", userTokenInfo.data.access_token));
                        string ApiAliSTS = string.Format(WSIDConst.apiGetAliCredentialURL, op);
                        using (StreamReader sr = new StreamReader(new MemoryStream(client.DownloadData(ApiAliSTS)), Encoding.UTF8))
                        {
                            string strRes = sr.ReadToEnd();
                            aliCredentialInfo = JsonConvert.DeserializeObject<AliSTSInfo>(strRes);
                        }
                    }
                    catch (WebException wex)
                    {
                        Loger.Write(wex);
                    }
                    catch (Exception ex)
                    {

                        Loger.Write(ex);
                    }
                }
                return false;
            }, null, delegate (object Sender, SyncCompletedEventArgs e)
            {
                if (completeCallBack != null)
                {
                    completeCallBack(null, new AliSTSEventArgs(aliCredentialInfo));
                }
                return;
            }, null).Start();
        }
        /// <summary>
        /// Uses the product id and version set by Init, so Init must have run first.
        /// </summary>
        public Ticket CreateTicket(string title, string content, string email)
        {
            Ticket ticket = new Ticket(title, content, email, "",productID,prodcutVersion);
            return ticket;
        }
        /// <summary>
        /// A null ticket is ignored without calling the callback. The token must already be loaded;
        /// when Attachment is set the credential must be too, because the log folder is zipped,
        /// recorded on the ticket under a key inside the credential's upload directory and uploaded
        /// with the temporary credential before the ticket is posted.
        /// </summary>
        public void SubmitTicketData(Ticket ticket, EventHandler completeCallBack = null)
        {
            if (ticket == null) return;
            bool bResult = true;
            new AsyncTask(delegate (AsyncTask Sender, object obj)
            {
                string access_token = userTokenInfo.data.access_token;
                if (this.Attachment)
                {
                    string zipFile = CreateZipFile();
                    string fileKey = Path.Combine(aliCredentialInfo.data.upload_dir, Path.GetFileName(zipFile));
                    FileInfo fileInfo = new FileInfo(zipFile);
                    // The attachment is recorded on the ticket before, and regardless of, the
                    // upload.
                    ticket.AddAttachment(fileKey, Path.GetFileName(zipFile), fileInfo.Length, "zip", "", aliCredentialInfo.data.region, aliCredentialInfo.data.bucket);
                    RemoteFeedBackHelper helper = RemoteFeedBackHelper.CreateInstance();
                    if (helper != null)
                    {
                        helper.UploadAttachment(zipFile, aliCredentialInfo.data.bucket, aliCredentialInfo.data.access_key_id, aliCredentialInfo.data.access_key_secret, aliCredentialInfo.data.security_token, fileKey, false);
                    }
                    
                }
                using (WebClient client = new WebClient())
                {
                    try
                    {
                        client.Headers.Add("Content-Type", "application/json");
                        client.Headers.Add("Authorization", string.Format("Bearer {0}", access_token));
                        Loger.WriteLine(ticket.ToString(), LogLevel.LOG_INFO);
                        // The ticket JSON is posted; success means the reply's "code" field reads
                        // "0".
                        string response = client.UploadString(WSIDConst.ApiTicketBaseUrl, "Post", ticket.ToString());
                         Loger.WriteLine(response, LogLevel.LOG_DEBUG);
                        JObject tJsonObject = JObject.Parse(response);
                        if (tJsonObject != null)
                        {
                            bResult = tJsonObject["code"].ToString() == "0";
                            return bResult;
                        }
                    }
                    catch (WebException strMessage)
                    {
                        Loger.Write(strMessage);
                    }
                    catch (Exception ex)
                    {
                        Loger.Write(ex);
                    }
                }
                // Reached on any exception or unparsable reply, so the callback reports false.
                bResult = false;
                return false;
            }, null, delegate(object Sender, SyncCompletedEventArgs e)
            {
                if (completeCallBack != null)
                {
                    completeCallBack(null, new SubmitTicketEventArgs(bResult));
                }
                return;
            }, null).Start();
        }
        /// <summary>
        /// Downloads the form for the product and language with a bearer token and caches it in
        /// dynamicForm, which DynamicFormData exposes and later Init calls return.
        /// </summary>
        public void GetDynamicFormData(string bearerToken, int product_id,string lang="en", EventHandler completeCallBack = null)
        {
            new AsyncTask(delegate (AsyncTask Sender, object obj)
            {
                using (WebClient client = new WebClient())
                {
                    try
                    {
                        client.Headers.Add("Content-Type", "application/json");
                        client.Headers.Add("Authorization", string.Format("Bearer {0}", bearerToken));
                        // A language of "zh" is sent as an empty value in the URL.
                        if (lang == "zh")
                        {
                            lang = "";
                        }
                        string url = string.Format(WSIDConst.ApiDynamicBaseUrl, product_id, lang); 
                        using (StreamReader sr = new StreamReader(new MemoryStream(client.DownloadData(url
                            ))
                            , Encoding.UTF8))
                        {
                            string strRes = sr.ReadToEnd();
                            dynamicForm = JsonConvert.DeserializeObject<DynamicForm>(strRes);
                        }
                    }
                    catch (WebException wex)
                    {
                        Loger.Write(wex);
                    }
                    catch (Exception ex)
                    {
                        Loger.Write(ex);
                    }
                }
                return false;
            }, null, delegate (object Sender, SyncCompletedEventArgs e)
            {
                if (completeCallBack != null)
                {
                    completeCallBack(null, new DynamicFormEventArgs(dynamicForm));
                }
                return;
            }, null).Start();
        }
        /// <summary>
        /// Copies the attachment folder into its own "zip" subfolder, collects every file there
        /// recursively except .dmp and .sh, and zips them into a GUID-named archive in the
        /// attachment folder. Returns an empty string when the path is empty or the copy fails, and
        /// the archive path even when no file qualified and nothing was written.
        /// </summary>
        private string CreateZipFile()
        {
            string strZipName = string.Empty;
            string strCopyFilePath = string.Empty;
            if (!string.IsNullOrEmpty(attachmentPath))
            {
                string strTempPath = Path.Combine(attachmentPath, "zip");
                if (CommonFunction.CopyDirIntoDestDirectory(attachmentPath, strTempPath, true))
                {
                    string[] fileNames = Directory.GetFiles(strTempPath, "*.*", SearchOption.AllDirectories);
                    strCopyFilePath = Path.Combine(attachmentPath, string.Format("{0}.zip", Guid.NewGuid().ToString()));
                    List<string> FileList = new List<string>();
                    foreach (string item in fileNames)
                    {
                        string ext = Path.GetExtension(item);
                        if (string.Equals(ext, ".dmp", StringComparison.OrdinalIgnoreCase) || string.Equals(ext, ".sh", StringComparison.OrdinalIgnoreCase))
                        {
                            continue;   //dmp 与 sh 不需要上传
                        }
                        FileList.Add(item);
                    }
                    if (FileList.Count > 0)
                    {
                        ZipHelper.ZipFileList(FileList.ToArray(), strCopyFilePath);
                    }
                }
            }
            return strCopyFilePath;
        }
        #endregion


        public DynamicForm DynamicFormData
        {
            get { return dynamicForm; }
        }

        /// <summary>
        /// When true, SubmitTicketData zips and uploads the log folder with the ticket.
        /// </summary>
        public bool Attachment { get; set; }

        /// <summary>
        /// The folder CreateZipFile reads; setting it changes what gets attached.
        /// </summary>
        public string AttachmentPath
        {
            get { return attachmentPath; }
            set { attachmentPath = value; }
        }


    }
}
