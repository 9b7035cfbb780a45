// Stand-in for the maker's ZALRELIN.Common.Data library (not in the repo): an SQLite database file.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Reflection;

namespace ZALRELIN.Common.Data
{
    /// <summary>Opens the SQLite database file path and runs SQL on it.</summary>
    public class SqliteHelper : IDisposable
    {
        private readonly string path;

        public SqliteHelper(string path)
        {
            this.path = path;
            Connection = new SQLiteConnection("Data Source=" + path);
            if (DataBaseExists)
                Connection.Open();
        }

        public SQLiteConnection Connection { get; private set; }

        public bool DataBaseExists
        {
            get { return File.Exists(path); }
        }

        /// <summary>Creates an empty database file (and its folder); true when the file exists after.</summary>
        public static bool CreateNewDB(string path)
        {
            if (File.Exists(path))
                return true;
            string dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            using (var connection = new SQLiteConnection("Data Source=" + path))
                connection.Open();
            return File.Exists(path);
        }

        public int ExecuteNonQuery(string sql, params SQLiteParameter[] parameters)
        {
            using (SQLiteCommand command = NewCommand(sql, parameters))
                return command.ExecuteNonQuery();
        }

        public long ExecuteInt64Scalar(string sql, params SQLiteParameter[] parameters)
        {
            using (SQLiteCommand command = NewCommand(sql, parameters))
                return Convert.ToInt64(command.ExecuteScalar());
        }

        public DataTable ExecuteDataTable(string sql, params SQLiteParameter[] parameters)
        {
            using (SQLiteCommand command = NewCommand(sql, parameters))
                return command.ExecuteDataTable();
        }

        /// <summary>One T per row; each column fills the public property or field of the same name.</summary>
        public List<T> ExecuteDataList<T>(string sql, params SQLiteParameter[] parameters)
        {
            var list = new List<T>();
            foreach (DataRow row in ExecuteDataTable(sql, parameters).Rows)
            {
                T item = (T)Activator.CreateInstance(typeof(T), true);
                foreach (DataColumn column in row.Table.Columns)
                {
                    object value = row[column];
                    if (value == DBNull.Value)
                        continue;
                    PropertyInfo property = typeof(T).GetProperty(column.ColumnName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                    if (property != null && property.CanWrite)
                    {
                        property.SetValue(item, ConvertTo(value, property.PropertyType), null);
                        continue;
                    }
                    FieldInfo field = typeof(T).GetField(column.ColumnName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                    if (field != null)
                        field.SetValue(item, ConvertTo(value, field.FieldType));
                }
                list.Add(item);
            }
            return list;
        }

        public bool TableExists(string table)
        {
            return ExecuteInt64Scalar("SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = @name",
                new SQLiteParameter("@name", table)) > 0;
        }

        /// <summary>True when the table has a column named column.</summary>
        public bool TableItemExists(string table, string column)
        {
            foreach (DataRow row in ExecuteDataTable("PRAGMA table_info(\"" + table.Replace("\"", "\"\"") + "\")").Rows)
            {
                if (string.Equals(Convert.ToString(row["name"]), column, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        public void Close()
        {
            Connection.Close();
        }

        public void Dispose()
        {
            Connection.Dispose();
        }

        private SQLiteCommand NewCommand(string sql, SQLiteParameter[] parameters)
        {
            if (Connection.State != ConnectionState.Open)
                Connection.Open();
            SQLiteCommand command = Connection.CreateCommand();
            command.CommandText = sql;
            if (parameters != null)
                command.Parameters.AddRange(parameters);
            return command;
        }

        private static object ConvertTo(object value, Type type)
        {
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsEnum)
                return value is string ? Enum.Parse(target, (string)value) : Enum.ToObject(target, Convert.ToInt64(value));
            return Convert.ChangeType(value, target);
        }
    }
}
