// Stand-in for the rating on/off switch server: a small HTTP server on 127.0.0.1 that answers every request with the switch value.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace RatingSwitch
{
    /// <summary>
    /// Point the rating helper at Url (environment variable DRAVEBEX_RATING_SWITCH_URL). Value is
    /// the body of each answer: "1" turns the rating prompt on, anything else off. Plain sockets
    /// are used because the helper POSTs without a Content-Length, which HttpListener refuses.
    /// </summary>
    public class LoopbackRatingSwitch : IDisposable
    {
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

        public string Value { get; set; }

        public string Url { get; private set; }

        public LoopbackRatingSwitch(string value)
        {
            Value = value;
            listener.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/rating/df";
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (true)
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
                using (client)
                using (NetworkStream stream = client.GetStream())
                {
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    while (!string.IsNullOrEmpty(reader.ReadLine()))
                    {
                    }
                    byte[] body = Encoding.UTF8.GetBytes(Value);
                    byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(body, 0, body.Length);
                }
            }
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
