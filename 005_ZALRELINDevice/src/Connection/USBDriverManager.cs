using System;
using System.IO;
using ZALRELIN.Common.Data;

namespace ZALRELIN.Device.Connection
{
    /// <summary>
    /// The USB driver database (driver.db beside the program): phone driver data, including the
    /// table t_phoneaccounts that names contact account types. The database ships with the
    /// drivers, so where it is absent queries on it fail and callers fall back to raw names.
    /// </summary>
    public static class USBDriverManager
    {
        public static SqliteHelper DriverDBSqliteHelper
        {
            get { return new SqliteHelper(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "driver.db")); }
        }
    }
}
