// Stand-in for the Android companion app that the Wi-Fi device (part 008) talks to: on 127.0.0.1 only, it sends the pairing message, serves the service table, device info, app names and icons, a WebSocket channel, downloads from its device folder and uploads into it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SocketPhonePeer
{
    /// <summary>
    /// A phone whose storage is a folder. Each service listens on its own loopback port. Files
    /// the PC sends land in &lt;folder&gt;/Download. Loops end when the peer is disposed, when the
    /// other side closes, or after 30 s without traffic.
    /// </summary>
    public class PhonePeer : IDisposable
    {
        const string WebSocketGuid = "258EAFA5-E914-47DA-95CA-C5AB0DC85B11";
        const string NotificationSettings = "android.settings.ACTION_NOTIFICATION_LISTENER_SETTINGS";

        readonly string folder;
        readonly List<TcpListener> listeners = new List<TcpListener>();
        readonly List<TcpClient> clients = new List<TcpClient>();
        readonly object sendLock = new object();
        Stream channel;
        volatile bool stopped;

        readonly List<string> received = new List<string>();
        readonly List<string> actions = new List<string>();

        /// <summary>App names by package name, for the PC's app lookups; an unknown package answers its package name.</summary>
        public readonly Dictionary<string, string> AppNames = new Dictionary<string, string>();

        public PhonePeer(string folder, string name)
        {
            this.folder = Path.GetFullPath(folder);
            Name = name;
            UUID = Guid.NewGuid().ToString();
            StoragePermission = true;
            HandshakeDelay = 300;
            HttpPort = Listen(ServeInfo);
            WebSocketPort = Listen(ServeWebSocket);
            DownloadPort = Listen(ServeDownload);
            UploadPort = Listen(ServeUpload);
        }

        public string UUID { get; private set; }

        public string Name { get; private set; }

        public int HttpPort { get; private set; }

        public int WebSocketPort { get; private set; }

        public int DownloadPort { get; private set; }

        public int UploadPort { get; private set; }

        public bool StoragePermission { get; set; }

        /// <summary>Off until the PC opens the notification-listener settings (the person at the phone turns it on there) or a test sets it.</summary>
        public bool NotifyPermission { get; set; }

        /// <summary>Milliseconds the phone takes to answer a WebSocket handshake (a phone on Wi-Fi is slower than loopback).</summary>
        public int HandshakeDelay { get; set; }

        /// <summary>Texts received on the WebSocket channel, in order.</summary>
        public string[] Received
        {
            get { lock (received) return received.ToArray(); }
        }

        /// <summary>The actions the PC asked the phone to open.</summary>
        public string[] Actions
        {
            get { lock (actions) return actions.ToArray(); }
        }

        public bool ChannelOpen
        {
            get { return channel != null; }
        }

        /// <summary>
        /// Sends the pairing message to the PC listening on 127.0.0.1:pcPort, as scanning its QR
        /// code does: a 4-byte big-endian length, then the device info naming the HTTP port (the PC
        /// takes the length from one byte, so the name must stay short). Tries until timeout (ms);
        /// true when sent.
        /// </summary>
        public bool Pair(int pcPort, int timeout)
        {
            byte[] body = Encoding.UTF8.GetBytes(DeviceInfoJson(true));
            byte[] message = new byte[4 + body.Length];
            message[0] = (byte)(body.Length >> 24);
            message[1] = (byte)(body.Length >> 16);
            message[2] = (byte)(body.Length >> 8);
            message[3] = (byte)body.Length;
            Buffer.BlockCopy(body, 0, message, 4, body.Length);
            DateTime end = DateTime.Now.AddMilliseconds(timeout);
            while (!stopped && DateTime.Now < end)
            {
                TcpClient client = new TcpClient();
                try
                {
                    client.Connect(IPAddress.Loopback, pcPort);
                }
                catch (Exception)
                {
                    client.Close();
                    Thread.Sleep(200);
                    continue;
                }
                try
                {
                    // The PC reads the message, then closes.
                    client.GetStream().Write(message, 0, message.Length);
                    client.ReceiveTimeout = 3000;
                    client.GetStream().Read(new byte[16], 0, 16);
                }
                catch (Exception)
                {
                }
                client.Close();
                return true;
            }
            return false;
        }

        public string PushText(string text)
        {
            return Push("Message", text);
        }

        public string PushLink(string url)
        {
            return Push("HTTPLink", url);
        }

        /// <summary>Offers files of the folder (paths relative to it, '/'-separated) for the PC to download.</summary>
        public string PushFiles(params string[] relativePaths)
        {
            JArray files = new JArray();
            foreach (string relative in relativePaths)
            {
                FileInfo file = new FileInfo(Path.Combine(folder, relative));
                files.Add(new JObject(
                    new JProperty("UUID", Guid.NewGuid().ToString()),
                    new JProperty("Name", file.Name),
                    new JProperty("Path", "/" + relative.TrimStart('/')),
                    new JProperty("Type", "UNKNOWN"),
                    new JProperty("Size", file.Length),
                    new JProperty("CreateTime", Millis(file.CreationTimeUtc)),
                    new JProperty("ModifyTime", Millis(file.LastWriteTimeUtc))));
            }
            return Push("Files", files);
        }

        /// <summary>Mirrors a notification of the app packageName, shaped as the phone's listener reports it.</summary>
        public string PushNotification(string packageName, string title, string text)
        {
            JObject extras = new JObject(new JProperty("android.title", title), new JProperty("android.text", text));
            JObject details = new JObject(
                new JProperty("tickerText", title),
                new JProperty("when", Millis(DateTime.UtcNow)),
                new JProperty("extras", extras));
            JObject header = new JObject(new JProperty("id", 1), new JProperty("pkg", packageName), new JProperty("uid", 10000));
            return Push("Notify", new JObject(new JProperty("details", details), new JProperty("header", header)));
        }

        /// <summary>Sends one message on the channel; returns its id (null when no channel is open).</summary>
        string Push(string type, JToken content)
        {
            if (channel == null)
                return null;
            string id = Guid.NewGuid().ToString();
            double now = Millis(DateTime.UtcNow);
            JObject message = new JObject(
                new JProperty("id", id),
                new JProperty("Type", type),
                new JProperty("Content", content),
                new JProperty("CreateTime", now),
                new JProperty("LastUpdateTime", now));
            SendText(message.ToString(Formatting.None));
            return id;
        }

        string DeviceInfoJson(bool withAddress)
        {
            JObject info = new JObject(
                new JProperty("UUID", UUID),
                new JProperty("Name", Name),
                new JProperty("Permission", new JObject(new JProperty("Storage", StoragePermission), new JProperty("Notify", NotifyPermission))));
            if (withAddress)
            {
                // 127.0.0.1 with its first byte lowest, as the PC reads the address.
                byte[] ip = IPAddress.Loopback.GetAddressBytes();
                int key = ip[0] | ip[1] << 8 | ip[2] << 16 | ip[3] << 24;
                info.Add("IPS", new JArray(new JObject(new JProperty("Key", key), new JProperty("Value", HttpPort))));
            }
            return info.ToString(Formatting.None);
        }

        int Listen(Action<TcpClient> serve)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            listeners.Add(listener);
            new Thread(() =>
            {
                while (!stopped)
                {
                    TcpClient client;
                    try
                    {
                        client = listener.AcceptTcpClient();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    lock (clients)
                        clients.Add(client);
                    new Thread(() =>
                    {
                        try
                        {
                            client.ReceiveTimeout = 30000;
                            serve(client);
                        }
                        catch (Exception)
                        {
                        }
                        finally
                        {
                            client.Close();
                        }
                    }) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        /// <summary>The service table, device info, settings actions and app lookups.</summary>
        void ServeInfo(TcpClient client)
        {
            Request request = Request.Read(client.GetStream());
            string path = request.Path;
            if (path == "/")
            {
                JObject services = new JObject(
                    new JProperty("WebInfo", HttpPort),
                    new JProperty("FileUpload", UploadPort),
                    new JProperty("FileDownload", DownloadPort),
                    new JProperty("WebSocket", WebSocketPort));
                Respond(client, 200, "application/json", Encoding.UTF8.GetBytes(new JObject(new JProperty("UUID", UUID), new JProperty("Name", Name), new JProperty("Services", services)).ToString(Formatting.None)));
            }
            else if (path == "/DeviceInfo")
            {
                // The same device info as the pairing message, address included.
                Respond(client, 200, "application/json", Encoding.UTF8.GetBytes(DeviceInfoJson(true)));
            }
            else if (path == "/Action")
            {
                string action = request.Query("action");
                lock (actions)
                    actions.Add(action);
                if (action == NotificationSettings)
                    NotifyPermission = true;
                Respond(client, 200, "application/json", Encoding.UTF8.GetBytes("{\"result\":\"ok\"}"));
            }
            else if (path == "/GetAppInfo")
            {
                string package = request.Query("package_name");
                string name;
                lock (AppNames)
                {
                    if (!AppNames.TryGetValue(package, out name))
                        name = package;
                }
                Respond(client, 200, "application/json", Encoding.UTF8.GetBytes(new JObject(new JProperty("name", name)).ToString(Formatting.None)));
            }
            else if (path == "/GetAppIcon")
            {
                // No app art ships: a blank icon.
                using (Bitmap icon = new Bitmap(48, 48))
                using (MemoryStream png = new MemoryStream())
                {
                    icon.Save(png, ImageFormat.Png);
                    Respond(client, 200, "image/png", png.ToArray());
                }
            }
            else
            {
                Respond(client, 404, "text/plain", new byte[0]);
            }
        }

        /// <summary>GET /&lt;path&gt; gives that file of the folder.</summary>
        void ServeDownload(TcpClient client)
        {
            Request request = Request.Read(client.GetStream());
            string file = Path.GetFullPath(Path.Combine(folder, request.Path.TrimStart('/')));
            if (request.Method == "GET" && file.StartsWith(folder + Path.DirectorySeparatorChar) && File.Exists(file))
                Respond(client, 200, "application/octet-stream", File.ReadAllBytes(file));
            else
                Respond(client, 404, "text/plain", new byte[0]);
        }

        /// <summary>POST /&lt;name&gt; with the file's bytes stores it in &lt;folder&gt;/Download.</summary>
        void ServeUpload(TcpClient client)
        {
            Request request = Request.Read(client.GetStream());
            string name = Path.GetFileName(request.Path.Substring(request.Path.LastIndexOf('/') + 1));
            if (request.Method != "POST" || string.IsNullOrEmpty(name))
            {
                Respond(client, 400, "text/plain", new byte[0]);
                return;
            }
            string dir = Path.Combine(folder, "Download");
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, name), request.Body);
            Respond(client, 200, "application/json", Encoding.UTF8.GetBytes("{\"result\":\"ok\"}"));
        }

        /// <summary>
        /// Accepts the PC's WebSocket: echoes the id of every message it sends (the phone's receipt),
        /// answers pings, and keeps the channel for the Push methods.
        /// </summary>
        void ServeWebSocket(TcpClient client)
        {
            NetworkStream stream = client.GetStream();
            Request request = Request.Read(stream);
            string key;
            if (!request.Headers.TryGetValue("sec-websocket-key", out key))
            {
                Respond(client, 400, "text/plain", new byte[0]);
                return;
            }
            string accept;
            using (SHA1 sha1 = SHA1.Create())
                accept = Convert.ToBase64String(sha1.ComputeHash(Encoding.ASCII.GetBytes(key.Trim() + WebSocketGuid)));
            Thread.Sleep(HandshakeDelay);
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n");
            lock (sendLock)
            {
                stream.Write(head, 0, head.Length);
                channel = stream;
            }
            try
            {
                List<byte> message = new List<byte>();
                while (!stopped)
                {
                    int opcode;
                    bool fin;
                    byte[] payload = ReadFrame(stream, out opcode, out fin);
                    if (opcode == 8)
                    {
                        WriteFrame(stream, 8, new byte[0]);
                        return;
                    }
                    if (opcode == 9)
                    {
                        WriteFrame(stream, 10, payload);
                        continue;
                    }
                    if (opcode == 10)
                        continue;
                    message.AddRange(payload);
                    if (!fin)
                        continue;
                    string text = Encoding.UTF8.GetString(message.ToArray());
                    message.Clear();
                    lock (received)
                        received.Add(text);
                    JObject sent = JObject.Parse(text);
                    WriteFrame(stream, 1, Encoding.UTF8.GetBytes(new JObject(new JProperty("id", sent.Value<string>("id")), new JProperty("Status", "Succeeded")).ToString(Formatting.None)));
                }
            }
            finally
            {
                lock (sendLock)
                {
                    if (channel == stream)
                        channel = null;
                }
            }
        }

        void SendText(string text)
        {
            lock (sendLock)
            {
                if (channel != null)
                    WriteFrame(channel, 1, Encoding.UTF8.GetBytes(text));
            }
        }

        void WriteFrame(Stream stream, int opcode, byte[] payload)
        {
            lock (sendLock)
            {
                MemoryStream frame = new MemoryStream();
                frame.WriteByte((byte)(0x80 | opcode));
                if (payload.Length < 126)
                {
                    frame.WriteByte((byte)payload.Length);
                }
                else if (payload.Length < 65536)
                {
                    frame.WriteByte(126);
                    frame.WriteByte((byte)(payload.Length >> 8));
                    frame.WriteByte((byte)payload.Length);
                }
                else
                {
                    frame.WriteByte(127);
                    for (int shift = 56; shift >= 0; shift -= 8)
                        frame.WriteByte((byte)((long)payload.Length >> shift));
                }
                frame.Write(payload, 0, payload.Length);
                stream.Write(frame.ToArray(), 0, (int)frame.Length);
            }
        }

        /// <summary>Reads one frame from the PC (always masked) and unmasks its payload.</summary>
        static byte[] ReadFrame(Stream stream, out int opcode, out bool fin)
        {
            byte[] head = ReadExactly(stream, 2);
            fin = (head[0] & 0x80) != 0;
            opcode = head[0] & 0x0F;
            long length = head[1] & 0x7F;
            if (length == 126)
            {
                byte[] ext = ReadExactly(stream, 2);
                length = ext[0] << 8 | ext[1];
            }
            else if (length == 127)
            {
                byte[] ext = ReadExactly(stream, 8);
                length = 0;
                for (int i = 0; i < 8; i++)
                    length = length << 8 | ext[i];
            }
            byte[] mask = (head[1] & 0x80) != 0 ? ReadExactly(stream, 4) : null;
            byte[] payload = ReadExactly(stream, (int)length);
            if (mask != null)
            {
                for (int i = 0; i < payload.Length; i++)
                    payload[i] ^= mask[i % 4];
            }
            return payload;
        }

        static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0)
                    throw new EndOfStreamException();
                read += n;
            }
            return buffer;
        }

        static void Respond(TcpClient client, int status, string contentType, byte[] body)
        {
            string head = "HTTP/1.1 " + status + (status == 200 ? " OK" : status == 404 ? " Not Found" : " Bad Request")
                + "\r\nContent-Type: " + contentType + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
            NetworkStream stream = client.GetStream();
            byte[] bytes = Encoding.ASCII.GetBytes(head);
            stream.Write(bytes, 0, bytes.Length);
            stream.Write(body, 0, body.Length);
        }

        static double Millis(DateTime utc)
        {
            return (utc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        }

        public void Dispose()
        {
            stopped = true;
            foreach (TcpListener listener in listeners)
                listener.Stop();
            lock (clients)
            {
                foreach (TcpClient client in clients)
                    client.Close();
            }
        }

        /// <summary>One HTTP request: method, path, query, lower-case headers and body.</summary>
        class Request
        {
            public string Method;
            public string Path;
            public string QueryString = string.Empty;
            public readonly Dictionary<string, string> Headers = new Dictionary<string, string>();
            public byte[] Body = new byte[0];

            public string Query(string name)
            {
                foreach (string pair in QueryString.Split('&'))
                {
                    int eq = pair.IndexOf('=');
                    if (eq > 0 && Uri.UnescapeDataString(pair.Substring(0, eq)) == name)
                        return Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
                }
                return string.Empty;
            }

            public static Request Read(Stream stream)
            {
                Request request = new Request();
                string[] first = ReadLine(stream).Split(' ');
                request.Method = first[0];
                string target = first.Length > 1 ? first[1] : "/";
                int question = target.IndexOf('?');
                if (question >= 0)
                {
                    request.QueryString = target.Substring(question + 1);
                    target = target.Substring(0, question);
                }
                request.Path = Uri.UnescapeDataString(target);
                for (int i = 0; i < 100; i++)
                {
                    string line = ReadLine(stream);
                    if (line.Length == 0)
                        break;
                    int colon = line.IndexOf(':');
                    if (colon > 0)
                        request.Headers[line.Substring(0, colon).Trim().ToLowerInvariant()] = line.Substring(colon + 1).Trim();
                }
                string value;
                if (request.Headers.TryGetValue("expect", out value) && value.ToLowerInvariant() == "100-continue")
                {
                    byte[] go = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                    stream.Write(go, 0, go.Length);
                }
                if (request.Headers.TryGetValue("content-length", out value))
                {
                    request.Body = ReadExactly(stream, int.Parse(value));
                }
                return request;
            }

            static string ReadLine(Stream stream)
            {
                StringBuilder line = new StringBuilder();
                for (int i = 0; i < 8192; i++)
                {
                    int b = stream.ReadByte();
                    if (b < 0 || b == '\n')
                        break;
                    if (b != '\r')
                        line.Append((char)b);
                }
                return line.ToString();
            }
        }
    }
}
