// Stand-in for the System.Data.SQLite names the device parts use (the library is not served):
// thin wrappers over Mono's Mono.Data.Sqlite, with the members the callers use.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SQLite
{
    public class SQLiteParameter
    {
        public SQLiteParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        public string ParameterName { get; set; }

        public object Value { get; set; }

        internal SqliteParameter ToSqlite()
        {
            return new SqliteParameter(ParameterName, Value ?? DBNull.Value);
        }
    }

    public class SQLiteParameterCollection : List<SQLiteParameter>
    {
    }

    public class SQLiteConnection : IDisposable
    {
        internal readonly SqliteConnection Inner;

        public SQLiteConnection(string connectionString)
        {
            Inner = new SqliteConnection(connectionString);
        }

        public ConnectionState State
        {
            get { return Inner.State; }
        }

        public void Open()
        {
            Inner.Open();
        }

        public void Close()
        {
            Inner.Close();
        }

        public SQLiteCommand CreateCommand()
        {
            return new SQLiteCommand(this);
        }

        public SQLiteTransaction BeginTransaction()
        {
            return new SQLiteTransaction(Inner.BeginTransaction());
        }

        public void Dispose()
        {
            Inner.Dispose();
        }
    }

    public class SQLiteTransaction : IDisposable
    {
        private readonly DbTransaction inner;

        internal SQLiteTransaction(DbTransaction inner)
        {
            this.inner = inner;
        }

        public void Commit()
        {
            inner.Commit();
        }

        public void Rollback()
        {
            inner.Rollback();
        }

        public void Dispose()
        {
            inner.Dispose();
        }
    }

    public class SQLiteCommand : IDisposable
    {
        private readonly SQLiteConnection connection;
        private readonly SQLiteParameterCollection parameters = new SQLiteParameterCollection();

        public SQLiteCommand(SQLiteConnection connection)
        {
            this.connection = connection;
        }

        public string CommandText { get; set; }

        public SQLiteParameterCollection Parameters
        {
            get { return parameters; }
        }

        public int ExecuteNonQuery()
        {
            using (SqliteCommand command = Build())
                return command.ExecuteNonQuery();
        }

        public object ExecuteScalar()
        {
            using (SqliteCommand command = Build())
                return command.ExecuteScalar();
        }

        /// <summary>Runs the query and gives its rows as a table.</summary>
        public DataTable ExecuteDataTable()
        {
            using (SqliteCommand command = Build())
            using (DbDataReader reader = command.ExecuteReader())
            {
                var table = new DataTable();
                table.Load(reader);
                return table;
            }
        }

        private SqliteCommand Build()
        {
            SqliteCommand command = connection.Inner.CreateCommand();
            command.CommandText = CommandText;
            foreach (SQLiteParameter parameter in parameters)
                command.Parameters.Add(parameter.ToSqlite());
            return command;
        }

        public void Dispose()
        {
        }
    }
}
