using System;
using System.IO;
using System.Net;
using ZALRELIN.Device;

namespace ZALRELIN.Tasks.Download
{
    /// <summary>
    /// What a download does when its file is already there.
    /// </summary>
    public enum DownloadFileExistBehavior
    {
        Overwrite,
    }

    /// <summary>
    /// Downloads a URL into a local file over HTTP, reporting its progress. An existing file is
    /// overwritten.
    /// </summary>
    public class DownloadFileTask : AsyncTask
    {
        private readonly string destFileName;
        private readonly string url;
        private readonly string referer;

        public DownloadFileTask(string destFileName, string url, string referer, DownloadFileExistBehavior existBehavior, object userState)
            : base(string.Empty, (AsyncWorkCallBack)null, userState, null, null)
        {
            this.destFileName = destFileName;
            this.url = url;
            this.referer = referer;
        }

        /// <summary>
        /// The local file the download writes.
        /// </summary>
        public string DestFileName
        {
            get { return destFileName; }
        }

        private void ReportPercent(double percent)
        {
            RaiseProgressChanged(new AsyncProgressChangedEventArgs(percent, UserState));
        }

        public string Url
        {
            get { return url; }
        }

        protected override bool OnWork(object state)
        {
            string directory = Path.GetDirectoryName(destFileName);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            if (!string.IsNullOrEmpty(referer))
            {
                request.Referer = referer;
            }
            bool completed = false;
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (Stream input = response.GetResponseStream())
            using (FileStream output = new FileStream(destFileName, FileMode.Create, FileAccess.Write))
            {
                completed = HttpCopy.Copy(this, input, output, response.ContentLength, ReportPercent);
            }
            if (!completed)
            {
                File.Delete(destFileName);
            }
            return completed;
        }
    }

    /// <summary>
    /// Uploads a local file to a URL with an HTTP POST of its bytes, reporting its progress.
    /// </summary>
    public class UploadFileTask : AsyncTask
    {
        private readonly string sourceFileName;
        private readonly string url;
        private readonly string contentType;

        public UploadFileTask(string sourceFileName, string url, string contentType, object userState)
            : base(string.Empty, (AsyncWorkCallBack)null, userState, null, null)
        {
            this.sourceFileName = sourceFileName;
            this.url = url;
            this.contentType = contentType;
        }

        public string SourceFileName
        {
            get { return sourceFileName; }
        }

        private void ReportPercent(double percent)
        {
            RaiseProgressChanged(new AsyncProgressChangedEventArgs(percent, UserState));
        }

        protected override bool OnWork(object state)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = string.IsNullOrEmpty(contentType) ? "application/octet-stream" : contentType;
            bool completed;
            using (FileStream input = new FileStream(sourceFileName, FileMode.Open, FileAccess.Read))
            {
                request.ContentLength = input.Length;
                using (Stream output = request.GetRequestStream())
                {
                    completed = HttpCopy.Copy(this, input, output, input.Length, ReportPercent);
                }
            }
            if (!completed)
            {
                request.Abort();
                return false;
            }
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                ErrorCode = (int)response.StatusCode;
                return (int)response.StatusCode < 300;
            }
        }
    }

    /// <summary>
    /// The copy loop of the transfer tasks: it stops on a cancel and reports the share done.
    /// </summary>
    internal static class HttpCopy
    {
        public static bool Copy(AsyncTask task, Stream input, Stream output, long length, Action<double> report)
        {
            byte[] buffer = new byte[81920];
            long done = 0;
            int read;
            while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                if (task.IsCanceled)
                {
                    return false;
                }
                output.Write(buffer, 0, read);
                done += read;
                if (length > 0)
                {
                    report(Math.Min(100d, done * 100d / length));
                }
            }
            return !task.IsCanceled;
        }
    }
}
