/*
 * Stores the rating prompt's per-user state in the OnlineRating section of
 * drfone_<key>_Rating.ini, under roaming AppData, the company name and Dr.Fone/Rating. GetInstance
 * creates the single instance on first use and fixes the file path from RatingIniFileKey at that
 * moment. The properties read and write through that static instance. When a value is absent they
 * return 0, false or DateTime.MinValue.
 */
using System;
using System.Windows.Forms;
using WUL.Configuration;
using System.IO;

namespace DraveBex.OnlineRating
{
    public class RatingConfig : IniConfig
    {
        private static RatingConfig instance;

        const string OnlineRatingSec = "OnlineRating";
        const string OperationStatusKey = "OperationStatus";
        const string HasRatedKey = "HasRated";
        const string LastShownFormTimeKey = "LastShownFormTime";
        const string IsPraiseKey = "IsPraise";

        /// <summary>
        /// Read only when the instance is first created; a null or empty value becomes "Default".
        /// For example, key "X" gives drfone_X_Rating.ini.
        /// </summary>
        public static string RatingIniFileKey;

        private RatingConfig(string iniPath)
            : base(iniPath)
        {
        }

        public static RatingConfig GetInstance()
        {
            if (instance == null)
            {
                string dataPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
                     , Application.CompanyName);
                dataPath = System.IO.Path.Combine(dataPath, "Dr.Fone/Rating");
                if(!Directory.Exists(dataPath))
                {
                    Directory.CreateDirectory(dataPath);
                }
                if(string.IsNullOrEmpty(RatingIniFileKey))
                {
                    RatingIniFileKey = "Default";
                }
                string iniFileName = string.Format("drfone_{0}_Rating.ini", RatingIniFileKey);
                dataPath = System.IO.Path.Combine(dataPath, iniFileName);

                if (File.Exists(dataPath))
                {
                    try
                    {
                        // Clears attributes such as read-only before the Unicode conversion. Any
                        // failure is ignored, so an instance is still created on the existing
                        // file.
                        File.SetAttributes(dataPath, FileAttributes.Normal);
                        IniConfig.ConvertToUnicode(dataPath);
                    }
                    catch
                    { }
                }

                instance = new RatingConfig(dataPath);
            }
            return instance;
        }

        public int OperationStatus
        {
            // Uses the static instance rather than this; both are the same object, because
            // GetInstance creates only one.
            get { return instance.ReadInt(OnlineRatingSec, OperationStatusKey, 0); }
            set { instance.WriteInt(OnlineRatingSec, OperationStatusKey, value); }
        }

        internal DateTime LastShowRatingFormTime
        {
            get
            {
                return instance.ReadDateTime(OnlineRatingSec, LastShownFormTimeKey, DateTime.MinValue);
            }
            set
            {
                // Stored with second precision; fractions of a second are dropped.
                instance.WriteValue(OnlineRatingSec, LastShownFormTimeKey,value.ToString("yyyy-MM-dd HH:mm:ss"));
            }
        }

        internal bool HasRated
        {
            get
            {
                return instance.ReadBool(OnlineRatingSec, HasRatedKey, false);
            }
            set
            {
                instance.WriteBool(OnlineRatingSec, HasRatedKey, value);
            }
        }

        internal int IsPraise
        {
            get
            {
                return instance.ReadInt(OnlineRatingSec, IsPraiseKey,0);
            }
            set
            {
                instance.WriteInt(OnlineRatingSec, IsPraiseKey, value);
            }
        }
    }
}
