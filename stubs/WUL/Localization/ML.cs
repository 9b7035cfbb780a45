// Stands for WUL.Localization.ML, the UI library's language store: the language id, text lookup and the language-changed signal.
using System;
using System.Collections.Generic;
using System.IO;

namespace WUL.Localization
{
    public static class ML
    {
        static readonly Dictionary<string, LanguageRes> languages = new Dictionary<string, LanguageRes>(StringComparer.OrdinalIgnoreCase);

        // Raised when LoadLangResById switches to another language id; GControl/GHostForm call OnLanguageChanged from it.
        public static event EventHandler LanguageChanged;

        public static string ActiveLanguageId { get; private set; }

        // The language file found for the active id, or null when none is installed.
        public static LanguageRes ActiveLanguage { get; private set; }

        // Registers the language files that match the pattern in the program folder and its Language subfolder.
        // Their contents are the product's own hidden data and are not read; the file name gives the language id.
        public static void LoadDefaultLanguages(string pattern)
        {
            LoadDefaultLanguages(pattern, null);
        }

        public static void LoadDefaultLanguages(string pattern, string key)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            foreach (string folder in new[] { dir, Path.Combine(dir, "Language") })
            {
                if (!Directory.Exists(folder))
                    continue;
                foreach (string file in Directory.GetFiles(folder, pattern))
                {
                    string id = Path.GetFileNameWithoutExtension(file);
                    languages[id] = new LanguageRes(id, file);
                }
            }
        }

        public static void LoadLangResById(string id)
        {
            LanguageRes res = null;
            if (id != null)
                languages.TryGetValue(id, out res);
            ActiveLanguage = res;
            if (ActiveLanguageId == id)
                return;
            ActiveLanguageId = id;
            LanguageChanged?.Invoke(null, EventArgs.Empty);
        }

        // An id with no default text: empty while no language text ships.
        public static string GetText(string id)
        {
            return GetText(id, string.Empty);
        }

        // No language text ships, so every id gives its default text.
        public static string GetText(string id, string defaultText)
        {
            return defaultText;
        }
    }

    public class LanguageRes
    {
        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public LanguageRes(string id, string fileName)
        {
            FileName = fileName;
            values["LanguageId"] = id;
        }

        public string FileName { get; private set; }

        public string this[string name]
        {
            get
            {
                string value;
                values.TryGetValue(name, out value);
                return value;
            }
        }
    }

    public class CustomComponentLanguageEventArgs : EventArgs
    {
        public CustomComponentLanguageEventArgs(object component, string componentName)
        {
            Component = component;
            ComponentName = componentName;
        }

        public object Component { get; private set; }

        public string ComponentName { get; set; }
    }
}
