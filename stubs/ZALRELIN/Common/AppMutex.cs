// Stand-in for the maker's ZALRELIN.Common library (not in the repo): the single-instance lock.
using System;
using System.Collections.Generic;
using System.IO;

namespace ZALRELIN.Common
{
    /// <summary>
    /// A named lock that lets one instance of a program run. The lock is a file in the temp
    /// folder held with an OS file lock, so it is seen by other processes and freed by the OS when
    /// the holder dies.
    /// </summary>
    public static class AppMutex
    {
        private static readonly Dictionary<string, FileStream> held = new Dictionary<string, FileStream>();

        /// <summary>
        /// Takes the lock named name. Returns true when another instance already holds it (the
        /// caller then quits), false when this call now holds it.
        /// </summary>
        public static bool Enter(string name)
        {
            lock (held)
            {
                if (held.ContainsKey(name))
                    return true;
                string path = Path.Combine(Path.GetTempPath(), "AppMutex_" + name + ".lock");
                FileStream stream = null;
                try
                {
                    stream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                    stream.Lock(0, 1);
                }
                catch (IOException)
                {
                    if (stream != null)
                        stream.Dispose();
                    return true;
                }
                held[name] = stream;
                return false;
            }
        }

        /// <summary>Frees every lock this process holds.</summary>
        public static void Exit()
        {
            lock (held)
            {
                foreach (FileStream stream in held.Values)
                {
                    stream.Unlock(0, 1);
                    stream.Dispose();
                }
                held.Clear();
            }
        }
    }
}
