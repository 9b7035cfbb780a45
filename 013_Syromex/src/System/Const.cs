/*
 * Holds the constant strings shared by the upgrade module, plus a base URL and folder paths worked
 * out once when the class is first used. It also declares ExtensionAttribute, which lets
 * extension-method syntax compile when the target framework does not supply that attribute.
 */
using System;
using System.Runtime.CompilerServices;
using System.IO;
using System.Resources;
using System.Reflection;

namespace System
{
    /// <summary>
    /// 常量集合类，因为类中有静态变量，所以不作为常量类。
    /// </summary>
    internal sealed class Const
    {
        /// <summary>
        /// 验证码
        /// </summary>
        public const string Key = "<API_KEY>";
        public const string Fingerprint = "<API_FINGERPRINT>";
        public const string defaultLanguage = "en-US";
        public const string ShortName = "ModuleUpgrade";
        public const string CompanyName = "Syromex";

        public const string AutoPopUpRecord = "AutoPopRecord";
        public const string UpdateRecord = "UpdateRecord";
        public const string ForceUpdateRecord = "ForceUpdateRecord";

        public const string UpdatedInfoArg = "Parameter";
        public const string ClientDisplayArg = "Display";
        public const string UpdatedResponse = "Response";

        public const string ClientFolder = "Client";
        public const string clientApp = "SharpUpgrade.exe";

        public const string upgradeParams = "UpgradeParams.cfg";

        public const string DownloadHost = "download.syromex.example";

        public const string ApiBaseHost = "was.syromex.example";
        /// <summary>
        /// This is read once, when the class is first initialized. The environment variable
        /// overrides the built-in URL. Only a missing (null) variable falls back to the default, so
        /// a variable that is set but empty is kept as an empty string.
        /// </summary>
        public static string UrlWasApiBase = Environment.GetEnvironmentVariable("SYROMEX_UPGRADE_URL") ?? "http://was.syromex.example/v1/?";

        /// <summary>
        /// Nests ShortName under the same CompanyName folder that dataFolder names, inside common
        /// application data. Both paths are fixed at type initialization.
        /// </summary>
        public static string rootFolder = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), CompanyName), ShortName);

        public static string dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), CompanyName);

        public static int[] LinkColor = new int[] { 0, 157, 223 };
    }  //End of Const
}
namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// The C# compiler finds this attribute by its full name in order to mark extension methods, so
    /// declaring it here lets methods with a this-parameter build without the framework's own copy.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Method)]
    public sealed class ExtensionAttribute : Attribute
    {
	}
}
