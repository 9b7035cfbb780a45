/*
 * Sends a product feedback or error report, either through a native SMTP library or, when the SMTP
 * login fails, as an HTTP form post with an optional zipped attachment. A public entry point
 * stores the message details in instance fields and starts an asynchronous download of a settings
 * document. When the download completes, the XML is parsed into encoded host, user, password and
 * port fields, which Login decodes before connecting. SendMail then picks the delivery path,
 * builds the subject, sends, and reports the outcome through the SendEmailComplete event. Because
 * the whole flow runs through shared fields, they must be set before CheckUrl starts the download.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Xml;
using System.Net;
using System.Text;
using System.Diagnostics;
using ZALRELIN.Domain;
using ZALRELIN.Common;

namespace SymeLio
{
    public class FeedBackToCBS
    {
        #region fields
        /// <summary>
        /// Every native import below binds to this library name; it is resolved at the first call,
        /// so a missing DLL surfaces as an exception from that call rather than at construction.
        /// </summary>
        private const string DllPath = @"VanMail.dll";

        //静态变量，初始化的时候赋值，发送邮件的时候不赋值，确保数据一致
        static string[] databaseSourcefield = { "client:contact", "client:error", " client:tips" };
        /// <summary>
        /// Parallel arrays indexed in FeedbackState order: 0 Feedback, 1 ProductError, 2 Tips.
        /// GeneratedMailHeaders reads the same index from both, so they must keep the same length
        /// and order.
        /// </summary>
        static string[] cbsShowEffect = { "Contact from product", "Error from product", "Tips from product" };
        /// <summary>
        /// Filled as user mail, product id, source field and display text; for example "u", 7 and
        /// Feedback give "T#u#7#client:contact#Contact from product".
        /// </summary>
        const string FormatSubject = "T#{0}#{1}#{2}#{3}";
        /// <summary>
        /// hostName, userName, password and port arrive encoded from ParseXml and are replaced with
        /// their decoded form inside Login.
        /// </summary>
        string hostName = string.Empty;
        string userName = string.Empty;
        string password = string.Empty;
        string userMail = string.Empty;
        string content = string.Empty;
        string affixPath = string.Empty;
        /// <summary>
        /// Paths built by PostMailFile: the copy folder under the attachment directory and the
        /// Log.zip archive beside it.
        /// </summary>
        string zipFile = string.Empty;
        string zipTmpPath = string.Empty;
        string cbsMail = string.Empty;
        /// <summary>
        /// Chooses which files PostMailFile packs: Snapshot keeps .png files, Log keeps every other
        /// file, and All keeps all of them; the short SendMailToCBS overload uses Log.
        /// </summary>
        SendType sendType = SendType.All;
        string port = string.Empty;
        /// <summary>
        /// XOR key applied by AutoCode one character per position, repeated along the value.
        /// </summary>
        private static string key = "YOUR_XOR_KEY";
        public delegate void SendEmailHandler(bool success);
        /// <summary>
        /// Backing delegate for SendEmailComplete; it is invoked at the end of SendMail with the
        /// final result.
        /// </summary>
        private SendEmailHandler sendEmailComplete;
        WebClient webClient;
        /// <summary>
        /// Settings endpoint fetched by CheckUrl; its XML reply supplies the SMTP host, user,
        /// password and port.
        /// </summary>
        string urlPath = ServerSetting.Base(@"http://api.vendor.example/") + "interface.php?m=smtpinfo";
        /// <summary>
        /// Form-post endpoint used by PostMailFile when the SMTP login does not succeed.
        /// </summary>
        string postUrl = ServerSetting.Base(@"http://srv1.mailrelay.example/") + "action.php?m=fwEmail";

        int pId;
        FeedbackState feedSate;
        /// <summary>
        /// Set only by SendFailLog and not reset anywhere in this class; while it is true, the SMTP
        /// path uses domain as the subject and adds no attachment.
        /// </summary>
        bool downloadErrorReport = false;
        string domain = string.Empty;

        #endregion
        #region External functions
        //登录邮箱
        [DllImport(DllPath)]
        static extern int Login([MarshalAs(UnmanagedType.BStr)]string mailServer,
            [MarshalAs(UnmanagedType.BStr)]string userName, [MarshalAs(UnmanagedType.BStr)]string password
            , int nPort);
        //添加发送地址
        [DllImport(DllPath)]
        static extern void SetAddress([MarshalAs(UnmanagedType.BStr)]string userMail,
            [MarshalAs(UnmanagedType.BStr)]string cbsMail);

        [DllImport(DllPath)]
        static extern void RemoveAllAffix();

        [DllImport(DllPath)]
        static extern bool AddAffixPath([MarshalAs(UnmanagedType.BStr)]string affixPath);

        [DllImport(DllPath)]
        static extern void SetMail([MarshalAs(UnmanagedType.BStr)]string subject, [MarshalAs(UnmanagedType.BStr)]string content);

        /// <summary>
        /// Returns a status code; SendMail treats negative values as failure, except -6, which it
        /// counts as success.
        /// </summary>
        [DllImport(DllPath)]
        static extern int Send();
        #endregion
        #region Event
        /// <summary>
        /// Explicit add and remove store subscribers in sendEmailComplete, which SendMail reads
        /// directly.
        /// </summary>
        public event SendEmailHandler SendEmailComplete
        {
            add { sendEmailComplete += value; }
            remove { sendEmailComplete -= value; }
        }
        #endregion
        #region private Function
        /// <summary>
        /// Returns false without connecting when no hostname was received, and also returns false
        /// when the native Login reports a negative code.
        /// </summary>
        private bool Login()
        {
            if (string.IsNullOrEmpty(hostName))
            {
                return false;
            }
            // Each field is overwritten with its decoded value, so the host and user written to
            // the log below are the plain values.
            hostName = AutoCode(hostName, true);
            userName = AutoCode(userName, true);
            password = AutoCode(password, true);
            port = AutoCode(port, true);
            // A port that is not a whole number throws here; the exception leaves SendMail and is
            // caught and traced in OnDone, so SendEmailComplete is not raised.
            int n = Convert.ToInt32(port);
            bool IsLogSuess = true;
            int code = Login(hostName, userName, password, n);
            if (code < 0)
            {
                Loger.WriteLine(string.Format("[Feedback] smtp login failed, host={0}:{1} user={2} code={3}",
                    hostName, n, userName, code), ZALRELIN.Common.LogLevel.Log);
                IsLogSuess = false;
            }
            return IsLogSuess;
        }
        #endregion

        #region public function
        /// <summary>
        /// This one WebClient is reused by every CheckUrl call made on the instance.
        /// </summary>
        public FeedBackToCBS()
        {
            webClient = new WebClient();
        }

        /// <summary>
        /// 发送邮件
        /// </summary>
        /// <param name="userMail"></param>
        /// <param name="cbsMail"></param>
        /// <param name="PID"></param>
        /// <param name="content"></param>
        /// <param name="affixPath"></param>
        /// <param name="feebackState"></param>
        public void SendMailToCBS(string userMail, string cbsMail, int PID, string content, FeedbackState freebackState)
        {
            // Convenience overload: no attachment directory and SendType.Log.
            SendMailToCBS(userMail, cbsMail, PID, content, string.Empty, freebackState, SendType.Log);
        }

        /// <summary>
        /// Stores every argument in fields before starting the settings download, because SendMail
        /// reads them only after the asynchronous reply arrives.
        /// </summary>
        public void SendMailToCBS(string userMail, string cbsMail, int PID, string content, string affixPath,
            FeedbackState feebackState,SendType sendType)
        {
            this.userMail = userMail;
            this.cbsMail = cbsMail;
            this.sendType = sendType;
            pId = PID;
            this.content = content;
            this.affixPath = affixPath;
            feedSate = feebackState;

           Loger.WriteLine(string.Format("feedback SendMailToCBS Fail CheckUrl,urlPath={0}", urlPath),
           ZALRELIN.Common.LogLevel.System_Trace);
           // Returns at once; the actual send happens later, on the download completion callback.
           CheckUrl(urlPath);
        }

        public void SendFailLog(string Domain,string content)
        {
            this.cbsMail = @"feedback.developer@mail.example";
            // On the SMTP path this makes domain the subject and skips attachments; if the SMTP
            // login fails, the post path still uses the generated header as its title.
            downloadErrorReport = true;
            domain = Domain;
            this.content = content;
           Loger.WriteLine(string.Format("feedback SendDownloadError CheckUrl,urlPath={0}", urlPath),
           ZALRELIN.Common.LogLevel.System_Trace);
           CheckUrl(urlPath);
        }


        /// <summary>
        /// POST 文件过去，
        /// </summary>
        /// <param name="title"></param>
        /// <param name="content"></param>
        /// <param name="attachPath"></param>
        /// <returns></returns>
        public bool PostMailFile(string title, string content, string attachPath)
        {

            // Returns true only when HttpUpload reports success; an exception thrown while
            // copying, zipping, reading or uploading is swallowed and leaves the result false.
            bool isSendMail = false;
            try
            {
                string responseStr = string.Empty;
                HttpUpload upload = new HttpUpload();
                upload.SetFieldValue("title", title);
                upload.SetFieldValue("content", content);
                if (!string.IsNullOrEmpty(attachPath))
                {
                    // Files are first copied into a "zip" subfolder of the attachment directory
                    // and filtered from that copy; the archive is written next to them as Log.zip.
                    zipTmpPath = Path.Combine(attachPath, "zip");
                    //  压缩文件所有文件到指定目录
                    if (CommonFunction.CopyDirIntoDestDirectory(attachPath, zipTmpPath, true))
                    {
                        string[] fileNames = Directory.GetFiles(zipTmpPath, "*.*", SearchOption.AllDirectories);
                        zipFile = Path.Combine(attachPath, @"Log.zip");
                        if (File.Exists(zipFile))
                        {
                            File.Delete(zipFile);
                        }

                        List<string> fileList = new List<string>();
                        // The condition groups as (Snapshot and .png) or (Log and not .png) or
                        // All; for example, a.png is kept for Snapshot and All but dropped for
                        // Log. Duplicate paths are skipped by the Contains check.
                        foreach (var fileName in fileNames)
                        {
                            //判断发送的模式，发送的是截图，并且是正支
                            if (sendType == SendType.Snapshot && fileName.EndsWith(".png") ||
                                (sendType == SendType.Log && !fileName.EndsWith(".png"))
                                || sendType == SendType.All)
                            {
                                if (!fileList.Contains(fileName))
                                    fileList.Add(fileName);
                            }
                        }
                        //将指定文件的压缩到zip文件里面
                        ZipHelper.ZipFileList(fileList.ToArray(), zipFile);
                    }
                    // The archive is read whole into memory and attached as log.zip; if no archive
                    // exists, the form is posted with only the title and content.
                    byte[] bufferZip = null;
                    if (File.Exists(zipFile))
                    {
                        // Only the underlying stream is read, so the StreamReader does no text
                        // decoding of the zip bytes.
                        using (StreamReader sr = new StreamReader(zipFile))
                        {
                            bufferZip = new byte[sr.BaseStream.Length];
                            sr.BaseStream.Read(bufferZip, 0, bufferZip.Length);
                        }
                        upload.SetFieldValue("attachment", "log.zip", "application/octet-stream", bufferZip);
                    }
                }
                isSendMail = upload.Upload(postUrl, out responseStr);
                Loger.WriteLine("send mail = " + Convert.ToString(isSendMail),
                LogLevel.System_Trace);
            }
            catch (Exception)
            {
            }
            return isSendMail;
        }
        #endregion
        /// <summary>
        /// Runs on the download callback, after ParseXml has filled the connection fields.
        /// </summary>
        void SendMail()
        {
            bool isSendEmailSuccess = true;
            bool isSendByPost = false;
            string Sub = "";
            // A failed SMTP login, including a missing hostname, switches to the HTTP post. If the
            // post succeeds, the SMTP block below is skipped; if it fails, that block still runs.
            if (!this.Login())
            {
                Sub = GeneratedMailHeaders(userMail, pId, feedSate);
                isSendByPost = PostMailFile(Sub, content, affixPath);

                isSendEmailSuccess = true;
            }
            if (isSendEmailSuccess && !isSendByPost)
            {
                // The SMTP user name is passed as the sender address and cbsMail as the recipient.
                SetAddress(userName, cbsMail);
                if (downloadErrorReport)
                {
                    Sub = domain;
                }
                else
                {
                    // The attachment directory path is handed to the native library as it is,
                    // without the filtering and zipping that PostMailFile does.
                    if (!string.IsNullOrEmpty(affixPath))   //加附件
                    {
                        RemoveAllAffix();
                        AddAffixPath(affixPath);
                    }
                    Sub = GeneratedMailHeaders(userMail, pId, feedSate);   //主题
                }
                SetMail(Sub, content);
                Loger.WriteLine(string.Format("feedback SetMail subject ={0},content={1}", Sub, content),
                    ZALRELIN.Common.LogLevel.System_Trace);
                int ret = Send();   //邮件发送失败，进一步查找发送不出去的原因
                if (ret < 0)
                {
                    Loger.WriteLine(string.Format("FeedBack send Fail! FailResean={0}", ret), ZALRELIN.Common.LogLevel.System_Trace);
                    isSendEmailSuccess = false;
                }
                const int sendOk = -6;  //发送成功返回-6
                // -6 is negative, so a result of -6 is first logged as a failure and then reset to
                // success here. Any other negative code stays a failure, and non-negative codes
                // keep the earlier true.
                if (ret == sendOk)
                {
                    isSendEmailSuccess = true;
                }
            }
            // Raised on both delivery paths with the final flag, but not reached if an exception
            // escapes earlier in the method.
            if (sendEmailComplete != null)
            {
                sendEmailComplete.Invoke(isSendEmailSuccess);
            }
        }

        /// <summary>
        /// 生成Mail的 标题
        /// </summary>
        /// <param name="userMail"></param>
        /// <param name="PID"></param>
        /// <param name="freebackState"></param>
        /// <returns></returns>
        private static string GeneratedMailHeaders(string userMail, int PID, FeedbackState freebackState)
        {
            // A state outside the three cases leaves both parts empty, giving a subject such as
            // "T#u#7##".
            string receivedFrom = string.Empty;
            string showEffect = string.Empty;
            switch (freebackState)
            {
                case FeedbackState.Feedback:
                    receivedFrom = databaseSourcefield[0];
                    showEffect = cbsShowEffect[0];
                    break;
                case FeedbackState.ProductError:
                    receivedFrom = databaseSourcefield[1];
                    showEffect = cbsShowEffect[1];
                    break;
                case FeedbackState.Tips:
                    receivedFrom = databaseSourcefield[2];
                    showEffect = cbsShowEffect[2];
                    break;
            }
            return string.Format(FormatSubject, userMail, PID, receivedFrom, showEffect);
        }

        /// <summary>
        /// 保存信息是否需要解密
        /// </summary>
        /// <param name="value"></param>
        /// <param name="decode"></param>
        /// <returns></returns>
        string AutoCode(string value, bool decode)
        {

            string result = string.Empty;

            // With decode true, '*' is mapped back to '+', the base64 padding is restored and the
            // text is base64-decoded before the XOR; with decode false, only the XOR runs. XOR
            // with the same key character undoes itself, so applying the XOR twice gives back the
            // input.
            if (decode) //是否需要解密
            {
                //base64格式是4个字符解为3个字节
                value = value.Replace("*", "+");
                // Restores padding missing from the stored value: a length of 10 leaves remainder
                // 2, so two '=' are appended to reach 12.
                int len = value.Length % 4;
                if (len != 0)
                {
                    len = 4 - len;
                    for (int i = 0; i < len; i++)
                    {
                        value += "=";
                    }
                }
                // Malformed input throws FormatException here, and that exception reaches OnDone's
                // catch through Login and SendMail.
                byte[] buff = Convert.FromBase64String(value); //将密文转化成统一的byte[]

                // Encoding.Default is the system code page, so the decoded text depends on the
                // machine's locale settings.
                value = (Encoding.Default.GetString(buff));//再把byte[]转化成字符串就得到了解密后的明文

            }

            int vlen = value.Length;//字符串长度 
            int klen = key.Length;//密钥长度 
            int j = 0;//比较长度 
            ASCIIEncoding ae = new ASCIIEncoding();

            while (j < vlen) //比较两字符串的长度 
            {
                //用密钥和密文中的每一字符比较xor 
                for (int i = 0; i < klen; i++)
                {
                    // The key repeats every klen characters. With a 5-character value and a
                    // 3-character key, positions 0 to 2 use key characters 0 to 2, positions 3 and
                    // 4 use key characters 0 and 1, and the loop stops at 5.
                    if (j + i >= vlen) break;

                    // ASCIIEncoding turns any character above 127 into '?' (code 63) before the
                    // XOR.
                    int v = ae.GetBytes(value.Substring(j + i, 1))[0];
                    int k = ae.GetBytes(key.Substring(i, 1))[0];

                    result += ((char)(v ^ k));
                }

                //自动加长密钥使其与明文一样长 
                j += klen;
            }
            return result;
        }

        /// <summary>
        /// Starts an asynchronous GET of the settings URL, decoded as UTF-8, and returns
        /// immediately; a malformed url makes the Uri constructor throw to the caller.
        /// </summary>
        public void CheckUrl(string url)
        {
            Uri uri = new Uri(url);
            webClient.Encoding = Encoding.GetEncoding("UTF-8");
            webClient.DownloadStringAsync(uri);
            webClient.DownloadStringCompleted += new DownloadStringCompletedEventHandler(webClient_DownloadStringCompleted);
        }

        /// <summary>
        /// On a failed download, only a trace line is written: no mail is sent and
        /// SendEmailComplete is not raised.
        /// </summary>
        void webClient_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Error != null || webClient.IsBusy)
            {
                Loger.WriteLine(string.Format("feedback webClient_DownloadStringCompleted Fail,e.Error={0},webClient.IsBusy={1}",
                    e.Error, webClient.IsBusy), ZALRELIN.Common.LogLevel.System_Trace);
                return;
            }
            else
            {
                OnDone(e.Result);
            }
        }

        private void OnDone(string result)
        {
            try
            {
                XmlDocument resDoc = new XmlDocument();
                // With XmlResolver set to null, the document does not fetch external DTDs or
                // entities while it loads.
                resDoc.XmlResolver = null;
                // Removes one leading character when the reply does not start with '<'; for
                // example, "x<settings/>" becomes "<settings/>". Only that first character is
                // removed.
                result = Regex.Replace(result, @"^[^<]", "");
                using (StringReader sr = new StringReader(result))
                {
                    resDoc.Load(sr);
                    XmlNode root = resDoc.DocumentElement;
                    ParseXml(root);
                }
                // SendMail runs inside this try, so its exceptions are caught here as well and are
                // only traced.
                SendMail();
            }
            catch (Exception e)
            {
                Trace.WriteLine(string.Format("FeedBacToCBS OnDone Except {0} {1}", result, e.Message));
            }
        }

        /// <summary>
        /// Reads only the direct children of the root. Unknown elements are ignored, a repeated
        /// element overwrites the earlier value, and a field whose element is absent keeps its
        /// previous content.
        /// </summary>
        public void ParseXml(XmlNode xmlNode)
        {
            foreach (XmlNode xn in xmlNode.ChildNodes)
            {
                switch (xn.Name)
                {
                    case "hostname":
                        hostName = xn.InnerText;
                        break;
                    case "username":
                        userName = xn.InnerText;
                        break;
                    case "password":
                        password = xn.InnerText;
                        break;
                    case "port":
                        port = xn.InnerText;
                        break;
                }
            }
        }
        /// <summary>
        /// Selects the subject parts in GeneratedMailHeaders; the member order matches array
        /// indexes 0 to 2.
        /// </summary>
        public enum FeedbackState
        {
            Feedback,
            ProductError,
            Tips
        }
    }
}
