/*
 * Fetches a remote on/off switch for the rating prompt on a thread-pool thread and exposes the
 * result through IsRateOpening, which is false until a fetch returns exactly "1". Start queues at
 * most one fetch at a time. Do calls GetJson, which POSTs to the configured URL and returns the
 * body text, or an empty string on any failure, so a failed fetch sets the flag to false. Callers
 * read the flag without waiting, so it shows only the latest completed fetch.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Diagnostics;

namespace DraveBex.OnlineRating
{
    public class OnlineRatingSwitchHelper
    {
        /// <summary>
        /// The environment variable overrides the built-in URL whenever it is set.
        /// </summary>
        string postUrl = Environment.GetEnvironmentVariable("DRAVEBEX_RATING_SWITCH_URL") ?? "http://rating-switch.example/rating/df";
        /// <summary>
        /// Blocks overlapping fetches; Do clears it at the end, so a new Start is accepted once the
        /// previous fetch finishes.
        /// </summary>
        bool isDownloading;

        static OnlineRatingSwitchHelper switcher;

        public static OnlineRatingSwitchHelper Instance
        {
            get
            {
                if (switcher == null)
                {
                    switcher = new OnlineRatingSwitchHelper();
                }
                return switcher;
            }
        }

        public bool IsRateOpening { get; private set; }

        public void Start()
        {
            if (isDownloading)
                return;

            isDownloading = true;
            ThreadPool.QueueUserWorkItem(Do);
        }

        private void Do(object o)
        {
            try
            {
                Trace.WriteLine("<OnlineRatingSwitchHelper> 1");
                string re = GetJson(postUrl);
                Trace.WriteLine("<OnlineRatingSwitchHelper> 2");
                // Only an exact body of "1" opens the prompt; "1" with a trailing newline, or an
                // empty failure result, reads as closed.
                IsRateOpening = re.Equals("1");
                Trace.WriteLine("<OnlineRatingSwitchHelper> 3");
            }
            catch(Exception ex)
            {
                Trace.WriteLine("<OnlineRatingSwitchHelper> error: " + ex.Message);
            }

            // Reached after the catch as well, so a thrown fetch does not leave further Start
            // calls ignored.
            isDownloading = false;
        }

        private string GetJson(string url)
        {
            try
            {
                HttpWebRequest wReq11 = (HttpWebRequest)WebRequest.Create(url);
                wReq11.ContentType = "application/x-www-form-urlencoded";
                wReq11.Method = "POST";
                // The timeout is in milliseconds, so 20 seconds.
                wReq11.Timeout = 20000;
                HttpWebResponse wResp = (HttpWebResponse)wReq11.GetResponse();
                Stream s = wResp.GetResponseStream();
                StreamReader streamReader = new StreamReader(s);
                string mycontent = streamReader.ReadToEnd();
                wResp.Close();
                streamReader.Close();
                wReq11.Abort();
                wResp.Close();

                return mycontent;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("<OnlineRatingSwitchHelper> getjson error: " + ex.Message);
            }

            return string.Empty;
        }
    }
}
