/*
 * Keeps scan records in the local SQL CE table ScanForm and pushes unsent ones (Status 0) to the
 * service, setting Status 1 only after the service answers true. The parameterless UploadScanForm
 * reads every unsent row and sends them in one call. In the queued path, GetUploadData appends new
 * unsent rows to a caller's SortedList keyed by ScanID, and UploadScanForm(queue) sends and
 * removes one entry per call. DeleteScanForm removes rows by barcode or by age.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using NLog;
using PDADemo.PDAService;

namespace PDADemo
{
    /// <summary>
    /// Static helpers for scan form records; callers keep no instance.
    /// </summary>
    public class ScanForm
    {
        private static Logger logger = LogManager.GetLogger("ScanForm");
        /// <summary>
        /// This lock serializes only the queue fill in GetUploadData(queue); the other methods run
        /// without it.
        /// </summary>
        private static object lockObj = new object();

        private const string SQL_INSERT = "INSERT INTO ScanForm (Barcode, UserID) VALUES (@Barcode, @UserID)";
        private const string SQL_DELETE_BY_BARCODE = "DELETE FROM ScanForm WHERE Barcode = @Barcode";
        private const string SQL_DELETE_BY_SCANDATE = "delete from ScanForm where ScanDate < @ScanDate";
        private const string SQL_UPDATE_BY_BARCODE = "update ScanForm set Status = 1 where Barcode=@Barcode";
        private const string SQL_SELECT_BY_STATUS = "select Barcode, UserID, ScanDate from ScanForm where Status = 0";
        private const string SQL_SELECT_BY_SCANID = "select Barcode, UserID, ScanDate, ScanID from ScanForm where Status = 0 and ScanID > @ScanID order by ScanID";

        public static void InsertScanForm(ScanFormEntity model)
        {
            SqlCeParameter[] paras = new SqlCeParameter[2];

            paras[0] = new SqlCeParameter();
            paras[0].ParameterName = "@Barcode";
            paras[0].SqlDbType = System.Data.SqlDbType.VarChar;

            paras[1] = new SqlCeParameter();
            paras[1].ParameterName = "@UserID";
            paras[1].SqlDbType = System.Data.SqlDbType.VarChar;

            paras[0].Value = model.Barcode;
            paras[1].Value = model.UserID;

            // Only Barcode and UserID are written; ScanDate, Status and ScanID are left to the
            // table.
            SQLHelper.ExecuteNonQuery(SQL_INSERT, paras);
        }

        public static void DeleteScanForm(string barcode)
        {
            SqlCeParameter[] paras = new SqlCeParameter[1];

            paras[0] = new SqlCeParameter();
            paras[0].ParameterName = "@Barcode";
            paras[0].SqlDbType = System.Data.SqlDbType.VarChar;
            // A null barcode is sent as an empty string, so it matches only rows whose Barcode is
            // empty.
            paras[0].Value = barcode ?? string.Empty;

            SQLHelper.ExecuteNonQuery(SQL_DELETE_BY_BARCODE, paras);
        }

        public static void DeleteScanForm(int days)
        {
            DateTime cutoffDate = DateTime.Now;
            // Example: days = 7 at 10:00 on the 15th gives a cutoff of 10:00 on the 8th, and rows
            // scanned strictly before it are deleted; days = 0 removes everything scanned before
            // now.
            cutoffDate = cutoffDate.AddDays(-days);

            SqlCeParameter[] paras = new SqlCeParameter[1];

            paras[0] = new SqlCeParameter();
            paras[0].ParameterName = "@ScanDate";
            paras[0].SqlDbType = System.Data.SqlDbType.DateTime;
            paras[0].Value = cutoffDate;

            SQLHelper.ExecuteNonQuery(SQL_DELETE_BY_SCANDATE, paras);
        }

        public static bool UploadScanForm()
        {
            List<ScanFormEntity> scanForms = GetUploadData();

            logger.Debug(string.Format("UploadScanForm()-Count:{0}", scanForms.Count)); 

            // With nothing unsent, true is returned without contacting the service.
            if (scanForms.Count > 0)
            {
                PDAService.PDAService service = Webservice.GetWebservice(1);
                bool bResult = service.UploadScanForm(scanForms.ToArray());
                // On false the rows keep Status 0, so the next call reads and sends them again.
                if (bResult)
                {
                    UpdateUploadedData(scanForms);
                }

                return bResult;
            }
            else
            {
                return true;
            }
        }

        private static List<ScanFormEntity> GetUploadData()
        {
            List<ScanFormEntity> scanForms = new List<ScanFormEntity>();
            SqlCeDataReader reader = SQLHelper.ExecuteReader(SQL_SELECT_BY_STATUS, null);
            ScanFormEntity item = null;

            try
            {
                while (reader.Read())
                {
                    item = new ScanFormEntity();
                    item.Barcode = reader.GetString(0);
                    item.UserID = reader.GetString(1);
                    // The date is formatted to text because the entity carries ScanDate as a
                    // string.
                    item.ScanDate = reader.GetDateTime(2).ToString("yyyy-MM-dd HH:mm:ss");
                    scanForms.Add(item);
                }
            }
            finally
            {
                reader.Close();
            }
            return scanForms;
        }

        private static void UpdateUploadedData(List<ScanFormEntity> scanForms)
        {
            // One parameter array is reused, with only its value changed for each row; each update
            // runs as its own statement.
            SqlCeParameter[] paras = new SqlCeParameter[1];

            paras[0] = new SqlCeParameter();
            paras[0].ParameterName = "@Barcode";
            paras[0].SqlDbType = System.Data.SqlDbType.VarChar;

            foreach (ScanFormEntity scanForm in scanForms)
            {
                // Marking by Barcode sets Status 1 on every row with that barcode, including rows
                // not in this list.
                paras[0].Value = scanForm.Barcode;
                SQLHelper.ExecuteNonQuery(SQL_UPDATE_BY_BARCODE, paras);
            }
        }

        public static bool UploadScanForm(SortedList<long, ScanFormEntity> uploadMsgQueue)
        {
            logger.Debug(string.Format("UploadScanForm()-Count:{0}", uploadMsgQueue.Count));

            if (uploadMsgQueue.Count > 0)
            {
                PDAService.PDAService service = Webservice.GetWebservice(1);
                List<ScanFormEntity> scanForms = new List<ScanFormEntity>();
                // Values[0] holds the smallest ScanID, so rows go out oldest first, one per call.
                scanForms.Add(uploadMsgQueue.Values[0]);

                bool bResult = service.UploadScanForm(scanForms.ToArray());
                if (bResult)
                {
                    UpdateUploadedData(scanForms);

                    // Example: keys {5, 9, 12} send 5 and, on success, leave {9, 12}; on false the
                    // queue is unchanged and 5 is sent again next time.
                    uploadMsgQueue.RemoveAt(0);
                }

                return bResult;
            }
            else
            {
                return true;
            }
        }


        /// <summary>
        /// The caller's list is filled in place, sorted by its long key.
        /// </summary>
        public static void GetUploadData(SortedList<long, ScanFormEntity> uploadMsgQueue)
        {
            lock (lockObj)
            {
                // -1 makes the query read every unsent row when the queue is empty; otherwise only
                // rows after the highest key held are added. Example: keys {5, 9} fetch ScanIDs
                // above 9. Once uploads empty the queue, a refill starts again from -1, and rows
                // already sent are excluded by their Status.
                long scanID = -1;
                if (uploadMsgQueue.Count > 0)
                {
                    scanID = uploadMsgQueue.Keys[uploadMsgQueue.Count - 1];
                }

                SqlCeParameter[] paras = new SqlCeParameter[1];
                paras[0] = new SqlCeParameter();
                paras[0].ParameterName = "@ScanID";
                paras[0].SqlDbType = System.Data.SqlDbType.BigInt;
                paras[0].Value = scanID;

                SqlCeDataReader reader = SQLHelper.ExecuteReader(SQL_SELECT_BY_SCANID, paras);
                ScanFormEntity item = null;

                try
                {
                    while (reader.Read())
                    {
                        item = new ScanFormEntity();
                        item.Barcode = reader.GetString(0);
                        item.UserID = reader.GetString(1);
                        item.ScanDate = reader.GetDateTime(2).ToString("yyyy-MM-dd HH:mm:ss");
                        // Rows arrive in ScanID order above the highest key held, so each key is
                        // new to the list.
                        uploadMsgQueue.Add(reader.GetInt64(3), item);
                    }
                }
                finally
                {
                    reader.Close();
                }
            }
        }
    }
}
