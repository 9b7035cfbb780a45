using Newtonsoft.Json;

namespace Syromex.UpgradeWrap.Helpers
{
    /// <summary>
    /// What the download and install steps need about one module: its check file (Path), product id,
    /// installed version and the local package path.
    /// </summary>
    public class DownloadParams
    {
        public string Path { get; set; }
        public string Pid { get; set; }
        public string Version { get; set; }
        public string LocadPath { get; set; }

        public string toString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    /// <summary>
    /// Errcode "0" means the package was saved.
    /// </summary>
    public class DownloadResult
    {
        public string Errcode { get; set; }
    }
}
