// Stands in for SQL Server Compact's command, parameters, data reader and data adapter, and hands on to SQLite
// (Mono.Data.Sqlite). The program's T-SQL forms are turned into SQLite's before a statement runs.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeCommand
    {
        private static readonly Regex identityKey = new Regex(
            @"BIGINT\s+NOT\s+NULL\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)\s+PRIMARY\s+KEY", RegexOptions.IgnoreCase);
        private static readonly Regex getDate = new Regex(@"GETDATE\s*\(\s*\)", RegexOptions.IgnoreCase);

        private string commandText = string.Empty;
        private readonly SqlCeParameterCollection parameters = new SqlCeParameterCollection();

        public SqlCeConnection Connection { get; set; }

        public SqlCeTransaction Transaction { get; set; }

        public string CommandText
        {
            get { return commandText; }
            set { commandText = value ?? string.Empty; }
        }

        public SqlCeParameterCollection Parameters
        {
            get { return parameters; }
        }

        public int ExecuteNonQuery()
        {
            using (SqliteCommand cmd = Build())
                return SqlCeConnection.Run(() => cmd.ExecuteNonQuery());
        }

        public SqlCeDataReader ExecuteReader()
        {
            SqliteCommand cmd = Build();
            return new SqlCeDataReader(cmd, SqlCeConnection.Run(() => cmd.ExecuteReader()));
        }

        public object ExecuteScalar()
        {
            using (SqliteCommand cmd = Build())
                return SqlCeConnection.Run(() => cmd.ExecuteScalar());
        }

        internal static string ToSqlite(string sql)
        {
            sql = identityKey.Replace(sql, "INTEGER PRIMARY KEY AUTOINCREMENT");
            return getDate.Replace(sql, "datetime('now','localtime')");
        }

        // A fresh SQLite command each run, so a reader handed out earlier keeps its own until it is closed.
        private SqliteCommand Build()
        {
            SqliteCommand cmd = new SqliteCommand(ToSqlite(commandText), Connection.inner);
            // As in ADO.NET, a command may not run in a transaction that has ended.
            if (Transaction != null && Transaction.done)
                throw new InvalidOperationException("The transaction has already been committed or rolled back.");
            if (Transaction != null)
                cmd.Transaction = Transaction.inner;
            foreach (SqlCeParameter p in parameters.items)
            {
                object value = p.Value ?? DBNull.Value;
                // Dates are stored as the text that datetime('now','localtime') gives, so they compare as text.
                if (value is DateTime)
                    value = ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                cmd.Parameters.Add(new SqliteParameter(p.ParameterName, value));
            }
            return cmd;
        }
    }

    public class SqlCeParameter : ICloneable
    {
        public string ParameterName { get; set; }

        /// <summary>
        /// Build keeps this value but never reads it, so the SQLite parameter takes its type from
        /// the value alone. SQL Server Compact, by contrast, converts the value to this type.
        /// </summary>
        public SqlDbType SqlDbType { get; set; }

        public object Value { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    public class SqlCeParameterCollection
    {
        internal readonly List<SqlCeParameter> items = new List<SqlCeParameter>();

        public void AddRange(SqlCeParameter[] values)
        {
            items.AddRange(values);
        }

        public void Clear()
        {
            items.Clear();
        }
    }

    public class SqlCeDataReader
    {
        private readonly SqliteCommand command;
        internal readonly SqliteDataReader inner;

        internal SqlCeDataReader(SqliteCommand command, SqliteDataReader inner)
        {
            this.command = command;
            this.inner = inner;
        }

        public bool Read()
        {
            return SqlCeConnection.Run(() => inner.Read());
        }

        public string GetString(int i)
        {
            return inner.GetString(i);
        }

        public DateTime GetDateTime(int i)
        {
            return inner.GetDateTime(i);
        }

        public long GetInt64(int i)
        {
            return inner.GetInt64(i);
        }

        public void Close()
        {
            inner.Close();
            command.Dispose();
        }
    }

    public class SqlCeDataAdapter
    {
        public SqlCeCommand SelectCommand { get; set; }

        public int Fill(DataTable dataTable)
        {
            SqlCeDataReader reader = SelectCommand.ExecuteReader();
            try
            {
                dataTable.Load(reader.inner);
            }
            finally
            {
                reader.Close();
            }
            // Returns every row the table now holds, including rows it had before. ADO.NET's Fill
            // returns only the rows it added or refreshed.
            return dataTable.Rows.Count;
        }
    }
}
