using Newtonsoft.Json;

namespace Syromex.UpgradeWrap.Helpers
{
    /// <summary>
    /// A check file in the older module form, which reads as a ModuleUpgradeInfo.
    /// </summary>
    public class UpgradeFileParamOld
    {
        public string module_id;
        public string module_version_code;
        public string download_site;
        public string file_md5;
        public long file_size;
        public string file_ext;
        public string module_whatsnew;
        public int force_upgrade;

        public string toString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
