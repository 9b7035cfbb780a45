/*
 * Connects to a device over HTTP and a WebSocket, and turns the device's JSON messages into
 * events. StartClient takes the first address and port from the device info, fetches a JSON
 * service table over HTTP from that address, and passes it to CreateWebSocket. CreateWebSocket
 * opens a socket on the table's WebSocket port; Websocket_Opened and Websocket_Closed then raise
 * Connected and DisConnected, and Websocket_Closed builds a fresh socket. Send records a
 * completion callback under the item's id, and Websocket_MessageReceived fires that callback when
 * a message with the same id arrives; any other message goes by type to ReceiveData, ReceiveInfo
 * or ReceiveNotice. The address, port and service table set by StartClient are read by every later
 * HTTP helper, download URL and reconnect, so StartClient has to run first.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Reflection;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using ZALRELIN.Configuration;
using Newtonsoft.Json;
using System.Drawing;

namespace ZALRELIN.Device.SocketDevice
{
    /// <summary>
    /// Holder for one receive operation: the socket, a 256-byte buffer and the text gathered so
    /// far. bufferSize is a separate field and does not follow the array, so a change to one must
    /// be copied to the other.
    /// </summary>
    public class StateObject
    {
        // Client socket.
        public Socket workSocket = null;
        // Size of receive buffer.
        public int bufferSize = 256;
        // Receive buffer.
        public byte[] buffer = new byte[256];
        // Received data string.
        public StringBuilder sb = new StringBuilder();
    }

    public class AsynchronousClient
    {
        /// <summary>
        /// These three events are static, so every AsynchronousClient instance shares them;
        /// SendCallback sets sendDone when a raw-socket send completes.
        /// </summary>
        private static ManualResetEvent connectDone = new ManualResetEvent(false);
        private static ManualResetEvent sendDone = new ManualResetEvent(false);
        private static ManualResetEvent receiveDone = new ManualResetEvent(false);
        /// <summary>
        /// Port of the device's HTTP index; together with ipAddress it is the base of every URL
        /// this class builds.
        /// </summary>
        private int port;

        private string response = string.Empty;
        private Socket client;
        private SocketConnection connection;
        private WebSocket4Net.WebSocket websocket;
        private ServerInfo serverInfo;
        /// <summary>
        /// Completion callbacks for sent items, keyed by item id, waiting for a message with the
        /// same id; a null entry only marks the id as pending.
        /// </summary>
        private Dictionary<string, SyncCompletedHandler> noReponseItems = new Dictionary<string, SyncCompletedHandler>();
        private System.Threading.Timer timer;
        /// <summary>
        /// Kept so that Websocket_Opened, which runs later on the socket's own thread, can still
        /// report the connected step to the task that started the connection.
        /// </summary>
        private AsyncTask connectTask;

        private IPAddress ipAddress = new IPAddress(0);
        public IPAddress IPAddress
        {
            get
            {
                return ipAddress;
            }
        }

        public ServerInfo ServerInfo
        {
            get
            {
                return this.serverInfo;
            }
        }

        public event EventHandler DisConnected;

        public event EventHandler Connected;

        public event ReceiveDateEventHandler ReceiveData;

        public event ReceiveInfoEventHandler ReceiveInfo;

        public event ReceiveNoticeEventHandler ReceiveNotice;

        public AsynchronousClient(SocketConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>
        /// Returns true after the first attempt that gets a service table and returns from
        /// CreateWebSocket without throwing, whatever CreateWebSocket returns; with the default
        /// tryTime of 3 it makes at most three attempts, and a tryTime of 0 or less returns false
        /// at once.
        /// </summary>
        public bool StartClient(SocketDeviceInfo info, AsyncTask task, int tryTime = 3)
        {
            connectTask = task;
            bool ret = false;
            port = 0;
            // Only the first entry of info.IPS is used, and the loop breaks after it; an empty IPS
            // leaves the address and port unchanged from their earlier values.
            foreach (var item in info.IPS)
            {
                // The int key holds the IPv4 address with its first octet in the lowest byte; for
                // example, a key of 0x0101A8C0 gives the bytes C0, A8, 01, 01, which is
                // 192.168.1.1.
                ipAddress = new IPAddress(new byte[] { (byte)(item.Key & 0xFF) 
                        , (byte)(item.Key >> 8 & 0xFF), (byte)(item.Key >> 16 & 0xFF)
                        , (byte)(item.Key >> 24 & 0xFF) });
                port = item.Value;
                break;
            }

            while (tryTime-- > 0)
            {
                try
                {
                    // Once a service table is read it is kept, so retries and later calls for the
                    // connection's own phone skip the HTTP step; a newly paired phone is asked for its own.
                    if (serverInfo == null || info != connection.SocketInfo)
                    {
                        //get server port
                        task.OnStepChanging("GetServerInfo", TaskStep.GeyServerInfo);
                        // HttpGet returns an empty string when no response arrives, and
                        // DeserializeObject turns that into null, so a network failure is handled
                        // by the null check below rather than by the catch.
                        string indexStr = HttpGet("http://" + ipAddress.ToString() + ":" + port.ToString());
                        System.Diagnostics.Trace.WriteLine("GetServerInfo :" + indexStr);

                        task.OnStepChanging("GotServerInfo", TaskStep.GeyServerInfoComplete);
                        // Invalid JSON throws here, so that case is handled by the catch below,
                        // which logs the exception and moves on to the next attempt.
                        serverInfo = JsonConvert.DeserializeObject<ServerInfo>(indexStr);
                        if (serverInfo == null)
                        {
                            if (task.ErrorText != null)
                            {
                                task.ErrorText = task.ErrorText + "Get ServerInfo Error.";
                            }
                            else
                            {
                                task.ErrorText = "Get ServerInfo Error.";
                            }

                            System.Diagnostics.Trace.WriteLine("GetServerInfo : null");
                            // A failed attempt leaves serverInfo null, so the next attempt repeats
                            // the HTTP step; each failed attempt also appends the message to
                            // ErrorText again.
                            continue;
                        }
                    }

                    this.CreateWebSocket(this.serverInfo, task);
                    System.Diagnostics.Trace.WriteLine("get server info ok!");
                    // Success here only means CreateWebSocket has started opening the socket; the
                    // Connected event comes later from Websocket_Opened.
                    ret = true;
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.WriteLine("StartClient Exception:" + e);
                    continue;
                }
                // Reached only on success; both failure paths continue to the next attempt before
                // this line.
                break;
            }

            return ret;
        }


        /// <summary>
        /// Encodes the text as UTF-8 and starts an asynchronous send on the given raw socket;
        /// SendCallback completes the send and signals sendDone.
        /// </summary>
        private void Send(Socket client, string data)
        {
            byte[] byteData = Encoding.UTF8.GetBytes(data);
            client.SendFile("");
            client.BeginSend(byteData, 0, byteData.Length, SocketFlags.None, new AsyncCallback(SendCallback), client);
        }

        /// <summary>
        /// Serializes the item to JSON and sends it only when the WebSocket is open; a closed
        /// socket or a send exception gives false. The callback is registered under file.id in
        /// every case, and Dictionary.Add throws ArgumentException when that id is already pending.
        /// </summary>
        [Obfuscation(Exclude = true, Feature = "renaming")]
        public bool Send(BaseFileInfo file, SyncCompletedHandler completed = null)
        {
            bool ret = false;
            string content = JsonConvert.SerializeObject(file);

            if (websocket != null && websocket.State == WebSocket4Net.WebSocketState.Open)
            {
                try
                {
                    System.Diagnostics.Trace.WriteLine("Websocket_Send content: " + content);
                    websocket.Send(content);
                    ret = true;
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.WriteLine("Websocket_Send exception: " + e.ToString());
                }
            }
            else
            {
                System.Diagnostics.Trace.WriteLine("Websocket_Send socket not open. ");
            }

            // Websocket_MessageReceived reads this entry: when the device replies with the same
            // id, the callback is invoked once and the entry is removed.
            this.noReponseItems.Add(file.id, completed);
            return ret;
        }

        /// <summary>
        /// Sends raw text with no state check and no catch, so any exception from the WebSocket
        /// reaches the caller; when there is no socket yet, the call does nothing.
        /// </summary>
        public void Send(string content)
        {
            if (websocket != null)
            {
                websocket.Send(content);
            }
        }

        /// <summary>
        /// Finishes the BeginSend started by the private Send, which passes the socket as
        /// AsyncState. Exceptions are only traced, and in that case sendDone is not set.
        /// </summary>
        private void SendCallback(IAsyncResult ar)
        {
            try
            {
                Socket client = (Socket)ar.AsyncState;
                int bytesSent = client.EndSend(ar);
                System.Diagnostics.Trace.WriteLine(String.Format("Sent {0} bytes to server.", bytesSent));
                sendDone.Set();
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.ToString());
            }
        }

        public string HttpGetByParam(string param)
        {
            return HttpGet("http://" + ipAddress.ToString() + ":" + port.ToString() + "/" + param);
        }

        /// <summary>
        /// Same URL scheme as HttpGetByParam, but returns the response stream. The caller owns that
        /// stream and must dispose of it, and gets null when no response arrives.
        /// </summary>
        public Stream HttpGetIconByParam(string param)
        {
            return HttpGetIcon("http://" + ipAddress.ToString() + ":" + port.ToString() + "/" + param);
        }

        /// <summary>
        /// Unlike HttpGet, it uses a 20-second timeout and has no catch, so any network or HTTP
        /// error reaches the caller as an exception.
        /// </summary>
        public static string TestHttpGet(string url)
        {
            // ServicePointManager.SecurityProtocol is process-wide, so this setting also applies
            // to every other request the process makes after it.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3
            | SecurityProtocolType.Tls
            | SecurityProtocolType.Tls11
            | SecurityProtocolType.Tls12;
            HttpWebRequest oHttpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            oHttpWebRequest.Method = "GET";
            oHttpWebRequest.Timeout = 20000; //设置服务请求超时时间为20秒
                                             //获取HTTP服务返回的数据 
            HttpWebResponse oHttpWebResponse = (HttpWebResponse)oHttpWebRequest.GetResponse();
            StreamReader oStreamReader = new StreamReader(oHttpWebResponse.GetResponseStream(), System.Text.Encoding.UTF8);

            string str = oStreamReader.ReadToEnd();

            oStreamReader.Close();
            oHttpWebResponse.Close();
            return str;
        }

        /// <summary>
        /// Never throws for network errors: it returns the response body, the body of an HTTP error
        /// response, or an empty string. Callers therefore cannot tell an error page from a normal
        /// answer by the result alone.
        /// </summary>
        public static string HttpGet(string url)
        {
            string contents = string.Empty;
            System.Diagnostics.Trace.WriteLine(url);
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3
            | SecurityProtocolType.Tls
            | SecurityProtocolType.Tls11
            | SecurityProtocolType.Tls12;
            HttpWebRequest oHttpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            oHttpWebRequest.Method = "GET";
            oHttpWebRequest.Timeout = 40000; //设置服务请求超时时间为40秒
                                             //获取HTTP服务返回的数据 
            try
            {
                HttpWebResponse oHttpWebResponse = (HttpWebResponse)oHttpWebRequest.GetResponse();
                StreamReader oStreamReader = new StreamReader(oHttpWebResponse.GetResponseStream(), System.Text.Encoding.UTF8);
                contents = oStreamReader.ReadToEnd();

                oStreamReader.Close();
                oHttpWebResponse.Close();
                oHttpWebRequest.Abort();
            }
            catch (WebException e)
            {
                System.Diagnostics.Trace.WriteLine("HttpGet WebException :" + e.ToString());
                // A WebException for an HTTP error status still carries the server's response;
                // only failures such as timeouts or refused connections leave it null.
                WebResponse resp = e.Response;
                if (resp == null)
                {
                    System.Diagnostics.Trace.WriteLine("HttpGet response NULL Exception .");
                    return contents;
                }

                Stream stream = resp.GetResponseStream();
                if (stream == null)
                {
                    System.Diagnostics.Trace.WriteLine("HttpGet instream NULL Exception .");
                    return contents;
                }

                StreamReader sr = new StreamReader(stream, System.Text.Encoding.UTF8);
                contents = sr.ReadToEnd();

                sr.Close();
                resp.Close();
                oHttpWebRequest.Abort();
            }
            catch (Exception e)
            {
                // Any other failure, including a malformed URL that WebRequest.Create rejects
                // before the try, is not caught here; only failures raised inside the try reach
                // this handler.
                System.Diagnostics.Trace.WriteLine("HttpGet Exception :" + e.ToString());
            }

            return contents;
        }

        /// <summary>
        /// Returns the raw response stream, or null when the request fails and no response arrives.
        /// </summary>
        private static Stream HttpGetIcon(string url)
        {
            System.Diagnostics.Trace.WriteLine(url);
            HttpWebRequest oHttpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            oHttpWebRequest.Method = "GET";
            oHttpWebRequest.Timeout = 40000; //设置服务请求超时时间为40秒

            Stream stream = null;

            try
            {
                //获取HTTP服务返回的数据
                HttpWebResponse oHttpWebResponse = (HttpWebResponse)oHttpWebRequest.GetResponse();
                stream = oHttpWebResponse.GetResponseStream();
            }
            catch (WebException e)
            {
                WebResponse resp = e.Response;
                if (resp != null)
                {
                    stream = resp.GetResponseStream();

                    resp.Close();
                }
                oHttpWebRequest.Abort();
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("HttpGet Exception :" + e.ToString());
            }

            return stream;
        }

        /// <summary>
        /// Either reuses an already open socket or starts opening a new one on the WebSocket port
        /// from the service table. It returns false only when building or opening the socket
        /// throws, and the reason is then appended to task.ErrorText.
        /// </summary>
        [Obfuscation(Exclude = true, Feature = "renaming")]
        private bool CreateWebSocket(ServerInfo info, AsyncTask task)
        {
            // An open socket produces no new Opened event, so this branch rewires the handlers and
            // raises Connected itself.
            if (websocket != null && websocket.State == WebSocket4Net.WebSocketState.Open)
            {
                System.Diagnostics.Trace.WriteLine("Re-pair Websocket_Opened");

                // Removing each handler before adding it keeps exactly one subscription per
                // handler, however many times this branch runs; -= does nothing when the handler
                // was not attached.
                this.websocket.Opened -= new EventHandler(Websocket_Opened);
                this.websocket.Closed -= new EventHandler(Websocket_Closed);
                this.websocket.MessageReceived -= new EventHandler<WebSocket4Net.MessageReceivedEventArgs>(Websocket_MessageReceived);
                this.websocket.Opened += new EventHandler(Websocket_Opened);
                this.websocket.Closed += new EventHandler(Websocket_Closed);
                this.websocket.MessageReceived += new EventHandler<WebSocket4Net.MessageReceivedEventArgs>(Websocket_MessageReceived);

                // Connected is raised only when the connection is not already marked online, so
                // repeated pairings do not report a second connect.
                if (!connection.IsOnline)
                {
                    EventHandler tempHandler = Connected;
                    if (tempHandler != null)
                    {
                        tempHandler(this, EventArgs.Empty);
                    }
                }
                return true;
            }

            bool retVal = false;
            try
            {
                task.OnStepChanging("CreateWebSocket", TaskStep.CreateWebSocket);
                // The address comes from StartClient, and the port comes from the service table's
                // WebSocket entry.
                websocket = new WebSocket4Net.WebSocket("ws://" + ipAddress.ToString() + ":" + info.Services[ServiceType.WebSocket].ToString());
                // Automatic pings at an interval of 5 keep the link active, so a lost link is
                // detected and reported through Closed.
                websocket.AutoSendPingInterval = 5;
                websocket.EnableAutoSendPing = true;
                websocket.Opened += new EventHandler(Websocket_Opened);
                websocket.Closed += new EventHandler(Websocket_Closed);
                websocket.MessageReceived += new EventHandler<WebSocket4Net.MessageReceivedEventArgs>(Websocket_MessageReceived);
                // Open only starts the handshake; Opened or Closed fires later on the socket's own
                // thread.
                websocket.Open();

                task.OnStepChanging("WebSocketOpen", TaskStep.WebsocketOpen);
                retVal = true;
            }
            catch (Exception e)
            {
                if (task.ErrorText != null)
                {
                    task.ErrorText = task.ErrorText + "Create WebSocket Error.";
                }
                else
                {
                    task.ErrorText = "Create WebSocket Error.";
                }

                System.Diagnostics.Trace.WriteLine("CreateWebSocket Exception :" + e.ToString());
            }
            return retVal;
        }

        /// <summary>
        /// Runs on the socket's thread for each text message. Replies to pending sends are handled
        /// first; other messages are dispatched on fileInfo.Type, and unknown types are ignored.
        /// Every exception, including one from a subscriber, is traced and swallowed, so one bad
        /// message does not end the handler.
        /// </summary>
        [Obfuscation(Exclude = true, Feature = "renaming")]
        private void Websocket_MessageReceived(object sender, WebSocket4Net.MessageReceivedEventArgs e)
        {
            try
            {
                System.Diagnostics.Trace.WriteLine("Websocket_Received : " + e.Message);
                // A message that deserializes to null causes a NullReferenceException on the next
                // line, which the outer catch handles.
                BaseFileInfo fileInfo = JsonConvert.DeserializeObject<BaseFileInfo>(e.Message);

                // A message whose id matches a pending Send counts only as its acknowledgement:
                // the callback receives null arguments, and the message content is not processed
                // further.
                if (noReponseItems.ContainsKey(fileInfo.id))
                {
                    if (noReponseItems[fileInfo.id] != null)
                    {
                        noReponseItems[fileInfo.id].Invoke(null, null);
                    }

                    noReponseItems.Remove(fileInfo.id);
                    return;
                }

                // Text and links arrive complete in the message, so they are reported as finished
                // transfers straight away.
                if (fileInfo.Type == TrsnferType.Text || fileInfo.Type == TrsnferType.HTTPLink)
                {
                    if (ReceiveData != null)
                    {
                        IFileItem item = new FileItem(fileInfo);
                        ((FileItem)item).Guid = fileInfo.id;
                        ((FileItem)item).DeviceID = connection.DeviceInfo.PSN;
                        ((FileItem)item).IsSender = false;
                        ((FileItem)item).Status = TransferStatus.Succeeded.ToString();

                        ReceiveData((ItemType)fileInfo.Type, item);
                    }
                }
                else if (fileInfo.Type == TrsnferType.Files)
                {
                    FileTranferInfo fileTranferInfo = new FileTranferInfo();
                    // Content holds a JSON array of file descriptions; each entry starts its own
                    // download and raises its own ReceiveData event.
                    fileTranferInfo.Content = JsonConvert.DeserializeObject<TransferFileInfo[]>(fileInfo.Content.ToString());

                    var arrays = fileTranferInfo.Content;

                    string PCDir = BaseConfig.Instance.WorkingDirectory.ExportFileDirectory;
                    foreach (var file in arrays)
                    {
                        // GetLocalFileName keeps only the last path segment, so a name sent by the
                        // device cannot point outside the export directory.
                        string fileUrl = GetLocalFileName(System.IO.UnixPath.GetFileName(file.Path));
                        if (fileUrl == null)
                        {
                            System.Diagnostics.Trace.WriteLine("Download skipped, invalid file name: " + file.Path);
                            continue;
                        }
                        string url = "http://" + ipAddress.ToString() + ":"
                            + serverInfo.Services[ServiceType.FileDownload].ToString() + file.Path;
                        System.Diagnostics.Trace.WriteLine("Download:" + url);
                        IFileItem item = new FileItem(fileInfo, file, System.IO.PathUtils.Combine(PCDir, fileUrl), url, false);

                        System.Diagnostics.Trace.WriteLine(string.Format("Download {0} start.", url));
                        // The download starts before Guid, DeviceID and status are set on the
                        // item, and ReceiveData is raised only after they are set.
                        item.StartFileTask();

                        ((FileItem)item).Guid = file.UUID;
                        ((FileItem)item).DeviceID = connection.DeviceInfo.PSN;
                        ((FileItem)item).IsSender = false;
                        ((FileItem)item).Status = TransferStatus.Transferring.ToString();

                        if (ReceiveData != null)
                        {
                            ReceiveData((ItemType)fileInfo.Type, item);
                        }

                        System.Diagnostics.Trace.WriteLine(url);
                    }
                }
                else if (fileInfo.Type == TrsnferType.DeviceInfo)
                {
                    // Device details arrive as a JSON string nested in Content and are parsed a
                    // second time into SocketDeviceInfo.
                    SocketDeviceInfo info = JsonConvert.DeserializeObject<SocketDeviceInfo>(fileInfo.Content.ToString());
                    if (ReceiveInfo != null)
                    {
                        ReceiveInfo(this, info);
                    }
                }
                else if (fileInfo.Type == TrsnferType.Notify)
                {
                    // Content that is not a JSON object, such as a bare string, makes nobj null,
                    // and the notice is dropped without a log entry.
                    Newtonsoft.Json.Linq.JObject nobj = fileInfo.Content as Newtonsoft.Json.Linq.JObject;
                    if (nobj != null && ReceiveData != null)
                    {
                        NoticeItem notice = NoticeJsonConvert(nobj);
                        // Drops notices that have no package name or come from the "android" or
                        // "com.android.systemui" packages, compared in lower case. It also drops
                        // notices with no title, text, summary or text lines, so only notices with
                        // something to show go through.
                        if (notice != null && !string.IsNullOrEmpty(notice.PackageName)
                            && notice.PackageName.ToLower() != "android" && notice.PackageName.ToLower() != "com.android.systemui"
                            && (!string.IsNullOrEmpty(notice.SummaryText) || !string.IsNullOrEmpty(notice.Text)
                            || (notice.TextLines != null && notice.TextLines.Length > 0) || !string.IsNullOrEmpty(notice.Title)))
                        {
                            ReceiveNotice(notice);
                        }
                    }
                }
            }
            catch (Exception error)
            {
                Trace.WriteLine("Websocket_MessageReceived Exception:" + error.ToString());
            }
        }

        /// <summary>
        /// Reduces a device-supplied name to its last segment after any '/', '\\' or ':'; for
        /// example, "..\\x.txt" gives "x.txt" and "C:y" gives "y". It returns null for null, empty,
        /// or names made only of dots and spaces, such as "..", and such files are skipped.
        /// </summary>
        private static string GetLocalFileName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            int index = name.LastIndexOfAny(new char[] { '/', '\\', ':' });
            string result = index >= 0 ? name.Substring(index + 1) : name;
            if (result.TrimEnd('.', ' ').Length == 0)
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Raised by each new socket, including those built by Websocket_Closed, so Connected fires
        /// again after every reconnect.
        /// </summary>
        private void Websocket_Opened(object sender, EventArgs e)
        {
            System.Diagnostics.Trace.WriteLine("Websocket_Opened");
            if (this.connectTask != null)
            {
                this.connectTask.OnStepChanging("WebSocketConnected", TaskStep.WebSocketConnected);
            }
            // Copying the delegate first means a subscriber removed on another thread cannot make
            // the null check and the call see different values.
            EventHandler tempHandler = this.Connected;
            if (tempHandler != null)
            {
                tempHandler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Every close of an open link or of the current socket, including one caused by DoDisConnect,
        /// builds and opens a fresh socket, so the link keeps reconnecting.
        /// </summary>
        private void Websocket_Closed(object sender, EventArgs e)
        {
            System.Diagnostics.Trace.WriteLine("Websocket_Closed");

            // DisConnected is raised before any new socket is built, so subscribers see the
            // disconnect first and Connected again once the new socket opens.
            EventHandler tempHandler = this.DisConnected;
            if (tempHandler != null)
            {
                tempHandler(this, EventArgs.Empty);
            }

            //reconnect
            // A socket whose open failed is reopened only while it is the link's current one: once a
            // Re-pair has replaced it, its loop stops, else each such loop would race the others for the field.
            if (sender != websocket && !((WebSocket4Net.WebSocket)sender).Handshaked)
                return;
            System.Diagnostics.Trace.WriteLine("Websocket_RetryConnect");
            // This relies on serverInfo set by StartClient. The socket setup here must stay the
            // same as in CreateWebSocket, because reconnected sockets do not go through that
            // method.
            websocket = new WebSocket4Net.WebSocket("ws://" + ipAddress.ToString() + ":" + serverInfo.Services[ServiceType.WebSocket].ToString());
            websocket.AutoSendPingInterval = 5;
            websocket.EnableAutoSendPing = true;
            websocket.Opened += new EventHandler(Websocket_Opened);
            websocket.Closed += new EventHandler(Websocket_Closed);
            websocket.MessageReceived += new EventHandler<WebSocket4Net.MessageReceivedEventArgs>(Websocket_MessageReceived);
            websocket.Open();
            System.Diagnostics.Trace.WriteLine("Websocket_RetryConnect_Complete");
        }

        /// <summary>
        /// Closes the raw socket, if any, and then the WebSocket; the WebSocket's Closed handler
        /// runs afterwards on its own thread.
        /// </summary>
        public void DoDisConnect()
        {
            if (client != null)
            {
                try
                {
                    client.Shutdown(SocketShutdown.Both);
                    client.Close();
                    client = null;
                }
                catch
                {
                    // The field is cleared even when Shutdown or Close throws, so a second call
                    // skips the raw socket.
                    client = null;
                }
            }

            if (websocket != null)
            {
                websocket.Close();
            }
        }

        /// <summary>
        /// Builds a NoticeItem from the notification JSON; fields missing from the JSON stay unset.
        /// An exception stops the parsing but still returns the item with the fields filled so far,
        /// so callers get a partial notice rather than null.
        /// </summary>
        private NoticeItem NoticeJsonConvert(Newtonsoft.Json.Linq.JObject notice)
        {
            NoticeItem ret = new NoticeItem();
            // A new Guid is made for each call, so the same notice received twice gets two
            // different ids.
            ret.Guid = System.Guid.NewGuid().ToString();
            ret.DeviceID = connection.DeviceInfo.PSN;

            try
            {
                Newtonsoft.Json.Linq.JToken detailsJson;
                if (notice.TryGetValue("details", out detailsJson))
                {
                    // details may arrive either as a JSON string or as an object; ToString
                    // followed by DeserializeObject gives a JObject in both cases, while an array
                    // makes the cast throw.
                    Newtonsoft.Json.Linq.JObject details = (Newtonsoft.Json.Linq.JObject)JsonConvert.DeserializeObject(detailsJson.ToString());

                    Newtonsoft.Json.Linq.JToken valueToken;

                    //TickerText
                    if (details.TryGetValue("tickerText", out valueToken))
                    {
                        ret.TickerText = valueToken.ToString();
                    }

                    //When
                    if (details.TryGetValue("when", out valueToken))
                    {
                        // A when value of 0 means the device gave no time, so the local receive
                        // time is used instead.
                        double when = (double)valueToken;
                        if (when == 0)
                        {
                            ret.Time = DateTime.Now;
                        }
                        else
                        {
                            ret.Time = System.DateTimeUtils.DateTimeFrom1970((double)valueToken);
                        }
                    }

                    if (details.TryGetValue("extras", out valueToken))
                    {
                        Newtonsoft.Json.Linq.JToken mMapToken;
                        // Two layouts are accepted: extras with an mMap object holding plain
                        // values, or flat extras whose values may be wrapped as {"mText": ...}. In
                        // the flat layout, SummaryText comes from android.bigText, and the package
                        // name comes only from the header.
                        if (((Newtonsoft.Json.Linq.JObject)valueToken).TryGetValue("mMap", out mMapToken))
                        {
                            if (((Newtonsoft.Json.Linq.JObject)mMapToken).TryGetValue("android.title", out valueToken))
                            {
                                ret.Title = valueToken.ToString();
                            }

                            if (((Newtonsoft.Json.Linq.JObject)mMapToken).TryGetValue("android.text", out valueToken))
                            {
                                ret.Text = valueToken.ToString();
                            }

                            if (((Newtonsoft.Json.Linq.JObject)mMapToken).TryGetValue("android.summaryText", out valueToken))
                            {
                                ret.SummaryText = valueToken.ToString();
                            }

                            Newtonsoft.Json.Linq.JToken jsonValue;

                            if (((Newtonsoft.Json.Linq.JObject)mMapToken).TryGetValue("android.textLines", out valueToken))
                            {
                                Newtonsoft.Json.Linq.JArray jarr = (Newtonsoft.Json.Linq.JArray)valueToken;
                                // The array has one slot per element, but an index moves forward
                                // only when a line is found. Object elements without mText
                                // therefore leave null slots at the end; for example,
                                // [{"mText":"a"},{}] gives ["a", null].
                                ret.TextLines = new string[jarr.Count];

                                int index = 0;
                                if (jarr.Count > 0)
                                {
                                    if (jarr[0] is Newtonsoft.Json.Linq.JObject)
                                    {
                                        foreach (var item in jarr)
                                        {
                                            Newtonsoft.Json.Linq.JObject item2 = (Newtonsoft.Json.Linq.JObject)item;
                                            if (item2.TryGetValue("mText", out valueToken))
                                            {
                                                ret.TextLines[index++] = valueToken.ToString();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // The first element decides the element type; a mixed
                                        // array such as ["a", {"mText":"b"}] fails the JValue cast
                                        // on the second element and ends parsing through the
                                        // catch.
                                        foreach (Newtonsoft.Json.Linq.JValue item in jarr)
                                        {
                                            ret.TextLines[index++] = (string)(Newtonsoft.Json.Linq.JToken)item;
                                        }
                                    }
                                }
                            }

                            if (((Newtonsoft.Json.Linq.JObject)mMapToken).TryGetValue("android.appInfo", out jsonValue))
                            {
                                if (((Newtonsoft.Json.Linq.JObject)jsonValue).TryGetValue("packageName", out valueToken))
                                {
                                    ret.PackageName = valueToken.ToString();
                                }
                            }
                        }
                        else
                        {
                            // Each flat field takes the inner mText when the value is an object
                            // that has one; otherwise it takes the token's text, which for an
                            // object is its JSON.
                            Newtonsoft.Json.Linq.JObject extras = (Newtonsoft.Json.Linq.JObject)valueToken;
                            Newtonsoft.Json.Linq.JToken extraToken;
                            Newtonsoft.Json.Linq.JToken valueToken2;
                            if (extras.TryGetValue("android.title", out extraToken))
                            {
                                if (extraToken is Newtonsoft.Json.Linq.JObject)
                                {
                                    if (((Newtonsoft.Json.Linq.JObject)extraToken).TryGetValue("mText", out valueToken2))
                                    {
                                        ret.Title = valueToken2.ToString();
                                    }
                                    else
                                    {
                                        ret.Title = extraToken.ToString();
                                    }
                                }
                                else
                                {
                                    ret.Title = extraToken.ToString();
                                }
                            }

                            if (extras.TryGetValue("android.text", out extraToken))
                            {
                                if (extraToken is Newtonsoft.Json.Linq.JObject)
                                {
                                    if (((Newtonsoft.Json.Linq.JObject)extraToken).TryGetValue("mText", out valueToken2))
                                    {
                                        ret.Text = valueToken2.ToString();
                                    }
                                    else
                                    {
                                        ret.Text = extraToken.ToString();
                                    }
                                }
                                else
                                {
                                    ret.Text = extraToken.ToString();
                                }
                            }

                            if (extras.TryGetValue("android.bigText", out extraToken))
                            {
                                if (extraToken is Newtonsoft.Json.Linq.JObject)
                                {
                                    if (((Newtonsoft.Json.Linq.JObject)extraToken).TryGetValue("mText", out valueToken2))
                                    {
                                        ret.SummaryText = valueToken2.ToString();
                                    }
                                    else
                                    {
                                        ret.SummaryText = extraToken.ToString();
                                    }
                                }
                                else
                                {
                                    ret.SummaryText = extraToken.ToString();
                                }
                            }

                            if (extras.TryGetValue("android.textLines", out extraToken))
                            {
                                Newtonsoft.Json.Linq.JArray jarr = (Newtonsoft.Json.Linq.JArray)extraToken;
                                ret.TextLines = new string[jarr.Count];

                                int index = 0;
                                if (jarr.Count > 0)
                                {
                                    if (jarr[0] is Newtonsoft.Json.Linq.JObject)
                                    {
                                        foreach (var item in jarr)
                                        {
                                            Newtonsoft.Json.Linq.JObject item2 = (Newtonsoft.Json.Linq.JObject)item;
                                            if (item2.TryGetValue("mText", out valueToken))
                                            {
                                                ret.TextLines[index++] = valueToken.ToString();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        foreach (Newtonsoft.Json.Linq.JValue item in jarr)
                                        {
                                            ret.TextLines[index++] = (string)(Newtonsoft.Json.Linq.JToken)item;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    //Icon
                    if (details.TryGetValue("largeIcon", out valueToken))
                    {
                        Newtonsoft.Json.Linq.JToken jsonValue;
                        if (((Newtonsoft.Json.Linq.JObject)valueToken).TryGetValue("mBuffer", out jsonValue))
                        {
                            Newtonsoft.Json.Linq.JArray jarr = (Newtonsoft.Json.Linq.JArray)jsonValue;
                        }
                    }
                }
                // The header only fills the package name when extras gave none, trying
                // getPackageName first and then pkg.
                if (notice.TryGetValue("header", out detailsJson))
                {
                    Newtonsoft.Json.Linq.JObject header = (Newtonsoft.Json.Linq.JObject)JsonConvert.DeserializeObject(detailsJson.ToString());
                    if (string.IsNullOrEmpty(ret.PackageName))
                    {
                        Newtonsoft.Json.Linq.JToken valueToken;
                        if (header.TryGetValue("getPackageName", out valueToken))
                        {
                            ret.PackageName = valueToken.ToString();
                        }
                        else if (header.TryGetValue("pkg", out valueToken))
                        {
                            ret.PackageName = valueToken.ToString();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Trace output includes the whole notice JSON, so every field of a notice that
                // fails to parse appears in the log.
                System.Diagnostics.Trace.WriteLine(string.Format("Notice {0} convert error: {1}", notice.ToString(), e.ToString()));
            }

            return ret;
        }
    }

}
