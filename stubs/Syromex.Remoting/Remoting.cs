// Stand-in for the maker's Syromex.Remoting library (not in the repo): objects that live in a
// helper program and are used from another one, handed on to .NET Remoting over an IPC channel.
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Threading;

namespace Syromex.Remoting
{
    /// <summary>Base of a class that a helper program serves to other programs.</summary>
    public class RemotingObject : MarshalByRefObject
    {
        /// <summary>
        /// In the helper program: serves type on the IPC port named after this program, one
        /// object per call for SingleUse, else one shared object.
        /// </summary>
        public static bool RegisterClassFactory(Type type, RegistrationConnectionType connectionType)
        {
            string port = Path.GetFileNameWithoutExtension((System.Reflection.Assembly.GetEntryAssembly()?.Location) ?? Process.GetCurrentProcess().MainModule.FileName);
            RemotingHelper.EnsureChannel(port);
            RemotingConfiguration.RegisterWellKnownServiceType(type, type.FullName,
                connectionType == RegistrationConnectionType.SingleUse ? WellKnownObjectMode.SingleCall : WellKnownObjectMode.Singleton);
            return true;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }

    public static class RemotingHelper
    {
        private static bool channelRegistered;

        /// <summary>
        /// Starts the helper program exeName when it is not running, from the folder of the library
        /// that holds type (not the caller's base folder, which under csharp is Mono's own), and
        /// returns a proxy to the type it serves.
        /// </summary>
        public static object CreateRemotingInstance(string exeName, Type type, RegistrationConnectionType connectionType)
        {
            string port = Path.GetFileNameWithoutExtension(exeName);
            EnsureChannel(null);
            object instance = Activator.GetObject(type, "ipc://" + port + "/" + type.FullName);
            // A running helper is found by its channel answering (under Mono its process is named "mono").
            try
            {
                instance.ToString();
            }
            catch (RemotingException)
            {
                Process.Start(Path.Combine(Path.GetDirectoryName(type.Assembly.Location), exeName));
                Thread.Sleep(1000);
            }
            return instance;
        }

        internal static void EnsureChannel(string port)
        {
            if (channelRegistered)
                return;
            IDictionary properties = new Hashtable();
            properties["name"] = "ipc" + (port ?? Guid.NewGuid().ToString("N"));
            if (port != null)
                properties["portName"] = port;
            ChannelServices.RegisterChannel(new IpcChannel(properties, null, null), false);
            channelRegistered = true;
        }
    }
}
