// Stand-in for the maker's ZALRELIN.Configuration library (not in the repo): an ini settings file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace ZALRELIN.Configuration
{
    /// <summary>
    /// Reads and writes "[section] key=value" ini files. The file is read once; every write saves
    /// it again at once.
    /// </summary>
    public class IniConfig : IDisposable
    {
        private readonly string fileName;
        private readonly List<KeyValuePair<string, List<KeyValuePair<string, string>>>> sections = new List<KeyValuePair<string, List<KeyValuePair<string, string>>>>();

        public IniConfig(string fileName)
        {
            this.fileName = fileName;
            if (!File.Exists(fileName))
                return;
            List<KeyValuePair<string, string>> current = null;
            foreach (string raw in File.ReadAllLines(fileName, Encoding.UTF8))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith(";") || line.StartsWith("#"))
                    continue;
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = GetSection(line.Substring(1, line.Length - 2).Trim(), true);
                    continue;
                }
                int eq = line.IndexOf('=');
                if (current != null && eq > 0)
                    current.Add(new KeyValuePair<string, string>(line.Substring(0, eq).Trim(), line.Substring(eq + 1).Trim()));
            }
        }

        public string FileName
        {
            get { return fileName; }
        }

        public string ReadValue(string section, string key, string defaultValue)
        {
            List<KeyValuePair<string, string>> values = GetSection(section, false);
            if (values != null)
            {
                foreach (KeyValuePair<string, string> pair in values)
                {
                    if (string.Equals(pair.Key, key, StringComparison.OrdinalIgnoreCase))
                        return pair.Value;
                }
            }
            return defaultValue;
        }

        public void WriteValue(string section, string key, string value)
        {
            List<KeyValuePair<string, string>> values = GetSection(section, true);
            int index = values.FindIndex(p => string.Equals(p.Key, key, StringComparison.OrdinalIgnoreCase));
            var pair = new KeyValuePair<string, string>(key, value ?? string.Empty);
            if (index >= 0)
                values[index] = pair;
            else
                values.Add(pair);
            Save();
        }

        public int ReadInt(string section, string key, int defaultValue)
        {
            int value;
            return int.TryParse(ReadValue(section, key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public void WriteInt(string section, string key, int value)
        {
            WriteValue(section, key, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>"true"/"false" or a number (non-zero is true).</summary>
        public bool ReadBool(string section, string key, bool defaultValue)
        {
            string text = ReadValue(section, key, null);
            bool value;
            int number;
            if (bool.TryParse(text, out value))
                return value;
            if (int.TryParse(text, out number))
                return number != 0;
            return defaultValue;
        }

        public void WriteBool(string section, string key, bool value)
        {
            WriteValue(section, key, value ? "true" : "false");
        }

        public DateTime ReadDateTime(string section, string key, DateTime defaultValue)
        {
            DateTime value;
            return DateTime.TryParse(ReadValue(section, key, null), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out value) ? value : defaultValue;
        }

        public void WriteDateTime(string section, string key, DateTime value)
        {
            WriteValue(section, key, value.ToString("o", CultureInfo.InvariantCulture));
        }

        public void DeleteSection(string section)
        {
            if (sections.RemoveAll(s => string.Equals(s.Key, section, StringComparison.OrdinalIgnoreCase)) > 0)
                Save();
        }

        public void Dispose()
        {
        }

        private List<KeyValuePair<string, string>> GetSection(string section, bool create)
        {
            foreach (KeyValuePair<string, List<KeyValuePair<string, string>>> s in sections)
            {
                if (string.Equals(s.Key, section, StringComparison.OrdinalIgnoreCase))
                    return s.Value;
            }
            if (!create)
                return null;
            var values = new List<KeyValuePair<string, string>>();
            sections.Add(new KeyValuePair<string, List<KeyValuePair<string, string>>>(section, values));
            return values;
        }

        private void Save()
        {
            var text = new StringBuilder();
            foreach (KeyValuePair<string, List<KeyValuePair<string, string>>> s in sections)
            {
                text.Append('[').Append(s.Key).Append("]\n");
                foreach (KeyValuePair<string, string> pair in s.Value)
                    text.Append(pair.Key).Append('=').Append(pair.Value).Append('\n');
            }
            string dir = Path.GetDirectoryName(fileName);
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            File.WriteAllText(fileName, text.ToString(), Encoding.UTF8);
        }
    }
}
