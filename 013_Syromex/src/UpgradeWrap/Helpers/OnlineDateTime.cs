/*
 * Keeps a clock anchored to a given start time and advanced by a Stopwatch, so later readings
 * follow elapsed time rather than the local clock. After Start(serverTime), a reading 90 seconds
 * later returns serverTime plus 90 seconds. Before Start is called, Now falls back to
 * DateTime.Now.
 */
using System;
using System.Diagnostics;

namespace Syromex.UpgradeWrap.Helpers
{
    internal static class OnlineDateTime
    {
        private static DateTime startTime;
        private static Stopwatch watch;

        public static void Start()
        {
            Start(DateTime.Now);
        }

        public static void Start(DateTime serverTime)
        {
            if (watch == null)
            {
                watch = Stopwatch.StartNew();
            }
            else
            {
                // A repeat Start zeroes the stopwatch and replaces the anchor, so elapsed time
                // counts from the new start.
                watch.Reset();
                watch.Start();
            }
            startTime = serverTime;
        }

        public static bool IsRunning
        {
            get { return watch != null && watch.IsRunning; }
        }

        public static DateTime Now
        {
            get
            {
                if (IsRunning)
                {
                    // The result keeps serverTime's Kind, so a UTC anchor makes Now a UTC value
                    // and UtcNow returns it unchanged.
                    return startTime.Add(watch.Elapsed);
                }
                return DateTime.Now;
            }
        }

        public static DateTime UtcNow
        {
            get { return Now.ToUniversalTime(); }
        }

        public static DateTime Today
        {
            get { return Now.Date; }
        }
    }
}
