using System;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SymeLio
{
    /// <summary>
    /// Base address of the feedback servers: the environment variable SYMELIO_SERVER_URL (for
    /// example http://127.0.0.1:8790/, the loopback stand-in), else the address the code names.
    /// </summary>
    public static class ServerSetting
    {
        public static string Base(string original)
        {
            return Environment.GetEnvironmentVariable("SYMELIO_SERVER_URL") ?? original;
        }
    }

    /// <summary>Ticket service addresses: token, storage credentials ({0} = op), tickets, dynamic form ({0} = pid, {1} = lang).</summary>
    public static class WSIDConst
    {
        const string Host = "https://ticket-api.vendor.example/";

        public static string apiGetAccessTokenURL => ServerSetting.Base(Host) + "oauth/token";
        public static string apiGetAliCredentialURL => ServerSetting.Base(Host) + "sts/{0}";
        public static string ApiTicketBaseUrl => ServerSetting.Base(Host) + "tickets";
        public static string ApiDynamicBaseUrl => ServerSetting.Base(Host) + "forms/{0}/{1}";
    }

    /// <summary>Log-upload service addresses: storage credentials and linking a log to a ticket.</summary>
    public static class FeedBackConst
    {
        const string Host = "https://feedback-api.vendor.example/";

        public static string apiGetFeedbackAliCredentialURL => ServerSetting.Base(Host) + "feedback/sts";
        public static string apiGetFeedbackLogRelateURL => ServerSetting.Base(Host) + "feedback/relate";
    }

    /// <summary>The product's feedback form as the ticket service sends it.</summary>
    public class DynamicForm
    {
        public long code;
        public string msg;
        public JToken data;
    }

    public class DynamicFormEventArgs : EventArgs
    {
        public DynamicFormEventArgs(DynamicForm form)
        {
            Form = form;
        }

        public DynamicForm Form { get; private set; }
    }

    /// <summary>What FeedbackLogUploader needs: the caller's key, product, version, ticket id and log folder.</summary>
    public class FeedbackLogUploaderParams
    {
        public string access_key_id;
        public string pid;
        public string pver;
        public string relate_id;
        public string attachmentPath;
    }

    /// <summary>Temporary storage credentials for a log upload.</summary>
    public class FeedbackAliSTSData
    {
        public string AccessKeyId;
        public string AccessKeySecret;
        public string SecurityToken;
        public string BucketName;
        public string EndPoint;
        public string RootDir;
        public string Expiration;
    }

    /// <summary>Reply of the log-upload service: code 0 is success.</summary>
    public class APIResult<T>
    {
        public int code;
        public string msg;
        public T data;
    }

    public class GetSTSParams
    {
        public string access_key_id;
        public string pid;
        public string pver;

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    public class FeedbackRelateParams
    {
        public string access_key_id;
        public string pid;
        public string pver;
        public string relate_id;
        public string log_url;

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    public delegate void StepChanged(object sender, BaseEventArgs e);

    public delegate void MsgTranslateWinPro(ref Message m);
}
