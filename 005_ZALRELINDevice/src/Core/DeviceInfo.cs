/*
 * Presents a connection's DeviceBaseInfo as an IDeviceInfo, reading most properties straight
 * through to it. Load starts an AsyncTask whose work callback, DoLoad, rebuilds the property
 * dictionary under a lock, lets a subclass add entries through OnLoad, updates SyncState and then
 * raises Changed. The dictionary is one instance, cleared and refilled on each load.
 */
using System;
using System.Collections.Generic;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Extra device properties by name.
    /// </summary>
    public interface IDeviceInfoDictionary : IEnumerable<KeyValuePair<string, object>>
    {
        int Count { get; }

        object this[string key] { get; }

        bool ContainsKey(string key);
    }

    /// <summary>
    /// The loaded description of a connected device.
    /// </summary>
    public interface IDeviceInfo
    {
        event EventHandler Changed;

        MobilePlatformID OSPlatform { get; }

        string DisplayName { get; }

        string SerialNumber { get; }

        string CustomName { get; }

        string Model { get; }

        string Manufacturer { get; }

        string Brand { get; }

        string OSVersion { get; }

        Version OSVersionCode { get; }

        bool HasRoot { get; }

        IDeviceInfoDictionary DeviceInfoDict { get; }

        SyncState SyncState { get; }

        IAsyncTask Load(SyncCompletedHandler completed);

        IAsyncTask Load(SyncCompletedHandler completed, object userState);
    }

    /// <summary>
    /// A plain Dictionary: Count, the indexer and ContainsKey of the interface come from Dictionary
    /// itself, so reading a missing key throws KeyNotFoundException rather than returning null.
    /// </summary>
    public class DeviceInfoDictionary : Dictionary<string, object>, IDeviceInfoDictionary
    {
    }

    /// <summary>
    /// Device info drawn from the connection's base info. Load fills the dictionary (devices add
    /// their own entries through <see cref="OnLoad"/>) and raises Changed.
    /// </summary>
    public class DeviceInfo : IDeviceInfo
    {
        private readonly DeviceBaseInfo baseInfo;
        /// <summary>
        /// Readonly, so callers holding DeviceInfoDict see every later reload in the same object.
        /// </summary>
        private readonly DeviceInfoDictionary dict = new DeviceInfoDictionary();
        /// <summary>
        /// Stays NoLoad until a load has finished without an exception.
        /// </summary>
        private SyncState syncState = SyncState.NoLoad;

        public DeviceInfo(DeviceBaseInfo baseInfo)
        {
            this.baseInfo = baseInfo;
        }

        public event EventHandler Changed;

        public DeviceBaseInfo BaseInfo
        {
            get { return baseInfo; }
        }

        /// <summary>The major platform: an iPod touch (iPodTouch on its connection) is an iOS device.</summary>
        public MobilePlatformID OSPlatform
        {
            // iPodTouch is iOS | 64 = 66 and maps to 2 (iOS). Other combined iOS kinds such as
            // Ipad (iOS | 0x10000) are not equal to iPodTouch and come through unchanged.
            get { return baseInfo.OSPlatform == MobilePlatformID.iPodTouch ? MobilePlatformID.iOS : baseInfo.OSPlatform; }
        }

        public string DisplayName
        {
            get { return baseInfo.DisplayName; }
        }

        public virtual string SerialNumber
        {
            // A null or empty serial number falls back to the PSN, which may itself be null.
            get { return string.IsNullOrEmpty(baseInfo.SerialNumber) ? baseInfo.PSN : baseInfo.SerialNumber; }
        }

        /// <summary>
        /// The name the user gave the device.
        /// </summary>
        public string CustomName
        {
            get { return baseInfo.FriendlyName; }
            // Writes into the shared base info, so DisplayName, which prefers FriendlyName,
            // changes with it.
            set { baseInfo.FriendlyName = value; }
        }

        public string Model
        {
            get { return baseInfo.Model; }
        }

        public string Manufacturer
        {
            get { return baseInfo.Manufacturer; }
        }

        public string Brand
        {
            get { return baseInfo.Brand; }
        }

        public string OSVersion
        {
            get { return baseInfo.OSVersionText; }
        }

        public Version OSVersionCode
        {
            // Parsed anew on each read; a text such as "12" gives 12.0, and an unparseable or
            // empty one gives 0.0.
            get { return baseInfo.OSVersion; }
        }

        public bool HasRoot { get; set; }

        public IDeviceInfoDictionary DeviceInfoDict
        {
            get { return dict; }
        }

        public SyncState SyncState
        {
            get { return syncState; }
        }

        public IAsyncTask Load(SyncCompletedHandler completed)
        {
            return Load(completed, null);
        }

        public IAsyncTask Load(SyncCompletedHandler completed, object userState)
        {
            AsyncTask task = new AsyncTask(new AsyncTaskWorkCallback(DoLoad), null, completed, userState);
            task.Start();
            return task;
        }

        private bool DoLoad(AsyncTask task, object state)
        {
            // Set before the lock is taken, so a reader can see Loading while another load still
            // holds the dictionary.
            syncState = SyncState.Loading;
            bool loaded = false;
            try
            {
                lock (dict)
                {
                    // Drops the entries of the previous load, including any a subclass added, so
                    // nothing stale survives.
                    dict.Clear();
                    dict["DisplayName"] = DisplayName;
                    dict["Model"] = Model;
                    dict["Brand"] = Brand;
                    dict["Manufacturer"] = Manufacturer;
                    dict["OSVersion"] = OSVersion;
                    dict["SerialNumber"] = SerialNumber;
                    // Runs after the base keys are written and inside the lock, so a subclass can
                    // overwrite any of them and its entries land in the same rebuild.
                    OnLoad(dict);
                }
                loaded = true;
            }
            finally
            {
                // If OnLoad or a property getter throws, the state goes back to NoLoad instead of
                // staying at Loading. The exception then leaves DoLoad, and Changed is not raised.
                syncState = loaded ? SyncState.Loaded : SyncState.NoLoad;
            }
            // Copied to a local first, so a handler removed between the null check and the call
            // cannot cause a NullReferenceException.
            EventHandler handler = Changed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
            // Reached only after a successful load, so a failed load shows up as an exception, not
            // as false.
            return true;
        }

        /// <summary>
        /// Adds a device's own entries to the info dictionary.
        /// </summary>
        protected virtual void OnLoad(IDictionary<string, object> info)
        {
        }
    }
}
