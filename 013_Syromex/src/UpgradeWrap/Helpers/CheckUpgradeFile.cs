namespace Syromex.UpgradeWrap.Helpers
{
    /// <summary>
    /// The check file: the server's answer about one product's new version, kept on disk, with
    /// ok_path (where the package is saved) and old_version added by the client.
    /// </summary>
    public class CheckUpgradeFile
    {
        public string brand { get; set; }
        public string client_sign { get; set; }
        public string full_md5 { get; set; }
        public string full_size { get; set; }
        public string full_url { get; set; }
        public string is_force { get; set; }
        public string ok_path { get; set; }
        public string old_md5 { get; set; }
        public string old_path { get; set; }
        public string old_version { get; set; }
        public string patch_md5 { get; set; }
        public string patch_size { get; set; }
        public string patch_url { get; set; }
        public string pid { get; set; }
        public string remind_freq { get; set; }
        public string skipped { get; set; }
        public string version { get; set; }
        public string whats_new_content { get; set; }
        public string whats_new_title { get; set; }
        public string wsid { get; set; }
    }
}
