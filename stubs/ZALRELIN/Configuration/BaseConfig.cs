// Stand-in for the maker's ZALRELIN.Configuration library (not in the repo): the program's settings.
using System;
using System.IO;

namespace ZALRELIN.Configuration
{
    /// <summary>
    /// The program's ini settings, grouped into sections. The last one made is Instance. A
    /// program subclasses it and adds its own sections (see TGConfig).
    /// </summary>
    public class BaseConfig : IniConfig
    {
        protected static string myAppDataPath;
        private readonly WorkingDirectorySection workingDirectory;
        private readonly SystemSection system;
        private readonly BackupSection backup;
        private readonly ConverterSection converter;

        public BaseConfig(string fileName, int productId, string productShortName, string productFullName)
            : base(fileName)
        {
            ConfigDir = Path.GetDirectoryName(Path.GetFullPath(fileName));
            workingDirectory = new WorkingDirectorySection(this);
            system = new SystemSection(this, productId, productShortName, productFullName);
            backup = new BackupSection(this);
            converter = new ConverterSection(this);
            Instance = this;
        }

        public static BaseConfig Instance { get; private set; }

        /// <summary>The program's folder.</summary>
        public static string AppPath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        public static string AppResourcesPath { get; set; }

        /// <summary>The folder for the program's data: as set, else the settings file's folder.</summary>
        public static string MyAppDataPath
        {
            get
            {
                if (!string.IsNullOrEmpty(myAppDataPath))
                    return myAppDataPath;
                if (Instance != null)
                    return Instance.ConfigDir;
                return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            }
        }

        /// <summary>The folder of the settings file; caches go under it.</summary>
        public string ConfigDir { get; private set; }

        public WorkingDirectorySection WorkingDirectory
        {
            get { return workingDirectory; }
        }

        public SystemSection System
        {
            get { return system; }
        }

        public BackupSection Backup
        {
            get { return backup; }
        }

        public ConverterSection Converter
        {
            get { return converter; }
        }

        /// <summary>A named [section] of the settings file.</summary>
        public class ConfigSection
        {
            protected BaseConfig config;

            public ConfigSection(BaseConfig config, string section)
            {
                this.config = config;
                Section = section;
            }

            public BaseConfig Config
            {
                get { return config; }
            }

            public string Section { get; private set; }

            public string ReadValue(string key, string defaultValue)
            {
                return config.ReadValue(Section, key, defaultValue);
            }

            public void WriteValue(string key, string value)
            {
                config.WriteValue(Section, key, value);
            }

            public int ReadInt(string key, int defaultValue)
            {
                return config.ReadInt(Section, key, defaultValue);
            }

            public void WriteInt(string key, int value)
            {
                config.WriteInt(Section, key, value);
            }

            public bool ReadBool(string key, bool defaultValue)
            {
                return config.ReadBool(Section, key, defaultValue);
            }

            public void WriteBool(string key, bool value)
            {
                config.WriteBool(Section, key, value);
            }
        }

        /// <summary>Working folders: caches under ConfigDir and the folder exports go to.</summary>
        public class WorkingDirectorySection : ConfigSection
        {
            public WorkingDirectorySection(BaseConfig config)
                : base(config, "WorkingDirectory")
            {
            }

            public string iOSCachePath
            {
                get { return Path.Combine(config.ConfigDir, "iOSCache"); }
            }

            public string ImageCachePath
            {
                get { return Path.Combine(config.ConfigDir, "ImageCache"); }
            }

            public string DeviceImageCachePath
            {
                get { return Path.Combine(config.ConfigDir, "DeviceImageCache"); }
            }

            public string LastIOSBackupCacheFolder
            {
                get { return Path.Combine(config.ConfigDir, "LastIOSBackupCache"); }
            }

            public string ExportFileDirectory
            {
                get { return ReadValue("ExportFileDirectory", Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments)); }
                set { WriteValue("ExportFileDirectory", value); }
            }
        }

        /// <summary>General settings of the product.</summary>
        public class SystemSection : ConfigSection
        {
            public SystemSection(BaseConfig config, int productId, string productShortName, string productFullName)
                : base(config, "System")
            {
                ProductId = productId;
            }

            public int ProductId { get; private set; }

            /// <summary>The language id the program starts in.</summary>
            public string DefaultLanguage
            {
                get { return ReadValue("DefaultLanguage", "ENG"); }
                set { WriteValue("DefaultLanguage", value); }
            }
        }

        /// <summary>Where backups go.</summary>
        public class BackupSection : ConfigSection
        {
            public BackupSection(BaseConfig config)
                : base(config, "Backup")
            {
            }

            public string DefaultDirectory
            {
                get { return ReadValue("DefaultDirectory", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Backup")); }
                set { WriteValue("DefaultDirectory", value); }
            }
        }

        /// <summary>Where media conversion writes its output.</summary>
        public class ConverterSection : ConfigSection
        {
            public ConverterSection(BaseConfig config)
                : base(config, "Converter")
            {
            }

            public string OutputDir
            {
                get { return ReadValue("OutputDir", Path.Combine(config.ConfigDir, "Converted")); }
                set { WriteValue("OutputDir", value); }
            }
        }
    }
}
