// Stands in for Urovo's I60X0 system library of the handheld: device ID, keyboard state,
// GSM/WLAN power and signal, network state, screen lock, battery and scanner. The state is read
// from device.txt (key=value lines) in the device folder, barcodes are the lines appended to
// scan.txt there, and what the device is asked to do is logged to device.log there. The device
// folder is named by the environment variable PDADEMO_DEVICE, else it is the working directory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Urovo
{
    public static class I60X0
    {
        public enum DeviceInfoType { KeyBDState }

        static readonly object sync = new object();
        static long scanPos = -1;

        public static bool GetDeviceID(StringBuilder id, int len)
        {
            string value = Get("deviceId", "PDA0001");
            id.Length = 0;
            id.Append(value.Length < len ? value : value.Substring(0, len - 1));
            return true;
        }

        /// <summary>KeyBDState: 0 lower case, 1 upper case, 2 digits.</summary>
        public static bool GetDeviceInfo(DeviceInfoType type, out int value)
        {
            value = GetInt("keyboard", 0);
            return true;
        }

        public static int GetGsmPowerStatus() { return GetInt("gsmPower", 0); }
        public static int GetGsmSignalStrength() { return GetInt("gsmSignal", 20); }
        public static int GetWlanPowerStatus() { return GetInt("wlanPower", 1); }
        /// <summary>In dBm.</summary>
        public static int GetWlanSignalStrength() { return GetInt("wlanSignal", -60); }
        public static bool CheckNetworkStat() { return GetInt("network", 1) != 0; }

        public static void StartScreenLock(int seconds) { Log("StartScreenLock " + seconds); }
        public static void StopScreenLock() { Log("StopScreenLock"); }

        public static bool GetPowerStatus(out uint acLineStatus, out uint batteryLifePercent)
        {
            acLineStatus = (uint)GetInt("acLine", 1);
            batteryLifePercent = (uint)GetInt("battery", 100);
            return true;
        }

        /// <summary>0 single, 1 continuous.</summary>
        public static int GetScanTriggerMode() { return GetInt("scanMode", 0); }

        public static void SetScanTriggerMode(int mode)
        {
            lock (sync)
            {
                string path = Path.Combine(Folder, "device.txt");
                List<string> lines = new List<string>(File.Exists(path) ? File.ReadAllLines(path) : new string[0]);
                lines.RemoveAll(l => l.Trim().StartsWith("scanMode="));
                lines.Add("scanMode=" + mode);
                File.WriteAllLines(path, lines.ToArray());
            }
            Log("SetScanTriggerMode " + mode);
        }

        /// <summary>
        /// The next line appended to scan.txt since the first call, or null when there is none yet.
        /// Lines already in the file at the first call are not read.
        /// </summary>
        public static string ReadBarcode()
        {
            lock (sync)
            {
                string path = Path.Combine(Folder, "scan.txt");
                long length = File.Exists(path) ? new FileInfo(path).Length : 0;
                if (scanPos < 0 || length < scanPos)
                    scanPos = length;
                while (scanPos < length)
                {
                    byte[] bytes;
                    using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        fs.Position = scanPos;
                        bytes = new BinaryReader(fs).ReadBytes((int)(length - scanPos));
                    }
                    int end = Array.IndexOf(bytes, (byte)'\n');
                    if (end < 0)
                        return null;
                    scanPos += end + 1;
                    string line = Encoding.UTF8.GetString(bytes, 0, end).Trim();
                    if (line.Length > 0)
                        return line;
                }
                return null;
            }
        }

        internal static string Folder
        {
            get { return Environment.GetEnvironmentVariable("PDADEMO_DEVICE") ?? Environment.CurrentDirectory; }
        }

        internal static string Get(string key, string defaultValue)
        {
            string path = Path.Combine(Folder, "device.txt");
            if (!File.Exists(path))
                return defaultValue;
            string text;
            using (StreamReader reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                text = reader.ReadToEnd();
            foreach (string line in text.Split('\n'))
            {
                int eq = line.IndexOf('=');
                if (eq > 0 && line.Substring(0, eq).Trim() == key)
                    return line.Substring(eq + 1).Trim();
            }
            return defaultValue;
        }

        static int GetInt(string key, int defaultValue)
        {
            return int.Parse(Get(key, defaultValue.ToString()));
        }

        internal static void Log(string text)
        {
            lock (sync)
                File.AppendAllText(Path.Combine(Folder, "device.log"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + text + Environment.NewLine);
        }
    }
}
