// Stand-in for the upgrade server and its download host: on 127.0.0.1, answers the version query from a folder of packages, serves them and records install reports.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UpgradeServer
{
    /// <summary>
    /// The package folder holds files named &lt;pid&gt;-&lt;version&gt;.&lt;ext&gt;, e.g. 1001-2.0.0.sh.
    /// ApiUrl is the address the upgrade library is pointed at (System.Const.UrlWasApiBase, or the
    /// environment variable SYROMEX_UPGRADE_URL).
    /// </summary>
    public class LoopbackUpgradeServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly string packageDir;

        /// <summary>Bodies of the install reports received.</summary>
        public readonly List<string> Reports = new List<string>();

        public string BaseUrl { get; private set; }

        public string ApiUrl
        {
            get { return BaseUrl + "v1/?"; }
        }

        public LoopbackUpgradeServer(string packageDir)
        {
            this.packageDir = packageDir;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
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
            string path = context.Request.Url.AbsolutePath;
            if (path.StartsWith("/packages/"))
            {
                string file = Path.Combine(packageDir, Path.GetFileName(path));
                if (!File.Exists(file))
                {
                    context.Response.StatusCode = 404;
                    return;
                }
                byte[] bytes = File.ReadAllBytes(file);
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                return;
            }

            JObject answer;
            string method = context.Request.QueryString["method"];
            if (path == "/v1/" && method == "app.version.upgrade")
            {
                answer = new JObject { { "code", "0" }, { "msg", "" }, { "data", NewVersions(JArray.Parse(context.Request.QueryString["products"])) } };
            }
            else if (path == "/v1/" && method == "app.upgrade.report")
            {
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    lock (Reports)
                        Reports.Add(reader.ReadToEnd());
                }
                answer = new JObject { { "code", "0" }, { "msg", "ok" } };
            }
            else
            {
                answer = new JObject { { "code", "101" }, { "msg", "unknown method" } };
            }
            byte[] body = Encoding.UTF8.GetBytes(answer.ToString(Formatting.None));
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
        }

        /// <summary>
        /// For each product ({Pid, Version}), the newest package of a higher version, keyed by pid.
        /// </summary>
        JObject NewVersions(JArray products)
        {
            var data = new JObject();
            foreach (JObject product in products)
            {
                string pid = (string)product["Pid"];
                Version best = new Version((string)product["Version"]);
                string bestFile = null;
                foreach (string file in Directory.GetFiles(packageDir, pid + "-*"))
                {
                    Version version = new Version(Path.GetFileNameWithoutExtension(file).Substring(pid.Length + 1));
                    if (version > best)
                    {
                        best = version;
                        bestFile = file;
                    }
                }
                if (bestFile == null)
                    continue;
                byte[] bytes = File.ReadAllBytes(bestFile);
                string md5;
                using (var hash = MD5.Create())
                    md5 = BitConverter.ToString(hash.ComputeHash(bytes)).Replace("-", "").ToLowerInvariant();
                data[pid] = new JObject
                {
                    { "pid", pid },
                    { "version", best.ToString() },
                    { "full_url", BaseUrl + "packages/" + Path.GetFileName(bestFile) },
                    { "full_md5", md5 },
                    { "full_size", bytes.Length.ToString() },
                    { "is_force", "0" }
                };
            }
            return data;
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
