/*
 * A typed DataSet whose nested History table declares its three columns in its constructor. Its
 * two row-type overrides make every row the table creates a HistoryRow, so callers read and write
 * cells through typed properties instead of column names.
 */
using System;
using System.Data;

namespace IxtaDor.DeviceRes.Information.Contact
{
    /// <summary>
    /// The list of contact backups made before merging (MergeBackupHistory.xml): one row per
    /// backup folder of .vcf files, with its contact count and time.
    /// </summary>
    public class MergeBackupHistory : DataSet
    {
        public class HistoryDataTable : DataTable
        {
            public HistoryDataTable()
                : base("History")
            {
                Columns.Add("FilePath", typeof(string));
                Columns.Add("ContactsCount", typeof(int));
                Columns.Add("BackupTime", typeof(DateTime));
            }

            public HistoryRow NewHistoryRow()
            {
                // The cast holds because NewRowFromBuilder below builds every row of this table as
                // a HistoryRow.
                return (HistoryRow)NewRow();
            }

            protected override Type GetRowType()
            {
                return typeof(HistoryRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new HistoryRow(builder);
            }
        }

        public class HistoryRow : DataRow
        {
            internal HistoryRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            public string FilePath { get { return this["FilePath"] as string; } set { this["FilePath"] = value; } }

            /// <summary>
            /// ContactsCount and BackupTime unbox the cell directly, so reading either on a row
            /// where it is still DBNull throws InvalidCastException, while FilePath yields null
            /// through the as cast.
            /// </summary>
            public int ContactsCount { get { return (int)this["ContactsCount"]; } set { this["ContactsCount"] = value; } }

            public DateTime BackupTime { get { return (DateTime)this["BackupTime"]; } set { this["BackupTime"] = value; } }
        }
    }
}
