// Stands for the iPod database library of the device library (ZALRELIN.Device.IOS.COM): the iTunesCDB/iTunesDB,
// the shuffle's iTunesSD and the nano's SQLite library, as marker files over the iPod's disk (see Utilities).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ZALRELIN.Common.Data;
using ZALRELIN.Device.IOS.Medias;
using ZALRELIN.Device.IOS.Protocols;

namespace ZALRELIN.Device.IOS.COM
{
    /// <summary>The content of an iTunesCDB: the device it is for and its tracks.</summary>
    public class iTunesCDB
    {
        public string ProductType { get; set; }

        public string DeviceName { get; set; }

        public string UDID { get; set; }

        public List<Media> Tracks { get; set; } = new List<Media>();
    }

    /// <summary>The content of a shuffle's iTunesSD: the paths of its tracks.</summary>
    public class iTunesSD
    {
        public List<string> Paths { get; set; } = new List<string>();
    }

    /// <summary>Progress of an upload into the media database.</summary>
    public class Progress
    {
        public int Percent { get; set; }
    }

    public static class iTunesCDBHelper
    {
        public static bool CheckCDB(string localPath, int minSize, int type)
        {
            return Utilities.iTunesCDBHelper.CheckCDB(localPath, minSize, type);
        }

        /// <summary>Writes a new CDB (local path of the iPod's disk) from the media database; null on failure.</summary>
        public static iTunesCDB RepairCDB(IMediaDB mediaDB, AMDevice device, string cdbPath)
        {
            iTunesCDB cdb = new iTunesCDB { ProductType = device.ProductType, DeviceName = device.DeviceName, UDID = device.UDID };
            cdb.Tracks.AddRange(mediaDB.GetMediaDict().Values);
            return CreateNewiTunesCDBFile(cdb, device.FileSystem, cdbPath, device.ProductType, 0, device.FirewireId, device.UDID) ? cdb : null;
        }

        /// <summary>A new, empty CDB for the device.</summary>
        public static bool RepairediTunesCDBFile(int version, string productType, string deviceName, string udid, ref iTunesCDB cdb)
        {
            cdb = new iTunesCDB { ProductType = productType, DeviceName = deviceName, UDID = udid };
            return true;
        }

        public static bool CreateNewiTunesCDBFile(iTunesCDB cdb, AMFileSystem fileSystem, string path, string productType, int hashType, string firewireId, string udid)
        {
            using (Stream stream = fileSystem.Open(path, OpenMode.Create))
                Utilities.iTunesCDBHelper.Write(cdb, stream);
            return true;
        }

        /// <summary>An empty iTunesSD file.</summary>
        public static bool CreateNewiTunesSD(string path, string productType)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (Stream stream = File.Create(path))
                return iTunesSDHelper.WriteiTunesSD(new iTunesSD(), stream);
        }

        /// <summary>The nano library (iTunes Library.itlp) rebuilt from the CDB's tracks.</summary>
        public static bool RepairedNanoSQLiteDB(iTunesCDB cdb, string libraryPath, string productType, string udid, int hashType)
        {
            Directory.CreateDirectory(libraryPath);
            using (MediaLibraryDB library = new MediaLibraryDB(Path.Combine(libraryPath, "Library.itdb")))
            {
                foreach (Media media in cdb.Tracks)
                {
                    long id = 0;
                    library.BeginAddMedia(ref id, MediaDBCategoryType.All);
                    library.UploadMedia(id, media.Title, Path.GetFileName(media.Path), media.Path, null, MediaDBCategoryType.All, null);
                }
            }
            foreach (string name in new[] { "Dynamic.itdb", "Extras.itdb", "Genius.itdb", "Locations.itdb" })
                SqliteHelper.CreateNewDB(Path.Combine(libraryPath, name));
            File.Copy(Path.Combine(libraryPath, "Locations.itdb"), Path.Combine(libraryPath, "Locations.itdb.cbk"), true);
            return true;
        }
    }

    public static class iTunesSDHelper
    {
        private static readonly byte[] Magic = Encoding.ASCII.GetBytes("bdhs");

        /// <summary>Reads an iTunesSD; false when the file is not one.</summary>
        public static bool ParseSD(string path, out iTunesSD sd)
        {
            sd = null;
            byte[] data = File.ReadAllBytes(path);
            if (data.Length < Magic.Length || Encoding.ASCII.GetString(data, 0, Magic.Length) != "bdhs")
                return false;
            sd = new iTunesSD();
            string text = Encoding.UTF8.GetString(data, Magic.Length, data.Length - Magic.Length);
            foreach (string line in text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
                sd.Paths.Add(line);
            return true;
        }

        public static bool AddMediaToiTunesSD(iTunesSD sd, string path)
        {
            if (sd == null || string.IsNullOrEmpty(path))
                return false;
            sd.Paths.Add(path);
            return true;
        }

        public static bool WriteiTunesSD(iTunesSD sd, Stream stream)
        {
            stream.SetLength(0);
            stream.Write(Magic, 0, Magic.Length);
            byte[] text = Encoding.UTF8.GetBytes(string.Join("\n", sd.Paths));
            stream.Write(text, 0, text.Length);
            return true;
        }
    }
}
