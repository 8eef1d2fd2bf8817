// Stands in for SQL Server Compact's connection, transaction, engine and exception, and hands on to SQLite
// (Mono.Data.Sqlite). The database file is an SQLite file; the connection string's password is not passed on.
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeException : DbException
    {
        public SqlCeException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }

    public class SqlCeConnection
    {
        private readonly string dataSource;
        internal SqliteConnection inner;

        public SqlCeConnection(string connectionString)
        {
            dataSource = DataSourceOf(connectionString);
        }

        public ConnectionState State
        {
            get { return inner == null ? ConnectionState.Closed : inner.State; }
        }

        public void Open()
        {
            if (!File.Exists(dataSource))
                throw new SqlCeException("The database file cannot be found: " + dataSource, null);
            if (inner == null)
                inner = new SqliteConnection(SqliteConnectionString(dataSource));
            Run(() => { inner.Open(); return 0; });
        }

        public void Close()
        {
            if (inner != null)
                inner.Close();
        }

        public SqlCeTransaction BeginTransaction()
        {
            return new SqlCeTransaction(this, Run(() => inner.BeginTransaction()));
        }

        // Only the data source is taken; the password and any other keys are left out.
        internal static string DataSourceOf(string connectionString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString;
            return (string)builder["Data Source"];
        }

        internal static string SqliteConnectionString(string path)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder["Data Source"] = path;
            return builder.ConnectionString;
        }

        // SQLite's errors reach the callers as SqlCeException.
        internal static T Run<T>(Func<T> action)
        {
            try
            {
                return action();
            }
            catch (SqliteException ex)
            {
                throw new SqlCeException(ex.Message, ex);
            }
        }
    }

    public class SqlCeTransaction
    {
        private readonly SqlCeConnection connection;
        internal readonly SqliteTransaction inner;
        // Set once committed or rolled back; a command holding this transaction then fails.
        internal bool done;

        internal SqlCeTransaction(SqlCeConnection connection, SqliteTransaction inner)
        {
            this.connection = connection;
            this.inner = inner;
        }

        public SqlCeConnection Connection
        {
            get { return connection; }
        }

        public void Commit()
        {
            SqlCeConnection.Run(() => { inner.Commit(); return 0; });
            done = true;
        }

        public void Rollback()
        {
            SqlCeConnection.Run(() => { inner.Rollback(); return 0; });
            done = true;
        }
    }

    public class SqlCeEngine : IDisposable
    {
        private readonly string dataSource;

        public SqlCeEngine(string connectionString)
        {
            dataSource = SqlCeConnection.DataSourceOf(connectionString);
        }

        public void CreateDatabase()
        {
            if (File.Exists(dataSource))
                throw new SqlCeException("The database file already exists: " + dataSource, null);
            SqlCeConnection.Run(() =>
            {
                using (SqliteConnection conn = new SqliteConnection(SqlCeConnection.SqliteConnectionString(dataSource)))
                {
                    conn.Open();
                    // A write makes SQLite lay down its file header.
                    using (SqliteCommand cmd = new SqliteCommand("PRAGMA user_version = 1", conn))
                        cmd.ExecuteNonQuery();
                }
                return 0;
            });
        }

        // The engine keeps no handle between calls here.
        public void Dispose()
        {
        }
    }
}
