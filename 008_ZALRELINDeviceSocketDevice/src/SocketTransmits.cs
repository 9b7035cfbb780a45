/*
 * JSON message shapes exchanged with the device and stored locally, serialized with
 * Newtonsoft.Json; public fields and properties both map to JSON members of the same name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;

namespace ZALRELIN.Device.SocketDevice
{
    [Obfuscation(Exclude = true)]
    public class NotifyInfo
    {
        public string details;
        public Header header;
    }

    [Obfuscation(Exclude = true)]
    public class Header
    {
        public int id;
        public string pkg;
        public double uid;
    }

    [Obfuscation(Exclude = true)]
    public class ServerInfo
    {
        public string UUID;
        public string Name;
        public string Other;
        /// <summary>
        /// Initialized so a reply without these members still yields empty maps rather than null.
        /// </summary>
        public Dictionary<ServiceType, int> Services = new Dictionary<ServiceType, int>();
        public Dictionary<ServiceType, List<string>> ServicesFunction = new Dictionary<ServiceType, List<string>>();
    }

    [Obfuscation(Exclude = true)]
    public class WebDeviceInfo
    {
        public string code;
        public string msg;
        public string data;
    }

    [Obfuscation(Exclude = true)]
    public class SocketDeviceInfo
    {
        public string UUID { get; set; }
        public List<KeyValuePair<int, int>> IPS { get; set; }
        public string Name { get; set; }
        public string Other { get; set; }
        /// <summary>
        /// Starts empty; a JSON reply may replace it, and the permission properties on
        /// SocketConnection treat a null map or missing entry as not granted.
        /// </summary>
        public Dictionary<DevicePermission, bool> Permission = new Dictionary<DevicePermission, bool>();
    }

    [Obfuscation(Exclude = true)]
    public class TransferFileInfo
    {
        public string UUID { get; set; }
        public string Name { get; set; }
        public string Path { get; set; }
        public string RemotePath { get; set; }

        /// <summary>
        /// Written and read as the enum name, such as Normal, rather than its number.
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public FileType Type { get; set; }
        public long Size { get; set; }
        public double CreateTime { get; set; }
        public double ModifyTime { get; set; }
        public string Status { get; set; }
        public int Progress { get; set; }
    }

    [Obfuscation(Exclude = true)]
    public class BaseFileInfo
    {
        public string id { get; set; }
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public string Icon { get; set; }

        /// <summary>
        /// Read as the enum name, such as Files or Notify; FileItem branches on it.
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public TrsnferType Type { get; set; }
        /// <summary>
        /// Free-form payload; FileItem takes its ToString() for types other than Files and Notify.
        /// </summary>
        public object Content { get; set; }
        public string Status { get; set; }
        public int Progress { get; set; }
        public long Size { get; set; }
        /// <summary>
        /// FileItem turns this and LastUpdateTime into DateTime through DateTimeFrom1970.
        /// </summary>
        public double CreateTime { get; set; }
        public double LastUpdateTime { get; set; }
        public string Owner { get; set; }
    }

    [Obfuscation(Exclude = true)]
    public class MessageInfo
    {
        public string Content { get; set; }
    }

    [Obfuscation(Exclude = true)]
    public class FileTranferInfo
    {
        /// <summary>
        /// Batch of file records in one message.
        /// </summary>
        public TransferFileInfo[] Content { get; set; }
    }

    [Obfuscation(Exclude = true)]
    public class MixedTranferInfo
    {
        /// <summary>
        /// At most one item per transfer type, since dictionary keys are unique.
        /// </summary>
        public Dictionary<TrsnferType, BaseFileInfo> Content { get; set; }
    }


    public class TransferErrorInfo
    {
        public string errorType;
        public string errorInfo;
        public string errorTrace;
    }
}
