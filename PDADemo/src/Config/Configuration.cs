/*
 * Keeps the program's settings in one shared in-memory map, which is filled once from PDADemo.ini
 * when the class is first used. Reads go through GetString and GetInt, and writes go through
 * SetValue. Nothing reaches disk until Save rewrites the whole file from the map.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace PDADemo.Config
{
    /// <summary>
    /// The program's settings, kept as key=value lines in PDADemo.ini beside the exe.
    /// </summary>
    public class Configuration
    {
        private static readonly Configuration instance = new Configuration();
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();
        private readonly string fileName = Path.Combine(
            Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "PDADemo.ini");

        public static Configuration Instance
        {
            get { return instance; }
        }

        private Configuration()
        {
            if (!File.Exists(fileName))
                return;
            // Each line splits at its first '=': "  Port = 80 " gives key "Port" and value "80",
            // and "a=b=c" gives "a" and "b=c". Lines with no '=', or that start with one, are
            // skipped, and a repeated key keeps its last value.
            foreach (string line in File.ReadAllLines(fileName))
            {
                int i = line.IndexOf('=');
                if (i > 0)
                    values[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
            }
        }

        public string GetString(string key)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : "";
        }

        public int GetInt(string key)
        {
            // A missing key yields "", which Convert.ToInt32 rejects with FormatException, as it
            // does any non-numeric text.
            return Convert.ToInt32(GetString(key));
        }

        public void SetValue(string key, object value)
        {
            lock (values)
                values[key] = Convert.ToString(value);
        }

        public void Save()
        {
            List<string> lines = new List<string>();
            lock (values)
                foreach (KeyValuePair<string, string> pair in values)
                    lines.Add(pair.Key + "=" + pair.Value);
            // The file is rebuilt from the map alone, so skipped lines are lost and the key order
            // follows the dictionary.
            File.WriteAllLines(fileName, lines.ToArray());
        }
    }
}
