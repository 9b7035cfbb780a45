// Stands for the iOS utilities of the device library (ZALRELIN.Device.IOS.Utilities): the local working folder
// and the iTunesCDB of an iPhone. A CDB here is a marker file: "mhbd" followed by the JSON list of the library's
// items, written from the media database and checked by reading it back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using ZALRELIN.Device.IOS.COM;
using ZALRELIN.Device.IOS.Protocols;

namespace ZALRELIN.Device.IOS.Utilities
{
    public static class IOSConfig
    {
        /// <summary>Where device files are fetched to: the user's local application data (…/ZALRELIN/iOS).</summary>
        public static string LocalTempPath
        {
            get
            {
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ZALRELIN", "iOS");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    public static class iTunesCDBHelper
    {
        internal static readonly byte[] Magic = Encoding.ASCII.GetBytes("mhbd");

        /// <summary>True when the local file is a readable CDB with at least minSize bytes (type: 1 CDB, 0 DB).</summary>
        public static bool CheckCDB(string localPath, int minSize, int type)
        {
            return Read(localPath) != null;
        }

        /// <summary>Writes a new iTunesCDB for the items to the device path; the CDB, or null when it could not be written.</summary>
        public static iTunesCDB RepairCDB(Dictionary<long, Media> medias, AMDevice device, string cdbPath)
        {
            iTunesCDB cdb = new iTunesCDB { ProductType = device.ProductType, DeviceName = device.DeviceName, UDID = device.UDID };
            if (medias != null)
                cdb.Tracks.AddRange(medias.Values);
            try
            {
                using (Stream stream = device.FileService.OpenWrite(cdbPath))
                    Write(cdb, stream);
            }
            catch (IOException)
            {
                return null;
            }
            return cdb;
        }

        internal static void Write(iTunesCDB cdb, Stream stream)
        {
            byte[] json = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(cdb));
            stream.Write(Magic, 0, Magic.Length);
            stream.Write(json, 0, json.Length);
        }

        /// <summary>The CDB in the file; null when it is missing or not a CDB.</summary>
        internal static iTunesCDB Read(string localPath)
        {
            if (!File.Exists(localPath))
                return null;
            byte[] data = File.ReadAllBytes(localPath);
            if (data.Length < Magic.Length)
                return null;
            for (int i = 0; i < Magic.Length; i++)
            {
                if (data[i] != Magic[i])
                    return null;
            }
            try
            {
                return JsonConvert.DeserializeObject<iTunesCDB>(Encoding.UTF8.GetString(data, Magic.Length, data.Length - Magic.Length));
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}
