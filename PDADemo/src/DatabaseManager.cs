/*
 * Creates and seeds the local SQL Server Compact database file used by the application.
 * CreateDatabase closes SQLHelper's shared connection, removes any existing file, makes sure the
 * folder exists and has SqlCeEngine create an empty database from SQLHelper.ConnectionString.
 * CreateDataTable must run after that: it runs the statements from GetCreateTableSql in one
 * transaction on the shared connection. Both methods log failures and return false instead of
 * throwing, though CreateDataTable catches only SqlCeException.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.IO;
using System.Windows.Forms;

namespace PDADemo
{
    public class DatabaseManager
    {
        /// <summary>
        /// Static, so every DatabaseManager instance writes to the same logger.
        /// </summary>
        private static NLog.Logger logger = NLog.LogManager.GetLogger("DatabaseManager");


        /// <summary>
        /// sql_ce 数据库文件是否存在。
        /// </summary>
        internal static bool Exists
        {
            get
            {
                // Checks only that the file is present at SQLHelper.FileName, not that the tables
                // inside it have been created.
                return File.Exists(SQLHelper.FileName);
            }
        }

        /// <summary>
        /// 创建数据库。
        /// </summary>
        /// <returns>true:ok. false:error.</returns>
        public bool CreateDatabase()
        {
            try
            {
                // The shared connection is closed first so it is not holding the database file
                // open when the file is deleted.
                SQLHelper.CloseConnection();

                // Any existing database is replaced, so calling CreateDatabase on a working device
                // discards its data.
                DeleteDatabase();

                // 创建数据库文件的目录。
                if (!Directory.Exists(SQLHelper.DatabaseLocation))
                {
                    Directory.CreateDirectory(SQLHelper.DatabaseLocation);
                }

                // SqlCeEngine.CreateDatabase throws if the file already exists, which is why the
                // delete above must come first.
                using (SqlCeEngine engine = new SqlCeEngine(SQLHelper.ConnectionString))
                {
                    engine.CreateDatabase();
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, whether from file I/O or the engine, ends here. The shared
                // connection stays closed until the next SQLHelper call reopens it through
                // OpenConnection.
                logger.ErrorException("CreateDatabase()", ex);
                return false;
            }

        }


        /// <summary>
        /// 删除数据库。
        /// Removes the local database, so all stored records are lost.
        /// </summary>
        public void DeleteDatabase()
        {
            if (Exists)
            {
                File.Delete(SQLHelper.FileName);
            }
        }


        /// <summary>
        /// 创建数据表。
        /// </summary>
        public bool CreateDataTable()
        {

            SqlCeTransaction sqlceTran = null;
            
            
            try
            {
                var commands = GetCreateTableSql();
                // An empty list returns false before any transaction is started.
                if (commands == null || commands.Count <= 0)
                    return false;

                // GetTransaction opens the shared connection if needed. Running every statement in
                // this single transaction means that a SqlCeException part-way through rolls back
                // the statements already run.
                sqlceTran = SQLHelper.GetTransaction();
             
                foreach (string cmd in commands)
                {
                    // This overload takes its connection from sqlceTran.Connection, so each
                    // statement runs on the shared connection inside the transaction.
                    SQLHelper.ExecuteNonQuery(sqlceTran, cmd, null);
                }
                // The commit is reached only after every statement has succeeded.
                sqlceTran.Commit();
                return true;
            }
            catch (SqlCeException ex)
            {
                // The transaction is still null when the exception was thrown before or by
                // GetTransaction, so there is nothing to roll back.
                if (sqlceTran != null)
                {
                    sqlceTran.Rollback();
                }
                logger.ErrorException("CreateDataTable()", ex);
            }
            // Reached only after a caught SqlCeException. Exceptions of any other type propagate
            // to the caller.
            return false;
        }


        /// <summary>
        /// Returns the statements in the order they must run: the table definitions first, then the
        /// seed row, which needs SysUser to exist. On a database that already has these tables, the
        /// first CREATE TABLE fails and CreateDataTable rolls back and returns false.
        /// </summary>
        private List<string> GetCreateTableSql()
        {
            List<string> commands = new List<string>();
	

	     commands.Add(@"
               CREATE TABLE SysUser
                (
	                UserID NVARCHAR(10) NOT NULL PRIMARY KEY,
	                Password NVARCHAR(30) NOT NULL
                )");

	     // ScanID is an identity column that starts at 1 and steps by 1. ScanDate is filled with
	     // the insert time when no value is given.
	     commands.Add(@"
               CREATE TABLE ScanForm
                (
	                ScanID BIGINT  NOT NULL  IDENTITY(1,1) PRIMARY KEY,
	                Barcode NVARCHAR(30) NULL,
	                UserID NVARCHAR(10) NULL,
	                ScanDate DATETIME NULL DEFAULT(getdate()),
                    Status INT DEFAULT(0) -- 0:未上传；1：已经上传
                )");

             //GPS数据建表语句
             commands.Add("CREATE TABLE tmsMainInfo\r\n                    (\r\n                        [Sequence]          BIGINT          NOT NULL    IDENTITY(1,1)   PRIMARY KEY,\r\n                        [RecordID]          NVARCHAR(20)    NOT NULL    DEFAULT '',\r\n                        [BatchNo]           SMALLINT        NOT NULL    DEFAULT 1,\r\n                        [CreateTime]        DateTime        NULL        DEFAULT (GETDATE()),\r\n                        [Upload]            TINYINT         NULL        DEFAULT 0\r\n                    )");
             // A position is stored as integer degrees plus REAL minutes for each axis, and
             // LocationTime is kept as text. The tms tables declare no foreign keys, so their rows
             // are linked only by equal RecordID values.
             commands.Add("CREATE TABLE tmsGpsInfo\r\n                    (\r\n                        [Sequence]          BIGINT          NOT NULL    IDENTITY(1,1)   PRIMARY KEY,\r\n                        [RecordID]          NVARCHAR(20)    NOT NULL    DEFAULT '',\r\n                        [LocationTime]      NVARCHAR(20)    NOT NULL    DEFAULT '',\r\n                        [LatitudeDegree]    INT             NULL        DEFAULT 0,\r\n                        [LatitudeMinute]    REAL            NULL        DEFAULT 0,\r\n                        [LongitudeDegree]   INT             NULL        DEFAULT 0,\r\n                        [LongitudeMinute]   REAL            NULL        DEFAULT 0,\r\n                        [Speed]             TINYINT         NULL        DEFAULT 0,\r\n                        [Bearing]           SMALLINT        NULL        DEFAULT 0,\r\n                        [Status]            TINYINT         NULL        DEFAULT 0,\r\n                        [ACLineStatus]      TINYINT         NULL        DEFAULT 0\r\n                    )");
             commands.Add("CREATE TABLE tmsLBSInfo\r\n                    (   \r\n                        [Sequence]          BIGINT          NOT NULL    IDENTITY(1,1)   PRIMARY KEY,\r\n                        [RecordID]          NVARCHAR(20)    NOT NULL    DEFAULT '',\r\n                        [CountryCode]       SMALLINT        NULL        DEFAULT 0,\r\n                        [NetWork]           TINYINT         NULL        DEFAULT 0,\r\n                        [LocationCode]      SMALLINT        NULL        DEFAULT 0,\r\n                        [StationCode]       TINYINT         NULL        DEFAULT 0\r\n                    )");
             // The twelve Satellite01SNR to Satellite12SNR columns give one fixed column per
             // satellite slot.
             commands.Add("CREATE TABLE tmsDeviceInfo\r\n                    (\r\n                        [Sequence]          BIGINT          NOT NULL    IDENTITY(1,1)   PRIMARY KEY,\r\n                        [RecordID]          NVARCHAR(20)    NOT NULL    DEFAULT '',\r\n                        [BatteryLevel]      TINYINT         NULL        DEFAULT 0,\r\n                        [SignalStrength]    TINYINT         NULL        DEFAULT 0,\r\n                        [LocationStatus]    TINYINT         NULL        DEFAULT 0,\r\n                        [SatelliteCount]    TINYINT         NULL        DEFAULT 0,\r\n                        [Satellite01SNR]    TINYINT         NULL        DEFAULT 0,\r\n                        [Satellite02SNR]    TINYINT         NULL        DEFAULT 0,\r\n                        [Satellite03SNR]    TINYINT         NULL        DEFAULT 0,\r\n                        [Satellite04SNR]    TINYINT         NULL        DEFAULT 0,\r\n                        [Satellite05SNR]    TINYINT         NULL        DEFAULT 0,\r\n                        [Satellite06SNR]    TINYINT         NULL        DEFAULT 0,\r\n                        [Satellite07SNR]    TINYINT         NULL        DEFAULT 0,\r\n                        [Satellite08SNR]    TINYINT         NULL        DEFAULT 0,\r\n                        [Satellite09SNR]    TINYINT         NULL        DEFAULT 0,\r\n                        [Satellite10SNR]    TINYINT         NULL        DEFAULT 0,\r\n                        [Satellite11SNR]    TINYINT         NULL        DEFAULT 0,\r\n                        [Satellite12SNR]    TINYINT         NULL        DEFAULT 0\r\n                    )");

	     //初始用户
            commands.Add(@"INSERT INTO SysUser(UserID,Password) values('11111','11111')");
            
            // The caller runs these statements in list order.
            return commands;
        }
    }
}
