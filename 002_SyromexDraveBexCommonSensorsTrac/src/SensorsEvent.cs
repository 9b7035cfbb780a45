/*
 * Keeps three static property sets: device and product values for ordinary events, user-level
 * values for UserProperties and Profile events, and upgrade values. Each tracked event becomes a
 * JSON object passed through SensorsAPI. InitSensors or InitSensorsUpgrade fills the sets once and
 * initializes the native SDK. The Update methods merge caller values into a set, and the Tracker
 * methods copy a set, add per-event data, serialize it and hand it over. Updates and sends take
 * the single lockobj, so they are serialized across threads.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Syromex.DraveBex.Common.SensorsTracker
{
    public partial class SensorsEvent
    {
        #region properties
        /// <summary>
        /// Base properties copied into every event except UserProperties and Profile events.
        /// InitSensors fills them with operating-system and screen values, empty device
        /// placeholders and the product identifiers.
        /// </summary>
        static Dictionary<string, object> dynamicValues = new Dictionary<string, object>();
        /// <summary>
        /// Base properties for UserProperties and Profile events. InitSensorsUpgrade also reads its
        /// Count as a sign that InitSensors has already run.
        /// </summary>
        static Dictionary<string, object> usersValues = new Dictionary<string, object>();
        //字典数进行保护
        static object lockobj = new object();
        /// <summary>
        /// Returns the hour offset of the local time zone as an integer. The "%z" format yields a
        /// signed hour count such as "+8" or "-5", which int.TryParse reads as 8 or -5. Minutes are
        /// dropped, so UTC+05:30 gives 5. An unparsable string leaves 0, and an exception returns
        /// 1.
        /// </summary>
        static int oszone
        {
            get
            {
                string offset;
                int result;
                try
                {
                    offset = System.DateTime.Now.ToString("%z");
                    result = 0;
                    int.TryParse(offset, out result);
                    return result;
                }
                catch
                {
                    return 1;
                }
            }
        }
        static string OsVersion
        {
            get
            {
                return OSVersionHelper.PCOSVersion;
            }
        }
        /// <summary>
        /// Also passed as the platform argument to the native initializer. If none of the three
        /// checks matches, the result is an empty string.
        /// </summary>
        static string Os
        {
            get
            {
                if (ZALRELIN.Common.OSUtils.IsLinux)
                    return "Linux";
                if (ZALRELIN.Common.OSUtils.IsMacOSX)
                    return "MacOS";
                if (ZALRELIN.Common.OSUtils.IsWindows)
                    return "Windows";
                return "";
            }
        }

        static int OsBit
        {
            get
            {
                if (ZALRELIN.Common.OSUtils.IsWoW64)
                    return 64;
                else
                    return 32;
            }
        }
        static string Oslang
        {
            get
            {
                return System.Threading.Thread.CurrentThread.CurrentCulture.Name;
            }
        }

        static int Screen_height
        {
            get
            {
                return System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            }
        }
        static int Screen_width
        {
            get
            {
                return System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            }
        }
        #endregion

        #region public method
        
        /// <summary>
        /// Must run only once: every value goes in with Dictionary.Add, so a second call throws
        /// ArgumentException on the first repeated key. By then the native SDK has already been
        /// initialized again. This method runs without taking lockobj.
        /// </summary>
        public static void InitSensors(string appName,string filepath, string clientSign,string psource, string url, string tid, string uid, string pid, string pver, string pbrand,
                                       string plang,bool is_login,DateTime firstVisitTimeUtc,bool is_first_use,string user_type)
        {
            // The name from Os is sent as the native platform argument, and pver is sent as the
            // version.
            SensorsAPI.InitSensorsSDK(filepath, url, clientSign, appName, Os, pver);

            dynamicValues.Add("oszone", oszone);
            dynamicValues.Add("$os", Os);
            dynamicValues.Add("$os_version", OsVersion);
            dynamicValues.Add("osbit", OsBit);
            dynamicValues.Add("oslang", Oslang);
            dynamicValues.Add("$screen_height", Screen_height);
            dynamicValues.Add("$screen_width", Screen_width);
            dynamicValues.Add("device_brand", "");
            dynamicValues.Add("device_model", "");
            dynamicValues.Add("device_version", "");
            dynamicValues.Add("device_capacity", "");
            dynamicValues.Add("unique_deviceid", "");
            dynamicValues.Add("device_resolution", "");
            dynamicValues.Add("connect_prop", "");

            dynamicValues.Add("tid", tid);
            dynamicValues.Add("uid", uid);
            dynamicValues.Add("pid", pid);
            dynamicValues.Add("pver", pver);
            dynamicValues.Add("pbrand", pbrand);
            dynamicValues.Add("plang", plang);
            dynamicValues.Add("is_login", is_login);
            dynamicValues.Add("user_type", user_type);
            dynamicValues.Add("psource", psource);
            dynamicValues.Add("is_first_use", is_first_use);
            dynamicValues.Add("productlinename", "Dr.fone Toolkit");
            
            // The user set repeats the product identifiers but, unlike dynamicValues, holds
            // first_visit_time and no operating-system or screen values.
            usersValues.Add("tid", tid);
            usersValues.Add("uid", uid);
            usersValues.Add("pid", pid);
            usersValues.Add("pver", pver);
            usersValues.Add("pbrand", pbrand);
            usersValues.Add("plang", plang);
            usersValues.Add("is_login", is_login);
            usersValues.Add("first_visit_time", firstVisitTimeUtc);
            usersValues.Add("is_first_use", is_first_use);
            usersValues.Add("user_type", user_type);
            usersValues.Add("psource", psource);
            usersValues.Add("productlinename", "Dr.fone Toolkit");

        }

        /// <summary>
        /// Passes both values unchanged to the native posting routine. InitSensorsUpgrade calls it
        /// with 1 and 1000 right after its own SDK initialization.
        /// </summary>
        public static void StartSensors(int part_size, int part_time)
        {
            SensorsAPI.StartPostEventData(part_size, part_time);
        }

        /// <summary>
        /// Merges caller values into the event base under lockobj. An existing key with a non-null
        /// value is overwritten and an unknown key is added, so later events carry the new value. A
        /// null dictionary does nothing.
        /// </summary>
        public static void UpdateDynamicValues(Dictionary<string, object> updatesValues)
        {
            lock (lockobj)
            {
                if (updatesValues != null)
                {
                    foreach (var kvp in updatesValues)
                    {
                        if (dynamicValues.ContainsKey(kvp.Key) && kvp.Value != null)
                        {
                            dynamicValues[kvp.Key] = kvp.Value;
                        }
                        else
                        {
                            dynamicValues.Add(kvp.Key, kvp.Value);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Applies the same merge as UpdateDynamicValues to the user set that UserProperties and
        /// Profile events read.
        /// </summary>
        public static void UpdateUserProperties(Dictionary<string, object> propertiesValues)
        {
            lock (lockobj)
            {
                if (propertiesValues != null)
                {
                    foreach (var kvp in propertiesValues)
                    {
                        if (usersValues.ContainsKey(kvp.Key) && kvp.Value != null)
                        {
                            usersValues[kvp.Key] = kvp.Value;
                        }
                        else
                        {
                            usersValues.Add(kvp.Key, kvp.Value);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Builds one event. It copies the base set chosen by eventType, adds extractData,
        /// serializes the result and hands it to the native side. All of this runs under lockobj,
        /// so a concurrent update cannot change the set mid-copy. The copy keeps per-event data out
        /// of the shared set. Any exception, including ArgumentException when extractData repeats a
        /// base key, is caught and traced, and that event is not sent.
        /// </summary>
        public static void TrackerEvent(EventType eventType, string sensorsEvent, Dictionary<string, object> extractData)
        {
            try
            {
                Dictionary<string, object> data;
                string jsonText;
                lock (lockobj)
                {
                    if (eventType == EventType.UserProperties || eventType == EventType.Profile)
                    {
                        // UserProperties and Profile events use usersValues, and every other type
                        // uses dynamicValues.
                        data = new Dictionary<string, object>(usersValues);
                    }
                    else
                    {
                        data = new Dictionary<string, object>(dynamicValues);
                    }

                    if (extractData != null)
                    {
                        foreach (var kvp in extractData)
                        {
                            data.Add(kvp.Key, kvp.Value);
                        }
                    }
                    jsonText = JsonConvert.SerializeObject(data, new JsonSerializerSettings()
                    {
                        StringEscapeHandling = StringEscapeHandling.EscapeNonAscii

                    });
                    // The native call runs inside the lock, so sends from different threads reach
                    // the SDK one at a time.
                    SensorsAPI.DataEvent(eventType, sensorsEvent, jsonText);
                }
            }
            catch (System.Exception e)
            {
                System.Diagnostics.Trace.WriteLine("TrackerEvent failed " + e.Message);
            }
        }

        //upgrader

        static Dictionary<string, object> upgradeValues = new Dictionary<string, object>();
        /// <summary>
        /// An empty usersValues means InitSensors has not run, and only in that case does this
        /// method initialize the native SDK and start posting; otherwise it reuses the existing
        /// setup. Like InitSensors, it fills values with Add and no lock, so a second call throws
        /// on a repeated key.
        /// </summary>
        public static void InitSensorsUpgrade(string appName, string filepath, string clientSign, string psource, string url, string tid, string uid, string pid, string pver, string pbrand, string plang)
        {
            if (usersValues.Count == 0)
            {
                System.Diagnostics.Trace.WriteLine("InitSensorsUpgrade  InitSensorsSDK");
                SensorsAPI.InitSensorsSDK(filepath, url, clientSign, appName, Os, pver);
            }
            else
            {
                System.Diagnostics.Trace.WriteLine("InitSensorsUpgrade usersValues.Count != 0");
            }

            upgradeValues.Add("product_id", appName);
            // The version, mode and error fields start at neutral defaults until
            // UpdateUpgradeValues replaces them.
            upgradeValues.Add("old_version", "");
            upgradeValues.Add("new_version", "");
            upgradeValues.Add("is_force_upgrade", false);
            upgradeValues.Add("is_silence_upgrade", false);
            upgradeValues.Add("is_full_pkg_upgrade", false);
            upgradeValues.Add("upgrader_error", 0);
            upgradeValues.Add("tid", tid);
            upgradeValues.Add("uid", uid);
            upgradeValues.Add("pid", pid);
            upgradeValues.Add("pver", pver);
            upgradeValues.Add("pbrand", pbrand);
            upgradeValues.Add("psource", psource);
            upgradeValues.Add("plang", plang);
            upgradeValues.Add("oszone", oszone);
            upgradeValues.Add("osbit", OsBit);
            upgradeValues.Add("os_version", OsVersion);
            upgradeValues.Add("ostype", Os);
            upgradeValues.Add("oslang", Oslang);
            // Posting is started only in the same case where the SDK was initialized above.
            if (usersValues.Count == 0)
            {
                StartSensors(1, 1000);
            }
        }

        /// <summary>
        /// Applies the same merge as UpdateDynamicValues to the upgrade set.
        /// </summary>
        public static void UpdateUpgradeValues(Dictionary<string, object> updatesValues)
        {
            lock (lockobj)
            {
                if (updatesValues != null)
                {
                    foreach (var kvp in updatesValues)
                    {
                        if (upgradeValues.ContainsKey(kvp.Key) && kvp.Value != null)
                        {
                            upgradeValues[kvp.Key] = kvp.Value;
                        }
                        else
                        {
                            upgradeValues.Add(kvp.Key, kvp.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works like TrackerEvent but always uses the upgrade set and always sends as
        /// EventType.Track. A repeated key in extractData likewise drops the event after tracing.
        /// </summary>
        public static void TrackerEventUpgrade(string sensorsEvent, Dictionary<string, object> extractData)
        {
            try
            {
                Dictionary<string, object> data;
                string jsonText;
                lock (lockobj)
                {
                    data = new Dictionary<string, object>(upgradeValues);
                    if (extractData != null)
                    {
                        foreach (var kvp in extractData)
                        {
                            data.Add(kvp.Key, kvp.Value);
                        }
                    }
                    jsonText = JsonConvert.SerializeObject(data, new JsonSerializerSettings()
                    {
                        StringEscapeHandling = StringEscapeHandling.EscapeNonAscii
                    });
                    SensorsAPI.DataEvent(EventType.Track, sensorsEvent, jsonText);
                }
            }
            catch (System.Exception e)
            {
                System.Diagnostics.Trace.WriteLine("TrackerEvent failed " + e.Message);
            }
        }

        /// <summary>
        /// Asks the native side to send buffered data now. The success result from SensorsAPI.Flush
        /// is not passed on to the caller.
        /// </summary>
        public static void Flush()
        {
            SensorsAPI.Flush();
        }
        #endregion
    }
}
