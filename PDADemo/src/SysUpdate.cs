/*
 * Downloads a software patch from a web service and records the installed version in the registry.
 * DownloadPatch reads the stored version under HKEY_LOCAL_MACHINE, sends it to the service, and on
 * receiving data decompresses it into a fixed file in an update folder beside the executable, then
 * stores the version the server returned. The outcome is returned and also kept in the static
 * DownloadResult: 1 when a patch was written, 2 when no data came back and the server version is
 * "N", 3 otherwise, including any exception.
 */
using System;
using PDADemo.PDAService;
using System.IO;
using NLog;
using Microsoft.Win32;
using System.Reflection;

namespace PDADemo
{
    public class SysUpdate
    {
        static Logger logger = LogManager.GetLogger("SysUpdate");

        /// <summary>
        /// Subkey under HKEY_LOCAL_MACHINE where the SysVer value is kept.
        /// </summary>
        private const string RegistryPath = "SOFTWARE\\PDADemo";

        /// <summary>
        /// Ends with a backslash so the file name can be appended directly.
        /// </summary>
        public static string UpdatePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\update\\";
        public static string UpdateFileName = "patch.cab";
        /// <summary>
        /// Holds the last DownloadPatch result; 3 until the first call completes.
        /// </summary>
        public static int DownloadResult = 3;

        public static int DownloadPatch()
        {
            logger.Debug("DownloadPatch...");

            string updatePath = SysUpdate.UpdatePath;
            string fileName = SysUpdate.UpdateFileName;
            
            // Stays 3 unless a branch below sets it, and also when an exception is caught.
            int result = 3;

            try
            {
                if (!Directory.Exists(updatePath))
                {
                    Directory.CreateDirectory(updatePath);
                }

                // The old file is removed first because FileMode.OpenOrCreate does not truncate,
                // so a shorter patch would otherwise keep stale trailing bytes.
                if (File.Exists(updatePath + fileName))
                {
                    File.Delete(updatePath + fileName);
                }

                PDAService.PDAService service = Webservice.GetWebservice(2);
                object obj = GetRegistryValue("SysVer");

                string serverVer = "";
                byte[] buf = service.GetIntallPatch((obj == null) ? "1.0.0.0" : obj.ToString(), ref serverVer);
                if (buf != null)
                {
                    buf = ConvertZip.DeCompress(buf);
                    using (FileStream stream = new FileStream(updatePath + fileName, FileMode.OpenOrCreate))
                    {
                        stream.Write(buf, 0, buf.Length);
                        stream.Flush();
                        stream.Close();
                    }
                    // The version is recorded only after the file is written, so a failed write
                    // leaves the old version and the next call asks again from it.
                    SetRegistryValue("SysVer", serverVer);

                    result = 1;
                }
                else
                {
                    if (serverVer == "N")
                    {
                        result = 2;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.ErrorException("DownloadPatch()", ex);
            }

            DownloadResult = result;

            return result;
        }


        
        /// <summary>
        /// 获取注册表值
        /// </summary>
        /// <param name="key">键名</param>
        /// <returns></returns>
        private static object GetRegistryValue(string key)
        {
            // Stays null when the subkey or value is missing or reading throws, which
            // DownloadPatch treats as having no version.
            object value = null;
            try
            {
                RegistryKey rkey = Registry.LocalMachine.OpenSubKey(RegistryPath);
                if (rkey != null)
                {
                    value = rkey.GetValue(key);
                    rkey.Close();
                }
            }
            catch (Exception ex)
            {
                logger.ErrorException("GetRegistryValue()", ex);
            }

            return value;
        }

        /// <summary>
        /// 写注册表值
        /// </summary>
        /// <param name="key">键名</param>
        /// <param name="value">键值</param>
        /// <returns></returns>
        private static bool SetRegistryValue(string key, object value)
        {
            bool bValue = false;
            try
            {
                // CreateSubKey opens the subkey or creates it if absent, so the first write also
                // sets up the path.
                RegistryKey rkey = Registry.LocalMachine.CreateSubKey(RegistryPath);
                if (rkey != null)
                {
                    rkey.SetValue(key, value);
                    bValue = true;
                }

                rkey.Close();
            }
            catch (Exception ex)
            {
                logger.ErrorException("SetRegistryValue", ex);
            }

            // True only when SetValue ran without throwing.
            return bValue;
        }


    }
}
