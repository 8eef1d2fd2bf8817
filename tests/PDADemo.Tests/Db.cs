using System.Data.SqlServerCe;
using System.IO;

namespace PDADemo.Tests
{
    /// <summary>Runs SQL on the program's database file through a connection of its own.</summary>
    static class Db
    {
        public static object Scalar(string sql)
        {
            SqlCeConnection conn = new SqlCeConnection("Data Source='" + Path.Combine(App.ExeDir, "PDADEMO.sdf") + "';");
            conn.Open();
            try { return new SqlCeCommand { Connection = conn, CommandText = sql }.ExecuteScalar(); }
            finally { conn.Close(); }
        }

        /// <summary>Makes the database as a first start does, where there is none, and empties ScanForm.</summary>
        public static void ClearScans()
        {
            if (!File.Exists(Path.Combine(App.ExeDir, "PDADEMO.sdf")))
            {
                DatabaseManager manager = new DatabaseManager();
                manager.CreateDatabase();
                manager.CreateDataTable();
            }
            Scalar("delete from ScanForm");
        }

        public static int Count(string where) { return System.Convert.ToInt32(Scalar("select count(*) from " + where)); }
    }
}
