/*
 * Describes the phone's stores: each store reports its size figures, kind, root path, mount state
 * and writability, and IStorageSpaceInfos groups the memory and two card stores, loads them and
 * signals mount changes. The helper picks, among those three stores, the one where a file can best
 * be written.
 */
using System;

namespace ZALRELIN.Device
{
    /// <summary>A store of the phone.</summary>
    public enum StoreMedium
    {
        Device = 0,
        Memory = 1,
        SDCard = 2,
        ExternalSDCard = 3,
        iCloud = 4
    }

    public enum StorageMountState
    {
        Unmounted = 0,
        Mounted = 1
    }

    public interface IStorageSpaceInfo
    {
        string Name { get; }

        long Total { get; }

        long Available { get; }

        long Used { get; }

        StoreMedium StoreMedium { get; }

        string RootPath { get; }

        StorageMountState MountState { get; }

        bool CanWrite { get; }
    }

    /// <summary>The phone memory and its cards.</summary>
    public interface IStorageSpaceInfos : IMobileReadSync
    {
        IStorageSpaceInfo Memory { get; }

        IStorageSpaceInfo Card { get; }

        IStorageSpaceInfo ExternalCard { get; }

        IAsyncTask Load();

        event EventHandler MountedChanged;
    }

    public static class IStorageSpaceInfosHelper
    {
        /// <summary>The root of the writable mounted store with the most free space.</summary>
        public static string GetMaxAvailableStorageRootPath(this IStorageSpaceInfos infos)
        {
            IStorageSpaceInfo best = null;
            // Only these three stores are compared, and any of them may be null; a null entry is
            // skipped rather than dereferenced.
            foreach (IStorageSpaceInfo info in new IStorageSpaceInfo[] { infos.Memory, infos.Card, infos.ExternalCard })
            {
                if (info == null || info.MountState != StorageMountState.Mounted || !info.CanWrite)
                    continue;
                // Strictly greater keeps the earlier store on a tie: Memory and Card both with 500
                // available leaves Memory chosen.
                if (best == null || info.Available > best.Available)
                    best = info;
            }
            // Null when no store is both mounted and writable.
            return best == null ? null : best.RootPath;
        }
    }
}
