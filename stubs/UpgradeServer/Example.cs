// Example for the README: the upgrade library's three tasks run in order against the loopback upgrade server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Syromex.UpgradeWrap;
using Syromex.UpgradeWrap.Helpers;
using Syromex.UpgradeWrap.Tasks;

namespace UpgradeServer
{
    public static class Example
    {
        /// <summary>
        /// Upgrades module moduleId (product pid, installed version) from the packages in packageDir;
        /// dataDir receives the upgrade files and the download. True when the package was installed.
        /// </summary>
        public static bool Run(string packageDir, string dataDir, string moduleId, string pid, string version)
        {
            using (var server = new LoopbackUpgradeServer(packageDir))
            {
                Const.UrlWasApiBase = server.ApiUrl;
                RecordFileHelper.AppIdPath = dataDir;
                Directory.CreateDirectory(dataDir);
                File.WriteAllText(Path.Combine(dataDir, "PidConfig.cfg"), "{\"" + moduleId + "\": {\"sku-ween\": \"" + pid + "\"}}");

                var check = new WASNewUpgradeTask("demo", "en-US", "sku-ween", new Dictionary<string, string> { { moduleId, version } }, 30, false);
                if (!check.Start(true) || check.UpgradeInfos.Count == 0)
                    return false;
                Dictionary<string, ModuleUpgradeInfo> infos = check.UpgradeInfos.ToDictionary(i => i.module_id);

                var download = new DownloadTask("demo", moduleId, infos, 30, false, null, null);
                if (!download.Start(true))
                    return false;

                var install = new InstallTask(null, download.DownloadDir, infos);
                return install.Start(true);
            }
        }
    }
}
