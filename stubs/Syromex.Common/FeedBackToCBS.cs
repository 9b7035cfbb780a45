// Stand-in for the maker's Syromex.Common library (not in the repo): sending a feedback mail to
// the maker's customer service. No mail leaves this machine: each mail is recorded as a file in
// the outbox folder (a setting), and the completion event reports whether that worked.
using System;
using System.IO;
using System.Text;

namespace Syromex.Common
{
    public class FeedBackToCBS
    {
        public enum FeedbackState
        {
            Feedback,
            ProductError,
        }

        public delegate void SendEmailHandler(bool success);

        /// <summary>Where mails are recorded.</summary>
        public static string OutboxPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Syromex", "FeedbackOutbox");

        public event SendEmailHandler SendEmailComplete;

        /// <summary>Records the mail (and a copy of the attachment, if any) and raises SendEmailComplete.</summary>
        public void SendMailToCBS(string subject, string mailTo, int pid, string content, string affixPath, FeedbackState state)
        {
            bool success;
            try
            {
                Directory.CreateDirectory(OutboxPath);
                string name = DateTime.Now.ToString("yyyyMMdd-HHmmss-fff");
                var mail = new StringBuilder();
                mail.AppendLine("To: " + mailTo);
                mail.AppendLine("Subject: " + subject);
                mail.AppendLine("Pid: " + pid);
                mail.AppendLine("State: " + state);
                if (!string.IsNullOrEmpty(affixPath) && File.Exists(affixPath))
                {
                    string copy = Path.Combine(OutboxPath, name + "-" + Path.GetFileName(affixPath));
                    File.Copy(affixPath, copy, true);
                    mail.AppendLine("Attachment: " + copy);
                }
                mail.AppendLine();
                mail.AppendLine(content);
                File.WriteAllText(Path.Combine(OutboxPath, name + ".txt"), mail.ToString(), Encoding.UTF8);
                success = true;
            }
            catch (Exception ex)
            {
                ZALRELIN.Common.Loger.WriteLine("FeedBackToCBS.SendMailToCBS", ex);
                success = false;
            }
            SendEmailComplete?.Invoke(success);
        }
    }
}
