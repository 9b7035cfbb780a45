// Stand-in for the CurlSharp library (libcurl for .NET, not served): an easy handle doing its transfer with HttpWebRequest.
using System;
using System.IO;
using System.Net;

namespace CurlSharp
{
    public enum CurlCode
    {
        Ok = 0,
        CouldntConnect = 7,
        HttpReturnedError = 22,
        WriteError = 23,
        OperationTimeouted = 28,
        AbortedByCallback = 42,
    }

    /// <summary>
    /// Receives size * nmemb bytes in buf; returning another count stops the transfer.
    /// </summary>
    public delegate int CurlWriteCallback(byte[] buf, int size, int nmemb, object extraData);

    /// <summary>
    /// Returning non-zero stops the transfer.
    /// </summary>
    public delegate int CurlProgressCallback(object extraData, double dlTotal, double dlNow, double ulTotal, double ulNow);

    public class CurlEasy : IDisposable
    {
        /// <summary>
        /// AutoReferer is never read in this stub, unlike libcurl, which sends a Referer header on
        /// redirects it follows.
        /// </summary>
        public bool AutoReferer { get; set; }
        public bool FollowLocation { get; set; }
        public string Url { get; set; }
        /// <summary>Seconds; 0 waits without limit.</summary>
        public int Timeout { get; set; }
        public CurlWriteCallback WriteFunction { get; set; }
        public object WriteData { get; set; }
        public CurlProgressCallback ProgressFunction { get; set; }
        public object ProgressData { get; set; }
        /// <summary>Byte offset to start the download at.</summary>
        public long ResumeFrom { get; set; }

        public CurlCode Perform()
        {
            var request = (HttpWebRequest)WebRequest.Create(Url);
            request.AllowAutoRedirect = FollowLocation;
            if (Timeout > 0)
                request.Timeout = Timeout * 1000;
            if (ResumeFrom > 0)
                request.AddRange(ResumeFrom);
            try
            {
                using (WebResponse response = request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                {
                    double total = response.ContentLength;
                    double now = 0;
                    byte[] buffer = new byte[16384];
                    int read;
                    while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        byte[] chunk = new byte[read];
                        Array.Copy(buffer, chunk, read);
                        if (WriteFunction != null && WriteFunction(chunk, 1, read, WriteData) != read)
                            return CurlCode.WriteError;
                        now += read;
                        if (ProgressFunction != null && ProgressFunction(ProgressData, total, now, 0, 0) != 0)
                            return CurlCode.AbortedByCallback;
                    }
                }
                return CurlCode.Ok;
            }
            catch (WebException ex)
            {
                if (ex.Status == WebExceptionStatus.Timeout)
                    return CurlCode.OperationTimeouted;
                // Any HTTP error status gives HttpReturnedError in this stub, unlike libcurl,
                // which does so only when fail-on-error is set and otherwise passes the error body
                // to the write callback.
                if (ex.Status == WebExceptionStatus.ProtocolError)
                    return CurlCode.HttpReturnedError;
                return CurlCode.CouldntConnect;
            }
        }

        public void Dispose()
        {
        }
    }
}
