/*
 * Keeps the local SysUser table in step with the web service and checks logins against it.
 * DownloadSysUser replaces the whole table with the list the service returns. LoginCheck looks up
 * one user's stored password in that table.
 */
using System;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using NLog;
using PDADemo.PDAService;

namespace PDADemo
{
    public class SysUser
    {
        public static bool DownloadSysUser()
        {
            PDAService.PDAService service = Webservice.GetWebservice(1);
            SysUserEntity[] users = service.DownloadSysUser();

            if (users != null)
            {
                // A null reply returns false before this point and leaves the table untouched. An
                // empty array still clears the table and returns true.
                DeleteSysUsers();

                string sqlInsert = "insert into SysUser (UserID, Password) values (@UserID, @Password)";
                // The two parameters are built once and reused for every row; only their values
                // change on each insert.
                SqlCeParameter[] paras = new SqlCeParameter[2];

                paras[0] = new SqlCeParameter();
                paras[0].ParameterName = "@UserID";
                paras[0].SqlDbType = System.Data.SqlDbType.VarChar;

                paras[1] = new SqlCeParameter();
                paras[1].ParameterName = "@Password";
                paras[1].SqlDbType = System.Data.SqlDbType.VarChar;

                foreach (SysUserEntity user in users)
                {
                    paras[0].Value = user.UserID;
                    paras[1].Value = user.Password;
                    SQLHelper.ExecuteNonQuery(sqlInsert, paras);
                }

                return true;
            }

            return false;
        }

        public static bool LoginCheck(string userID, string password)
        {
            string sqlText = "select password from SysUser where UserID=@UserID";
            SqlCeParameter[] paras = new SqlCeParameter[1];

            paras[0] = new SqlCeParameter();
            paras[0].ParameterName = "@UserID";
            paras[0].SqlDbType = System.Data.SqlDbType.VarChar;
            paras[0].Value = userID;

            object obj = SQLHelper.ExecuteScalar(sqlText, paras);

            // An unknown user returns no row or a null column, and both count as a failed login.
            // Otherwise the stored value must equal the given password exactly, case included.
            if (obj != null && obj != DBNull.Value)
            {
                return password == obj.ToString();
            }
            else
            {
                return false;
            }
        }

        private static void DeleteSysUsers()
        {
            SQLHelper.ExecuteNonQuery("delete from SysUser", null);
        }
    }
}
