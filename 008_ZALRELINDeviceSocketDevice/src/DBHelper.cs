/*
 * Stores and reads a local SQLite history of file transfers, device notices, connected devices and
 * per-device app settings, all in one database file. The static constructor builds the file path
 * and runs CheckDB, which creates missing tables and adds columns to an older device table, so
 * later calls find the schema in place. Each public method opens its own SqliteHelper on that
 * path, does its work and disposes it. Writers and CheckData serialize on one shared lock, while
 * the four Load methods read without it. Most failures are caught and traced rather than thrown;
 * SaveDeviceInfo lets errors from opening the connection or starting its transaction reach its
 * caller.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using ZALRELIN.Common;
using ZALRELIN.Common.Data;

namespace ZALRELIN.Device.SocketDevice
{
    /// <summary>
    /// Static and internal, so every caller in the assembly shares one database file and one lock.
    /// </summary>
    internal static class DBHelper
    {
        /// <summary>
        /// Full path of history.db under the app data folder; it is set once in the static
        /// constructor and read by every method.
        /// </summary>
        private static string dbPath;
        /// <summary>
        /// Serializes the writers and CheckData so only one of them works on the file at a time;
        /// the Load methods do not take it, so a read can run while a write is in progress.
        /// </summary>
        private static object lockObject;

        /// <summary>
        /// Runs once, before the first use of any member. The database file sits in the program's
        /// data folder, and its tables are created or upgraded before any read or write.
        /// </summary>
        static DBHelper()
        {
            lockObject = new object();
            dbPath = Path.Combine(ZALRELIN.Configuration.BaseConfig.MyAppDataPath, "history.db");
            // Must run after dbPath is assigned, because CheckDB reads it.
            CheckDB();
        }

        /// <summary>
        /// 保存文件传输历史记录
        /// </summary>
        public static void Save2DB(List<IFileItem> insertingList, string deviceID)
        {
            try
            {
                // Taken before the empty-list check, so even an empty call waits for any write
                // already running.
                lock (lockObject)
                {
                    Trace.WriteLine("<DBHelper> Save2DB Begin. ");
                    // A null or empty list returns at once with nothing written, and the End trace
                    // is skipped.
                    if (insertingList == null || insertingList.Count == 0)
                    {
                        return;
                    }
                    // Each call gets its own helper, disposed when this block ends.
                    using (SqliteHelper helper = new SqliteHelper(dbPath))
                    {
                        // Opened here because BeginTransaction below needs an open connection.
                        if (helper.Connection.State != System.Data.ConnectionState.Open)
                        {
                            helper.Connection.Open();
                        }

                        // All rows of this call share one transaction: they are committed
                        // together, or, if any insert throws, every row of the batch is rolled
                        // back.
                        using (var transaction = helper.Connection.BeginTransaction())
                        {
                            using (SQLiteCommand command = helper.Connection.CreateCommand())
                            {
                                try
                                {
                                    foreach (var item in insertingList)
                                    {
                                        if (helper.Connection.State != System.Data.ConnectionState.Open)
                                        {
                                            helper.Connection.Open();
                                        }
                                        // One command object is reused for every row; clearing its
                                        // parameters stops the previous item's values from piling
                                        // up on it.
                                        command.Parameters.Clear();
                                        // The placeholders are positional, so the Add calls below
                                        // must stay in the same order as this column list; a new
                                        // column needs its parameter added at the matching place.
                                        command.CommandText = "INSERT INTO history(Guid, DeviceID, Name, LocalPath, DownloadPath, Content, Type, Size, CreateTime, ModifyTime,Status, Progress, Owner, IsDownload, IsSender) VALUES(?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
                                        command.Parameters.Add(new SQLiteParameter("@Guid", item.Guid));
                                        command.Parameters.Add(new SQLiteParameter("@DeviceID", deviceID));
                                        command.Parameters.Add(new SQLiteParameter("@Name", item.Name));
                                        command.Parameters.Add(new SQLiteParameter("@LocalPath", item.LocalPath));
                                        command.Parameters.Add(new SQLiteParameter("@DownloadPath", item.DownloadPath));
                                        command.Parameters.Add(new SQLiteParameter("@Content", item.Content));
                                        // The enum is stored as its integer value, matching the
                                        // INTEGER Type column.
                                        command.Parameters.Add(new SQLiteParameter("@Type", (Int32)item.Type));
                                        command.Parameters.Add(new SQLiteParameter("@Size", item.Size));
                                        command.Parameters.Add(new SQLiteParameter("@CreateTime", item.CreateTime));
                                        command.Parameters.Add(new SQLiteParameter("@ModifyTime", item.ModifyTime));
                                        command.Parameters.Add(new SQLiteParameter("@Status", item.Status));
                                        command.Parameters.Add(new SQLiteParameter("@Progress", item.Progress));
                                        command.Parameters.Add(new SQLiteParameter("@Owner", item.Owner));
                                        command.Parameters.Add(new SQLiteParameter("@IsDownload", item.IsDownload));
                                        command.Parameters.Add(new SQLiteParameter("@IsSender", item.IsSender));
                                        // Guid is the history table's primary key, so an item
                                        // whose Guid is already stored, or that appears twice in
                                        // the list, makes this throw and rolls back the whole
                                        // batch.
                                        command.ExecuteNonQuery();
                                    }
                                    transaction.Commit();
                                }
                                catch (Exception e)
                                {
                                    // The error is only traced; the caller gets no sign that
                                    // nothing was saved.
                                    Trace.WriteLine("<DBHelper> Save item2DB: " + e.Message);
                                    transaction.Rollback();
                                }
                            }
                        }
                    }

                    Trace.WriteLine("<DBHelper> Save2DB End. ");
                }
            }
            catch (Exception e)
            {
                // Catches failures outside the inner try, such as opening the connection or
                // beginning the transaction.
                Trace.WriteLine("<DBHelper> Save2DB: " + e.Message);
            }
        }

        /// <summary>
        /// 保存消息到数据库
        /// </summary>
        public static bool SaveNotice(List<NoticeModel> notices, DataItemState itemState)
        {
            try
            {
                lock (lockObject)
                {
                    Trace.WriteLine("<DBHelper> SaveNotice Begin. ");

                    using (SqliteHelper helper = new SqliteHelper(dbPath))
                    {
                        // No transaction is opened here. When one notice throws, the loop stops,
                        // the notices after it are not written, and the method returns false; a
                        // null list throws in the same way and also gives false.
                        foreach (var item in notices)
                        {
                            // Deleted is a soft delete: the row stays, DeleteFlg becomes 1 and
                            // ModifyTime is set to now, and LoadNotice drops it by filtering on
                            // DeleteFlg = 0. A Guid with no row updates nothing and still counts
                            // as success.
                            if (itemState == DataItemState.Deleted)
                            {
                                helper.ExecuteNonQuery(string.Format("update notice set DeleteFlg = {0},ModifyTime = @ModifyTime where Guid = @Guid", 1),
                                    new SQLiteParameter[]
                                    {
                                    new SQLiteParameter("@ModifyTime",DateTime.Now),
                                    new SQLiteParameter("@Guid", item.Guid),
                                    });
                            }
                            else
                            {
                                // Every other state inserts a row with DeleteFlg 0 written into
                                // the SQL text and both timestamps set to now. Guid is the primary
                                // key, so a notice that is already stored throws and makes the
                                // method return false.
                                helper.ExecuteNonQuery(string.Format("INSERT INTO notice(Guid, DeviceID, SummaryText, Text, TickerText, Title, Time, PackageName, TextLines, DeleteFlg, CreateTime, ModifyTime) "
                                    + "VALUES(@Guid, @DeviceID, @SummaryText, @Text, @TickerText, @Title, @Time, @PackageName, @TextLines, {0}, @CreateTime, @ModifyTime)", 0),
                                    new SQLiteParameter[]
                                    {
                                    new SQLiteParameter("@Guid", item.Guid),
                                    new SQLiteParameter("@DeviceID", item.DeviceID),
                                    new SQLiteParameter("@SummaryText", item.SummaryText),
                                    new SQLiteParameter("@Text", item.Text),
                                    new SQLiteParameter("@TickerText", item.TickerText),
                                    new SQLiteParameter("@Title", item.Title),
                                    new SQLiteParameter("@Time", item.Time),
                                    new SQLiteParameter("@PackageName", item.PackageName),
                                    new SQLiteParameter("@TextLines", item.TextLines),
                                    new SQLiteParameter("@CreateTime",DateTime.Now),
                                    new SQLiteParameter("@ModifyTime",DateTime.Now),
                                    });
                            }
                        }
                    }

                    Trace.WriteLine("<DBHelper> SaveNotice End. ");
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("<DBHelper> SaveNotice: " + e.Message);
                return false;
            }

            // True only when every notice in the list was handled without an exception.
            return true;
        }

        /// <summary>
        /// 更新文件状态
        /// </summary>
        public static void UpdateItem(IFileItem item)
        {
            try
            {
                lock (lockObject)
                {
                    Trace.WriteLine("<DBHelper> UpdateItem Begin. ");

                    using (SqliteHelper helper = new SqliteHelper(dbPath))
                    {
                        // Only the Status column changes; the item's other fields keep the values
                        // first written by Save2DB.
                        string sql = "update history set Status = @Status where Guid = @Guid";
                        Loger.Info("<DBHelper> UpdateItem sql: " + sql);
                        // Both values are passed as text through string.Format, so a null Status
                        // or Guid becomes an empty string. A Guid with no matching row updates
                        // nothing and raises no error.
                        helper.ExecuteNonQuery(sql,
                            new SQLiteParameter[]
                            {
                            new SQLiteParameter("@Status", string.Format("{0}", item.Status)),
                            new SQLiteParameter("@Guid", string.Format("{0}", item.Guid)),
                            });
                    }

                    Trace.WriteLine("<DBHelper> UpdateItem End. ");
                }
            }
            catch (Exception e)
            {
                // Errors are traced only, since the method has no return value to report them.
                Trace.WriteLine("<DBHelper> UpdateItem: " + e.Message);
            }
        }

        /// <summary>
        /// 检查数据库
        /// </summary>
        private static bool CheckDB()
        {
            Trace.WriteLine("<DBHelper> CheckDB. ");
            // A missing file is created first; if that fails, the method returns false without
            // trying to build tables.
            if (!File.Exists(dbPath))
            {
                if (!SqliteHelper.CreateNewDB(dbPath))
                {
                    return false;
                }
            }

            try
            {
                using (SqliteHelper helper = new SqliteHelper(dbPath))
                {
                    //文件历史
                    if (!helper.TableExists("history"))
                    {
                        // Guid is the primary key. ID is only UNIQUE, and Save2DB never supplies
                        // it, so the rows it inserts hold NULL there.
                        string sql = "CREATE TABLE \"history\" ( \t\"ID\"	INTEGER UNIQUE, \t\"Guid\"	TEXT NOT NULL, \t\"DeviceID\"	TEXT, \t\"Name\"	TEXT, \t\"LocalPath\"	TEXT, \t\"DownloadPath\"	TEXT, \t\"Content\"	TEXT, \t\"Type\"	INTEGER, \t\"Size\"	TEXT, \t\"CreateTime\"	datetime, \t\"ModifyTime\"	TEXT, \t\"Status\"	TEXT, \t\"Progress\"	TEXT, \t\"Owner\"	TEXT, \t\"IsDownload\"	INTEGER, \t\"IsSender\"	INTEGER, \tPRIMARY KEY(\"Guid\") );";
                        helper.ExecuteNonQuery(sql);
                    }

                    //设备历史
                    if (!helper.TableExists("device"))
                    {
                        // A newly created device table already has ConnectInfo, CreateTime and
                        // ModifyTime, so the upgrade branch below only applies to a table made
                        // without them.
                        string sql = "CREATE TABLE \"device\" ( \t\"DeviceID\"	TEXT NOT NULL UNIQUE, \t\"DeviceName\"	TEXT, \t\"ConnectInfo\"	TEXT, \t\"CreateTime\"	datetime, \t\"ModifyTime\"	datetime, \tPRIMARY KEY(\"DeviceID\") );";
                        helper.ExecuteNonQuery(sql);
                    }
                    else if (!helper.TableItemExists("device", "ConnectInfo"))
                    {
                        // Upgrades an older device table in one batch: it adds ConnectInfo,
                        // CreateTime and ModifyTime and stamps existing rows with
                        // CURRENT_TIMESTAMP. Only ConnectInfo is tested, so a table that already
                        // has ConnectInfo is left unchanged even if a time column is absent.
                        string sql = "ALTER TABLE 'device' ADD COLUMN 'ConnectInfo' TEXT; ALTER TABLE 'device' ADD COLUMN 'CreateTime' datetime;  UPDATE 'device' SET 'CreateTime' = CURRENT_TIMESTAMP; ALTER TABLE 'device' ADD COLUMN 'ModifyTime' datetime; UPDATE 'device' SET ModifyTime = CURRENT_TIMESTAMP;";
                        helper.ExecuteNonQuery(sql);
                    }


                    //应用
                    if (!helper.TableExists("appinfo"))
                    {
                        // The key is the (PackageName, DeviceID) pair, so the same app can have
                        // one row per device; SaveAppInfo updates or inserts by that pair.
                        string sql = "CREATE TABLE \"appinfo\" ( \t\"PackageName\"	TEXT NOT NULL, \t\"DeviceID\"	TEXT NOT NULL, \t\"MuteFlg\"	INTEGER, \t\"Name\"	TEXT, \t\"IconPath\"	TEXT, \tPRIMARY KEY(\"PackageName\",\"DeviceID\") );";
                        helper.ExecuteNonQuery(sql);
                    }

                    //消息
                    if (!helper.TableExists("notice"))
                    {
                        // DeleteFlg holds 0 for a live notice and 1 after SaveNotice soft-deletes
                        // it.
                        string sql = "CREATE TABLE \"notice\" ( \t\"Guid\"	TEXT NOT NULL UNIQUE, "
                                  + " \"DeviceID\"	TEXT NOT NULL,"
                                  + "\t\"SummaryText\"	TEXT, \t\"Text\"	TEXT, \t\"TickerText\"	TEXT, \t\"Title\"	TEXT, \t\"Time\"	datetime, \t\"PackageName\"	TEXT, \t\"TextLines\"	TEXT, \t\"DeleteFlg\"	INTEGER, "
                                  + "\t\"CreateTime\"	datetime,"
                                  + "\t\"ModifyTime\"	datetime,"
                                  + "\tPRIMARY KEY(\"Guid\") );";
                        helper.ExecuteNonQuery(sql);
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure while checking or creating tables is traced and reported as false.
                Trace.WriteLine("<DBHelper> CheckDB: " + e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 保存手机信息
        /// </summary>
        public static void SaveDeviceInfo(SocketDeviceInfo phoneInfo)
        {
            // Unlike the other writers, this method has no outer try, so errors from opening the
            // connection or beginning the transaction reach the caller; the lock statement still
            // releases the lock.
            lock (lockObject)
            {
                Trace.WriteLine("<DBHelper> SaveDeviceInfo Begin. ");

                using (SqliteHelper helper = new SqliteHelper(dbPath))
                {
                    if (helper.Connection.State != System.Data.ConnectionState.Open)
                    {
                        helper.Connection.Open();
                    }

                    using (var transaction = helper.Connection.BeginTransaction())
                    {
                        using (SQLiteCommand command = helper.Connection.CreateCommand())
                        {
                            try
                            {
                                command.Parameters.Clear();
                                // One timestamp is taken so that CreateTime and ModifyTime of a
                                // new row are equal.
                                DateTime time = DateTime.Now;

                                // Counting the rows for this ID chooses between update and insert;
                                // holding the lock keeps the other writers here from running
                                // between the check and the write.
                                command.CommandText = "SELECT COUNT(*) FROM device WHERE DeviceID = @DeviceID";
                                // Formatted through string.Format, so a null UUID searches for an
                                // empty ID.
                                command.Parameters.Add(new SQLiteParameter("@DeviceID", string.Format("{0}", phoneInfo.UUID)));
                                long count = Convert.ToInt64(command.ExecuteScalar());
                                command.Parameters.Clear();

                                if (count > 0)
                                {
                                    // An existing device keeps its CreateTime; its name, the JSON
                                    // of its IPS value and ModifyTime are replaced.
                                    helper.ExecuteNonQuery("UPDATE device set DeviceName = @DeviceName, ConnectInfo = @ConnectInfo, ModifyTime = @ModifyTime where DeviceID = @DeviceID",
                                        new SQLiteParameter[]
                                        {
                                        new SQLiteParameter("@DeviceName", string.Format("{0}", phoneInfo.Name)),
                                        new SQLiteParameter("@ConnectInfo", JsonConvert.SerializeObject(phoneInfo.IPS)),
                                        new SQLiteParameter("@ModifyTime",time),
                                        new SQLiteParameter("@DeviceID", string.Format("{0}", phoneInfo.UUID))
                                        });

                                    Trace.WriteLine("<DBHelper> SaveDeviceInfo Exist. ");
                                    transaction.Commit();
                                    // Returns right after the commit, so the End trace below is
                                    // skipped for a device that already exists.
                                    return;
                                }


                                // Positional placeholders again, so the five Add calls must follow
                                // this column order. UUID goes in unformatted here, so a null UUID
                                // reaches the NOT NULL DeviceID column, throws and is rolled back.
                                command.CommandText = "INSERT INTO device(DeviceID, DeviceName, ConnectInfo, CreateTime, ModifyTime) VALUES(?, ?, ?, ?, ?)";
                                command.Parameters.Add(new SQLiteParameter("@DeviceID", phoneInfo.UUID));
                                command.Parameters.Add(new SQLiteParameter("@DeviceName", phoneInfo.Name));
                                // ConnectInfo holds the JSON text of IPS, the same form the update
                                // branch writes.
                                command.Parameters.Add(new SQLiteParameter("@ConnectInfo", JsonConvert.SerializeObject(phoneInfo.IPS)));
                                command.Parameters.Add(new SQLiteParameter("@CreateTime", time));
                                command.Parameters.Add(new SQLiteParameter("@ModifyTime", time));
                                command.ExecuteNonQuery();
                                transaction.Commit();

                            }
                            catch (Exception e)
                            {
                                Trace.WriteLine("<DBHelper> SaveDeviceInfo: " + e.Message);
                                // Rollback undoes the check-then-write as one unit; the error is
                                // only traced.
                                transaction.Rollback();
                            }
                        }
                    }
                }

                Trace.WriteLine("<DBHelper> SaveDeviceInfo End. ");
            }
        }

        /// <summary>
        /// 读取文件传输历史
        /// </summary>
        public static Dictionary<string, List<IFileItem>> LoadHistory(string deviceID = "")
        {
            Dictionary<string, List<IFileItem>> result = new Dictionary<string, List<IFileItem>>();

            try
            {
                Trace.WriteLine("<DBHelper> LoadHistory Begin. ");

                using (SqliteHelper helper = new SqliteHelper(dbPath))
                {
                    // Only rows whose CreateTime is later than one month before now are read;
                    // older history stays in the table but is not returned.
                    string sql = "SELECT * FROM history WHERE CreateTime > @CreateTime";
                    List<SQLiteParameter> parameters = new List<SQLiteParameter> { new SQLiteParameter("@CreateTime", DateTime.Now.AddMonths(-1)) };
                    // The default empty deviceID reads every device; a non-empty one adds a
                    // DeviceID filter.
                    if (!string.IsNullOrEmpty(deviceID))
                    {
                        sql += " AND DeviceID = @DeviceID";
                        parameters.Add(new SQLiteParameter("@DeviceID", deviceID));
                    }
                    Loger.Info("<DBHelper> LoadHistory sql: " + sql);
                    var items = helper.ExecuteDataList<FileItem>(sql, parameters.ToArray());
                    // Rows are grouped into one list per DeviceID; a row with an empty DeviceID is
                    // logged and dropped.
                    foreach (IFileItem fileItem in items)
                    {
                        if (string.IsNullOrEmpty(fileItem.DeviceID))
                        {
                            Loger.Info("<DBHelper> LoadHistory item: " + JsonConvert.SerializeObject(fileItem));
                            continue;
                        }

                        List<IFileItem> list;
                        if (result.TryGetValue(fileItem.DeviceID, out list))
                        {
                            list.Add(fileItem);
                        }
                        else
                        {
                            list = new List<IFileItem> { fileItem };
                            result.Add(fileItem.DeviceID, list);
                        }
                    }
                }

                Trace.WriteLine("<DBHelper> LoadHistory End. ");
            }
            catch (Exception ex)
            {
                // On failure the dictionary is still returned, holding whatever was grouped before
                // the error; it is never null.
                Trace.WriteLine("<DBHelper> LoadHistory fail :" + ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// 读取消息
        /// </summary>
        public static Dictionary<string, List<INoticeItem>> LoadNotice(string deviceID = "")
        {
            Dictionary<string, List<INoticeItem>> result = new Dictionary<string, List<INoticeItem>>();

            try
            {
                Trace.WriteLine("<DBHelper> LoadNotice Begin. ");

                using (SqliteHelper helper = new SqliteHelper(dbPath))
                {
                    // The LEFT JOIN keeps notices that have no appinfo row for their device and
                    // package; AppName and AppIcon are then null.
                    string sql = "SELECT a.Guid, a.DeviceID, a.SummaryText, a.Text, a.TickerText, a.Title, a.Time, a.PackageName, a.TextLines, b.Name as AppName, b.IconPath as AppIcon\nFROM notice as a\nLEFT JOIN appinfo as b\n"
                        + "on a.DeviceID = b.DeviceID\n"
                        + "AND a.PackageName = b.PackageName WHERE a.DeleteFlg = 0 AND a.Time > @Time";
                    // Only live notices whose Time is within the last seven days are read; the
                    // window uses the notice's own Time, not CreateTime.
                    List<SQLiteParameter> parameters = new List<SQLiteParameter> { new SQLiteParameter("@Time", DateTime.Now.AddDays(-7)) };
                    if (!string.IsNullOrEmpty(deviceID))
                    {
                        sql += " AND a.DeviceID = @DeviceID";
                        parameters.Add(new SQLiteParameter("@DeviceID", deviceID));
                    }

                    Loger.Info("<DBHelper> LoadNotice sql: " + sql);
                    var items = helper.ExecuteDataList<NoticeModel>(sql, parameters.ToArray());
                    foreach (var noticeModel in items)
                    {
                        // Each row is wrapped in a NoticeItem, and the wrapper's DeviceID is the
                        // grouping key.
                        NoticeItem item = new NoticeItem(noticeModel);

                        if (string.IsNullOrEmpty(item.DeviceID))
                        {
                            Loger.Info("<DBHelper> LoadNotice item: " + JsonConvert.SerializeObject(item));
                            continue;
                        }
                        List<INoticeItem> list;
                        if (result.TryGetValue(item.DeviceID, out list))
                        {
                            list.Add(item);
                        }
                        else
                        {
                            list = new List<INoticeItem> { item };
                            result.Add(item.DeviceID, list);
                        }
                    }
                }

                Trace.WriteLine("<DBHelper> LoadNotice End. ");
            }
            catch (Exception ex)
            {
                Trace.WriteLine("<DBHelper> LoadNotice fail :" + ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// 读取设备历史
        /// </summary>
        public static Dictionary<string, SocketDeviceInfo> LoadDevice()
        {
            Dictionary<string, SocketDeviceInfo> result = new Dictionary<string, SocketDeviceInfo>();

            try
            {
                Trace.WriteLine("<DBHelper> LoadDevice Begin. ");

                using (SqliteHelper helper = new SqliteHelper(dbPath))
                {
                    // Newest ModifyTime first, so devices are added in the order in which
                    // SaveDeviceInfo last saved them.
                    string sql = "SELECT * FROM device ORDER BY modifyTime DESC";
                    var items = helper.ExecuteDataList<HistoryDeviceInfo>(sql);
                    foreach (HistoryDeviceInfo historyDevice in items)
                    {
                        if (string.IsNullOrEmpty(historyDevice.DeviceID))
                        {
                            Loger.Info("<DBHelper> LoadDevice item: " + JsonConvert.SerializeObject(historyDevice));
                            continue;
                        }

                        SocketDeviceInfo info = new SocketDeviceInfo();
                        historyDevice.Fill(info);
                        // DeviceID is the device table's primary key, so Add does not meet a
                        // repeated key here.
                        result.Add(historyDevice.DeviceID, info);
                    }
                }

                Trace.WriteLine("<DBHelper> LoadDevice End. ");
            }
            catch (Exception ex)
            {
                Trace.WriteLine("<DBHelper> LoadDevice fail :" + ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// 加载App信息
        /// </summary>
        public static Dictionary<string, List<IAppInfo>> LoadAppInfo()
        {
            Dictionary<string, List<IAppInfo>> result = new Dictionary<string, List<IAppInfo>>();

            try
            {
                Trace.WriteLine("<DBHelper> LoadAppInfo Begin. ");

                using (SqliteHelper helper = new SqliteHelper(dbPath))
                {
                    // Reads every app row for every device, with no time or delete filter.
                    string sql = "SELECT * FROM appinfo";

                    var items = helper.ExecuteDataList<AppInfo>(sql);
                    foreach (IAppInfo appInfo in items)
                    {
                        // Rows with an empty DeviceID are logged and skipped; the rest are grouped
                        // into one list per device.
                        if (string.IsNullOrEmpty(appInfo.DeviceID))
                        {
                            Loger.Info("<DBHelper> LoadAppInfo item: " + JsonConvert.SerializeObject(appInfo));
                            continue;
                        }

                        List<IAppInfo> list;
                        if (result.TryGetValue(appInfo.DeviceID, out list))
                        {
                            list.Add(appInfo);
                        }
                        else
                        {
                            list = new List<IAppInfo> { appInfo };
                            result.Add(appInfo.DeviceID, list);
                        }
                    }
                }

                Trace.WriteLine("<DBHelper> LoadAppInfo End. ");
            }
            catch (Exception ex)
            {
                Trace.WriteLine("<DBHelper> LoadAppInfo fail :" + ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// 保存应消息推送应用记录
        /// </summary>
        public static bool SaveAppInfo(IAppInfo appInfo, DataItemState itemState)
        {
            try
            {
                lock (lockObject)
                {
                    Trace.WriteLine("<DBHelper> SaveAppInfo Begin. ");

                    using (SqliteHelper helper = new SqliteHelper(dbPath))
                    {
                        string sql = string.Empty;
                        // Null Name, IconPath, PackageName or DeviceID become empty strings
                        // through string.Format, so they are stored as empty text.
                        SQLiteParameter[] parameters = new SQLiteParameter[]
                        {
                            new SQLiteParameter("@Name", string.Format("{0}", appInfo.Name)),
                            new SQLiteParameter("@IconPath", string.Format("{0}", appInfo.IconPath)),
                            new SQLiteParameter("@PackageName", string.Format("{0}", appInfo.PackageName)),
                            new SQLiteParameter("@DeviceID", string.Format("{0}", appInfo.DeviceID)),
                        };
                        // With the Update state, the existing row's mute flag, name and icon are
                        // updated in place. Every other state inserts a new row, which throws and
                        // returns false if the (PackageName, DeviceID) pair already exists.
                        if (itemState == DataItemState.Update)
                        {
                            // MuteFlg is written into the SQL text as 1 or 0, while the other
                            // values stay parameters. An Update for a pair that has no row changes
                            // nothing and still returns true.
                            sql = string.Format("update appinfo set MuteFlg = {0},Name = @Name,IconPath = @IconPath where PackageName = @PackageName and DeviceID = @DeviceID",
                                appInfo.MuteFlg ? 1 : 0);
                            helper.ExecuteNonQuery(sql, parameters);
                        }
                        else
                        {
                            sql = string.Format("INSERT INTO appinfo(PackageName, DeviceID, MuteFlg, Name, IconPath) VALUES(@PackageName, @DeviceID, {0}, @Name, @IconPath)",
                                appInfo.MuteFlg ? 1 : 0);
                            helper.ExecuteNonQuery(sql, parameters);
                        }
                        // Logged only after the statement has run, so a failing statement shows up
                        // in the trace from the catch block but not in this log.
                        Loger.Info("<DBHelper> SaveAppInfo sql: " + sql);
                    }

                    Trace.WriteLine("<DBHelper> SaveAppInfo End. ");
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("<DBHelper> SaveAppInfo: " + ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 检查奇数据是否存在
        /// </summary>
        public static bool CheckData(string deviceID, string tableName)
        {
            bool result = false;
            // A null or empty deviceID returns false without taking the lock or opening the
            // database.
            if (string.IsNullOrEmpty(deviceID))
            {
                return result;
            }

            try
            {
                lock (lockObject)
                {
                    Trace.WriteLine(string.Format("<DBHelper> CheckData DeviceID :{0}, tableName:{1}", deviceID, tableName));
                    using (SqliteHelper helper = new SqliteHelper(dbPath))
                    {
                        // tableName is quoted as an identifier, with any double quote inside it
                        // doubled, so the name a"b becomes "a""b" and stays one identifier. The
                        // result is true when that table holds at least one row; a table that does
                        // not exist throws, and the method returns false.
                        var count = helper.ExecuteInt64Scalar("SELECT COUNT(*) FROM \"" + tableName.Replace("\"", "\"\"") + "\"");
                        result = count > 0;
                    }

                    Trace.WriteLine("<DBHelper> CheckData End. ");
                }
            }
            catch (Exception ex)
            {
                // Any error leaves the result at false.
                Trace.WriteLine("<DBHelper> CheckData fail :" + ex.ToString());
            }

            return result;
        }
    }
}
