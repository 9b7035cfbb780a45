/*
 * Tests the upgrade client on package scripts kept in temporary folders. The first test runs
 * check, download and install in one call through Example.Run, then reads back the version the
 * installed package wrote. The second test serves the packages from a LoopbackUpgradeServer and
 * runs the check. It then changes the package's bytes before the download, and expects the
 * download to fail and save nothing. The second test also sets the static Const.UrlWasApiBase and
 * RecordFileHelper.AppIdPath, which stay set after it ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Syromex.UpgradeWrap;
using Syromex.UpgradeWrap.Helpers;
using Syromex.UpgradeWrap.Tasks;
using UpgradeServer;
using Xunit;

namespace Tests
{
    public class UpgradeTests
    {
        /// <summary>
        /// Each call makes a new folder under the system temp path, named with a GUID in "N" format
        /// (32 hex digits, no dashes), so tests share no files; the folders are not deleted
        /// afterwards.
        /// </summary>
        static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "upgrade-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // A package that, when run, writes its version to installed.txt in dir.
        static string WritePackage(string dir, string name)
        {
            string package = Path.Combine(dir, name);
            // The script writes to installed.txt beside the package, and that path is
            // single-quoted so a temp path with spaces stays one shell word.
            File.WriteAllText(package, "#!/bin/sh\necho 2.0.0 > '" + Path.Combine(dir, "installed.txt") + "'\n");
            return package;
        }

        [Fact]
        public void CheckDownloadInstall_RunsTheNewPackage()
        {
            string packages = TempDir();
            WritePackage(packages, "1001-2.0.0.sh");

            // The packages folder and a separate fresh work folder are passed, with installed
            // version 1.0.0, so the 2.0.0 package counts as newer.
            Assert.True(Example.Run(packages, TempDir(), "com.syromex.demo", "1001", "1.0.0"));

            // Trim drops the newline that echo appends.
            Assert.Equal("2.0.0", File.ReadAllText(Path.Combine(packages, "installed.txt")).Trim());
        }

        [Fact]
        public void Download_FailsWhenMd5DoesNotMatch()
        {
            string packages = TempDir();
            string package = WritePackage(packages, "1001-2.0.0.sh");
            using (var server = new LoopbackUpgradeServer(packages))
            {
                Const.UrlWasApiBase = server.ApiUrl;
                RecordFileHelper.AppIdPath = TempDir();
                // The config maps the module id and the "sku-ween" key to "1001", the same value
                // that begins the package's file name.
                File.WriteAllText(Path.Combine(RecordFileHelper.AppIdPath, "PidConfig.cfg"), "{\"com.syromex.demo\": {\"sku-ween\": \"1001\"}}");
                var check = new WASNewUpgradeTask("demo", "en-US", "sku-ween", new Dictionary<string, string> { { "com.syromex.demo", "1.0.0" } }, 30, false);
                Assert.True(check.Start(true));

                // The package changes on the server after the check: same size, other bytes.
                File.WriteAllText(package, File.ReadAllText(package).Replace("2.0.0", "9.9.9"));
                // Replacing "2.0.0" with "9.9.9" keeps the length (five characters each), so the
                // file size still matches what the check saw; only the MD5 from the check can tell
                // the bytes apart.
                var download = new DownloadTask("demo", "com.syromex.demo", check.UpgradeInfos.ToDictionary(i => i.module_id), 30, false, null, null);

                Assert.False(download.Start(true));
                Assert.Equal(TaskCompletedStatus.Failed, download.CompletedStatus);
                // The failed download must not leave a saved package under AppIdPath/Download
                // named after the module id.
                Assert.False(File.Exists(Path.Combine(RecordFileHelper.AppIdPath, "Download", "com.syromex.demo.sh")));
            }
        }
    }
}
