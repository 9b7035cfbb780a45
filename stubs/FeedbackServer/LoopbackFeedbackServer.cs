// Stand-in for the feedback servers (ticket API, storage credentials, OSS bucket, SMTP info, mail relay): one HttpListener on 127.0.0.1 that keeps what it receives in a folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FeedbackServer
{
    /// <summary>
    /// Point the feedback code at BaseUrl (environment variables SYMELIO_SERVER_URL and
    /// ALIYUN_OSS_URL). A client signs in with an app key and secret and gets a token; calls made
    /// with the token get storage credentials, create tickets and read the feedback form. Uploaded
    /// objects land in &lt;dataDir&gt;/objects/&lt;bucket&gt;/&lt;key&gt;, tickets in
    /// &lt;dataDir&gt;/tickets, log links and relayed mails in &lt;dataDir&gt;/relations and /mails.
    /// The SMTP info names no mail server, so mail goes through the relay.
    /// </summary>
    public class LoopbackFeedbackServer : IDisposable
    {
        const string Bucket = "feedback-logs";

        readonly HttpListener listener = new HttpListener();
        readonly HashSet<string> tokens = new HashSet<string>();
        readonly string dataDir;
        int received;

        public string BaseUrl { get; private set; }

        public LoopbackFeedbackServer(string dataDir, int port = 0)
        {
            this.dataDir = dataDir;
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            BaseUrl = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                finally
                {
                    context.Response.Close();
                }
            }
        }

        void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath;
            if (request.HttpMethod == "PUT" && path.StartsWith("/" + Bucket + "/"))
            {
                string file = Keep(Path.Combine("objects", Bucket, path.Substring(Bucket.Length + 2)), null);
                using (FileStream stream = File.Create(file))
                    request.InputStream.CopyTo(stream);
                return;
            }
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            if (path == "/interface.php" && request.QueryString["m"] == "smtpinfo")
            {
                Reply(context, "text/xml", "<smtp></smtp>");
                return;
            }
            if (path == "/action.php" && request.QueryString["m"] == "fwEmail")
            {
                Keep(Path.Combine("mails", Next() + ".txt"), body);
                Reply(context, "text/plain", "ok");
                return;
            }
            if (path == "/oauth/token")
            {
                var form = System.Web.HttpUtility.ParseQueryString(body);
                if (string.IsNullOrEmpty(request.Headers["X-App-Key"]) || string.IsNullOrEmpty(form["app_secret"]))
                {
                    Json(context, new JObject { { "code", 401 }, { "msg", "app key and secret needed" } });
                    return;
                }
                string token = Guid.NewGuid().ToString("N");
                lock (tokens)
                    tokens.Add(token);
                Json(context, new JObject { { "code", 0 }, { "msg", "" }, { "data", new JObject { { "access_token", token }, { "expires_in", 7200 }, { "scope", "ticket" }, { "token_type", "Bearer" } } } });
                return;
            }
            if (path == "/feedback/sts")
            {
                JObject ask = JObject.Parse(body);
                Json(context, new JObject { { "code", 0 }, { "msg", "" }, { "data", new JObject
                {
                    { "AccessKeyId", (string)ask["access_key_id"] }, { "AccessKeySecret", Guid.NewGuid().ToString("N") },
                    { "SecurityToken", Guid.NewGuid().ToString("N") }, { "BucketName", Bucket },
                    { "EndPoint", "127.0.0.1:" + request.Url.Port }, { "RootDir", "logs/" + (string)ask["pid"] },
                    { "Expiration", DateTime.UtcNow.AddHours(1).ToString("o") }
                } } });
                return;
            }
            if (path == "/feedback/relate")
            {
                Keep(Path.Combine("relations", Next() + ".json"), body);
                Json(context, new JObject { { "code", 0 }, { "msg", "ok" } });
                return;
            }

            string auth = request.Headers["Authorization"] ?? "";
            bool signedIn;
            lock (tokens)
                signedIn = auth.StartsWith("Bearer ") && tokens.Contains(auth.Substring(7));
            if (!signedIn)
            {
                context.Response.StatusCode = 401;
                return;
            }
            if (path.StartsWith("/sts/"))
            {
                Json(context, new JObject { { "code", 0 }, { "msg", "" }, { "data", new JObject
                {
                    { "bucket", Bucket }, { "region", "local" }, { "upload_dir", "tickets" },
                    { "access_key_id", Guid.NewGuid().ToString("N") }, { "access_key_secret", Guid.NewGuid().ToString("N") },
                    { "security_token", Guid.NewGuid().ToString("N") }
                } } });
            }
            else if (path.StartsWith("/forms/"))
            {
                Json(context, new JObject { { "code", 0 }, { "msg", "" }, { "data", new JObject { { "ticket_form_id", 1 }, { "fields", new JArray() } } } });
            }
            else if (path == "/tickets")
            {
                int id = Next();
                Keep(Path.Combine("tickets", id + ".json"), body);
                Json(context, new JObject { { "code", 0 }, { "msg", "" }, { "data", new JObject { { "id", id } } } });
            }
            else
            {
                context.Response.StatusCode = 404;
            }
        }

        int Next()
        {
            return Interlocked.Increment(ref received);
        }

        // Creates the folder of dataDir/relative and writes text there when given; returns the full path.
        string Keep(string relative, string text)
        {
            string file = Path.Combine(dataDir, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            if (text != null)
                File.WriteAllText(file, text);
            return file;
        }

        static void Json(HttpListenerContext context, JObject answer)
        {
            Reply(context, "application/json", answer.ToString(Formatting.None));
        }

        static void Reply(HttpListenerContext context, string type, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            context.Response.ContentType = type;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
