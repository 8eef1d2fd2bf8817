/*
 * Provides static data access over one shared SqlCeConnection to the .sdf file stored beside the
 * executable. Each Execute method takes the shared lock, reuses a single static SqlCeCommand and
 * has PrepareCommand attach the connection, parameters, text and transaction. It then runs the
 * command and clears the parameters. The shared connection is created and opened lazily by
 * OpenConnection and can be closed and reopened. A string-keyed parameter cache hands out cloned
 * parameter arrays.
 */
using System;
using System.Collections;
using System.Data.SqlServerCe;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Reflection;

namespace PDADemo
{
    /// <summary>
    /// SQL数据访问辅助类。
    /// </summary>
    internal class SQLHelper
    {
        private static NLog.Logger logger = NLog.LogManager.GetLogger("SQLHelper");
        /// <summary>
        /// The database folder is the directory of the running assembly, so the data file moves
        /// with the program.
        /// </summary>
        public static readonly string DatabaseLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        public static readonly string FileName = Path.Combine(DatabaseLocation, "PDADEMO.sdf");
        /// <summary>
        /// The same string is used by SqlCeEngine to create the file and by the shared connection
        /// to open it.
        /// </summary>
        public static readonly string ConnectionString = "Data Source='" + FileName + "';password = 'sa';";

        //Database connection
        public static SqlCeConnection m_conn = null;

        /*处理程序锁,同一时刻只能有一个调用访问数据库*/
        private static object m_lockObject = new object();

        /// <summary>
        /// 每次执行SQL命令时候要重复使用，所以支持成静态。
        /// </summary>
        private static SqlCeCommand cmd = null;

        //缓存参数数据集合
        private static Hashtable parmCache = Hashtable.Synchronized(new Hashtable());


        /// <summary>
        /// 数据库处理锁对象。
        /// </summary>
        public static object LockObject
        {
            get
            {
                // Callers can lock on this object to keep a sequence of calls from interleaving
                // with other threads. Because C# locks are reentrant, Execute calls made inside
                // that lock still succeed.
                return m_lockObject;
            }
        }


        public static SqlCeConnection Conn
        {
            get
            {
                // Reading Conn opens the shared connection as a side effect.
                OpenConnection();
                return m_conn;
            }
        }

        #region ExecuteNonQuery 命令
        /// <summary>
        /// 执行SqlCeCommand命令（没有执行事务），并返回受影响的行数。
        /// </summary>
        /// <remarks>
        /// 使用示例：
        /// int result = ExecuteNonQuery("UPDATE ScanForm SET Status = 1 WHERE ScanID = @ScanID", new SqlCeParameter("@ScanID", 100001));
        /// </remarks>
        public static int ExecuteNonQuery(string cmdText, params SqlCeParameter[] commandParameters)
        {
            // The lock protects the single static command, whose text, parameters and connection
            // would otherwise be overwritten by a concurrent call.
            lock (LockObject)
            {
                if (cmd == null)
                {
                    cmd = new SqlCeCommand();
                }

                PrepareCommand(cmd, null, null, cmdText, commandParameters);
                int val = cmd.ExecuteNonQuery();
                // Clearing the parameters after running detaches the caller's parameter objects
                // from the shared command.
                cmd.Parameters.Clear();
                return val;
            }
        }

        /// <summary>
        /// 执行SqlCeCommand命令（没有执行事务），并返回受影响的行数。
        /// </summary>
        public static int ExecuteNonQuery(SqlCeConnection connection, string cmdText, params SqlCeParameter[] commandParameters)
        {
            lock (LockObject)
            {
                if (cmd == null)
                {
                    cmd = new SqlCeCommand();
                }

                // A connection passed in is opened here if it is not already open, and it is left
                // open afterwards.
                PrepareCommand(cmd, connection, null, cmdText, commandParameters);
                int val = cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
                return val;
            }
        }

        /// <summary>
        /// 在指定事务中执行SqlCeCommand命令，并返回受影响的行数。
        /// </summary>
        public static int ExecuteNonQuery(SqlCeTransaction trans, string cmdText, params SqlCeParameter[] commandParameters)
        {
            lock (LockObject)
            {
                if (cmd == null)
                {
                    cmd = new SqlCeCommand();
                }

                // The transaction must not be null, because its Connection is read here. That
                // connection is used instead of the shared one.
                PrepareCommand(cmd, trans.Connection, trans, cmdText, commandParameters);
                int val = cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
                return val;
            }
        }
        #endregion

        #region ExecuteReader 命令
        /// <summary>
        /// 使用指定的参数执行SqlCeCommand，并且返回数据集DataReader对象。
        /// </summary>
        /// <param name="cmdText">T-SQL命令</param>
        /// <param name="commandParameters">T-SQL参数数组</param>
        /// <returns>SqlCeDataReader对象</returns>
        public static SqlCeDataReader ExecuteReader(string cmdText, params SqlCeParameter[] commandParameters)
        {
            lock (LockObject)
            {
                if (cmd == null)
                {
                    cmd = new SqlCeCommand();
                }

                PrepareCommand(cmd, null, null, cmdText, commandParameters);
                // The reader is returned still open and is read after the lock has been released.
                // It stays bound to the connection the command used.
                SqlCeDataReader dr = cmd.ExecuteReader();
                cmd.Parameters.Clear();
                return dr;
            }
        }
        #endregion

        #region ExecuteScalar 命令
        /// <summary>
        /// 执行SqlCommand命令，返回结果集中的第一行第一列的数据值。
        /// </summary>
        public static object ExecuteScalar(string cmdText, params SqlCeParameter[] commandParameters)
        {
            lock (LockObject)
            {
                if (cmd == null)
                {
                    cmd = new SqlCeCommand();
                }
                PrepareCommand(cmd, null, null, cmdText, commandParameters);
                // As with any ADO.NET command, this returns null when there are no rows and DBNull
                // when the first column holds NULL.
                object val = cmd.ExecuteScalar();
                cmd.Parameters.Clear();
                return val;
            }
        }
        #endregion

        #region ExecuteDataTable 命令
        /// <summary>
        /// 执行SqlCommand命令，并返回数据集（DataTable）。
        /// </summary>
        public static DataTable ExecuteDataTable(string cmdText, params SqlCeParameter[] commandParameters)
        {
            lock (LockObject)
            {
                if (cmd == null)
                {
                    cmd = new SqlCeCommand();
                }

                PrepareCommand(cmd, null, null, cmdText, commandParameters);
                // The connection is already open, so Fill leaves it open after loading the rows
                // into the new table.
                SqlCeDataAdapter da = new SqlCeDataAdapter();
                da.SelectCommand = cmd;
                DataTable dt = new DataTable();
                da.Fill(dt);
                cmd.Parameters.Clear();
                return dt;
            }
        }
        #endregion

        // 准备执行一个命令
        private static void PrepareCommand(SqlCeCommand cmd, SqlCeConnection conn, SqlCeTransaction trans, string cmdText, SqlCeParameter[] cmdParms)
        {
            // An explicit connection takes precedence; the shared connection is used only when
            // conn is null.
            if (conn != null)
            {
                if (conn.State != System.Data.ConnectionState.Open) conn.Open();
                cmd.Connection = conn;
            }
            else
            {
                OpenConnection();
                cmd.Connection = m_conn;
            }

            // Parameters left by an earlier call that threw are dropped before this call's are added.
            cmd.Parameters.Clear();
            if (cmdParms != null)
            {
                cmd.Parameters.AddRange(cmdParms);
            }
            if (cmd.CommandText.Equals(cmdText))
            {
            }
            else
            {
                // When the text equals the previous call's, it is kept.
                cmd.CommandText = cmdText;
            }
            // Each call runs in its own transaction, or in none.
            cmd.Transaction = trans;
        }

        /// <summary>
        /// 打开数据库。
        /// </summary>
        public static void OpenConnection()
        {
            // The connection object is created once. After CloseConnection, the same object is
            // reopened rather than replaced.
            if (m_conn == null)
                m_conn = new SqlCeConnection(ConnectionString);

            if (m_conn.State != System.Data.ConnectionState.Open)
            {
                logger.Debug("OpenConnection()");

                m_conn.Open();
            }
        }

        /// <summary>
        /// 关闭数据库。
        /// </summary>
        public static void CloseConnection()
        {
            if (m_conn != null)
            {
                logger.Debug("OpenConnection() [close]");
                // m_conn is kept, not set to null, so the next OpenConnection reopens it.
                m_conn.Close();
            }
        }

        /// <summary>
        /// 获取事务对象。
        /// </summary>
        /// <returns></returns>
        public static SqlCeTransaction GetTransaction()
        {
            OpenConnection();
            logger.Debug("GetTransaction() [begin]");
            // The transaction belongs to the shared connection. The caller must commit it or roll
            // it back, and runs commands in it through the transaction overload of
            // ExecuteNonQuery.
            return m_conn.BeginTransaction();
        }

        /// <summary>
        /// 把参数数据集加入缓存。
        /// </summary>
        /// <param name="cacheKey"></param>
        /// <param name="commandParameters"></param>
        public static void CacheParameters(string cacheKey, params SqlCeParameter[] commandParameters)
        {
            // Replaces any array already stored under the same key, and stores the caller's array
            // itself.
            parmCache[cacheKey] = commandParameters;
        }

        /// <summary>
        /// 获取缓存中的参数数据集。
        /// </summary>
        /// <param name="cacheKey"></param>
        /// <returns></returns>
        public static SqlCeParameter[] GetCachedParameters(string cacheKey)
        {
            SqlCeParameter[] cachedParms = (SqlCeParameter[])parmCache[cacheKey];

            // An unknown key returns null.
            if (cachedParms == null)
                return null;

            // Each parameter is cloned so callers can set values without changing the cached
            // array. For example, two requests for the same key get separate parameter objects.
            SqlCeParameter[] clonedParms = new SqlCeParameter[cachedParms.Length];

            for (int i = 0, j = cachedParms.Length; i < j; i++)
                clonedParms[i] = (SqlCeParameter)((ICloneable)cachedParms[i]).Clone();

            return clonedParms;
        }
    }
}
