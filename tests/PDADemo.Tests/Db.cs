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

        public static int Count(string where) { return System.Convert.ToInt32(Scalar("select count(*) from " + where)); }
    }
}
