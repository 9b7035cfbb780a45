/*
 * Holds an SMS export as a typed DataSet of three tables, created and registered in the
 * constructor: conversations in SmsThread, their messages in Sms, and attachment file paths in
 * SmsAttachment. Each table overrides GetRowType and NewRowFromBuilder so that NewRow yields its
 * own typed row class, whose properties read and write the columns by name. Messages point at
 * their conversation through ThreadId and attachments at their message through SmsId. The
 * constructor adds no DataRelation or constraint between the tables, so keeping those ids
 * consistent is left to the code that fills them.
 */
using System;
using System.Data;

namespace IxtaDor.DeviceRes.Information.Sms.Data
{
    /// <summary>
    /// The SMS export as XML: conversations (SmsThread), messages (Sms, whose Id numbers itself)
    /// and message attachments (SmsAttachment, files next to the XML).
    /// </summary>
    public class SmsDataSet : DataSet
    {
        public SmsDataSet()
        {
            // DataSetName becomes the root element name when the set is written with WriteXml, and
            // each table name becomes the element name of its rows, so renaming any of them
            // changes the XML layout.
            DataSetName = "SmsDataSet";
            SmsThread = new SmsThreadDataTable();
            Sms = new SmsDataTable();
            SmsAttachment = new SmsAttachmentDataTable();
            // A DataTable can belong to only one DataSet, so once added here these instances
            // cannot be added to another set; the properties below hand out these same instances.
            Tables.Add(SmsThread);
            Tables.Add(Sms);
            Tables.Add(SmsAttachment);
        }

        public SmsThreadDataTable SmsThread { get; private set; }

        public SmsDataTable Sms { get; private set; }

        public SmsAttachmentDataTable SmsAttachment { get; private set; }

        public class SmsThreadDataTable : DataTable
        {
            public SmsThreadDataTable()
                : base("SmsThread")
            {
                Columns.Add("Id", typeof(int));
                Columns.Add("DisplayName", typeof(string));
                Columns.Add("Numbers", typeof(string));
                Columns.Add("Snippet", typeof(string));
                Columns.Add("Time", typeof(DateTime));
                // MessageCount is a text column, unlike the integer Id; its property returns the
                // text exactly as it was stored.
                Columns.Add("MessageCount", typeof(string));
                Columns.Add("AllRead", typeof(bool));
            }

            public SmsThreadRow NewSmsThreadRow()
            {
                // NewRow returns a detached row with this table's schema; the row joins the table
                // only through AddSmsThreadRow, so a row that is built but never added is not part
                // of the export.
                return (SmsThreadRow)NewRow();
            }

            public void AddSmsThreadRow(SmsThreadRow row)
            {
                Rows.Add(row);
            }

            protected override Type GetRowType()
            {
                return typeof(SmsThreadRow);
            }

            /// <summary>
            /// Without these two overrides NewRow would build a plain DataRow, and the cast in
            /// NewSmsThreadRow would throw.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new SmsThreadRow(builder);
            }
        }

        public class SmsThreadRow : DataRow
        {
            internal SmsThreadRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            /// <summary>
            /// Value-type getters such as Id, Time and AllRead unbox the cell directly, so reading
            /// one whose cell was never set (DBNull) throws InvalidCastException; the string
            /// getters return null instead.
            /// </summary>
            public int Id { get { return (int)this["Id"]; } set { this["Id"] = value; } }

            public string DisplayName { get { return this["DisplayName"] as string; } set { this["DisplayName"] = value; } }

            public string Numbers { get { return this["Numbers"] as string; } set { this["Numbers"] = value; } }

            public string Snippet { get { return this["Snippet"] as string; } set { this["Snippet"] = value; } }

            public DateTime Time { get { return (DateTime)this["Time"]; } set { this["Time"] = value; } }

            public string MessageCount { get { return this["MessageCount"] as string; } set { this["MessageCount"] = value; } }

            public bool AllRead { get { return (bool)this["AllRead"]; } set { this["AllRead"] = value; } }
        }

        public class SmsDataTable : DataTable
        {
            public SmsDataTable()
                : base("Sms")
            {
                // Id numbers itself: each new row takes the next integer from 1 upward in steps of
                // 1, so the first three messages get 1, 2 and 3; read it from the row after
                // AddSmsRow to fill SmsAttachment.SmsId.
                DataColumn id = Columns.Add("Id", typeof(int));
                id.AutoIncrement = true;
                id.AutoIncrementSeed = 1;
                // ThreadId holds the SmsThread Id of the conversation the message belongs to;
                // nothing in this table checks that such a thread row exists.
                Columns.Add("ThreadId", typeof(int));
                Columns.Add("Time", typeof(DateTime));
                Columns.Add("Body", typeof(string));
                Columns.Add("ContactId", typeof(int));
                Columns.Add("Numbers", typeof(string));
                Columns.Add("Status", typeof(int));
                Columns.Add("SmsType", typeof(int));
            }

            public SmsRow NewSmsRow()
            {
                return (SmsRow)NewRow();
            }

            public void AddSmsRow(SmsRow row)
            {
                Rows.Add(row);
            }

            protected override Type GetRowType()
            {
                return typeof(SmsRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new SmsRow(builder);
            }
        }

        public class SmsRow : DataRow
        {
            internal SmsRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            public int Id { get { return (int)this["Id"]; } set { this["Id"] = value; } }

            public int ThreadId { get { return (int)this["ThreadId"]; } set { this["ThreadId"] = value; } }

            public DateTime Time { get { return (DateTime)this["Time"]; } set { this["Time"] = value; } }

            public string Body { get { return this["Body"] as string; } set { this["Body"] = value; } }

            public int ContactId { get { return (int)this["ContactId"]; } set { this["ContactId"] = value; } }

            public string Numbers { get { return this["Numbers"] as string; } set { this["Numbers"] = value; } }

            public int Status { get { return (int)this["Status"]; } set { this["Status"] = value; } }

            public int SmsType { get { return (int)this["SmsType"]; } set { this["SmsType"] = value; } }
        }

        public class SmsAttachmentDataTable : DataTable
        {
            public SmsAttachmentDataTable()
                : base("SmsAttachment")
            {
                // SmsId is the Id of a message in the Sms table; SmsId has no key or unique
                // constraint, so one message can have several attachment rows, one per file.
                Columns.Add("SmsId", typeof(int));
                // The path is stored exactly as given; nothing here checks that the file exists.
                Columns.Add("FilePath", typeof(string));
            }

            public SmsAttachmentRow NewSmsAttachmentRow()
            {
                return (SmsAttachmentRow)NewRow();
            }

            public void AddSmsAttachmentRow(SmsAttachmentRow row)
            {
                Rows.Add(row);
            }

            protected override Type GetRowType()
            {
                return typeof(SmsAttachmentRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new SmsAttachmentRow(builder);
            }
        }

        public class SmsAttachmentRow : DataRow
        {
            internal SmsAttachmentRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            /// <summary>
            /// SmsId unboxes like the Id getters above, so an attachment row whose SmsId was never
            /// set throws when this property is read.
            /// </summary>
            public int SmsId { get { return (int)this["SmsId"]; } set { this["SmsId"] = value; } }

            public string FilePath { get { return this["FilePath"] as string; } set { this["FilePath"] = value; } }
        }
    }
}
