/*
 * Decides when to show the rating prompt. StartByPrc and ShowRatingForm share the same checks: the
 * user has not rated yet, OperationStatus is nonzero, and either no showing is recorded or at
 * least 24 hours have passed since the last one. StartByPrc launches the separate rating
 * executable. ShowRatingForm also requires the remote switch and shows RatingGuideForm modally
 * over owner, ignoring any exception.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;

namespace DraveBex.OnlineRating
{
    public static class StartRatingExeHelper
    {
        public static void StartByPrc()
        {
            Trace.WriteLine("<RatingRecord> start prc... ");

            if (RatingConfig.GetInstance().HasRated)
                return;

            DateTime lastTime = RatingConfig.GetInstance().LastShowRatingFormTime;
            if (lastTime != DateTime.MinValue)
            {
                // For example, last shown yesterday at 10:00 and now 09:00 gives 23 hours, so this
                // returns.
                if (DateTime.Now.Subtract(lastTime) < new TimeSpan(24, 0, 0))
                    return;
            }

            if (RatingConfig.GetInstance().OperationStatus == 0)
                return;

            Trace.WriteLine("<RatingRecord> start prc ok... ");

            Process.Start(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "DrFoneOnlineRating.exe"), RatingConfig.RatingIniFileKey);
        }

        public static void ShowRatingForm(IWin32Window owner)
        {
            try
            {
                // False until a fetch started by OnlineRatingSwitchHelper.Start has returned "1";
                // this check does not wait for a fetch in progress.
                if (!OnlineRatingSwitchHelper.Instance.IsRateOpening)
                {
                    return;
                }

                Trace.WriteLine("<RatingRecord> show form... ");
                if (RatingConfig.GetInstance().HasRated)
                    return;

                DateTime lastTime = RatingConfig.GetInstance().LastShowRatingFormTime;
                if (lastTime != DateTime.MinValue)
                {
                    if (DateTime.Now.Subtract(lastTime) < new TimeSpan(24, 0, 0))
                        return;
                }

                if (RatingConfig.GetInstance().OperationStatus == 0)
                    return;
                Trace.WriteLine("<RatingRecord> show form ok... ");
                using (var form = new RatingGuideForm())
                {
                    form.StartPosition = FormStartPosition.CenterParent;

                    form.ShowDialog(owner);
                }
            }
            catch
            { }
        }
    }
}
