/*
 * Read-only description of one installed app, passed around by the scan, uninstall and cleanup
 * interfaces. InstallTime is text, while LastUseTime is a DateTime.
 */
using System;
using System.Drawing;

namespace ZALRELIN.Device
{
    /// <summary>
    /// App项。
    /// </summary>
    public interface IAppItem
    {
        String DisplayName { get; }

        String Indentifier { get; }

        String Path { get; }

        Bitmap Icon { get; }

        DateTime LastUseTime{get;}

        long AppSize { get; }

        string Version { get; }

        string InstallTime { get; }
    }
}
