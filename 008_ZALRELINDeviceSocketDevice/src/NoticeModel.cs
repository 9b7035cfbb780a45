/*
 * Flat storage shape of a notice saved and read through DBHelper; TextLines holds the lines as a
 * JSON array string, which NoticeItem converts.
 */
namespace ZALRELIN.Device.SocketDevice
{
    using System;
    using System.Reflection;

    [Obfuscation(Exclude = true)]
    internal class NoticeModel
    {
        public string Guid { get; set; }

        public string DeviceID { get; set; }

        public string SummaryText { get; set; }

        public string Text { get; set; }

        public string TickerText { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// Copied unchanged to and from NoticeItem.Time.
        /// </summary>
        public DateTime Time { get; set; }

        public string PackageName { get; set; }

        public string TextLines { get; set; }

        public string AppName { get; set; }

        public string AppIcon { get; set; }
    }
}
