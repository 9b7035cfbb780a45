/*
 * Wraps the exports of the native SensorsSdk.dll behind four public static methods. Each method
 * catches any exception from its call and writes it to Trace, so a missing library or entry point
 * never reaches the caller. Every string crosses the boundary through the UTF8Marshaler custom
 * marshaler, and all imports use the Cdecl convention. In this code, SensorsEvent calls
 * InitSensorsSDK first, then StartPostEventData, then DataEvent for each event, and Flush on
 * demand.
 */
using System;
using System.Runtime.InteropServices;
namespace Syromex.DraveBex.Common.SensorsTracker
{
    /// <summary>
    /// Passed to AddSensorsData as its default int value, so the member order is part of the native
    /// contract: Track is 0, UserProperties 1, Profile 2 and Start 3. Reordering members or
    /// inserting new ones changes what the native side receives.
    /// </summary>
    public enum EventType
    {
        Track,
        UserProperties,
        Profile,
        Start
    }
    class SensorsAPI
    {
       
        /// <summary>
        /// Each string argument is converted by the custom marshaler named by its
        /// assembly-qualified type, so that assembly must be loadable when the call is made. If it
        /// cannot be loaded, the resulting exception is caught in InitSensorsSDK.
        /// </summary>
        [DllImport("SensorsSdk.dll", EntryPoint = "initSensorsSDK", CallingConvention = CallingConvention.Cdecl)]
        private static extern void initSensorsSDK([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "ZALRELIN.Common.UTF8Marshaler, Utilities, Version=3.0.0.0, Culture=neutral, PublicKeyToken=a0a98582c8d3e9fb")] string staging_path, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "ZALRELIN.Common.UTF8Marshaler, Utilities, Version=3.0.0.0, Culture=neutral, PublicKeyToken=a0a98582c8d3e9fb")] string URL, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "ZALRELIN.Common.UTF8Marshaler, Utilities, Version=3.0.0.0, Culture=neutral, PublicKeyToken=a0a98582c8d3e9fb")] string client_sign, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "ZALRELIN.Common.UTF8Marshaler, Utilities, Version=3.0.0.0, Culture=neutral, PublicKeyToken=a0a98582c8d3e9fb")] string app_name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "ZALRELIN.Common.UTF8Marshaler, Utilities, Version=3.0.0.0, Culture=neutral, PublicKeyToken=a0a98582c8d3e9fb")] string platform, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "ZALRELIN.Common.UTF8Marshaler, Utilities, Version=3.0.0.0, Culture=neutral, PublicKeyToken=a0a98582c8d3e9fb")] string version);

        /// <summary>
        /// The bool result uses default P/Invoke marshaling, which is a 4-byte Win32 BOOL.
        /// </summary>
        [DllImport("SensorsSdk.dll", EntryPoint = "AddSensorsData", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool AddSensorsData(EventType eventType , [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "ZALRELIN.Common.UTF8Marshaler, Utilities, Version=3.0.0.0, Culture=neutral, PublicKeyToken=a0a98582c8d3e9fb")] string action, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "ZALRELIN.Common.UTF8Marshaler, Utilities, Version=3.0.0.0, Culture=neutral, PublicKeyToken=a0a98582c8d3e9fb")] string properties_json);
       
        [DllImport("SensorsSdk.dll", EntryPoint = "StartPostSensorsData", CallingConvention = CallingConvention.Cdecl)]
        private static extern void StartPostSensorsData(int part_size, int part_time);

        [DllImport("SensorsSdk.dll", EntryPoint = "FlushSensorsData", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool FlushSensorsData();

        public static void InitSensorsSDK(string path, string url, string clientSign, string appName, string platform, string version)
        {
            try
            {
                initSensorsSDK(path, url, clientSign, appName, platform, version);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("InitSensorsSDK Failed" + e.Message);
            }            
        }

        /// <summary>
        /// Returns false both when the native side reports false and when the call throws, so a
        /// false result does not tell the two cases apart.
        /// </summary>
        public static bool DataEvent(EventType eventType,string action, string jsonText)
        {
            try
            {
                return AddSensorsData(eventType,action, jsonText);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("AddSensorsData Failed " + e.Message);
            }
            return false;
        }

        public static void StartPostEventData(int size,int time)
        {
            try
            {
                StartPostSensorsData(size,time);
            }
            catch(Exception e)
            {
                System.Diagnostics.Trace.WriteLine("StartPostSensorsData Failed " + e.Message);
            }            
        }

        public static bool Flush()
        {
            try
            {
                return FlushSensorsData();
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("Flush Failed " + e.Message);
            }
            return false;
        }
    }




}
