/*
 * Connects this PC to a socket device, either through a pairing web service or by letting the
 * device call back. OnWork tries server pairing when that option is set. Otherwise it retries the
 * device's last known address, then up to five times opens a TCP listener on a free port taken
 * from SocketDeviceManager.PortList. While it listens, GetQRCode publishes a QR bitmap of this
 * machine's IPv4 addresses and port through OnStepChanging. When the device sends its
 * SocketDeviceInfo as JSON, the task starts the client with it, raises ReceiveInfo and saves it;
 * every wait loop stops on Connected or cancellation.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using ThoughtWorks.QRCode.Codec;
using ZALRELIN.Common;
using ZALRELIN.Configuration;

namespace ZALRELIN.Device.SocketDevice
{
    /// <summary>
    /// Runs as an AsyncTask, spawning sub-tasks with NewTask for listening and QR generation, and
    /// reports progress to its owner through OnStepChanging with TaskStep values.
    /// </summary>
    class SocketConnectTask : AsyncTask
    {
        private SocketDevice device;
        private IDeviceConnection connection;
        /// <summary>
        /// Snapshot of connection.Status taken in the constructor, exposed by the Status property;
        /// the wait loops read connection.Status live instead.
        /// </summary>
        private DeviceConnectionStatus status;
        /// <summary>
        /// Created once per task instance by the first StartListening call, so later listening
        /// retries reuse it and it keeps the port captured on that first call.
        /// </summary>
        private Thread QRCodeThread = null;
        /// <summary>
        /// Last SocketDeviceInfo turned into a QR code; GetQRCode compares fresh addresses against
        /// it to decide whether to publish a new bitmap.
        /// </summary>
        private SocketDeviceInfo localInfo;
        private ConnectionOptions options;

        /// <summary>
        /// Raised with the device's SocketDeviceInfo, from ConnectByServer before the client is
        /// started and from each accepted callback that arrives while not yet connected.
        /// </summary>
        public event ReceiveInfoEventHandler ReceiveInfo;

        public SocketConnectTask(SocketDevice device, ConnectionOptions options, IDeviceConnection connection)
        {
            this.device = device;
            this.connection = connection;
            // Only a snapshot; the Status property keeps returning this value even after the live
            // connection changes.
            this.status = connection.Status;

            this.options = options;
        }

        protected override bool OnWork(object workUserState)
        {
            Trace.WriteLine("SocketConnectTask begin. options:" + options.ToString());

            // Server pairing is exclusive: when it fails, OnWork returns at once without trying
            // the saved address or the listener.
            if (options == ConnectionOptions.LinkByServer)
                return ConnectByServer();

            // With a previously known device address, it first tries a direct client connection
            // and waits at most five 200 ms sleeps, about one second, for Connected.
            if (device.Connection.SocketInfo != null)
            {
                if (device.Connection.Client.StartClient(device.Connection.SocketInfo, this, 1))
                {
                    int i = 0;
                    while (!IsCancelled && connection.Status != DeviceConnectionStatus.Connected && i++ < 5)
                    {
                        Sleep(200);
                    }

                    if (connection.Status == DeviceConnectionStatus.Connected)
                    {
                        return true;
                    }

                    // A cancel during that wait ends the task; a plain timeout falls through to
                    // the listening attempts below.
                    if (IsCancelled)
                    {
                        return false;
                    }
                }
            }

            int timeout = 1000;
            // Each of up to five attempts reserves a new port and runs StartListening as a
            // sub-task, stops once WaitDone reports true, and otherwise pauses one second before
            // the next attempt.
            for (int i = 0; i < 5; i++)
            {
                if (IsCancelled)
                    break;

                int port = GetPort();
                var t = NewTask("", StartListening, port, OnCompletedHandler);
                t.Start();
                if (t.WaitDone())
                    break;

                Sleep(timeout);
            }

            OnStepChanging("ConnectComplete", TaskStep.ConnectComplete);

            // The result is the connection's online flag, not whether a listening attempt
            // finished.
            return connection.IsOnline ? true : false;
        }

        public void OnCompletedHandler(object sender, SyncCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Pairs through the web service using the first entry of
        /// SocketDeviceManager.DeciveInfoDic, which must carry a UUID. It asks the service for the
        /// device's current IP, rewrites the entry's address list, then starts the client and waits
        /// up to 25 sleeps of 200 ms, about five seconds. Any exception is logged and yields false.
        /// </summary>
        private bool ConnectByServer()
        {
            if (SocketDeviceManager.DeciveInfoDic != null && SocketDeviceManager.DeciveInfoDic.Count > 0)
            {
                try
                {
                    SocketDeviceInfo info = null;
                    // Fallback port paired with the service's IP when the saved info has no
                    // address entries.
                    int port = 0x1500;
                    foreach (var item in SocketDeviceManager.DeciveInfoDic.Values)
                    {
                        info = item;
                        break;
                    }
                    if (info == null || string.IsNullOrEmpty(info.UUID))
                    {
                        ErrorText = "No LocalInfo.";
                        return false;
                    }

                    // info and device.Connection.SocketInfo are the same object from here, so the
                    // IPS rewrite below also changes info.IPS, which the StartClient check reads.
                    device.Connection.SocketInfo = info;
                    // The SensorDebug setting switches the pairing requests to the debug service
                    // host.
                    bool readBool = BaseConfig.Instance.System.ReadBool("SensorDebug", false);
                    string webApiHost = "https://pair-api.example";
                    if (readBool)
                    {
                        webApiHost = "https://pair-api-debug.example";
                    }

                    string getIPJson = AsynchronousClient.HttpGet(webApiHost + "/manager/v1/pair-ip/" + info.UUID);
                    WebDeviceInfo webDeviceInfo = null;
                    if (!string.IsNullOrEmpty(getIPJson))
                    {
                        try
                        {
                            webDeviceInfo = JsonConvert.DeserializeObject<WebDeviceInfo>(getIPJson);
                            // On an "ok" reply with data, the address list is cut to a single
                            // entry: the returned IP with the port of the old first entry. For
                            // example, a saved entry on some port P and a reply naming a new IP
                            // yield one pair, that IP's 32-bit value with P.
                            if (webDeviceInfo.msg == "ok" && !string.IsNullOrEmpty(webDeviceInfo.data))
                            {
                                if (device.Connection.SocketInfo.IPS != null && device.Connection.SocketInfo.IPS.Count > 0)
                                {
                                    port = device.Connection.SocketInfo.IPS[0].Value;
                                }
                                else if (device.Connection.SocketInfo.IPS == null)
                                {
                                    device.Connection.SocketInfo.IPS = new List<KeyValuePair<int, int>>();
                                }

                                var node = new KeyValuePair<int, int>((int)(IPAddress.Parse(webDeviceInfo.data).Address), port);
                                device.Connection.SocketInfo.IPS.Clear();
                                device.Connection.SocketInfo.IPS.Add(node);
                            }
                            else if (webDeviceInfo.msg == "ok")//没有数据
                            {
                                // Web failures only set ErrorText; the code still goes on to try
                                // the saved address list.
                                ErrorText = "Get no data";
                            }
                            else
                            {
                                ErrorText = webDeviceInfo.msg;
                            }
                        }
                        catch
                        {
                            ErrorText = "Get Error WebData";
                        }
                    }
                    else
                    {
                        ErrorText = "Get WebData Error";
                    }

                    if (ReceiveInfo != null)
                    {
                        ReceiveInfo(this, info);
                    }

                    // No addresses, or a client that fails to start, clears the device's
                    // SocketInfo and fails, so the stale entry is not reused later.
                    if (info.IPS != null && info.IPS.Count > 0 && device.Connection.Client.StartClient(device.Connection.SocketInfo, this, 1))
                    {
                        int i = 0;
                        while (!IsCancelled && connection.Status != DeviceConnectionStatus.Connected && i++ < 25)
                        {
                            Sleep(200);
                        }

                        if (connection.Status == DeviceConnectionStatus.Connected)
                        {
                            // Only a confirmed connection is saved through DBHelper; a timeout
                            // without cancel returns false at the end and leaves SocketInfo set.
                            DBHelper.SaveDeviceInfo(info);
                            return true;
                        }

                        if (IsCancelled)
                        {
                            device.Connection.SocketInfo = null;
                            return false;
                        }
                    }
                    else
                    {
                        device.Connection.SocketInfo = null;
                        return false;
                    }

                }
                catch (Exception exception)
                {
                    Trace.WriteLine("ConnectByServer error: " + exception.ToString());
                }
            }

            return false;
        }

        /// <summary>
        /// Describes this PC for the QR code: a fresh GUID as UUID, the host name, and one
        /// (address, port) pair for each IPv4 unicast address of every interface that is up,
        /// supports multicast, is not loopback and has IPv4 properties.
        /// </summary>
        private SocketDeviceInfo GetSocketDeviceInfo(int port)
        {
            SocketDeviceInfo info = new SocketDeviceInfo();
            info.UUID = Guid.NewGuid().ToString();
            info.Name = Dns.GetHostName();

            List<KeyValuePair<int, int>> list = new List<KeyValuePair<int, int>>();
            var interfaces = NetworkInterface.GetAllNetworkInterfaces();
            foreach (var n in interfaces)
            {
                if (n.SupportsMulticast && n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.GetIPProperties().GetIPv4Properties() != null)
                {
                    Loger.Info(string.Format("Network Interface: {0}", n.Name));
                    IPInterfaceProperties IpProps = n.GetIPProperties();
                    foreach (IPAddressInformation ip in IpProps.UnicastAddresses)
                    {
                        if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            Loger.Info(string.Format("\tUniCast: {0}", ip.Address));
                            // Each address is stored as the int cast of IPAddress.Address, paired
                            // with the same listening port.
                            list.Add(new KeyValuePair<int, int>((int)ip.Address.Address, port));
                        }
                    }
                }
            }

            info.IPS = list;
            return info;
        }

        private int IP2Int2(string ipStr)
        {
            int result = 0;
            string[] ipStrArr = ipStr.Split('.');
            for (int i = 0; i < ipStrArr.Length; i++)
            {
                int temp = int.Parse(ipStrArr[i]);
                temp = temp << ((ipStrArr.Length - i - 1) * 8);
                result += temp;
            }
            return result;
        }

        /// <summary>
        /// Scans upward from 11000 for the first port not in the shared PortList and reserves it
        /// there. With {11000, 11001} taken, it adds and returns 11002. If every port below 65535
        /// is taken, the loop ends and 65535 is returned without being added.
        /// </summary>
        private int GetPort()
        {
            int max = ushort.MaxValue;
            int min = 11000;
            while (min < max)
            {
                if (SocketDeviceManager.PortList.Contains(min))
                {
                    min++;
                    continue;
                }

                SocketDeviceManager.PortList.Add(min);
                break;
            }

            return min;
        }

        public static uint IP2Int(string ipStr)
        {
            string[] ip = ipStr.Split('.');
            uint orMask = 4294967040u;
            uint result = orMask | byte.Parse(ip[3]);

            orMask = 4294902015u;
            result = (result & orMask) | (uint.Parse(ip[2]) << 8);

            orMask = 4278255615u;
            result = (result & orMask) | (uint.Parse(ip[1]) << 16);

            orMask = 16777215u;
            result = (result & orMask) | (uint.Parse(ip[0]) << 24);
            return result;
        }

        public static string Int2IP(int ipNum)
        {
            string ipStr = string.Empty;

            int moveBits = 8;
            int maskBits = 1;
            for (int i = 3; i > 0; i--)
            {
                ipStr += (ipNum / (maskBits << (moveBits * i))).ToString();
                ipNum %= (int)(maskBits << (moveBits * i));
                ipStr += ".";
            }

            ipStr += ipNum.ToString();
            return ipStr;
        }

        [Obfuscation]
        private Bitmap GetConnectBitmap(SocketDeviceInfo info)
        {
            Bitmap qrcode = null;
            string json = JsonConvert.SerializeObject(info);
            QRCodeEncoder encoder = new QRCodeEncoder();
            encoder.QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE;
            encoder.QRCodeScale = 4;
            encoder.QRCodeVersion = 0;
            encoder.QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.M;
            encoder.QRCodeBackgroundColor = Color.White;
            encoder.QRCodeForegroundColor = Color.Black;
            qrcode = encoder.Encode(json, Encoding.UTF8);
            return qrcode;
        }

        private void CreatWebSocket()
        {
            WebClient wb = new WebClient();

        }

        /// <summary>
        /// Listens on every local IPv4 address at the given port and publishes a QR code once, then
        /// loops until cancel, completion or Connected. Each pass starts a thread that blocks on
        /// one Accept and waits up to 100 sleeps of 500 ms, 50 seconds, before starting another.
        /// The result is true whenever the loop exits without an exception, connected or not.
        /// </summary>
        public bool StartListening(AsyncTask task, int port)
        {
            bool result = false;

            // Data buffer for incoming data.
            byte[] bytes = new Byte[1024];

            OnStepChanging("CreatePCServer", TaskStep.CreatePCServer);

            // Establish the local endpoint for the socket.
            IPEndPoint localEndPoint = new IPEndPoint(IPAddress.Any, port);

            // Create a TCP/IP socket.
            Socket listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

            Trace.WriteLine("StartListening port: " + port.ToString());
            // Bind the socket to the local endpoint and listen for incoming connections.
            try
            {
                listener.Bind(localEndPoint);
                listener.Listen(10);

                var t = NewTask("", GetQRCode, port, OnCompletedHandler);
                t.Start();

                // The refresh thread re-runs GetQRCode every five seconds, so the shown code
                // changes only when local addresses change.
                if (QRCodeThread == null)
                {
                    QRCodeThread = new Thread(() =>
                    {
                        while (!IsCancelled && !IsCompleted && connection.Status != DeviceConnectionStatus.Connected)
                        {
                            Thread.Sleep(5000);
                            var task2 = NewTask("", GetQRCode, port);
                            task2.Start();
                        }
                    });

                    QRCodeThread.Start();
                }

                // Start listening for connections.
                var iFirst = 0;
                while (!IsCancelled && !IsCompleted && connection.Status != DeviceConnectionStatus.Connected)
                {
                    Trace.WriteLine("Waiting for a connection...");
                    // Program is suspended while waiting for an incoming connection.
                    new Thread(() =>
                    {
                        try
                        {
                            Socket socketSer = listener.Accept();
                            if (iFirst == 0)
                            {
                                OnStepChanging("PCServerConnected", TaskStep.PCServerConnected);
                            }

                            // A three-second receive timeout keeps a silent client from holding
                            // this accept thread.
                            socketSer.ReceiveTimeout = 3000;
                            byte[] bytesHead = new byte[4];
                            int headlen = socketSer.Receive(bytesHead);
                            if (iFirst == 0)
                            {
                                OnStepChanging("ReceiveHeader", TaskStep.ReceiveHeader);
                            }

                            int bodylen = bytesHead[0] & 0xff | bytesHead[1] & 0xff | bytesHead[2] & 0xff | bytesHead[3] & 0xff;
                            byte[] bytesBody = new byte[bodylen];
                            int resultc = socketSer.Receive(bytesBody);
                            if (iFirst == 0)
                            {
                                OnStepChanging("ReceiveBody", TaskStep.ReceiveBody);
                            }

                            string json = Encoding.UTF8.GetString(bytesBody);
                            Console.WriteLine(json);

                            Trace.WriteLine("Receive SocketDeviceInfo: " + json);

                            SocketDeviceInfo info = JsonConvert.DeserializeObject<SocketDeviceInfo>(json);
                            if (info != null && iFirst == 0)
                            {
                                OnStepChanging("AnalyzeDataSuccess", TaskStep.AnalyzeDataSuccess);
                            }

                            // A reply after the connection is up is ignored; otherwise the client
                            // starts from the device's data, ReceiveInfo fires and the info is
                            // saved.
                            if (info != null && connection.Status != DeviceConnectionStatus.Connected)
                            {
                                iFirst++;
                                device.Connection.Client.StartClient(info, this, 3);
                                if (ReceiveInfo != null)
                                {
                                    ReceiveInfo(this, info);
                                }

                                DBHelper.SaveDeviceInfo(info);
                            }
                            socketSer.Shutdown(SocketShutdown.Both);
                            socketSer.Close();
                        }
                        catch (Exception e)
                        {
                            // An Accept still pending when the listener closes at the end of this
                            // method also ends up here.
                            Console.WriteLine(e);
                        }

                    }).Start();

                    int waitcount = 100;
                    while (!IsCancelled && !IsCompleted && connection.Status != DeviceConnectionStatus.Connected && waitcount != 0)
                    {
                        waitcount--;
                        Thread.Sleep(500);
                    }

                }

                result = true;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
                result = false;
            }

            // Closing the listener stops any accept thread still waiting on it.
            listener.Close();
            return result;
        }

        /// <summary>
        /// Rebuilds this PC's description and publishes a new QR bitmap only when nothing is cached
        /// or some (address, port) pair is missing from the cached one; addresses that merely
        /// disappear do not trigger it. The fresh UUID is not compared, so an unchanged network
        /// returns false and keeps the old code.
        /// </summary>
        public bool GetQRCode(AsyncTask task, int port)
        {
            OnStepChanging("IP Checking", TaskStep.IPChecking);

            var info = GetSocketDeviceInfo(port);
            bool flag = false;
            if (localInfo == null || localInfo.IPS == null)
            {
                flag = true;
            }
            else if (info.IPS != null)
            {
                foreach (var item in info.IPS)
                {
                    if (!localInfo.IPS.Contains(item))
                    {
                        flag = true;
                        Trace.WriteLine("Network Interface Changed!");
                        break;
                    }
                }
            }
            else
            {
                flag = true;
            }

            if (flag)
            {
                var connectBitmap = GetConnectBitmap(info);
                Trace.WriteLine("IP info : " + JsonConvert.SerializeObject(info));
                localInfo = info;
                // The bitmap travels to the owner as the step's payload, with an empty text
                // argument.
                OnStepChanging("Return QRCode", TaskStep.ReturnQRCode, string.Empty, connectBitmap);

                return true;
            }

            return false;
        }

        public DeviceConnectionStatus Status
        {
            get { return status; }
        }

        public ConnectionOptions Options
        {
            get { return options; }
        }
    }
}
