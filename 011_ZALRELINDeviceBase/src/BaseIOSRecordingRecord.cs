/*
 * Declares a DataRecord subclass whose public fields hold one iOS voice recording's columns: two
 * long identifiers, the time it was added, its duration as a double, a title, two paths, flags and
 * a folder id.
 */
using System;
using System.Reflection;

namespace ZALRELIN.Device.Base {

    /// <summary>
    /// Columns for iOS Voice Recordings (encoded as mpeg4 m4a files)
    /// </summary>            
    public class BaseIOSRecordingRecord : DataRecord {
        [Obfuscation]
        public long Id;
        [Obfuscation]
        public long SyncId;
        [Obfuscation]
        public DateTime AddedTime;
        [Obfuscation]
        public double Duration;
        [Obfuscation]
        public string Title;
        [Obfuscation]
        public string Path;
        [Obfuscation]
        public int flags;
        [Obfuscation]
        public int FolderId;
        [Obfuscation]
        public string LocalPath;
    }
}
