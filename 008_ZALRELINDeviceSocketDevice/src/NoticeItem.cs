/*
 * In-memory notice shown to callers, converted to and from the flat NoticeModel used for storage;
 * the two differ only in TextLines, which is an array here and JSON text in the model.
 */
namespace ZALRELIN.Device.SocketDevice
{
    using System;
    using ZALRELIN.Device;
    using Newtonsoft.Json;

    internal class NoticeItem : INoticeItem
    {
        public NoticeItem()
        {

        }

        /// <summary>
        /// Copies every field; AppName and AppIcon come from the model as stored.
        /// </summary>
        public NoticeItem(NoticeModel notice)
        {
            Guid = notice.Guid;
            DeviceID = notice.DeviceID;
            SummaryText = notice.SummaryText;
            Text = notice.Text;
            TickerText = notice.TickerText;
            Title = notice.Title;
            Time = notice.Time;
            PackageName = notice.PackageName;
            // Malformed TextLines JSON is swallowed, leaving TextLines null instead of failing the
            // whole conversion.
            if (notice.TextLines != null)
            {
                try
                {
                    TextLines = JsonConvert.DeserializeObject<string[]>(notice.TextLines);
                }
                catch
                {

                }
            }
            AppName = notice.AppName;
            AppIcon = notice.AppIcon;
        }

        /// <summary>
        /// Builds a fresh NoticeModel field by field; a null TextLines stays null rather than
        /// becoming the JSON text null, so a round trip keeps it null.
        /// </summary>
        public NoticeModel ConvertToNoticeModel()
        {
            NoticeModel model = new NoticeModel();
            model.Guid = Guid;
            model.DeviceID = DeviceID;
            model.SummaryText = SummaryText;
            model.Text = Text;
            model.TickerText = TickerText;
            model.Title = Title;
            model.Time = Time;
            model.PackageName = PackageName;
            if(TextLines != null)
            {
                model.TextLines = JsonConvert.SerializeObject(TextLines);
            }
            model.AppName = AppName;
            model.AppIcon = AppIcon;
            return model;
        }

        public string Guid { get; set; }

        public string DeviceID { get; set; }

        public string SummaryText { get; set; }

        public string Text { get; set; }

        public string TickerText { get; set; }

        public string Title { get; set; }

        public DateTime Time { get; set; }

        public string PackageName { get; set; }

        /// <summary>
        /// Each entry is one line; persisted as a JSON array string.
        /// </summary>
        public string[] TextLines { get; set; }

        public string AppName { get; set; }

        public string AppIcon { get; set; }
    }
}
