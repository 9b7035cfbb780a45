// Stands for WUL.Configuration.IniConfig, the UI library's ini-file settings: [section] key=value lines read from and written to a file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace WUL.Configuration
{
    public class IniConfig
    {
        readonly string fileName;

        public IniConfig(string fileName)
        {
            this.fileName = fileName;
        }

        public string FileName
        {
            get { return fileName; }
        }

        public string ReadValue(string section, string key, string defaultValue)
        {
            Encoding encoding;
            List<string> lines = ReadLines(fileName, out encoding);
            int keyLine = FindKey(lines, section, key);
            if (keyLine < 0)
                return defaultValue;
            string line = lines[keyLine];
            return line.Substring(line.IndexOf('=') + 1).Trim();
        }

        public int ReadInt(string section, string key, int defaultValue)
        {
            int value;
            return int.TryParse(ReadValue(section, key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public bool ReadBool(string section, string key, bool defaultValue)
        {
            string value = ReadValue(section, key, null);
            int number;
            bool flag;
            if (int.TryParse(value, out number))
                return number != 0;
            return bool.TryParse(value, out flag) ? flag : defaultValue;
        }

        public DateTime ReadDateTime(string section, string key, DateTime defaultValue)
        {
            DateTime value;
            return DateTime.TryParse(ReadValue(section, key, null), CultureInfo.InvariantCulture, DateTimeStyles.None, out value) ? value : defaultValue;
        }

        public void WriteValue(string section, string key, string value)
        {
            lock (this)
            {
                Encoding encoding;
                List<string> lines = ReadLines(fileName, out encoding);
                string text = key + "=" + value;
                int keyLine = FindKey(lines, section, key);
                if (keyLine >= 0)
                {
                    lines[keyLine] = text;
                }
                else
                {
                    int sectionLine = FindSection(lines, section);
                    if (sectionLine < 0)
                    {
                        lines.Add("[" + section + "]");
                        lines.Add(text);
                    }
                    else
                    {
                        // After the last non-empty line of the section.
                        int end = sectionLine;
                        for (int i = sectionLine + 1; i < lines.Count && !IsSection(lines[i]); i++)
                        {
                            if (lines[i].Trim().Length != 0)
                                end = i;
                        }
                        lines.Insert(end + 1, text);
                    }
                }
                File.WriteAllLines(fileName, lines, encoding);
            }
        }

        public void WriteInt(string section, string key, int value)
        {
            WriteValue(section, key, value.ToString(CultureInfo.InvariantCulture));
        }

        public void WriteBool(string section, string key, bool value)
        {
            WriteValue(section, key, value ? "1" : "0");
        }

        // Rewrites the file as UTF-16 (Unicode) text with a byte order mark, unless it is already.
        public static void ConvertToUnicode(string fileName)
        {
            Encoding encoding;
            List<string> lines = ReadLines(fileName, out encoding);
            if (encoding.CodePage != Encoding.Unicode.CodePage)
                File.WriteAllLines(fileName, lines, Encoding.Unicode);
        }

        static List<string> ReadLines(string fileName, out Encoding encoding)
        {
            List<string> lines = new List<string>();
            encoding = new UTF8Encoding(false);
            if (!File.Exists(fileName))
                return lines;
            using (StreamReader reader = new StreamReader(fileName, encoding, true))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                    lines.Add(line);
                encoding = reader.CurrentEncoding;
            }
            return lines;
        }

        static bool IsSection(string line)
        {
            line = line.Trim();
            return line.StartsWith("[") && line.EndsWith("]");
        }

        static int FindSection(List<string> lines, string section)
        {
            for (int i = 0; i < lines.Count; i++)
            {
                if (IsSection(lines[i]) && string.Equals(lines[i].Trim().Trim('[', ']').Trim(), section, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }

        static int FindKey(List<string> lines, string section, string key)
        {
            int sectionLine = FindSection(lines, section);
            if (sectionLine < 0)
                return -1;
            for (int i = sectionLine + 1; i < lines.Count && !IsSection(lines[i]); i++)
            {
                int eq = lines[i].IndexOf('=');
                if (eq > 0 && string.Equals(lines[i].Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }
    }
}
